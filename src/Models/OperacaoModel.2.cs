/*
 * Manages the one live operation of the rover, kept in Variaveis.OperacaoEmAndamento, from setup
 * to shutdown: per-mode default parameters, .opr parameter files, start, simulation, training,
 * calibration and finish, throttled motor, steering and nozzle commands, commands arriving from
 * the base station, and periodic JSON logging. Most members act on Variaveis.OperacaoEmAndamento
 * rather than on this, and both loaders replace that object, so the instance a caller holds may no
 * longer be the live one. Three static timers drive the periodic work: readings, MQTT
 * communication and logs. Status, release and module health come back from the Redis hash
 * ctx:dados_operacao through AtualizarDadosContexto. The start methods rely on the devices,
 * Controle and Parametros that a parameter load sets up.
 */
using LanveVio.Comum;
using LanveVio.Forms.Operacoes;
using LanveVio.Models.Modules;
using LanveVio.Models.Operacoes;
using LanveVio.Models.Operadores;
using LanveVio.Services;
using LanveVio.Services.MapaDriving;
using LanveVio.Services.Operadores;
using AgroMonitor;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace LanveVio.Models
{
    /// <summary>
    /// Most writes go to Variaveis.OperacaoEmAndamento. IniciarTreinamento, AbrirForm, tmrLogs_Tick
    /// and the nozzle-count check in EnviarProtocoloComando instead read or write this instance's
    /// own members, so they assume this instance is the live one.
    /// </summary>
    public class OperacaoModel
    {
        /// <summary>
        /// Holds the current setpoints: angle, speed percent, nozzle commands and per-device send
        /// timing. EnviarProtocoloComando compares it with ControleAnterior to decide what to send
        /// again.
        /// </summary>
        public OperacaoControleModel Controle { get; set; } = new OperacaoControleModel();
        /// <summary>
        /// Holds the last values processed. EnviarProtocoloComando copies Controle's values here
        /// after each pass, so unchanged setpoints are not sent twice.
        /// </summary>
        public OperacaoControleModel ControleAnterior { get; set; } = new OperacaoControleModel();
        public MapasModel Mapa { get; set; } = new MapasModel();
        /// <summary>
        /// IniciarOperacao, IniciarSimulacao, IniciarTreinamento and ReiniciarSimulacao each
        /// replace the GPS track with an empty list.
        /// </summary>
        public List<GPSModel> GPSTrajetoria { get; set; } = new List<GPSModel>();
        public OperacaoParametrosModel Parametros { get; set; } = new OperacaoParametrosModel();
        public PerformanceModel DadosPerformance { get; set; } = new PerformanceModel();
        /// <summary>
        /// Set only from the Redis field status in AtualizarDadosContexto. StatusAnterior keeps the
        /// previous poll's value, so the audio alert plays only when the status changes.
        /// </summary>
        public Enums.StatusOperacao StatusAtual { get; private set; } = Enums.StatusOperacao.NaoIniciado;
        public Enums.StatusOperacao StatusAnterior { get; private set; } = Enums.StatusOperacao.NaoIniciado;
        /// <summary>
        /// Written from base commands in the fallback branch of ExecutaComandoDaBase and reset by
        /// the start and finish methods. Pausa is also held true while
        /// RealizarCalibragemInicialAsync runs.
        /// </summary>
        public bool Emergencia { get; set; } = false;
        public bool Pausa { get; set; } = false;
        /// <summary>
        /// OperacaoLiberada and OperacaoConfigurada mirror the Redis fields liberado and
        /// configurado. The loaders and start methods write configurado false to Redis, and the
        /// next AtualizarDadosContexto brings that value back here.
        /// </summary>
        public bool OperacaoLiberada { get; private set; } = false;
        public bool OperacaoConfigurada { get; private set; } = false;
        /// <summary>
        /// Marks the start of the countdown, read from the Redis field tempo_aguardando as Unix
        /// seconds. TempoAguardandoSegs and TextoFormOperacao add TempoIniciarOperacao to it.
        /// </summary>
        public DateTime TempoAguardando { get; private set; } = DateTime.Now;
        /// <summary>
        /// Guard flag: a second FinalizarOperacao call returns at once while the first is still
        /// running.
        /// </summary>
        public bool Finalizando { get; set; } = false;
        /// <summary>
        /// True while RealizarCalibragemInicialAsync waits on device calibration. While it is set,
        /// tmrLogs_Tick starts no further check, and its value is mirrored to the Redis field
        /// calibrando.
        /// </summary>
        public bool Calibrando { get; set; } = false;
        /// <summary>
        /// MinValue means not set. TempoDecorridoSegs uses the current time in place of an unset
        /// DataFim.
        /// </summary>
        public DateTime DataInicio { get; set; } = DateTime.MinValue;
        public DateTime DataFim { get; set; } = DateTime.MinValue;
        public double SimulacaoAnguloControle { get; set; } = 0;
        public double SimulacaoRpmControle { get; set; } = 0;
        /// <summary>
        /// For each module code (Mov, Dir, Atu), maps string keys to calibrated flags.
        /// IniciarOperacao fills it with empty maps, and RealizarCalibragemInicialAsync treats an
        /// empty map as not calibrated.
        /// </summary>
        public Dictionary<Enums.T_Code, Dictionary<string, bool>> ModsCalibragem { get; set; } = new Dictionary<Enums.T_Code, Dictionary<string, bool>>();
        /// <summary>
        /// The number of seconds added to TempoAguardando to get the moment the countdown ends.
        /// </summary>
        public int TempoIniciarOperacao { get; set; } = 30;

        /// <summary>
        /// The timers are static, so all OperacaoModel instances share one set. Each qualifying
        /// constructor call disposes and replaces them, and their callbacks then belong to the
        /// newest instance.
        /// </summary>
        private static AsyncTaskTimerModel tmrLogs;
        private static AsyncTaskTimerModel tmrLeituras;
        private static AsyncTaskTimerModel tmrComunicacao;

        /// <summary>
        /// IniciarOperacao resets it to 0.
        /// </summary>
        private int idxLog = 0;

        /// <summary>
        /// The timers are rebuilt only when Variaveis.OperacaoEmAndamento already holds an
        /// operation. CarregarParametrosOperacaoPadrao constructs the new model before assigning
        /// it, so on the very first load no timers exist yet. tmrLogs is created stopped and
        /// started by IniciarOperacao. The readings timer (interval argument 500) and the
        /// communication timer start at once.
        /// </summary>
        public OperacaoModel(Enums.ModoOperacao Modo)
        {
            this.Modo = Modo;

            if (Variaveis.OperacaoEmAndamento != null)
            {
                tmrLogs?.Dispose();
                tmrLogs = new AsyncTaskTimerModel("tmrLogs", () => tmrLogs_Tick());

                tmrLeituras?.Dispose();
                tmrLeituras = new AsyncTaskTimerModel("tmrLeitura", () => tmrLeituras_Tick(), 500);
                tmrLeituras?.Start();

                tmrComunicacao?.Dispose();
                tmrComunicacao = new AsyncTaskTimerModel("tmrComunicacao", () => tmrComunicacao_Tick());
                tmrComunicacao?.Start();
            }
        }

        public Enums.ModoOperacao Modo { get; set; }
        public Enums.StatusModulo Status { get; set; }
        public string Descricao { get; set; }
        public string OprPath { get; set; }
        public DispositivosService<MovimentacaoUnificadaModel> DispMvd { get; set; }
        public DispositivosService<SensoriamentoModel> DispSen { get; set; }
        public DispositivosService<AtuadorModel> DispAtu { get; set; }
        public TrajetoriaMapaOperacaoModel Trajetoria { get; set; }
        public Form frmOperacao { get; set; }
        public string ErroOperacaoLiberada { get; set; }
        /// <summary>
        /// Seconds left in the start countdown; the value turns negative once TempoAguardando plus
        /// TempoIniciarOperacao has passed. Example: TempoAguardando 10 s ago with
        /// TempoIniciarOperacao 30 gives 20.
        /// </summary>
        public double TempoAguardandoSegs
        {
            get
            {
                return (TempoAguardando.AddSeconds(TempoIniciarOperacao) - DateTime.Now).TotalSeconds;
            }
        }

        public bool Iniciado {  get; set; }
        /// <summary>
        /// Reads the global operation, not this instance. While Parametrizando the value is 0.
        /// Otherwise it measures from DataInicio to DataFim, or to now while DataFim is still
        /// MinValue, so a finished run keeps a fixed value.
        /// </summary>
        public double TempoDecorridoSegs
        {
            get
            {
                return StatusAtual == Enums.StatusOperacao.Parametrizando ? 0 : ((Variaveis.OperacaoEmAndamento.DataFim != DateTime.MinValue ? Variaveis.OperacaoEmAndamento.DataFim : DateTime.Now) - Variaveis.OperacaoEmAndamento.DataInicio).TotalSeconds;
            }
        }

        /// <summary>
        /// Polls the Redis hash ctx:dados_operacao and copies status, release, configuration,
        /// countdown start and the release error onto the global operation. It then compares module
        /// health with the previous poll so that only changes are logged, and derives the overall
        /// Status from the average health. Last, each mapped serial device refreshes its data.
        /// </summary>
        public void AtualizarDadosContexto()
        {
            // HealthWorkerService refreshes its own context first; every field below is read after
            // that.
            HealthWorkerService.AtualizarDadosContexto();

            // Missing fields fall back to the defaults passed here: status 0, not released, not
            // configured.
            Variaveis.OperacaoEmAndamento.StatusAtual = (Enums.StatusOperacao)RedisService.GetField<int>("ctx:dados_operacao", "status", 0);
            Variaveis.OperacaoEmAndamento.OperacaoLiberada = RedisService.GetField<bool>("ctx:dados_operacao", "liberado", false);
            Variaveis.OperacaoEmAndamento.OperacaoConfigurada = RedisService.GetField<bool>("ctx:dados_operacao", "configurado", false);
            var tempoAguardando = RedisService.GetField<long>("ctx:dados_operacao", "tempo_aguardando", 0);
            // tempo_aguardando is Unix seconds converted to local time. A missing field (0) gives
            // the Unix epoch, so the countdown is long past and TempoAguardandoSegs is negative.
            Variaveis.OperacaoEmAndamento.TempoAguardando = DateTimeOffset.FromUnixTimeSeconds(tempoAguardando).UtcDateTime.AddSeconds(tempoAguardando % 1).ToLocalTime();
            Variaveis.OperacaoEmAndamento.ErroOperacaoLiberada = RedisService.GetField<string>("ctx:dados_operacao", "motivo_nao_liberado", null);
            // The NTRIP correction flag is read from the GPS module's own Redis key, not from
            // ctx:dados_operacao.
            GPSService.CorrecaoRTK_Ntrip = RedisService.GetField<bool>(RedisService.ModKey(Enums.T_Code.Gps), "correcao_ntrip", false);
           
            // The alert sounds only on a status change. StatusAnterior is then updated, so the
            // same status stays silent on the next poll.
            if (Variaveis.OperacaoEmAndamento.StatusAtual != Variaveis.OperacaoEmAndamento.StatusAnterior)
                AudioAlertaService.AlertaSonoroPorStatus(Variaveis.OperacaoEmAndamento.StatusAtual);
            Variaveis.OperacaoEmAndamento.StatusAnterior = Variaveis.OperacaoEmAndamento.StatusAtual;

            // Copies the previous list before ModulosSaude is replaced, so each module can be
            // compared with its last state. A null list is treated as empty.
            var modulosSaudeAntigo = new List<ManagerWorkerMessageResponseModulosPendentesModel>(HealthWorkerService.ModulosSaude ?? new List<ManagerWorkerMessageResponseModulosPendentesModel>());
            // A missing or null status_modulos field yields an empty list, never null.
            HealthWorkerService.ModulosSaude = RedisService.GetField<ManagerWorkerMessageResponseModulosPendentesModel[]>("ctx:dados_operacao", "status_modulos", null)?.ToList() ?? new List<ManagerWorkerMessageResponseModulosPendentesModel>();

            foreach (var mod in HealthWorkerService.ModulosSaude)
            {
                // Modules are matched by modulo code. A module absent from the previous poll has
                // modAntigo null, so its status always differs and it is logged. On the first
                // poll, every module is logged.
                var modAntigo = modulosSaudeAntigo.FirstOrDefault(x => x.modulo == mod.modulo);
                
                if (mod.status != modAntigo?.status)
                {
                    // The log text is the module's reasons joined by "; ". With no reasons it is
                    // status and health, e.g. Operante at 87.4 gives "Operante (87%)".
                    var saude = mod.motivos.Any() ? string.Join("; ", mod.motivos) : $"{mod.status} ({mod.saude:0}%)";
                    // Operating conditions become a "; "-joined list of descriptions, or null when
                    // there are none.
                    var indisponiveis = mod.condicoes_operacionais.Any() ? string.Join("; ", mod.condicoes_operacionais.Select(x => x.descricao)) : null;
                    Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.InserirLog(mod.modulo, mod.status, mod.saude, saude, null, indisponiveis);
                }

                if (mod.saude_individual.Any())
                {
                    foreach (var ind in mod.saude_individual)
                    {
                        // Individual entries are matched by id across all previous modules, not
                        // only within the same module.
                        var modIndAntigo = modulosSaudeAntigo.FirstOrDefault(x => x.saude_individual.Any(y => y.id == ind.id));
                        var indAntigo = modIndAntigo?.saude_individual?.FirstOrDefault(x => x.id == ind.id);
                        // The entry is logged under the parent module code plus its own label, so
                        // per-component changes sit in the module's log stream.
                        if (ind.status != indAntigo?.status)
                        {
                            var saude = ind.motivos.Any() ? string.Join("; ", ind.motivos) : $"{ind.status} ({ind.saude:0}%)";
                            var indisponiveis = ind.condicoes_operacionais.Any() ? string.Join("; ", ind.condicoes_operacionais.Select(x => x.descricao)) : null;
                            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.InserirLog(mod.modulo, ind.status, ind.saude, saude, ind.label, indisponiveis);
                        }
                    }
                }
            }
            
            // DefaultIfEmpty adds one null to an empty list, and that null counts as 0. So no
            // modules gives an average of 0 instead of throwing.
            double modulosSaudeMedia = HealthWorkerService.ModulosSaude.DefaultIfEmpty().Average(x => x?.saude ?? 0);
            // A released operation is Desconectado at an average of 0 or below, Alerta below 80,
            // and Operante otherwise; e.g. health 90 and 60 average 75, giving Alerta. An
            // unreleased operation is always Inoperante, whatever its health.
            Variaveis.OperacaoEmAndamento.Status = Variaveis.OperacaoEmAndamento.OperacaoLiberada ? (modulosSaudeMedia <= 0 ? Enums.StatusModulo.Desconectado : modulosSaudeMedia < 80 ? Enums.StatusModulo.Alerta : Enums.StatusModulo.Operante) : Enums.StatusModulo.Inoperante;

            SerialService.DispositivosMapeados.ForEach(d => d.AtualizarDados());
        }

        public string ID { get; set; }

        /// <summary>
        /// Setting truncates the value to an int. Both interval properties need the static timers,
        /// which exist only after a construction that found an operation in progress.
        /// </summary>
        public double tmrLogsInterval
        {
            get
            {
                return tmrLogs.Interval;
            }
            set
            {
                tmrLogs.SetInterval((int)value);
            }
        }

        /// <summary>
        /// Same truncation and precondition as tmrLogsInterval; the constructor creates this timer
        /// with interval 500.
        /// </summary>
        public double tmrLeiturasInterval
        {
            get
            {
                return tmrLeituras.Interval;
            }
            set
            {
                tmrLeituras.SetInterval((int)value);
            }
        }
        
        /// <summary>
        /// Set by IniciarTreinamento and IniciarSimulacao and cleared by IniciarOperacao.
        /// ReiniciarSimulacao also clears Simulando.
        /// </summary>
        public bool Treinando { get; set; } = false;
        public bool Simulando { get; set; } = false;

        /// <summary>
        /// Validates the form values, builds a new OperacaoParametrosModel from them and writes it
        /// as one-line UTF-8 JSON to an .opr file chosen in a save dialog. The mandatory module and
        /// parameter lists are copied from the current operation, not taken from the arguments.
        /// Returns false only when a validation message was shown; a cancelled dialog still returns
        /// true.
        /// </summary>
        public bool SalvarParametrizacaoOperacao(string descricao, double capacidadeReservatorio, double pressaoLinha, int duracaoAtuacao, int percentualAtuacao, int anguloMaximo, int velocidadeMovimento, int velocidadeServasPercent,int velocidadeCervasPercent, UltrasonicA05Configuracoes ConfigUltrassom, bool sonarAtivado, int qtdCamerasSolo, Enums.TiposControladorDirecional tipoControleDirecional, bool movimentoAutomatico, bool pulverizadorAutomatico, bool frenagemAutomatica)
        {
            if (string.IsNullOrEmpty(descricao))
            {
                MessageBox.Show("Preencha a descrição para identificação da operação!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // The map check applies only when Mapa is listed as mandatory. It fails only when
            // there is no map file path and also no street selected; either one alone passes.
            if ( Variaveis.OperacaoEmAndamento.Parametros.ParametrosMandatorios.Any(x => x.Parametro == Enums.ParametrosOperacao.Mapa && x.Mandatorio) && string.IsNullOrEmpty(Variaveis.OperacaoEmAndamento.Mapa?.mapaService?.CaminhoMapa) && !(Variaveis.OperacaoEmAndamento.Mapa?.RuasPercorrer ?? new List<string>()).Any())
            {
                MessageBox.Show("Selecione o mapa da operação e selecione as ruas a serem percorridas!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Fields not set here, such as DadosLeitura, QtdBicos and RoverId, are written with
            // whatever values the model initialises them to. CarregarParametrizacaoOperacao
            // recreates DadosLeitura when the file lacks it.
            var parametros = new OperacaoParametrosModel
            {
                Modo = Variaveis.OperacaoEmAndamento.Modo,
                Descricao = descricao,
                CapacidadeReservatorio = capacidadeReservatorio,
                Controle = new OperacaoParametrosControleModel
                {
                    SonarAtivado = sonarAtivado,
                    MovimentoAutomatico = movimentoAutomatico,
                    PulverizadorAutomatico = pulverizadorAutomatico,
                    FrenagemAutomatica = frenagemAutomatica,
                    AtuDuracaoAtuacao = duracaoAtuacao,
                    AtuPercentualInicioPulverizacao = percentualAtuacao,
                    AtuPressaoLinha = pressaoLinha,
                    DirAnguloMaximo = anguloMaximo,
                    DirVelocidadeMovimento = velocidadeMovimento,
                    DirTipoMovimento = tipoControleDirecional,
                    MovVelocidadeCErvasPercent = velocidadeCervasPercent,
                    MovVelocidadeSErvasPercent = velocidadeServasPercent
                },
                ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>(Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios),
                ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>(Variaveis.OperacaoEmAndamento.Parametros.ParametrosMandatorios),
                QtdCamerasSolo = qtdCamerasSolo
            };

            string jsonOperacao = JsonConvert.SerializeObject(parametros, Formatting.None);
            // The dialog opens in the operations folder under CaminhoSistema and offers the
            // description as the file name. AddExtension appends .opr when the name has no
            // extension.
            SaveFileDialog sfd = new SaveFileDialog
            {
                Filter = "Arquivo de Operação (*.opr)|*.opr",
                DefaultExt = "opr",
                AddExtension = true,
                InitialDirectory = Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoes,
                FileName = descricao
            };
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                string fileName = sfd.FileName;
                // File.WriteAllText replaces any existing file with that name.
                File.WriteAllText(fileName, jsonOperacao, System.Text.Encoding.UTF8);
                MessageBox.Show("Operação salva com sucesso!", "Sucesso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return true;
        }

        /// <summary>
        /// Loads an .opr file, from opPath when one is given or else from an open dialog, and makes
        /// it the live operation. Mode defaults are rebuilt first, then the file's parameters
        /// replace Parametros as a whole. On success the returned street list is always empty.
        /// False comes back for a cancelled dialog, a missing file or a file without Modo.
        /// </summary>
        public (bool sucesso, List<string> ruas) CarregarParametrizacaoOperacao(Panel pnlMapa, Label lblMapa, string opPath = "")
        {
            
            var caminhoMapaInterativoSaida = Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoes + MapasVariaveisModel.NomeArquivoMapaInterativoSaida;
            OpenFileDialog ofd = new OpenFileDialog
            {
                Filter = "Arquivo de Operação (*.opr)|*.opr",
                DefaultExt = "opr",
                AddExtension = true,
                InitialDirectory = Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoes
            };

            string path;
            // A non-empty opPath skips the dialog entirely, because the || short-circuits before
            // ShowDialog.
            if (!string.IsNullOrEmpty(opPath) || ofd.ShowDialog() == DialogResult.OK)
            {
                path = !string.IsNullOrEmpty(opPath) ? opPath : ofd.FileName;
                if (!File.Exists(path))
                    return (false, new List<string>());

                string jsonOperacao = File.ReadAllText(path, System.Text.Encoding.UTF8);
                var parametros = JsonConvert.DeserializeObject<OperacaoParametrosModel>(jsonOperacao);
                if (parametros.Modo == null) { return (false, new List<string>()); }
                // This replaces Variaveis.OperacaoEmAndamento with a new model for the file's mode
                // (devices, Controle, form, timers). Everything below writes to that new object,
                // not to this.
                CarregarParametrosOperacaoPadrao(parametros.Modo.Value);
                
                // The loaded file replaces Parametros entirely. DadosLeitura is recreated when the
                // file does not contain it.
                Variaveis.OperacaoEmAndamento.Parametros = parametros;
                if (Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura == null)
                {
                    Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura = new OperacaoSensoriamentoLogModel();
                    Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.AtualizarDados();
                }
                Variaveis.OperacaoEmAndamento.Descricao = parametros.Descricao;
                // SalvarOperacao later copies the file named by OprPath into the run directory
                // when the run starts.
                Variaveis.OperacaoEmAndamento.OprPath = path;

                // Creates a new DispositivosService when the defaults found no connected sensor
                // device, so DispSen is never null after this load.
                if (Variaveis.OperacaoEmAndamento.DispSen == null)
                {
                    Variaveis.OperacaoEmAndamento.DispSen = new DispositivosService<SensoriamentoModel>();
                }

                var ruas = new List<string>();
                // Writes configurado false to Redis; AtualizarDadosContexto later reads it back
                // into OperacaoConfigurada.
                RedisService.AtualizarCampos("ctx:dados_operacao", ("configurado", false));
                return (true, ruas);
            }
            else
            {
                return (false, new List<string>());
            }
        }

        /// <summary>
        /// Resets the live operation to the defaults of a mode. It binds the connected Sen, Atu and
        /// Mvd devices, builds the mode's parameters, form and control timing, and appends the
        /// modules mandatory in every mode. It then records which device components are in use,
        /// primes the sensor LEDs and copies the actuator's nozzles into Controle. Both loaders in
        /// this class call it first and then overlay their own parameters.
        /// </summary>
        public static void CarregarParametrosOperacaoPadrao(Enums.ModoOperacao Modo)
        {
            // Each cast assumes the device found for that code has the matching generic type. A
            // device that is not connected becomes null and is skipped by the null checks below.
            var DispSen = (DispositivosService<SensoriamentoModel>)Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Enums.T_Code.Sen);
            var DispAtu = (DispositivosService<AtuadorModel>)Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Enums.T_Code.Atu);
            var DispMvd = (DispositivosService<MovimentacaoUnificadaModel>)Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Enums.T_Code.Mvd);

            // Stops the old log timer before the constructor below replaces the shared timers.
            tmrLogs?.Stop();

            // Here the constructor still sees the previous Variaveis.OperacaoEmAndamento, so the
            // timers are rebuilt only when an earlier operation existed.
            Variaveis.OperacaoEmAndamento = new OperacaoModel(Modo)
            {
                Iniciado = false,
                DataInicio = DateTime.MinValue,
                DataFim = DateTime.MinValue,
                DispAtu = DispAtu,
                DispSen = DispSen,
                DispMvd = DispMvd,
            };
           

            // Modes without a case keep the default Parametros and Controle from the property
            // initialisers. Only Manual and MapaGPS create a form.
            switch (Modo)
            {
                // Manual mode: nothing is automatic except braking, no module is mandatory, and
                // the only parameter entry is the joystick. All three devices get 10 ms send
                // delays.
                case Enums.ModoOperacao.Manual:
                    Variaveis.OperacaoEmAndamento.Parametros = new OperacaoParametrosModel
                    {
                        Modo = Modo,
                        DadosLeitura = new OperacaoSensoriamentoLogModel(),
                        QtdCamerasSolo = VariaveisEquipamento.QuantidadeCamerasSolo,
                        QtdBicos = VariaveisEquipamento.QuantidadeBicosPulverizadores,
                        CapacidadeReservatorio = VariaveisEquipamento.CapacidadeReservatorio,
                        RoverId = VariaveisEquipamento.Parametros.serial_number,
                        RuasPercorrer = null,
                        Mapa = null,
                        Controle = new OperacaoParametrosControleModel
                        {
                            MovimentoAutomatico = false,
                            PulverizadorAutomatico = false,
                            FrenagemAutomatica = true,

                            MovVelocidadeSErvasPercent = 100,
                            MovVelocidadeCErvasPercent = 15,

                            DirAnguloMaximo = 25,
                            DirVelocidadeMovimento = 40.0,
                            SonarAtivado = false,
                            DirTipoMovimento = Enums.TiposControladorDirecional.Manual,

                            AtuAlturaAreaPulverizacao = 10,
                            AtuDuracaoAtuacao = 200,
                            AtuPercentualErvasBicoOff = 2,
                            AtuPercentualErvasBicoOn = 1,
                            AtuPercentualInicioPulverizacao = 70,
                            AtuPressaoLinha = 85,
                        },
                        ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>
                        {
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Mov, Mandatorio = false, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Dir, Mandatorio = false, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Atu, Mandatorio = false, Utilizar = true},
                        },
                        ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>
                        {
                            new OperacaoParametrosMandatoriosModel { Parametro = Enums.ParametrosOperacao.Joystick, Mandatorio = false, Utilizar = true},
                        },
                    };

                    Variaveis.OperacaoEmAndamento.frmOperacao = new frmOperacaoManual();

                    Variaveis.OperacaoEmAndamento.ControleAnterior = new OperacaoControleModel();
                    // Manual starts with angle 25 and speed 20%. Because movement is not automatic
                    // in this mode, IniciarOperacao later replaces these with DirAnguloMaximo and
                    // MovVelocidadeCErvasPercent.
                    Variaveis.OperacaoEmAndamento.Controle = new OperacaoControleModel
                    {
                        TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras,
                        Angulo = 25.0,
                        BicosAtuados = new List<AtuadorBicoModel>(),
                        Direcao = Enums.Direcao.Parado,
                        EmFreio = false,
                        PercentualVelocidadeSP = 20.0,
                        AlturaBarra = 50,
                        BombaAtuada = false,
                        TiposControle = new List<OperacaoControleTipoModel>
                        {
                            new OperacaoControleTipoModel
                            {
                                // AtualizarDadosControle throttles each TiposControle entry: a
                                // command goes out only after more than DelayEnvioComando ms have
                                // passed since UltimoComando.
                                Tipo = Enums.T_Code.Mov,
                                DelayEnvioComandoBase = 10,
                                DelayEnvioComando = 10,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            },
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Dir,
                                DelayEnvioComandoBase = 10,
                                DelayEnvioComando = 10,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            },
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Atu,
                                DelayEnvioComandoBase = 10,
                                DelayEnvioComando = 10,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            }
                        }
                    };
                break;

                // MapaGPS mode: movement, spraying and braking are automatic, steering uses MPC,
                // sonar is on, and most modules are mandatory; Snr and Lvx are used but optional.
                // The map parameter is mandatory, which SalvarParametrizacaoOperacao checks.
                case Enums.ModoOperacao.MapaGPS:
                    Variaveis.OperacaoEmAndamento.Parametros = new OperacaoParametrosModel
                    {
                        Modo = Modo,
                        DadosLeitura = new OperacaoSensoriamentoLogModel(),
                        QtdCamerasSolo = VariaveisEquipamento.QuantidadeCamerasSolo,
                        QtdBicos = VariaveisEquipamento.QuantidadeBicosPulverizadores,
                        CapacidadeReservatorio = VariaveisEquipamento.CapacidadeReservatorio,
                        RoverId = VariaveisEquipamento.Parametros.serial_number,
                        RuasPercorrer = null,
                        Mapa = null,
                        Controle = new OperacaoParametrosControleModel
                        {
                            MovimentoAutomatico = true,
                            PulverizadorAutomatico = true,
                            FrenagemAutomatica = true,

                            MovVelocidadeSErvasPercent = 50,
                            MovVelocidadeCErvasPercent = 20,

                            DirAnguloMaximo = 30,
                            DirVelocidadeMovimento = 50.0,
                            SonarAtivado = true,
                            DirTipoMovimento = Enums.TiposControladorDirecional.MPC,

                            AtuAlturaAreaPulverizacao = 10,
                            AtuDuracaoAtuacao = 200,
                            AtuPercentualErvasBicoOff = 2,
                            AtuPercentualErvasBicoOn = 1,
                            AtuPercentualInicioPulverizacao = 70,
                            AtuPressaoLinha = 85,
                        },
                        ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>
                        {
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Mov, Mandatorio = true, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Dir, Mandatorio = true, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Sen, Mandatorio = true, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Atu, Mandatorio = true, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Gps, Mandatorio = true, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Cam, Mandatorio = true, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Snr, Mandatorio = false, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Lvx, Mandatorio = false, Utilizar = true},
                        },
                        ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>
                        {
                            new OperacaoParametrosMandatoriosModel { Parametro = Enums.ParametrosOperacao.Mapa, Mandatorio = true, Utilizar = true},
                        },
                    };

                    Variaveis.OperacaoEmAndamento.frmOperacao = new frmOperacaoMapaGPS();
                    
                    Variaveis.OperacaoEmAndamento.ControleAnterior = new OperacaoControleModel();
                    // Automatic modes start stopped, with angle 0 and speed 0. In this mode the
                    // pump flag starts true, and the delays are 500, 300 and 200 ms for Mov, Dir
                    // and Atu.
                    Variaveis.OperacaoEmAndamento.Controle = new OperacaoControleModel
                    {
                        TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras,
                        Angulo = 0.0,
                        BicosAtuados = new List<AtuadorBicoModel>(),
                        Direcao = Enums.Direcao.Parado,
                        EmFreio = false,
                        PercentualVelocidadeSP = 0.0,
                        AlturaBarra = 50,
                        BombaAtuada = true,
                        TiposControle = new List<OperacaoControleTipoModel>
                        {
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Mov,
                                DelayEnvioComandoBase = 500,
                                DelayEnvioComando = 500,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            },
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Dir,
                                DelayEnvioComandoBase = 300,
                                DelayEnvioComando = 300,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            },
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Atu,
                                DelayEnvioComandoBase = 200,
                                DelayEnvioComando = 200,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            }
                        }
                    };
                break;

                // TreinamentoIA mode: movement is automatic with IA steering; spraying and braking
                // are not automatic. Its mandatory module entries set only Mandatorio and leave
                // Utilizar at the model's default, which AtualizarDadosControle checks before
                // sending. This mode creates no form.
                case Enums.ModoOperacao.TreinamentoIA:
                    Variaveis.OperacaoEmAndamento.Parametros = new OperacaoParametrosModel
                    {
                        Modo = Modo,
                        DadosLeitura = new OperacaoSensoriamentoLogModel(),
                        QtdCamerasSolo = VariaveisEquipamento.QuantidadeCamerasSolo,
                        QtdBicos = VariaveisEquipamento.QuantidadeBicosPulverizadores,
                        CapacidadeReservatorio = VariaveisEquipamento.CapacidadeReservatorio,
                        RoverId = VariaveisEquipamento.Parametros.serial_number,
                        RuasPercorrer = null,
                        Mapa = null,
                        Controle = new OperacaoParametrosControleModel
                        {
                            MovimentoAutomatico = true,
                            PulverizadorAutomatico = false,
                            FrenagemAutomatica = false,

                            MovVelocidadeSErvasPercent = 50,
                            MovVelocidadeCErvasPercent = 20,

                            DirAnguloMaximo = 30,
                            DirVelocidadeMovimento = 50.0,
                            SonarAtivado = false,
                            DirTipoMovimento = Enums.TiposControladorDirecional.IA,

                            AtuAlturaAreaPulverizacao = 10,
                            AtuDuracaoAtuacao = 200,
                            AtuPercentualErvasBicoOff = 2,
                            AtuPercentualErvasBicoOn = 1,
                            AtuPercentualInicioPulverizacao = 70,
                            AtuPressaoLinha = 85,
                        },
                        ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>
                        {
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Mov, Mandatorio = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Dir, Mandatorio = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Atu, Mandatorio = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Gps, Mandatorio = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Sen, Mandatorio = false},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Wit, Mandatorio = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Pzm, Mandatorio = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Lra, Mandatorio = true},
                        },
                        ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>
                        {
                            new OperacaoParametrosMandatoriosModel { Parametro = Enums.ParametrosOperacao.CameraSolo, Mandatorio = true },
                            new OperacaoParametrosMandatoriosModel { Parametro = Enums.ParametrosOperacao.Sonar, Mandatorio = true },
                            new OperacaoParametrosMandatoriosModel { Parametro = Enums.ParametrosOperacao.Mapa, Mandatorio = true }
                        },
                    };
                    
                    Variaveis.OperacaoEmAndamento.ControleAnterior = new OperacaoControleModel();
                    // The delays are 500, 1000 and 500 ms. AlturaBarra and BombaAtuada keep their
                    // defaults.
                    Variaveis.OperacaoEmAndamento.Controle = new OperacaoControleModel
                    {
                        TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras,
                        Angulo = 0.0,
                        BicosAtuados = new List<AtuadorBicoModel>(),
                        Direcao = Enums.Direcao.Parado,
                        EmFreio = false,
                        PercentualVelocidadeSP = 0.0,
                        TiposControle = new List<OperacaoControleTipoModel>
                        {
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Mov,
                                DelayEnvioComandoBase = 500,
                                DelayEnvioComando = 500,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            },
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Dir,
                                DelayEnvioComandoBase = 1000,
                                DelayEnvioComando = 1000,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            },
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Atu,
                                DelayEnvioComandoBase = 500,
                                DelayEnvioComando = 500,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            }
                        }
                    };
                    break;

                // MapeamentoVisual mode: movement is automatic with PID steering and sonar, and
                // only Mov and Dir are mandatory.
                case Enums.ModoOperacao.MapeamentoVisual:
                    Variaveis.OperacaoEmAndamento.Parametros = new OperacaoParametrosModel
                    {
                        Modo = Modo,
                        DadosLeitura = new OperacaoSensoriamentoLogModel(),
                        QtdCamerasSolo = VariaveisEquipamento.QuantidadeCamerasSolo,
                        QtdBicos = VariaveisEquipamento.QuantidadeBicosPulverizadores,
                        CapacidadeReservatorio = VariaveisEquipamento.CapacidadeReservatorio,
                        RoverId = VariaveisEquipamento.Parametros.serial_number,
                        RuasPercorrer = null,
                        Mapa = null,
                        Controle = new OperacaoParametrosControleModel
                        {
                            MovimentoAutomatico = true,
                            PulverizadorAutomatico = false,
                            FrenagemAutomatica = true,

                            MovVelocidadeSErvasPercent = 40,
                            MovVelocidadeCErvasPercent = 20,

                            DirAnguloMaximo = 30,
                            DirVelocidadeMovimento = 50.0,
                            SonarAtivado = true,
                            DirTipoMovimento = Enums.TiposControladorDirecional.PID,

                            AtuAlturaAreaPulverizacao = 10,
                            AtuDuracaoAtuacao = 200,
                            AtuPercentualErvasBicoOff = 2,
                            AtuPercentualErvasBicoOn = 1,
                            AtuPercentualInicioPulverizacao = 70,
                            AtuPressaoLinha = 85,
                        },
                        ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>
                        {
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Mov, Mandatorio = true, Utilizar = true},
                            new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Dir, Mandatorio = true, Utilizar = true},
                        },
                        ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>
                        {
                            new OperacaoParametrosMandatoriosModel { Parametro = Enums.ParametrosOperacao.Sonar, Mandatorio = true, Utilizar = true},
                        },
                    };
                    
                    Variaveis.OperacaoEmAndamento.ControleAnterior = new OperacaoControleModel();
                    // Only Mov and Dir entries exist, so an Atu request to AtualizarDadosControle
                    // finds nothing to send in this mode.
                    Variaveis.OperacaoEmAndamento.Controle = new OperacaoControleModel
                    {
                        TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras,
                        Angulo = 0.0,
                        BicosAtuados = new List<AtuadorBicoModel>(),
                        Direcao = Enums.Direcao.Parado,
                        EmFreio = false,
                        PercentualVelocidadeSP = 0.0,
                        TiposControle = new List<OperacaoControleTipoModel>
                        {
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Mov,
                                DelayEnvioComandoBase = 500,
                                DelayEnvioComando = 500,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            },
                            new OperacaoControleTipoModel
                            {
                                Tipo = Enums.T_Code.Dir,
                                DelayEnvioComandoBase = 200,
                                DelayEnvioComando = 200,
                                DelayEnvioComandoExtra = 0,
                                Comandos = new List<string>(),
                                UltimoComando = DateTime.Now
                            }
                        }
                    };
                break;
            }

            // modulos obrigatorios
            Variaveis.OperacaoEmAndamento.Parametros.RoverId = VariaveisEquipamento.Parametros.serial_number;
            // These four modules are appended in every mode, after the mode's own list.
            Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios.Add(new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Npc, Mandatorio = true, Utilizar = true });
            Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios.Add(new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Can, Mandatorio = true, Utilizar = true });
            Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios.Add(new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Ipb, Mandatorio = true, Utilizar = true });
            Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios.Add(new OperacaoModulosMandatoriosModel { Dispositivo = Enums.T_Code.Bat, Mandatorio = true, Utilizar = true });
            // Takes a snapshot of each module's component flags as the devices report them now.
            // DefinirComponentesEmUso later writes maps of this shape back onto the devices.
            Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios.ForEach(m => m.ComponentesEmUso = Variaveis.OperacaoEmAndamento.PreencherComponentesEmUso(m.Dispositivo));

            // A new reading log replaces the one built in the mode's case.
            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura = new OperacaoSensoriamentoLogModel();

            if (Variaveis.OperacaoEmAndamento.DispSen != null)
            {
                // A sensor device with no ultrasound configuration gets the default for
                // NaoUtilizado.
                if (Variaveis.OperacaoEmAndamento.DispSen.Dados.ConfiguracaoSensorUltrassom == null)
                {
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.ConfiguracaoSensorUltrassom = UltrasonicA05Helper.CarregarConfiguracaoPadrao(ConfiguracaoSensorUltrassonico.NaoUtilizado);
                }

                // Only a connected sensor device receives LED commands.
                if (Variaveis.OperacaoEmAndamento.DispSen.Dados.Conectado)
                {
                    // Every LED first takes the NaoIniciado behaviour. Then the mode LED is lit
                    // (LEDMN for Manual, LEDAT for any other mode) and LEDOP takes the default
                    // status behaviour. First throws when either LED ID is missing from
                    // Sinaleiros.
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros.ForEach(x => x.Comportamento = VariaveisEquipamento.ComportamentoLedPorStatus(Enums.StatusOperacao.NaoIniciado));
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros.First(x => x.ID == (Modo == Enums.ModoOperacao.Manual ? "LEDMN" : "LEDAT")).Comportamento.statusLED = Enums.StatusLED.Aceso;
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros.First(x => x.ID == "LEDOP").Comportamento = VariaveisEquipamento.ComportamentoLedPorStatus();
                    foreach (var led in Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros)
                    {
                        // Sends one unforced command per LED.
                        GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sLED, led.ID, led.Comportamento, false);
                    }
                }
            }

         

            if (Variaveis.OperacaoEmAndamento.DispAtu != null)
            {
                // Controle receives a list built from each nozzle's Clone(), not the device's own
                // list. A missing nozzle list gives an empty one.
                Variaveis.OperacaoEmAndamento.Controle.BicosAtuados = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores?.Select(x => x.Clone())?.ToList() ?? new List<AtuadorBicoModel>();
            }

            RedisService.AtualizarCampos("ctx:dados_operacao", ("configurado", false));
            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.AtualizarDados();
        }

        /// <summary>
        /// Builds a map from component ID to flag for one module code, using the live devices. Mov
        /// and Dir take the motor's Comandar. Atu takes sensor Aferir plus pump and nozzle
        /// Comandar. Sen takes sensor, servo and relay flags, and LEDs are always true. Other
        /// codes, or a missing device, give an empty map. Dictionary.Add throws on a repeated ID,
        /// so IDs must be unique within one module's components.
        /// </summary>
        private Dictionary<string, bool> PreencherComponentesEmUso(Enums.T_Code Modulo)
        {
            var ComponentesEmUso = new Dictionary<string, bool>();
            switch (Modulo)
            {
                case Enums.T_Code.Mov:
                    if (Variaveis.OperacaoEmAndamento.DispMvd != null)
                    {
                        Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.ForEach(m => ComponentesEmUso.Add(m.MovMotor.Mod_ID, m.MovMotor.Comandar));
                    }
                    break;
                case Enums.T_Code.Dir:
                    if (Variaveis.OperacaoEmAndamento.DispMvd != null)
                    {
                        Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.ForEach(m => ComponentesEmUso.Add(m.DirMotor.Mod_ID, m.DirMotor.Comandar));
                    }
                    break;
                case Enums.T_Code.Atu:
                    if (Variaveis.OperacaoEmAndamento.DispAtu != null)
                    {
                        Variaveis.OperacaoEmAndamento.DispAtu.Dados.Sensores.ForEach(s => ComponentesEmUso.Add(s.ID, s.Aferir));
                        Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.ForEach(b => ComponentesEmUso.Add(b.ID, b.Comandar));
                        Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.ForEach(b => ComponentesEmUso.Add(b.ID, b.Comandar));
                    }
                    break;
                case Enums.T_Code.Sen:
                    if (Variaveis.OperacaoEmAndamento.DispSen != null)
                    {
                        Variaveis.OperacaoEmAndamento.DispSen.Dados.Sensores.ForEach(s => ComponentesEmUso.Add(s.ID, s.Aferir));
                        Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros.ForEach(s => ComponentesEmUso.Add(s.ID, true));
                        Variaveis.OperacaoEmAndamento.DispSen.Dados.Servos.ForEach(s => ComponentesEmUso.Add(s.ID, s.Controlar));
                        Variaveis.OperacaoEmAndamento.DispSen.Dados.Reles.ForEach(r => ComponentesEmUso.Add(r.ID, r.Controlar));
                    }
                    break;
            }
            return ComponentesEmUso;
        }

        /// <summary>
        /// Writes each mandatory module's ComponentesEmUso flags back onto the live devices, the
        /// reverse of PreencherComponentesEmUso. Mov and Dir use the matching motor without a null
        /// check, so every key must match a module's motor ID and DispMvd must be set. Atu and Sen
        /// look a key up among sensors first, then nozzles or servos, then pumps or relays. Keys
        /// that match none are ignored, which includes the LED entries.
        /// </summary>
        private void DefinirComponentesEmUso()
        {
            Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios.ForEach(m =>
            {
                switch (m.Dispositivo)
                {
                    case Enums.T_Code.Mov:
                        foreach (var c in m.ComponentesEmUso)
                        {
                            Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.MovMotor.Mod_ID == c.Key).MovMotor.Comandar = c.Value;
                        }
                        break;
                    case Enums.T_Code.Dir:
                        foreach (var c in m.ComponentesEmUso)
                        {
                            Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.DirMotor.Mod_ID == c.Key).DirMotor.Comandar = c.Value;
                        }
                        break;
                    case Enums.T_Code.Atu:
                        foreach (var c in m.ComponentesEmUso)
                        {
                            // A sensor match wins, so an ID shared by a sensor and a nozzle or
                            // pump updates only the sensor.
                            var sensor = Variaveis.OperacaoEmAndamento.DispAtu.Dados.Sensores.FirstOrDefault(x => x.ID == c.Key);
                            if (sensor != null)
                            {
                                sensor.Aferir = c.Value;
                            }
                            else
                            {
                                var bico = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.FirstOrDefault(x => x.ID == c.Key);
                                if (bico != null)
                                {
                                    bico.Comandar = c.Value;
                                }
                                else
                                {
                                    var bomba = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault(x => x.ID == c.Key);
                                    if (bomba != null)
                                    {
                                        bomba.Comandar = c.Value;
                                    }
                                }
                            }
                        }
                        break;
                    case Enums.T_Code.Sen:
                        foreach (var c in m.ComponentesEmUso)
                        {
                            var sensor = Variaveis.OperacaoEmAndamento.DispSen.Dados.Sensores.FirstOrDefault(x => x.ID == c.Key);
                            if (sensor != null)
                            {
                                sensor.Aferir = c.Value;
                            }
                            else
                            {
                                var servo = Variaveis.OperacaoEmAndamento.DispSen.Dados.Servos.FirstOrDefault(x => x.ID == c.Key);
                                if (servo != null)
                                {
                                    servo.Controlar = c.Value;
                                }
                                else
                                {
                                    var rele = Variaveis.OperacaoEmAndamento.DispSen.Dados.Reles.FirstOrDefault(x => x.ID == c.Key);
                                    if (rele != null)
                                    {
                                        rele.Controlar = c.Value;
                                    }
                                }
                            }
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Loads parameters received from the base station the same way a file load does: mode
        /// defaults first, then the received object becomes Parametros. The rover ID and reading
        /// log are reset locally, the component flags are applied to the devices, and the map
        /// trajectory is rebuilt when a map is included. When Modo is missing it returns false and
        /// changes nothing.
        /// </summary>
        public (bool sucesso, List<string> ruas) CarregarParamerosOperacaoBase(OperacaoParametrosModel Parametros)
        {
            if (!Parametros.Modo.HasValue) { return (false, new List<string>()); }
            CarregarParametrosOperacaoPadrao(Parametros.Modo.Value);

            Variaveis.OperacaoEmAndamento.Parametros = Parametros;
            // The received RoverId is overwritten with this rover's serial number.
            Variaveis.OperacaoEmAndamento.Parametros.RoverId = VariaveisEquipamento.Parametros.serial_number;
            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura = new OperacaoSensoriamentoLogModel();
            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.AtualizarDados();
            // Applies the received ComponentesEmUso flags to the devices that the defaults have
            // just bound.
            Variaveis.OperacaoEmAndamento.DefinirComponentesEmUso();

            Variaveis.OperacaoEmAndamento.Descricao = Parametros.Descricao;
            // Not a file path: it labels the source with the base IP from the equipment
            // parameters.
            Variaveis.OperacaoEmAndamento.OprPath ="Base (" + VariaveisEquipamento.Parametros.base_ip + ")";

            var ruas = Parametros.RuasPercorrer ?? new List<string>();

            // Without a map, Mapa stays as the defaults left it. With one, a new MapasModel
            // holding the street list builds its trajectory from it.
            if (Parametros.Mapa != null)
            {
                Variaveis.OperacaoEmAndamento.Mapa = new MapasModel
                {
                    RuasPercorrer = ruas
                };
                Variaveis.OperacaoEmAndamento.Mapa.PopularTrajetoriaMapa(Parametros.Mapa);
            }


            RedisService.AtualizarCampos("ctx:dados_operacao", ("configurado", false));
            return (true, ruas);
        }

        /// <summary>
        /// Starts a real run. It clears the run flags, stamps DataInicio, builds the run ID from
        /// the start time (pattern dd_MM_yyyy_HH_mm_ss) plus the mode name, creates the run
        /// directory and copies the .opr into it. It then resets device readings, calibration
        /// state, setpoints and nozzle commands, and asks the manager worker over Redis to start
        /// MPC. It ends with a forced calibration, which pauses the operation for at least 5 s
        /// whenever any module qualifies.
        /// </summary>
        public async Task IniciarOperacao()
        {
            // The log timer starts before Iniciado is set, but tmrLogs_Tick saves only while
            // Iniciado is true, so an early tick writes nothing.
            tmrLogs?.Start();

            Variaveis.OperacaoEmAndamento.Iniciado = true;
            Variaveis.OperacaoEmAndamento.Simulando = false;
            Variaveis.OperacaoEmAndamento.Treinando = false;
            Variaveis.OperacaoEmAndamento.Emergencia = false;
            Variaveis.OperacaoEmAndamento.Pausa = false;
            Variaveis.OperacaoEmAndamento.DataInicio = DateTime.Now;
            Variaveis.OperacaoEmAndamento.DataFim = DateTime.MinValue;
            Variaveis.OperacaoEmAndamento.idxLog = 0;
            Variaveis.OperacaoEmAndamento.ID = Variaveis.OperacaoEmAndamento.DataInicio.ToString("dd_MM_yyyy_HH_mm_ss") + "_" + Variaveis.OperacaoEmAndamento.Modo.ToString();

            // The path is relative to CaminhoOperacoes alone; the file dialogs add CaminhoSistema
            // in front.
            Directory.CreateDirectory(Variaveis.CaminhoOperacoes + Variaveis.OperacaoEmAndamento.ID + "/");
            SalvarOperacao();

            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.AtualizarDados();
            Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.ReiniciarLeituras(Variaveis.OperacaoEmAndamento.DispMvd?.Dados);
            Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.ReiniciarLeituras(Variaveis.OperacaoEmAndamento.DispAtu?.Dados);
            Variaveis.OperacaoEmAndamento.DispSen?.Dados?.ReiniciarLeituras(Variaveis.OperacaoEmAndamento.DispSen?.Dados);
            // Creates empty maps for Mov, Dir and Atu. An empty map counts as uncalibrated, and
            // these keys must exist before an unforced RealizarCalibragemInicialAsync reads them.
            Variaveis.OperacaoEmAndamento.ModsCalibragem = new Dictionary<Enums.T_Code, Dictionary<string, bool>>
            {
                { Enums.T_Code.Mov, new Dictionary<string, bool>() },
                { Enums.T_Code.Dir, new Dictionary<string, bool>() },
                { Enums.T_Code.Atu, new Dictionary<string, bool>() },
            };

            RedisService.AtualizarCampos("ctx:dados_operacao", ("configurado", false));
            WeedWorkerService.ReiniciarLeituraAnalise();
            VisualWorkerService.ReiniciarLeituraAnalise();

            // Automatic runs start from a standstill. Otherwise the setpoints start at the
            // configured maximum angle and at MovVelocidadeCErvasPercent.
            if (Variaveis.OperacaoEmAndamento.Parametros.Controle.MovimentoAutomatico)
            {
                Variaveis.OperacaoEmAndamento.Controle.Angulo = 0;
                Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP = 0;
            }
            else
            {
                Variaveis.OperacaoEmAndamento.Controle.Angulo = Variaveis.OperacaoEmAndamento.Parametros.Controle.DirAnguloMaximo;
                Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP = Variaveis.OperacaoEmAndamento.Parametros.Controle.MovVelocidadeCErvasPercent;
            }

            // With ControleAnterior at 0, any non-zero starting setpoint counts as a change and is
            // sent on the first pass.
            Variaveis.OperacaoEmAndamento.ControleAnterior.Angulo = 0;
            Variaveis.OperacaoEmAndamento.ControleAnterior.PercentualVelocidadeSP = 0;
            Variaveis.OperacaoEmAndamento.Controle.TiposControle.ForEach(x => x.UltimaDirecao = Enums.Direcao.Parado);
            Variaveis.OperacaoEmAndamento.Controle.BicosAtuados = Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.BicosPulverizadores?.Select(x => x.Clone())?.ToList() ?? new List<AtuadorBicoModel>();
            // All nozzles start off, and ControleAnterior gets matching copies. So the first Atu
            // pass sends nothing until a nozzle is switched on or the send is forced.
            Variaveis.OperacaoEmAndamento.Controle.BicosAtuados.ForEach(x => x.ComandoAtuar = false);
            Variaveis.OperacaoEmAndamento.ControleAnterior.BicosAtuados = Variaveis.OperacaoEmAndamento.Controle.BicosAtuados.Select(x => x.Clone()).ToList() ?? new List<AtuadorBicoModel>();
            Variaveis.OperacaoEmAndamento.GPSTrajetoria = new List<GPSModel>();
            Variaveis.OperacaoEmAndamento.Trajetoria?.ProjetarTrajetoriaFixa();

            // Publishes on the manager worker's Redis channel; the forced calibration below starts
            // only after this.
            RedisService.Publish("cmd_rx:manager_worker", JsonConvert.SerializeObject(new ManagerWorkerMessageModel<ManagerWorkerCommandType>(ManagerWorkerCommandType.IniciarMPC)));

            // With forcar true, eligible modules are recalibrated even when ModsCalibragem marks
            // them done.
            await RealizarCalibragemInicialAsync(true);
        }

        /// <summary>
        /// Ends a run. It switches the first pump off with a forced command, lets the trajectory
        /// update once and waits 2 s. Then it clears the run flags, stamps DataFim, stops the log
        /// timer and writes one last log round. Iniciado stays true during the wait, so the log
        /// timer can still save rounds in that time.
        /// </summary>
        public async Task FinalizarOperacao()
        {
            if (Variaveis.OperacaoEmAndamento.Finalizando) { return; }
            Variaveis.OperacaoEmAndamento.Finalizando = true;

            Variaveis.OperacaoEmAndamento.Controle.BombaAtuada = false;
            // An empty string is sent as the ID when there is no actuator or pump.
            GeneralJoystick.EnviarComandoAtuador(Enums.S_Code.sBMB
                                               , Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.BombasPressurizadoras?.FirstOrDefault()?.ID ?? ""
                                               , false
                                               , null
                                               , true
                                                );
            Variaveis.OperacaoEmAndamento.Trajetoria?.LoopAtualizaDados();

            await Task.Delay(2000);

            Variaveis.OperacaoEmAndamento.Iniciado = false;
            Variaveis.OperacaoEmAndamento.Emergencia = false;
            Variaveis.OperacaoEmAndamento.Pausa = false;
            Variaveis.OperacaoEmAndamento.DataFim = DateTime.Now;
            
            tmrLogs?.Stop();

            // Written with Fim false, so the JSON files stay without a closing bracket;
            // DeserializarDadosOperacao adds it when reading.
            SalvarLogs(false);

            Variaveis.OperacaoEmAndamento.Finalizando = false;
        }

        /// <summary>
        /// Decides for each module (Atu, Dir, Mov) whether it needs calibration. If any does, it
        /// pauses the operation, runs the devices' calibration tasks together and waits at most 120
        /// s before resuming. A module qualifies when its device data exists, its health status is
        /// Operante or Alerta, and the call is forced or its ModsCalibragem map has a false flag or
        /// no flags. Atu also requires automatic spraying.
        /// </summary>
        public async Task RealizarCalibragemInicialAsync(bool forcar)
        {
            // All over an empty ModsCalibragem is true, so an unforced call returns at once until
            // IniciarOperacao fills the map. Example: Mov {a:true}, Dir {}, Atu {b:true} gives
            // false, because Dir is empty.
            var modsCalibrados = Variaveis.OperacaoEmAndamento.ModsCalibragem.All(x => x.Value.Values.Count > 0 && x.Value.Values.All(y => y));

            // Unforced calls stop here once every map is non-empty and all its flags are true.
            if (!forcar & modsCalibrados) return;

            var DispAtu = Variaveis.OperacaoEmAndamento.DispAtu;
            var DispMvd = Variaveis.OperacaoEmAndamento.DispMvd;
            var modulosOperantesAlerta = new List<Enums.StatusModulo> { Enums.StatusModulo.Operante, Enums.StatusModulo.Alerta };
            var modulosSaude = HealthWorkerService.ModulosSaude;
            var pControle = Variaveis.OperacaoEmAndamento.Parametros.Controle;
            var _Controle = Variaveis.OperacaoEmAndamento.Controle;

            // A module missing from the health list counts as Desconectado and does not qualify.
            bool calibragemAtuNecessaria = (pControle.PulverizadorAutomatico && DispAtu?.Dados != null && modulosOperantesAlerta.Contains(modulosSaude.FirstOrDefault(x => x.modulo == Enums.T_Code.Atu)?.status ?? Enums.StatusModulo.Desconectado) && (forcar || (Variaveis.OperacaoEmAndamento.ModsCalibragem[Enums.T_Code.Atu].Any(x => !x.Value) || !Variaveis.OperacaoEmAndamento.ModsCalibragem[Enums.T_Code.Atu].Any())));
            bool calibragemDirNecessaria = (DispMvd?.Dados != null && modulosOperantesAlerta.Contains(modulosSaude.FirstOrDefault(x => x.modulo == Enums.T_Code.Dir)?.status ?? Enums.StatusModulo.Desconectado) && (forcar || (Variaveis.OperacaoEmAndamento.ModsCalibragem[Enums.T_Code.Dir].Any(x => !x.Value) || !Variaveis.OperacaoEmAndamento.ModsCalibragem[Enums.T_Code.Dir].Any())));
            bool calibragemMovNecessaria = (DispMvd?.Dados != null && modulosOperantesAlerta.Contains(modulosSaude.FirstOrDefault(x => x.modulo == Enums.T_Code.Mov)?.status ?? Enums.StatusModulo.Desconectado) && (forcar || (Variaveis.OperacaoEmAndamento.ModsCalibragem[Enums.T_Code.Mov].Any(x => !x.Value) || !Variaveis.OperacaoEmAndamento.ModsCalibragem[Enums.T_Code.Mov].Any())));

            // The Dir result is cleared here, so from this point only Atu and Mov calibrations can
            // run.
            calibragemDirNecessaria = false;

            // When no module qualifies, there is no pause at all.
            if (!calibragemAtuNecessaria && !calibragemDirNecessaria && !calibragemMovNecessaria) return;

            Console.WriteLine("Pausa para calibragem inicial");
            Variaveis.OperacaoEmAndamento.Pausa = true;
            // The pause is set and held for 5 s before calibration begins.
            await Task.Delay(5000);

            Console.WriteLine("Calibragem dos modulos inciada...");
            Variaveis.OperacaoEmAndamento.Calibrando = true;
            RedisService.AtualizarCampos("ctx:dados_operacao", ("calibrando", Variaveis.OperacaoEmAndamento.Calibrando));

            // TipoMovimento is saved here and restored at the end, whether calibration finished,
            // timed out or threw.
            var tipoControle = _Controle.TipoMovimento;

            var tasks = new List<Task>();
            // Every qualifying device adds its tasks to one list, so all modules calibrate at the
            // same time.
            if (calibragemAtuNecessaria) tasks.AddRange(DispAtu.Dados.RealizarCalibragemAsync(forcar));
            if (calibragemDirNecessaria) tasks.AddRange(DispMvd.Dados.RealizarCalibragemDirAsync(forcar));
            if (calibragemMovNecessaria) tasks.AddRange(DispMvd.Dados.RealizarCalibragemMovAsync(forcar));

            // This path clears Pausa and the calibrating flag just like the normal path below.
            if (tasks.Count == 0)
            {
                Console.WriteLine("Nenhuma calibragem foi iniciada.");
                _Controle.TipoMovimento = tipoControle;
                Variaveis.OperacaoEmAndamento.Calibrando = false;
                Variaveis.OperacaoEmAndamento.Pausa = false;
                RedisService.AtualizarCampos("ctx:dados_operacao", ("calibrando", Variaveis.OperacaoEmAndamento.Calibrando));
                return;
            }

            try
            {
                var allTasks = Task.WhenAll(tasks);
                // A timeout does not cancel the calibration tasks; the operation resumes while
                // they may still be running.
                var completed = await Task.WhenAny(allTasks, Task.Delay(120000)); // Timeout ajustado para 120 segundos

                if (completed == allTasks)
                {
                    Console.WriteLine("Calibragem finalizada com sucesso!");
                }
                else
                {
                    Console.WriteLine("Timeout na calibragem. Continuando mesmo assim.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro durante calibragem: {ex.Message}");
            }

            _Controle.TipoMovimento = tipoControle;
            Variaveis.OperacaoEmAndamento.Calibrando = false;
            Variaveis.OperacaoEmAndamento.Pausa = false;
            RedisService.AtualizarCampos("ctx:dados_operacao", ("calibrando", Variaveis.OperacaoEmAndamento.Calibrando));
        }

        /// <summary>
        /// Starts a simulated run with no log timer, run directory or calibration. ID is set to
        /// empty, which makes SalvarLogs skip every round. Like IniciarOperacao, it resets
        /// readings, worker analysis, setpoints and nozzles and publishes the MPC start command.
        /// </summary>
        public async Task IniciarSimulacao()
        {
            Variaveis.OperacaoEmAndamento.Iniciado = true;
            Variaveis.OperacaoEmAndamento.Simulando = true;
            Variaveis.OperacaoEmAndamento.Treinando = false;
            Variaveis.OperacaoEmAndamento.DataInicio = DateTime.Now;
            Variaveis.OperacaoEmAndamento.DataFim = DateTime.MinValue;
            Variaveis.OperacaoEmAndamento.ID = "";
            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.AtualizarDados();
            Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.ReiniciarLeituras(Variaveis.OperacaoEmAndamento.DispMvd.Dados);
            Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.ReiniciarLeituras(Variaveis.OperacaoEmAndamento.DispAtu.Dados);
            Variaveis.OperacaoEmAndamento.DispSen?.Dados?.ReiniciarLeituras(Variaveis.OperacaoEmAndamento.DispSen.Dados);
            RedisService.AtualizarCampos("ctx:dados_operacao", ("configurado", false));
            WeedWorkerService.ReiniciarLeituraAnalise();
            VisualWorkerService.ReiniciarLeituraAnalise();

            // A simulation always starts from angle 0 and speed 0, whatever the movement mode.
            Variaveis.OperacaoEmAndamento.Controle.Angulo = 0;
            Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP = 0;
            Variaveis.OperacaoEmAndamento.Controle.BicosAtuados = Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.BicosPulverizadores?.Select(x => x.Clone())?.ToList() ?? new List<AtuadorBicoModel>();
            Variaveis.OperacaoEmAndamento.Controle.BicosAtuados.ForEach(x => x.ComandoAtuar = false);
            Variaveis.OperacaoEmAndamento.ControleAnterior.BicosAtuados = Variaveis.OperacaoEmAndamento.Controle.BicosAtuados.Select(x => x.Clone()).ToList() ?? new List<AtuadorBicoModel>();
            Variaveis.OperacaoEmAndamento.GPSTrajetoria = new List<GPSModel>();
            Variaveis.OperacaoEmAndamento.Trajetoria?.ProjetarTrajetoriaFixa();

            RedisService.Publish("cmd_rx:manager_worker", JsonConvert.SerializeObject(new ManagerWorkerMessageModel<ManagerWorkerCommandType>(ManagerWorkerCommandType.IniciarMPC)));

            // The nozzle lists are rebuilt from the actuator's; with no actuator the list set above
            // is kept.
            Variaveis.OperacaoEmAndamento.Controle.BicosAtuados = Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.BicosPulverizadores.Select(x => x.Clone()).ToList() ?? Variaveis.OperacaoEmAndamento.Controle.BicosAtuados;
            Variaveis.OperacaoEmAndamento.ControleAnterior.BicosAtuados = Variaveis.OperacaoEmAndamento.Controle.BicosAtuados.Select(x => x.Clone()).ToList();
        }

        /// <summary>
        /// Puts the shared state back to parametrising. The Redis status becomes Parametrizando
        /// with iniciado false, and the map, trajectory and GPS track are emptied. An empty JSON
        /// array becomes the newest message of the local topic named by
        /// MapasVariaveisModel.TopicoSelecaoRuasMapa.
        /// </summary>
        public void ReiniciarSimulacao()
        {
            RedisService.AtualizarCampos("ctx:dados_operacao", ("status", Enums.StatusOperacao.Parametrizando), ("iniciado", false));
            Variaveis.OperacaoEmAndamento.Iniciado = false;
            Variaveis.OperacaoEmAndamento.Simulando = false;
            Variaveis.OperacaoEmAndamento.Mapa = new MapasModel();
            Variaveis.OperacaoEmAndamento.Trajetoria = new TrajetoriaMapaOperacaoModel(new List<List<GPSModel>>());
            Variaveis.OperacaoEmAndamento.GPSTrajetoria = new List<GPSModel>();

            var mqttTopico_VisualMapaSerial = Variaveis.MqttServiceLocal.Topicos.FirstOrDefault(x => x.Topico == MapasVariaveisModel.TopicoSelecaoRuasMapa);
            // The message is added to the local topic's list, not published through the MQTT
            // client.
            mqttTopico_VisualMapaSerial.Mensagens.Add(new MqttService.MqttTopicosMensagensModel() { Mensagem = "[]", Momento = DateTime.Now });

        }

        /// <summary>
        /// Starts a training run on this instance rather than on Variaveis.OperacaoEmAndamento. It
        /// sets the flags, clears the ID so no logs are saved, resets device readings and
        /// setpoints, and empties the GPS track. Unlike the other start methods it sends nothing to
        /// the manager worker and leaves Simulando unchanged.
        /// </summary>
        public void IniciarTreinamento()
        {
            Iniciado = true;
            Treinando = true;
            DataInicio = DateTime.Now;
            DataFim = DateTime.MinValue;
            ID = "";

            if (DispMvd != null)
            {
                DispMvd.Dados.ReiniciarLeituras(DispMvd.Dados);
            }

            if (DispAtu != null)
            {
                DispAtu.Dados.ReiniciarLeituras(DispAtu.Dados);
            }

            if (DispSen != null)
            {
                DispSen.Dados.ReiniciarLeituras(DispSen.Dados);
            }

            Controle.Angulo = 0;
            Controle.PercentualVelocidadeSP = 0;
            GPSTrajetoria = new List<GPSModel>();
        }
      
        /// <summary>
        /// Returns one log file as JSON array text. caminho is the path of a run's data.lgop and
        /// arquivo is a log name listed in it; e.g. .../run/data.lgop with Mov gives
        /// .../run/Mov.json. SalvarLog leaves files open-ended, so a missing "]" is added here. A
        /// missing file returns "[]", and an empty file returns an empty string.
        /// </summary>
        public static string DeserializarDadosOperacao(string caminho, string arquivo)
        {
            // String.Replace changes every occurrence of data.lgop in the path, not only the file
            // name.
            var caminhoOperacao = caminho.Replace("data.lgop", arquivo) + ".json";

            string json = "";
            if (File.Exists(caminhoOperacao))
                json = File.ReadAllText($"{caminhoOperacao}");
            else
                json = "[";
            if (json != "" && !json.EndsWith("]"))
            {
                json += "]";
            }
            return json;
        }

        /// <summary>
        /// Copies the loaded .opr into the run directory as operacao.opr, and does nothing when no
        /// file path is set. File.Copy does not overwrite, so the target must not exist yet; the
        /// run ID is unique only to the second.
        /// </summary>
        private void SalvarOperacao()
        {
            if (string.IsNullOrEmpty(Variaveis.OperacaoEmAndamento.OprPath)) return;
            var nomeDirOop = Variaveis.CaminhoOperacoes + Variaveis.OperacaoEmAndamento.ID;

            if (!Directory.Exists(nomeDirOop))
            {
                Directory.CreateDirectory(nomeDirOop);
            }

            nomeDirOop += "/operacao.opr";

            File.Copy(Variaveis.OperacaoEmAndamento.OprPath, nomeDirOop);
        }

        /// <summary>
        /// Sends due commands for the automatic parts only: Mov and Dir when movement is automatic,
        /// Atu when spraying is automatic. These sends are never forced.
        /// </summary>
        public void AtualizaInformacoesControleOperacao()
        {
            var parametrosControle = Variaveis.OperacaoEmAndamento.Parametros.Controle;

            if (parametrosControle.MovimentoAutomatico)
            {
                Variaveis.OperacaoEmAndamento.AtualizarDadosControle(false, new List<Enums.T_Code>() { Enums.T_Code.Mov, Enums.T_Code.Dir });
            }
            if (parametrosControle.PulverizadorAutomatico)
            {
                Variaveis.OperacaoEmAndamento.AtualizarDadosControle(false, new List<Enums.T_Code>() { Enums.T_Code.Atu });
            }
        }

        /// <summary>
        /// Throttled sender. For each TiposControle entry whose code is in Dispositivos, it calls
        /// EnviarProtocoloComando once more than DelayEnvioComando ms have passed since the last
        /// send, or at once when forced. Unforced sends skip modules marked Utilizar false and
        /// parts whose automatic flag is off. Forced sends bypass both checks and the delay.
        /// </summary>
        public void AtualizarDadosControle(bool ForcarEnvio, List<Enums.T_Code> Dispositivos)
        {
            // One timestamp serves the whole pass, so every entry sent in this pass gets the same
            // UltimoComando.
            var agora = DateTime.Now;
            var parametroControle = Variaveis.OperacaoEmAndamento.Parametros.Controle;
            var _Controle = Variaveis.OperacaoEmAndamento.Controle;

            var ModulosMandatorios = Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios;

            foreach (var Ctrl in _Controle.TiposControle.Where(x => Dispositivos.Contains(x.Tipo)))
            {
                if (!ForcarEnvio)
                {
                    // A module absent from ModulosMandatorios is not skipped; only an entry with
                    // Utilizar false blocks it.
                    if (ModulosMandatorios.Any(x => x.Dispositivo == Ctrl.Tipo && !x.Utilizar))
                    {
                        continue;
                    }
                    if (Ctrl.Tipo == Enums.T_Code.Atu && !parametroControle.PulverizadorAutomatico)
                    {
                        continue;
                    }
                    if ((Ctrl.Tipo == Enums.T_Code.Mov || Ctrl.Tipo == Enums.T_Code.Dir) && !parametroControle.MovimentoAutomatico)
                    {
                        continue;
                    }
                }

                if (ForcarEnvio || (agora - Ctrl.UltimoComando).TotalMilliseconds > Ctrl.DelayEnvioComando)
                {
                    var callbacks = EnviarProtocoloComando(Ctrl.Tipo, ForcarEnvio);

                    Ctrl.UltimoComando = agora;
                    // The extra delay applies once: base 300 with extra 200 makes the next wait
                    // 500 ms, after which it falls back to 300.
                    Ctrl.DelayEnvioComando = Ctrl.DelayEnvioComandoBase + Ctrl.DelayEnvioComandoExtra;
                    Ctrl.DelayEnvioComandoExtra = 0;
                    // Callbacks pile up here until SalvarLogs clears every Comandos list after
                    // writing its operation entry.
                    Ctrl.Comandos.AddRange(callbacks);
                }
            }
        }

        /// <summary>
        /// Turns the current setpoints of one part into device commands, sending only what changed
        /// since ControleAnterior unless forced. It then records the processed values and returns a
        /// one-line summary. While the operation is not started it returns an empty list.
        /// </summary>
        public List<string> EnviarProtocoloComando(Enums.T_Code Tipo, bool ForcarEnvio)
        {
            if (!Variaveis.OperacaoEmAndamento.Iniciado)
                return new List<string>();

            var callbacks = new List<string>();
            var parametrosControle = Variaveis.OperacaoEmAndamento.Parametros.Controle;
            var _Controle = Variaveis.OperacaoEmAndamento.Controle;
            var _ControleAnterior = Variaveis.OperacaoEmAndamento.ControleAnterior;

            switch (Tipo)
            {
                case Enums.T_Code.Mov:
                    // The brake wins when automatic braking is on. Otherwise the sign of RPM_SP
                    // picks Parado, Tras or Frente, and the negative branch also flips the sign of
                    // PercentualVelocidadeSP.
                    if (parametrosControle.FrenagemAutomatica && _Controle.EmFreio)
                    {
                        _Controle.Direcao = Enums.Direcao.EmFreio;
                    }
                    else if (_Controle.RPM_SP == 0)
                    {
                        _Controle.Direcao = Enums.Direcao.Parado;
                    }
                    else if (_Controle.RPM_SP < 0)
                    {
                        _Controle.PercentualVelocidadeSP *= -1;
                        _Controle.Direcao = Enums.Direcao.Tras;
                    }
                    else if (_Controle.RPM_SP > 0)
                    {
                        _Controle.Direcao = Enums.Direcao.Frente;
                    }

                    // Modules reporting NovoRPMNecessario are resent even when the setpoint is
                    // unchanged. A changed RPM_SP or a forced send goes to every module.
                    var modsAtualizar = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(Mod => Mod.MovMotor.NovoRPMNecessario).Select(x => x.Modulo_ID).ToList();
                    var envioNecessario = ForcarEnvio || !(_Controle.RPM_SP == _ControleAnterior.RPM_SP);
                    if (envioNecessario || modsAtualizar.Any())
                    {
                        foreach (var mvd in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(x => envioNecessario || modsAtualizar.Contains(x.Modulo_ID)))
                        {
                            mvd.MovMotor.EnviarComandoControle(_Controle.Direcao);
                        }

                        // UltimaDirecao changes only when a command actually went out.
                        // tmrLeituras_Tick reads it to decide whether a motor still needs a stop.
                        _Controle.TiposControle.FirstOrDefault(x => x.Tipo == Tipo).UltimaDirecao = _Controle.Direcao;
                    }

                    // ControleAnterior is updated whether or not anything was sent.
                    _ControleAnterior.PercentualVelocidadeSP = _Controle.PercentualVelocidadeSP;
                    _ControleAnterior.Direcao = _Controle.Direcao;
                    _ControleAnterior.EmFreio = _Controle.EmFreio;

                    RedisService.AtualizarCampos("ctx:dados_controle",
                        ("velocidade_sp_ant", _Controle.PercentualVelocidadeSP)
                    );
                    
                    // Summary "direction;RPM;forced"; e.g. Frente with RPM_SP 120, unforced, gives
                    // "Frente;120;0".
                    callbacks = new List<string>
                    {
                        _Controle.Direcao + ";" +
                        _Controle.RPM_SP + ";" +
                        (ForcarEnvio ? "1" : "0")
                    };
                    break;

                case Enums.T_Code.Dir:
                    // The steering direction follows the angle's sign. Direcao is shared with the
                    // Mov case, which recomputes it before using it.
                    if (_Controle.Angulo > 0) {
                        _Controle.Direcao = Enums.Direcao.Direita;
                    } else if (_Controle.Angulo < 0)
                    {
                        _Controle.Direcao = Enums.Direcao.Esquerda;
                    }  else
                    {
                        _Controle.Direcao = Enums.Direcao.Parado;
                    }



                    // Equivalent to: forced, or the angle changed, or the steering mode changed.
                    envioNecessario = !(!ForcarEnvio && _Controle.Angulo == _ControleAnterior.Angulo) || !(_Controle.TipoMovimento == _ControleAnterior.TipoMovimento);
                    // Modules that have not reached their angle setpoint are resent even without a
                    // change.
                    modsAtualizar = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(Mod => !Mod.DirMotor.AtingiuAnguloSP).Select(x => x.Modulo_ID).ToList();
                    // Nothing is sent while MKS057DCanService.Referenciando is true, yet
                    // ControleAnterior is still updated below. Afterwards the angle therefore
                    // counts as unchanged, and only modules with AtingiuAnguloSP false are resent.
                    if (!MKS057DCanService.Referenciando && (envioNecessario || modsAtualizar.Any()))
                    {
                        foreach (var mvd in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(x => envioNecessario || modsAtualizar.Contains(x.Modulo_ID)))
                        {
                            mvd.DirMotor.EnviarComandoControle(_Controle.Direcao);
                        }

                        _Controle.TiposControle.FirstOrDefault(x => x.Tipo == Tipo).UltimaDirecao = _Controle.Direcao;
                    }

                    _ControleAnterior.Angulo = _Controle.Angulo;
                    _ControleAnterior.Direcao = _Controle.Direcao;

                    RedisService.AtualizarCampos("ctx:dados_controle",
                        ("angulo_sp_ant", _Controle.Angulo),
                        ("tipo_movimento_direcional_ant", _Controle.TipoMovimento)
                    );
                    
                    // Summary "direction;angle;mode;forced"; e.g. Direita, 12, RodasDianteiras,
                    // unforced gives "Direita;12;RodasDianteiras;0".
                    callbacks = new List<string>
                    {
                        _Controle.Direcao + ";" +
                        _Controle.Angulo + ";" +
                        _Controle.TipoMovimento + ";" +
                        (ForcarEnvio ? "1" : "0")
                    };
                    break;

                case Enums.T_Code.Atu:
                    // When the nozzle count changed, the previous list is replaced by copies of
                    // the current one. This pass then sees no differences and sends nothing unless
                    // forced.
                    if (ControleAnterior.BicosAtuados.Count != Controle.BicosAtuados.Count)
                    {
                        ControleAnterior.BicosAtuados = Controle.BicosAtuados.Select(x => x.Clone()).ToList();
                    }

                    bool comandoBicoEnviado = false;
                    for (int i = 0; i < _Controle.BicosAtuados.Count; i++)
                    {
                        // The lists are compared by index, so both must hold the nozzles in the
                        // same order.
                        if (ForcarEnvio || _Controle.BicosAtuados[i].ComandoAtuar != _ControleAnterior.BicosAtuados[i].ComandoAtuar)
                        {
                            GeneralJoystick.EnviarComandoAtuador(Enums.S_Code.sBIC, _Controle.BicosAtuados[i].ID, _Controle.BicosAtuados[i].ComandoAtuar, null, false);
                            _ControleAnterior.BicosAtuados[i].ComandoAtuar = _Controle.BicosAtuados[i].ComandoAtuar;
                            comandoBicoEnviado = true;
                        }
                    }

                    // Any nozzle command, on or off, switches on every pump whose Potencia reading
                    // is not above 0. A missing reading counts as no power.
                    if (comandoBicoEnviado)
                    {
                        foreach (var bomba in Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras)
                        {
                            bool bombaComPotencia = bomba.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?.atual?.valor > 0;
                            if (!bombaComPotencia)
                            {
                                Variaveis.OperacaoEmAndamento.Controle.BombaAtuada = true;
                                GeneralJoystick.EnviarComandoAtuador(Enums.S_Code.sBMB, bomba.ID, true, null, false);
                            }
                        }
                    }

                    // One 1 or 0 per nozzle in list order, then the forced flag; nozzles on, off,
                    // on, unforced, give "1;0;1;0".
                    callbacks = new List<string>
                        {
                            string.Join(";", _Controle.BicosAtuados.Select(x => x.ComandoAtuar ? "1" : "0")) + ";" +
                            (ForcarEnvio ? "1" : "0")
                        };
                    break;
            }
            return callbacks;
        }

        /// <summary>
        /// Runs on the readings timer. It refreshes the reading log and, in Manual mode, applies
        /// the visual operator's stop or resume request and stops the motors while the operation is
        /// not released. It does nothing when Variaveis.IsAgroMonitor is set.
        /// </summary>
        private async Task tmrLeituras_Tick()
        {
            if (Variaveis.IsAgroMonitor) return;

            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.AtualizarDados();
            if (Variaveis.OperacaoEmAndamento.Modo == Enums.ModoOperacao.Manual)
            {
                var visual = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.OperadorVisual;
                visual?.Resumo?.AtualizarStatusBloqueio(true);

                // Keys.Space goes out when EnviarComandoParada is set. Keys.Escape goes out only
                // when it is not set and EnviarComandoRetomada is.
                if (visual?.Resumo?.EnviarComandoParada == true)
                    GeneralJoystick.EnviaComandoMotor(Keys.Space, Enums.T_Code.Mov);
                else if (visual?.Resumo?.EnviarComandoRetomada == true)
                    GeneralJoystick.EnviaComandoMotor(Keys.Escape, Enums.T_Code.Mov);

                // A missing Mov or Dir entry yields null, which also differs from Parado, so the
                // forced Escape is sent for it too.
                if (!Variaveis.OperacaoEmAndamento.OperacaoLiberada)
                {
                    if (Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Enums.T_Code.Mov)?.UltimaDirecao != Enums.Direcao.Parado)
                        GeneralJoystick.EnviaComandoMotor(Keys.Escape, Enums.T_Code.Mov, null, true);
                    if (Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Enums.T_Code.Dir)?.UltimaDirecao != Enums.Direcao.Parado)
                        GeneralJoystick.EnviaComandoMotor(Keys.Escape, Enums.T_Code.Dir, null, true);
                }
            }
        }

        /// <summary>
        /// Handles one command from the base station, dispatched by Dispositivo. Mod carries panel
        /// buttons: share or load parameters, partial parameter edit, start, simulate, finish and
        /// corridor autonomy. Gps sets the lever arm, Snr and Cam switch camera streaming, Atu and
        /// Sen address single components, and Dir with R3 sends Keys.R to Vzo. Anything else,
        /// including Snr, Cam, Atu or Sen without the needed device, is treated as a stop, pause or
        /// manual movement command.
        /// </summary>
        public void ExecutaComandoDaBase(OperacaoComandoBaseModel controleBase)
        {
            if (controleBase.Dispositivo == Enums.T_Code.Mod) //ENVIANDO COMANDOS DA TELA PRINCIPAL
            {
                var parametros = controleBase.Parametros;
                switch (controleBase.Tecla)
                {
                    case Enums.BotoesJoystick.Share:                        
                        {
                            // The topic template has its <id> replaced by this rover's serial
                            // number. The publish runs in the background and is not awaited.
                            var topico = Variaveis.MqttServiceBase.Topicos.FirstOrDefault(x => x.Topico == VariaveisEquipamento.TopicoMqttParametros.Replace("<id>", VariaveisEquipamento.Parametros.serial_number));
                            var msg = JsonConvert.SerializeObject(Variaveis.OperacaoEmAndamento.Parametros);
                            Task.Run(async () =>
                            {
                                await Variaveis.MqttServiceBase.PublishAsync(topico, msg);
                            });
                        }
                        break;
                    case Enums.BotoesJoystick.Options:                        
                        {
                            // Options replaces the whole operation with the received parameters
                            // through CarregarParamerosOperacaoBase.
                            Variaveis.OperacaoEmAndamento.CarregarParamerosOperacaoBase(parametros);
                        }
                        break;
                    case Enums.BotoesJoystick.Touchpad:                        
                        {
                            // Touchpad is a partial update: only fields present (non-null) in the
                            // message overwrite the current parameters.
                            if (parametros.Modo.HasValue) Variaveis.OperacaoEmAndamento.Parametros.Modo = parametros.Modo;

                            if (parametros.QtdBicos.HasValue) Variaveis.OperacaoEmAndamento.Parametros.QtdBicos = parametros.QtdBicos;

                            if (parametros.Descricao != null) { Variaveis.OperacaoEmAndamento.Parametros.Descricao = parametros.Descricao; }

                            if (parametros.QtdCamerasSolo.HasValue) Variaveis.OperacaoEmAndamento.Parametros.QtdCamerasSolo = parametros.QtdCamerasSolo;

                            if (parametros.CapacidadeReservatorio.HasValue) Variaveis.OperacaoEmAndamento.Parametros.CapacidadeReservatorio = parametros.CapacidadeReservatorio;

                            if (parametros.Controle != null) Variaveis.OperacaoEmAndamento.Parametros.Controle = parametros.Controle;

                            if (parametros.ParametrosMandatorios != null) Variaveis.OperacaoEmAndamento.Parametros.ParametrosMandatorios = parametros.ParametrosMandatorios;

                            // A new module list also pushes its in-use flags onto the devices.
                            if (parametros.ModulosMandatorios != null) { Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios = parametros.ModulosMandatorios; Variaveis.OperacaoEmAndamento.DefinirComponentesEmUso(); }

                            HealthWorkerService.AtualizarDadosOperacao();
                        }
                        break;
                    case Enums.BotoesJoystick.L1: //INICIA SIMULACAO
                        {
                            // Start, simulate and finish run in the background. Each is ignored
                            // unless Iniciado has the required value: false to start or simulate,
                            // true to finish.
                            if (!Variaveis.OperacaoEmAndamento.Iniciado) Task.Run(async () => await Variaveis.OperacaoEmAndamento.IniciarSimulacao());
                        }
                        break;
                    case Enums.BotoesJoystick.L2: //START OP
                        {
                            if (!Variaveis.OperacaoEmAndamento.Iniciado) Task.Run(async () => await Variaveis.OperacaoEmAndamento.IniciarOperacao());
                        }
                        break;
                    case Enums.BotoesJoystick.L3: //FINALIZA
                        {
                            if (Variaveis.OperacaoEmAndamento.Iniciado) Task.Run(async () => await Variaveis.OperacaoEmAndamento.FinalizarOperacao());
                        }
                        break;
                    case Enums.BotoesJoystick.R1: //AUTONOMIA DE CORREDOR
                        // Corridor autonomy is updated only while it is not yet released.
                        // _comp_value must hold a boxed (bool, bool) pair, or the cast throws.
                        if (!(Variaveis.OperacaoEmAndamento.Trajetoria?.AutonomiaCorredor?.Liberado ?? false))
                        {
                            var (liberacao, autonominaCorredor) = ((bool, bool))controleBase._comp_value;
                            Variaveis.OperacaoEmAndamento.Trajetoria?.AtualizarDadosAutonomiaCorredor(null, liberacao, autonominaCorredor);
                        }
                        break;
                    case Enums.BotoesJoystick.R2:
                        break;
                    case Enums.BotoesJoystick.L2A:
                        break;
                    case Enums.BotoesJoystick.R2A:
                        break;
                    case Enums.BotoesJoystick.R3:
                        break;
                }
            }
            else if (controleBase.Dispositivo == Enums.T_Code.Gps) //SETANDO O LEVER ARM
            {
                // The lever arm is copied into the equipment settings and the last GPS reading,
                // and a new GeoLeverArm is built from it.
                VariaveisEquipamento.LeverArmFrontal = controleBase.LeverArmFrontal;
                VariaveisEquipamento.LeverArmLateral = controleBase.LeverArmLateral;
                GPSService.UltimaLeitura.LeverArmFrontal = VariaveisEquipamento.LeverArmFrontal;
                GPSService.UltimaLeitura.LeverArmLateral = VariaveisEquipamento.LeverArmLateral;
                GPSService.LeverArm = new GeoLeverArm(VariaveisEquipamento.LeverArmFrontal, VariaveisEquipamento.LeverArmLateral);
            }
            else if (controleBase.Dispositivo == Enums.T_Code.Snr && Variaveis.OperacaoEmAndamento.DispSen?.Dados?.CameraCaminho?.Id != null) //SETANDO STREAMING DA CAMERA CAMINHO
            {
                // Streaming is on for key L1 and off for any other key.
                RedisService.AtualizarCampos(RedisService.CamKey(Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho.Id),
                    ("streaming", controleBase.Tecla == Enums.BotoesJoystick.L1)
                );
            }
            else if (controleBase.Dispositivo == Enums.T_Code.Cam && (Variaveis.OperacaoEmAndamento.DispSen?.Dados?.CamerasSolo?.Any(x => !string.IsNullOrEmpty(x.Id)) ?? false)) //SETANDO STREAMING DA CAMERA SOLO
            {
                // Only the first ground camera with a non-empty Id is switched.
                RedisService.AtualizarCampos(RedisService.CamKey(Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo.FirstOrDefault(x => !string.IsNullOrEmpty(x.Id)).Id),
                    ("streaming", controleBase.Tecla == Enums.BotoesJoystick.L1)
                );
            }
            else if (controleBase.Dispositivo == Enums.T_Code.Atu && Variaveis.OperacaoEmAndamento.DispAtu != null) //ENVIANDO COMANDOS DA OPERAÇÃO AUTO
            {
                // An empty _comp_id means the module itself (sMOD). Any other ID is looked up
                // among nozzles, pumps and sensors.
                var tipoComando = IdentificarComandoAtuador(controleBase._comp_id);
                switch (tipoComando)
                {
                    case Enums.S_Code.sMOD:
                        {
                            var controle = controleBase.Controle;
                            if (controle == null) return;
                            // The message must carry Altura; reading Value on a null Altura
                            // throws.
                            Variaveis.OperacaoEmAndamento.Controle.AlturaBarra = controle.Altura.Value;
                        }
                        break;
                    case Enums.S_Code.sBIC:
                        {
                            // The nozzle is looked up in Controle.BicosAtuados, not on the device,
                            // so an ID missing from that list is ignored.
                            var bico = Variaveis.OperacaoEmAndamento.Controle.BicosAtuados.FirstOrDefault(x => x.ID == controleBase._comp_id);
                            if (bico != null)
                            {
                                // When present, _comp_value must be a boxed int, because it is
                                // unboxed straight to int.
                                if (controleBase._comp_value != null)
                                    bico.AnguloAbertura = (int)controleBase._comp_value;

                                var controle = controleBase.Controle;
                                if (controle == null) return;
                                if (controle.Estado != null) bico.ComandoAtuar = controle.Estado.Value;
                                if (controle.AnguloSP != null) bico.AnguloControle = (int)controle.AnguloSP;

                                // The forced send passes the raw Estado and AnguloSP, either of
                                // which may be null.
                                GeneralJoystick.EnviarComandoAtuador(tipoComando, controleBase._comp_id, controleBase.Controle.Estado, controleBase.Controle.AnguloSP, true);
                            }
                        }
                        break;
                    case Enums.S_Code.sBMB:
                        {
                            var controle = controleBase.Controle;
                            if (controle == null) return;
                            // A pump command must carry Estado, because its Value is read
                            // directly.
                            Variaveis.OperacaoEmAndamento.Controle.BombaAtuada = controle.Estado.Value;
                            GeneralJoystick.EnviarComandoAtuador(tipoComando, controleBase._comp_id, controleBase.Controle.Estado, null, true);
                        }
                        break;
                }
            }
            else if (controleBase.Dispositivo == Enums.T_Code.Sen && Variaveis.OperacaoEmAndamento.DispSen != null) //ENVIANDO COMANDOS DA OPERAÇÃO AUTO
            {
                var tipoComando = IdentificarComandoSensoriamento(controleBase._comp_id);
                // The ID decides whether this is a relay, servo, LED or sensor command; the value
                // goes out forced.
                GeneralJoystick.EnviarComandoSensoriamento(tipoComando, controleBase._comp_id, controleBase._comp_value, Forcar: true);
            }
            else if (controleBase.Dispositivo == Enums.T_Code.Dir && controleBase.Tecla == Enums.BotoesJoystick.R3) //CALIBRAGEM VZ
            {
                GeneralJoystick.EnviaComandoMotor(Keys.R, Enums.T_Code.Vzo, controleBase._comp_id, true);
            }
            else //OUTROS COMANDOS (PARADA, MOVIMENTACAO)
            {
                // Emergencia and Pausa are taken from every fallback command. So a message with
                // both false clears them, including a pause set by RealizarCalibragemInicialAsync.
                Variaveis.OperacaoEmAndamento.Emergencia = controleBase.Emergencia;
                if (Variaveis.OperacaoEmAndamento.Emergencia) return;

                Variaveis.OperacaoEmAndamento.Pausa = controleBase.Pausa;
                if (Variaveis.OperacaoEmAndamento.Pausa) return;

                if (controleBase.Controle == null) return;
                // Manual setpoints are ignored while a run with automatic movement is in progress.
                if (Variaveis.OperacaoEmAndamento.Parametros.Controle.MovimentoAutomatico && Variaveis.OperacaoEmAndamento.Iniciado) return;

                var _Controle = Variaveis.OperacaoEmAndamento.Controle;
                if (controleBase.Controle.PercentualVelocidadeSP.HasValue) _Controle.PercentualVelocidadeSP = controleBase.Controle.PercentualVelocidadeSP.Value;
                if (controleBase.Controle.AnguloSP.HasValue) _Controle.Angulo = controleBase.Controle.AnguloSP.Value;
                if (controleBase.Controle.TipoMovimentoDirecional.HasValue) _Controle.TipoMovimento = controleBase.Controle.TipoMovimentoDirecional.Value;

                // DeParaComandos maps the joystick button to a key; an unmapped button sends
                // Keys.Escape.
                var teclaMAP = GeneralJoystick.DeParaComandos.FirstOrDefault(x => x.botaoJoy == controleBase.Tecla)?.key ?? System.Windows.Forms.Keys.Escape;
                GeneralJoystick.EnviaComandoMotor(teclaMAP, controleBase.Dispositivo, controleBase._comp_id, true);
            }
        }

        /// <summary>
        /// Runs on the communication timer. While the base has answered within the last 10 s, it
        /// publishes a snapshot of the reading log to the rover's telemetry topic. Otherwise it
        /// publishes only the serial number on the devices topic. Nothing is sent without an MQTT
        /// base client or when the topic is not registered.
        /// </summary>
        private async Task tmrComunicacao_Tick()
        {
            if (Variaveis.MqttServiceBase == null) return;

            var base_encontrada = (DateTime.Now - VariaveisOperacao.PosicaoBase.UltimoComandoRespondido).TotalSeconds < 10;

            var msg = String.Empty;
            MqttService.MqttTopicosModel topico;
            if (!base_encontrada)
            {
                topico = Variaveis.MqttServiceBase.Topicos.FirstOrDefault(x => x.Topico == VariaveisMonitoramento.TopicoMqttDispositivos);
                msg = VariaveisEquipamento.Parametros.serial_number;
            }
            else
            {
                topico = Variaveis.MqttServiceBase.Topicos.FirstOrDefault(x => x.Topico == VariaveisEquipamento.TopicoMqttTelemetria.Replace("<id>", VariaveisEquipamento.Parametros.serial_number));
                var data = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Clone(false);
                msg = JsonConvert.SerializeObject(data);
            }

            if (topico != null && !String.IsNullOrEmpty(msg))
            {
                await Variaveis.MqttServiceBase.PublishAsync(topico, msg);
            }
        }

        /// <summary>
        /// Runs on the log timer while a run is started. It saves one log round and then reads
        /// idxLog, which that save has already advanced. The status alert sounds on every 10th
        /// round, and an unforced calibration check starts in the background on every 5th round
        /// unless one is already running.
        /// </summary>
        private async Task tmrLogs_Tick()
        {
            if (Variaveis.OperacaoEmAndamento.Iniciado)
            {
                SalvarLogs(false);
                // idxLog here is this instance's own counter. It matches the one SalvarLogs
                // advances only while this instance is the live operation.
                if (idxLog % 10 == 0)
                {
                    AudioAlertaService.AlertaSonoroPorStatus(Variaveis.OperacaoEmAndamento.StatusAtual);
                }
                if (idxLog % 5 == 0 && !Variaveis.OperacaoEmAndamento.Calibrando) Task.Run(async () => await RealizarCalibragemInicialAsync(false));
            }
        }

        /// <summary>
        /// Writes one log round into the run directory: an operacao entry with the reading log, one
        /// Mov and one Dir entry per motor module, one Atu and one Sen entry, and camera frames and
        /// data. Once per run it also writes a data.lgop index naming these files. The whole round
        /// is skipped while ID is empty, as in simulation and training. It needs the Mvd, Atu and
        /// Sen devices; an exception stops the round part-way, leaving the earlier files of that
        /// round written.
        /// </summary>
        public void SalvarLogs(bool Fim)
        {
            try
            {
                if (!string.IsNullOrEmpty(Variaveis.OperacaoEmAndamento.ID))
                {
                    var Agora = DateTime.Now;

                    // The snapshot takes this round's shared timestamp, the same one every other
                    // entry of the round uses.
                    var snr = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Clone(false);
                    snr.Momento = Agora;
                    this.SalvarLog("operacao", snr, Fim);

                    // The control callbacks gathered by AtualizarDadosControle are discarded once
                    // the operation entry is written.
                    Variaveis.OperacaoEmAndamento.Controle.TiposControle.ForEach(x => x.Comandos.Clear());

                    // All modules append to the same Mov.json and Dir.json files, told apart by
                    // Modulo_ID.
                    Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.ForEach(Modulo =>
                    {
                        var dadosMotorMvd = new MovSensoriamentoLogModel
                        {
                            Momento = Agora,
                            Modulo_ID = Modulo.Modulo_ID,
                            Inicializado = Modulo.MovMotor.Inicializado,
                            RPM_SP = Modulo.MovMotor.RPM_SP,
                            RPM_Motor = Modulo.MovMotor.RPM_Motor,
                            RPM_Roda = Modulo.MovMotor.RPM_Roda,
                            Corrente_Motor = Modulo.MovMotor.Corrente_Motor,
                            Temperatura = Modulo.MovMotor.Temperatura,
                            TemperaturaDriver = Modulo.MovMotor.TemperaturaDriver,
                            Tensao = Modulo.MovMotor.Tensao,
                            Sentido_SP = Modulo.MovMotor.Sentido_SP,
                            Sentido = Modulo.MovMotor.Sentido,
                            Velocidade = Modulo.MovMotor.VelocidadeInstantanea,
                            CodAlarme = Modulo.MovMotor.CodigoAlarme,
                            AlarmeSensores = Modulo.MovMotor.AlarmeSensores,
                            AlarmeComando = Modulo.MovMotor.AlarmeComando,
                            EmFreio = Modulo.MovMotor.ConfigFreio.Leitura,
                            Ativado = Modulo.MovMotor.LeituraLigado,
                            UltimoComandoRespondido = Modulo.MovMotor.Leitura?.UltimoComandoRecebido ?? DateTime.MinValue,
                            Corrente_Barramento = Modulo.MovMotor.Corrente_Barramento,
                            Potencia = Modulo.MovMotor.Potencia,
                            CicloTrabalho = Modulo.MovMotor.CicloTrabalho
                        };

                        this.SalvarLog(Enums.T_Code.Mov.ToString(), dadosMotorMvd, false);

                        // Velocidade is stored as a percentage of Velocidade_Max; e.g. 30 of 60
                        // gives 50.
                        var dadosDirMvd = new DirSensoriamentoLogModel
                        {
                            Momento = Agora,
                            Modulo_ID = Modulo.Modulo_ID,
                            Inicializado = Modulo.DirMotor.Inicializado,
                            AnguloDriver = Modulo.DirMotor.AnguloDriver,
                            Angulo_SP = Modulo.DirMotor.Angulo_SP,
                            Controlar = Modulo.DirMotor.Comandar,
                            Sentido_SP = Modulo.DirMotor.Sentido_SP,
                            Sentido = Modulo.DirMotor.Sentido,
                            SentidoReal = Modulo.DirMotor.SentidoReal,
                            Velocidade = (Modulo.DirMotor.Velocidade / Modulo.DirMotor.Velocidade_Max) * 100d,
                            FolgaMecanica = Modulo.DirMotor.FolgaMecanica,
                            UltimoComandoRespondido = Modulo.DirMotor.Leitura?.UltimoComandoRecebido ?? DateTime.MinValue,
                            AnguloLeitura = Modulo.DirMotor.AnguloLeitura,
                            AnguloFolgaCompensar = Modulo.DirMotor.AnguloFolgaCompensar,
                            AnguloReal = Modulo.DirMotor.AnguloReal,
                        };

                        this.SalvarLog(Enums.T_Code.Dir.ToString(), dadosDirMvd, false);                        
                    });


                    // Pump power and ComandoAtuar come from the first pump only. QuantidadeBicos
                    // falls back to the equipment setting when the parameters have no value.
                    var dadosAtu = new AtuSensoriamentoLogModel
                    {
                        Momento = Agora,
                        Inicializado = Variaveis.OperacaoEmAndamento.DispAtu.Dados.ConexaoAtiva,
                        QualidadeWifi = Variaveis.OperacaoEmAndamento.DispAtu.Dados.DadosLeitura.QualidadeWifi,
                        LatenciaLoop = Variaveis.OperacaoEmAndamento.DispAtu.Dados.DadosLeitura.LatenciaLoop,
                        MassaReservatorio = Variaveis.OperacaoEmAndamento.DispAtu.Dados.ContadorCarga.MassaAtual_Kg,
                        PercentualReservatorio = Variaveis.OperacaoEmAndamento.DispAtu.Dados.ContadorCarga.PercentualAtual,
                        VolumeReservatorio = Variaveis.OperacaoEmAndamento.DispAtu.Dados.ContadorCarga.VolumeAtual_L,
                        PressaoLinha_SP = Variaveis.OperacaoEmAndamento.Parametros.Controle.AtuPressaoLinha,
                        PressaoLinha = Variaveis.OperacaoEmAndamento.DispAtu.Dados.PressaoLinha,
                        PotenciaBomba = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault()?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?.atual?.valor ?? 0,
                        BombaLigada = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault()?.ComandoAtuar ?? false,
                        VazaoFluxoMLpSInstantanea = Variaveis.OperacaoEmAndamento.DispAtu.Dados.VazaoFluxoMLpSInstantanea,
                        VazaoFluxoMLpSMedia = Variaveis.OperacaoEmAndamento.DispAtu.Dados.VazaoFluxoMLpSMedia,
                        VolumeVazaoML = Variaveis.OperacaoEmAndamento.DispAtu.Dados.VolumeVazaoML,
                        QuantidadeBicos = Variaveis.OperacaoEmAndamento.Parametros.QtdBicos ?? VariaveisEquipamento.QuantidadeBicosPulverizadores,
                        TempoPulverizadorAtuado = Variaveis.OperacaoEmAndamento.DispAtu.Dados.TempoAtuado,
                        Bicos = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.Select(Bico =>
                        {
                            // StatusBico is true only when the EstadoLeitura reading equals
                            // Enums.Estado.Ligado; a missing reading gives false.
                            return new AtuBicoSensoriamentoLogModel
                            {
                                ID = Bico.ID,
                                Inicializado = Bico.Inicializado,
                                Comandar = Bico.Comandar,
                                Atuado = Bico.ComandoAtuar,
                                MediaNivelFluxo = Bico.MediaNivelFluxo,
                                Posicao = Bico.Posicao,
                                StatusBico = Bico.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura)?.atual?.valor == Enums.Estado.Ligado ? true : false,
                                Atuacoes = Bico.Atuacoes,
                                TempoAtuado = Bico.TempoAtuado
                            };
                        }).ToList(),
                        UltimoComandoRespondido = Variaveis.OperacaoEmAndamento.DispAtu.Dados.DadosLeitura.Momento,
                    };

                    this.SalvarLog(Enums.T_Code.Atu.ToString(), dadosAtu, false);

                    var dadosSen = Variaveis.OperacaoEmAndamento.DispSen.Dados;
                    var sensoriamento = new SensoriamentoMensagemJsonModel
                    {
                        Momento = Agora,
                        Conectado = dadosSen.DadosLeitura.Conectado,
                        LatenciaLoop = dadosSen.DadosLeitura.LatenciaLoop,
                        QualidadeWifi = dadosSen.DadosLeitura.QualidadeWifi,
                        Mod_ID = dadosSen.DadosLeitura.Mod_ID,
                        UltimoComandoRespondido = dadosSen.DadosLeitura.UltimoComandoRespondido,
                        Reles = new List<SensorReleModel>(dadosSen.Reles),
                        Sensores = new List<SensorModel>(dadosSen.Sensores),
                        Servos = new List<SensorServoModel>(dadosSen.Servos),
                        Sinaleiros = new List<SensorSinaleiroModel>(dadosSen.Sinaleiros),
                    };
                    this.SalvarLog(Enums.T_Code.Sen.ToString(), sensoriamento, false);

                    SalvarLogCameraSolo();
                    SalvarLogCameraCaminho();

                    // data.lgop is written once per run, on the first round that finds it missing.
                    // It names each log file without .json, as DeserializarDadosOperacao expects,
                    // and cam_solo uses the same Dispositivo-plus-index names as
                    // SalvarLogCameraSolo.
                    var nomeArquivoData = Variaveis.CaminhoOperacoes + Variaveis.OperacaoEmAndamento.ID + "/data.lgop";
                    if (!File.Exists(nomeArquivoData))
                    {
                        var op = new OperacaoDadosModel
                        {
                            id = Variaveis.OperacaoEmAndamento.ID,
                            operacao = "operacao",
                            dir = Enums.T_Code.Dir.ToString(),
                            mov = Enums.T_Code.Mov.ToString(),
                            atu = Enums.T_Code.Atu.ToString(),
                            sen = Enums.T_Code.Sen.ToString(),
                            cam_caminho = Enums.T_Code.Snr.ToString(),
                            cam_solo = Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo.Select((x, i) => x.Dispositivo.ToString() + i.ToString()).ToList()
                        };

                        File.WriteAllText(nomeArquivoData, JsonConvert.SerializeObject(op));
                    }

                    // idxLog advances once per save, also when the save fails. It numbers the
                    // camera frames and drives the every-5 and every-10 tick actions.
                    Variaveis.OperacaoEmAndamento.idxLog++;
                }
            }
            catch (Exception e)
            {
                Variaveis.OperacaoEmAndamento.idxLog++;
                Console.WriteLine("Erro ao salvar log: " + e.Message);
            }
        }

        /// <summary>
        /// Appends one serialised object to the run's &lt;Arquivo&gt;.json, building a JSON array
        /// by hand. The first call writes "[" plus the object and later calls write "," plus the
        /// object. "]" is added only on a later call with Fim true. Example: objects a, b, c with
        /// Fim false give "[a,b,c".
        /// </summary>
        private void SalvarLog<T>(string Arquivo, T Objeto, bool Fim)
        {
            var nomeDir = Variaveis.CaminhoOperacoes + Variaveis.OperacaoEmAndamento.ID;
            if (!Directory.Exists(nomeDir))
            {
                Directory.CreateDirectory(nomeDir);
            }

            nomeDir = nomeDir + "/" + Arquivo + ".json";
            var jsonLog = JsonConvert.SerializeObject(Objeto, Formatting.None);

            if (!File.Exists(nomeDir))
            {
                File.WriteAllText(nomeDir, "[" + jsonLog);
            }
            else
            {
                File.AppendAllText(nomeDir, "," + jsonLog + (Fim ? "]" : ""));
            }
        }

        /// <summary>
        /// For each ground camera, saves this round's RGB and segmentation frames, numbered by
        /// idxLog, into a folder named by the camera's Dispositivo text and list index. When the
        /// Redis map ctx:dados_cameras_ contains the camera's Id, it also logs the camera's Redis
        /// data to a JSON file with the same name next to that folder.
        /// </summary>
        private void SalvarLogCameraSolo()
        {
            foreach (var cam in Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo)
            {
                var nomeArquivo = cam.Dispositivo.ToString() + Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo.IndexOf(cam).ToString();
                var nomeDir = Variaveis.CaminhoOperacoes + Variaveis.OperacaoEmAndamento.ID + "/" + nomeArquivo;

                if (!Directory.Exists(nomeDir))
                {
                    Directory.CreateDirectory(nomeDir);
                }

                var ordem = Variaveis.OperacaoEmAndamento.idxLog.ToString();
                cam.SaveFrames(new List<CameraFrameType> { CameraFrameType.Rgb, CameraFrameType.Segmentacao }, ordem, nomeDir);

                // The camera map is read again for every camera. A camera without an Id is checked
                // under an empty key.
                var dictCameras = JsonConvert.DeserializeObject<Dictionary<string, object>>(RedisService.Get("ctx:dados_cameras_"));
                bool temCameraSolo = dictCameras.ContainsKey(cam?.Id ?? "");

                if (temCameraSolo)
                {
                    var camData = JsonConvert.DeserializeObject<Dictionary<string, object>>(RedisService.Get(RedisService.CamKey(cam.Id)));

                    SalvarLog(nomeArquivo, camData, false);
                }
            }
        }

        /// <summary>
        /// Works like SalvarLogCameraSolo for the single path camera, using its Dispositivo text,
        /// without an index, as both folder and log name.
        /// </summary>
        private void SalvarLogCameraCaminho()
        {
            var cam = Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho;

            var nomeDir = Variaveis.CaminhoOperacoes + Variaveis.OperacaoEmAndamento.ID + "/" + cam.Dispositivo.ToString();

            if (!Directory.Exists(nomeDir))
            {
                Directory.CreateDirectory(nomeDir);
            }

            var ordem = Variaveis.OperacaoEmAndamento.idxLog.ToString();
            cam.SaveFrames(new List<CameraFrameType> { CameraFrameType.Rgb, CameraFrameType.Segmentacao }, ordem, nomeDir);

            var dictCameras = JsonConvert.DeserializeObject<Dictionary<string, object>>(RedisService.Get("ctx:dados_cameras_"));
            bool temCameraSolo = dictCameras.ContainsKey(cam?.Id ?? "");

            if (temCameraSolo)
            {
                var camData = JsonConvert.DeserializeObject<Dictionary<string, object>>(RedisService.Get(RedisService.CamKey(cam.Id)));

                SalvarLog(cam.Dispositivo.ToString(), camData, false);
            }
        }

        /// <summary>
        /// When the live operation is released, opens the operation window for this instance's
        /// mode; modes other than Manual and MapaGPS get a blank Form. When it is not released, it
        /// shows ErroOperacaoLiberada as the reason.
        /// </summary>
        public void AbrirForm()
        {
            if (Variaveis.OperacaoEmAndamento.OperacaoLiberada)
            {
                Form frm;
                if (Modo == Enums.ModoOperacao.Manual)
                    frm = new frmOperacaoManual();
                else if (Modo == Enums.ModoOperacao.MapaGPS)
                    frm = new frmOperacaoMapaGPS();
                else
                    frm = new Form();

                frmOperacao = frm;
                frmOperacao.Show();
            }
            else
            {
                MessageBox.Show(Variaveis.OperacaoEmAndamento.ErroOperacaoLiberada, "Conexão de módulos pendentes", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Builds the window title from the live status. During Aguardando the countdown is rounded
        /// for display, while singular or plural follows the unrounded value; e.g. 4.4 s gives
        /// "Iniciando em 4 segundos..." and 0.6 s gives "1 segundo".
        /// </summary>
        public string TextoFormOperacao(string ModoNome)
        {
            var status = Variaveis.OperacaoEmAndamento.StatusAtual;

            if (status == Enums.StatusOperacao.Parametrizando)
            {
                return $"Operação {ModoNome} - Parametrização";
            }
            else if (status == Enums.StatusOperacao.Aguardando)
            {
                double segundosRestantes = (Variaveis.OperacaoEmAndamento.TempoAguardando.AddSeconds(Variaveis.OperacaoEmAndamento.TempoIniciarOperacao) - DateTime.Now).TotalSeconds;
                return $"Operação {ModoNome} - Iniciando em {segundosRestantes.ToString("0")} segund{((segundosRestantes < 1) ? "o" : "os")}...";
            }
            else if (status == Enums.StatusOperacao.Concluido)
            {
                return $"Operação {ModoNome} - Concluída";
            }
            else if (status == Enums.StatusOperacao.EmAndamento)
            {
                return $"Operação {ModoNome} - Em andamento";
            }
            else if (status == Enums.StatusOperacao.Parado)
            {
                return $"Operação {ModoNome} - Parado";
            }
            else
            {
                return $"Operação {ModoNome}";
            }
        }

        /// <summary>
        /// Fills a TreeView with module health. Each module gets one root showing status and
        /// health. Its children are the individual entries in use, each with its reasons and an
        /// operating-conditions node; a module without individual entries shows its own reasons
        /// instead. A module-level conditions node comes last, and the whole tree is expanded.
        /// </summary>
        public static void PopularTreeView(System.Windows.Forms.TreeView treeView, List<ManagerWorkerMessageResponseModulosPendentesModel> modulos)
        {            
            treeView.Font = new System.Drawing.Font("Consolas", 10);
            treeView.Nodes.Clear();
            foreach (var modulo in modulos)
            {
                var rootNode = new TreeNode($"{modulo.modulo} {modulo.status} (Saúde: {modulo.saude:0}%)");

                if (modulo.saude_individual.Any())
                {
                    // Entries with em_uso false are left out, so a module whose entries are all
                    // unused shows neither entries nor its own reasons.
                    foreach (var ind in modulo.saude_individual.Where(x => x.em_uso))
                    {
                        var child = new TreeNode($"{ind.label} ({ind.id}) {ind.status} (Saúde: {ind.saude:0}%)");
                        foreach (var motivo in ind.motivos)
                        {
                            child.Nodes.Add(new TreeNode(motivo));
                        }
                        if (ind.condicoes_operacionais != null && ind.condicoes_operacionais.Count > 0)
                        {
                            var childCondicoes = new TreeNode("Condições Operacionais");
                            foreach (var cond in ind.condicoes_operacionais)
                            {
                                var condNode = new TreeNode($"{cond.descricao} (Valor: {cond.valor}, Severidade: {cond.severidade:0}%)");
                                childCondicoes.Nodes.Add(condNode);
                            }
                            child.Nodes.Add(childCondicoes);
                        }
                        rootNode.Nodes.Add(child);
                    }
                }
                else
                {
                    foreach (var motivo in modulo.motivos)
                    {
                        rootNode.Nodes.Add(new TreeNode(motivo));
                    }
                }

                if (modulo.condicoes_operacionais?.Any() == true)
                {
                    // Node de condições operacionais ao mesmo nivel de saude_individual
                    if (modulo.condicoes_operacionais != null && modulo.condicoes_operacionais.Count > 0)
                    {
                        var childCondicoesRoot = new TreeNode("Condições Operacionais");
                        foreach (var cond in modulo.condicoes_operacionais)
                        {
                            var condNode = new TreeNode($"{cond.descricao} (Valor: {cond.valor}, Severidade: {cond.severidade:0}%)");
                            childCondicoesRoot.Nodes.Add(condNode);
                        }
                        rootNode.Nodes.Add(childCondicoesRoot);
                    }
                }

                treeView.Nodes.Add(rootNode);
            }
            treeView.ExpandAll();
        }

        /// <summary>
        /// Maps an actuator component ID to its command code. An empty ID means the module (sMOD).
        /// Otherwise nozzles, pumps and sensors are checked in that order, and a sensor returns its
        /// own Componente code. An unknown ID gives sVZO, and a null ID is not treated as empty.
        /// </summary>
        internal static Enums.S_Code IdentificarComandoAtuador(string id)
        {
            if (id == "")
                return Enums.S_Code.sMOD;

            var Dados = Variaveis.OperacaoEmAndamento.DispAtu.Dados;

            // Verifica se o ID está em algum bico pulverizador
            if (Dados.BicosPulverizadores.Any(x => x.ID == id))
                return Enums.S_Code.sBIC;

            // Verifica bomba
            if (Dados.BombasPressurizadoras.Any(x => x.ID == id))
                return Enums.S_Code.sBMB;

            // Verifica sensores
            if (Dados.Sensores.Any(x => x.ID == id))
                return Dados.Sensores.First(x => x.ID == id).Componente;

            return Enums.S_Code.sVZO;
        }

        /// <summary>
        /// Does the same lookup for the sensor device: relays give sRLE, servos sFRO, LEDs sLED,
        /// sensors their own Componente code, and unknown IDs sVZO. When one ID appears in several
        /// lists, the first match in that order wins.
        /// </summary>
        internal static Enums.S_Code IdentificarComandoSensoriamento(string id)
        {
            var Dados = Variaveis.OperacaoEmAndamento.DispSen.Dados;

            // Verifica se o ID está em algum rele
            if (Dados.Reles.Any(x => x.ID == id))
                return Enums.S_Code.sRLE;

            // Verifica se o ID está em algum servo
            if (Dados.Servos.Any(x => x.ID == id))
                return Enums.S_Code.sFRO;

            // Verifica se o ID está em algum sinaleiro
            if (Dados.Sinaleiros.Any(x => x.ID == id))
                return Enums.S_Code.sLED;

            // Verifica sensores
            if (Dados.Sensores.Any(x => x.ID == id))
                return Dados.Sensores.First(x => x.ID == id).Componente;

            return Enums.S_Code.sVZO;
        }
    }
}
