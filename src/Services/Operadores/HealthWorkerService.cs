/*
 * Connects this program to a separately running health worker through Redis, and publishes the
 * data that worker reads. The instance side runs the startup handshake. IniciarProcessamento
 * subscribes to "cmd_tx:health_worker", and RedisCallback sets DadosLeitura.Pronto when a
 * ScriptCarregado command arrives. AtualizarSaude pulls a health snapshot back from
 * "ctx:dados_health_worker". The static side writes operation, equipment, control, context and
 * per-module telemetry fields into Redis hashes. It can also publish AtualizarPontosMapa on
 * "cmd_rx:health_worker". The static AtualizandoRedis flag is shared by AtualizarDadosContexto and
 * AtualizarDadosOperacao, so while either is running a call to the other returns without writing
 * anything.
 */
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Models.Operadores;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace LanveVio.Services.Operadores
{
    /// <summary>
    /// Implements the worker contract: readiness state lives in DadosLeitura, the health result in
    /// Saude, and all Redis publishing is done by static methods that read the global Variaveis
    /// state rather than instance fields.
    /// </summary>
    public class HealthWorkerService : OperadoresModels.IWorkerModel
    {
        /// <summary>
        /// Readiness and timing state for the handshake; in the shown code Pronto is set only by
        /// RedisCallback on a ScriptCarregado command.
        /// </summary>
        public HealthWorkerModel DadosLeitura = new HealthWorkerModel();
        /// <summary>
        /// Replaced as a whole by each AtualizarSaude call rather than modified in place.
        /// </summary>
        public OperadoresModels.SaudeWorkerModel Saude { get; set; } = new OperadoresModels.SaudeWorkerModel();

        public static List<ManagerWorkerMessageResponseModulosPendentesModel> ModulosSaude = new List<ManagerWorkerMessageResponseModulosPendentesModel>();

        /// <summary>
        /// Hard-coded to true, so every MostrarLog call prints to the console.
        /// </summary>
        private bool DebugMode = true;

        /// <summary>
        /// Truncates long messages: with the default limite of 500, a 600-character message prints
        /// its first 500 characters followed by "...", while a 300-character message prints
        /// unchanged.
        /// </summary>
        public void MostrarLog(string message, int limite = 500)
        {
            if (DebugMode)
            {
                Console.WriteLine("[HealthWorker] " + message.Substring(0, Math.Min(limite, message.Length)) + (message.Length > limite ? "..." : ""));
            }
        }

        #region IWorkerModel Implementation

        /// <summary>
        /// Static, so one flag guards both AtualizarDadosContexto and AtualizarDadosOperacao across
        /// all instances; each sets it on entry and clears it in a finally block, including on
        /// early returns.
        /// </summary>
        private static bool AtualizandoRedis = false;


        // ──────────────────────────────────────────────────────────────────
        //  Auxiliar de condição
        // ──────────────────────────────────────────────────────────────────
        private bool ScriptPronto() => DadosLeitura.Pronto;

        /// <summary>
        /// Returns true once the ready command has been received within the wait, or false after
        /// resetting the read state when the wait times out.
        /// </summary>
        public async Task<bool> IniciarProcessamento()
        {
            // The subscription is made before the wait starts, because the callback is what sets
            // Pronto; a ready message published before subscribing would not be seen.
            RedisService.Subscribe("cmd_tx:health_worker", RedisCallback);

            DadosLeitura.IniciadoEm = DateTime.Now;
            DadosLeitura.Iniciado = true;

            // Polls ScriptPronto (DadosLeitura.Pronto) until it becomes true or the 5000 timeout
            // given to AguardarCondicaoAsync runs out.
            bool pronto = await FuncoesGlobais.AguardarCondicaoAsync(this.ScriptPronto, TimeOut: 5000);

            if (pronto)
            {
                MostrarLog("Processamento iniciado com sucesso", 500);
                return true;
            }
            else
            {
                MostrarLog("Timeout ao iniciar script", 500);
                // On timeout, ReiniciarEstado is called before returning false, so the Iniciado
                // and IniciadoEm values set above do not stay behind after a failed start.
                DadosLeitura.ReiniciarEstado();
                return false;
            }
        }

        /// <summary>
        /// Handles every message on "cmd_tx:health_worker". The JSON is expected to carry a numeric
        /// cmd that maps onto HealthWorkerCommandType.
        /// </summary>
        public void RedisCallback(string mensagem)
        {
            try
            {
                var dados = JsonConvert.DeserializeObject<ComandoRedis>(mensagem);

                // The integer is cast without validation; any value that matches no handled case
                // falls to the default branch and is only logged.
                var comando = (HealthWorkerCommandType)dados.cmd;

                switch (comando)
                {
                    case HealthWorkerCommandType.ScriptCarregado:
                        DadosLeitura.Pronto = true;
                        DadosLeitura.ProntoEm = DateTime.Now;
                        MostrarLog($"Comando recebido: cmd = {comando}");
                        break;
                    default:
                        MostrarLog($"Comando não reconhecido: {dados.cmd}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON ends up here. So does the literal "null", for which the
                // deserializer returns null and dados.cmd throws; these errors are logged and not
                // rethrown.
                MostrarLog($"Erro ao deserializar resposta: {ex.Message}");
            }
            finally
            {
                // Runs for every message, including unrecognised or unparsable ones, so
                // UltimaMensagem records message arrival and not successful handling.
                DadosLeitura.UltimaMensagem = DateTime.Now;
            }
        }

        /// <summary>
        /// Reads the worker's own health report from the "ctx:dados_health_worker" hash through
        /// OperadoresModels.AtualizarSaude and stores it in Saude.
        /// </summary>
        public void AtualizarSaude()
        {
            Saude = OperadoresModels.AtualizarSaude("ctx:dados_health_worker");
        }

        #endregion

        #region REDIS

        /// <summary>
        /// Writes the debug flag and the four operation state flags (iniciado, finalizando,
        /// calibrando, emergencia) into the "ctx:dados_operacao" hash on every context refresh.
        /// </summary>
        private static void AtualizarDadosContextoLocal()
        {
            RedisService.AtualizarCampos("ctx:dados_operacao",
                ("debug_mode", Variaveis.DebugMode),
                ("iniciado", Variaveis.OperacaoEmAndamento.Iniciado),
                ("finalizando", Variaveis.OperacaoEmAndamento.Finalizando),
                ("calibrando", Variaveis.OperacaoEmAndamento.Calibrando),
                ("emergencia", Variaveis.OperacaoEmAndamento.Emergencia)
                );
        }

        /// <summary>
        /// Refresh order: operation flags, then per-module telemetry, then trajectory and general
        /// fields. A call made while either guarded method is running returns at once and writes
        /// nothing.
        /// </summary>
        public static void AtualizarDadosContexto()
        {
            if (AtualizandoRedis) return;
            AtualizandoRedis = true;
            try
            {
            AtualizarDadosContextoLocal();
            AtualizarDadosModulos();
            var sensoriamento = Variaveis.OperacaoEmAndamento.Sensoriamento;
            // With no sensing data, the trajectory and general fields stay as they were in the
            // store.
            if (sensoriamento == null) return;

            // Trajetoria is written as null when the sensing data has no trajectory. Otherwise the
            // nested CorredorAtual object also carries the path-level left and right distances and
            // path angle. In Gerais, missing Movimentacao or Atuador data becomes 0.
            RedisService.AtualizarCampos("ctx:dados_contexto",
                ("Trajetoria", sensoriamento.Trajetoria != null ? new {
                    StatusCarro = (int)sensoriamento.Trajetoria.StatusCarro,
                    sensoriamento.Trajetoria.ManobrandoEntreRuas,
                    sensoriamento.Trajetoria.ErroOrientacaoAngularCombinado,
                    sensoriamento.Trajetoria.ProximoPonto.idxPonto,
                    CorredorAtual = new {
                    sensoriamento.Trajetoria.CorredorAtual.Concluido,
                    sensoriamento.Trajetoria.CorredorAtual.Dentro,
                    sensoriamento.Trajetoria.CorredorAtual.Ultimo,
                    sensoriamento.Trajetoria.CorredorAtual.Largura,
                    sensoriamento.Trajetoria.CorredorAtual.Progresso,
                    sensoriamento.Trajetoria.DistanciaEsquerda,
                    sensoriamento.Trajetoria.DistanciaDireita,
                    sensoriamento.Trajetoria.AnguloCaminho }
                    } : null),
                ("Gerais", new {
                    velocidadeMedia = sensoriamento.Movimentacao != null ? sensoriamento.Movimentacao.VelocidadeMedia : 0,
                    ervasNoRadar = sensoriamento.Atuador != null ? sensoriamento.Atuador.ErvasNoRadar : 0 }
                    )
                );
            }
            finally
            {
                AtualizandoRedis = false;
            }
        }

        /// <summary>
        /// Writes equipment geometry and limits into "ctx:dados_equipamento"; this runs on every
        /// AtualizarDadosOperacao call, before its DispMvd check.
        /// </summary>
        private static void AtualizarDadosEquipamento()
        {
            string chave = "ctx:dados_equipamento";

            // Width is converted from millimetres with /1000, e.g. 1500 becomes 1.5, and the axle
            // distance is divided by 100, e.g. 250 becomes 2.5. A missing camera at any level of
            // the chain is written as an empty string, and only the first ground camera's Id is
            // used.
            RedisService.AtualizarCampos(chave,
                ("largura", VariaveisEquipamento.LarguraEquipamentoMm / 1000d),
                ("distancia_entre_eixos", VariaveisEquipamento.DistanciaEntreEixos / 100d),
                ("percentual_reservatorio_min", VariaveisEquipamento.PercentualReservatorioMin),
                ("percentual_tensao_bateria_min", VariaveisEquipamento.PercentualTensaoBateriaMin),
                ("camera_caminho_id", Variaveis.OperacaoEmAndamento.DispSen?.Dados?.CameraCaminho?.Id ?? ""),
                ("camera_solo_id", Variaveis.OperacaoEmAndamento.DispSen?.Dados?.CamerasSolo?.FirstOrDefault()?.Id ?? ""),
                ("path_ia_model_ruas", VersionamentoService.ArquivoModeloStreetDetector.CaminhoCompleto),
                ("path_ia_model_ervas", VersionamentoService.ArquivoModeloWeedDetector.CaminhoCompleto)
                );
        }

        /// <summary>
        /// Pushes the full operation configuration. Equipment and control fields are written first
        /// and unconditionally; everything else needs DispMvd to be set. The flag guard is shared
        /// with AtualizarDadosContexto.
        /// </summary>
        public static void AtualizarDadosOperacao()
        {
            if (AtualizandoRedis) return;
            AtualizandoRedis = true;
            try
            {
            AtualizarDadosEquipamento();
            AtualizarDadosControleOperacao();

            // This return happens inside the try, so the finally still clears AtualizandoRedis;
            // only the equipment and control fields have been written at this point.
            if (Variaveis.OperacaoEmAndamento.DispMvd == null) return;

            var controle = Variaveis.OperacaoEmAndamento.Controle;
            string chave = "ctx:dados_operacao";

            // Sets "configurado" to true and writes the mode and mandatory module and parameter
            // codes as int arrays. Pontos is null when there is no fixed trajectory. Each corridor
            // width is scaled before sending, e.g. 2.0 becomes 1.6. DistanciaProximidade is a
            // fixed 2.5. Minimum and maximum speeds are converted from percentages by
            // CalculaVelocidadeMsPercentual.
            RedisService.AtualizarCampos(chave,
                ("configurado", true),
                ("modo", Variaveis.OperacaoEmAndamento.Modo),
                ("tempo_aguardar_inicio_operacao", Variaveis.OperacaoEmAndamento.TempoIniciarOperacao),
                ("modulos_mandatorios", Variaveis.OperacaoEmAndamento.ModulosMandatorios.Select(x => (int)x.Dispositivo).ToArray()),
                ("parametros_mandatorios", Variaveis.OperacaoEmAndamento.ParametrosMandatorios.Select(x => (int)x.Parametro).ToArray()),
                ("Mov", new { controle.PercentualVelocidadeMax, controle.PercentualVelocidadeMin }),
                ("Dir", new { controle.Angulo_Max,
                controle.VelocidadeMP,
                TipoControleDirecional = (int)controle.TipoControleDirecional,
                    Trajetoria = new
                    {
                    Pontos = Variaveis.OperacaoEmAndamento.Trajetoria?._TrajetoriaFixa?.Select(p => new { p.Posicao.Latitude, p.Posicao.Longitude,
                         Tipo = (int)p.Tipo,
                         LarguraCorredor = p.LarguraCorredor * 0.8 } // ← considera apenas 80% da largura para abertura de proximidade
                    ).ToList(),
                    DistanciaProximidade = 2.5,
                    controle.Angulo_Max,
                    VelocidadeMinimaMs = FuncoesMatematicas.CalculaVelocidadeMsPercentual(controle.PercentualVelocidadeMin),
                    VelocidadeMaximaMs = FuncoesMatematicas.CalculaVelocidadeMsPercentual(controle.PercentualVelocidadeMax) }
                    }),
                ("Atu", new { Variaveis.OperacaoEmAndamento.DispAtu.Dados.QuantidadeBicos,
                controle.PercentualInicioPulverizacao,
                controle.TempoAtuacao,
                Variaveis.OperacaoEmAndamento.CapacidadeReservatorio,
                controle.PressaoLinha }),
                ("Snr", new { Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho.PercentualAlturaSolo,
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho.DistanciaMaximaVisao,
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho.DistanciaMinimaVisao,
                    controle.SonarAtivado })
                );

            // The reload command is sent only in MapaGPS mode with at least one fixed point; a
            // null trajectory makes the lifted comparison false, so nothing is published.
            if (Variaveis.OperacaoEmAndamento.Modo == Enums.ModoOperacao.MapaGPS && Variaveis.OperacaoEmAndamento.Trajetoria?._TrajetoriaFixa?.Count() > 0)
            {
                var msgReload = new { cmd = HealthWorkerCommandType.AtualizarPontosMapa };
                // Published on the "cmd_rx" channel, the opposite direction from the "cmd_tx"
                // channel this class subscribes to. It is sent after the points are stored in
                // "ctx:dados_operacao" above.
                RedisService.Publish("cmd_rx:health_worker", JsonConvert.SerializeObject(msgReload));
            }
            }
            finally
            {
                AtualizandoRedis = false;
            }
        }

        /// <summary>
        /// Writes the automatic sprayer and automatic movement switches into "ctx:dados_controle";
        /// it is also called unguarded from AtualizarDadosOperacao.
        /// </summary>
        public static void AtualizarDadosControleOperacao()
        {
            RedisService.AtualizarCampos("ctx:dados_controle",
                ("pulverizador_automatico", Variaveis.OperacaoEmAndamento.Controle.PulverizadorAutomatico),
                ("movimento_automatico", Variaveis.OperacaoEmAndamento.Controle.MovimentoAutomatico));
        }

        /// <summary>
        /// Writes one telemetry hash per module type: GPS, steering, drive, sensing and actuator.
        /// Nothing is written when DispMvd is null.
        /// </summary>
        private static void AtualizarDadosModulos()
        {
            if (Variaveis.OperacaoEmAndamento.DispMvd == null) return;

            var _sensoriamento = Variaveis.OperacaoEmAndamento.Sensoriamento;

            // A single Unix-seconds timestamp is taken once and shared by every entry written in
            // this pass, so all modules in one refresh carry the same value.
            long timestampNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // GPS fields are skipped entirely without GPS sensing data, so the previous values
            // remain in the store.
            if (_sensoriamento?.Gps != null)
            {
                // "rtk" is true only if the last RTK correction was sent less than 5 seconds ago.
                // For example, a correction at 10:00:00 gives true at 10:00:04 and false at
                // 10:00:06.
                RedisService.AtualizarCampos(RedisService.ModKey(Enums.T_Code.Gps),
                    ("timestamp", timestampNow),
                    ("conectado", GPSService.Iniciado),
                    ("freq_base", GPSService.TaxaAmostragemHz),
                    ("lat", _sensoriamento.Gps.Latitude),
                    ("lon", _sensoriamento.Gps.Longitude),
                    ("theta", _sensoriamento.Gps.AnguloCarroDefinido),
                    ("fix", (int)_sensoriamento.Gps.QualidadeFix),
                    ("rtk", GPSService.UltimoEnvioCorrecaoRTK.AddSeconds(5) > DateTime.Now),
                    ("hAcc", _sensoriamento.Gps.PrecisaoCm),
                    ("nSatelites", _sensoriamento.Gps.NumeroSatelites.valor),
                    ("freq", _sensoriamento.Gps.NumeroSatelites.frequencia)
                    );
            }

            // Each CAN module adds entries to both the steering hash and the drive hash. Field
            // names are prefixed with that motor's Tx address, e.g. address 5 gives "5.angulo", so
            // several modules share one hash without colliding.
            foreach (var can in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos)
            {
                var tx = can.DirMotor._EnderecoCAN_Tx;

                string key = RedisService.ModKey(Enums.T_Code.Dir);
                RedisService.AtualizarCampos(key,
                    ($"{tx}.timestamp", timestampNow),
                    ($"{tx}.conectado", can.DirMotor.Inicializado),
                    ($"{tx}.freq_base", Variaveis.OperacaoEmAndamento.DispMvd.Dados.tmrRegistradorDIR.IntervalHz),
                    ($"{tx}.endereco", can.DirMotor._EnderecoCAN_Tx),
                    ($"{tx}.mod_id", can.Modulo_ID),
                    ($"{tx}.angulo", can.DirMotor.Angulo),
                    ($"{tx}.angulo_sp", can.DirMotor.Angulo_SP),
                    ($"{tx}.comandar", can.DirMotor.Comandar),
                    ($"{tx}.referenciado", can.DirMotor.Referenciado),
                    ($"{tx}.in1_atuado", can.DirMotor.IN1_Atuado),
                    ($"{tx}.sentido", can.DirMotor.Sentido),
                    ($"{tx}.sentido_sp", can.DirMotor.Sentido_SP),
                    ($"{tx}.sentido_real", can.DirMotor.SentidoReal),
                    ($"{tx}.freq.io", can.DirMotor.Leitura?.NumeroPulsos?.frequencia ?? 0),
                    ($"{tx}.freq.pulsos", can.DirMotor.Leitura?.EntradaIN1?.frequencia ?? 0)
                    );

                // The drive motor uses its own Tx address as the prefix, which may differ from the
                // steering motor's address in the same module.
                var endereco = can.MovMotor._EnderecoCAN_Tx;

                key = RedisService.ModKey(Enums.T_Code.Mov);
                RedisService.AtualizarCampos(key,
                    ($"{endereco}.timestamp", timestampNow),
                    ($"{endereco}.conectado", can.MovMotor.Inicializado),
                    ($"{endereco}.freq_base", Variaveis.OperacaoEmAndamento.DispMvd.Dados.tmrRegistradorMOV.IntervalHz),
                    ($"{endereco}.endereco", can.MovMotor._EnderecoCAN_Tx),
                    ($"{endereco}.mod_id", can.Modulo_ID),
                    ($"{endereco}.cod_erro", can.MovMotor.CodigoAlarme),
                    ($"{endereco}.rpm", can.MovMotor.RPM_Roda),
                    ($"{endereco}.rpm_sp", can.MovMotor.RPM_SP_Leitura),
                    ($"{endereco}.tensao", can.MovMotor.Tensao),
                    ($"{endereco}.corrente_motor", can.MovMotor.Corrente_Motor),
                    ($"{endereco}.corrente_barramento", can.MovMotor.Corrente_Barramento),
                    ($"{endereco}.temperatura_driver", can.MovMotor.TemperaturaDriver),
                    ($"{endereco}.temperatura_motor", can.MovMotor.Temperatura),
                    ($"{endereco}.freado", can.MovMotor.Leitura?.Freado ?? false),
                    ($"{endereco}.freq.erro", can.MovMotor.Leitura?.CodigoAlarme?.frequencia ?? 0),
                    ($"{endereco}.freq.rpm", can.MovMotor.Leitura?.ERPM?.frequencia ?? 0),
                    ($"{endereco}.freq.tensao", can.MovMotor.Leitura?.Tensao?.frequencia ?? 0),
                    ($"{endereco}.freq.corrente_motor", can.MovMotor.Leitura?.CorrenteMotor?.frequencia ?? 0),
                    ($"{endereco}.freq.corrente_barramento", can.MovMotor.Leitura?.CorrenteBarramento?.frequencia ?? 0),
                    ($"{endereco}.freq.temperatura", can.MovMotor.Leitura?.Temperatura?.frequencia ?? 0)
                    );
            }

            // The sensing block is skipped when DispSen or its Dados is null; the actuator block
            // below runs either way.
            var sensoriamento = Variaveis.OperacaoEmAndamento.DispSen?.Dados;

            string chaveModulo = RedisService.ModKey(Enums.T_Code.Sen);
            if (sensoriamento != null)
            {
            RedisService.AtualizarCampos(chaveModulo,
                ("timestamp", timestampNow),
                ("conectado", sensoriamento.Conectado),
                ("freq_base", sensoriamento.FrequenciaBase)
                );

            // Entries are collected and written in one AtualizarCampos call instead of one call
            // per sensor.
            var novos_sensores = new List<(string, object)>();
            foreach (var sensor in sensoriamento.Sensores)
            {
                var comp_can = (int)sensor.Componente;
                var comp_num = sensor.ID_Num;

                // Key shape is "sensores.{component code}.{ID_Num}", e.g. component 3 and number 2
                // give "sensores.3.2".
                string key_sensor = $"sensores.{comp_can}.{comp_num}";

                // The "saude" value stored under this entry is read back and put into the new
                // object. Rewriting the entry therefore keeps the health data already stored for
                // it.
                object saude = RedisService.GetField<object>(RedisService.ModKey(Enums.T_Code.Sen), key_sensor + ".saude");

                // Only readings flagged analise_health are sent, each with its nominal, maximum,
                // minimum, current value and frequency; a sensor with none gets an empty list.
                var valores = sensor.ValoresLeituras.Where(y => y.analise_health).Select(y => new {
                        analise = y.funcao.ToString(),
                        y.nominal,
                        y.maximo,
                        y.minimo,
                        valor = y.atual.valor,
                        freq = y.atual.frequencia
                        }).ToList();

                // When no saude was stored yet, an empty object is written, so the field is always
                // present in the entry.
                var novo_sensor = new {
                    inicializado = sensor.Inicializado,
                    can = comp_num,
                    name = sensor.ID,
                    tipo = comp_can,
                    aferir = sensor.Aferir,
                    mandatorio = sensor.Mandatorio,
                    analise = valores,
                    timestamp = timestampNow,
                    saude = saude ?? new { }
                    };
                novos_sensores.Add((key_sensor, novo_sensor));
            }

            // Atualização em bloco
            RedisService.AtualizarCampos(RedisService.ModKey(Enums.T_Code.Sen), novos_sensores.ToArray());

            var novos_servos = new List<(string, object)>();
            // Servos are keyed only by "servos.{ID_Num}" with no component code. Their "aferir"
            // field comes from Controlar, the current control angle is added, and their readings
            // carry no nominal or limit values.
            foreach (var sensor in sensoriamento.Servos)
            {
                var comp_num = sensor.ID_Num;

                var key_sensor = $"servos.{comp_num}";

                object saude = RedisService.GetField<object>(RedisService.ModKey(Enums.T_Code.Sen), key_sensor + ".saude");

                var valores = sensor.ValoresLeituras.Where(y => y.analise_health).Select(y => new {
                        analise = y.funcao.ToString(),
                        valor = y.atual.valor,
                        freq = y.atual.frequencia
                        }).ToList();

                var novo_sensor = new {
                    inicializado = sensor.Inicializado,
                    can = comp_num,
                    name = sensor.ID,
                    aferir = sensor.Controlar,
                    mandatorio = sensor.Mandatorio,
                    valor_servo = sensor._AnguloControle,
                    analise = valores,
                    timestamp = timestampNow,
                    saude = saude ?? new { }
                    };
                novos_servos.Add((key_sensor, novo_sensor));
            }

            // Atualização em bloco
            RedisService.AtualizarCampos(RedisService.ModKey(Enums.T_Code.Sen), novos_servos.ToArray());
            }


            // Actuator data is taken directly from DispAtu.Dados, with the base timestamp,
            // connection state and base frequency written first.
            var atuador = Variaveis.OperacaoEmAndamento.DispAtu.Dados;

            ///telemetrias
            chaveModulo = RedisService.ModKey(Enums.T_Code.Atu);
            RedisService.AtualizarCampos(chaveModulo,
                ("timestamp", timestampNow),
                ("conectado", atuador.Conectado),
                ("freq_base", atuador.FrequenciaBase)
                );

            var novosSensor = new List<(string, object)>();
            // Same entry shape and saude read-back as the sensing sensors, but keyed and stored in
            // the actuator hash.
            foreach (var sensor in atuador.Sensores)
            {
                var comp_can = (int)sensor.Componente;
                var comp_num = sensor.ID_Num;

                var key_sensor = $"sensores.{comp_can}.{comp_num}";

                // The saved "saude" value is read from the actuator hash where this entry is
                // written.
                object saude = RedisService.GetField<object>(RedisService.ModKey(Enums.T_Code.Atu), key_sensor + ".saude");

                var valores = sensor.ValoresLeituras.Where(y => y.analise_health).Select(y => new {
                        analise = y.funcao.ToString(),
                        y.nominal,
                        y.maximo,
                        y.minimo,
                        valor = y.atual.valor,
                        freq = y.atual.frequencia
                        }).ToList();

                var novo_sensor = new {
                    inicializado = sensor.Inicializado,
                    can = comp_num,
                    name = sensor.ID,
                    tipo = comp_can,
                    aferir = sensor.Aferir,
                    mandatorio = sensor.Mandatorio,
                    analise = valores,
                    timestamp = timestampNow,
                    saude = saude ?? new { }
                    };
                novosSensor.Add((key_sensor, novo_sensor));
            }

            // Atualização em bloco
            RedisService.AtualizarCampos(RedisService.ModKey(Enums.T_Code.Atu), novosSensor.ToArray());

            var novosBicos = new List<(string, object)>();
            // Nozzles use "bicos.{component code}.{ID_Num}" keys and report "comandar" in place of
            // "aferir"; the saude read-back uses the actuator hash where they are written.
            foreach (var bico in atuador.BicosPulverizadores)
            {
                var comp_can = (int)bico.Componente;
                var comp_num = bico.ID_Num;

                var key_bico = $"bicos.{comp_can}.{comp_num}";

                object saude = RedisService.GetField<object>(RedisService.ModKey(Enums.T_Code.Atu), key_bico + ".saude");

                var valores = bico.ValoresLeituras.Where(y => y.analise_health).Select(y => new {
                        analise = y.funcao.ToString(),
                        y.nominal,
                        y.maximo,
                        y.minimo,
                        valor = y.atual.valor,
                        freq = y.atual.frequencia
                        }).ToList();

                var novo_bico = new {
                    inicializado = bico.Inicializado,
                    can = comp_num,
                    name = bico.ID,
                    tipo = comp_can,
                    comandar = bico.Comandar,
                    mandatorio = bico.Mandatorio,
                    analise = valores,
                    timestamp = timestampNow,
                    saude = saude ?? new { }
                    };
                novosBicos.Add((key_bico, novo_bico));
            }

            // Atualização em bloco
            RedisService.AtualizarCampos(RedisService.ModKey(Enums.T_Code.Atu), novosBicos.ToArray());

            var novasBombas = new List<(string, object)>();
            // Pumps follow the nozzle pattern with "bombas.{component code}.{ID_Num}" keys and are
            // written as a final bulk update to the actuator hash.
            foreach (var bomba in atuador.BombasPressurizadoras)
            {
                var comp_can = (int)bomba.Componente;
                var comp_num = bomba.ID_Num;

                var key_bomba = $"bombas.{comp_can}.{comp_num}";

                object saude = RedisService.GetField<object>(RedisService.ModKey(Enums.T_Code.Atu), key_bomba + ".saude");

                var valores = bomba.ValoresLeituras.Where(y => y.analise_health).Select(y => new {
                        analise = y.funcao.ToString(),
                        y.nominal,
                        y.maximo,
                        y.minimo,
                        valor = y.atual.valor,
                        freq = y.atual.frequencia
                        }).ToList();

                var novo_bomba = new {
                    inicializado = bomba.Inicializado,
                    can = comp_num,
                    name = bomba.ID,
                    tipo = comp_can,
                    comandar = bomba.Comandar,
                    mandatorio = bomba.Mandatorio,
                    analise = valores,
                    timestamp = timestampNow,
                    saude = saude ?? new { }
                    };
                novasBombas.Add((key_bomba, novo_bomba));
            }

            // Atualização em bloco
            RedisService.AtualizarCampos(RedisService.ModKey(Enums.T_Code.Atu), novasBombas.ToArray());
        }
        #endregion
    }
}
