/*
 * Holds the application's global state as static properties on several classes: paths, network
 * settings, equipment geometry and limits, the current operation, and the MQTT clients. Many
 * getters are derived from Variaveis.OperacaoEmAndamento, so their values change when that
 * operation or its devices change. IniciarMQTT first reads VariaveisEquipamento.Parametros, which
 * loads config.json on first access, and uses its serial number and base IP to build a local
 * client and a base client and subscribe their handlers. The handlers feed incoming base data into
 * VariaveisOperacao.PosicaoBase, the current operation and GPSService. The other pieces are a LED
 * blink table, two kinematic position simulators and a device log writer.
 */
using LanveVio.GUI.MainForm;
using LanveVio.Models.Modules;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LanveVio.Models
{
    public class Variaveis
    {
        public static bool Producao { get; set; } = false;
        public static bool DebugMode { get; set; } = true;
        public static bool Fechando { get; set; } = false;
        /// <summary>
        /// Defaults to the application's base directory. The relative Caminho* folders below are
        /// combined with it only where code does so explicitly, as in AtualizarParametros.
        /// </summary>
        public static string CaminhoSistema { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
        public static string CaminhoLogsDispositivos => "Logs/";
        public static string CaminhoOperacoes => "Operacoes/";
        public static string CaminhoOperacoesSalvas => "OperacoesSalvas\\";
        public static string CaminhoMapasConvertidos => "Mapas/";
        public static string CaminhoParametros => "Parametros/";
        public static string CaminhoModelos => "C:\\LanveVioModels\\";
        public static List<IDispositivosService> DispositivosConectados { get; set; } = new List<IDispositivosService>();


        /// <summary>
        /// Read from the executing assembly's name on every access, not cached.
        /// </summary>
        public static string NomeAplicacao
        {
            get
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();

                return assembly.GetName().Name.ToString();
            }
        }

        /// <summary>
        /// The assembly version, read on every access.
        /// </summary>
        public static string Versao
        {
            get
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();

                return assembly.GetName().Version.ToString();

            }
        }
        /// <summary>
        /// Starts as a GPS-map operation. Many derived getters in this file read its devices, so
        /// replacing it changes their results.
        /// </summary>
        public static OperacaoModel OperacaoEmAndamento { get; set; } = new OperacaoModel(Enums.ModoOperacao.MapaGPS);

        public static string FaixaIPwifi { get; set; } = "192.168.100";
        public static string FaixaIPethernet { get; set; } = "192.168.105";
        public static string IP_Host { get; set; } = $"{FaixaIPwifi}.105";
        public static string NomeRedeWifiEquipamento { get; set; } = "Agrobot";
        public static string SenhaRedeWifiEquipamento { get; set; } = "<wifi-password>";

        public static byte ID_Num_sMOD => 0;
        // Identificador de mensagens enviadas pelo SUPERVISOR para o módulo TOD (supervisor).
        public static byte ID_Num_sTOD => 250;
        // Identificador de mensagens enviadas pelo SUPERVISOR para o módulo LRA (supervisor).
        public static byte ID_Num_sLRA => 251;

        public static MqttService MqttServiceLocal { get; set; }
        public static MqttService MqttServiceBase { get; set; }
        /// <summary>
        /// Both LoRa getters return null when the sensor device or its Dados is null, because of
        /// the null-conditional chain.
        /// </summary>
        public static LoRaEspService LoraService => Variaveis.OperacaoEmAndamento.DispSen?.Dados?.loRaService;
        public static LoRaParametrosModel LoraBaseParametros => Variaveis.OperacaoEmAndamento.DispSen?.Dados?.LoRaParametrosBase;
        /// <summary>
        /// A case-sensitive substring test on the install path. It switches the weed percentages in
        /// VariaveisOperacao to their fixed fallbacks.
        /// </summary>
        public static bool IsAgroMonitor => CaminhoSistema.Contains("AgroMonitor");
        /// <summary>
        /// Rebuilds both MQTT clients from scratch. Existing subscriptions are removed first so a
        /// repeated call does not leave handlers on the old clients. The method is async void, so
        /// callers cannot await it and its exceptions are not returned to them.
        /// </summary>
        public static async void IniciarMQTT()
        {
            #region Limpando inscrições
            // Only topics flagged Inscrever are unsubscribed. The whole topic list is then
            // cleared, whether or not an entry was subscribed.
            if (Variaveis.MqttServiceLocal != null)
            {
                foreach (var topico in Variaveis.MqttServiceLocal.Topicos
                    .Where(x => x.Inscrever)
                )
                {
                    await Variaveis.MqttServiceLocal.UnsubscribeAsync(topico);
                }
                Variaveis.MqttServiceLocal.Topicos.Clear();
            }

            if (Variaveis.MqttServiceBase != null)
            {
                foreach (var topico in Variaveis.MqttServiceBase.Topicos
                    .Where(x => x.Inscrever)
                )
                {
                    await Variaveis.MqttServiceBase.UnsubscribeAsync(topico);
                }
                Variaveis.MqttServiceBase.Topicos.Clear();
            }
            #endregion

            #region Client Local
            // The local broker uses the device serial number as its client identifier. Reading
            // Parametros here triggers the config.json load if nothing has read it yet.
            Variaveis.MqttServiceLocal = new MqttService(
                    "localhost",
                    1883,
                    VariaveisEquipamento.Parametros.serial_number,
                    debugMode: true,
                    callBackLogMsg: (msg) =>
                        Console.WriteLine($"[MQTT localhost:{1883}] - {msg}")
                );

            await Variaveis.MqttServiceLocal.AdicionarNovoTopico(MapasVariaveisModel.TopicoCoordenadasGPS, false, 2);
            await Variaveis.MqttServiceLocal.AdicionarNovoTopico(MapasVariaveisModel.TopicoTrajetoriaDinamica, false, 2);
            // Only topics that get a handler are added with true. This one triggers a refresh of
            // the selected streets on the current map, and the message content is not read.
            await Variaveis.MqttServiceLocal.AdicionarNovoTopico(MapasVariaveisModel.TopicoSelecaoRuasMapa, true, 1, async (message) =>
            {
                Variaveis.OperacaoEmAndamento.Mapa.AtualizarRuasSelecionadas();
            });
            #endregion

            #region Client Broker (base)
            // The remote broker's host comes from base_ip in config.json. If that value failed to
            // load, this client is built with whatever Parametros holds.
            Variaveis.MqttServiceBase = new MqttService(
                    VariaveisEquipamento.Parametros.base_ip,
                    1883,
                    VariaveisEquipamento.Parametros.serial_number,
                    debugMode: false,
                    callBackLogMsg: (msg) =>
                        Console.WriteLine($"[MQTT {VariaveisEquipamento.Parametros.base_ip}:{1883}] - {msg}")
                );

            await Variaveis.MqttServiceBase.AdicionarNovoTopico(AgroMonitor.VariaveisMonitoramento.TopicoMqttDispositivos, false, 2);
            // The <id> placeholder in each rover topic template is replaced by the serial number.
            // For example, a serial "R7" turns the cmd template into one ending in /rover/R7/cmd.
            await Variaveis.MqttServiceBase.AdicionarNovoTopico(VariaveisEquipamento.TopicoMqttTelemetria.Replace("<id>", VariaveisEquipamento.Parametros.serial_number), false, 2);

            // Definindo parâmetros
            await Variaveis.MqttServiceBase.AdicionarNovoTopico(VariaveisEquipamento.TopicoMqttParametros.Replace("<id>", VariaveisEquipamento.Parametros.serial_number), false, 2);

            // Inscrevendo no topico de Hearbeat da Base
            await Variaveis.MqttServiceBase.AdicionarNovoTopico(VariaveisEquipamento.TopicoMqttHeartbeat.Replace("<id>", VariaveisEquipamento.Parametros.serial_number), true, 1, async (message) =>
            {
                // Any non-empty heartbeat payload counts as a reply from the base and stamps the
                // local time. The payload itself is not parsed.
                if (string.IsNullOrEmpty(message.Mensagem)) return;
                VariaveisOperacao.PosicaoBase.UltimoComandoRespondido = DateTime.Now;
            });

            //Inscrevendo no topico de Comandos da Base para o Rover
            await Variaveis.MqttServiceBase.AdicionarNovoTopico(VariaveisEquipamento.TopicoMqttComandos.Replace("<id>", VariaveisEquipamento.Parametros.serial_number), true, 1, async (message) =>
            {
                if (string.IsNullOrEmpty(message.Mensagem)) return;
                try
                {
                    string json = message.Mensagem;
                    // The JSON command goes straight to the running operation. A parse error is
                    // only written to the console, so the command is dropped.
                    var cmd = JsonConvert.DeserializeObject<OperacaoComandoBaseModel>(json);
                    OperacaoEmAndamento.ExecutaComandoDaBase(cmd);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro ao deserializar comando da base: " + ex.Message);
                }
            });

            //Inscrevendo no topico RTCM
            await Variaveis.MqttServiceBase.AdicionarNovoTopico(AgroMonitor.VariaveisMonitoramento.TopicoMqttRTCM, true, 1, async (message) =>
            {
                // RTCM arrives as raw bytes rather than text, so this handler checks Bytes instead
                // of Mensagem before passing the buffer and its length to the GPS correction
                // routine.
                if (message.Bytes == null || message.Bytes.Length == 0) return;
                try
                {
                    var buffer = message.Bytes;
                    if (buffer != null && buffer.Length > 0)
                    {
                        GPSService.AplicarCorrecaoRTK_Mqtt(buffer, buffer.Length);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro ao deserializar RTCM da base: " + ex.Message);
                }
            });

            //Inscrevendo no topico de posição da base (primeiro RTK e depois GPS)
            await Variaveis.MqttServiceBase.AdicionarNovoTopico(AgroMonitor.VariaveisMonitoramento.TopicoMqttPosicao, true, 1, async (message) =>
            {
                if (string.IsNullOrEmpty(message.Mensagem)) return;
                try
                {
                    string json = message.Mensagem;
                    // Momento is set to the local receive time, not to any time inside the
                    // message.
                    GPSModel posicao = JsonConvert.DeserializeObject<GPSModel>(json);
                    posicao.Momento = DateTime.Now;
                    // The whole PosicaoBase object is replaced on each position message, not
                    // updated field by field. The time of the last base reply is carried over.
                    posicao.UltimoComandoRespondido = VariaveisOperacao.PosicaoBase.UltimoComandoRespondido;
                    VariaveisOperacao.PosicaoBase = posicao;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro ao deserializar dados da base: " + ex.Message);
                }
            });

            #endregion
        }
    }
    public static class VariaveisPortas
    {
        /// <summary>
        /// Fixed port numbers. Ethernet_AT and Ethernet_TCP return the same value.
        /// </summary>
        public static int CameraSolo => 6522;
        public static int CameraCaminho => 6544;
        public static int Ethernet_AT => 8899;
        public static int Ethernet_TCP => 8899;
    }
    public static class VariaveisEquipamento
    {
        public static double LarguraEsquerda { get; } = 44;
        public static double LarguraDireita { get; } = 44;
        /// <summary>
        /// With the current widths this is (44 + 44 + 10) * 10 = 980.
        /// </summary>
        public static double LarguraEquipamentoMm => (LarguraEsquerda + LarguraDireita + 10 /* 150/2 */) * 10;
        public static double ComprimentoFrente { get; } = 7;
        public static double ComprimentoTras { get; } = 107;
        public static double DistanciaEntreEixos { get; } = 92;
        public static double LeverArmFrontal { get; set; } = 100;
        public static double LeverArmLateral { get; set; } = 0;
        public static double TensaoMinimaBateria { get; set; } = 30;
        public static double TensaoMaximaBateria { get; set; } = 42;
        public static double CorrenteMaximaBateria { get; set; } = 20;
        public static double PercentualTensaoBateriaMin { get; set; } = 25;
        public static double PercentualReservatorioMin { get; set; } = 8;
        public static double PercentualToleranciaPressaoLinha { get; set; } = 0.15; //15%
        public static int QuantidadeCamerasSolo { get; set; } = 1;
        public static int QuantidadeBicosPulverizadores { get; set; } = 4;
        public static double AlturaBarraPulverizadoraCm { get; set; } = 80;
        public static double ComprimentoBarraPulverizadoraCm { get; set; } = 103.7;
        public static double DistanciaEntreBicosCm { get; set; } = 50;
        public static double DensidadeHerbicida { get; set; } = 1.0; // 1kg/L
        public static double CapacidadeReservatorio { get; set; } = 30;
        public static double ReducaoDirecional { get; set; } = 20; //graus maximo para esquerda ou para direita
        public static int RPM_Max_Roda
        {
            get
            {
                // The motor's maximum RPM is divided by the gear reduction and truncated to int.
                // For example, 3000 / 30 gives 100. With no movement device it falls back to 100.
                var rpmMotor = Variaveis.OperacaoEmAndamento.DispMvd != null
                    ? Variaveis.OperacaoEmAndamento.DispMvd.Dados.RPM_Max_MotorBLDC / VariaveisEquipamento.RelacaoRPM
                    : 100;
                var ret = (int)rpmMotor;
                return ret;
            }
        }
        public static int RPM_Min_Roda { get; set; } = 15;
        public static int TempoEntrePingsConexao { get; set; } = 10000;
        /// <summary>
        /// With the default ping interval of 10000 this is 20000.
        /// </summary>
        public static int TempoMaximoSalvarLogs => TempoEntrePingsConexao * 2; //count para considerar desconectado
        public static double RelacaoRPM
        {

            get
            {
                // Returns 1 when there is no movement device, so divisions by this value keep the
                // motor RPM unchanged.
                var ret = Variaveis.OperacaoEmAndamento.DispMvd != null ? Variaveis.OperacaoEmAndamento.DispMvd.Dados.ReducaoMotorBLDC : 1;
                return ret;
            }
        }
        public static double DiametroRoda
        {
            get
            {
                // Falls back to 0.3556 when no movement device is present.
                var ret = Variaveis.OperacaoEmAndamento.DispMvd != null ? Variaveis.OperacaoEmAndamento.DispMvd.Dados.DiametroRoda : 0.3556;
                return ret;
            }
        }

        public static int NumeroPolosMotor
        {
            get
            {
                // Averages the pole count over all movement modules and truncates it. For example,
                // 10 and 11 poles average 10.5 and return 10.
                var ret = Variaveis.OperacaoEmAndamento.DispMvd != null ? Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Average(x => x.MovMotor.NumeroPolos) : 10;
                return (int)ret;
            }
        }

        /// <summary>
        /// Angle sent for each brake action: 15 to engage, 0 to release.
        /// </summary>
        public static Dictionary<Enums.AcaoFreio, int> AnguloFreio { get; } = new Dictionary<Enums.AcaoFreio, int>
        {
            { Enums.AcaoFreio.Ativar, 15 },
            { Enums.AcaoFreio.Desativar, 0 }
        };
        /// <summary>
        /// Fixed angle for each steering mode. The first four are set to -1, and the trailing
        /// comments give the ranges 0-15 and 0-255.
        /// </summary>
        public static Dictionary<Enums.TipoMovimentoDirecional, int> AnguloMovimento { get; } = new Dictionary<Enums.TipoMovimentoDirecional, int>
        {
            { Enums.TipoMovimentoDirecional.RodasDianteiras, -1 }, // 0-15
            { Enums.TipoMovimentoDirecional.RodasTraseiras, -1 }, // 0-15
            { Enums.TipoMovimentoDirecional.MovimentoDiagonal, -1 }, // 0-15
            { Enums.TipoMovimentoDirecional.MovimentoArco, -1 }, // 0-15
            { Enums.TipoMovimentoDirecional.RotacionarNoEixo, 45 }, //0-255
            { Enums.TipoMovimentoDirecional.MovimentoLateral, 90 }, //0-255
            { Enums.TipoMovimentoDirecional.Diagnostico, 25 }, //0-255
        };

        public static double AnguloInclinacaoRollMax { get; set; } = 30; //Graus
        public static double AnguloInclinacaoPitchMax { get; set; } = 45; //Graus
        public static string VozAlerta { get; set; } = "Microsoft Maria Desktop";

        //MQTT
        public static string TopicoMqttHeartbeat { get; } = "agrobot/v1/rover/<id>/heartbeat";
        public static string TopicoMqttComandos { get; } = "agrobot/v1/rover/<id>/cmd";
        public static string TopicoMqttTelemetria { get; } = "agrobot/v1/rover/<id>/telemetry";
        public static string TopicoMqttParametros { get; } = $"agrobot/v1/rover/<id>/parameters";
        private static ParametrosConfigEquipamentoModel _parametros = null;
        public static ParametrosConfigEquipamentoModel Parametros
        {
            get
            {
                // Loaded lazily. The first read creates the model and fills it from disk, and
                // later reads return the same instance until the setter replaces it.
                if (_parametros == null)
                {
                    _parametros = new ParametrosConfigEquipamentoModel();
                    _parametros.AtualizarParametros();
                }
                return _parametros;
            }
            set { _parametros = value; }
        }
        public class ParametrosConfigEquipamentoModel
        {
            public bool Carregado { get; set; }
            public string serial_number { get; set; }
            public string base_ip { get; set; }
            public int base_porta_caminho { get; set; }
            public int base_porta_ervas { get; set; }

            public void AtualizarParametros()
            {
                var _caminhoConfig = Path.Combine(Variaveis.CaminhoSistema, Variaveis.CaminhoParametros, "config.json");
                // A missing file only sets Carregado to false and execution continues. The read
                // below then throws, and the catch leaves Carregado false with the fields
                // unchanged.
                if (!File.Exists(_caminhoConfig)) { Carregado = false; }
                try
                {
                    var jsonConfig = File.ReadAllText(_caminhoConfig);
                    // The file is deserialized into a temporary instance and its four fields are
                    // copied onto this one, so existing references to this object see the new
                    // values. A null result throws inside the try and is handled as a load
                    // failure.
                    var config = JsonConvert.DeserializeObject<ParametrosConfigEquipamentoModel>(jsonConfig);
                    this.serial_number = config.serial_number;
                    this.base_ip = config.base_ip;
                    this.base_porta_caminho = config.base_porta_caminho;
                    this.base_porta_ervas = config.base_porta_ervas;
                    Carregado = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro ao carregar arquivo de configuracoes: " + ex.Message);
                    Carregado = false;
                }
            }
        }

        public static SensorSinaleiroComportamentoModel ComportamentoLedPorStatus(Enums.StatusOperacao? _status = null)
        {
            // With no argument, the status of the current operation is used.
            if (_status == null) { _status = Variaveis.OperacaoEmAndamento.StatusAtual; }

            // Any status not handled in the switch keeps this default of LED off with zero blinks
            // and timings.
            var ledComportamento = new SensorSinaleiroComportamentoModel { statusLED = Enums.StatusLED.Apagado, QtdPiscadas = 0, TempoMs = 0, PausaMs = 0 };
            switch (_status)
            {
                case Enums.StatusOperacao.Parametrizando: //amarelo - pisca 2 vezes rápido - espera 2 segundos
                    // TempoMs is the blink duration and PausaMs the pause between cycles, both in
                    // milliseconds.
                    ledComportamento = new SensorSinaleiroComportamentoModel { statusLED = Enums.StatusLED.Piscando, QtdPiscadas = 2, TempoMs = 800, PausaMs = 2000 };
                    break;
                case Enums.StatusOperacao.Parado: //vermelho - pisca 5 vezes a cada 2 segundos
                    ledComportamento = new SensorSinaleiroComportamentoModel { statusLED = Enums.StatusLED.Piscando, QtdPiscadas = 5, TempoMs = 500, PausaMs = 2000 };
                    break;
                case Enums.StatusOperacao.Concluido:
                case Enums.StatusOperacao.NaoIniciado: //azul - pisca 1 vez a cada 2 segundos
                    ledComportamento = new SensorSinaleiroComportamentoModel { statusLED = Enums.StatusLED.Piscando, QtdPiscadas = 1, TempoMs = 1000, PausaMs = 2000 };
                    break;
                case Enums.StatusOperacao.Aguardando: //azul - pisca 3 vezes rápido
                    ledComportamento = new SensorSinaleiroComportamentoModel { statusLED = Enums.StatusLED.Piscando, QtdPiscadas = 3, TempoMs = 500, PausaMs = 800 };
                    break;
                case Enums.StatusOperacao.EmAndamento: //verde - pisca 1 vez rápida
                    ledComportamento = new SensorSinaleiroComportamentoModel { statusLED = Enums.StatusLED.Piscando, QtdPiscadas = 1, TempoMs = 500, PausaMs = 1000 };
                    break;
                case Enums.StatusOperacao.Calibrando: //purple - pisca 2 vez rápido
                    ledComportamento = new SensorSinaleiroComportamentoModel { statusLED = Enums.StatusLED.Piscando, QtdPiscadas = 2, TempoMs = 500, PausaMs = 800 };
                    break;
                default:
                    break;
            }

            return ledComportamento;
        }
        /// <summary>
        /// Dead-reckons one time step from a steering angle, speed and heading in degrees, with a
        /// bicycle-style turning radius scaled by fatorGiro. At 0 degrees the factor is 1.35 + 0.5
        /// = 1.85. At 15 degrees it is 1.35 + 0.5·e⁻¹ ≈ 1.53.
        /// </summary>
        public static GPSModel SimularNovaPosicao_bkp(Enums.TipoMovimentoDirecional tipoMovimento, double anguloControle, double velocidadeMs, double tempoDelta, double anguloAtual, GPSModel PosicaoAtual)
        {
            // O fator de giro é maior ao girar forte (e depende do tipo de direção)
            double fatorGiro = 1.35 + 0.5 * Math.Exp(-Math.Abs(anguloControle) / 15.0);

            // Steering angles under 0.01 rad (about 0.57 degrees) are treated as straight travel
            // with radius 99999. Otherwise the radius is wheelbase / tan(angle) and keeps the
            // angle's sign. For example, 10 degrees gives 0.92 / 0.1763 ≈ 5.22 m, and after the
            // factor of about 1.61 it becomes about 8.4 m.
            double anguloEfetivoRad = anguloControle * (Math.PI / 180.0);

            // Evita divisão por zero
            double raioCurvatura = Math.Abs(anguloEfetivoRad) < 0.01
                ? 99999
                : (DistanciaEntreEixos / 100.0) / Math.Tan(anguloEfetivoRad);
            //raio é maior quando o grau é mais proximo de 0.
            switch (tipoMovimento)
            {
                case Enums.TipoMovimentoDirecional.RodasDianteiras:
                    break;
                case Enums.TipoMovimentoDirecional.RodasTraseiras:
                    break;
                case Enums.TipoMovimentoDirecional.MovimentoArco:
                    // Arc mode halves the radius, so the same steering angle turns twice as fast.
                    raioCurvatura *= 0.5;
                    break;
                case Enums.TipoMovimentoDirecional.MovimentoDiagonal:
                    break;
                default:
                    break;
            }
            raioCurvatura *= fatorGiro; //ajuste manual do raio

            // Heading change in radians equals the angular rate v / R times the time step.
            double deltaOrientacaoRad = (velocidadeMs / raioCurvatura) * tempoDelta;

            // The change is converted to degrees before it is added to the current heading and
            // normalized, so novoAnguloRad holds degrees here. It is converted to radians on the
            // next use.
            double novoAnguloRad = GPSUtils.NormalizarAngulo(anguloAtual + deltaOrientacaoRad * (180.0 / Math.PI));
            double distanciaPercorrida = velocidadeMs * tempoDelta;

            double lat = PosicaoAtual.Latitude;
            double lon = PosicaoAtual.Longitude;

            double anguloRumoRad = novoAnguloRad * (Math.PI / 180.0);
            double raioTerra = GPSUtils.RaioDaTerra;

            // Flat-earth step. The north component, distance·cos(heading), is divided by the Earth
            // radius to give a latitude change in radians.
            double deltaLat = (distanciaPercorrida * Math.Cos(anguloRumoRad)) / raioTerra;
            double novaLat = lat + (deltaLat * (180.0 / Math.PI));

            // The east component, distance·sin(heading), is divided by the radius shrunk by
            // cos(latitude), because meridians converge toward the poles.
            double deltaLon = (distanciaPercorrida * Math.Sin(anguloRumoRad)) / (raioTerra * Math.Cos(lat * (Math.PI / 180.0)));
            double novaLon = lon + (deltaLon * (180.0 / Math.PI));

            // OrientacaoReal receives the normalized heading in degrees.
            GPSModel novaPosicao = new GPSModel
            {
                Momento = DateTime.Now,
                Latitude = novaLat,
                Longitude = novaLon,
                OrientacaoReal = novoAnguloRad,
                Distancia = distanciaPercorrida,
                Velocidade = velocidadeMs
            };

            return novaPosicao;
        }
        /// <summary>
        /// Simulates one time step with Ackermann kinematics. The front and rear wheel angles are
        /// chosen by mode, and the path curvature is computed from their tangents. The curvature is
        /// damped by speed, the heading is advanced, and the result is projected into a
        /// latitude/longitude step.
        /// </summary>
        public static GPSModel SimularNovaPosicao(
    Enums.TipoMovimentoDirecional tipoMovimento,
    double anguloControleDeg, double velocidadeMs, double tempoDelta,
    double anguloAtualDeg, GPSModel pos)
        {
            // The wheelbase is stored in centimetres. With 92 it becomes L = 0.92 m.
            double L = DistanciaEntreEixos / 100.0; // entreeixos (metros)

            double deltaF = 0;
            double deltaT = 0;
            // Modes not listed, such as RotacionarNoEixo, MovimentoLateral and Diagnostico, leave
            // both wheel angles at 0.
            switch (tipoMovimento)
            {
                case Enums.TipoMovimentoDirecional.RodasDianteiras:
                    deltaF = anguloControleDeg; deltaT = 0;
                    break;
                case Enums.TipoMovimentoDirecional.RodasTraseiras:
                    deltaF = 0; deltaT = anguloControleDeg;
                    break;
                case Enums.TipoMovimentoDirecional.MovimentoArco:
                    deltaF = anguloControleDeg;
                    deltaT = -anguloControleDeg; // CCW
                    break;
                case Enums.TipoMovimentoDirecional.MovimentoDiagonal:
                    {
                        deltaF = anguloControleDeg;
                        deltaT = anguloControleDeg;
                    }
                    break; // CCW
                default:
                    break;
            }
            // 2. Tangente das rodas
            double tanF = Math.Tan(deltaF * Math.PI / 180);
            double tanT = Math.Tan(deltaT * Math.PI / 180);

            // Trava valores muito pequenos para evitar ruído numérico
            if (Math.Abs(tanF) < 1e-6)
                tanF = 0;
            // Tangents below 1e-6 are zeroed, so tiny angles produce exactly zero curvature.
            if (Math.Abs(tanT) < 1e-6)
                tanT = 0;

            // 3. Curvatura (Kinematics por Ackermann)
            double kappa = 0;
            // Curvature kappa is in 1/m. In arc mode deltaT = -deltaF, so kappa = 2·tanF / L,
            // which is double the front-only value. Diagonal and all other modes get kappa = 0, so
            // the heading does not change.
            if (tipoMovimento == Enums.TipoMovimentoDirecional.RodasDianteiras) kappa = tanF / L;
            else if (tipoMovimento == Enums.TipoMovimentoDirecional.RodasTraseiras) kappa = tanT / L;
            else if (tipoMovimento == Enums.TipoMovimentoDirecional.MovimentoArco) kappa = (tanF - tanT) / L; // CCW
            else kappa = 0;

            // 4. Suavização do retorno (determinística, não depende de “flags”)
            // Você pode calibrar esse fator conforme quiser de feeling
            const double kVolta = 2.5;
            // Damps the curvature by 1 + 2.5·v². For example, front wheels at 10 degrees and 1 m/s
            // give kappa = 0.1763 / 0.92 ≈ 0.192, divided by 3.5 this is ≈ 0.055.
            double kSuave = kappa / (1 + kVolta * velocidadeMs * velocidadeMs);

            // 5. Nova orientação (em radianos)
            double anguloAtual = anguloAtualDeg * Math.PI / 180.0;
            // Yaw rate = v·kSuave. Continuing the example, 0.055 rad/s over 0.1 s turns the
            // heading by about 0.0055 rad, or 0.31 degrees.
            double velAng = velocidadeMs * kSuave; // rad/s
            double delta = velAng * tempoDelta;      // rad
            anguloAtual = anguloAtual + delta;


            // 6. Nova posição (angulo_movimento)
            double anguloMov = anguloAtual;
            // In diagonal and lateral modes the travel direction is offset from the heading by the
            // front wheel angle, so the body moves sideways without rotating.
            if (new List<Enums.TipoMovimentoDirecional>() { Enums.TipoMovimentoDirecional.MovimentoDiagonal, Enums.TipoMovimentoDirecional.MovimentoLateral}.Contains( tipoMovimento)) anguloMov = anguloAtual + deltaF * Math.PI / 180.0;
            // Heading 0 points north: cos gives the forward (north) distance and sin the sideways
            // (east) distance.
            double distTrajeto = velocidadeMs * tempoDelta * Math.Sin(anguloMov);
            double distFrente = velocidadeMs * tempoDelta * Math.Cos(anguloMov);
            double R = GPSUtils.RaioDaTerra; // metros
            // Metres become degrees of latitude by dividing by the Earth radius and converting
            // radians to degrees. Longitude additionally divides by cos(latitude).
            double dLat = ( distFrente / R ) * 180 / Math.PI;
            double dLon = ( distTrajeto / (R * Math.Cos(pos.Latitude * Math.PI / 180.0)) )* 180.0 / Math.PI;
            double novaLat = pos.Latitude + dLat;
            double novaLon = pos.Longitude + dLon;

            // 6. Montar modelo GPS
            var anteriorPos = GPSService.historicoPosicao.Peek();
            // Lat0/Lon0 come from the last GPS reading. Heartbeat and the timestamp objects come
            // from the entry Peek returns on GPSService.historicoPosicao, which therefore must not
            // be empty. LatitudeAnt and LongitudeAnt are set to the new position as well.
            GPSModel novaPosicao = new GPSModel
            {
                Momento = DateTime.Now,
                Lat0 = GPSService.UltimaLeitura.Lat0,
                Lon0 = GPSService.UltimaLeitura.Lon0,
                Latitude = novaLat,
                LatitudeAnt = novaLat,
                Longitude = novaLon,
                LongitudeAnt = novaLon,
                OrientacaoReal = GPSUtils.NormalizarAngulo(anguloAtual * 180.0 / Math.PI),
                Distancia = velocidadeMs * tempoDelta,
                Velocidade = velocidadeMs,
                Heartbeat = anteriorPos.Heartbeat,
                TimestampOri = anteriorPos.TimestampOri.Clone(),
                TimestampPos = anteriorPos.TimestampPos.Clone()
                
            };
            // The timestamps are set to seconds from the high-resolution Stopwatch counter (ticks
            // divided by Frequency) on the objects returned by Clone.
            novaPosicao.TimestampOri.valor = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
            novaPosicao.TimestampPos.valor = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;

            return novaPosicao;
        }

    }
    public static class VariaveisOperacao
    {
        /// <summary>
        /// Outside the monitor install, with an actuator device present, the actuator's terrain
        /// weed percentage is divided by 100. A missing Atuador reading counts as 0. Otherwise a
        /// fixed 0.30 is returned.
        /// </summary>
        public static double PercentualComErvas
        {
            get
            {
                if (!Variaveis.IsAgroMonitor && Variaveis.OperacaoEmAndamento.DispAtu != null)
                {
                    return (Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Atuador?.PercentualErvasTerreno ?? 0) / 100;
                }
                return 0.30; //30
            }
        }
        public static double PercentualSemErvas
        {
            get
            {
                if (!Variaveis.IsAgroMonitor && Variaveis.OperacaoEmAndamento.DispAtu != null)
                {
                    // The complement of the weed percentage, from 100 minus the same reading. The
                    // fallback 0.70 pairs with the 0.30 above.
                    return (100 - (Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Atuador?.PercentualErvasTerreno ?? 0)) / 100;
                }
                return 0.70; //70
            }
        }
        public static double TempoManobra { get; set; } = 10; //(em segundos) tempo de espera para esperar a manobra do equipamento (60º de giro), antes de iniciar a pulverizacao
        /// <summary>
        /// Replaced as a whole object by the MQTT position handler and timestamped by the heartbeat
        /// handler in IniciarMQTT.
        /// </summary>
        public static GPSModel PosicaoBase { get; set; } = new GPSModel();
        public static OperadoresService Operadores { get; set; } = new OperadoresService();

        /// <summary>
        /// Flushes a device's in-memory log lines to Logs/&lt;device&gt;/&lt;name&gt; relative to
        /// the process working directory, not CaminhoSistema. It writes only once at least MinLogs
        /// lines have accumulated, 100 by default, so smaller buffers keep growing between calls.
        /// </summary>
        public static void RegistrarLogDispositivo(List<string> Logs, Enums.T_Code Dispositivo, string Sulfixo, int MinLogs = 100)
        {
            var caminho = Path.Combine(Variaveis.CaminhoLogsDispositivos, Dispositivo.ToString());
            var nomeArquivo = Dispositivo.ToString() + Sulfixo;
            // When the serial layer has mapped this device, the file name becomes its creation
            // time, such as 05_03_2024_14_30_00 plus the suffix. Each device session then gets its
            // own file.
            var DetalhesDispositivo = SerialService.DispositivosMapeados.FirstOrDefault(x => x.Dispositivo == Dispositivo);
            try
            {
                if (DetalhesDispositivo != null)
                {
                    nomeArquivo = DetalhesDispositivo.CriadoEm.ToString("dd_MM_yyyy_HH_mm_ss") + Sulfixo;
                }
                //Salva apenas logs com count maior que MinLogs
                if (Logs.Count() < MinLogs) { return; }

                // Creates the device folder on first use.
                if (!Directory.Exists(caminho))
                {
                    Directory.CreateDirectory(caminho);
                }
                caminho = Path.Combine(caminho, nomeArquivo);

                // A new file is created with the lines, and later flushes append to it.
                if (!File.Exists(caminho))
                {
                    File.WriteAllLines(caminho, Logs);
                }
                else
                {
                    File.AppendAllLines(caminho, Logs);
                }
                // The caller's list is cleared only after a successful write. If the write throws,
                // the lines are kept and are retried on the next call.
                Logs.Clear();
            }
            catch
            {
                // Any I/O or mapping error is reduced to a console message naming the file, and
                // the exception is not rethrown.
                Console.WriteLine("Erro ao salvar log: " + nomeArquivo);
            }
        }
    }
}
