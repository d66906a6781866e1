/*
 * Publishes the vehicle's live state to Redis hashes for an external health worker script, and
 * listens on that worker's command channel for its startup signal. IniciarProcessamento subscribes
 * to "cmd_tx:health_worker" and waits until RedisCallback sees the ScriptCarregado command and
 * sets DadosLeitura.Pronto. AtualizarDadosOperacao writes equipment and operation parameters, then
 * may publish a map-refresh command on "cmd_rx:health_worker". AtualizarDadosContexto writes the
 * per-cycle context, control flags and one hash per module type. Both of these publishing methods
 * share the static AtualizandoRedis flag, so while one is running, a call to either returns
 * without publishing anything.
 */
using LanveVio.Comum;
using LanveVio.Managers;
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Models.Operadores.Models;
using LanveVio.Models.Operadores.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using static LanveVio.Models.Operadores.OperadoresModels;
using static LanveVio.Services.ManagerWorkerServerService;

namespace LanveVio.Services.Operadores
{
    /// <summary>
    /// Each instance keeps its own start-up state and last health snapshot, while the Redis
    /// publishing methods are static and read only global state from Variaveis,
    /// VariaveisEquipamento and the device services.
    /// </summary>
    public class HealthWorkerService : IWorkerModel
    {
        //--------------------------------------------------------------------------------------------------
        // Campos/Propriedades
        public static List<ManagerWorkerMessageResponseModulosPendentesModel> ModulosSaude = new List<ManagerWorkerMessageResponseModulosPendentesModel>();

        /// <summary>
        /// Start-up tracking for the worker script: the start time and Iniciado flag are set in
        /// IniciarProcessamento, Pronto and ProntoEm are set by RedisCallback, and UltimaMensagem
        /// records when the last message arrived on the channel.
        /// </summary>
        public HealthWorkerModel DadosLeitura = new HealthWorkerModel();
        /// <summary>
        /// Replaced as a whole on each AtualizarSaude call with the snapshot read from
        /// "ctx:dados_health_worker".
        /// </summary>
        public SaudeWorkerModel Saude { get; set; } = new SaudeWorkerModel();
        /// <summary>
        /// Gates all console output from MostrarLog; it starts as true and no code in this class
        /// changes it.
        /// </summary>
        private bool DebugMode { get; set; } = true;
        /// <summary>
        /// Shared reentrancy flag for AtualizarDadosContexto and AtualizarDadosOperacao. While it
        /// is true, a call to either method returns at once and publishes nothing for that cycle.
        /// </summary>
        private static bool AtualizandoRedis = false;

        //--------------------------------------------------------------------------------------------------
        // Construtor

        public HealthWorkerService() { }

        //--------------------------------------------------------------------------------------------------
        // Logs
        public void MostrarLog(string message, int limite=500)
        {
            // Prints at most limite characters and appends "..." only when text was cut. A
            // 600-character message with the default 500 prints its first 500 characters plus
            // "...". A 20-character message prints in full.
            if(DebugMode)
                Console.WriteLine($"[HealthWorker] " + message.Substring(0, Math.Min(limite, message.Count())) + (message.Count() > limite ? "..." : ""));
        }

        //--------------------------------------------------------------------------------------------------
        // Processamento
        public async Task<bool> IniciarProcessamento()
        {
            // The subscription is made before the wait starts, so a ScriptCarregado message sent
            // right after start-up reaches RedisCallback and can set Pronto.
            RedisService.Subscribe("cmd_tx:health_worker", RedisCallback);
            DadosLeitura.IniciadoEm = DateTime.Now;
            DadosLeitura.Iniciado = true;

            // Aguarda script iniciar
            await FuncoesGlobais.AguardarCondicaoAsync(() => DadosLeitura.Pronto);
            // Pronto is checked again after the wait. If the wait ends without the flag set, that
            // is treated as a timeout rather than a success.
            if (DadosLeitura.Pronto)
            {
                MostrarLog("Processamento iniciado com sucesso");
                return true;
            }
            else
            {
                MostrarLog("Timeout ao iniciar script");
                // Resets DadosLeitura through ReiniciarEstado before returning false to the
                // caller.
                DadosLeitura.ReiniciarEstado();
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------
        // Processamento e Redis

        // Callback para receber dados do Redis
        public void RedisCallback(string mensagem)
        {
            try
            {
                // Malformed JSON or a null result throws here and lands in the catch, which only
                // logs the error. The callback itself never throws.
                ComandoRedis mensagemRecebida = JsonConvert.DeserializeObject<ComandoRedis>(mensagem);
                // The numeric cmd is cast straight to the enum. Values with no matching case,
                // including numbers outside the enum, go to the default branch and are only
                // logged.
                HealthWorkerCommandType tipoComando = (HealthWorkerCommandType)mensagemRecebida.cmd;

                switch (tipoComando)
                {
                    // ScriptCarregado is the one command handled here. It marks the worker ready,
                    // which ends the wait in IniciarProcessamento.
                    case HealthWorkerCommandType.ScriptCarregado:
                        DadosLeitura.Pronto = true;
                        DadosLeitura.ProntoEm = DateTime.Now;
                        MostrarLog($"Comando recebido: cmd = " + tipoComando.ToString());
                        break;
                    default:
                        MostrarLog($"Comando não reconhecido: {mensagemRecebida.cmd}");
                        break;
                }
            }
            catch (Exception jex)
            {
                MostrarLog("Erro ao deserializar resposta: " + jex.Message);
            }
            finally
            {
                // Runs for every message, including ones that fail to parse or are unrecognised,
                // so UltimaMensagem shows channel activity and not only valid commands.
                DadosLeitura.UltimaMensagem = DateTime.Now;
            }
        }

        public void AtualizarSaude()
        {
            // The snapshot comes from the "ctx:dados_health_worker" key, read through
            // OperadoresModels.AtualizarSaude.
            Saude = OperadoresModels.AtualizarSaude("ctx:dados_health_worker");
        }

        //---------------------------------------------------------------------------------------------------------------
        // Envio dados para o Redis

        // Contexto Local Geral
        private static void AtualizarDadosContextoLocal()
        {
            // Writes the operation state flags into "ctx:dados_operacao". AtualizarDadosOperacao
            // writes its configuration fields to the same key, so the two sets of fields live side
            // by side in one hash.
            RedisService.AtualizarCampos("ctx:dados_operacao",
                ("debug_mode", Variaveis.DebugMode),
                ("iniciado", Variaveis.OperacaoEmAndamento.Iniciado),
                ("finalizando", Variaveis.OperacaoEmAndamento.Finalizando),
                ("calibrando", Variaveis.OperacaoEmAndamento.Calibrando),
                ("emergencia", Variaveis.OperacaoEmAndamento.Emergencia),
                ("pausa", Variaveis.OperacaoEmAndamento.Pausa)
            );
        }

        // Contexto Dinâmico
        public static void AtualizarDadosContexto()
        {
            // Returns at once if any publish pass, from this method or from
            // AtualizarDadosOperacao, is already running. Nothing is queued, so that cycle's
            // context is simply skipped.
            if (AtualizandoRedis) return;

            AtualizandoRedis = true;
            try
            {

            // Order of writes: general flags first, then per-module data, then control flags, then
            // trajectory and general readings. AtualizarDadosModulos returns early when DispMvd is
            // null, but the other steps still run.
            AtualizarDadosContextoLocal();
            AtualizarDadosModulos();
            AtualizarDadosControleOperacao();

            // If the reading data is null, no "ctx:dados_contexto" fields are written this cycle,
            // while the three earlier writes have already happened.
            var dados = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura;
            if (dados != null)
            {
                var trajetoria = dados.Trajetoria;
                // Picks the reference point. It uses the current point while the vehicle is still
                // approaching it, otherwise the next point if one exists, otherwise the current
                // point again. It is null only when there is no trajectory.
                var PontoAtual = trajetoria != null ?
                    trajetoria.PontoAtual.Aproximando ? trajetoria.PontoAtual : trajetoria.ProximoPonto != null ? trajetoria.ProximoPonto : trajetoria.PontoAtual : null;

                // Index sent as IdxProximo. If the chosen point is still more than 1 away, its own
                // index is kept. Otherwise the index moves to the next one, but never past the
                // last. With QtdPontos 10 and a distance of 0.5: index 4 gives 5, and index 9
                // stays 9. With no trajectory it is 0.
                int _idProximoPonto = trajetoria != null ?
                    PontoAtual.DistanciaAtual > 1 ? PontoAtual.idxPonto : PontoAtual.idxPonto < (trajetoria.QtdPontos - 1) ? PontoAtual.idxPonto + 1 : PontoAtual.idxPonto : 0;

                // Writes two fields into "ctx:dados_contexto". Trajetoria is an object serialised
                // in full, or null when there is no trajectory. Gerais holds the summary readings.
                RedisService.AtualizarCampos("ctx:dados_contexto",
                  ("Trajetoria", trajetoria != null ? new
                  {
                      StatusCarro = (int)trajetoria.StatusCarro,
                      trajetoria.ManobrandoEntreRuas,
                      trajetoria.ErroOrientacaoAngularCombinado,
                      trajetoria.ErroOrientacaoAngularCaminho,
                      trajetoria.ErroOrientacaoAngularProximoPonto,
                      ProximoIdx = trajetoria.ProximoPonto?.idxPonto,
                      IdxProximo = _idProximoPonto,
                      Corredor = new
                      {
                          trajetoria.CorredorAtual.Concluido,
                          trajetoria.CorredorAtual.Dentro,
                          trajetoria.CorredorAtual.Ultimo,
                          trajetoria.CorredorAtual.Largura,
                          trajetoria.CorredorAtual.Progresso,
                          trajetoria.DistanciaEsquerda,
                          trajetoria.DistanciaDireita,
                          trajetoria.AnguloMedioCorredor,
                          QtdPontos = trajetoria.CorredorAtual.QtdPontos - PontoAtual.idxPontoCorredor,
                          trajetoria.AutonomiaCooredor.Liberado,
                          trajetoria.AutonomiaCooredor.Motivo,
                          trajetoria.AutonomiaCooredor.BateriaSuficiente,
                          trajetoria.AutonomiaCooredor.HerbicidaSuficiente
                      }
                  } : null),

                  ("Gerais", new
                  {
                      Velocidade = Variaveis.OperacaoEmAndamento.Simulando ? FuncoesMatematicas.CalculaVelocidadeMsPercentual(Variaveis.OperacaoEmAndamento.Controle.RPM_SP) : (dados.Movimentacao?.VelocidadeMedia ?? 0),
                      ErvasRadar = dados.Atuador?.ErvasNoRadar ?? false,
                      PercErvasRadar = dados.Atuador?.PercentualErvasNoRadar ?? 0,
                      PercHerbicida = dados.Atuador?.PercentualReservatorio ?? 0,
                      PercBateria = dados.Bateria?.PercentualBateria ?? 0
                  }));
            }

            }
            finally
            {
                // Clears the guard so the next cycle can publish, also when a step throws.
                AtualizandoRedis = false;
            }
        }


        /// <summary>
        /// Only AtualizarDadosOperacao calls this, so it runs under the same AtualizandoRedis flag.
        /// Width is divided by 1000, so LarguraEquipamentoMm 1500 is sent as 1.5. The axle distance
        /// is divided by 100. A missing path camera, or a solo camera list that is null or empty,
        /// sends "" as the camera id.
        /// </summary>
        private static void AtualizarDadosEquipamento()
        {

            RedisService.AtualizarCampos("ctx:dados_equipamento",
                ("base_ip", VariaveisEquipamento.Parametros.base_ip),
                ("base_porta_caminho", VariaveisEquipamento.Parametros.base_porta_caminho),
                ("base_porta_ervas", VariaveisEquipamento.Parametros.base_porta_ervas),
                ("serial_number", VariaveisEquipamento.Parametros.serial_number),
                ("largura", VariaveisEquipamento.LarguraEquipamentoMm / 1000.0),
                ("distancia_entre_eixos", VariaveisEquipamento.DistanciaEntreEixos / 100.0),
                ("percentual_reservatorio_min", VariaveisEquipamento.PercentualReservatorioMin),
                ("percentual_tensao_bateria_min", VariaveisEquipamento.PercentualTensaoBateriaMin),
                ("camera_caminho_id", Variaveis.OperacaoEmAndamento.DispSen?.Dados?.CameraCaminho?.Id ?? ""),
                ("camera_solo_id", Variaveis.OperacaoEmAndamento.DispSen?.Dados?.CamerasSolo?.FirstOrDefault()?.Id ?? ""),
                ("path_ia_model_ruas_seg", VersionamentoService.ArquivoModeloSegStreetDetector.CaminhoCompleto),
                ("path_ia_labelmap_ruas_seg", VersionamentoService.ArquivoLabelmapSegStreetDetector.CaminhoCompleto),
                ("path_ia_model_ruas_det", VersionamentoService.ArquivoModeloDetStreetDetector.CaminhoCompleto),
                ("path_ia_model_ervas", VersionamentoService.ArquivoModeloWeedDetector.CaminhoCompleto),
                ("path_ia_labelmap_ervas", VersionamentoService.ArquivoModeloLabelmapWeedDetector.CaminhoCompleto),
                ("angulo_roll_max", VariaveisEquipamento.AnguloInclinacaoRollMax),
                ("angulo_pitch_max", VariaveisEquipamento.AnguloInclinacaoPitchMax)
            );
        }

        /// <summary>
        /// Publishes the operation's configuration for the worker script. The equipment fields are
        /// written first, even when no locomotion device is present. The remaining fields and the
        /// map command need DispMvd.
        /// </summary>
        public static void AtualizarDadosOperacao()
        {
            // Uses the same AtualizandoRedis flag as AtualizarDadosContexto, so the two methods
            // never run their writes at the same time through this path.
            if (AtualizandoRedis) return;

            AtualizandoRedis = true;
            try
            {

            // Runs before the DispMvd check, so the equipment data reaches Redis even when the
            // method stops early below.
            AtualizarDadosEquipamento();

            var dispMvd = Variaveis.OperacaoEmAndamento.DispMvd;

            if (dispMvd == null)
            {
                // Stops before any operation parameters are written. The flag is also cleared in
                // finally.
                AtualizandoRedis = false;
                return;
            }

            var Parametros = Variaveis.OperacaoEmAndamento.Parametros;
            var Controle = Parametros.Controle;
            var ControleOperacao = Variaveis.OperacaoEmAndamento.Controle;


            // Writes the operation configuration into "ctx:dados_operacao". ModulosMandatorios is
            // split by its Mandatorio flag into mandatory and optional lists of device codes, and
            // only entries marked Utilizar are sent. Percent settings under Atu are divided by
            // 100, so 75 becomes 0.75. PrazoConsiderarGpsInvalido takes the Dir control type's
            // DelayEnvioComando divided by 1000, or 500 when that type is absent, which gives 0.5.
            // VelocidadeMontante is computed from the C percent and VelocidadeJusante from the S
            // percent. TrilhaFixa is null when there is no fixed trajectory.
            RedisService.AtualizarCampos("ctx:dados_operacao",
                ("configurado", true),
                ("modo", Variaveis.OperacaoEmAndamento.Modo),
                ("tempo_aguardar_inicio_operacao", Variaveis.OperacaoEmAndamento.TempoIniciarOperacao),
                ("modulos_mandatorios", Parametros.ModulosMandatorios
                    .Where(x => x.Mandatorio && x.Utilizar)
                    .Select(x => (int)x.Dispositivo)
                    .ToArray()),
                ("modulos_opcionais", Parametros.ModulosMandatorios
                    .Where(x => !x.Mandatorio && x.Utilizar)
                    .Select(x => (int)x.Dispositivo)
                    .ToArray()),
                ("parametros_mandatorios", Parametros.ParametrosMandatorios
                    .Where(x => x.Mandatorio && x.Utilizar)
                    .Select(x => (int)x.Parametro)
                    .ToArray()),
                ("Mov", new
                {
                    VelocidadeS_P = Controle.MovVelocidadeSErvasPercent,
                    VelocidadeC_P = Controle.MovVelocidadeCErvasPercent
                }),
                ("Dir", new
                {
                    AnguloMaximo = Controle.DirAnguloMaximo,
                    VelocidadeMaximaCorrecao = Controle.DirVelocidadeMovimento,
                    TipoMovimento = (int)Controle.DirTipoMovimento,
                    Mapa = new
                    {
                        TrilhaFixa = Variaveis.OperacaoEmAndamento.Trajetoria?._TrajetoriaFixa?
                        .Select(p => new
                        {
                            Latitude = p.Posicao.Latitude,
                            Longitude = p.Posicao.Longitude,
                            Tipo = (int)p.Tipo,
                            Corredor = p.LarguraCorredor * 0.8 // 80% do corredor para margens de segurança
                        })
                        .ToList(),

                        DistanciaMinima = 2.5, // estimativa direta de 2.5m Antes
                        AnguloMaximo = Controle.DirAnguloMaximo,
                        VelocidadeMontante = FuncoesMatematicas.CalculaVelocidadeMsPercentual(Controle.MovVelocidadeCErvasPercent),
                        VelocidadeJusante = FuncoesMatematicas.CalculaVelocidadeMsPercentual(Controle.MovVelocidadeSErvasPercent),
                        PrazoConsiderarGpsInvalido = (Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Enums.T_Code.Dir)?.DelayEnvioComando ?? 500) / 1000.0,
                        TipoControle = 1
                    }
                }),
                ("Atu", new
                {
                    qtdBicos = Parametros.QtdBicos,
                    PulverizacaoUnitaria = Controle.AtuDuracaoAtuacao,
                    CapacidadeHerbicida_L = Parametros.CapacidadeReservatorio,
                    PressaoLinha_Bar = Controle.AtuPressaoLinha,
                    PCampo = Controle.AtuPercentualInicioPulverizacao / 100.0,
                    HPBicos = Controle.AtuAlturaAreaPulverizacao / 100.0,
                    PErvaOn = Controle.AtuPercentualErvasBicoOn / 100.0,
                    PErvaOff = Controle.AtuPercentualErvasBicoOff / 100.0
                }),
                ("Snr", new
                {
                    PercAlturaSolo = Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho.PercentualAlturaSolo,
                    MinDist = Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho.DistanciaMinimaVisao,
                    MaxDist = Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho.DistanciaMaximaVisao
                })
            );
            // The map-refresh command is sent only in MapaGPS mode with at least one fixed
            // trajectory point. It is sent after the fields above have been written, so the worker
            // reads the new TrilhaFixa when it handles the command.
            if (Variaveis.OperacaoEmAndamento.Modo == Enums.ModoOperacao.MapaGPS && Variaveis.OperacaoEmAndamento.Trajetoria?._TrajetoriaFixa?.Count() > 0)
            {
                var mensagem = new { cmd = HealthWorkerCommandType.AtualizarPontosMapa };
                // Sent on the "cmd_rx" channel, the one the worker listens on, unlike the "cmd_tx"
                // channel this class subscribes to.
                RedisService.Publish("cmd_rx:health_worker", JsonConvert.SerializeObject(mensagem));
            }

            }
            finally
            {
                // Reset in every case, so an exception earlier in this method also clears the guard.
                AtualizandoRedis = false;
            }
        }

        /// <summary>
        /// Copies the four automatic-control switches into "ctx:dados_controle".
        /// AtualizarDadosContexto calls it on each pass, and as a public method it can also be
        /// called directly, without the AtualizandoRedis flag.
        /// </summary>
        public static void AtualizarDadosControleOperacao()
        {
            var Controle = Variaveis.OperacaoEmAndamento.Parametros.Controle;
            RedisService.AtualizarCampos("ctx:dados_controle",
                ("pulverizador_automatico", Controle.PulverizadorAutomatico),
                ("movimento_automatico", Controle.MovimentoAutomatico),
                ("frenagem_automatica", Controle.FrenagemAutomatica),
                ("sonar_ativado", Controle.SonarAtivado)
            );
        }

        // Dados de todos os Módulos conectados
        private static void AtualizarDadosModulos()
        {
            // With no locomotion device, no module hash is written at all, including the SEN, ATU,
            // LoRa, performance and CAN hashes further down.
            var dispMvd = Variaveis.OperacaoEmAndamento.DispMvd;
            if (dispMvd == null) return;

            var dadosLeitura = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura;
            // One Unix timestamp in seconds is shared by every record written in this pass, so a
            // consumer can tell which entries belong to the same snapshot.
            long timestampRegistro = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // --- MVD (Locomoção) ---
            foreach (var modulo in dispMvd.Dados.Modulos)
            {
                // Direção
                string dirKey = RedisService.ModKey(Enums.T_Code.Dir);
                // Each module's direction fields are prefixed with its motor's CAN Tx address, so
                // several modules share one Dir hash without clashing. Address 3, for example,
                // writes "3.angulo", "3.conectado" and so on. Two modules with the same address
                // would overwrite each other's fields.
                int dirPort = modulo.DirMotor._EnderecoCAN_Tx;
                RedisService.AtualizarCampos(dirKey,
                    ($"{dirPort}.timestamp", timestampRegistro),
                    ($"{dirPort}.conectado", modulo.DirMotor.Inicializado),
                    ($"{dirPort}.freq_base", dispMvd.Dados.tmrRegistradorDIR.IntervalHz),
                    ($"{dirPort}.endereco", modulo.DirMotor._EnderecoCAN_Tx),
                    ($"{dirPort}.mod_id", modulo.Modulo_ID),
                    ($"{dirPort}.angulo", modulo.DirMotor.AnguloLeitura),
                    ($"{dirPort}.angulo_sp", modulo.DirMotor.Angulo_SP),
                    ($"{dirPort}.comandar", modulo.DirMotor.Comandar),
                    ($"{dirPort}.referenciado", modulo.DirMotor.Referenciado),
                    ($"{dirPort}.in1_atuado", modulo.DirMotor.IN1_Atuado),
                    ($"{dirPort}.sentido", modulo.DirMotor.Sentido),
                    ($"{dirPort}.sentido_sp", modulo.DirMotor.Sentido_SP),
                    ($"{dirPort}.sentido_real", modulo.DirMotor.SentidoReal),
                    ($"{dirPort}.freq.io", modulo.DirMotor.Leitura?.NumeroPulsos?.frequencia ?? 0),
                    ($"{dirPort}.freq.pulsos", modulo.DirMotor.Leitura?.EntradaIN1?.frequencia ?? 0)
                );

                // Movimento
                string movKey = RedisService.ModKey(Enums.T_Code.Mov);
                // Same layout as the direction block, keyed by the movement motor's CAN Tx address
                // inside the Mov hash. Readings that are absent fall back to 0 or false.
                int movPort = modulo.MovMotor._EnderecoCAN_Tx;
                RedisService.AtualizarCampos(movKey,
                    ($"{movPort}.timestamp", timestampRegistro),
                    ($"{movPort}.conectado", modulo.MovMotor.Inicializado),
                    ($"{movPort}.freq_base", dispMvd.Dados.tmrRegistradorMOV.IntervalHz),
                    ($"{movPort}.endereco", modulo.MovMotor._EnderecoCAN_Tx),
                    ($"{movPort}.mod_id", modulo.Modulo_ID),
                    ($"{movPort}.cod_erro", modulo.MovMotor.CodigoAlarme),
                    ($"{movPort}.rpm", modulo.MovMotor.RPM_Roda),
                    ($"{movPort}.rpm_sp", modulo.MovMotor.RPM_SP_Leitura),
                    ($"{movPort}.tensao", modulo.MovMotor.Tensao),
                    ($"{movPort}.corrente_motor", modulo.MovMotor.Corrente_Motor),
                    ($"{movPort}.corrente_barramento", modulo.MovMotor.Corrente_Barramento),
                    ($"{movPort}.temperatura_driver", modulo.MovMotor.TemperaturaDriver),
                    ($"{movPort}.temperatura_motor", modulo.MovMotor.Temperatura),
                    ($"{movPort}.freado", modulo.MovMotor.Leitura?.Freado ?? false),
                    ($"{movPort}.freq.erro", modulo.MovMotor.Leitura?.CodigoAlarme?.frequencia ?? 0),
                    ($"{movPort}.freq.rpm", modulo.MovMotor.Leitura?.ERPM?.frequencia ?? 0),
                    ($"{movPort}.freq.tensao", modulo.MovMotor.Leitura?.Tensao?.frequencia ?? 0),
                    ($"{movPort}.freq.corrente_motor", modulo.MovMotor.Leitura?.CorrenteMotor?.frequencia ?? 0),
                    ($"{movPort}.freq.corrente_barramento", modulo.MovMotor.Leitura?.CorrenteBarramento?.frequencia ?? 0),
                    ($"{movPort}.freq.temperatura", modulo.MovMotor.Leitura?.Temperatura?.frequencia ?? 0)
                );
            }

            // --- SEN (Sensoriamento - Sensores e Servo) ---
            var dispSen = Variaveis.OperacaoEmAndamento.DispSen.Dados;

            // Dados Gerais
            string senBaseKey = RedisService.ModKey(Enums.T_Code.Sen);

            // General SEN status is written before the per-sensor and per-servo records, into the
            // same hash.
            RedisService.AtualizarCampos(senBaseKey,
                ("timestamp", timestampRegistro),
                ("conectado", dispSen.Conectado),
                ("freq_base", dispSen.FrequenciaBase)
            );

            // Dados dos Sensores
            var listaSensoresHash = new List<(string, object)>();
            // Each sensor gets one field named "sensores.{component}.{id}", whose value is a whole
            // object. Only readings flagged analise_health go into its parametros list.
            foreach (var s in dispSen.Sensores)
            {
                int compId = (int)s.Componente;
                int sensIdNum = s.ID_Num;

                var campoSaude = $"sensores.{compId}.{sensIdNum}";
                // Reads a separate field with the ".saude" suffix and copies its value into the
                // record's saude property, or an empty object when that field is absent. This
                // class never writes the ".saude" field itself.
                object dadosSaude = RedisService.GetField<object>(senBaseKey, campoSaude + ".saude") ?? new { };

                // Extrair somente parametros fixos
                var parametros = s.ValoresLeituras
                    .Where(y => y.analise_health)
                    .Select(y => new
                    {
                        funcao = y.funcao.ToString(),
                        nominal = y.nominal,
                        maximo = y.maximo,
                        minimo = y.minimo,
                        valor = y.atual.valor,
                        frequencia = y.atual.frequencia
                    }).ToList();

                var dadosFormatados = new
                {
                    conectado = s.Inicializado,
                    portaCan = sensIdNum,
                    id = s.ID,
                    tipo = compId,
                    aferir = s.Aferir,
                    mandatorio = s.Mandatorio,
                    parametros = parametros,
                    timestamp = timestampRegistro,
                    saude = dadosSaude
                };
                listaSensoresHash.Add((campoSaude, dadosFormatados));
            }
            // All sensor records are sent in one AtualizarCampos call. With no sensors, the call
            // gets an empty array.
            RedisService.AtualizarCampos(senBaseKey, listaSensoresHash.ToArray());


            // Dados dos Servos
            var listaServosHash = new List<(string, object)>();
            foreach (var s in dispSen.Servos)
            {
                // Servos are keyed only by ID_Num, as "servos.{id}". Their readings carry only
                // value and frequency, with no nominal, maximum or minimum.
                int sensIdNum = s.ID_Num;

                var campoSaude = $"servos.{sensIdNum}";
                object dadosSaude = RedisService.GetField<object>(senBaseKey, campoSaude + ".saude") ?? new { };

                // Extrair somente parametros fixos
                var parametros = s.ValoresLeituras
                    .Where(y => y.analise_health)
                    .Select(y => new
                    {
                        funcao = y.funcao.ToString(),
                        valor = y.atual.valor,
                        frequencia = y.atual.frequencia,
                    }).ToList();

                // Unlike the sensor records, a servo record carries the control flag and the
                // current control angle, and has no component type.
                var dadosFormatados = new
                {
                    conectado = s.Inicializado,
                    portaCan = sensIdNum,
                    id = s.ID,
                    controlar = s.Controlar,
                    mandatorio = s.Mandatorio,
                    angulo = s._AnguloControle,
                    parametros = parametros,
                    timestamp = timestampRegistro,
                    saude = dadosSaude
                };
                listaServosHash.Add((campoSaude, dadosFormatados));

            }
            RedisService.AtualizarCampos(senBaseKey, listaServosHash.ToArray());


            // --- ATU (Atuadores - Bicos e Bombas) ---
            var dispAtu = Variaveis.OperacaoEmAndamento.DispAtu.Dados;
            // ATU follows the SEN layout: general status first, then one field per sensor, nozzle
            // and pump, each with its own ".saude" value copied in from Redis.
            string atuBaseKey = RedisService.ModKey(Enums.T_Code.Atu);

            RedisService.AtualizarCampos(atuBaseKey,
                ("timestamp", timestampRegistro),
                ("conectado", dispAtu.Conectado),
                ("freq_base", dispAtu.FrequenciaBase)
            );

            // Dados Gerais dos Sensores
            var listaSensoresAtu = new List<(string, object)>();
            foreach (var s in dispAtu.Sensores)
            {
                int compId = (int)s.Componente;
                int sensIdNum = s.ID_Num;

                var campoSaude = $"sensores.{compId}.{sensIdNum}";
                object dadosSaude = RedisService.GetField<object>(atuBaseKey, campoSaude + ".saude") ?? new { };

                // Extrair somente parametros fixos
                var parametros = s.ValoresLeituras
                    .Where(y => y.analise_health)
                    .Select(y => new
                    {
                        funcao = y.funcao.ToString(),
                        nominal = y.nominal,
                        maximo = y.maximo,
                        minimo = y.minimo,
                        valor = y.atual.valor,
                        frequencia = y.atual.frequencia
                    }).ToList();

                var dadosFormatados = new
                {
                    conectado = s.Inicializado,
                    portaCan = sensIdNum,
                    id = s.ID,
                    tipo = compId,
                    aferir = s.Aferir,
                    mandatorio = s.Mandatorio,
                    parametros = parametros,
                    timestamp = timestampRegistro,
                    saude = dadosSaude
                };
                listaSensoresAtu.Add((campoSaude, dadosFormatados));
            }
            RedisService.AtualizarCampos(atuBaseKey, listaSensoresAtu.ToArray());

            // Dados dos Bicos
            var listaBicos = new List<(string, object)>();
            // Nozzles use the "bicos." prefix. The record's controlar property comes from the
            // nozzle's Comandar flag.
            foreach (var s in dispAtu.BicosPulverizadores)
            {
                int compId = (int)s.Componente;
                int sensIdNum = s.ID_Num;

                var campoSaude = $"bicos.{compId}.{sensIdNum}";
                object dadosSaude = RedisService.GetField<object>(atuBaseKey, campoSaude + ".saude") ?? new { };

                // Extrair somente parametros fixos
                var parametros = s.ValoresLeituras
                    .Where(y => y.analise_health)
                    .Select(y => new
                    {
                        funcao = y.funcao.ToString(),
                        nominal = y.nominal,
                        maximo = y.maximo,
                        minimo = y.minimo,
                        valor = y.atual.valor,
                        frequencia = y.atual.frequencia,
                    }).ToList();

                var dadosFormatados = new
                {
                    conectado = s.Inicializado,
                    portaCan = sensIdNum,
                    id = s.ID,
                    tipo = compId,
                    controlar = s.Comandar,
                    mandatorio = s.Mandatorio,
                    parametros = parametros,
                    timestamp = timestampRegistro,
                    saude = dadosSaude
                };
                listaBicos.Add((campoSaude, dadosFormatados));
            }
            RedisService.AtualizarCampos(atuBaseKey, listaBicos.ToArray());


            // Dados dos Bombas
            var listaBombas = new List<(string, object)>();
            // Pumps use the "bombas." prefix. As with nozzles, controlar comes from Comandar.
            foreach (var s in dispAtu.BombasPressurizadoras)
            {
                int compId = (int)s.Componente;
                int sensIdNum = s.ID_Num;

                var campoSaude = $"bombas.{compId}.{sensIdNum}";
                object dadosSaude = RedisService.GetField<object>(atuBaseKey, campoSaude + ".saude") ?? new { };

                // Extrair somente parametros fixos
                var parametros = s.ValoresLeituras
                    .Where(y => y.analise_health)
                    .Select(y => new
                    {
                        funcao = y.funcao.ToString(),
                        nominal = y.nominal,
                        maximo = y.maximo,
                        minimo = y.minimo,
                        valor = y.atual.valor,
                        frequencia = y.atual.frequencia
                    }).ToList();

                var dadosFormatados = new
                {
                    conectado = s.Inicializado,
                    portaCan = sensIdNum,
                    id = s.ID,
                    tipo = compId,
                    controlar = s.Comandar,
                    mandatorio = s.Mandatorio,
                    parametros = parametros,
                    timestamp = timestampRegistro,
                    saude = dadosSaude
                };
                listaBombas.Add((campoSaude, dadosFormatados));
            }
            RedisService.AtualizarCampos(atuBaseKey, listaBombas.ToArray());


            // Dados do LoRa
            var dispLra = Variaveis.LoraService;
            // Both LoRa base times are divided by 1000, so TempoEnvioDadosBase 2000 is sent as
            // 2.0.
            string loraKey = RedisService.ModKey(Enums.T_Code.Lra);

            RedisService.AtualizarCampos(loraKey,
                ("timestamp", timestampRegistro),
                ("conectado", dispLra.Conectado),
                ("configurado", dispLra.Configurado),
                ("tempo_base_tx", dispLra.TempoEnvioDadosBase / 1000.0),
                ("tempo_base_rx", VariaveisEquipamento.TempoEntrePingsConexao / 1000.0),
                ("last_tx", dispLra.UltimoTxDados),
                ("last_rx", dispLra.UltimoRxDados)
            );

            // Dados de performance
            var _DadosPerformance = dadosLeitura?.DadosPerformance;
            // freq_base is the inverse of the reading timer interval, so an interval of 0.5 gives
            // 2.0. Each missing performance value is sent as 0.
            string perfKey = RedisService.ModKey(Enums.T_Code.Npc);
            RedisService.AtualizarCampos(perfKey,
                ("timestamp", timestampRegistro),
                ("freq_base", 1.0 / Variaveis.OperacaoEmAndamento.tmrLeiturasInterval),
                ("cpu_load", _DadosPerformance?.CPU_load ?? 0),
                ("gpu_load", _DadosPerformance?.GPU_load ?? 0),
                ("hdd_load", _DadosPerformance?.HDD_load ?? 0),
                ("ram_usage", _DadosPerformance?.RAM_usage ?? 0),
                ("cpu_temp", _DadosPerformance?.CPU_temp ?? 0),
                ("gpu_temp", _DadosPerformance?.GPU_temp ?? 0)
            );

            // Dados do CAN
            var canService = CanManager.CanService;
            // executando is true when at least one mapped serial device appears in the list of CAN
            // devices.
            string canKey = RedisService.ModKey(Enums.T_Code.Can);
            RedisService.AtualizarCampos(canKey,
                ("timestamp", timestampRegistro),
                ("conectado", canService.IsConnected),
                ("iniciado", canService.Iniciado),
                ("executando", SerialService.DispositivosMapeados.Any(x => SerialService.DispositivosCan.Contains(x.Dispositivo))),
                ("erros_criticos", canService.ErrosCriticos),
                ("freq_tx", canService.FreqTx),
                ("freq_rx", canService.FreqRx),
                ("last_tx", canService.UltimoTx),
                ("last_rx", canService.UltimoRx),
                ("last_ec", canService.UltimoErroCritico)
            );
        }
    }
}
