/*
 * Keeps the sensing module's settings and live state and turns them into CAN traffic.
 * CarregarParametrosIniciais builds a default instance with sinaleiros, sensors, servos, an empty
 * relay list and loRaService settings, and ProtocoloConfiguracao gathers configuration messages
 * for parts that still need switching on or off. VerificaDispositivoConectado registers
 * _SenHandler, queues a status request and, once an answer arrives, maps the device and sends
 * configuration. The registrar timer then, tick by tick, polls data, periodically resends
 * configuration, corrects outputs and clears stale Inicializado flags. Requests go through the
 * shared Variaveis.OperacaoEmAndamento.DispSen, which must be set first.
 */
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using LanveVio;
using LanveVio.Models.Operadores;

namespace LanveVio.Models.Modules
{
    using static LanveVio.Services.CanManager;
    /// <summary>
    /// Inherits from DispositivoBaseModel; the members below hold both the default configuration
    /// and the live readings for the sensing module.
    /// </summary>
    public class SensoriamentoModel : DispositivoBaseModel
    {
        /// <summary>
        /// Identifies this module as T_Code.Sen; ConexaoAtiva looks it up in the health list and
        /// SensoresConfig passes it to each sensor's configuration builder.
        /// </summary>
        public Enums.T_Code Dispositivo { get; set; } = Enums.T_Code.Sen;
        /// <summary>
        /// Holds the enum name text of T_Code.Sen, that is "Sen"; DefinirDispositivo uses it as
        /// Mod_ID both to detect an existing mapping and in the entry it adds.
        /// </summary>
        public string Modulo_ID { get; set; } = Enums.T_Code.Sen.ToString();
        /// <summary>
        /// Default CAN addresses; of the two, only _EnderecoCAN_Rx is read here, as the address
        /// VerificaDispositivoConectado registers _SenHandler on. CarregarParametrosIniciais
        /// overrides the receive default of 0x12 with 0x11, so instances built there use 0x11 for
        /// both.
        /// </summary>
        public byte _EnderecoCAN_Tx { get; set; } = 0x11;
        public byte _EnderecoCAN_Rx { get; set; } = 0x12;
        /// <summary>
        /// Sampling period in milliseconds; the default 1000 gives one tick per second. It sets the
        /// registrar timer interval, the Conectado window and FrequenciaBase, and divided by 10 it
        /// becomes the second byte of the module configuration message.
        /// </summary>
        public int _TaxaAmostragem { get; set; } = 1000;
        /// <summary>
        /// When true, each tick while DadosLeitura.Conectado queues a DadosAll request; it is also
        /// sent to the module as the third byte built by ModConfig.
        /// </summary>
        public bool RequisitarDados { get; set; } = true;
        /// <summary>
        /// Module-level reading state whose Conectado, Dispositivo, Versao and
        /// UltimoComandoRespondido drive the connection logic; LimparDados replaces it with a fresh
        /// instance.
        /// </summary>
        public SensoriamentoMensagemJsonModel DadosLeitura { get; set; } = new SensoriamentoMensagemJsonModel();
        public OAKCameraModel CameraCaminho { get; set; } = new OAKCameraModel();
        /// <summary>
        /// Starts empty; CarregarParametrosIniciais adds one camera per QuantidadeCamerasSolo of
        /// the running operation.
        /// </summary>
        public List<OAKCameraModel> CamerasSolo { get; set; } = new List<OAKCameraModel>();

        /// <summary>
        /// Handler registered with CanService for _EnderecoCAN_Rx each time
        /// VerificaDispositivoConectado runs; each model instance has its own.
        /// </summary>
        private SenHandler _SenHandler = new();
        /// <summary>
        /// Number of sampling periods without a response before the module counts as gone; it is
        /// static, so every instance and TempoLimiteConexao share the same value.
        /// </summary>
        public static int PingsConsiderarConexao { get; set; } = 5;
        public LoRaEspService loRaService { get; set; } = new LoRaEspService();
        /// <summary>
        /// Settings built by looking up codes in LoRaBaseService tables keyed by readable values;
        /// of these, only address reaches a message here, as the fourth byte built by ModConfig.
        /// </summary>
        public LoRaParametrosModel LoRaParametrosBase { get; set; } = new LoRaParametrosModel()
        {
            address = 1,
            channel = 23,
            tranMode = LoRaBaseService.CodigosTipoTransmissao["Fixed"],
            baudRate = LoRaBaseService.CodigosBaudRates[9600],
            airRate = LoRaBaseService.CodigosAirRates[2.4],
            packetSize = LoRaBaseService.CodigosPacketSizes[200],
            worCycle = LoRaBaseService.CodigosWorCycles[4000],
            power = LoRaBaseService.CodigosPowers[22]
        };

        public CoulombCounterService ContadorCarga = new CoulombCounterService(VariaveisEquipamento.CorrenteMaximaBateria);
        /// <summary>
        /// Tick-count threshold for periodic reconfiguration: with 5, the tick resends
        /// configuration on every sixth tick once a Sen device is mapped, because the counter
        /// climbs from 0 to 5 before the check passes.
        /// </summary>
        private int _TempoReconexaoComponentes = 5;
        /// <summary>
        /// Counts ticks since the last periodic reconfiguration; LimparDados does not reset it, so
        /// its value carries across timer restarts.
        /// </summary>
        private int _VezesLeituraReconexao = 0;
        /// <summary>
        /// Created by IniciarRegistrador and disposed by PararRegistrador; it stays null until the
        /// first start.
        /// </summary>
        public AsyncTaskTimerModel tmrRegistrador;

        /// <summary>
        /// Sampling frequency in hertz: 1000 ms gives 1 / 1.0 = 1 Hz and 250 ms gives 1 / 0.25 = 4
        /// Hz. The 1000.0 literal keeps the division in double, so 0 ms yields positive infinity
        /// rather than an exception.
        /// </summary>
        public double FrequenciaBase => 1 / (_TaxaAmostragem / 1000.0);
        /// <summary>
        /// Static staleness limit in milliseconds, based on the sampling period of the operation's
        /// DispSen rather than this instance. If the operation or DispSen is null it falls back to
        /// 1000, so with defaults it is 5 × 1000 = 5000 ms; AtualizaComponentesIniciados applies it
        /// to the module and to every component.
        /// </summary>
        public static int TempoLimiteConexao =>
                PingsConsiderarConexao * (Variaveis.OperacaoEmAndamento?.DispSen?._TaxaAmostragem ?? 1000);
        /// <summary>
        /// True while the last answered command is younger than PingsConsiderarConexao periods of
        /// this instance: with an answer at 10:00:00 and 1000 ms, it stays true until just before
        /// 10:00:05. Unlike DadosLeitura.Conectado, it is computed on every read and needs no tick
        /// to update.
        /// </summary>
        public bool Conectado => DadosLeitura.UltimoComandoRespondido.AddMilliseconds(PingsConsiderarConexao * _TaxaAmostragem) > DateTime.Now;
        /// <summary>
        /// Health-based view: true only if HealthWorkerService lists this Dispositivo with status
        /// Operante, independent of the CAN timing checks above.
        /// </summary>
        public bool ConexaoAtiva => HealthWorkerService.ModulosSaude.Any(x => x.modulo == Dispositivo && x.status == Enums.StatusModulo.Operante);
        /// <summary>
        /// Static, so every instance and every configuration builder reads the same pinout;
        /// ModConfig, the component builders and loRaService all receive it.
        /// </summary>
        public static PinoutDataModel Pinout { get; set; }
        /// <summary>
        /// Component lists filled by CarregarParametrosIniciais; LimparDados, ReiniciarLeituras,
        /// the configuration builders and the tick code dereference them without null checks, while
        /// StatusModulosSEN tolerates null lists.
        /// </summary>
        public List<SensorModel> Sensores { get; set; }
        public List<SensorSinaleiroModel> Sinaleiros { get; set; }
        public List<SensorReleModel> Reles { get; set; }
        public List<SensorServoModel> Servos { get; set; }
        public UltrasonicA05Configuracoes ConfiguracaoSensorUltrassom { get; set; }

        /// <summary>
        /// Pin functions the module claims for itself; ModConfig passes them to
        /// PinoutModel.PinoProtocolo to append pin bytes after its four fixed bytes.
        /// </summary>
        public static List<FuncoesPinout> Funcoes { get; set; } = new List<FuncoesPinout>
            {
                FuncoesPinout.SDA,
                FuncoesPinout.SCL
            };


        /// <summary>
        /// Modifica os valores padrão embarcados pelos adicionados por parâmetros
        /// </summary>
        public static SensoriamentoModel CarregarParametrosIniciais()
        {
            // Starts from a new instance with its scalar settings set explicitly; the component
            // lists are then assigned one group at a time, and the instance is returned only after
            // the camera loop, which needs Variaveis.OperacaoEmAndamento to be set.
            var sensoriamento = new SensoriamentoModel
            {
                _EnderecoCAN_Tx = 0x11,
                _EnderecoCAN_Rx = 0x11,
                _TaxaAmostragem = 1000,
                RequisitarDados = true,
                CameraCaminho = new OAKCameraModel(),
                CamerasSolo = new List<OAKCameraModel>()
            };

            // Exactly three sinaleiros, each looked up by its literal ID in
            // VerificaControleLeitura. Each starts with the behaviour for
            // StatusOperacao.NaoIniciado and reads Iniciado from the Status byte and two LED
            // states from Dados1.
            sensoriamento.Sinaleiros = new List<SensorSinaleiroModel>
            {
                new SensorSinaleiroModel
                {
                    // Renaming this ID breaks the lookup in VerificaControleLeitura, which matches
                    // the literal "LEDMN"; its statusLED is driven ON only while the operation
                    // Modo is Manual.
                    ID = "LEDMN",
                    ID_Num = 21,
                    Descricao = "Sinaleiro indicação de modo Manual ativo",
                    Componente = Enums.S_Code.sLED,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.Sinaleiro},
                    Comportamento = VariaveisEquipamento.ComportamentoPorStatus(Enums.StatusOperacao.NaoIniciado),
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // StatusLEDComando at Dados1 index 1 is the value
                            // VerificaControleLeitura compares with the wanted statusLED;
                            // StatusLEDLeitura at index 0 is not read by code in this class.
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
                        }
                    }
                },
                new SensorSinaleiroModel
                {
                    ID = "LEDAT",
                    ID_Num = 22,
                    Descricao = "Sinaleiro indicação de modo Automático ativo",
                    Componente = Enums.S_Code.sLED,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.Sinaleiro },
                    Comportamento = VariaveisEquipamento.ComportamentoPorStatus(Enums.StatusOperacao.NaoIniciado),
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // LEDAT follows Controle.MovimentoAutomatico, ON when it is true and
                            // OFF otherwise, and is resent each tick until its StatusLEDComando
                            // reading matches.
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
                        }
                    }
                },
                new SensorSinaleiroModel
                {
                    ID = "LEDOP",
                    ID_Num = 23,
                    Descricao = "Sinaleiro indicação do status da operação ativa",
                    Componente = Enums.S_Code.sLED,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.Sinaleiro },
                    Comportamento = VariaveisEquipamento.ComportamentoPorStatus(Enums.StatusOperacao.NaoIniciado),
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel()
                        {
                            // LEDOP is checked against the whole Comportamento from
                            // ComportamentoPorStatus with Equals, as well as by its statusLED
                            // value.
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
                        }
                    }
                }
            };

            // Each sensor entry lists the parameters sent during configuration and where each
            // reading sits in the CAN reply, given by posicao and indice. Health windows (minimo,
            // nominal, maximo) accompany readings marked analise_health; TBAT is the only entry
            // with Aferir false and AB36V the only one with Mandatorio true.
            sensoriamento.Sensores = new List<SensorModel>
            {
                new SensorModel
                {
                    // The four motor temperature sensors TMVET, TMVEF, TMVDT and TMVDF differ only
                    // in ID, Descricao and ID_Num 1 to 4; all use the TMP pin function and one
                    // Temperatura value with a 5 to 80 ºC window.
                    ID = "TMVET",
                    Descricao = "Temperatura Motor Esquerdo Trás",
                    ID_Num = 1,
                    Componente = Enums.S_Code.sNTC,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.TMP },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // Canal MUX is a one-byte parameter with Escalar false and Enviar
                            // true; this and most sensors here use "-1", while the current sensors
                            // use distinct channels 1 to 7.
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // Each component built in this method reserves Status index 0 for
                            // Iniciado, so payload values start in Dados1.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 80,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "TMVEF",
                    Descricao = "Temperatura Motor Esquerdo Frente",
                    ID_Num = 2,
                    Componente = Enums.S_Code.sNTC,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.TMP },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // Same single Canal MUX parameter as TMVET; the messages built by
                            // SensoresConfig carry each sensor's ID_Num, which is what separates
                            // entries with identical parameters.
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // Same Temperatura slot and 5 to 80 ºC window as TMVET; each entry
                            // builds its own SensorValoresLeituraModel objects, so changing one
                            // motor's limits leaves the others untouched.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 80,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "TMVDT",
                    Descricao = "Temperatura Motor Direito Trás",
                    ID_Num = 3,
                    Componente = Enums.S_Code.sNTC,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.TMP },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 80,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "TMVDF",
                    Descricao = "Temperatura Motor Direito Frente",
                    ID_Num = 4,
                    Componente = Enums.S_Code.sNTC,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.TMP },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 80,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "TBAT",
                    Descricao = "Temperatura da bateria",
                    ID_Num = 5,
                    Componente = Enums.S_Code.sNTC,
                    Aferir = false,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.TMP },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // TBAT keeps its configuration parameters, but with Aferir false
                            // SensoresConfig includes it only when it is already Inicializado, and
                            // then with conectarComponente false to switch it off.
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // TBAT's window tops out lower than the motor sensors: 5 to 50 ºC
                            // instead of 5 to 80 ºC.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 50,
                            minimo = 5,
                            nominal = 25,
                            unidade_medida = "ºC"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "AB3V",
                    Descricao = "Corrente no Barramento 3V",
                    ID_Num = 11,
                    Componente = Enums.S_Code.sCOR,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // The seven bus current sensors AB3V to AB36V all give Endereço I2C
                            // "0x40" and differ in Canal MUX (AB19V 1, AB7V2 2, AB12V 3, AB5V 4,
                            // AB3V 5, AB24V 6, AB36V 7) and in Shunt, which is the integer of a
                            // Sensor_INA3221_ShuntModel member written as decimal text.
                            Descricao = "Endereço I2C",
                            Valor = "0x40",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Shunt",
                            Valor = ((int)Sensor_INA3221_ShuntModel.S_003).ToString(),
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "5",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // Readings layout shared by the current sensors: Dados1 holds Tensao,
                            // Corrente and Potencia at indices 0 to 2, and Dados2 holds Energia,
                            // Temperatura and CodAlarme. For AB3V the voltage window is 3.0 to 3.4
                            // V around 3.3 V and the current window 50 to 500 mA.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 3.4,
                            minimo = 3.0,
                            nominal = 3.3,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            maximo = 500,
                            minimo = 50,
                            nominal = 100,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = false,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        }
                    }
                },
                new SensorModel
                {
                    ID = "AB5V",
                    Descricao = "Corrente no Barramento 5V",
                    ID_Num = 12,
                    Componente = Enums.S_Code.sCOR,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // AB5V uses the same S_003 shunt as AB3V and AB7V2; AB12V and AB24V
                            // use S_050 and AB19V uses S_001.
                            Descricao = "Endereço I2C",
                            Valor = "0x40",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Shunt",
                            Valor = ((int)Sensor_INA3221_ShuntModel.S_003).ToString(),
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "4",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // Voltage must stay within 4.9 to 5.2 V and current within 50 to 1000
                            // mA; its board temperature, like that of AB3V and AB7V2, carries
                            // analise_health false.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 5.2,
                            minimo = 4.9,
                            nominal = 5,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            maximo = 1000,
                            minimo = 50,
                            nominal = 300,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = false,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        }
                    }
                },
                new SensorModel
                {
                    ID = "AB7V2",
                    Descricao = "Corrente no Barramento 7,2V",
                    ID_Num = 13,
                    Componente = Enums.S_Code.sCOR,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            Descricao = "Endereço I2C",
                            Valor = "0x40",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Shunt",
                            Valor = ((int)Sensor_INA3221_ShuntModel.S_003).ToString(),
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "2",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // AB7V2 is the only current sensor whose current minimum is 0 mA, so
                            // zero draw on this bus stays inside its 0 to 3000 mA window around a
                            // nominal 10 mA.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 7.4,
                            minimo = 7,
                            nominal = 7.2,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            maximo = 3000,
                            minimo = 0,
                            nominal = 10,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = false,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        }
                    }
                },
                new SensorModel
                {
                    ID = "AB12V",
                    Descricao = "Corrente no Barramento 12V",
                    ID_Num = 14,
                    Componente = Enums.S_Code.sCOR,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // From AB12V on, the board temperature reading carries analise_health
                            // true, so AB12V, AB19V, AB24V and AB36V all include it in health
                            // checks.
                            Descricao = "Endereço I2C",
                            Valor = "0x40",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Shunt",
                            Valor = ((int)Sensor_INA3221_ShuntModel.S_050).ToString(),
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "3",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // AB12V windows: 11.5 to 12.5 V around 12 V and 50 to 10000 mA around
                            // 500 mA.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 12.5,
                            minimo = 11.5,
                            nominal = 12,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            maximo = 10000,
                            minimo = 50,
                            nominal = 500,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        }
                    }
                },
                new SensorModel
                {
                    ID = "AB19V",
                    Descricao = "Corrente no Barramento 19V",
                    ID_Num = 15,
                    Componente = Enums.S_Code.sCOR,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // AB19V alone uses the S_001 shunt and MUX channel 1.
                            Descricao = "Endereço I2C",
                            Valor = "0x40",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Shunt",
                            Valor = ((int)Sensor_INA3221_ShuntModel.S_001).ToString(),
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // Its voltage window is the tightest relative to nominal, 18.8 to 19.2
                            // V, about ±1% of 19 V, and its current must be at least 500 mA.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 19.2,
                            minimo = 18.8,
                            nominal = 19,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            maximo = 4000,
                            minimo = 500,
                            nominal = 1500,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        }
                    }
                },
                new SensorModel
                {
                    ID = "AB24V",
                    Descricao = "Corrente no Barramento 24V",
                    ID_Num = 16,
                    Componente = Enums.S_Code.sCOR,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // AB24V uses the S_050 shunt, the same as AB12V, on MUX channel 6.
                            Descricao = "Endereço I2C",
                            Valor = "0x40",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Shunt",
                            Valor = ((int)Sensor_INA3221_ShuntModel.S_050).ToString(),
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "6",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // AB24V windows: 23.8 to 24.3 V and 100 to 20000 mA around 700 mA.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 24.3,
                            minimo = 23.8,
                            nominal = 24,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            maximo = 20000,
                            minimo = 100,
                            nominal = 700,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        }
                    }
                },
                new SensorModel
                {
                    ID = "AB36V",
                    Descricao = "Corrente no Barramento 36V",
                    ID_Num = 17,
                    Componente = Enums.S_Code.sCOR,
                    Aferir = true,
                    Mandatorio = true,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // AB36V is the only Mandatorio sensor; its Shunt value is written as
                            // the literal 3 rather than taken from Sensor_INA3221_ShuntModel.
                            Descricao = "Endereço I2C",
                            Valor = "0x40",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Shunt",
                            Valor = 3.ToString(),
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "7",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // The widest windows in the table: 31 to 42.5 V around 37.5 V, 200 to
                            // 75000 mA, and a temperature nominal of 35 ºC instead of 25.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Tensao,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 42.5,
                            minimo = 31,
                            nominal = 37.5,
                            unidade_medida = "V"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Corrente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            maximo = 75000,
                            minimo = 200,
                            nominal = 2500,
                            unidade_medida = "mA"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Potencia,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            unidade_medida = "mW"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Energia,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            unidade_medida = "mW/h"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 60,
                            minimo = 0,
                            nominal = 35,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.CodAlarme,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 2
                        }
                    }
                },
                new SensorModel
                {
                    ID = "LUZABT",
                    Descricao = "Luminosidade Ambiente",
                    ID_Num = 31,
                    Componente = Enums.S_Code.sLUZ,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // LUZABT gives I2C address "0x29" and Canal MUX "-1"; its single
                            // LuzAmbiente reading is checked between 50 and 80000 Lux.
                            Descricao = "Endereço I2C",
                            Valor = "0x29",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.LuzAmbiente,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 80000,
                            minimo = 50,
                            nominal = 10000,
                            unidade_medida = "Lux"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "IUVABT",
                    Descricao = "Indice de radiacao UV Ambiente",
                    ID_Num = 32,
                    Componente = Enums.S_Code.sIUV,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.LuzUV },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // IUVABT uses LuzUV both as its pin function and as its reading
                            // function, with a health window of 0 to 11 IUV.
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.LuzUV,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 11,
                            minimo = 0,
                            nominal = 5,
                            unidade_medida = "IUV"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "MQ2",
                    Descricao = "Gas e Fumaca",
                    ID_Num = 33,
                    Componente = Enums.S_Code.sGAS,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.Gas },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // Tipo carries the integer of Sensor_MQGeral_TipoModel.MQ2; MQ7 below
                            // differs only in Tipo, ID, ID_Num, Descricao and its window of 0 to
                            // 400 instead of 0 to 600 PPM.
                            Descricao = "Tipo",
                            Valor = ((int)Sensor_MQGeral_TipoModel.MQ2).ToString(),
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Gas,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 600,
                            minimo = 0,
                            nominal = 50,
                            unidade_medida = "PPM"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "MQ7",
                    Descricao = "Monoxido de carbono",
                    ID_Num = 34,
                    Componente = Enums.S_Code.sGAS,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.Gas },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // Same Gas pin function as MQ2, so within their parameter lists the
                            // Tipo value is the only difference between the two.
                            Descricao = "Tipo",
                            Valor = ((int)Sensor_MQGeral_TipoModel.MQ7).ToString(),
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Gas,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 400,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "PPM"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "QLDABT",
                    Descricao = "Qualidade do ar",
                    ID_Num = 35,
                    Componente = Enums.S_Code.sQAR,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // QLDABT returns five values, TVOC, ECO2 and AQI in Dados1 and
                            // Temperatura and Umidade in Dados2, each with its own window, for
                            // example ECO2 400 to 2000 PPM and AQI 1 to 3.
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.TVOC,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 1000,
                            minimo = 0,
                            nominal = 150,
                            unidade_medida = "PPB"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.ECO2,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            maximo = 2000,
                            minimo = 400,
                            nominal = 600,
                            unidade_medida = "PPM"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.AQI,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 2,
                            maximo = 3,
                            minimo = 1,
                            nominal = 1.5,
                            unidade_medida = "AQI"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 0,
                            maximo = 50,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Umidade,
                            posicao = CanMessagePosicaoDados.Dados2,
                            indice = 1,
                            maximo = 90,
                            minimo = 20,
                            nominal = 60,
                            unidade_medida = "%"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "SHTABT",
                    Descricao = "Temperatura e Umidade Ambiente",
                    ID_Num = 36,
                    Componente = Enums.S_Code.sSHT,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.I2C },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // The only parameter in the table with Enviar false, so this address
                            // is listed but marked not to be sent, while Canal MUX below is still
                            // marked to be sent.
                            Descricao = "Endereço I2C",
                            Valor = "0x44",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = false
                        },
                        new SensorParametroModel
                        {
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // Temperature and humidity share Dados1 at indices 0 and 1, with the
                            // same windows QLDABT uses for its Dados2 pair: 0 to 50 ºC and 20 to
                            // 90 %.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Temperatura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 50,
                            minimo = 0,
                            nominal = 25,
                            unidade_medida = "ºC"
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Umidade,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 1,
                            maximo = 90,
                            minimo = 20,
                            nominal = 60,
                            unidade_medida = "%"
                        }
                    }
                },
                new SensorModel
                {
                    ID = "CHVABT",
                    Descricao = "Chuva",
                    ID_Num = 37,
                    Componente = Enums.S_Code.sCHV,
                    Aferir = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.Chuva },
                    Parametros = new List<SensorParametroModel>
                    {
                        new SensorParametroModel
                        {
                            // Chuva serves as both pin function and reading, given as 0 to 100 %
                            // with a nominal of 10.
                            Descricao = "Canal MUX",
                            Valor = "-1",
                            QtdBytes = 1,
                            Escalar = false,
                            Enviar = true
                        }
                    },
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.Chuva,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0,
                            maximo = 100,
                            minimo = 0,
                            nominal = 10,
                            unidade_medida = "%"
                        }
                    }
                }
            };

            // Four servos, of which FRO_ET and FRO_DT have Controlar true. FRO_EF and FRO_DF have
            // Controlar false, so VerificaControleLeitura never drives them.
            sensoriamento.Servos = new List<SensorServoModel>
            {
                new SensorServoModel
                {
                    // FRO_ET and FRO_EF start at angle 0 with Incremental true, FRO_DT and FRO_DF
                    // at 180 with Incremental false; LimparDados restores this exact pairing with
                    // Incremental ? 0 : 180.
                    ID = "FRO_ET",
                    ID_Num = 41,
                    Descricao = "Freio Motor ET",
                    Componente = Enums.S_Code.sFRO,
                    Controlar = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.ServoFreio },
                    _AnguloControle = 0,
                    Incremental = true,
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // ServoAnguloLeitura at Dados1 index 0 is compared with
                            // _AnguloControle on each tick, and a mismatch resends the angle.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.ServoAnguloLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0
                        }
                    }
                },
                new SensorServoModel
                {
                    ID = "FRO_EF",
                    ID_Num = 42,
                    Descricao = "Freio Motor EF",
                    Componente = Enums.S_Code.sFRO,
                    Controlar = false,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.ServoFreio },
                    _AnguloControle = 0,
                    Incremental = true,
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // With Controlar false, ServosConfig sends FRO_EF nothing on connect
                            // and only includes it, with conectarComponente false, once it is
                            // Inicializado.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.ServoAnguloLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0
                        }
                    }
                },
                new SensorServoModel
                {
                    ID = "FRO_DT",
                    ID_Num = 43,
                    Descricao = "Freio Motor DT",
                    Componente = Enums.S_Code.sFRO,
                    Controlar = true,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.ServoFreio },
                    _AnguloControle = 180,
                    Incremental = false,
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            // FRO_DT is controlled and starts at 180; with Incremental false,
                            // LimparDados resets it to 180 rather than 0.
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.ServoAnguloLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0
                        }
                    }
                },
                new SensorServoModel
                {
                    ID = "FRO_DF",
                    ID_Num = 44,
                    Descricao = "Freio Motor DF",
                    Componente = Enums.S_Code.sFRO,
                    Controlar = false,
                    Mandatorio = false,
                    Funcoes = new List<FuncoesPinout>{ FuncoesPinout.ServoFreio },
                    _AnguloControle = 180,
                    Incremental = false,
                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel
                        {
                            funcao = FuncoesPinout.Iniciado,
                            posicao = CanMessagePosicaoDados.Status,
                            indice = 0
                        },
                        new SensorValoresLeituraModel
                        {
                            analise_health = true,
                            funcao = FuncoesPinout.ServoAnguloLeitura,
                            posicao = CanMessagePosicaoDados.Dados1,
                            indice = 0
                        }
                    }
                }
            };
            // Empty relay list: RelesConfig yields no messages, StatusModulosSEN counts relays as
            // passing, and the relay loops in the tick do nothing until relays are added.
            sensoriamento.Reles = new List<SensorReleModel>();

            // Replaces the property default loRaService. Conectado and Configurado start false,
            // which makes ProtocoloConfiguracao include its configuration on the first call;
            // ParametrosSet is given raw codes, unlike LoRaParametrosBase, which looks them up.
            sensoriamento.loRaService = new LoRaEspService
            {
                ID = "LoRa",
                ID_Num = Variaveis.ID_Num_sLRA,
                Componente = Enums.S_Code.sLRA,
                Funcoes = new List<FuncoesPinout>
                {
                    FuncoesPinout.M0,
                    FuncoesPinout.M1,
                    FuncoesPinout.Aux,
                    FuncoesPinout.RX,
                    FuncoesPinout.TX
                },
                Conectado = false,
                Configurado = false,
                ParametrosSet = new LoRaParametrosModel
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
                    channel = 23,
                    key = 0
                },
                ParametrosGet = new LoRaParametrosModel()
            };

            // Adds one empty camera per QuantidadeCamerasSolo; a count of 0 or less adds none, and
            // a null OperacaoEmAndamento throws NullReferenceException here.
            for (int i = 0; i < Variaveis.OperacaoEmAndamento.QuantidadeCamerasSolo; i++)
            {
                sensoriamento.CamerasSolo.Add(new OAKCameraModel());
            }

            return sensoriamento;
        }

        /// <summary>
        /// Takes a generic argument but converts it with as, so anything other than a
        /// SensoriamentoModel gives null and the next line throws NullReferenceException. The
        /// relay, servo and reading resets act on the argument, while the loRaService flags are
        /// cleared on this instance; IniciarRegistrador passes this, so there both are the same
        /// object.
        /// </summary>
        public void LimparDados<T>(T _dados)
        {
            var Dados = _dados as SensoriamentoModel;
            // Discards the previous module state, including UltimoComandoRespondido, so the
            // Conectado window is computed from the new object's values.
            Dados.DadosLeitura = new SensoriamentoMensagemJsonModel();

            // Commanded states go back to resting values, so the next VerificaControleLeitura
            // drives relays toward Desligado and servos toward their start angles.
            Dados.Reles.ForEach(x => x.StatusControle = Enums.Estado.Desligado);
            Dados.Servos.ForEach(x => x._AnguloControle = x.Incremental ? 0 : 180);

            // Clearing both flags and ParametrosGet.UltimaLeitura makes the next
            // ProtocoloConfiguracao include loRaService configuration again.
            loRaService.Conectado = false;
            loRaService.Configurado = false;
            loRaService.ParametrosGet.UltimaLeitura = DateTime.MinValue;
            ReiniciarLeituras(Dados);
        }

        /// <summary>
        /// Gives every reading of every relay, sinaleiro, sensor and servo a fresh
        /// CanCommandFreqModel, so stale values are not compared against commanded states until new
        /// readings replace them.
        /// </summary>
        public void ReiniciarLeituras(SensoriamentoModel Dados)
        {
            // A null list throws here, so this expects all four lists to be set, as
            // CarregarParametrosIniciais does.
            Dados.Reles.ForEach(x =>
            {
                x.ValoresLeituras.ForEach(l =>
                {
                    l.atual = new CanCommandFreqModel<object>();
                });
            });
            Dados.Sinaleiros.ForEach(x =>
            {
                x.ValoresLeituras.ForEach(l =>
                {
                    l.atual = new CanCommandFreqModel<object>();
                });
            });
            Dados.Sensores.ForEach(x =>
            {
                x.ValoresLeituras.ForEach(l =>
                {
                    l.atual = new CanCommandFreqModel<object>();
                });
            });
            Dados.Servos.ForEach(x =>
            {
                x.ValoresLeituras.ForEach(l =>
                {
                    l.atual = new CanCommandFreqModel<object>();
                });
            });
        }

        /// <summary>
        /// Returns false at once when CanService is not connected or the operation has no DispSen.
        /// Otherwise it registers _SenHandler, queues a status request that waits for a reply, and
        /// waits through AguardarCondicaoAsync for a response newer than the start time; the final
        /// answer comes from this instance's Conectado window.
        /// </summary>
        public async Task<bool> VerificaDispositivoConectado()
        {
            if (!CanService.IsConnected)
                return false;

            // Variaveis.OperacaoEmAndamento is dereferenced without ?., so it must not be null
            // when this runs.
            if (Variaveis.OperacaoEmAndamento.DispSen == null)
                return false;

            // The handler is registered before the request is queued, so it is already in place
            // when the reply comes back.
            CanService.RegistrarHandler(_EnderecoCAN_Rx, _SenHandler);
            RequisitarDadosModulo(Variaveis.ID_Num_sMOD, CanMessagePosicaoDados.Status, CanMessagePosicaoDados.Status, true);
            // Inicio is taken after the request is queued, and only a response stamped later than
            // it ends the wait.
            var Inicio = DateTime.Now;

            // The wait watches DispSen.Dados.DadosLeitura while the check below reads
            // this.DadosLeitura, so the result depends on DispSen.Dados being this same instance.
            await FuncoesGlobais.AguardarCondicaoAsync(() => Variaveis.OperacaoEmAndamento.DispSen.Dados.DadosLeitura.UltimoComandoRespondido > Inicio, 500, 50);
            // On success the device is added to SerialService's map, at most once, and full
            // configuration is sent with Conectar true.
            if (Conectado)
            {
                DefinirDispositivo();
                // Uses ?., so a DispSen cleared during the wait skips configuration, and the
                // method still returns Conectado.
                Variaveis.OperacaoEmAndamento.DispSen?.EnviarProtocolosConfiguracao(true);
            }
            return Conectado;
        }

        private void DefinirDispositivo()
        {
            // Deduplicates on the pair of Dispositivo and Mod_ID, so repeated successful checks
            // leave a single entry; Endereco records CanService._portName and Versao the text of
            // DadosLeitura.Versao.
            if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == DadosLeitura.Dispositivo && x.Mod_ID == Modulo_ID))
            {
                SerialService.DispositivosMapeados.Add(
                    new DispositivoDetalhesModel
                    {
                        Endereco = CanService._portName,
                        Dispositivo = DadosLeitura.Dispositivo,
                        Versao = DadosLeitura.Versao.ToString(),
                        Mod_ID = Modulo_ID
                    });
            }
        }

        /// <summary>
        /// Queues a request through the operation's DispSen with no payload; if DispSen is null
        /// nothing is queued and no error is raised.
        /// </summary>
        public void RequisitarDadosModulo(int ID_Num, CanMessagePosicaoDados posicaoTx, CanMessagePosicaoDados posicaoRx, bool aguardaResposta)
        {
            Variaveis.OperacaoEmAndamento.DispSen?.AdicionarMensagemFila(ID_Num, posicaoTx, posicaoRx, null, aguardaResposta);
        }

        /// <summary>
        /// Collects configuration messages as (ID_Num, position, bytes) tuples. When Conectar is
        /// true and the module is not yet marked connected, ConfigurarTodos is true and every
        /// eligible component is included whatever its Inicializado flag; otherwise only parts
        /// whose Inicializado differs from Conectar, or disabled parts still Inicializado, are
        /// included.
        /// </summary>
        public List<(int, CanMessagePosicaoDados, byte[])> ProtocoloConfiguracao(bool Conectar)
        {
            var listaMensagens = new List<(int, CanMessagePosicaoDados, byte[])>();

            /*Módulo*/

            if (!DadosLeitura.Conectado)
            {
                // The module message is included only while DadosLeitura.Conectado is false, so a
                // module already marked connected gets only component messages.
                var Mensagens = ModConfig(Conectar);
                listaMensagens.AddRange(Mensagens);
            }
            // Worked cases: not connected with Conectar true gives true; connected, or Conectar
            // false, gives false, and the builders fall back to their per-component Inicializado
            // checks.
            var ConfigurarTodos = !DadosLeitura.Conectado && Conectar;

            /*Sinaleiros*/
            var mensagensSinaleiros = SinaleirosConfig(Conectar, ConfigurarTodos);
            // Each builder's list is appended in turn, so the result keeps the order module,
            // sinaleiros, servos, relays, sensors, then loRaService.
            listaMensagens.AddRange(mensagensSinaleiros);

            /*Servos*/
            var mensagensServos = ServosConfig(Conectar, ConfigurarTodos);
            listaMensagens.AddRange(mensagensServos);

            /*Relés*/
            var mensagensReles = RelesConfig(Conectar, ConfigurarTodos);
            listaMensagens.AddRange(mensagensReles);

            /*Sensores*/
            var mensagensSensoriamento = SensoresConfig(Conectar, ConfigurarTodos);
            listaMensagens.AddRange(mensagensSensoriamento);

            /*LoRa*/
            if ((!loRaService.Conectado || !loRaService.Configurado) || ConfigurarTodos)
            {
                // The loRaService part is added when it is not yet connected or not configured, or
                // when everything is being configured; once both flags are true, periodic resends
                // skip it.
                var Mensagens = loRaService.ProtocoloConfiguracao(Pinout, Conectar);
                listaMensagens.AddRange(Mensagens);
            }

            return listaMensagens;
        }

        /// <summary>
        /// Builds one Config1 message for Variaveis.ID_Num_sMOD: byte 0 is 1 or 0 for Conectar,
        /// byte 1 the sampling period divided by 10, byte 2 RequisitarDados, byte 3
        /// LoRaParametrosBase.address, then the pin bytes. With the defaults that is 0x01, 100,
        /// 0x01, 1, followed by the pinout.
        /// </summary>
        private List<(int, CanMessagePosicaoDados, byte[])> ModConfig(bool Conectar)
        {
            // Integer division drops the units digit, so 1005 ms sends 100. The byte cast keeps
            // only the low 8 bits in an unchecked context: 2550 ms gives 255, while 3000 ms gives
            // 300, which wraps to 44.
            var modConf = new List<byte> {
                            (byte)(Conectar ? 0x01 : 0x00),
                            (byte)(_TaxaAmostragem / 10),
                            (byte)(RequisitarDados ? 0x01 : 0x00),
                            LoRaParametrosBase.address
                        };
            modConf.AddRange(PinoutModel.PinoProtocolo(Pinout, Funcoes, false));
            // Returned as a one-item list so it can be appended like the component lists.
            return new List<(int, CanMessagePosicaoDados, byte[])>
            {
                (Variaveis.ID_Num_sMOD, CanMessagePosicaoDados.Config1, modConf.ToArray())
            };
        }

        /// <summary>
        /// Returns (ID_Num, position, payload) for each selected sensor; a sensor whose builder
        /// returns null bytes is left out, so the list can be empty even when sensors are selected.
        /// </summary>
        public List<(int, CanMessagePosicaoDados, byte[])> SensoresConfig(bool Conectar, bool ConfigurarTodos)
        {
            /*Sensores*/
            var mensagens = new List<(int, CanMessagePosicaoDados, byte[])>();

            // Aferir is the enable flag. With Conectar true and ConfigurarTodos false: Aferir
            // without Inicializado is included to connect; Aferir with Inicializado is skipped; no
            // Aferir but Inicializado is included to disconnect; no Aferir and not Inicializado is
            // skipped.
            foreach (var sensor in Sensores.Where(x => (x.Aferir && (ConfigurarTodos || x.Inicializado != Conectar)) || (!x.Aferir && x.Inicializado)))
            {
                var conectarComponente = Conectar;
                if (!sensor.Aferir && sensor.Inicializado) //Para desligar componenetes que não são aferidos da operação
                {
                    conectarComponente = false;
                }
                var (posicao, bytes) = sensor.ProtocoloConfiguracao(Pinout, conectarComponente, Dispositivo);
                if (bytes != null)
                {
                    mensagens.Add((sensor.ID_Num, posicao, bytes));
                }
            }
            return mensagens;
        }

        private List<(int, CanMessagePosicaoDados, byte[])> SinaleirosConfig(bool Conectar, bool ConfigurarTodos)
        {
            var mensagens = new List<(int, CanMessagePosicaoDados, byte[])>();

            // Sinaleiros have no enable flag, so all three are included whenever ConfigurarTodos
            // is set or their Inicializado differs from Conectar, and none is ever forced off the
            // way disabled components are.
            foreach (var sensor in Sinaleiros.Where(x => ConfigurarTodos || x.Inicializado != Conectar))
            {
                var (posicao, bytes) = sensor.ProtocoloConfiguracao(Pinout, Conectar);
                if (bytes != null)
                {
                    mensagens.Add((sensor.ID_Num, posicao, bytes));
                }
            }
            return mensagens;
        }

        private List<(int, CanMessagePosicaoDados, byte[])> RelesConfig(bool Conectar, bool ConfigurarTodos)
        {
            var mensagens = new List<(int, CanMessagePosicaoDados, byte[])>();

            // Same selection rule as sensors and servos, with Controlar as the enable flag; with
            // the empty default list this returns no messages.
            foreach (var sensor in Reles.Where(x => (x.Controlar && (ConfigurarTodos || x.Inicializado != Conectar)) || (!x.Controlar && x.Inicializado)))
            {
                var conectarComponente = Conectar;
                if (!sensor.Controlar && sensor.Inicializado) //Para desligar componenetes que não são controlados da operação
                {
                    conectarComponente = false;
                }
                var (posicao, bytes) = sensor.ProtocoloConfiguracao(Pinout, conectarComponente);
                if (bytes != null)
                {
                    mensagens.Add((sensor.ID_Num, posicao, bytes));
                }
            }
            return mensagens;
        }
        private List<(int, CanMessagePosicaoDados, byte[])> ServosConfig(bool Conectar, bool ConfigurarTodos)
        {
            var mensagens = new List<(int, CanMessagePosicaoDados, byte[])>();

            // With the default servos, FRO_ET and FRO_DT are configured on connect, while FRO_EF
            // and FRO_DF appear here only once Inicializado, and then with conectarComponente
            // false.
            foreach (var sensor in Servos.Where(x => (x.Controlar && (ConfigurarTodos || x.Inicializado != Conectar)) || (!x.Controlar && x.Inicializado)))
            {
                var conectarComponente = Conectar;
                if (!sensor.Controlar && sensor.Inicializado) //Para desligar componenetes que não são controlados da operação
                {
                    conectarComponente = false;
                }
                var (posicao, bytes) = sensor.ProtocoloConfiguracao(Pinout, conectarComponente);
                if (bytes != null)
                {
                    mensagens.Add((sensor.ID_Num, posicao, bytes));
                }
            }
            return mensagens;
        }

        /// <summary>
        /// Starts only when no timer exists or the current one is not running. State is cleared
        /// before anything else, any stopped timer is disposed, and then a new timer named from
        /// T_Code.Sen is created with the sampling period as its interval and started.
        /// </summary>
        public void IniciarRegistrador()
        {
            if (!(tmrRegistrador?.IsRunning ?? false))
            {
                LimparDados(this);
                // Runs before the field is overwritten, so a stopped previous timer is disposed
                // rather than left behind.
                PararRegistrador();
                tmrRegistrador = new AsyncTaskTimerModel("tmrRegistrador_" + Enums.T_Code.Sen.ToString(), tmrRegistrador_Tick, _TaxaAmostragem, null, 60000);
                tmrRegistrador.Start();
            }
        }

        public void PararRegistrador()
        {
            // Disposes the timer but keeps the reference in tmrRegistrador.
            tmrRegistrador?.Dispose();
        }

        /// <summary>
        /// Each tick returns early during shutdown, then refreshes the interval, may resend
        /// configuration, polls and corrects outputs while connected, and finally ages out stale
        /// flags. AtualizaComponentesIniciados runs even when disconnected, which is how flags fall
        /// to false after the module goes silent.
        /// </summary>
        public async Task tmrRegistrador_Tick()
        {
            if (Variaveis.Fechando)
            {
                return;
            }

            // Reapplying the interval on each tick lets a change to _TaxaAmostragem take effect
            // without restarting the timer.
            tmrRegistrador.SetInterval(_TaxaAmostragem);

            // Trace with threshold 5: ticks one to five raise the counter from 0 to 5; on tick
            // six, if a Sen device is mapped, configuration is resent and the counter returns to
            // 0. While no Sen device is mapped, the counter keeps growing and fires on the first
            // tick after mapping.
            if (SerialService.DispositivosMapeados.Any(x => x.Dispositivo == Enums.T_Code.Sen) && _VezesLeituraReconexao >= _TempoReconexaoComponentes)
            {
                Variaveis.OperacaoEmAndamento.DispSen?.EnviarProtocolosConfiguracao(true);
                _VezesLeituraReconexao = 0;
            }
            else
            {
                _VezesLeituraReconexao++;
            }

            // Polling and output correction need the module flag, which
            // AtualizaComponentesIniciados clears once TempoLimiteConexao passes without a
            // response.
            if (DadosLeitura.Conectado)
            {
                if (RequisitarDados)
                {
                    // Asks the ID_Num_sTOD target for all data at DadosAll and waits for a reply.
                    RequisitarDadosModulo(Variaveis.ID_Num_sTOD, CanMessagePosicaoDados.DadosAll, CanMessagePosicaoDados.DadosAll, true);
                }
                // Output correction runs even when RequisitarDados is false, using whatever
                // readings were last stored.
                VerificaControleLeitura();
            }

            AtualizaComponentesIniciados();
        }

        /// <summary>
        /// Returns an overall flag and the IDs of failing parts; all four group checks must pass
        /// for the flag to be true.
        /// </summary>
        public (bool, List<string>) StatusModulosSEN()
        {
            var s1 = Sensores?.Where(x => x.Aferir).ToList();
            var s2 = s1?.Where(x => x.Liberado == false).ToList();
            // Sensors pass if at least one Aferir sensor is Liberado: with 3 enabled and 2 not
            // released, 2 < 3 passes; with none enabled, 0 < 0 fails, and null lists count as 0.
            bool status_senSensor = (s2?.Count ?? 0) < (s1?.Count ?? 0);

            var p1 = Sinaleiros?.ToList();
            var p2 = p1?.Where(x => x.Inicializado == false).ToList();
            // Sinaleiros are judged by Inicializado, not Liberado, and pass only if all are
            // initialised; an empty or null list passes.
            bool status_senSinaleiro = !(p2?.Any() ?? false);

            var r1 = Reles?.Where(x => x.Controlar).ToList();
            var r2 = r1?.Where(x => x.Liberado == false).ToList();
            // Relays and servos pass only if every controlled one is Liberado; uncontrolled ones
            // are ignored, and an empty or null list passes.
            bool status_senRele = !(r2?.Any() ?? false);

            var t1 = Servos?.Where(x => x.Controlar).ToList();
            var t2 = t1?.Where(x => x.Liberado == false).ToList();
            bool status_senServo = !(t2?.Any() ?? false);

            bool status_senAll = status_senSensor && status_senSinaleiro && status_senRele && status_senServo;


            // Union drops repeated IDs, so an ID failing in two groups appears once; the result
            // lists sensor IDs first, then sinaleiros, relays and servos.
            List<string> listaFalha = ((s2?.Select(x => x.ID) ?? new List<string>())
                .Union(p2?.Select(x => x.ID) ?? new List<string>())
                .Union(r2?.Select(x => x.ID) ?? new List<string>())
                .Union(t2?.Select(x => x.ID) ?? new List<string>()))
                .ToList();

            return (status_senAll, listaFalha);
        }

        /// <summary>
        /// For each LED, relay and servo that is Inicializado, compares the commanded state with
        /// the last StatusLEDComando, EstadoLeitura or ServoAnguloLeitura value and sends a command
        /// through GeneralJoystick.EnviarComandoSensoriamento when they differ, so a mismatch is
        /// resent every tick until the reading agrees. A missing reading counts as 0.
        /// </summary>
        private void VerificaControleLeitura()
        {
            // LEDs that are not Inicializado give null here and are skipped below.
            var LEDOperacao = Sinaleiros.FirstOrDefault(x => x.ID == "LEDOP" && x.Inicializado);
            var LEDAutomatico = Sinaleiros.FirstOrDefault(x => x.ID == "LEDAT" && x.Inicializado);
            var LEDManual = Sinaleiros.FirstOrDefault(x => x.ID == "LEDMN" && x.Inicializado);
            var Comportamento = VariaveisEquipamento.ComportamentoPorStatus();
            // The (int?) cast unboxes valor, so it must hold a boxed int or null, and any other
            // boxed type throws InvalidCastException. Unlike the other two LEDs, the stored
            // Comportamento is not assigned here, so while it differs from
            // ComportamentoPorStatus() the command is sent on every tick.
            if (LEDOperacao != null && (!LEDOperacao.Comportamento.Equals(Comportamento) || ((int?)LEDOperacao.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDComando)?.atual?.valor ?? 0) != (int)Comportamento.statusLED))
            {
                GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sLED, LEDOperacao.ID, Comportamento);
            }

            // With MovimentoAutomatico true the target is ON; the stored statusLED is updated
            // before sending, so the next tick compares against the new target.
            Enums.StatusLED statusLEDAutomatico = Variaveis.OperacaoEmAndamento.Controle.MovimentoAutomatico ? Enums.StatusLED.ON : Enums.StatusLED.OFF;
            if (LEDAutomatico != null && (!LEDAutomatico.Comportamento.statusLED.Equals(statusLEDAutomatico) || ((int?)LEDAutomatico.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDComando)?.atual?.valor ?? 0) != (int)statusLEDAutomatico))
            {
                LEDAutomatico.Comportamento.statusLED = statusLEDAutomatico;
                GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sLED, LEDAutomatico.ID, LEDAutomatico.Comportamento);
            }

            // The manual LED is ON only when Modo is ModoOperacao.Manual.
            Enums.StatusLED statusLEDManual = Variaveis.OperacaoEmAndamento.Modo == Enums.ModoOperacao.Manual ? Enums.StatusLED.ON : Enums.StatusLED.OFF;
            if (LEDManual != null && (!LEDManual.Comportamento.statusLED.Equals(statusLEDManual) || ((int?)LEDManual.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDComando)?.atual?.valor ?? 0) != (int)statusLEDManual))
            {
                LEDManual.Comportamento.statusLED = statusLEDManual;
                GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sLED, LEDManual.ID, LEDManual.Comportamento);
            }


            // Relays with ControleExterno set are left alone even if their reading differs from
            // StatusControle.
            foreach (var comp in Reles.Where(x => x.Controlar && x.Inicializado && !x.ControleExterno))
            {
                // A missing EstadoLeitura counts as 0, so a relay whose StatusControle casts to 0
                // sends nothing before its first reading arrives.
                if (((int?)comp.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura)?.atual?.valor ?? 0) != (int)comp.StatusControle)
                {
                    GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sRLE, comp.ID, comp.StatusControle);
                }
            }
            foreach (var comp in Servos.Where(x => x.Controlar && x.Inicializado))
            {
                // Convert.ToInt32 accepts any convertible numeric reading, unlike the (int?) casts
                // above; for FRO_DT a reading of 90 against a target of 180 sends 180.
                if (Convert.ToInt32(comp.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0) != comp._AnguloControle)
                {
                    GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sFRO, comp.ID, comp._AnguloControle);
                }
            }
        }

        /// <summary>
        /// Ages out flags using TempoLimiteConexao. The module test is "not later than", the
        /// component tests "earlier than": with 5000 ms and a last response at 10:00:00.000, at
        /// exactly 10:00:05.000 DadosLeitura.Conectado is cleared, while a component last read at
        /// that same instant stays Inicializado until the next tick.
        /// </summary>
        private void AtualizaComponentesIniciados()
        {
            var Agora = DateTime.Now;
            // This method only clears flags; none is set back to true here.
            if (!(DadosLeitura.UltimoComandoRespondido.AddMilliseconds(TempoLimiteConexao) > Agora) && DadosLeitura.Conectado)
            {
                DadosLeitura.Conectado = false;
            }
            foreach (var comp in Sinaleiros.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                comp.Inicializado = false;
            }
            foreach (var comp in Reles.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                comp.Inicializado = false;
            }
            foreach (var comp in Servos.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                comp.Inicializado = false;
            }
            foreach (var comp in Sensores.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                comp.Inicializado = false;
            }
        }

        /// <summary>
        /// A second status source that reads health records from RedisService instead of CAN
        /// timing. When connected, each sensor and servo gets Inicializado from its own health
        /// field while sinaleiros and relays are left unchanged; when not connected, every
        /// component's flag is cleared.
        /// </summary>
        public void AtualizarStatusComponentes()
        {
            List<Enums.StatusModulo> listaResult = new()
            {
                Enums.StatusModulo.Desconectado,
                Enums.StatusModulo.Falha
            };

            // Reads the "saude" field under ModKey(T_Code.Sen); a null result counts as
            // Desconectado, and Desconectado or Falha both mean not connected.
            var moduloSaude = RedisService.GetField<ManagerWorkerMessageResponseModulosPendentesSaudeModel>(RedisService.ModKey(Enums.T_Code.Sen), "saude");
            DadosLeitura.Conectado = !listaResult.Contains(moduloSaude?.status ?? Enums.StatusModulo.Desconectado);

            if (DadosLeitura.Conectado)
            {
                // Union on (chave, Componente, ID_Num) tuples drops exact duplicates, and the
                // chave tag keeps a sensor and a servo with the same ID_Num apart.
                var Componentes = Sensores.Select(x => (chave: "sensores", x.Componente, x.ID_Num)).Union(Servos.Select(x => (chave: "servos", x.Componente, x.ID_Num))).ToList();

                foreach (var sensor in Componentes)
                {
                    var chave = sensor.chave;
                    var tipo = (int)sensor.Componente;
                    var id = sensor.ID_Num;
                    // Field name example: sensor TMVET with ID_Num 1 is read from
                    // sensores.<integer of sNTC>.1.saude under the Sen module key.
                    var FullKey = $"{chave}.{tipo}.{id}";

                    var statusSensor = RedisService.GetField<ManagerWorkerMessageResponseModulosPendentesSaudeModel>(RedisService.ModKey(Enums.T_Code.Sen), $"{FullKey}.saude");
                    // Per-component status follows the same rule as the module: a missing record,
                    // Desconectado or Falha give false.
                    var status = !listaResult.Contains(statusSensor?.status ?? Enums.StatusModulo.Desconectado);
                    switch (chave)
                    {
                        case "sensores":
                            // Looks up by ID_Num, so if two sensors shared an ID_Num only the
                            // first would be updated; the tuple came from this same list, so a
                            // match exists.
                            Sensores.FirstOrDefault(x => x.ID_Num == id).Inicializado = status;
                            break;
                        case "servos":
                            // Servo IDs 41 to 44 do not overlap the sensor IDs 1 to 37, and chave
                            // keeps the two lists apart in any case.
                            Servos.FirstOrDefault(x => x.ID_Num == id).Inicializado = status;
                            break;
                    }
                }
            }
            else
            {
                // Not connected: all four lists have Inicializado cleared, including sinaleiros
                // and relays, which the connected branch does not touch.
                foreach (var comp in Sinaleiros.Where(x => x.Inicializado))
                {
                    comp.Inicializado = false;
                }
                foreach (var comp in Reles.Where(x => x.Inicializado))
                {
                    comp.Inicializado = false;
                }
                foreach (var comp in Servos.Where(x => x.Inicializado))
                {
                    comp.Inicializado = false;
                }
                foreach (var comp in Sensores.Where(x => x.Inicializado))
                {
                    comp.Inicializado = false;
                }
            }
        }
    }
}
