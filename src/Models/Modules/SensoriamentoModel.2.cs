/*
 * Models the sensing module reached over CAN. It builds the default LEDs, sensors, brake servos,
 * relays and LoRa radio, turns their state into configuration frames, and runs a polling loop that
 * reads the module and drives its outputs. CarregarParametrosIniciais fills the component lists.
 * IniciarRegistrador clears readings and starts a timer; each tick may resend configuration,
 * queues a full data request, pushes commands whose read-back differs from the wanted state, and
 * marks stale components as not initialized. ProtocoloConfiguracao gathers frames by comparing
 * each component's Inicializado flag with the requested connect state. AtualizarStatusComponentes
 * sets the same flags from health records read through RedisService.
 */
using LanveVio.Models.Operadores;
using LanveVio.Services;
using LanveVio.Services.CanManager;
using LanveVio.Services.Operadores;
using OpenTK.Graphics.ES11;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms.DataVisualization.Charting;

namespace LanveVio.Models.Modules
{
    /// <summary>
    /// Holds both the configuration and the live state of the module. Each component's Inicializado
    /// flag is read or written by config building, status reporting, timeout handling and the Redis
    /// health refresh, so a change to how that flag is set affects all four paths.
    /// </summary>
    public class SensoriamentoModel : DispositivoBaseModel
    {
        /// <summary>
        /// Module code used in several places: to find this module's entry in the health list
        /// (ConexaoAtiva), to key ModsCalibragem in DefinirDispositivo, and as the device argument
        /// given to each sensor's ProtocoloConfiguracao.
        /// </summary>
        public Enums.T_Code Dispositivo { get; set; } = Enums.T_Code.Sen;
        /// <summary>
        /// Enum name of Sen as text. DefinirDispositivo pairs it with the device type reported in
        /// DadosLeitura to tell whether this module is already in the mapped-device list.
        /// </summary>
        public string Modulo_ID { get; set; } = Enums.T_Code.Sen.ToString();
        public byte _EnderecoCAN_Tx { get; set; } = 17;
        /// <summary>
        /// Address that VerificaDispositivoConectado passes to CanService.RegistrarHandler. The
        /// initializer gives 18, but CarregarParametrosIniciais overwrites it with 17. Which
        /// address is used therefore depends on whether the instance came from the factory or from
        /// a plain constructor.
        /// </summary>
        public byte _EnderecoCAN_Rx { get; set; } = 18;
        /// <summary>
        /// Polling period in milliseconds, used in several ways: as the timer interval (re-applied
        /// on every tick), divided by 10 as the second byte of the module config frame, and as the
        /// base of FrequenciaBase.
        /// </summary>
        public int _TaxaAmostragem { get; set; } = 1000;
        /// <summary>
        /// When false, the tick stops queuing the full data request, and ModConfig sends 0 instead
        /// of 1 as the third config byte.
        /// </summary>
        public bool RequisitarDados { get; set; } = true;
        /// <summary>
        /// Latest decoded module reply. Its UltimoComandoRespondido time drives Conectado. Its own
        /// Conectado flag decides two things: whether the tick polls and drives outputs, and
        /// whether ProtocoloConfiguracao prepends the module frame. LimparDados replaces the whole
        /// object.
        /// </summary>
        public SensoriamentoMensagemJsonModel DadosLeitura { get; set; } = new SensoriamentoMensagemJsonModel();
        /// <summary>
        /// Path camera placeholder. The factory replaces it with a fresh instance.
        /// </summary>
        public OAKCameraModel CameraCaminho { get; set; } = new OAKCameraModel();
        /// <summary>
        /// Ground cameras; the factory adds one placeholder per configured camera.
        /// </summary>
        public List<OAKCameraModel> CamerasSolo { get; set; } = new List<OAKCameraModel>();
        /// <summary>
        /// Radio service that contributes its own frames to ProtocoloConfiguracao. LimparDados
        /// resets its connection flags and its received messages.
        /// </summary>
        public LoRaEspService loRaService { get; set; } = new LoRaEspService();
        /// <summary>
        /// Polling timer. It is null until IniciarRegistrador first runs, which is why
        /// IniciarRegistrador and PararRegistrador reach it through null-conditional access.
        /// </summary>
        public AsyncTaskTimerModel? tmrRegistrador;
        /// <summary>
        /// Staleness window in milliseconds. It is static, so every instance shares it. A module or
        /// component whose last reply is older than this is treated as gone by Conectado and
        /// AtualizaComponentesIniciados.
        /// </summary>
        public static int TempoLimiteConexao { get; set; } = 8000;
        /// <summary>
        /// Built from the LoRaBaseService lookup tables, which are keyed by readable settings. In
        /// this file only its address is read, as the fourth byte of the module config frame.
        /// </summary>
        public LoRaParametrosModel LoRaParametrosBase { get; set; } = new LoRaParametrosModel() { address = 1, channel = 23, tranMode = LoRaBaseService.CodigosTipoTransmissao["Fixed"], baudRate = LoRaBaseService.CodigosBaudRates[9600], airRate = LoRaBaseService.CodigosAirRates[2.4], packetSize = LoRaBaseService.CodigosPacketSizes[200], worCycle = LoRaBaseService.CodigosWorCycles[4000], power = LoRaBaseService.CodigosPowers[22] };
        /// <summary>
        /// One handler instance, registered for the receive address each time
        /// VerificaDispositivoConectado runs.
        /// </summary>
        private SenHandler _SenHandler = new SenHandler();
        /// <summary>
        /// Pin functions of the module itself. ModConfig encodes them with the static Pinout after
        /// its four fixed bytes.
        /// </summary>
        public static List<FuncoesPinout> Funcoes { get; set; } = new List<FuncoesPinout> { FuncoesPinout.SDA, FuncoesPinout.SCL };

        /// <summary>
        /// Created with the equipment's maximum battery current as its limit.
        /// </summary>
        public CoulombCounterService ContadorCarga = new CoulombCounterService(VariaveisEquipamento.CorrenteMaximaBateria);

        /// <summary>
        /// Tick count the reconnection counter must reach before configuration is resent;
        /// tmrRegistrador_Tick shows the resulting period.
        /// </summary>
        private int _TempoReconexaoComponentes = 5;
        /// <summary>
        /// Counts ticks since the last configuration resend. It keeps growing while the module is
        /// unmapped, so the first tick after mapping resends at once.
        /// </summary>
        private int _VezesLeituraReconexao = 0;

        /// <summary>
        /// Polling rate in hertz, from the period in milliseconds. Example: 1000 ms gives 1 / 1.0 =
        /// 1 Hz; 250 ms gives 1 / 0.25 = 4 Hz. A period of 0 divides 1 by double zero, which yields
        /// infinity rather than an exception.
        /// </summary>
        public double FrequenciaBase => 1 / ((double)_TaxaAmostragem / 1000);
        /// <summary>
        /// True while the last answered command is younger than TempoLimiteConexao. Example: a
        /// reply at time t with the 8000 ms limit is still connected at t+7.9 s. At exactly t+8.0 s
        /// it is not, because the comparison is strict.
        /// </summary>
        public bool Conectado => DadosLeitura.UltimoComandoRespondido.AddMilliseconds(TempoLimiteConexao) > DateTime.Now;
        /// <summary>
        /// Reads the shared health list instead of reply times. It is true only if some entry for
        /// this module code has Operante status.
        /// </summary>
        public bool ConexaoAtiva => HealthWorkerService.ModulosSaude.Any(x => x.modulo == Dispositivo && x.status == Enums.StatusModulo.Operante);
        /// <summary>
        /// Shared pin map passed to every ProtocoloConfiguracao call. It has no initializer here,
        /// so it is null until assigned.
        /// </summary>
        public static PinoutDataModel Pinout { get; set; }
        /// <summary>
        /// Nullable, but only StatusModulosSEN guards against null. The other methods here expect
        /// all four lists to be filled, as CarregarParametrosIniciais does.
        /// </summary>
        public List<SensorModel>? Sensores { get; set; }
        public List<SensorSinaleiroModel>? Sinaleiros { get; set; }
        public List<SensorReleModel>? Reles { get; set; }
        public List<SensorServoModel>? Servos { get; set; }
        public UltrasonicA05Configuracoes? ConfiguracaoSensorUltrassom { get; set; }

        /// <summary>
        /// Factory that returns a module with the default component set. It reads
        /// Variaveis.OperacaoEmAndamento for the camera count, so that global must be set before
        /// this is called.
        /// </summary>
        public static SensoriamentoModel CarregarParametrosIniciais()
        {
            var baseData = new SensoriamentoModel();
            // Both CAN addresses are set to 17 here, which overrides the 18 the receive-address
            // initializer would give.
            baseData._EnderecoCAN_Tx = 17;
            baseData._EnderecoCAN_Rx = 17;
            baseData._TaxaAmostragem = 1000;
            baseData.RequisitarDados = true;
            baseData.CameraCaminho = new OAKCameraModel();
            // A fresh list is needed because the loop at the end appends cameras to it.
            baseData.CamerasSolo = new List<OAKCameraModel>();
            #region Sinaleiros

            // Local list assigned to the model once all three LEDs are added. The Sinaleiros
            // property stays unset until then.
            var Sinaleiros = new List<SensorSinaleiroModel>();

            #region Sinaleiro 1
            // The ID strings LEDMN, LEDAT and LEDOP are what VerificaControleLeitura searches for.
            // Renaming one means that LED is no longer driven.
            Sinaleiros.Add(new SensorSinaleiroModel()
            {
                ID = "LEDMN",
                ID_Num = 21,
                Descricao = "Sinaleiro indicação de modo Manual ativo",
                Componente = Enums.S_Code.sLED,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.Sinaleiro },
                Comportamento = VariaveisEquipamento.ComportamentoLedPorStatus(Enums.StatusOperacao.NaoIniciado),
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // All three LEDs share this reading layout: the started flag at Status
                            // index 0, the LED's read-back at Dados1 index 0, and the commanded
                            // value at Dados1 index 1. VerificaControleLeitura compares the
                            // commanded value (StatusLEDComando) against the state it wants.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.StatusLEDLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.StatusLEDComando,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1
                        },
                    }
            });
            #endregion

            #region Sinaleiro 2
            // Automatic-mode LED. VerificaControleLeitura lights it when MovimentoAutomatico is
            // set in the current operation's control parameters.
            Sinaleiros.Add(new SensorSinaleiroModel()
            {
                ID = "LEDAT",
                ID_Num = 22,
                Descricao = "Sinaleiro indicação de modo Automático ativo",
                Componente = Enums.S_Code.sLED,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.Sinaleiro },
                Comportamento = VariaveisEquipamento.ComportamentoLedPorStatus(Enums.StatusOperacao.NaoIniciado),
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Same layout as the manual LED, so the StatusLEDComando lookup works
                            // for every LED.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.StatusLEDLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.StatusLEDComando,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1
                        },
                    }
            });
            #endregion

            #region Sinaleiro 3
            // Operation LED. Unlike the other two, it receives the full behaviour from
            // ComportamentoLedPorStatus, not just an on/off state.
            Sinaleiros.Add(new SensorSinaleiroModel()
            {
                ID = "LEDOP",
                ID_Num = 23,
                Descricao = "Sinaleiro indicação do status da operação ativa",
                Componente = Enums.S_Code.sLED,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.Sinaleiro },
                Comportamento = VariaveisEquipamento.ComportamentoLedPorStatus(Enums.StatusOperacao.NaoIniciado),
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Index 1 of Dados1 holds the commanded LED value this LED's update
                            // check reads.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.StatusLEDLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.StatusLEDComando,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1
                        },
                    }
            });
            #endregion

            // Assigned before the sensors are built. The whole LED group is now available on the
            // model.
            baseData.Sinaleiros = Sinaleiros;
            #endregion

            #region Sensores
            // Sensors are added in order. Config frames come out in this order, and lookups by
            // ID_Num return the first match.
            var Sensores = new List<SensorModel>();

            #region Sensores Temperatura Motores
            //Temperatura Motor Esquerdo Trás
            Sensores.Add(new SensorModel()
            {
                ID = "TMVET",
                Descricao = "Temperatura Motor Esquerdo Trás",
                ID_Num = 1,
                Componente = Enums.S_Code.sNTC,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.TMP },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Each temperature probe has one parameter, the multiplexer channel, sent
                        // as a single unscaled byte.
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Every component in this factory starts its readings with the started
                            // flag at Status index 0. The temperature that follows carries health
                            // limits of 5 to 80 ºC with nominal 25.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 80,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                    }
            });

            //Temperatura Motor Frontal Esquerdo
            Sensores.Add(new SensorModel()
            {
                ID = "TMVEF",
                Descricao = "Temperatura Motor Esquerdo Frente",
                ID_Num = 2,
                Componente = Enums.S_Code.sNTC,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.TMP },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Same single channel parameter as the other motor probes; the four motor
                        // sensors differ only in ID, description and ID_Num.
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Reading positions match the first motor probe, so the same decoding
                            // applies to ID_Num 2.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 80,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                    }
            });


            //Temperatura Motor Direito Trás
            Sensores.Add(new SensorModel()
            {
                ID = "TMVDT",
                Descricao = "Temperatura Motor Direito Trás",
                ID_Num = 3,
                Componente = Enums.S_Code.sNTC,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.TMP },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Channel parameter for the right rear motor probe, ID_Num 3.
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Same 5–80 ºC health range as the other motor temperatures.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 80,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                    }
            });

            //Temperatura Motor Frontal Direito
            Sensores.Add(new SensorModel()
            {
                ID = "TMVDF",
                Descricao = "Temperatura Motor Direito Frente",
                ID_Num = 4,
                Componente = Enums.S_Code.sNTC,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.TMP },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Channel parameter for the right front motor probe, ID_Num 4.
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Last motor probe; its layout matches the other three.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 80,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                    }
            });
            #endregion

            #region Sensores Temperatura Bateria
            //Sensor BAT_TMP
            Sensores.Add(new SensorModel()
            {
                ID = "TBAT",
                Descricao = "Temperatura da bateria",
                ID_Num = 5,
                Componente = Enums.S_Code.sNTC,
                Aferir = false,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.TMP },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // The battery probe is the only temperature sensor with Aferir false.
                        // SensoresConfig sends it a disconnect frame only when it is found
                        // initialized, and StatusModulosSEN leaves it out of the readiness count.
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Its upper health limit is 50 ºC, lower than the 80 ºC used for the
                            // motors.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 50,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                    }
            });
            #endregion

            #region Sensores ENERGIA
            // First of seven power-bus sensors, ID_Num 11 to 17, that share one reading layout.
            // They differ in parameters and limits.
            Sensores.Add(new SensorModel()
            {
                ID = "AB3V",
                Descricao = "Corrente no Barramento 3V",
                ID_Num = 11,
                Componente = Enums.S_Code.sCOR,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // All seven bus sensors use I2C address 0x40 and are told apart by their
                        // Canal MUX value: 5, 4, 2, 3, 1, 6 and 7 for the 3, 5, 7.2, 12, 19, 24
                        // and 36 V buses. Three one-byte parameters go in this order: address,
                        // shunt, channel.
                        Descricao = "Endereço I2C",
                        Valor = "0x40",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Shunt",
                        Valor = "0",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "5",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Six values follow: voltage, current and power in Dados1 at indices
                            // 0–2, then energy, temperature and alarm code in Dados2 at indices
                            // 0–2. On this bus only voltage and current carry analise_health; the
                            // temperature has limits but no health flag.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 3.4,
                            minimo = 3,
                            nominal = 3.3,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            analise_health = true,
                            maximo = 500,
                            minimo = 50,
                            nominal = 100,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        },
                    }

            });
            #endregion

            #region Sensores ENERGIA
            // 5 V bus, ID_Num 12, with the same six-value layout as the 3 V bus.
            Sensores.Add(new SensorModel()
            {
                ID = "AB5V",
                Descricao = "Corrente no Barramento 5V",
                ID_Num = 12,
                Componente = Enums.S_Code.sCOR,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Same address and shunt as the 3 V bus; only the channel differs, at 4.
                        Descricao = "Endereço I2C",
                        Valor = "0x40",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Shunt",
                        Valor = "0",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "4",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Health limits here are 4.9 to 5.2 V and 50 to 1000 mA. Temperature
                            // again has no analise_health flag.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 5.2,
                            minimo = 4.9,
                            nominal = 5,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            analise_health = true,
                            maximo = 1000,
                            minimo = 50,
                            nominal = 300,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        },
                    }
            });
            #endregion

            #region Sensores ENERGIA
            // 7.2 V bus, ID_Num 13.
            Sensores.Add(new SensorModel()
            {
                ID = "AB7V2",
                Descricao = "Corrente no Barramento 7,2V",
                ID_Num = 13,
                Componente = Enums.S_Code.sCOR,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Channel 2, shunt 0, the same as the two lower-voltage buses.
                        Descricao = "Endereço I2C",
                        Valor = "0x40",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Shunt",
                        Valor = "0",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "2",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Its current range starts at 0 mA with nominal 10 mA, so zero current
                            // stays inside the health limits.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 7.4,
                            minimo = 7,
                            nominal = 7.2,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            analise_health = true,
                            maximo = 3000,
                            minimo = 0,
                            nominal = 10,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        },
                    }

            });
            #endregion

            #region Sensores ENERGIA
            // 12 V bus, ID_Num 14. From this bus up, the bus temperature also sets analise_health.
            Sensores.Add(new SensorModel()
            {
                ID = "AB12V",
                Descricao = "Corrente no Barramento 12V",
                ID_Num = 14,
                Componente = Enums.S_Code.sCOR,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Shunt value 2 here, unlike the 0 used for the 3 V to 7.2 V buses.
                        Descricao = "Endereço I2C",
                        Valor = "0x40",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Shunt",
                        Valor = "2",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "3",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Health limits: 11.5–12.5 V, 50–10000 mA, and 0–60 ºC for the
                            // temperature at Dados2 index 1.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 12.5,
                            minimo = 11.5,
                            nominal = 12,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            analise_health = true,
                            maximo = 10000,
                            minimo = 50,
                            nominal = 500,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            analise_health = true,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        },
                    }

            });
            #endregion

            #region Sensores ENERGIA
            // 19 V bus, ID_Num 15.
            Sensores.Add(new SensorModel()
            {
                ID = "AB19V",
                Descricao = "Corrente no Barramento 19V",
                ID_Num = 15,
                Componente = Enums.S_Code.sCOR,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Shunt 1 and channel 1.
                        Descricao = "Endereço I2C",
                        Valor = "0x40",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Shunt",
                        Valor = "1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Voltage band is narrow at 18.8–19.2 V; current band is 500–4000 mA.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 19.2,
                            minimo = 18.8,
                            nominal = 19,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            analise_health = true,
                            maximo = 4000,
                            minimo = 500,
                            nominal = 1500,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            analise_health = true,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        },
                    }

            });
            #endregion

            #region SENSORES DE ENERGIA
            // 24 V bus, ID_Num 16.
            Sensores.Add(new SensorModel()
            {
                ID = "AB24V",
                Descricao = "Corrente no Barramento 24V",
                ID_Num = 16,
                Componente = Enums.S_Code.sCOR,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Shunt 2 and channel 6.
                        Descricao = "Endereço I2C",
                        Valor = "0x40",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Shunt",
                        Valor = "2",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "6",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Current allowed up to 20000 mA with nominal 700 mA.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 24.3,
                            minimo = 23.8,
                            nominal = 24,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            analise_health = true,
                            maximo = 20000,
                            minimo = 100,
                            nominal = 700,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            analise_health = true,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        },
                    }
            });
            #endregion

            #region Sensores ENERGIA
            // 36 V bus, ID_Num 17. It is the only power sensor with Mandatorio true.
            Sensores.Add(new SensorModel()
            {
                ID = "AB36V",
                Descricao = "Corrente no Barramento 36V",
                ID_Num = 17,
                Componente = Enums.S_Code.sCOR,
                Aferir = true,
                Mandatorio = true,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Shunt 3 and channel 7.
                        Descricao = "Endereço I2C",
                        Valor = "0x40",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Shunt",
                        Valor = "3",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "7",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Widest voltage band of the buses, 31–42.5 V with nominal 37.5. The
                            // temperature nominal is 35 ºC rather than 25.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true,
                            maximo = 42.5,
                            minimo = 31,
                            nominal = 37.5,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            analise_health = true,
                            maximo = 75000,
                            minimo = 200,
                            nominal = 2500,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            analise_health = true,
                            maximo = 60,
                            minimo = 0,
                            nominal = 35,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        },
                    }
            });
            #endregion

            #region Sensores AMBIENTAIS
            // LUMI_A
            Sensores.Add(new SensorModel()
            {
                ID = "LUZABT",
                Descricao = "Luminosidade Ambiente",
                ID_Num = 31,
                Componente = Enums.S_Code.sLUZ,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Ambient light sensor at I2C address 0x29, followed by its channel
                        // parameter.
                        Descricao = "Endereço I2C",
                        Valor = "0x29",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                            {
                                // One light value with a health band of 50–80000 Lux.
                                funcao = FuncoesPinout.Iniciado,
                                posicao = CanMessagePosicaoDados.Status,
                                indice = 0
                            },
                            new SensorValoresLeituraModel()
                            {
                                funcao = FuncoesPinout.LuzAmbiente,
                                posicao = CanMessagePosicaoDados.Dados1,
                                indice = 0,
                                analise_health = true,
                                maximo = 80000,
                                minimo = 50,
                                nominal = 10000,
                                unidade_medida = "Lux"
                            },
                    }
            });

            // UV_A
            Sensores.Add(new SensorModel()
            {
                ID = "IUVABT",
                Descricao = "Indice de radiacao UV Ambiente",
                ID_Num = 32,
                Componente = Enums.S_Code.sIUV,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.LuzUV },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // The UV sensor takes only a channel parameter.
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                    new SensorValoresLeituraModel()
                        {
                            // UV index checked against 0–11 with nominal 5.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.LuzUV,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 0,
                        analise_health = true,
                        maximo = 11,
                        minimo = 0,
                        nominal = 5,
                        unidade_medida = "IUV"
                    },
                    }

            });

            // MQ2_A
            Sensores.Add(new SensorModel()
            {
                ID = "MQ2",
                Descricao = "Gas e Fumaca",
                ID_Num = 33,
                Componente = Enums.S_Code.sGAS,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.Gas },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // The two gas sensors share component code sGAS and differ in this Tipo
                        // byte: 0 here, 1 for the carbon monoxide sensor.
                        Descricao = "Tipo",
                        Valor = "0",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                {
                    new SensorValoresLeituraModel()
                    {
                        // Gas reading in PPM, health band 0–600.
                        funcao = FuncoesPinout.Iniciado,
                        posicao = CanMessagePosicaoDados.Status,
                        indice = 0
                    },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.Gas,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 0,
                        analise_health = true,
                        maximo = 600,
                        minimo = 0,
                        nominal = 50,
                        unidade_medida = "PPM"
                    },
                },

            });

            // MQ7_A
            Sensores.Add(new SensorModel()
            {
                ID = "MQ7",
                Descricao = "Monoxido de carbono",
                ID_Num = 34,
                Componente = Enums.S_Code.sGAS,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.Gas },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Tipo 1 marks the second gas sensor to the module.
                        Descricao = "Tipo",
                        Valor = "1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                {
                    new SensorValoresLeituraModel()
                    {
                        // Health band 0–400 PPM with nominal 25.
                        funcao = FuncoesPinout.Iniciado,
                        posicao = CanMessagePosicaoDados.Status,
                        indice = 0
                    },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.Gas,
                        posicao = CanMessagePosicaoDados.Dados1,
                        indice = 0,
                        analise_health = true,
                        maximo = 400,
                        minimo = 0,
                        nominal = 25,
                        unidade_medida = "PPM"
                    },
                },

            });

            // QL_V_A
            Sensores.Add(new SensorModel()
            {
                ID = "QLDABT",
                Descricao = "Qualidade do ar",
                ID_Num = 35,
                Componente = Enums.S_Code.sQAR,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Air quality sensor declares the I2C function but carries only a channel
                        // parameter, with no address entry.
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                    new SensorValoresLeituraModel()
                        {
                            // Five values are decoded: TVOC, eCO2 and AQI in Dados1 indices 0–2,
                            // and temperature and humidity in Dados2 indices 0–1. All five have
                            // health limits.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                            new SensorValoresLeituraModel()
                            {
                                funcao = FuncoesPinout.TVOC,
                                posicao = CanMessagePosicaoDados.Dados1 ,
                                indice = 0,
                                analise_health = true,
                                maximo = 1000,
                                minimo = 0,
                                nominal = 150,
                                unidade_medida = "PPB"
                            },
                            new SensorValoresLeituraModel()
                            {
                                funcao = FuncoesPinout.ECO2,
                                posicao = CanMessagePosicaoDados.Dados1 ,
                                indice = 1,
                                analise_health = true,
                                maximo = 2000,
                                minimo = 400,
                                nominal = 600,
                                unidade_medida = "PPM"
                            },
                            new SensorValoresLeituraModel()
                            {
                                funcao = FuncoesPinout.AQI,
                                posicao = CanMessagePosicaoDados.Dados1 ,
                                indice = 2,
                                analise_health = true,
                                maximo = 3,
                                minimo = 1,
                                nominal = 1.5,
                                unidade_medida = "AQI"
                            },
                            new SensorValoresLeituraModel()
                            {
                                funcao = FuncoesPinout.Temperatura,
                                posicao = CanMessagePosicaoDados.Dados2 ,
                                indice = 0,
                                analise_health = true,
                                maximo = 50,
                                minimo = 0,
                                nominal = 25,
                                unidade_medida = "ºC"
                            },
                            new SensorValoresLeituraModel()
                            {
                                funcao = FuncoesPinout.Umidade,
                                posicao = CanMessagePosicaoDados.Dados2 ,
                                indice = 1,
                                analise_health = true,
                                maximo = 90,
                                minimo = 20,
                                nominal = 60,
                                unidade_medida = "%"
                            },

                    }

            });

            // TH_A
            Sensores.Add(new SensorModel()
            {
                ID = "SHTABT",
                Descricao = "Temperatura e Umidade Ambiente",
                ID_Num = 36,
                Componente = Enums.S_Code.sSHT,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // The address parameter has Enviar false, so whether it is sent is left to
                        // how SensorModel builds its frame; the channel parameter keeps Enviar
                        // true.
                        Descricao = "Endereço I2C",
                        Valor = "0x44",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = false
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                {
                    new SensorValoresLeituraModel()
                        {
                            // Temperature and humidity share Dados1 at indices 0 and 1, with the
                            // same limits as the air quality sensor.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.Temperatura,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 0,
                        analise_health = true,
                        maximo = 50,
                        minimo = 0,
                        nominal = 25,
                        unidade_medida = "ºC"
                    },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.Umidade,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 1,
                        analise_health = true,
                        maximo = 90,
                        minimo = 20,
                        nominal = 60,
                        unidade_medida = "%"
                    },
                },

            });

            //RAIN_A
            Sensores.Add(new SensorModel()
            {
                ID = "CHVABT",
                Descricao = "Chuva",
                ID_Num = 37,
                Componente = Enums.S_Code.sCHV,
                Aferir = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.Chuva },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Rain sensor, with a single channel parameter.
                        Descricao = "Canal MUX",
                        Valor = "-1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                    new SensorValoresLeituraModel()
                        {
                            // Rain reading in percent, health band 0–100 with nominal 10.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.Chuva,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 0,
                        analise_health = true,
                        maximo = 100,
                        minimo = 0,
                        nominal = 10,
                        unidade_medida = "%"
                    },
                    }

            });
            #endregion

            #region Sensores MAGNETICOS
            // Four magnetic angle sensors, ID_Num 91–94. All are Aferir and Mandatorio true.
            Sensores.Add(new SensorModel()
            {
                ID = "MAGET",
                Descricao = "Angulo Direcional ET",
                ID_Num = 91,
                Componente = Enums.S_Code.sMAG,
                Aferir = true,
                Mandatorio = true,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // All four use I2C address 0x36 and are told apart by Canal MUX values 1
                        // to 4.
                        Descricao = "Endereço I2C",
                        Valor = "0x36",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "1",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                    new SensorValoresLeituraModel()
                        {
                            // Raw value and angle are decoded from Dados1 indices 0 and 1. Neither
                            // carries health limits.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.LeituraBruta,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 0,
                        unidade_medida=""
                    },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.LeituraAngulo,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 1,
                        unidade_medida="°"
                    },
                    }

            });

            // Second angle sensor, channel 2.
            Sensores.Add(new SensorModel()
            {
                ID = "MAGDT",
                Descricao = "Angulo Direcional DT",
                ID_Num = 92,
                Componente = Enums.S_Code.sMAG,
                Aferir = true,
                Mandatorio = true,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Same address as the other angle sensors.
                        Descricao = "Endereço I2C",
                        Valor = "0x36",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "2",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                    new SensorValoresLeituraModel()
                        {
                            // Same three-entry reading layout as MAGET.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.LeituraBruta,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 0,
                        unidade_medida=""
                    },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.LeituraAngulo,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 1,
                        unidade_medida="°"
                    },
                    }

            });

            // Third angle sensor, channel 3.
            Sensores.Add(new SensorModel()
            {
                ID = "MAGEF",
                Descricao = "Angulo Direcional EF",
                ID_Num = 93,
                Componente = Enums.S_Code.sMAG,
                Aferir = true,
                Mandatorio = true,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Address 0x36, shared by all four angle sensors.
                        Descricao = "Endereço I2C",
                        Valor = "0x36",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "3",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                    new SensorValoresLeituraModel()
                        {
                            // Same reading layout as the other angle sensors.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.LeituraBruta,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 0,
                        unidade_medida=""
                    },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.LeituraAngulo,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 1,
                        unidade_medida="°"
                    },
                    }

            });

            // Fourth angle sensor, channel 4.
            Sensores.Add(new SensorModel()
            {
                ID = "MAGDF",
                Descricao = "Angulo Direcional DF",
                ID_Num = 94,
                Componente = Enums.S_Code.sMAG,
                Aferir = true,
                Mandatorio = true,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.I2C },
                Parametros = new List<SensorParametroModel>
                {
                    new SensorParametroModel()
                    {
                        // Address shared with the other angle sensors; only the channel below
                        // differs.
                        Descricao = "Endereço I2C",
                        Valor = "0x36",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },
                    new SensorParametroModel()
                    {
                        Descricao = "Canal MUX",
                        Valor = "4",
                        QtdBytes = 1,
                        Escalar = false,
                        Enviar = true
                    },

                },
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                    new SensorValoresLeituraModel()
                        {
                            // Last angle sensor; its readings match the other three.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.LeituraBruta,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 0,
                        unidade_medida=""
                    },
                    new SensorValoresLeituraModel()
                    {
                        funcao = FuncoesPinout.LeituraAngulo,
                        posicao = CanMessagePosicaoDados.Dados1 ,
                        indice = 1,
                        unidade_medida="°"
                    },
                    }

            });
            #endregion


            // Sensor list assigned after all entries are added; list order becomes config frame
            // order in SensoresConfig.
            baseData.Sensores = Sensores;
            #endregion

            #region SERVOS
            // Four brake servos. _AnguloControle is the target angle VerificaControleLeitura
            // enforces, and Incremental selects the reset angle LimparDados restores: 0 if true,
            // 180 if false.
            var Servos = new List<SensorServoModel>();

            //Freio Motor ET
            Servos.Add(new SensorServoModel()
            {
                ID = "FROET",
                ID_Num = 41,
                Descricao = "Freio Motor ET",
                Componente = Enums.S_Code.sFRO,
                Controlar = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.ServoFreio },
                _AnguloControle = 0,
                Incremental = true,
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Servo readings: started flag, then the read-back angle at Dados1
                            // index 0. VerificaControleLeitura compares that angle with
                            // _AnguloControle.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.ServoAnguloLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true
                        },
                    }
            });

            //Freio Motor EF
            Servos.Add(new SensorServoModel()
            {
                ID = "FROEF",
                ID_Num = 42,
                Descricao = "Freio Motor EF",
                Componente = Enums.S_Code.sFRO,
                Controlar = false,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.ServoFreio },
                _AnguloControle = 0,
                Incremental = true,
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // This servo has Controlar false. ServosConfig sends it only a
                            // disconnect when found initialized, and neither the control loop nor
                            // StatusModulosSEN considers it.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.ServoAnguloLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true
                        },
                    }
            });

            //Freio Motor DT
            Servos.Add(new SensorServoModel()
            {
                ID = "FRODT",
                ID_Num = 43,
                Descricao = "Freio Motor DT",
                Componente = Enums.S_Code.sFRO,
                Controlar = true,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.ServoFreio },
                _AnguloControle = 180,
                Incremental = false,
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Right rear servo: controlled, starts at 180 and is not incremental,
                            // so a reset returns it to 180.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.ServoAnguloLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true
                        },
                    }
            });

            //Freio Motor DF
            Servos.Add(new SensorServoModel()
            {
                ID = "FRODF",
                ID_Num = 44,
                Descricao = "Freio Motor DF",
                Componente = Enums.S_Code.sFRO,
                Controlar = false,
                Mandatorio = false,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.ServoFreio },
                _AnguloControle = 180,
                Incremental = false,
                ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // Same read-back layout as the other brake servos.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel()
                        {
                            funcao = FuncoesPinout.ServoAnguloLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            analise_health = true
                        },
                    }
            });

            // Servo list is now complete.
            baseData.Servos = Servos;
            #endregion

            #region RELES
            // No relays by default, so RelesConfig and the relay loop in VerificaControleLeitura
            // find nothing unless relays are added elsewhere.
            baseData.Reles = new List<SensorReleModel>();
            #endregion

            #region LORA
            // Replaces the initializer's radio service with one flagged not connected and not
            // configured. ParametrosSet holds the settings to write and ParametrosGet starts empty
            // for values read back. It lists six pin functions for the radio.
            baseData.loRaService = new LoRaEspService()
            {
                ID = "LoRa",
                ID_Num = Variaveis.ID_Num_sLRA,
                Componente = Enums.S_Code.sLRA,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.ENA, FuncoesPinout.M0, FuncoesPinout.M1, FuncoesPinout.Aux, FuncoesPinout.RX, FuncoesPinout.TX },
                Conectado = false,
                Configurado = false,
                ParametrosSet = new LoRaParametrosModel()
                {
                    address = 2,
                    airRate = 0,
                    baudRate = 96,
                    parity = 0,
                    packetSize = 192,
                    power = 0,
                    tranMode = 64,
                    worCycle = 3,
                    channelRssi = 0,
                    lbt = 0,
                    packetRssi = 0,
                    channel = 65,
                    key = 0
                },
                ParametrosGet = new LoRaParametrosModel()
            };
            #endregion

            // Adds one camera placeholder per configured ground camera. A count of zero or less
            // adds none.
            for (var i = 0; i < Variaveis.OperacaoEmAndamento.Parametros.QtdCamerasSolo; i++)
                baseData.CamerasSolo.Add(new OAKCameraModel());

            // The returned model has the Pinout, timer and readings still unset.
            return baseData;
        }

        /// <summary>
        /// Resets runtime state before polling starts. The argument must be a SensoriamentoModel
        /// (or derived): the as-cast gives null otherwise, and the next line dereferences it.
        /// </summary>
        public void LimparDados<T>(T _dados)
        {
            var Dados = _dados as SensoriamentoModel;
            // A fresh reply object clears the last-response time, so Conectado turns false until
            // the module answers again.
            Dados.DadosLeitura = new SensoriamentoMensagemJsonModel();
            // Relays return to off, and servos to their rest angle, 0 for incremental and 180
            // otherwise. This matches the factory's initial angles, so the control loop then
            // drives the hardware back to rest.
            Dados.Reles.ForEach(x => x.StatusControle = Enums.Estado.Desligado);
            Dados.Servos.ForEach(x => x._AnguloControle = x.Incremental ? 0 : 180);
            // The radio and camera resets act on this instance's service and on the static worker
            // services, not on the argument. IniciarRegistrador passes this, so both are the same
            // there.
            loRaService.Conectado = false;
            loRaService.Configurado = false;
            loRaService.ParametrosGet.UltimaLeitura = default(DateTime);
            loRaService.MensagensRecebidasAvulsas = new List<LoRaMensagemModel>();
            VisualWorkerService.DadosLeitura.CameraFrames = new Dictionary<CameraFrameType, OAKCameraFrameModel>();
            WeedWorkerService.DadosLeitura.CameraFrames = new Dictionary<CameraFrameType, OAKCameraFrameModel>();

            // Runs last, so every reading starts empty after the state above is reset.
            ReiniciarLeituras(Dados);
        }

        /// <summary>
        /// Gives every reading of every relay, LED, sensor and servo a new value holder. Older
        /// values cannot then satisfy the read-back comparisons in VerificaControleLeitura.
        /// </summary>
        public void ReiniciarLeituras(SensoriamentoModel Dados)
        {
            Dados.Reles.ForEach(x => { x.ValoresLeituras.ForEach(l => l.atual = new CanCommandFreqModel<object>()); });
            Dados.Sinaleiros.ForEach(x => { x.ValoresLeituras.ForEach(l => l.atual = new CanCommandFreqModel<object>()); });
            Dados.Sensores.ForEach(x => { x.ValoresLeituras.ForEach(l => l.atual = new CanCommandFreqModel<object>()); });
            Dados.Servos.ForEach(x => { x.ValoresLeituras.ForEach(l => l.atual = new CanCommandFreqModel<object>()); });
        }

        /// <summary>
        /// Probes the module. It needs an open CAN link and an operation with a sensing device;
        /// otherwise it returns false without sending anything.
        /// </summary>
        public async Task<bool> VerificaDispositivoConectado()
        {
            if (!CanService.IsConnected)
                return false;

            if (Variaveis.OperacaoEmAndamento.DispSen == null)
                return false;

            // Registered before the status request is queued, so a reply arriving at the receive
            // address has a handler waiting.
            CanService.RegistrarHandler(_EnderecoCAN_Rx, _SenHandler);

            // Asks for the module's status and waits for a reply.
            RequisitarDadosModulo(Variaveis.ID_Num_sMOD, CanMessagePosicaoDados.Status, CanMessagePosicaoDados.Status, true);

            // Only replies answered after this instant count as proof that the module is present.
            DateTime Inicio = DateTime.Now;

            // Waits on the reply time stored in the operation's sensing device, not in this
            // instance. The Conectado check below reads this instance, so the two are expected to
            // be the same object.
            await FuncoesGlobais.AguardarCondicaoAsync(() =>
                Variaveis.OperacaoEmAndamento.DispSen.Dados.DadosLeitura.UltimoComandoRespondido > Inicio);

            // On success, the module is recorded as mapped, then sent its full configuration in
            // connect mode.
            if (Conectado)
            {
                DefinirDispositivo();
                Variaveis.OperacaoEmAndamento.DispSen?.EnviarProtocolosConfiguracao(true);
            }

            return Conectado;
        }

        /// <summary>
        /// Adds this module to the mapped-device list only once for each pair of reported device
        /// type and Mod_ID. Calling it again after a reconnect changes nothing.
        /// </summary>
        private void DefinirDispositivo()
        {
            if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == this.DadosLeitura.Dispositivo && x.Mod_ID == Modulo_ID))
            {
                SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel
                {
                    Endereco = CanService._portName,
                    Dispositivo = this.DadosLeitura.Dispositivo,
                    Versao = DadosLeitura.Versao.ToString(),
                    Mod_ID = Modulo_ID

                });

                // The calibration flags for this module start empty only when the mapping is first
                // created; existing calibration state survives repeat calls.
                Variaveis.OperacaoEmAndamento.ModsCalibragem[Dispositivo] = new Dictionary<string, bool>();
            }
            
        }

        /// <summary>
        /// Queues a request with no payload on the operation's sensing device. If that device is
        /// null the request is dropped silently.
        /// </summary>
        public void RequisitarDadosModulo(int ID_Num, CanMessagePosicaoDados posicaoTx, CanMessagePosicaoDados posicaoRx, bool aguardaResposta)
        {
            Variaveis.OperacaoEmAndamento.DispSen?.AdicionarMensagemFila(ID_Num, posicaoTx, posicaoRx, null, aguardaResposta);
        }

        /// <summary>
        /// Collects every frame needed to bring the module to the state Conectar asks for, in this
        /// order: module, LEDs, servos, relays, sensors, radio. Each tuple has the target ID_Num,
        /// the CAN data position and the bytes.
        /// </summary>
        public List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> ProtocoloConfiguracao(bool Conectar)
        {
            var ProtocoloConfig = new List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)>();

            // MODULO
            if (!DadosLeitura.Conectado)
            {
                // The module frame is added only while the module is not marked connected, so a
                // healthy module is not reconfigured.
                var ProtocoloConfigModulo = ModConfig(Conectar);
                // A module not yet connected gets its own frame first, before any component frame.
                ProtocoloConfig.AddRange(ProtocoloConfigModulo);
            }

            // CONFIGURAR VARIAVEIS ENVIO CONFIG
            bool ConfigurarTodos = !DadosLeitura.Conectado && Conectar;

            // SINALEIROS
            var ProtocoloConfigSinaleiros = SinaleirosConfig(Conectar, ConfigurarTodos);
            // LEDs are configured right after the module frame.
            ProtocoloConfig.AddRange(ProtocoloConfigSinaleiros);

            // SERVOS
            var ProtocoloConfigServos = ServosConfig(Conectar, ConfigurarTodos);
            // Servo frames come next, before relays and sensors.
            ProtocoloConfig.AddRange(ProtocoloConfigServos);

            // RELES
            var ProtocoloConfigReles = RelesConfig(Conectar, ConfigurarTodos);
            // Relay frames; empty with the factory defaults.
            ProtocoloConfig.AddRange(ProtocoloConfigReles);

            // SENSORES
            var ProtocoloConfigSensores = SensoresConfig(Conectar, ConfigurarTodos);
            // Sensor frames come after all actuators.
            ProtocoloConfig.AddRange(ProtocoloConfigSensores);

            // The radio is added only if the operation lists the LoRa module as mandatory and in
            // use. Even then it needs a reason: the radio is not connected, not configured, or
            // everything is being reconfigured.
            if (Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios.Any(x => x.Dispositivo == Enums.T_Code.Lra && x.Mandatorio && x.Utilizar) && ((!loRaService.Conectado || !loRaService.Configurado) || ConfigurarTodos))
            {
                // LORA
                var ProtocoloConfigLora = loRaService.ProtocoloConfiguracao(Pinout, Conectar);
                // Radio frames always go last.
                ProtocoloConfig.AddRange(ProtocoloConfigLora);
            }

            // An empty list means every component already matches the requested state.
            return ProtocoloConfig;
        }

        /// <summary>
        /// Builds the single module frame: connect flag, period divided by 10, data-request flag,
        /// radio base address, then the pin protocol for SDA and SCL.
        /// </summary>
        private List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> ModConfig(bool Conectar)
        {
            // The (byte) cast means only periods up to 2550 ms fit. The default 1000 ms is sent as
            // 100.
            var ConfigBytes = new List<byte>
            {
                Convert.ToByte(Conectar ? 1 : 0),
                (byte)(_TaxaAmostragem/10),
                Convert.ToByte(RequisitarDados ? 1 : 0),
                LoRaParametrosBase.address
            };

            // Pin bytes are appended after the four fixed bytes, so the module reads them from
            // offset 4.
            ConfigBytes.AddRange(PinoutModel.PinoProtocolo(Pinout, Funcoes));

            // Sent to the module's own ID_Num at the Config1 position.
            return new List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> { (ID_Num: Variaveis.ID_Num_sMOD, posicaoTx: CanMessagePosicaoDados.Config1, ProtocoloConfiguracao: ConfigBytes.ToArray()) };
        }

        /// <summary>
        /// Selects sensors that need a frame. A measured sensor (Aferir) is chosen when all are
        /// being configured or when its Inicializado differs from Conectar. An unmeasured sensor is
        /// chosen only if it is initialized, so it can be shut off. Example: Conectar true on a
        /// connected module skips measured sensors already initialized and connects the rest.
        /// </summary>
        public List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> SensoresConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> ProtocoloConfigSensores = new List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)>();
            // The && clauses bind tighter than ||, so the filter groups as the two cases described
            // above.
            foreach (var Sensor in Sensores.Where(x => x.Aferir == true && (ConfigurarTodos || x.Inicializado != Conectar) || x.Aferir == false && x.Inicializado))
            {
                var ConectarSensor = Conectar;

                // CASO SEJA INICIALIZADO E PRECISE NÃO SE CONECTAR
                if (!Sensor.Aferir && Sensor.Inicializado)
                {
                    // An unmeasured sensor that is still running is always sent a disconnect,
                    // whatever Conectar says.
                    ConectarSensor = false;
                }

                // The sensor builds its own frame and chooses the data position. Passing the
                // module code lets the sensor encode for this device.
                var (posicaoTx, sensorProtocolo) = Sensor.ProtocoloConfiguracao(Pinout, ConectarSensor, this.Dispositivo);
                // A null protocol means the sensor has nothing to send, and it is skipped.
                if (sensorProtocolo != null)
                {
                    ProtocoloConfigSensores.Add((ID_Num: Sensor.ID_Num, posicaoTx: posicaoTx, ProtocoloConfiguracao: sensorProtocolo));
                }
            }

            return ProtocoloConfigSensores;
        }

        /// <summary>
        /// LEDs have no control flag. Each one is configured when all are being reconfigured or
        /// when its Inicializado differs from Conectar.
        /// </summary>
        private List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> SinaleirosConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> ProtocoloConfigSinaleiros = new List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)>();
            foreach (var Sinaleiro in Sinaleiros.Where(x => ConfigurarTodos || x.Inicializado != Conectar))
            {
                // Every chosen LED is sent the requested state directly; there is no
                // forced-disconnect case.
                var (posicaoTx, sinaleiroProtocolo) = Sinaleiro.ProtocoloConfiguracao(Pinout, Conectar);
                if (sinaleiroProtocolo != null)
                {
                    ProtocoloConfigSinaleiros.Add((ID_Num: Sinaleiro.ID_Num, posicaoTx: posicaoTx, ProtocoloConfiguracao: sinaleiroProtocolo));
                }
            }

            return ProtocoloConfigSinaleiros;
        }

        /// <summary>
        /// Same selection rule as the sensors, with Controlar in place of Aferir.
        /// </summary>
        private List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> RelesConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> ProtocoloConfigReles = new List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)>();
            foreach (var Rele in Reles.Where(x => x.Controlar && (ConfigurarTodos || x.Inicializado != Conectar) || !x.Controlar && x.Inicializado))
            {
                var ConectarRele = Conectar;

                // CASO SEJA INICIALIZADO E PRECISE NÃO SE CONECTAR
                if (!Rele.Controlar && Rele.Inicializado)
                {
                    // An uncontrolled relay that is still running is sent a disconnect.
                    ConectarRele = false;
                }

                var (posicaoTx, releProtocolo) = Rele.ProtocoloConfiguracao(Pinout, ConectarRele);
                if (releProtocolo != null)
                {
                    ProtocoloConfigReles.Add((ID_Num: Rele.ID_Num, posicaoTx: posicaoTx, ProtocoloConfiguracao: releProtocolo));
                }
            }

            return ProtocoloConfigReles;
        }

        /// <summary>
        /// Same selection rule as the relays. With the defaults, FROEF and FRODF are only ever sent
        /// disconnects.
        /// </summary>
        private List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> ServosConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)> ProtocoloConfigServos = new List<(int ID_Num, CanMessagePosicaoDados posicaoTx, byte[] ProtocoloConfiguracao)>();
            foreach (var Servo in Servos.Where(x => x.Controlar && (ConfigurarTodos || x.Inicializado != Conectar) || !x.Controlar && x.Inicializado))
            {
                var ConectarServo = Conectar;

                // CASO SEJA INICIALIZADO E PRECISE NÃO SE CONECTAR
                if (!Servo.Controlar && Servo.Inicializado)
                {
                    // An uncontrolled servo that is initialized receives a disconnect rather than
                    // Conectar.
                    ConectarServo = false;
                }

                // The servo's frame is built from the shared Pinout.
                var (posicaoTx, servoProtocolo) = Servo.ProtocoloConfiguracao(Pinout, ConectarServo);
                if (servoProtocolo != null)
                {
                    ProtocoloConfigServos.Add((ID_Num: Servo.ID_Num, posicaoTx: posicaoTx, ProtocoloConfiguracao: servoProtocolo));
                }
            }

            return ProtocoloConfigServos;
        }

        /// <summary>
        /// Starts polling only if no timer is running. Calling it twice does not reset data or
        /// create a second timer.
        /// </summary>
        public void IniciarRegistrador()
        {
            if (tmrRegistrador?.IsRunning != true)
            {
                // State is cleared before the timer exists, so the first tick sees empty readings
                // and rest angles.
                LimparDados(this);

                // Disposes any previous, stopped timer before replacing it.
                PararRegistrador();

                // The timer is named after the module code and starts with the current period.
                // Each tick re-reads the period.
                tmrRegistrador = new AsyncTaskTimerModel($"tmrRegistrador_{Enums.T_Code.Sen}", async () => await tmrRegistrador_Tick(), _TaxaAmostragem);
                tmrRegistrador.Start();
            }
        }

        /// <summary>
        /// Disposes the timer but keeps the reference, so IniciarRegistrador decides by IsRunning
        /// whether to start again.
        /// </summary>
        public void PararRegistrador()
        {
            tmrRegistrador?.Dispose();
        }

        /// <summary>
        /// One polling cycle. It does nothing while the application is closing.
        /// </summary>
        public async Task tmrRegistrador_Tick()
        {
            if (Variaveis.Fechando)
                return;

            // Re-applies the period each tick, so a change to _TaxaAmostragem takes effect on the
            // next cycle.
            tmrRegistrador.SetInterval(_TaxaAmostragem);

            // Envia novamente as configurações caso perca a conexão com o módulo
            if (SerialService.DispositivosMapeados.Any(x => x.Dispositivo == Enums.T_Code.Sen) && _VezesLeituraReconexao >= _TempoReconexaoComponentes)
            {
                // Resends connect-mode configuration once the counter reaches 5 and the module is
                // mapped. Counting from 0, five ticks raise it to 5 and the sixth resends, so at
                // 1000 ms this happens about every 6 s.
                Variaveis.OperacaoEmAndamento.DispSen?.EnviarProtocolosConfiguracao(true);

                _VezesLeituraReconexao = 0;
            }
            else
            {
                _VezesLeituraReconexao++;
            }

            // Polling and output control run only while the decoded reply says the module is
            // connected.
            if (DadosLeitura.Conectado)
            {
                if (RequisitarDados)
                {
                    // Asks for all data in one request, replies awaited.
                    RequisitarDadosModulo(Variaveis.ID_Num_sTOD, CanMessagePosicaoDados.DadosAll, CanMessagePosicaoDados.DadosAll, true);
                }

                // Runs after the data request is queued, so it compares against the readings from
                // earlier replies.
                VerificaControleLeitura();
            }

            // Runs whatever the connection state, so timeouts are applied even when the module has
            // stopped answering.
            AtualizaComponentesIniciados();
        }

        /// <summary>
        /// Returns whether the module is ready, plus the IDs of components blocking readiness. Null
        /// lists count as empty.
        /// </summary>
        public (bool, List<string>) StatusModulosSEN()
        {
            var SensoresAferir = Sensores?.Where(x => x.Aferir)?.ToList();
            var SensoresUnconform = SensoresAferir?.Where(x => !x.Liberado)?.ToList();
            // True when at least one measured sensor is released. Example: 10 measured with 3 not
            // released gives 3 < 10, ready. With no measured sensors, 0 < 0 is false, so the
            // module reports not ready.
            var modSENCount = (SensoresUnconform?.Count ?? 0) < (SensoresAferir?.Count ?? 0);

            var SensoresSinaleiros = Sinaleiros?.ToList();
            var SinaleirosInatingiveis = SensoresSinaleiros?.Where(x => !x.Inicializado)?.ToList();
            // Every LED must be initialized. A null or empty list counts as ready.
            var modSLNReady = !(SinaleirosInatingiveis?.Any() ?? false);

            var SensorReles = Reles?.Where(x => x.Controlar)?.ToList();
            var RelesUnconform = SensorReles?.Where(x => !x.Liberado)?.ToList();
            // Only controlled relays count, and all of them must be released.
            var modRLEReady = !(RelesUnconform?.Any() ?? false);

            var SensorServos = Servos?.Where(x => x.Controlar)?.ToList();
            var ServosUnconform = SensorServos?.Where(x => !x.Liberado)?.ToList();
            // Only controlled servos count, and all of them must be released.
            var modFROReady = !(ServosUnconform?.Any() ?? false);

            bool modReady = modSLNReady && modSENCount && modRLEReady && modFROReady;
            // Union removes duplicate IDs across the four groups.
            var modInativos = (SensoresUnconform?.Select(x => x.ID) ?? new List<string>()).Union(
                SinaleirosInatingiveis?.Select(x => x.ID) ?? new List<string>()).Union(
                RelesUnconform?.Select(x => x.ID) ?? new List<string>()).Union(
                ServosUnconform?.Select(x => x.ID) ?? new List<string>()).ToList();

            return (modReady, modInativos);
        }

        /// <summary>
        /// Compares each output's read-back command value with the wanted state, and sends a
        /// command where they differ. Values unbox as int?, so a stored value must be null or a
        /// boxed int. Null becomes 0 through GetValueOrDefault.
        /// </summary>
        private void VerificaControleLeitura()
        {
            #region Sinaleiros
            // LEDs are found by ID string and must be initialized. A missing one gives null and is
            // skipped below.
            var SinaleiroOperacao = Sinaleiros.FirstOrDefault(x => x.ID == "LEDOP" && x.Inicializado);
            var SinaleiroAutomatico = Sinaleiros.FirstOrDefault(x => x.ID == "LEDAT" && x.Inicializado);
            var SinaleiroManual = Sinaleiros.FirstOrDefault(x => x.ID == "LEDMN" && x.Inicializado);
            // Wanted behaviour for the operation LED, from the current operation status.
            var ComportamentoLedAtual = VariaveisEquipamento.ComportamentoLedPorStatus();

            var atual = SinaleiroOperacao?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDComando)?.atual?.valor;
            var LedOP = ((int?)atual).GetValueOrDefault();
            // Sends when either the stored behaviour or the read-back value differs. The new
            // behaviour is sent but not stored on the LED here.
            if (SinaleiroOperacao != null && (!SinaleiroOperacao.Comportamento.Equals(ComportamentoLedAtual) || LedOP != (int)ComportamentoLedAtual.statusLED))
            {
                GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sLED, SinaleiroOperacao.ID, ComportamentoLedAtual, false);
            }

            // The automatic LED should be on exactly when automatic movement is enabled.
            var StatusLedLigar = Variaveis.OperacaoEmAndamento.Parametros.Controle.MovimentoAutomatico ? Enums.StatusLED.Ligado : Enums.StatusLED.Desligado;
            atual = SinaleiroAutomatico?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDComando)?.atual?.valor;
            var LedAT = ((int?)atual).GetValueOrDefault();
            if (SinaleiroAutomatico != null && (!SinaleiroAutomatico.Comportamento.statusLED.Equals(StatusLedLigar) || LedAT != (int)StatusLedLigar))
            {
                // The desired state is stored before sending, so the next tick compares against
                // it.
                SinaleiroAutomatico.Comportamento.statusLED = StatusLedLigar;
                GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sLED, SinaleiroAutomatico.ID, SinaleiroAutomatico.Comportamento, false);
            }

            // The manual LED should be on only when the operation mode is Manual.
            StatusLedLigar = Variaveis.OperacaoEmAndamento.Modo == Enums.ModoOperacao.Manual ? Enums.StatusLED.Ligado : Enums.StatusLED.Desligado;
            atual = SinaleiroManual?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDComando)?.atual?.valor;
            var LedMN = ((int?)atual).GetValueOrDefault();
            if (SinaleiroManual != null && (!SinaleiroManual.Comportamento.statusLED.Equals(StatusLedLigar) || LedMN != (int)StatusLedLigar))
            {
                // Stored first, then sent, as with the automatic LED.
                SinaleiroManual.Comportamento.statusLED = StatusLedLigar;
                GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sLED, SinaleiroManual.ID, SinaleiroManual.Comportamento, false);
            }
            #endregion

            #region Reles
            // Skips relays marked for external control, along with uncontrolled or uninitialized
            // ones.
            foreach (var Rele in Reles.Where(x => x.Controlar && x.Inicializado && !x.ControleExterno))
            {
                atual = Rele.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura)?.atual?.valor;
                int StatusRele = ((int?)atual).GetValueOrDefault();
                // Sends the wanted state whenever the read-back differs. With no reading yet, 0 is
                // compared.
                if (StatusRele != (int)Rele.StatusControle)
                {
                    GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sRLE, Rele.ID, Rele.StatusControle, false);
                }
            }

            #endregion

            #region Servos
            // Only controlled, initialized servos are driven.
            foreach (var Angulo in Servos.Where(x => x.Controlar && x.Inicializado))
            {
                atual = Angulo.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor;
                int AnguloControle = ((int?)atual).GetValueOrDefault();
                // Resends the target angle on every tick until the read-back matches.
                if (AnguloControle != Angulo._AnguloControle)
                {
                    GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sFRO, Angulo.ID, Angulo._AnguloControle, false);
                }
            }

            #endregion
        }

        /// <summary>
        /// Applies the staleness timeout to the module and to every component, using one timestamp
        /// so all comparisons agree.
        /// </summary>
        private void AtualizaComponentesIniciados()
        {
            DateTime Agora = DateTime.Now;
            // The non-short-circuit & evaluates both sides. The module is dropped when its reply
            // is exactly TempoLimiteConexao old or older.
            if (!(DadosLeitura.UltimoComandoRespondido.AddMilliseconds(TempoLimiteConexao) > Agora) & DadosLeitura.Conectado)
            {
                DadosLeitura.Conectado = false;
            }

            // A component is dropped only when its last reading is strictly older than the window.
            // Exactly 8000 ms old still counts as alive, unlike the module check above.
            foreach (var ComponenteSinaleiro in Sinaleiros
                .Where(x =>
                x.Inicializado &&
                x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                // Clearing Inicializado makes the LED eligible for reconfiguration and removes it
                // from the control checks.
                ComponenteSinaleiro.Inicializado = false;
            }

            foreach (var ComponenteRele in Reles
                .Where(x =>
                x.Inicializado &&
                x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                // An uninitialized relay is picked up again by RelesConfig on the next config
                // pass.
                ComponenteRele.Inicializado = false;
            }

            foreach (var ComponenteServo in Servos
                .Where(x =>
                x.Inicializado &&
                x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                // Servo leaves the control loop until it reports again.
                ComponenteServo.Inicializado = false;
            }

            foreach (var ComponenteSensor in Sensores
                .Where(x =>
                x.Inicializado &&
                x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                // Sensor becomes a candidate for a connect frame in SensoresConfig.
                ComponenteSensor.Inicializado = false;
            }
        }

        /// <summary>
        /// Sets connection flags from the module health record stored under the module's key in
        /// RedisService, instead of from reply times.
        /// </summary>
        public void AtualizarStatusComponentes()
        {
            var statusInicial = new List<Enums.StatusModulo> { Enums.StatusModulo.Desconectado, Enums.StatusModulo.Falha };
            var moduloStatus = RedisService.GetField<ManagerWorkerMessageResponseModulosPendentesSaudeModel>(RedisService.ModKey(Enums.T_Code.Sen), "saude");

            // Connected unless the status is Desconectado or Falha. A missing record is treated as
            // Desconectado.
            DadosLeitura.Conectado = !statusInicial.Contains(moduloStatus?.status ?? Enums.StatusModulo.Desconectado);
            if (DadosLeitura.Conectado)
            {
                // Builds one entry per sensor and servo. Union drops entries equal in group,
                // component and ID_Num, since anonymous types compare by value.
                var sensores = Sensores
                    .Select(x => new { Chave = "sensores", x.Componente, x.ID_Num })
                    .Union(Servos.Select(x => new { Chave = "servos", x.Componente, x.ID_Num })).ToList();

                foreach (var sensor in sensores)
                {
                    var sensorBase = sensor.Chave;
                    var sensorComponente = (int)sensor.Componente;
                    var sensorIdNum = sensor.ID_Num;

                    // Key is group.component-number.ID_Num, and the health field adds .saude. For
                    // example, servo FROET gives servos.<component as int>.41.saude.
                    var sensorKey = string.Format("{0}.{1}.{2}", sensorBase, sensorComponente, sensorIdNum);
                    var moduloStatusSensor = RedisService.GetField<ManagerWorkerMessageResponseModulosPendentesSaudeModel>(RedisService.ModKey(Enums.T_Code.Sen), $"{sensorKey}.saude");
                    var sensorConectado = !statusInicial.Contains(moduloStatusSensor?.status ?? Enums.StatusModulo.Desconectado);
                    switch (sensorBase)
                    {
                        case "sensores":
                            // Matching is by ID_Num alone, so with duplicate numbers only the
                            // first entry is updated. LEDs and relays are not refreshed in this
                            // branch.
                            Sensores.FirstOrDefault(x => x.ID_Num == sensor.ID_Num).Inicializado = sensorConectado;
                            break;
                        case "servos":
                            Servos.FirstOrDefault(x => x.ID_Num == sensor.ID_Num).Inicializado = sensorConectado;
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // When the module is down, every component of all four kinds is cleared, so
                // nothing stays initialized.
                foreach (var ComponenteSinaleiro in Sinaleiros.Where(x => x.Inicializado))
                {
                    ComponenteSinaleiro.Inicializado = false;
                }

                foreach (var ComponenteRele in Reles.Where(x => x.Inicializado))
                {
                    ComponenteRele.Inicializado = false;
                }

                foreach (var ComponenteServo in Servos.Where(x => x.Inicializado))
                {
                    ComponenteServo.Inicializado = false;
                }

                foreach (var ComponenteSensor in Sensores.Where(x => x.Inicializado))
                {
                    ComponenteSensor.Inicializado = false;
                }
            }
        }

    }
}
