/*
 * Holds one operation run of the equipment. It covers the defaults for each mode, saving and
 * loading plans as .opr JSON, starting, calibrating and ending runs, sending movement, steering
 * and nozzle commands, and appending JSON logs. Most members act on the global
 * Variaveis.OperacaoEmAndamento rather than on this, so the instance stored there is the live one.
 * Run state is exchanged with the Redis hash ctx:dados_operacao. Two static timers do the
 * background work: tmrLeituras refreshes readings and tmrLogs writes logs while a run is started.
 */
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using LanveVio;
using LanveVio.Forms.Operacoes;
using LanveVio.Models.Operadores;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using static LanveVio.Services.MqttService;
using LanveVio.Models.Operacoes;
using LanveVio.Models.Modules;
using LanveVio.Comum;
using Microsoft.Web.WebView2.WinForms;
using System.Drawing.Imaging;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using Brushes = System.Drawing.Brushes;
using Label = System.Windows.Forms.Label;
using Panel = System.Windows.Forms.Panel;

namespace LanveVio.Models
{
    /// <summary>
    /// Instances are replaced rather than reset. CarregarParametrosOperacaoPadrao builds a new one
    /// and stores it in Variaveis.OperacaoEmAndamento, so any reference kept to an older instance
    /// no longer sees the live state.
    /// </summary>
    public class OperacaoModel
    {
        public Enums.ModoOperacao Modo { get; set; }
        public string Descricao { get; set; }
        public string OprPath { get; set; }
        /// <summary>
        /// Device services are taken from Variaveis.DispositivosConectados by
        /// CarregarParametrosOperacaoPadrao. Each one is null when that device is not connected,
        /// which is why the start methods reach them through null-conditional calls.
        /// </summary>
        public DispositivosService<MovimentacaoUnificadaModel> DispMvd { get; set; }
        public DispositivosService<SensoriamentoModel> DispSen { get; set; }
        public DispositivosService<AtuadorModel> DispAtu { get; set; }
        /// <summary>
        /// Within this class only FinalizarOperacao and ReiniciarSimulacao touch it.
        /// FinalizarOperacao runs one more LoopAtualizaDados, and ReiniciarSimulacao replaces it
        /// with an empty trajectory.
        /// </summary>
        public TrajetoriaMapaOperacaoModel Trajetoria { get; set; }

        /// <summary>
        /// Holds the current set-points (speed, angle and nozzle commands) that
        /// EnviarProtocoloComando turns into device commands. ControleAnterior keeps the last
        /// values sent, so unchanged values are not sent again.
        /// </summary>
        public OperacaoControleModel Controle { get; set; } = new OperacaoControleModel();
        /// <summary>
        /// Its BicosAtuados must have the same count and order as Controle.BicosAtuados. The nozzle
        /// loop in EnviarProtocoloComando indexes both lists with the same i, and the start methods
        /// clone one list into the other so that they match.
        /// </summary>
        public OperacaoControleModel ControleAnterior { get; set; } = new OperacaoControleModel();
        public MapasModel Mapa { get; set; } = new MapasModel();
        public List<GPSModel> GPSTrajetoria { get; set; } = new List<GPSModel>();
        public OperacaoParametrosModel Parametros { get; set; } = new OperacaoParametrosModel();
        public OperacaoSensoriamentoLogModel Sensoriamento { get; set; } = new OperacaoSensoriamentoLogModel();
        public Form frmOperacao { get; set; }
        public PerformanceModel DadosPerformance { get; set; } = new PerformanceModel();
        /// <summary>
        /// StatusAtual, OperacaoLiberada, OperacaoConfigurada and TempoAguardando are filled from
        /// Redis by AtualizarDadosContexto. Their private setters still allow this because that
        /// method assigns them on another instance of the same class.
        /// </summary>
        public Enums.StatusOperacao StatusAtual { get; private set; } = Enums.StatusOperacao.NaoIniciado;
        /// <summary>
        /// Set from each base message by ExecutaComandoDaBase. While it is true, that method sends
        /// no motor command.
        /// </summary>
        public bool Emergencia { get; set; } = false;
        public bool OperacaoLiberada { get; private set; } = false;
        public bool OperacaoConfigurada { get; private set; } = false;
        public DateTime TempoAguardando { get; private set; } = DateTime.Now;
        /// <summary>
        /// Text that AbrirForm shows when the operation is not released. AtualizarDadosContexto
        /// fills it from the Redis field motivo_nao_liberado, and it is null when that field is
        /// absent.
        /// </summary>
        public string ErroOperacaoLiberada { get; set; }
        public bool Iniciado { get; set; }
        /// <summary>
        /// Re-entry guard for FinalizarOperacao. It stays true during that method's two-second wait
        /// and the final log round.
        /// </summary>
        public bool Finalizando { get; set; } = false;
        public bool Calibrando { get; set; } = false;
        /// <summary>
        /// DateTime.MinValue means "not set". While DataFim is still MinValue, TempoDecorridoSegs
        /// treats the run as in progress and measures up to now.
        /// </summary>
        public DateTime DataInicio { get; set; } = DateTime.MinValue;
        public DateTime DataFim { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Reads the global operation, not this instance. During Parametrizando it returns 0.
        /// Otherwise it measures from DataInicio to DataFim, or to now while DataFim is unset. For
        /// example, a run started 90 s ago gives 90, and once FinalizarOperacao sets DataFim the
        /// value stops growing.
        /// </summary>
        public double TempoDecorridoSegs { get => StatusAtual == Enums.StatusOperacao.Parametrizando ? 0 : ((Variaveis.OperacaoEmAndamento.DataFim != DateTime.MinValue ? Variaveis.OperacaoEmAndamento.DataFim : DateTime.Now) - Variaveis.OperacaoEmAndamento.DataInicio).TotalSeconds; }
        public bool Treinando { get; set; } = false;
        public bool Simulando { get; set; } = false;
        public double SimulacaoAnguloControle { get; set; } = 0;
        public double SimulacaoRpmControle { get; set; } = 0;

        // Configuração personalizada de controles e dispositivos
        public List<OperacaoModulosMandatoriosModel> ModulosMandatorios { get; set; } = new List<OperacaoModulosMandatoriosModel>();
        /// <summary>
        /// These lists are filled for each mode by CarregarParametrosOperacaoPadrao, or from a .opr
        /// file by CarregarParametrizacaoOperacao. SalvarParametrizacaoOperacao checks the Mapa
        /// entry of ParametrosMandatorios before it saves.
        /// </summary>
        public List<OperacaoParametrosMandatoriosModel> ParametrosMandatorios { get; set; } = new List<OperacaoParametrosMandatoriosModel>();
        /// <summary>
        /// Defaults to 30 and is overwritten with AtuCapacidadeReservatorio when a plan is loaded.
        /// </summary>
        public double CapacidadeReservatorio { get; set; } = 30;
        public int QuantidadeCamerasSolo { get; set; } = 1;
        /// <summary>
        /// Seconds added to TempoAguardando to get the start moment that TextoFormOperacao counts
        /// down to. With 25, a wait that began 10 s ago shows 15 seconds left.
        /// </summary>
        public int TempoIniciarOperacao { get; set; } = 25;

        #region Timers
        /// <summary>
        /// The timers are static, so one pair exists for all instances. The constructor disposes
        /// the previous pair before creating new ones, and the tick handlers reach the data through
        /// Variaveis.OperacaoEmAndamento, not through the instance that created them.
        /// </summary>
        private static AsyncTaskTimerModel tmrLogs;
        private static AsyncTaskTimerModel tmrLeituras;
        #endregion

        #region Gerais
        public string ID { get; set; }
        /// <summary>
        /// Counts the log rounds saved in the current run. IniciarOperacao resets it to 0.
        /// SalvarLogs uses it as the camera frame id and sends data over LoRa each time it reaches
        /// a multiple of 5.
        /// </summary>
        private int idxLog = 0;
        /// <summary>
        /// Passes straight through to the static tmrLogs, so a timer must already exist. The setter
        /// truncates to whole milliseconds, so 1500.9 becomes 1500.
        /// </summary>
        public double tmrLogsInterval
        {
            get => tmrLogs.Interval;
            set => tmrLogs.SetInterval((int)value);
        }

        /// <summary>
        /// Refreshes the health worker context, then copies operation state from the Redis hash
        /// ctx:dados_operacao onto the global operation. Each GetField has a default: status 0 cast
        /// to StatusOperacao, liberado and configurado false, tempo_aguardando 0, and an empty
        /// module list when status_modulos is missing.
        /// </summary>
        public void AtualizarDadosContexto()
        {
            var t0 = DateTime.Now;
            HealthWorkerService.AtualizarDadosContexto();
            var t1 = DateTime.Now;
            Variaveis.OperacaoEmAndamento.StatusAtual = (Enums.StatusOperacao)RedisService.GetField<int>($"ctx:dados_operacao", "status", 0);
            Variaveis.OperacaoEmAndamento.OperacaoLiberada = RedisService.GetField<bool>($"ctx:dados_operacao", "liberado", false);
            Variaveis.OperacaoEmAndamento.OperacaoConfigurada = RedisService.GetField<bool>($"ctx:dados_operacao", "configurado", false);
            var _tempoAguardandoUnix = RedisService.GetField<long>($"ctx:dados_operacao", "tempo_aguardando", 0);
            // tempo_aguardando holds Unix seconds and is converted through UTC to local time. The
            // default of 0 therefore yields the Unix epoch in local time, which puts the
            // TextoFormOperacao countdown far in the past.
            Variaveis.OperacaoEmAndamento.TempoAguardando = DateTimeOffset.FromUnixTimeSeconds(_tempoAguardandoUnix).UtcDateTime.AddSeconds(_tempoAguardandoUnix % 1).ToLocalTime();
            // The null-coalescing keeps ModulosSaude a non-null list for RetornaCodigoFalha and
            // PopularTreeView.
            HealthWorkerService.ModulosSaude = RedisService.GetField<ManagerWorkerMessageResponseModulosPendentesModel[]>($"ctx:dados_operacao", "status_modulos", null)?.ToList() ?? new List<ManagerWorkerMessageResponseModulosPendentesModel>();
            Variaveis.OperacaoEmAndamento.ErroOperacaoLiberada = RedisService.GetField<string>($"ctx:dados_operacao", "motivo_nao_liberado", null);
            var t2 = DateTime.Now;
        }
        #endregion

        /// <summary>
        /// Timers are recreated only when an operation already exists in
        /// Variaveis.OperacaoEmAndamento. In CarregarParametrosOperacaoPadrao this constructor runs
        /// before the new instance is stored, so the check sees the old one. On the first creation,
        /// while the global is still null, no timers are made. tmrLeituras starts here; tmrLogs is
        /// not started until IniciarOperacao.
        /// </summary>
        public OperacaoModel(Enums.ModoOperacao Modo)
        {
            this.Modo = Modo;

            if (Variaveis.OperacaoEmAndamento != null)
            {
                OperacaoModel.tmrLogs?.Dispose();
                OperacaoModel.tmrLogs = new AsyncTaskTimerModel("tmrLogs", tmrLogs_Tick, 1000, null, 60 * 1000);
                OperacaoModel.tmrLeituras?.Dispose();
                OperacaoModel.tmrLeituras = new AsyncTaskTimerModel("tmrLeitura", tmrLeituras_Tick, 500, null, 60 * 1000);
                OperacaoModel.tmrLeituras.Start();
            }
        }

        #region Parametrizações

        /// <summary>
        /// Validates the form input, builds an OperacaoParametrosModel from the arguments plus the
        /// global operation's mandatory lists and map, and writes it as UTF-8 JSON to a .opr file
        /// the user picks. It returns false only when validation fails. A cancelled dialog still
        /// returns true, with nothing written.
        /// </summary>
        public bool SalvarParametrizacaoOperacao(string descricao, double capacidadeReservatorio, double pressaoLinha, int duracaoAtuacao, int percentualAtuacao, int anguloMaximo, int velocidadeMovimento, int velocidadeServasPercent, int velocidadeCervasPercent, UltrasonicA05Configuracoes ConfigUltrassom, bool sonarAtivado, int qtdCamerasSolo, Enums.TiposControladorDirecional tipoControleDirecional, bool movimentoAutomatico, bool pulverizadorAutomatico)
        {
            if (string.IsNullOrEmpty(descricao))
            {
                MessageBox.Show("Preencha a descrição para identificação da operação!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Blocks saving only when the Mapa parameter is mandatory and there is neither a
            // loaded map path nor any street to travel; either one alone lets the save go ahead. A
            // missing Mapa or mapaService counts as no path, and a missing street list counts as
            // empty.
            if (Variaveis.OperacaoEmAndamento.ParametrosMandatorios.Any(x => x.Parametro == Enums.ParametrosOperacao.Mapa && x.Mandatorio) && (string.IsNullOrEmpty(Variaveis.OperacaoEmAndamento.Mapa?.mapaService?.CaminhoMapa) && !(Variaveis.OperacaoEmAndamento.Mapa?.RuasPercorrer ?? new List<string>()).Any()))
            {
                MessageBox.Show("Selecione o mapa da operação e selecione as ruas a serem percorridas!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The mandatory lists are copied into new lists, but Mapa is assigned by reference.
            // The same MapasModel object is therefore held by both the global operation and this
            // plan.
            var operacao = new OperacaoParametrosModel()
            {
                Modo = Variaveis.OperacaoEmAndamento.Modo,
                Descricao = descricao,
                AtuCapacidadeReservatorio = capacidadeReservatorio,
                AtuDuracaoAtuacao = duracaoAtuacao,
                AtuPercentualDeteccaoVertical = percentualAtuacao,
                AtuPressaoLinha = pressaoLinha,
                DirAnguloMaximo = anguloMaximo,
                DirVelocidadeMovimento = velocidadeMovimento,
                DirTipoMovimento = tipoControleDirecional,
                MovVelocidadeCErvasPercent = velocidadeCervasPercent,
                MovVelocidadeSErvasPercent = velocidadeServasPercent,

                ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>(Variaveis.OperacaoEmAndamento.ModulosMandatorios),
                ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>(Variaveis.OperacaoEmAndamento.ParametrosMandatorios),
                Mapa = Variaveis.OperacaoEmAndamento.Mapa,
                ConfiguracaoUltrassom = ConfigUltrassom,
                SonarAtivado = sonarAtivado,
                QtdCamerasSolo = qtdCamerasSolo,
                MovimentoAutomatico = movimentoAutomatico,
                PulverizadorAutomatico = pulverizadorAutomatico
            };
            // Because of that shared reference, whatever LimparDados changes is also changed on
            // the live operation's map, before serialization.
            operacao.Mapa.LimparDados(true);

            // Serializar objeto para JSON
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(operacao,
                                                                   Newtonsoft.Json.Formatting.None);

            // Salvar arquivo .opr
            var sfd = new SaveFileDialog();
            sfd.Filter = "Arquivo de Operação (*.opr)|*.opr";
            sfd.DefaultExt = "opr";
            sfd.AddExtension = true;
            // The dialog opens in the saved plans folder that frmInicioOperacao lists.
            sfd.InitialDirectory = Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoesSalvas;
            // CreateDirectory does nothing when the folder already exists and creates it
            // otherwise, so the dialog opens on a folder that exists.
            Directory.CreateDirectory(sfd.InitialDirectory);
            // The description becomes the proposed file name, and AddExtension appends .opr when
            // the user leaves it out.
            sfd.FileName = descricao;

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                var caminhoArquivo = sfd.FileName;
                // WriteAllText replaces any existing file with the same name.
                System.IO.File.WriteAllText(caminhoArquivo, json, System.Text.Encoding.UTF8);
                MessageBox.Show("Operação salva com sucesso!", "Sucesso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return true;
        }

        /// <summary>
        /// Loads a .opr plan, from opPath or from a file picked in a dialog, and rebuilds the
        /// global operation from it. It returns true with the streets to travel after a load, or
        /// false with an empty list when the dialog is cancelled. pnlMapa and lblMapa are attached
        /// to the loaded map.
        /// </summary>
        public (bool, List<string>) CarregarParametrizacaoOperacao(Panel pnlMapa, Label lblMapa, string opPath = "")
        {
            // Fixed path where the plan's map data is rewritten so that the map loader can read it
            // back from disk.
            var caminhoMapaCarregado = Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoes + MapasVariaveisModel.NomeArquivoMapaInterativoSaida;

            // Abrir arquivo .opr
            var ofd = new OpenFileDialog();
            ofd.Filter = "Arquivo de Operação (*.opr)|*.opr";
            ofd.DefaultExt = "opr";
            ofd.AddExtension = true;
            ofd.InitialDirectory = Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoes;

            // A non-empty opPath short-circuits the condition, so no dialog is shown and that path
            // is read directly.
            if (!string.IsNullOrEmpty(opPath) || ofd.ShowDialog() == DialogResult.OK)
            {
                var caminhoArquivo = !string.IsNullOrEmpty(opPath) ? opPath : ofd.FileName;
                var json = File.ReadAllText(caminhoArquivo, System.Text.Encoding.UTF8);

                var operacao = JsonConvert.DeserializeObject<OperacaoParametrosModel>(json);

                // This call replaces Variaveis.OperacaoEmAndamento with a fresh instance for the
                // plan's mode, so every assignment below goes to that new instance, not to this
                // one. It runs first so the file's values overwrite the mode defaults.
                CarregarParametrosOperacaoPadrao(operacao.Modo); // Carrega os parametros de operação da versão atual

                // Carregar parametros de controle do movimento
                var Controle = new OperacaoControleModel()
                {
                    RPM_Max = (int)(VariaveisEquipamento.RPM_Max_Roda * (operacao.MovVelocidadeSErvasPercent / 100d)),
                    RPM_Min = (int)(VariaveisEquipamento.RPM_Max_Roda * (operacao.MovVelocidadeCErvasPercent / 100d)),
                    Angulo_Max = operacao.DirAnguloMaximo,
                    Angulo_Min = operacao.DirAnguloMaximo * -1,
                    VelocidadeMP = operacao.DirVelocidadeMovimento,
                    TempoAtuacao = operacao.AtuDuracaoAtuacao,
                    PercentualInicioPulverizacao = operacao.AtuPercentualDeteccaoVertical / 100d,
                    PressaoLinha = operacao.AtuPressaoLinha,

                    Angulo = 0,
                    Direcao = Enums.Direcao.Parado,
                    PercentualVelocidadeSP = 0,
                    TiposControle = Variaveis.OperacaoEmAndamento.Controle.TiposControle.ToList(),
                    SonarAtivado = operacao.SonarAtivado,
                    TipoControleDirecional = operacao.DirTipoMovimento,
                    PulverizadorAutomatico = operacao.PulverizadorAutomatico,
                    MovimentoAutomatico = operacao.MovimentoAutomatico,
                    TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras
                };

                // The Controle above scales the wheel maximum by the two saved percentages and
                // truncates: with RPM_Max_Roda 150, 45% gives RPM_Max 67 and 20% gives RPM_Min 30.
                // The angle range is symmetric around the saved maximum, and the detection
                // percentage becomes a fraction (30 becomes 0.3). TiposControle is copied from the
                // defaults just set for the mode, so command delays come from the mode, not the
                // file.
                Variaveis.OperacaoEmAndamento.Descricao = operacao.Descricao;
                Variaveis.OperacaoEmAndamento.OprPath = caminhoArquivo;
                Variaveis.OperacaoEmAndamento.QuantidadeCamerasSolo = operacao.QtdCamerasSolo;
                // Null lists in the file become empty lists rather than null.
                Variaveis.OperacaoEmAndamento.ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>(operacao.ModulosMandatorios ?? new List<OperacaoModulosMandatoriosModel>());
                Variaveis.OperacaoEmAndamento.ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>(operacao.ParametrosMandatorios ?? new List<OperacaoParametrosMandatoriosModel>());
                Variaveis.OperacaoEmAndamento.CapacidadeReservatorio = operacao.AtuCapacidadeReservatorio;
                // This is assigned after the reads above, so the TiposControle copy was taken from
                // the mode's default Controle.
                Variaveis.OperacaoEmAndamento.Controle = Controle;

                // DispSen is null when no sensing device was connected. A new service is created
                // so the ultrasonic configuration from the file is still kept.
                if (Variaveis.OperacaoEmAndamento.DispSen == null)
                {
                    Variaveis.OperacaoEmAndamento.DispSen = new DispositivosService<SensoriamentoModel>();
                }
                Variaveis.OperacaoEmAndamento.DispSen.Dados.ConfiguracaoSensorUltrassom = operacao.ConfiguracaoUltrassom;

                // Carregar parametros de mapeamento
                var RuasPercorrer = new List<string>();
                // Map work runs only when the plan carries map data. Otherwise the returned street
                // list stays empty and the default map of the new instance stays in place.
                if (operacao.Mapa.mapaService.DadosMapa != null)
                {
                    RuasPercorrer = operacao.Mapa.RuasPercorrer.ToList();

                    // Salvar mapa para pasta da operação (interativo)
                    var jsonInterativo = Newtonsoft.Json.JsonConvert.SerializeObject(operacao.Mapa.mapaService.DadosMapa, Newtonsoft.Json.Formatting.None);
                    // The map data is written to caminhoMapaCarregado and then loaded back through
                    // btnCarregar_Click with that path, so it goes through the map's usual load
                    // routine.
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(caminhoMapaCarregado));
                    System.IO.File.WriteAllText(caminhoMapaCarregado, jsonInterativo, System.Text.Encoding.UTF8);

                    Variaveis.OperacaoEmAndamento.Mapa = operacao.Mapa;
                    Variaveis.OperacaoEmAndamento.Mapa.pnlMapa = pnlMapa;
                    Variaveis.OperacaoEmAndamento.Mapa.lblMapa = lblMapa;
                    Variaveis.OperacaoEmAndamento.Mapa.btnCarregar_Click(new object(), new EventArgs(), caminhoMapaCarregado, false);
                }

                // Marks the operation as not configured in Redis after a plan is loaded.
                RedisService.AtualizarCampos($"ctx:dados_operacao", ("configurado", false));

                return (true, RuasPercorrer);
            }

            return (false, new List<string>());
        }

        /// <summary>
        /// Replaces the global operation with a new one set to the defaults of the given mode:
        /// device services, form, control limits, command delays, and mandatory modules and
        /// parameters. It then sets the LEDs, sets the angle and speed set-points, and clears
        /// configurado in Redis. Any mode outside the four cases keeps the blank Controle and empty
        /// lists from the field initializers.
        /// </summary>
        public static void CarregarParametrosOperacaoPadrao(Enums.ModoOperacao Modo)
        {
            // FirstOrDefault yields null for a missing device, and casting null succeeds, so an
            // absent device simply leaves the matching property null.
            var DispSen = (DispositivosService<SensoriamentoModel>)Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Enums.T_Code.Sen);
            var DispAtu = (DispositivosService<AtuadorModel>)Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Enums.T_Code.Atu);
            var DispMvd = (DispositivosService<MovimentacaoUnificadaModel>)Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Enums.T_Code.Mvd);

            // Stopping the timer here keeps logging off until IniciarOperacao starts it again. The
            // constructor below may also replace the timer entirely.
            OperacaoModel.tmrLogs?.Stop();
            Variaveis.OperacaoEmAndamento = new OperacaoModel(Modo)
            {
                Iniciado = false,
                DataInicio = DateTime.MinValue,
                DataFim = DateTime.MinValue,
                DispAtu = DispAtu,
                DispSen = DispSen,
                DispMvd = DispMvd,
                Sensoriamento = new OperacaoSensoriamentoLogModel(),
                QuantidadeCamerasSolo = 1
            };

            switch (Modo)
            {
                // Manual: nothing is automatic and command delays are short (10 ms). No module is
                // mandatory, and the joystick and LoRa are listed as optional parameters.
                case Enums.ModoOperacao.Manual:
                    Variaveis.OperacaoEmAndamento.frmOperacao = new frmOperacaoManual();
                    Variaveis.OperacaoEmAndamento.ControleAnterior = new OperacaoControleModel(); // Controle
                    Variaveis.OperacaoEmAndamento.Controle = new OperacaoControleModel() // Controle de movimento
                    {
                        MovimentoAutomatico = false,
                        PulverizadorAutomatico = false,
                        RPM_Max = 100,
                        RPM_Min = 15,
                        Angulo_Max = 25,
                        Angulo_Min = -25,
                        VelocidadeMP = 40,
                        TiposControle = new List<OperacaoControleTipoModel>() {
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Mov, DelayEnvioComando = 10, Comandos = new List<string>(), UltimoComando = DateTime.Now }, // Coletas Movimento
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Dir, DelayEnvioComando = 10, Comandos = new List<string>(), UltimoComando = DateTime.Now }, // Coletas Direção
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Atu, DelayEnvioComando = 10, Comandos = new List<string>(), UltimoComando = DateTime.Now }}, // Coletas Atuação
                        SonarAtivado = false,
                        TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras,
                        TipoControleDirecional = Enums.TiposControladorDirecional.Manual
                    };
                    Variaveis.OperacaoEmAndamento.ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>()
                        {
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Mov, Mandatorio = false, Utilizar = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Dir, Mandatorio = false, Utilizar = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Atu, Mandatorio = false, Utilizar = true }
                        };
                    Variaveis.OperacaoEmAndamento.ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>()
                        {
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.Joystick, Mandatorio = false, Utilizar = true },
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.LoRa, Mandatorio = false, Utilizar = true },
                        };
                    break;
                // MapaGPS: movement and spraying are automatic, with MPC steering. Commands go out
                // more slowly: 500 ms for movement, 200 ms for steering and nozzles. All five
                // modules and the ground camera, map and LoRa parameters are mandatory; sonar is
                // optional.
                case Enums.ModoOperacao.MapaGPS:
                    Variaveis.OperacaoEmAndamento.frmOperacao = new frmOperacaoMapaGPS();
                    Variaveis.OperacaoEmAndamento.ControleAnterior = new OperacaoControleModel(); // Controle
                    Variaveis.OperacaoEmAndamento.Controle = new OperacaoControleModel() // Controle de movimento
                    {
                        MovimentoAutomatico = true,
                        PulverizadorAutomatico = true,
                        RPM_Max = 50,
                        RPM_Min = 20,
                        Angulo_Max = 30,
                        Angulo_Min = -30,
                        VelocidadeMP = 50,
                        TiposControle = new List<OperacaoControleTipoModel>() {
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Mov, DelayEnvioComando = 500, Comandos = new List<string>(), UltimoComando = DateTime.Now }, // Coletas Movimento
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Dir, DelayEnvioComando = 200, Comandos = new List<string>(), UltimoComando = DateTime.Now }, // Coletas Direção
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Atu, DelayEnvioComando = 200, Comandos = new List<string>(), UltimoComando = DateTime.Now }}, // Coletas Atuação
                        SonarAtivado = true,
                        TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras,
                        TipoControleDirecional = Enums.TiposControladorDirecional.MPC
                    };
                    Variaveis.OperacaoEmAndamento.ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>()
                        {
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Mov, Mandatorio = true, Utilizar = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Dir, Mandatorio = true, Utilizar = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Sen, Mandatorio = true, Utilizar = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Atu, Mandatorio = true, Utilizar = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Gps, Mandatorio = true, Utilizar = true }
                        };
                    Variaveis.OperacaoEmAndamento.ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>()
                        {
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.CameraSolo, Mandatorio = true, Utilizar = true },
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.Sonar, Mandatorio = false, Utilizar = true },
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.Mapa, Mandatorio = true, Utilizar = true },
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.LoRa, Mandatorio = true, Utilizar = true },
                        };
                    break;
                // TreinamentoIA sets no form, so AbrirForm falls back to a plain Form for this
                // mode. Its mandatory entries do not set Utilizar, so they keep that property's
                // default.
                case Enums.ModoOperacao.TreinamentoIA:
                    Variaveis.OperacaoEmAndamento.ControleAnterior = new OperacaoControleModel(); // Controle
                    Variaveis.OperacaoEmAndamento.Controle = new OperacaoControleModel() // Controle de movimento
                    {
                        MovimentoAutomatico = true,
                        PulverizadorAutomatico = false,
                        RPM_Max = 100,
                        RPM_Min = 20,
                        Angulo_Max = 30,
                        Angulo_Min = -30,
                        VelocidadeMP = 50,
                        TiposControle = new List<OperacaoControleTipoModel>() {
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Mov, DelayEnvioComando = 500, Comandos = new List<string>(), UltimoComando = DateTime.Now }, // Coletas Movimento
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Dir, DelayEnvioComando = 1000, Comandos = new List<string>(), UltimoComando = DateTime.Now }, // Coletas Direção
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Atu, DelayEnvioComando = 500, Comandos = new List<string>(), UltimoComando = DateTime.Now }}, // Coletas Atuação
                        SonarAtivado = false,
                        TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras,
                        TipoControleDirecional = Enums.TiposControladorDirecional.IA
                    };
                    Variaveis.OperacaoEmAndamento.ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>()
                        {
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Mov, Mandatorio = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Dir, Mandatorio = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Atu, Mandatorio = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Gps, Mandatorio = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Sen, Mandatorio = false },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Wit, Mandatorio = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Pzm, Mandatorio = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Lra, Mandatorio = true }
                        };
                    Variaveis.OperacaoEmAndamento.ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>()
                        {
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.CameraSolo, Mandatorio = true },
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.Sonar, Mandatorio = true },
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.Mapa, Mandatorio = true }
                        };
                    break;
                // MapeamentoVisual defines control types for movement and steering only.
                // AtualizarDadosControle therefore finds no Atu entry and sends no nozzle commands
                // in this mode.
                case Enums.ModoOperacao.MapeamentoVisual:
                    Variaveis.OperacaoEmAndamento.ControleAnterior = new OperacaoControleModel();
                    Variaveis.OperacaoEmAndamento.Controle = new OperacaoControleModel()
                    {
                        MovimentoAutomatico = true,
                        PulverizadorAutomatico = false,
                        RPM_Max = 40,
                        RPM_Min = 20,
                        Angulo_Max = 30,
                        Angulo_Min = -30,
                        VelocidadeMP = 50,
                        TiposControle = new List<OperacaoControleTipoModel>() {
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Mov, DelayEnvioComando = 500, Comandos = new List<string>(), UltimoComando = DateTime.Now },
                            new OperacaoControleTipoModel(){ Tipo = Enums.T_Code.Dir, DelayEnvioComando = 200, Comandos = new List<string>(), UltimoComando = DateTime.Now }},
                        SonarAtivado = true,
                        TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras,
                        TipoControleDirecional = Enums.TiposControladorDirecional.PID
                    };
                    Variaveis.OperacaoEmAndamento.ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>()
                        {
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Mov, Mandatorio = true, Utilizar = true },
                            new OperacaoModulosMandatoriosModel(){ Dispositivo = Enums.T_Code.Dir, Mandatorio = true, Utilizar = true }
                        };
                    Variaveis.OperacaoEmAndamento.ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>()
                        {
                            new OperacaoParametrosMandatoriosModel(){ Parametro = Enums.ParametrosOperacao.Sonar, Mandatorio = true, Utilizar = true },
                        };
                    break;
            }

            // The ultrasonic configuration falls back to the NaoUtilizado default only when none
            // is set, so a configuration set earlier is kept.
            if (Variaveis.OperacaoEmAndamento.DispSen != null)
            {
                if (Variaveis.OperacaoEmAndamento.DispSen.Dados.ConfiguracaoSensorUltrassom == null)
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.ConfiguracaoSensorUltrassom = UltrasonicA05Helper.CarregarConfiguracaoPadrao(Models.ConfiguracaoSensorUltrassonico.NaoUtilizado);

                // LEDs are driven only when the sensing device reports a connection. Every LED
                // first gets the NaoIniciado behaviour. Then the mode LED (LEDMN for Manual, LEDAT
                // for the other modes) is lit and LEDOP gets the default behaviour, and finally
                // each LED is sent. First throws if either of those IDs is absent.
                if (Variaveis.OperacaoEmAndamento.DispSen.Dados.Conectado)
                {
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros.ForEach(x => x.Comportamento = VariaveisEquipamento.ComportamentoPorStatus(Enums.StatusOperacao.NaoIniciado));
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros.First(x => x.ID == (Modo == Enums.ModoOperacao.Manual ? "LEDMN" : "LEDAT")).Comportamento.statusLED = Enums.StatusLED.Aceso;
                    Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros.First(x => x.ID == "LEDOP").Comportamento = VariaveisEquipamento.ComportamentoPorStatus();
                    foreach (var Led in Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros)
                        GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sLED, Led.ID, Led.Comportamento);
                }
            }

            // The angle is set to the mode's maximum (25 for Manual, 30 for the other three modes)
            // and the speed to the minimum percentage. IniciarOperacao later sets both to zero.
            Variaveis.OperacaoEmAndamento.Controle.Angulo = Variaveis.OperacaoEmAndamento.Controle.Angulo_Max;
            Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP = Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeMin;

            RedisService.AtualizarCampos($"ctx:dados_operacao", ("configurado", false));
        }
        #endregion

        #region Operação
        /// <summary>
        /// Starts a real, logged run. It sets the flags, creates a run folder named from the start
        /// time, copies the plan into it, resets device readings and worker analyses, zeroes the
        /// set-points, clears nozzle commands and then awaits calibration. It sets fields on this,
        /// while the timers and FinalizarOperacao use the global, so it is meant to be called on
        /// Variaveis.OperacaoEmAndamento.
        /// </summary>
        public async Task IniciarOperacao()
        {
            OperacaoModel.tmrLogs?.Start();

            this.Iniciado = true;
            this.Simulando = false;
            this.Treinando = false;
            this.DataInicio = DateTime.Now;
            this.DataFim = DateTime.MinValue;
            this.idxLog = 0;
            // The ID joins day, month, year, hour, minute and second with underscores. It names
            // the run folder, and because it is non-empty it lets SalvarLogs write. Two runs
            // started within the same second get the same folder, and the copy below does not
            // overwrite an existing operacao.opr.
            this.ID = this.DataInicio.ToString("dd_MM_yyyy_HH_mm_ss");
            System.IO.Directory.CreateDirectory(Variaveis.CaminhoOperacoes + this.ID + "/");
            // The plan (.opr) is copied into the run folder, where the results screen reads it.
            if (!string.IsNullOrEmpty(this.OprPath)) File.Copy(this.OprPath, Variaveis.CaminhoOperacoes + this.ID + "/operacao.opr");

            // Readings are reset only for devices that are present; each null-conditional skips a
            // missing service or missing data.
            DispMvd?.Dados?.ReiniciarLeituras(DispMvd?.Dados);
            DispAtu?.Dados?.ReiniciarLeituras(DispAtu?.Dados);
            DispSen?.Dados?.ReiniciarLeituras(DispSen?.Dados);
            RedisService.AtualizarCampos($"ctx:dados_operacao", ("configurado", false));
            WeedWorkerService.ReiniciarLeituraAnalise();
            VisualWorkerService.ReiniciarLeituraAnalise();

            this.Controle.Angulo = 0;
            this.Controle.PercentualVelocidadeSP = 0;
            this.Controle.TiposControle.ForEach(x => x.UltimaDirecao = LanveVio.Models.Enums.Direcao.Parado);
            this.Controle.TipoMovimento = Enums.TipoMovimentoDirecional.RodasDianteiras;
            this.GPSTrajetoria = new List<GPSModel>();
            // Every nozzle command is cleared and the previous-state list is cloned from it. Both
            // lists then match in count and value, so EnviarProtocoloComando sees no change until
            // a command flips.
            this.Controle.BicosAtuados.ForEach(x => x.ComandoAtuar = false);
            this.ControleAnterior.BicosAtuados = Controle.BicosAtuados.Select(x => x.Clone()).ToList();

            // This is awaited, so the run already counts as started (Iniciado true, logs running)
            // during calibration, which can last up to two minutes.
            await RealizarCalibragemInicialAsync();

            // In Manual, angle and speed are set to 25 three seconds after calibration. The method
            // awaits this, so it returns only after that delay.
            if (this.Modo == Enums.ModoOperacao.Manual)
            {
                await Task.Run(async () =>
                {
                    await Task.Delay(3000);
                    this.Controle.Angulo = 25;
                    this.Controle.PercentualVelocidadeSP = 25;
                });
            }
        }

        /// <summary>
        /// Ends the run on the global operation, and Finalizando blocks a second call while one is
        /// running. The two-second wait comes before Iniciado is cleared, so tmrLogs can still
        /// write during it. After that, DataFim freezes the elapsed time, the timer stops and one
        /// last log round is written. Fim is false, so the JSON arrays stay unclosed and
        /// DeserializarDadosOperacao closes them when reading.
        /// </summary>
        public async Task FinalizarOperacao()
        {
            if (Variaveis.OperacaoEmAndamento.Finalizando) return;
            Variaveis.OperacaoEmAndamento.Finalizando = true;
            Variaveis.OperacaoEmAndamento.Trajetoria?.LoopAtualizaDados();
            await Task.Delay(2000);
            Variaveis.OperacaoEmAndamento.Iniciado = false;
            Variaveis.OperacaoEmAndamento.DataFim = DateTime.Now;
            OperacaoModel.tmrLogs?.Stop();
            SalvarLogs(false);
            Variaveis.OperacaoEmAndamento.Finalizando = false;
        }

        /// <summary>
        /// Runs the calibrations of the actuator and movement devices in parallel and waits for all
        /// of them or 120000 ms (two minutes), whichever comes first. The Calibrando flag is
        /// written to Redis at the start and at the end, also when there is nothing to calibrate.
        /// </summary>
        public async Task RealizarCalibragemInicialAsync()
        {
            Console.WriteLine("Calibragem inicial inciada...");
            Variaveis.OperacaoEmAndamento.Calibrando = true;
            RedisService.AtualizarCampos($"ctx:dados_operacao", ("calibrando", Variaveis.OperacaoEmAndamento.Calibrando));

            // Executar todas as calibragens em paralelo
            var DispAtu = Variaveis.OperacaoEmAndamento.DispAtu;
            var DispMvd = Variaveis.OperacaoEmAndamento.DispMvd;
            var tasks = new List<Task>();
            // RealizarCalibragemAsync returns a collection of tasks, so each device may add
            // several.
            if (DispAtu?.Dados != null) tasks.AddRange(DispAtu.Dados.RealizarCalibragemAsync());
            if (DispMvd?.Dados != null) tasks.AddRange(DispMvd.Dados.RealizarCalibragemAsync());

            if (!tasks.Any())
            {
                Console.WriteLine("Nenhuma calibragem foi iniciada.");
                Variaveis.OperacaoEmAndamento.Calibrando = false;
                RedisService.AtualizarCampos($"ctx:dados_operacao", ("calibrando", Variaveis.OperacaoEmAndamento.Calibrando));
                return;
            }

            try
            {
                // Executar todas em paralelo com timeout global
                Task allTasks = Task.WhenAll(tasks);
                // On timeout nothing cancels the calibration tasks, so they keep running after
                // this method returns.
                var completed = await Task.WhenAny(allTasks, Task.Delay(120000));

                if (completed == allTasks)
                {
                    Console.WriteLine($"Calibragem finalizada com sucesso!");
                }
                else
                {
                    Console.WriteLine("Timeout na calibragem. Continuando mesmo assim.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro durante calibragem: " + ex.Message);
            }

            Variaveis.OperacaoEmAndamento.Calibrando = false;
            RedisService.AtualizarCampos($"ctx:dados_operacao", ("calibrando", Variaveis.OperacaoEmAndamento.Calibrando));
        }

        /// <summary>
        /// Starts a run that is not logged, because the empty ID makes SalvarLogs skip writing.
        /// Nozzle state is cloned from the actuator's nozzles when they are available; otherwise
        /// the current list is kept. The previous-state list is then cloned from it. The method
        /// contains no await, so it completes synchronously.
        /// </summary>
        public async Task IniciarSimulacao()
        {
            this.Iniciado = true;
            this.Simulando = true;
            this.Treinando = false;
            this.DataInicio = DateTime.Now;
            this.DataFim = DateTime.MinValue;
            this.ID = "";

            DispMvd?.Dados?.ReiniciarLeituras(DispMvd.Dados);
            DispAtu?.Dados?.ReiniciarLeituras(DispAtu.Dados);
            DispSen?.Dados?.ReiniciarLeituras(DispSen.Dados);
            RedisService.AtualizarCampos($"ctx:dados_operacao", ("configurado", false));
            WeedWorkerService.ReiniciarLeituraAnalise();
            VisualWorkerService.ReiniciarLeituraAnalise();
            this.Controle.Angulo = 0;
            this.Controle.PercentualVelocidadeSP = 0;
            this.GPSTrajetoria = new List<GPSModel>();
            this.Controle.BicosAtuados = DispAtu?.Dados?.BicosPulverizadores.Select(x => x.Clone()).ToList() ?? this.Controle.BicosAtuados;
            this.ControleAnterior.BicosAtuados = this.Controle.BicosAtuados.Select(x => x.Clone()).ToList();
        }

        /// <summary>
        /// Returns to parametrization. The Redis status and iniciado are reset, and the map,
        /// trajectory and GPS path are replaced with empty ones. An empty JSON array is then added
        /// as a message on the MQTT topic used for street selection.
        /// </summary>
        public void ReiniciarSimulacao()
        {
            RedisService.AtualizarCampos($"ctx:dados_operacao", ("status", Enums.StatusOperacao.Parametrizando), ("iniciado", false));
            Variaveis.OperacaoEmAndamento.Iniciado = false;
            Variaveis.OperacaoEmAndamento.Simulando = false;
            Variaveis.OperacaoEmAndamento.Mapa = new MapasModel();
            Variaveis.OperacaoEmAndamento.Trajetoria = new TrajetoriaMapaOperacaoModel(new List<List<GPSModel>>());
            Variaveis.OperacaoEmAndamento.GPSTrajetoria = new List<GPSModel>();

            var topInteracaoRuasMapa = Variaveis.MqttService.Topicos.FirstOrDefault(x => x.Topico == MapasVariaveisModel.TopicoSelecaoRuasMapa);
            topInteracaoRuasMapa.Mensagens.Add(new MqttTopicosMensagensModel() { Mensagem = "[]", Momento = DateTime.Now });
        }

        /// <summary>
        /// Starts a training run with an empty ID, so nothing is logged. Unlike IniciarSimulacao it
        /// does not touch Redis, worker analyses or nozzle lists, and it leaves Simulando as it
        /// was.
        /// </summary>
        public void IniciarTreinamento()
        {
            this.Iniciado = true;
            this.Treinando = true;
            this.DataInicio = DateTime.Now;
            this.DataFim = DateTime.MinValue;
            this.ID = "";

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
            this.Controle.Angulo = 0;
            this.Controle.PercentualVelocidadeSP = 0;
            this.GPSTrajetoria = new List<GPSModel>();
        }

        /// <summary>
        /// Builds a log file path from the data.lgop index path and closes the JSON array that
        /// SalvarLog leaves open. For example, caminho "X/data.lgop" with arquivo "Mov" reads
        /// "X/Mov.json", and the text "[a,b" becomes "[a,b]". A missing file gives "[]", and text
        /// already ending in "]" is returned unchanged.
        /// </summary>
        public static string DeserializarDadosOperacao(string caminho, string arquivo)
        {
            var caminhoArquivo = caminho.Replace("data.lgop", arquivo) + ".json";
            var Texto = File.Exists(caminhoArquivo) ? File.ReadAllText(caminhoArquivo) : "[";
            if (Texto != "" && !Texto.EndsWith("]")) Texto += "]";
            return Texto;
        }

        /// <summary>
        /// Sends automatic commands without forcing: movement and steering when movement is
        /// automatic, and nozzles when spraying is automatic.
        /// </summary>
        public void AtualizaInformacoesControleOperacao()
        {
            if (Variaveis.OperacaoEmAndamento.Controle.MovimentoAutomatico)
            {
                Variaveis.OperacaoEmAndamento.AtualizarDadosControle(false, new List<Enums.T_Code>() { Enums.T_Code.Mov, Enums.T_Code.Dir });
            }
            if (Variaveis.OperacaoEmAndamento.Controle.PulverizadorAutomatico)
            {
                Variaveis.OperacaoEmAndamento.AtualizarDadosControle(false, new List<Enums.T_Code>() { Enums.T_Code.Atu });
            }
        }

        /// <summary>
        /// Sends commands for the requested device types, throttled per type by DelayEnvioComando.
        /// Unless forced, it skips types whose automatic mode is off. Example in MapaGPS: Mov has a
        /// 500 ms delay, so a call 400 ms after the last Mov send does nothing, while one 600 ms
        /// after sends and updates UltimoComando. Forced calls ignore both the mode flags and the
        /// delay. The returned records are appended to the type's Comandos list, which here is only
        /// ever appended to.
        /// </summary>
        public void AtualizarDadosControle(bool ForcarEnvio, List<Enums.T_Code> Dispositivos)
        {
            // One timestamp is used for every type in the call, so types sent together get the
            // same UltimoComando.
            var Agora = DateTime.Now;

            var Controle = Variaveis.OperacaoEmAndamento.Controle;
            foreach (var TipoControle in Controle.TiposControle.Where(x => Dispositivos.Contains(x.Tipo)))
            {
                if (!ForcarEnvio)
                {
                    if (!Controle.PulverizadorAutomatico && TipoControle.Tipo == Enums.T_Code.Atu) continue;
                    if (!Controle.MovimentoAutomatico && (TipoControle.Tipo == Enums.T_Code.Mov || TipoControle.Tipo == Enums.T_Code.Dir)) continue;
                }

                if (ForcarEnvio || (Agora - TipoControle.UltimoComando).TotalMilliseconds > TipoControle.DelayEnvioComando)
                {
                    var comandos = EnviarProtocoloComando(TipoControle.Tipo, ForcarEnvio);
                    TipoControle.UltimoComando = Agora;
                    TipoControle.Comandos.AddRange(comandos);
                }
            }
        }

        /// <summary>
        /// Turns the current Controle into device commands for one type and returns a text record
        /// of it. When no run is started it sends nothing and returns an empty list. Motor commands
        /// go out only when the value differs from ControleAnterior or when forced, but a record is
        /// returned on every started call.
        /// </summary>
        public List<string> EnviarProtocoloComando(Enums.T_Code Tipo, bool ForcarEnvio)
        {
            if (!Variaveis.OperacaoEmAndamento.Iniciado) return new List<string>();

            var ListaComandos = new List<string>();
            var Controle = Variaveis.OperacaoEmAndamento.Controle;
            var ControleAnterior = Variaveis.OperacaoEmAndamento.ControleAnterior;
            switch (Tipo)
            {
                // Direction comes from the sign of RPM_SP. For a negative set-point the sign of
                // PercentualVelocidadeSP is flipped and the direction is marked Tras.
                // Controle.Direcao is shared with the Dir case, which overwrites it with the
                // steering side, so this case recomputes it each time.
                case Enums.T_Code.Mov:
                    // Calcular Sentido Mov
                    if (Controle.RPM_SP == 0) Controle.Direcao = Enums.Direcao.Parado;
                    else if (Controle.RPM_SP < 0)
                    {
                        Controle.PercentualVelocidadeSP *= -1;
                        Controle.Direcao = Enums.Direcao.Tras;
                    }
                    else if (Controle.RPM_SP > 0) Controle.Direcao = Enums.Direcao.Frente;

                    // Calcular comando RPM
                    if (ForcarEnvio || Controle.RPM_SP != ControleAnterior.RPM_SP)
                    {
                        // Each movement module gets the direction command, and the chosen
                        // direction is also stored as UltimaDirecao of the Mov control type.
                        Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.ForEach(Mod => Mod.MovMotor.EnviarComandoControle(Controle.Direcao));
                        Controle.TiposControle.FirstOrDefault(x => x.Tipo == Tipo).UltimaDirecao = Controle.Direcao;
                    }

                    // Only speed and direction are stored as previous values here. The record has
                    // the form type;direction;RPM_SP;angle, for example "Mov;Frente;40;0".
                    ControleAnterior.PercentualVelocidadeSP = Controle.PercentualVelocidadeSP;
                    ControleAnterior.Direcao = Controle.Direcao;
                    ListaComandos = new List<string>() { Tipo.ToString() + ";" + Controle.Direcao.ToString() + ";" + Controle.RPM_SP.ToString() + ";" + Controle.Angulo.ToString() };
                    break;
                // The steering side comes from the angle sign: 12 gives Direita, -5 gives Esquerda
                // and 0 gives Parado. It is sent to every module's steering motor when the angle
                // changed or when the call is forced.
                case Enums.T_Code.Dir:
                    // Calcular comando ANG
                    if (Controle.Angulo > 0) Controle.Direcao = Enums.Direcao.Direita;
                    else if (Controle.Angulo < 0) Controle.Direcao = Enums.Direcao.Esquerda;
                    else Controle.Direcao = Enums.Direcao.Parado;

                    if (ForcarEnvio || Controle.Angulo != ControleAnterior.Angulo)
                    {
                        Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.ForEach(Mod => Mod.DirMotor.EnviarComandoControle(Controle.Direcao));
                        Controle.TiposControle.FirstOrDefault(x => x.Tipo == Tipo).UltimaDirecao = Controle.Direcao;
                    }

                    ControleAnterior.Angulo = Controle.Angulo;
                    ControleAnterior.Direcao = Controle.Direcao;
                    ListaComandos = new List<string>() { Tipo.ToString() + ";" + Controle.Direcao.ToString() + ";" + Controle.RPM_SP.ToString() + ";" + Controle.Angulo.ToString() };
                    break;
                // Compares each nozzle with the nozzle at the same index in ControleAnterior and
                // sends only the flipped ones, or all of them when forced, then records the sent
                // state. The record lists each nozzle as 1 or 0, so three nozzles with the middle
                // one off give "Atu;1;0;1".
                case Enums.T_Code.Atu:
                    // Calcular acionamento dos bicos
                    for (int i = 0; i < Controle.BicosAtuados.Count; i++)
                    {
                        if (ForcarEnvio || Controle.BicosAtuados[i].ComandoAtuar != ControleAnterior.BicosAtuados[i].ComandoAtuar)
                        {
                            GeneralJoystick.EnviarComandoAtuador(Enums.S_Code.sBIC, Controle.BicosAtuados[i].ComandoAtuar, Controle.BicosAtuados[i].ID, false);
                            ControleAnterior.BicosAtuados[i].ComandoAtuar = Controle.BicosAtuados[i].ComandoAtuar;
                        }
                    }

                    ListaComandos = new List<string>() { Tipo.ToString() + ";" + string.Join(";", Controle.BicosAtuados.Select(x => x.ComandoAtuar ? "1" : "0")) };
                    break;
            }

            return ListaComandos;
        }


        #endregion

        #region Leituras e controle
        /// <summary>
        /// Runs every 500 ms from the static timer and does nothing when Variaveis.IsAgroMonitor is
        /// set. Otherwise it refreshes the sensing data, and before a run starts it also refreshes
        /// the selected streets on the map.
        /// </summary>
        private async Task tmrLeituras_Tick()
        {
            if (Variaveis.IsAgroMonitor) return;

            Variaveis.OperacaoEmAndamento.Sensoriamento.AtualizarDados();

            if (!Variaveis.OperacaoEmAndamento.Iniciado)
                Variaveis.OperacaoEmAndamento.Mapa.AtualizarRuasSelecionadas();
        }

        /// <summary>
        /// Applies a command from the base. The emergency flag is always taken from the message,
        /// and nothing is sent while it is set. Otherwise the base's speed, angle, VelocidadeMP and
        /// movement type are put into Controle just for the EnviaComandoMotor call and restored
        /// afterwards, so the local set-points stay unchanged.
        /// </summary>
        public void ExecutaComandoDaBase(OperacaoControleBaseModel controleBase)
        {
            Emergencia = controleBase.Emergencia;
            if (!Emergencia)
            {
                var _Controle = Variaveis.OperacaoEmAndamento.Controle;
                var CacheAnteriorPerSpeed = _Controle.PercentualVelocidadeSP;
                var CacheAnteriorAngle = _Controle.Angulo;
                var CacheAnteriorVelMP = _Controle.VelocidadeMP;
                var CacheAnteriorTipoMov = _Controle.TipoMovimento;
                _Controle.PercentualVelocidadeSP = controleBase.PercentualVelocidadeSP;
                _Controle.Angulo = controleBase.AnguloMP;
                _Controle.VelocidadeMP = controleBase.VelocidadeMP;
                _Controle.TipoMovimento = controleBase.TipoMovimento;

                GeneralJoystick.EnviaComandoMotor(controleBase.Tecla, controleBase.Dispositivo, true);

                _Controle.PercentualVelocidadeSP = CacheAnteriorPerSpeed;
                _Controle.Angulo = CacheAnteriorAngle;
                _Controle.VelocidadeMP = CacheAnteriorVelMP;
                _Controle.TipoMovimento = CacheAnteriorTipoMov;
            }
        }
        #endregion

        #region Arquivos e Logs
        /// <summary>
        /// Fires every 1000 ms and writes one log round, but only while a run is started.
        /// </summary>
        private async Task tmrLogs_Tick()
        {
            if (Variaveis.OperacaoEmAndamento.Iniciado)
            {
                SalvarLogs(false);
            }
        }

        /// <summary>
        /// Writes one round of logs into the run folder: an operation snapshot, a Mov and a Dir
        /// entry per movement module, an actuator entry, a sensing entry, camera frames and data,
        /// and the data.lgop index. Nothing is written when ID is empty, as in simulation and
        /// training. Any exception is caught and printed; files written earlier in that round stay,
        /// and idxLog is not advanced.
        /// </summary>
        public void SalvarLogs(bool Fim)
        {
            try
            {
                if (!string.IsNullOrEmpty(Variaveis.OperacaoEmAndamento.ID))
                {
                    var Agora = DateTime.Now;

                    // The snapshot is a clone stamped with Agora, the one timestamp shared by
                    // every entry of this round.
                    var sensoriamentoClone = Variaveis.OperacaoEmAndamento.Sensoriamento.Clone(false);
                    sensoriamentoClone.Momento = Agora;
                    this.SalvarLog("operacao", sensoriamentoClone, Fim);

                    // Entries for all modules go into the same Mov.json and Dir.json files, told
                    // apart by Modulo_ID.
                    Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.ForEach((Modulo) =>
                    {
                        var movLog = new MovSensoriamentoLogModel()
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
                        this.SalvarLog(Enums.T_Code.Mov.ToString(), movLog, false);

                        // Velocidade is logged as a percentage of Velocidade_Max, so a ratio of
                        // 0.25 is stored as 25.
                        var dirLog = new DirSensoriamentoLogModel()
                        {
                            Momento = Agora,
                            Modulo_ID = Modulo.Modulo_ID,
                            Inicializado = Modulo.DirMotor.Inicializado,
                            Angulo = Modulo.DirMotor.Angulo,
                            Angulo_SP = Modulo.DirMotor.Angulo_SP,
                            Controlar = Modulo.DirMotor.Comandar,
                            Sentido_SP = Modulo.DirMotor.Sentido_SP,
                            Sentido = Modulo.DirMotor.Sentido,
                            SentidoReal = Modulo.DirMotor.SentidoReal,
                            Velocidade = (Modulo.DirMotor.Velocidade / Modulo.DirMotor.Velocidade_Max) * 100,
                            UltimoComandoRespondido = Modulo.DirMotor.Leitura?.UltimoComandoRecebido ?? DateTime.MinValue
                        };

                        this.SalvarLog(Enums.T_Code.Dir.ToString(), dirLog, false);
                    });

                    // PotenciaBomba reads the Potencia value of the first pump and falls back to 0
                    // when there is no pump or no reading; BombaLigada falls back to false.
                    // StatusBico is true only when the boxed reading equals Enums.Estado.Ligado,
                    // and a missing reading gives false.
                    var atuLog = new AtuSensoriamentoLogModel()
                    {
                        Momento = Agora,
                        Inicializado = Variaveis.OperacaoEmAndamento.DispAtu.Dados.ConexaoAtiva,
                        QualidadeWifi = Variaveis.OperacaoEmAndamento.DispAtu.Dados.DadosLeitura.QualidadeWifi,
                        LatenciaLoop = Variaveis.OperacaoEmAndamento.DispAtu.Dados.DadosLeitura.LatenciaLoop,
                        MassaReservatorio = Variaveis.OperacaoEmAndamento.DispAtu.Dados.MassaReservatorio,
                        PercentualReservatorio = Variaveis.OperacaoEmAndamento.DispAtu.Dados.PercentualReservatorio,
                        VolumeReservatorio = Variaveis.OperacaoEmAndamento.DispAtu.Dados.VolumeReservatorio,
                        PressaoLinha_SP = Variaveis.OperacaoEmAndamento.Controle.PressaoLinha,
                        PressaoLinha = Variaveis.OperacaoEmAndamento.DispAtu.Dados.PressaoLinha,
                        PotenciaBomba = Convert.ToDouble(Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault()?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?.atual?.valor ?? 0),
                        BombaLigada = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault()?.ComandoAtuar ?? false,
                        VazaoFluxoMLpSInstantanea = Variaveis.OperacaoEmAndamento.DispAtu.Dados.VazaoFluxoMLpSInstantanea,
                        VazaoFluxoMLpSMedia = Variaveis.OperacaoEmAndamento.DispAtu.Dados.VazaoFluxoMLpSMedia,
                        VolumeVazaoML = Variaveis.OperacaoEmAndamento.DispAtu.Dados.VolumeVazaoML,
                        QuantidadeBicos = Variaveis.OperacaoEmAndamento.DispAtu.Dados.QuantidadeBicos,
                        TempoPulverizadorAtuado = Variaveis.OperacaoEmAndamento.DispAtu.Dados.TempoAtuado,
                        Bicos = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.Select(Bico => new AtuBicoSensoriamentoLogModel()
                        {
                            ID = Bico.ID,
                            Inicializado = Bico.Inicializado,
                            Comandar = Bico.Comandar,
                            Atuado = Bico.ComandoAtuar,
                            MediaNivelFluxo = Bico.MediaNivelFluxo,
                            Posicao = Bico.Posicao,
                            StatusBico = Equals(Bico.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura)?.atual?.valor, Enums.Estado.Ligado),
                            Atuacoes = Bico.Atuacoes,
                            TempoAtuado = Bico.TempoAtuado
                        }).ToList(),
                        UltimoComandoRespondido = Variaveis.OperacaoEmAndamento.DispAtu.Dados.DadosLeitura.Momento
                    };
                    this.SalvarLog(Enums.T_Code.Atu.ToString(), atuLog, false);

                    // The sensing lists are copied into new lists, so later additions or removals
                    // in the live lists do not change the logged ones.
                    var senDados = Variaveis.OperacaoEmAndamento.DispSen.Dados;
                    var senLog = new SensoriamentoMensagemJsonModel()
                    {
                        Momento = Agora,
                        Conectado = senDados.DadosLeitura.Conectado,
                        LatenciaLoop = senDados.DadosLeitura.LatenciaLoop,
                        QualidadeWifi = senDados.DadosLeitura.QualidadeWifi,
                        Mod_ID = senDados.DadosLeitura.Mod_ID,
                        UltimoComandoRespondido = senDados.DadosLeitura.UltimoComandoRespondido,
                        Reles = new List<SensorReleModel>(senDados.Reles),
                        Sensores = new List<SensorModel>(senDados.Sensores),
                        Servos = new List<SensorServoModel>(senDados.Servos),
                        Sinaleiros = new List<SensorSinaleiroModel>(senDados.Sinaleiros)
                    };
                    this.SalvarLog(Enums.T_Code.Sen.ToString(), senLog, false);

                    SalvarLogCameraSolo();

                    SalvarLogCameraCaminho();

                    #region Espelho de logs
                    // Índice dos arquivos de log da operação
                    var mirror_logging_filepath = $"{Variaveis.CaminhoOperacoes}{Variaveis.OperacaoEmAndamento.ID}/data.lgop";
                    // The index is written once per run, on the first round, and names every log
                    // file. Each ground camera is named by its device plus its position in the
                    // list, which matches the folders made by SalvarLogCameraSolo.
                    if (!File.Exists(mirror_logging_filepath))
                    {
                        var opdata = new OperacaoDadosModel()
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
                        File.WriteAllText(mirror_logging_filepath, JsonConvert.SerializeObject(opdata));
                    }
                    #endregion Espelho de logs

                    // idxLog advances only after a round completes. With the one-second timer,
                    // LoRa sends happen when it reaches 5, 10, 15 and so on, about every five
                    // seconds.
                    Variaveis.OperacaoEmAndamento.idxLog++;

                    if (Variaveis.OperacaoEmAndamento.idxLog % 5 == 0)
                    {
                        Variaveis.LoraService.EnviarDadosParaBase();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao salvar log: " + ex.Message);
            }
        }

        /// <summary>
        /// Appends one object to "run folder/Arquivo.json" as an open JSON array. The first write
        /// creates "[obj", later writes add ",obj", and "]" is added only when Fim is true on an
        /// append. After three writes the file holds "[a,b,c".
        /// </summary>
        private void SalvarLog<T>(string Arquivo, T Objeto, bool Fim)
        {
            var caminho = Variaveis.CaminhoOperacoes + Variaveis.OperacaoEmAndamento.ID;
            if (!System.IO.Directory.Exists(caminho)) System.IO.Directory.CreateDirectory(caminho);
            caminho += "/" + Arquivo + ".json";

            string Texto = Newtonsoft.Json.JsonConvert.SerializeObject(Objeto, Newtonsoft.Json.Formatting.None);
            if (!System.IO.File.Exists(caminho)) System.IO.File.WriteAllText(caminho, "[" + Texto);
            else System.IO.File.AppendAllText(caminho, "," + Texto + (Fim ? "]" : ""));
        }

        /// <summary>
        /// For each ground camera, saves RGB and segmentation frames named by idxLog into a folder
        /// named after the device plus its list position. It then appends that camera's entry from
        /// the Redis key ctx:dados_cameras to a log of the same name, if the entry exists. A
        /// missing Redis key is read as an empty object, so nothing is appended.
        /// </summary>
        private void SalvarLogCameraSolo()
        {
            foreach (var cam in Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo)
            {
                string arquivoCam = cam.Dispositivo.ToString() + Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo.IndexOf(cam).ToString();
                var pasta = Variaveis.CaminhoOperacoes + Variaveis.OperacaoEmAndamento.ID + "/" + arquivoCam;
                if (!Directory.Exists(pasta)) Directory.CreateDirectory(pasta);
                string frameId = Variaveis.OperacaoEmAndamento.idxLog.ToString();
                cam.SaveFrames(new List<CameraFrameType>() { CameraFrameType.Rgb, CameraFrameType.Segmentacao }, frameId, pasta);
                var datas = JsonConvert.DeserializeObject<Dictionary<string, object>>(RedisService.Get("ctx:dados_cameras") ?? "{}");
                if (datas?.ContainsKey(cam.Id) == true) this.SalvarLog(arquivoCam, datas[cam.Id], false);
            }
        }

        /// <summary>
        /// Works like SalvarLogCameraSolo for the single path camera, with heatmap and top-down
        /// radar frames added to the saved set.
        /// </summary>
        private void SalvarLogCameraCaminho()
        {
            var cam = Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho;
            var pasta = Variaveis.CaminhoOperacoes + Variaveis.OperacaoEmAndamento.ID + "/" + cam.Dispositivo.ToString();
            if (!Directory.Exists(pasta)) Directory.CreateDirectory(pasta);
            string frameId = Variaveis.OperacaoEmAndamento.idxLog.ToString();
            cam.SaveFrames(new List<CameraFrameType>() { CameraFrameType.Rgb, CameraFrameType.Heatmap, CameraFrameType.RadarTopDown, CameraFrameType.Segmentacao }, frameId, pasta);
            var datas = JsonConvert.DeserializeObject<Dictionary<string, object>>(RedisService.Get("ctx:dados_cameras") ?? "{}");
            if (datas?.ContainsKey(cam.Id) == true) this.SalvarLog(cam.Dispositivo.ToString(), datas[cam.Id], false);
        }
        #endregion

        #region Extra
        /// <summary>
        /// Opens the form for the mode only when the operation has been released; TreinamentoIA and
        /// MapeamentoVisual get a plain Form. Otherwise it shows the reason read from Redis.
        /// </summary>
        public void AbrirForm()
        {
            if (Variaveis.OperacaoEmAndamento.OperacaoLiberada)
            {
                this.frmOperacao = Modo == Enums.ModoOperacao.Manual ? new frmOperacaoManual() : Modo == Enums.ModoOperacao.MapaGPS ? new frmOperacaoMapaGPS() : new Form();
                frmOperacao.Show();
            }
            else
            {
                MessageBox.Show(Variaveis.OperacaoEmAndamento.ErroOperacaoLiberada, "Conexão de módulos pendentes", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Builds the form title from the global status. For Aguardando, the countdown is
        /// TempoAguardando plus TempoIniciarOperacao minus now, shown with no decimals. 14.6 s left
        /// shows "15 segundos", while 0.6 s shows "1 segundo", because the plural is chosen from
        /// the unrounded value and anything below 1 uses the singular.
        /// </summary>
        public string TextoFormOperacao(string ModoNome)
        {
            var StatusOperacao = Variaveis.OperacaoEmAndamento.StatusAtual;
            if (StatusOperacao == Enums.StatusOperacao.Parametrizando)
            {
                return $"Operação {ModoNome} - Parametrização";
            }
            else if (StatusOperacao == Enums.StatusOperacao.Aguardando)
            {
                return $"Operação {ModoNome} - Iniciando em {(Variaveis.OperacaoEmAndamento.TempoAguardando.AddSeconds(Variaveis.OperacaoEmAndamento.TempoIniciarOperacao) - DateTime.Now).TotalSeconds.ToString("0")} segundo{((Variaveis.OperacaoEmAndamento.TempoAguardando.AddSeconds(Variaveis.OperacaoEmAndamento.TempoIniciarOperacao) - DateTime.Now).TotalSeconds < 1 ? "" : "s")}...";
            }
            else if (StatusOperacao == Enums.StatusOperacao.Concluido)
            {
                return $"Operação {ModoNome} - Concluída";
            }
            else if (StatusOperacao == Enums.StatusOperacao.EmAndamento)
            {
                return $"Operação {ModoNome} - Em andamento";
            }
            else if (StatusOperacao == Enums.StatusOperacao.Parado)
            {
                return $"Operação {ModoNome} - Parado";
            }
            else
            {
                return $"Operação {ModoNome}";
            }
        }

        /// <summary>
        /// The module health entries last read from the worker, as shown by PopularTreeView.
        /// </summary>
        public List<ManagerWorkerMessageResponseModulosPendentesModel> RetornaCodigoFalha() => HealthWorkerService.ModulosSaude;

        /// <summary>
        /// Rebuilds the tree from scratch with one node per module showing its health. Modules with
        /// individual entries list only the families in use, each with its reasons and, when
        /// present, a Condições Operacionais node. Modules without individual entries list their
        /// reasons directly. A module whose families are all unused gets no child nodes.
        /// </summary>
        public static void PopularTreeView(TreeView treeView, List<ManagerWorkerMessageResponseModulosPendentesModel> modulos)
        {
            treeView.Font = new Font("Consolas", 10);
            treeView.Nodes.Clear();

            foreach (var modulo in modulos)
            {
                string texto = $"{modulo.modulo} {modulo.status} (Saúde: {modulo.saude:0}%)";
                var moduloNode = new TreeNode(texto);

                if (modulo.saude_individual.Any())
                {
                    foreach (var familia in modulo.saude_individual.Where(x => x.em_uso))
                    {
                        string familiaTexto = $"{familia.label} ({familia.id}) {familia.status} (Saúde: {familia.saude:0}%)";
                        var familiaNode = new TreeNode(familiaTexto);

                        foreach (var motivo in familia.motivos)
                        {
                            familiaNode.Nodes.Add(new TreeNode(motivo));
                        }

                        if (familia.condicoes_operacionais != null && familia.condicoes_operacionais.Count > 0)
                        {
                            var condicoesNode = new TreeNode("Condições Operacionais");

                            foreach (var condicao in familia.condicoes_operacionais)
                            {
                                string condicaoTexto = $"{condicao.descricao} (Valor: {condicao.valor}, Severidade: {condicao.severidade:0}%)";
                                condicoesNode.Nodes.Add(new TreeNode(condicaoTexto));
                            }

                            familiaNode.Nodes.Add(condicoesNode);
                        }

                        moduloNode.Nodes.Add(familiaNode);
                    }
                }
                else
                {
                    // Caso não tenha dados individuais, exibe os motivos diretamente
                    foreach (var motivo in modulo.motivos)
                    {
                        moduloNode.Nodes.Add(new TreeNode(motivo));
                    }
                }

                treeView.Nodes.Add(moduloNode);
            }

            treeView.ExpandAll(); // Expande todos os nós inicialmente
        }
        #endregion
    }
}
