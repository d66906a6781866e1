/*
 * Models one actuator module on the CAN bus, with its spray nozzles, pressure pumps and sensors,
 * and drives it through a periodic timer. CarregarParametrosIniciais builds the default component
 * set. VerificaDispositivoConectado registers the receive handler, asks for the module status and,
 * on a reply, maps the device and sends the configuration that ProtocoloConfiguracao assembles.
 * Each tick of the timer started by IniciarRegistrador resends configuration periodically,
 * requests all data, reconciles commanded and read actuator states, and drops components whose
 * last reading is stale. Shared state lives in Variaveis.OperacaoEmAndamento (DispAtu,
 * ModsCalibragem, Parametros), and calibration flags are written into the ModsCalibragem entry
 * that DefinirDispositivo creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanveVio.Comum;
using LanveVio.Services;
using LanveVio.Comum;
using LanveVio.Models.Operadores;
using LanveVio.Services.Operadores;

using static LanveVio.Services.Operadores.HealthWorkerService;
using LanveVio.Models;

namespace LanveVio.Models.Modules
{
    public class AtuadorModel : DispositivoBaseModel
    {
        #region POST
        public Enums.T_Code Dispositivo { get; set; } = Enums.T_Code.Atu;
        public string Modulo_ID { get; set; } = Enums.T_Code.Atu.ToString();
        /// <summary>
        /// CAN addresses default to 19/20 here, but CarregarParametrosIniciais overrides both to
        /// 18, so instances built through it use 18.
        /// </summary>
        public byte _EnderecoCAN_Tx { get; set; } = 19;
        public byte _EnderecoCAN_Rx { get; set; } = 20;
        /// <summary>
        /// Static, so all instances share one timeout: Conectado and AtualizaComponentesIniciados
        /// both treat anything older than these 8000 ms as lost.
        /// </summary>
        public static int TempoLimiteConexao { get; set; } = 8*1000; // 8s
        #region Dados Variáveis
        /// <summary>
        /// Reconnect cadence in ticks: tmrRegistrador_Tick counts _VezesLeituraReconexao up and
        /// resends configuration once it reaches this value. Starting at 0, ticks 1–5 raise the
        /// counter to 5 and tick 6 sends and resets it, so the resend happens every sixth tick
        /// while the device is mapped.
        /// </summary>
        private int _TempoReconexaoComponentes = 5;
        private int _VezesLeituraReconexao = 0;
        #endregion
        #region Configuráveis

        /// <summary>
        /// Static pin functions of the module itself; ModConfig passes them with the static Pinout
        /// to PinoutModel.PinoProtocolo to build the pin bytes of the module configuration.
        /// </summary>
        public static List<FuncoesPinout> Funcoes { get; set; } = new List<FuncoesPinout>
        {
            FuncoesPinout.SDA,FuncoesPinout.SCL
        };

        /// <summary>
        /// Sampling period in milliseconds; it is the timer interval, the basis of FrequenciaBase
        /// and, divided by 10, one byte of the module configuration (1000 becomes 100).
        /// </summary>
        public int _TaxaAmostragem { get; set; } = 1000;
        public bool RequisitarDados { get; set; } = true;
        public bool AtuPronto{ get; set; } = false;
        public double DensidadeHerbicida { get; set; } = 1d;
        #endregion
        #region Estatisticas
        /// <summary>
        /// Last decoded module message; its UltimoComandoRespondido drives Conectado and its
        /// Conectado flag selects between full and partial configuration. LimparDados replaces it
        /// with a fresh instance.
        /// </summary>
        public AtuadorMensagemJsonModel DadosLeitura { get; set; } = new AtuadorMensagemJsonModel();

        /// <summary>
        /// Registered on the CAN service for _EnderecoCAN_Rx in VerificaDispositivoConectado.
        /// </summary>
        public AtuHandler _AtuHandler = new AtuHandler();
        /// <summary>
        /// Built from the equipment variables when the instance is created; its PercentualAtual
        /// gates the pump in VerificaControleLeitura and RealizarTestesIniciais.
        /// </summary>
        public HerbicideCounterService ContadorCarga = new HerbicideCounterService(VariaveisEquipamento.CapacidadeReservatorio, VariaveisEquipamento.DensidadeHerbicida);

        #endregion

        #region Componentes
        public List<AtuadorBicoModel> BicosPulverizadores { get; set; } = new List<AtuadorBicoModel>();
        public List<AtuadorBombaModel> BombasPressurizadoras { get; set; } = new List<AtuadorBombaModel>();
        public List<SensorModel> Sensores { get; set; } = new List<SensorModel>();
        #endregion
        #region Leitura Matemática

        #region Vazão | Fluxo
        public double VolumeVazaoAferido { get; set; } = 0d;
        public double _FluxoMlRef { get; set; } = 600;
        public double _FluxoPulsoRef { get; set; } = 538;
        #endregion
        #region Aplicação | Ervas
        /// <summary>
        /// DateTime.MinValue marks "not spraying"; any other value is the start of the slice not
        /// yet added to TempoAtuado.
        /// </summary>
        public DateTime InicioAtuacao { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Accumulated spraying time in milliseconds, the same unit AtualizaPercentualErvas
        /// converts the operation time into.
        /// </summary>
        public double TempoAtuado { get; set; } = 0;
        #endregion
        #region PressaoLinha
        /// <summary>
        /// Pressure calibration used by PressaoLinhaCalc: a sensor voltage between _PressaoVmin and
        /// _PressaoVmax maps linearly onto 0 to _PressaoMax.
        /// </summary>
        public double _PressaoVmin { get; set; } = 0;
        public double _PressaoVmax { get; set; } = 4.5;
        public double _PressaoMax { get; set; } = 174.045;
        #endregion
        #endregion
        #region Analise Calculada
        public double PercentualErvasTerreno { get; set; } = 0;
        #endregion
        #region Scripts Externos
        public string ScriptDeteccaoErvas { get; set; } = LanveVio.Services.PythonService.ScriptWeedDetector;
        #endregion
        #endregion
        #region GET/SET
        #region SensoresDedicadosAngulo
        /// <summary>
        /// Set by AtualizarDadosSensoresExternos; NaN when the sensor has no angle reading.
        /// </summary>
        public double AnguloBarraEsquerda { get; set; }
        public double AnguloBarraDireita { get; set; }
        public double AnguloBarraAltura { get; set; }
        /// <summary>
        /// Static pinout shared by every instance and passed into all configuration protocol
        /// builders.
        /// </summary>
        public static PinoutDataModel Pinout { get; set; }

        /// <summary>
        /// Each access searches again and returns the first sMAG sensor whose ID contains the tag;
        /// the default IDs MAGESQ, MAGDIR and MAGALT satisfy ESQ, DIR and ALT, so renaming a sensor
        /// breaks its lookup. Null when Sensores is null or nothing matches.
        /// </summary>
        public SensorModel SensorAnguloBarraEsquerda => Sensores?.FirstOrDefault(x => x.Componente == Enums.S_Code.sMAG && x.ID.Contains("ESQ"));
        public SensorModel SensorAnguloBarraDireita => Sensores?.FirstOrDefault(x => x.Componente == Enums.S_Code.sMAG && x.ID.Contains("DIR"));
        public SensorModel SensorAnguloBarraAltura => Sensores?.FirstOrDefault(x => x.Componente == Enums.S_Code.sMAG && x.ID.Contains("ALT"));
        #endregion
        /// <summary>
        /// Sampling frequency in Hz from the period in ms: 1000 ms gives 1, 250 ms gives 4. A
        /// period of 0 gives positive infinity in double arithmetic.
        /// </summary>
        public double FrequenciaBase => 1d / (_TaxaAmostragem / 1000d);
        /// <summary>
        /// True while the last answered command is younger than TempoLimiteConexao: answered at t,
        /// it is true at t+7.9 s and false from t+8 s.
        /// </summary>
        public bool Conectado => DadosLeitura.UltimoComandoRespondido.AddMilliseconds(TempoLimiteConexao) > DateTime.Now;
        public bool ConexaoAtiva => HealthWorkerService.ModulosSaude.Any(x => x.modulo == this.Dispositivo && x.status == Enums.StatusModulo.Operante);
        /// <summary>
        /// Instantaneous flow in mL/s from the Fluxo reading of the first sFLX sensor; 0 when the
        /// sensor, the reading or its value is missing.
        /// </summary>
        public double VazaoFluxoMLpSInstantanea => Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sFLX)?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Fluxo)?.atual?.valor ?? 0;
        public double VazaoFluxoMLpSMedia { get; set; }
        public double VolumeVazaoML { get; set; }
        /// <summary>
        /// Samples spraying time and then refreshes the weed percentage and the flow totals, so all
        /// three advance at the rate this method is called. While spraying, each call adds the time
        /// since the previous call and restarts the slice; the first spraying call only stamps the
        /// start. Calls at 0, 1000 and 2000 ms while spraying and a stop seen at 2500 ms add
        /// 0+1000+1000+500 = 2500 ms.
        /// </summary>
        public void AtualizaTempoAtuadoGeral()
        {
            // Spraying means at least one initialized nozzle is commanded on.
            bool Pulverizando = BicosPulverizadores.Any(x => x.Inicializado && x.ComandoAtuar);
            if (Pulverizando)
            {
                if (InicioAtuacao == DateTime.MinValue)
                {
                    InicioAtuacao = DateTime.Now;
                }
                else
                {
                    TempoAtuado += (DateTime.Now - InicioAtuacao).TotalMilliseconds;
                    InicioAtuacao = DateTime.Now;
                }
            }
            else if (InicioAtuacao != DateTime.MinValue)
            {
                // Spraying stopped: close the open slice and return to the MinValue sentinel so
                // the next start stamps a fresh reference.
                TempoAtuado += (DateTime.Now - InicioAtuacao).TotalMilliseconds;
                InicioAtuacao = DateTime.MinValue;
            }
            AtualizaPercentualErvas();
            AtualizaVazaoEVolume();
        }
        public void AtualizaPercentualErvas()
        {
            // Atualizar % erva no terreno
            double TotalAtuacao = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.TempoDecorridoSeg*1000;
            // The operation time is converted from seconds to ms to match TempoAtuado; a zero or
            // negative total gives 0 instead of dividing by zero.
            if (TotalAtuacao > 0)
            {
                // Share of the operation spent spraying, rounded to 2 decimals: 2500 ms of
                // spraying in a 10 s operation gives 25.
                double percentual = Math.Round((TempoAtuado / TotalAtuacao) * 100, 2);
                PercentualErvasTerreno = percentual;
            }
            else
            {
                PercentualErvasTerreno = 0;
            }
        }
        /// <summary>
        /// Integration state of AtualizaVazaoEVolume; ReiniciarLeituras clears all three so the
        /// next call only stamps the time again.
        /// </summary>
        private DateTime _ultimoRegistroVazao = DateTime.MinValue;
        private double _somaVazao = 0;
        private int _contadorLeituras = 0;
        /// <summary>
        /// Integrates volume by rectangles: the current instantaneous flow times the seconds since
        /// the previous call. At 5 mL/s and 0.5 s between calls, 2.5 mL is added. The first call
        /// after a reset only stores the timestamp. The mean is the plain average of the samples,
        /// not weighted by time.
        /// </summary>
        public void AtualizaVazaoEVolume()
        {
            // The local copy freezes one reading, so the volume, the mean and the per-nozzle share
            // all use the same value even if a new reading arrives meanwhile.
            double VazaoFluxoMLpSInstantanea = this.VazaoFluxoMLpSInstantanea;
            // Controle de volume inicial (sempre guarda o primeiro instante)
            if (_ultimoRegistroVazao == DateTime.MinValue)
            {
                _ultimoRegistroVazao = DateTime.Now;
            }
            else
            {
                // Delta em segundos
                double deltaSegundos = (DateTime.Now - _ultimoRegistroVazao).TotalSeconds;
                _ultimoRegistroVazao = DateTime.Now;

                // Só calcula se o delta for positivo
                if (deltaSegundos > 0)
                {
                    double deltaVolumeMl = VazaoFluxoMLpSInstantanea * deltaSegundos;
                    VolumeVazaoML += deltaVolumeMl;

                    // Atualiza média incremental
                    _somaVazao += VazaoFluxoMLpSInstantanea;
                    _contadorLeituras++;
                }

                // Atualiza média da vazão
                VazaoFluxoMLpSMedia = _contadorLeituras > 0 ? _somaVazao / _contadorLeituras : 0;

                // The flow is split evenly among the nozzles currently spraying: 6 mL/s over 3
                // nozzles gives 2 each. With none, the double division gives infinity or NaN, but
                // the loop then assigns nothing.
                var bicos = BicosPulverizadores.Where(x => x.Inicializado && x.ComandoAtuar).ToList();
                double mediaFluxoPorBico = VazaoFluxoMLpSInstantanea / bicos.Count();
                foreach (var bico in bicos)
                {
                    bico.MediaNivelFluxo = mediaFluxoPorBico;
                }
            }
        }

        public double PressaoLinha
        {
            // Raw line pressure from the Pressao reading of the first sPRS sensor, 0 when absent.
            get => Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sPRS)?.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Pressao)?.atual?.valor ?? 0;
        }
        public double PressaoLinhaCalc
        {
            get
            {
                double min = 0;
                // Converts a 12-bit ADC count (0–4095) to millivolts (0–3300), then to volts by
                // dividing by 1000, before mapping voltage onto pressure with the calibration
                // fields.
                double VSensor = FuncoesMatematicas.Map(min, 0, 4095, 0, 3300) / 1000;
                return FuncoesMatematicas.Map(VSensor, _PressaoVmin, _PressaoVmax, 0, _PressaoMax);
            }
        }
        #endregion
        #region Inicializar
        /// <summary>
        /// Builds the default actuator layout: CAN addresses 18/18, one pump (ID_Num 51), six
        /// sensors (flow, mass, pressure and three boom angles, ID_Num 61–66) and one nozzle per
        /// QtdBicos of the running operation. It reads Variaveis.OperacaoEmAndamento.Parametros, so
        /// an operation must exist before it is called.
        /// </summary>
        public static AtuadorModel CarregarParametrosIniciais()
        {
            AtuadorModel parametros = new()
            {
                _EnderecoCAN_Tx = 18,
                _EnderecoCAN_Rx = 18,
                _TaxaAmostragem = 1000,
                RequisitarDados = true,
                BicosPulverizadores = new()
                {
                },
                BombasPressurizadoras = new List<AtuadorBombaModel>()
                {
                    new AtuadorBombaModel()
                    {
                        // Each ValoresLeituras entry ties a reading function to a message position
                        // and an index within it. Iniciado comes from the status position;
                        // Potencia (Dados1, index 1) is what VerificaControleLeitura uses to tell
                        // whether the pump runs, and Pressao is index 3.
                        ID="BOMBA",
                        ID_Num=51,
                        Componente=Enums.S_Code.sBMB,
                        Comandar=true,
                        Mandatorio=true,
                        Funcoes=new List<FuncoesPinout>()
                        { FuncoesPinout.ENA, FuncoesPinout.CS, FuncoesPinout.INA, FuncoesPinout.INB, FuncoesPinout.PWM },
                        ValoresLeituras = new()
                        {
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Iniciado, posicao= CanMessagePosicaoDados.Status },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.EstadoLeitura, posicao= CanMessagePosicaoDados.Dados1 },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Potencia, posicao= CanMessagePosicaoDados.Dados1, indice= 1 },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.PressaoSP, posicao= CanMessagePosicaoDados.Dados1, indice= 2 },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Pressao, posicao= CanMessagePosicaoDados.Dados1, indice= 3 },
                        }
                    }
                },
                Sensores = new List<SensorModel>()
                {
                    new SensorModel()
                    {
                        // Main-line flow sensor; its Fluxo reading feeds
                        // VazaoFluxoMLpSInstantanea, with a health range of 0–20 mL/s.
                        ID="FLXLN",
                        ID_Num=61,
                        Descricao="Fluxo na linha principal",
                        Componente=Enums.S_Code.sFLX,
                        Aferir=true,
                        Mandatorio=true,
                        Funcoes=new List<FuncoesPinout>() {
                            FuncoesPinout.Fluxo,                                                        },
                        Parametros=new List<SensorParametroModel>(),
                        ValoresLeituras = new()
                        {
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Iniciado, posicao= CanMessagePosicaoDados.Status },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Fluxo, posicao = CanMessagePosicaoDados.Dados1, indice = 0, analise_health = true, maximo = 20, minimo = 0, nominal = 0, unidade_medida = "mL/s"},
                        }
                    },
                    new SensorModel()
                    {
                        ID="MASRS",
                        ID_Num=62,
                        Descricao="Massa do reservatório de herbicida",
                        Componente=Enums.S_Code.sMAS,
                        Aferir=true,
                        Mandatorio=true,
                        Funcoes=new List<FuncoesPinout>()
                        { FuncoesPinout.DT, FuncoesPinout.SCK},
                        Parametros = new List < SensorParametroModel >
                        {
                            new SensorParametroModel
                            {
                                // Reservoir mass sensor, with a Massa reading whose health range
                                // is 0–35 kg and nominal value 30.
                                Descricao = "Offset",
                                Enviar = true,
                                Escalar = true,
                                QtdBytes = 2,
                                Valor="32.5"
                            }
                        },
                        ValoresLeituras = new()
                        {
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Iniciado, posicao= CanMessagePosicaoDados.Status },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Massa, posicao = CanMessagePosicaoDados.Dados1, indice = 0, analise_health = true, maximo = 35, minimo = 0, nominal = 30, unidade_medida = "Kg"},
                        }
                    },
                    new SensorModel()
                    {
                        ID="PRSLN",
                        ID_Num=63,
                        Descricao="Pressão na linha principal",
                        Componente=Enums.S_Code.sPRS,
                        Aferir=true,
                        Mandatorio=true,
                        Funcoes=new List<FuncoesPinout>()
                        { FuncoesPinout.Pressao},
                        Parametros = new List<SensorParametroModel>
                        {
                            new SensorParametroModel
                            {
                                // The Vmin, Vmax and Pmax parameters carry the same calibration as
                                // _PressaoVmin, _PressaoVmax and _PressaoMax (174 here against
                                // 174.045), and none is flagged Enviar. This sensor's Pressao
                                // reading is what PressaoLinha returns.
                                Descricao = "Vmin",
                                Valor ="0",
                                QtdBytes = 1,
                                Escalar = false,
                                Enviar = false
                            },
                            new SensorParametroModel
                            {
                                Descricao = "Vmax",
                                Valor = "4.5",
                                QtdBytes = 1,
                                Escalar = true,
                                Enviar = false
                            },
                            new SensorParametroModel
                            {
                                Descricao = "Pmax",
                                Valor = "174",
                                QtdBytes = 1,
                                Escalar = false,
                                Enviar = false
                            }
                        },
                        ValoresLeituras = new()
                        {
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Iniciado, posicao= CanMessagePosicaoDados.Status },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Pressao, posicao = CanMessagePosicaoDados.Dados1, indice = 0, analise_health = true, maximo = 120, minimo = 0, nominal = 85, unidade_medida = "PSI"},
                        }
                    },
                    new SensorModel()
                    {
                        ID="MAGESQ",
                        Descricao="Angulo Barra Esquerda",
                        ID_Num=64,
                        Componente=Enums.S_Code.sMAG,
                        Aferir=true,
                        Mandatorio=true,
                        Funcoes=new List<FuncoesPinout>() { FuncoesPinout.I2C, },
                        Parametros = new List<SensorParametroModel>
                        {
                            new SensorParametroModel
                            {
                                // The three angle sensors share the same I2C address value and
                                // differ only in the MUX channel (0 left, 1 right, 2 height); each
                                // reports a raw reading at index 0 and an angle at index 1.
                                Descricao = "Endereço I2C",
                                Valor = "0x36",
                                QtdBytes = 1,
                                Escalar = false,
                                Enviar = true
                            },
                            new SensorParametroModel
                            {
                                Descricao = "Canal MUX",
                                Valor = "0",
                                QtdBytes = 1,
                                Escalar = false,
                                Enviar = true
                            }
                        },
                        ValoresLeituras = new()
                        {
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Iniciado, posicao= CanMessagePosicaoDados.Status },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.LeituraBruta, posicao = CanMessagePosicaoDados.Dados1, indice = 0, unidade_medida = ""},
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.LeituraAngulo, posicao = CanMessagePosicaoDados.Dados1, indice = 1, unidade_medida = "°"},
                        }
                    },
                    new SensorModel()
                    {
                        ID="MAGDIR",
                        Descricao="Angulo Barra Direita",
                        ID_Num=65,
                        Componente=Enums.S_Code.sMAG,
                        Aferir=true,
                        Mandatorio=true,
                        Funcoes=new List<FuncoesPinout>() { FuncoesPinout.I2C, },
                        Parametros = new List<SensorParametroModel>
                        {
                            new SensorParametroModel
                            {
                                Descricao = "Endereço I2C",
                                Valor = "0x36",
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
                        ValoresLeituras = new()
                        {
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Iniciado, posicao= CanMessagePosicaoDados.Status },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.LeituraBruta, posicao = CanMessagePosicaoDados.Dados1, indice = 0, unidade_medida = ""},
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.LeituraAngulo, posicao = CanMessagePosicaoDados.Dados1, indice = 1, unidade_medida = "°"},
                        }
                    },
                    new SensorModel()
                    {
                        ID="MAGALT",
                        Descricao="Angulo Barra Altura",
                        ID_Num=66,
                        Componente=Enums.S_Code.sMAG,
                        Aferir=true,
                        Mandatorio=true,
                        Funcoes=new List<FuncoesPinout>() { FuncoesPinout.I2C, },
                        Parametros = new List<SensorParametroModel>
                        {
                            new SensorParametroModel
                            {
                                Descricao = "Endereço I2C",
                                Valor = "0x36",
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
                        ValoresLeituras = new()
                        {
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.Iniciado, posicao= CanMessagePosicaoDados.Status },
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.LeituraBruta, posicao = CanMessagePosicaoDados.Dados1, indice = 0, unidade_medida = ""},
                             new SensorValoresLeituraModel() { funcao = FuncoesPinout.LeituraAngulo, posicao = CanMessagePosicaoDados.Dados1, indice = 1, unidade_medida = "°"},
                        }
                    },
                }
            };
            // Nozzles are numbered from 1: with QtdBicos 3 they become B01/71, B02/72 and B03/73
            // at positions 1–3, all starting uninitialized and commanded off.
            for (int i = 0; i < Variaveis.OperacaoEmAndamento.Parametros.QtdBicos; i++)
            {
                parametros.BicosPulverizadores.Add(new AtuadorBicoModel()
                {
                    ID = "B" + (i + 1).ToString("00"),
                    ID_Num = 70 + i + 1,
                    Componente = Enums.S_Code.sBIC,
                    Posicao = (i + 1),
                    Atuacoes = 0,
                    Inicializado = false,
                    TempoAtuado = 0,
                    AnguloControle = 0,
                    AnguloAbertura = 110,
                    Comandar = true,
                    Mandatorio = true,
                    ComandoAtuar = false,
                    AtuacaoNivelAlto = true,
                    Funcoes = new List<FuncoesPinout>() { FuncoesPinout.Solenoide },
                    MediaNivelFluxo = 0,
                    ValoresLeituras = new()
                    {
                         new SensorValoresLeituraModel() { funcao = FuncoesPinout.Iniciado, posicao= CanMessagePosicaoDados.Status },
                         new SensorValoresLeituraModel() { funcao = FuncoesPinout.EstadoLeitura, posicao= CanMessagePosicaoDados.Dados1 },
                    }
                });
            }
            return parametros;
        }
        #endregion
        #region Limpar Dados Variáveis
        /// <summary>
        /// _dados must be an AtuadorModel; any other type makes the as cast null and the next line
        /// throws. It works on the given instance, which IniciarRegistrador passes as this.
        /// </summary>
        public void LimparDados<T>(T _dados)
        {
            AtuadorModel Dados = _dados as AtuadorModel;
            // A fresh message model drops the connection flag and the last-response time along
            // with the old readings.
            Dados.DadosLeitura = new AtuadorMensagemJsonModel();
            Dados.DadosLeitura.Momento = DateTime.MinValue;
            Dados.AtuPronto = false;
            Dados.PercentualErvasTerreno = 0;
            // Removes repeated pin functions on each pump, keeping the first occurrence order.
            Dados.BombasPressurizadoras.ForEach(x => x.Funcoes = x.Funcoes.Distinct().ToList());

            ReiniciarLeituras(Dados);
        }

        /// <summary>
        /// Clears readings, actuator commands, counters and the time and volume integration state.
        /// Inicializado flags are left as they are, so connection tracking continues, and
        /// PercentualErvasTerreno is cleared only by LimparDados.
        /// </summary>
        public void ReiniciarLeituras(AtuadorModel Dados)
        {
            Dados.Sensores.ForEach(x =>
            {
                x.ValoresLeituras.ForEach(l => l.atual = new CanCommandFreqModel<object>());
            });
            Dados.BicosPulverizadores.ForEach(x =>
            {
                x.ComandoAtuar = false;
                x.Atuacoes = 0;
                x.TempoAtuado = 0;
                x.InicioAtuacao = DateTime.MinValue;
                x.ValoresLeituras.ForEach(l => l.atual = new CanCommandFreqModel<object>());
            });
            Dados.BombasPressurizadoras.ForEach(x =>
            {
                x.ComandoAtuar = false;
                x.ValoresLeituras.ForEach(l => l.atual = new CanCommandFreqModel<object>());
            });
            // Resetting _ultimoRegistroVazao to MinValue makes the next AtualizaVazaoEVolume call
            // stamp the time without adding volume for the idle gap.
            Dados.VolumeVazaoAferido = 0;
            Dados._somaVazao = 0;
            Dados._contadorLeituras = 0;
            Dados._ultimoRegistroVazao = DateTime.MinValue;
            Dados.VolumeVazaoML = 0;
            Dados.VazaoFluxoMLpSMedia = 0;
            Dados.TempoAtuado = 0;
            Dados.InicioAtuacao = DateTime.MinValue;
        }
        #endregion
        #region Operador de Comunicação
        #region Protocolo Específico
        /// <summary>
        /// Returns false at once without a CAN connection or without an actuator in the running
        /// operation. Otherwise it registers the handler for the Rx address, queues a status
        /// request and waits for a response newer than the call. The result comes from Conectado,
        /// so a response received up to 8 s before the call also counts.
        /// </summary>
        public async Task<bool> VerificaDispositivoConectado()
        {
            if (!CanManager.CanService.IsConnected) return false;
            if (Variaveis.OperacaoEmAndamento.DispAtu == null) return false;

            CanManager.CanService.RegistrarHandler(_EnderecoCAN_Rx, _AtuHandler);
            RequisitarDadosModulo(Variaveis.ID_Num_sMOD, CanMessagePosicaoDados.Status, CanMessagePosicaoDados.Status, true);
            DateTime Inicio = DateTime.Now;

            // Polls the last-response time of DispAtu.Dados until it passes Inicio or the wait
            // gives up, with the timing set by the 500 and 50 arguments.
            await FuncoesGlobais.AguardarCondicaoAsync(() => Variaveis.OperacaoEmAndamento.DispAtu.Dados.DadosLeitura.UltimoComandoRespondido > Inicio, 500, 50);
            if (Conectado)
            {
                // The device must be mapped first, since DefinirDispositivo creates the
                // calibration entry that RealizarTestesIniciais later reads.
                DefinirDispositivo();
                Variaveis.OperacaoEmAndamento.DispAtu?.EnviarProtocolosConfiguracao(true);
            }
            return Conectado;
        }
        /// <summary>
        /// Adds the mapping only once per Dispositivo and Modulo_ID pair, and creates the empty
        /// calibration dictionary only at that moment, so calibration flags survive later
        /// reconnects.
        /// </summary>
        private void DefinirDispositivo()
        {
            if (!LanveVio.Services.SerialService.DispositivosMapeados.Any(x => x.Dispositivo == Dispositivo && x.Mod_ID == Modulo_ID))
            {
                LanveVio.Services.SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel
                {
                    Dispositivo = DadosLeitura.Dispositivo,
                    Endereco = CanManager.CanService._portName,
                    Versao = DadosLeitura.Versao.ToString(),
                    Mod_ID = Modulo_ID
                });
                Variaveis.OperacaoEmAndamento.ModsCalibragem[Dispositivo] = new Dictionary<string, bool>();
            }
        }
        #endregion
        #region Requisitar Dados do Módulo
        /// <summary>
        /// Queues the request through the operation's actuator; when there is none, nothing is
        /// sent. The payload is always null.
        /// </summary>
        public void RequisitarDadosModulo(int ID_Num, CanMessagePosicaoDados posicaoTx, CanMessagePosicaoDados posicaoRx, bool aguardaResposta)
        {
            Variaveis.OperacaoEmAndamento.DispAtu?.AdicionarMensagemFila(ID_Num, posicaoTx, posicaoRx, null, aguardaResposta);
        }
        #endregion
        #region Protocolos de Configuração
        /// <summary>
        /// Assembles configuration messages in a fixed order: module, sensors, nozzles, pumps. The
        /// module block is included only while DadosLeitura.Conectado is false, and that same case
        /// combined with Conectar sets ConfigurarTodos, which includes every enabled component
        /// regardless of its Inicializado state.
        /// </summary>
        public List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> ProtocoloConfiguracao(bool Conectar)
        {
            List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> Protocolos = new List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)>();
            //MODULO
            if (!DadosLeitura.Conectado)
            {
                List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> modConfig = ModConfig(Conectar);
                Protocolos.AddRange(modConfig);
            }
            bool ConfigurarTodos = !DadosLeitura.Conectado && Conectar;
            //SENSORES
            var sensorConfig = SensoresConfig(Conectar, ConfigurarTodos);
            Protocolos.AddRange(sensorConfig);
            //BICOS
            var bicosConfig = BicosConfig(Conectar, ConfigurarTodos);
            Protocolos.AddRange(bicosConfig);
            //BOMBAS
            var bombasConfig = BombasConfig(Conectar, ConfigurarTodos);
            Protocolos.AddRange(bombasConfig);
            return Protocolos;
        }
        private List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> ModConfig(bool Conectar)
        {
            // Payload layout: connect flag, sampling period in tens of ms, data-request flag, then
            // the pin bytes; Conectar true, 1000 ms and RequisitarDados true start with 1, 100, 1.
            // The period byte holds at most 2559 ms, and larger values wrap modulo 256 in the
            // default unchecked context.
            List<byte> protocolo = new()
                {
                    (byte)(Conectar ? 1 : 0),
                    (byte)(_TaxaAmostragem/10),
                    (byte)(RequisitarDados ? 1 : 0)
                };
            protocolo.AddRange(PinoutModel.PinoProtocolo(Pinout, Funcoes));
            return new List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> {
                    (
                        (int)Variaveis.ID_Num_sMOD,
                        CanMessagePosicaoDados.Config1,
                        protocolo.ToArray()
                    )
                };
        }
        private List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> SensoresConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> Protocolos = new List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)>();
            // Picks enabled sensors whose Inicializado differs from the requested state (with
            // Conectar true, only those not yet initialized), or all enabled sensors when
            // ConfigurarTodos. Disabled sensors that are still initialized are added so they can
            // be switched off.
            foreach (var sensor in Sensores.Where(x => ((x.Aferir) && (ConfigurarTodos ? true : x.Inicializado != Conectar)) || (!x.Aferir && x.Inicializado)))
            {
                bool conectarSensor = Conectar;
                if (!sensor.Aferir && sensor.Inicializado)
                {
                    // Only a sensor to be switched off is sent with Conectar false; later sensors
                    // keep the requested value.
                    conectarSensor = false;
                }
                var (posicao, protocolo) = sensor.ProtocoloConfiguracao(Pinout, conectarSensor, Dispositivo);
                // A sensor that returns a null protocol is left out of the list.
                if (protocolo != null)
                {
                    Protocolos.Add((sensor.ID_Num, posicao, protocolo));
                }
            }
            return Protocolos;
        }
        private List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> BicosConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> Protocolos = new List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)>();
            // Same selection as for sensors, with Comandar as the enable flag: commanded nozzles
            // whose state must change, or all of them when ConfigurarTodos, plus uncommanded
            // nozzles still initialized.
            foreach (var bico in BicosPulverizadores.Where(x => ((x.Comandar) && (ConfigurarTodos ? true : x.Inicializado != Conectar)) || (!x.Comandar && x.Inicializado)))
            {
                bool conectarBico = Conectar;
                if (!bico.Comandar && bico.Inicializado)
                {
                    conectarBico = false;
                }
                var (posicao, protocolo) = bico.ProtocoloConfiguracao(Pinout, conectarBico);
                if (protocolo != null)
                {
                    Protocolos.Add((bico.ID_Num, posicao, protocolo));
                }
            }
            return Protocolos;
        }
        private List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)> BombasConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int, CanMessagePosicaoDados, byte[])> Protocolos = new List<(int idnum, CanMessagePosicaoDados posicao, byte[] protocolo)>();
            // Same selection rules as for nozzles, but a pump may return several protocols, each
            // carrying its own message position.
            foreach (var bomba in BombasPressurizadoras.Where(x => ((x.Comandar) && (ConfigurarTodos ? true : x.Inicializado != Conectar)) || (!x.Comandar && x.Inicializado)))
            {
                bool conectarBomba = Conectar;
                if (!bomba.Comandar && bomba.Inicializado)
                {
                    conectarBomba = false;
                }
                var protocolos = bomba.ProtocoloConfiguracao(Pinout, conectarBomba);
                foreach (var protocolo in protocolos)
                {
                    Protocolos.Add((bomba.ID_Num, protocolo.posicao, protocolo.protocolo));
                }
            }
            return Protocolos;
        }
        #endregion
        #endregion
        #region Controles Executores
        public void IniciarRegistrador()
        {
            // Starts only when no timer exists or the current one is not running: a null timer
            // makes the null-conditional give null, and ?? turns that into true.
            if (!tmrRegistrador?.IsRunning ?? true)
            {
                // Ajusta os valores para situações anormais
                this.LimparDados(this);

                // Inicializa o Registrador
                PararRegistrador();
                // The timer calls tmrRegistrador_Tick every _TaxaAmostragem ms, with a 60_000 ms
                // watchdog.
                tmrRegistrador = new AsyncTaskTimerModel(
                    name: "tmrRegistrador_" + Enums.T_Code.Atu.ToString(),
                    func: tmrRegistrador_Tick,
                    interval: _TaxaAmostragem,
                    initialDelay: null,
                    watchdogMs: 60_000
                );
                tmrRegistrador.Start();
            }
        }
        public void PararRegistrador()
        {
            // Does nothing when no timer was ever created; the field keeps referring to the
            // disposed timer.
            tmrRegistrador?.Dispose();
        }
        public AsyncTaskTimerModel tmrRegistrador;
        /// <summary>
        /// Each tick re-reads _TaxaAmostragem into the interval, so a changed period applies from
        /// the next tick. The configuration resend, the data request and the actuator
        /// reconciliation happen only under their conditions, but the staleness check at the end
        /// runs on every tick, even while disconnected.
        /// </summary>
        public async Task tmrRegistrador_Tick()
        {
            if (Variaveis.Fechando) return;

            tmrRegistrador.SetInterval(_TaxaAmostragem);

            // The counter increases while the device is unmapped, so the first tick after mapping
            // may resend at once.
            if (SerialService.DispositivosMapeados.Any(x => x.Dispositivo == Enums.T_Code.Atu) && _VezesLeituraReconexao >= _TempoReconexaoComponentes)
            {
                Variaveis.OperacaoEmAndamento.DispAtu?.EnviarProtocolosConfiguracao(true);
                _VezesLeituraReconexao = 0;
            }
            else
            {
                _VezesLeituraReconexao++;
            }
            if (DadosLeitura.Conectado)
            {
                if (RequisitarDados)
                {
                    // One request for every data position of all components, addressed to
                    // ID_Num_sTOD.
                    RequisitarDadosModulo((int)Variaveis.ID_Num_sTOD, CanMessagePosicaoDados.DadosAll, CanMessagePosicaoDados.DadosAll, true);
                }
                VerificaControleLeitura();
            }
            AtualizaComponentesIniciados();
        }
        /// <summary>
        /// Online only when every commanded nozzle, the first pump and the flow, mass and pressure
        /// sensors are all Liberado. Nozzles with Comandar false are ignored, and an empty nozzle
        /// list counts as OK.
        /// </summary>
        public (bool online, List<string> modsOffline) StatusModulosATU()
        {
            var (online, modsOffline) = (false, new List<string>());
            var bicosComando = BicosPulverizadores.Where(x => x.Comandar).ToList();
            var bicosOffline = bicosComando.Where(x => !x.Liberado).ToList();
            bool bicosOk = !bicosOffline.Any();

            var Bomba = BombasPressurizadoras.FirstOrDefault();
            var Fluxo = Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sFLX);
            // Each sensor check is true only when the sensor exists and Liberado is true, the
            // same sense as the nozzle and pump checks; a missing sensor counts as not OK and
            // its ID lookup below fails on null.
            bool fluxoOk = Fluxo?.Liberado == true;
            var Massa = Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sMAS);
            bool massaOk = Massa?.Liberado == true;
            var Pressao = Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sPRS);
            bool pressaoOk = Pressao?.Liberado == true;

            modsOffline = bicosOffline.Select(x => x.ID).ToList();
            bool bombaOk = Bomba?.Liberado ?? false;
            // With no pump at all, bombaOk is false and a null ID is added to the list.
            if (!bombaOk) modsOffline.Add(Bomba?.ID);
            if (!fluxoOk) modsOffline.Add(Fluxo.ID);
            if (!massaOk) modsOffline.Add(Massa.ID);
            if (!pressaoOk) modsOffline.Add(Pressao.ID);
            online = bombaOk && bicosOk && pressaoOk && massaOk && fluxoOk;
            return (online, modsOffline);
        }
        /// <summary>
        /// Brings the hardware in line with the commands. A nozzle whose read state differs from
        /// its command gets the command again, so it is repeated on each tick until the module
        /// reports the new state.
        /// </summary>
        private void VerificaControleLeitura()
        {
            var Bicos = BicosPulverizadores.Where(x => x.Comandar && x.Inicializado);
            foreach (var bico in Bicos)
            {
                // Realiza a atuação
                Enums.Estado LeituraAtual = (Enums.Estado?)(bico.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura)
                                                                                ?.atual?.valor) ?? Enums.Estado.Desligado;
                Enums.Estado ComandoAtual = bico.ComandoAtuar ? Enums.Estado.Ligado : Enums.Estado.Desligado;
                if (LeituraAtual != ComandoAtual)
                {
                    GeneralJoystick.EnviarComandoAtuador(bico.Componente, bico.ID, comando: bico.ComandoAtuar);
                }
            }
            // Only the first pump that is commanded and initialized is controlled; it counts as
            // running when its Potencia reading is above 0.
            var Bomba = BombasPressurizadoras.FirstOrDefault(x => x.Comandar && x.Inicializado);
            if (Bomba != null)
            {
                // Realiza a atuação
                bool atuado = (Bomba.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)
                                                                                ?.atual?.valor ?? 0) > 0;
                // Below the reservoir minimum a running pump is commanded off; at or above it a
                // stopped pump is commanded on, but only in automatic mode. Example: minimum 10 %,
                // reservoir 8 %, pump running: ComandoAtuar becomes false and the off command is
                // sent. Below the minimum with the pump already stopped, the command is left
                // untouched.
                if (ContadorCarga.PercentualAtual < VariaveisEquipamento.PercentualReservatorioMin && atuado)
                {
                    Bomba.ComandoAtuar = false;
                }
                else if (ContadorCarga.PercentualAtual >= VariaveisEquipamento.PercentualReservatorioMin && !atuado && Variaveis.OperacaoEmAndamento.Parametros.Controle.PulverizadorAutomatico)
                {
                    Bomba.ComandoAtuar = true;
                }
                if (Bomba.ComandoAtuar != atuado)
                {
                    GeneralJoystick.EnviarComandoAtuador(Bomba.Componente, Bomba.ID, comando: Bomba.ComandoAtuar);
                }
            }
        }
        private void AtualizaComponentesIniciados()
        {
            DateTime Agora = DateTime.Now;
            // Clears the module flag once the last answer is older than TempoLimiteConexao, which
            // brings the module block back into ProtocoloConfiguracao.
            if (!(DadosLeitura.UltimoComandoRespondido.AddMilliseconds(TempoLimiteConexao) > Agora) && DadosLeitura.Conectado)
            {
                DadosLeitura.Conectado = false;
            }

            // Components silent for longer than the timeout become uninitialized. This drops them
            // from VerificaControleLeitura and makes them match the Inicializado != Conectar
            // filters again, so the next configuration resend includes them.
            var bombaAtraso = BombasPressurizadoras.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora);
            foreach (var bomba in bombaAtraso)
            {
                bomba.Inicializado = false;
            }
            var bicoAtraso = BicosPulverizadores.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora);
            foreach (var bico in bicoAtraso)
            {
                bico.Inicializado = false;
            }
            var sensorAtraso = Sensores.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora);
            foreach (var sensor in sensorAtraso)
            {
                sensor.Inicializado = false;
            }
        }
        #region Controle Módulos
        /// <summary>
        /// Tests each commanded pump and nozzle that is not yet calibrated (or all with forcar),
        /// records a flag per component ID in the ModsCalibragem entry for Atu, and returns true
        /// only if every stored flag is true, including flags of IDs tested in earlier calls.
        /// </summary>
        public async Task<bool> RealizarTestesIniciais(bool forcar)
        {
            var calAtu = Variaveis.OperacaoEmAndamento.ModsCalibragem[Enums.T_Code.Atu];

            foreach (var Bomba in BombasPressurizadoras.Where(x => x.Comandar))
            {
                // TryGetValue leaves _cal false for an unknown ID, and !_cal then short-circuits
                // before the indexer, so a missing key is never read.
                calAtu.TryGetValue(Bomba.ID, out bool _cal);
                if (forcar || !_cal || !calAtu[Bomba.ID])
                {
                    calAtu[Bomba.ID] = false;

                    // An uninitialized pump or a reservoir below the minimum leaves the flag false
                    // and ends the whole pump loop; the nozzles are still tested.
                    if (!Bomba.Inicializado || ContadorCarga.PercentualAtual < VariaveisEquipamento.PercentualReservatorioMin) break;
                    Variaveis.OperacaoEmAndamento.Controle.BombaAtuada = true;
                    GeneralJoystick.EnviarComandoAtuador(Bomba.Componente, Bomba.ID, comando: true);
                    // The pump is switched on and given up to 3 s to reach pressure. On failure
                    // every initialized commanded nozzle is opened for 3 s and closed, and the
                    // pump gets up to 4 s more.
                    await FuncoesGlobais.AguardarCondicaoAsync(Bomba.AtingiuPressao, 3000, 200);
                    bool BombaOk = Bomba.AtingiuPressao();
                    if (BombaOk)
                    {
                        calAtu[Bomba.ID] = true;
                    }
                    else
                    {
                        foreach (var Bico in BicosPulverizadores.Where(x => (x.Comandar && x.Inicializado)))
                        {
                            GeneralJoystick.EnviarComandoAtuador(Bico.Componente, Bico.ID, comando: true);
                        }
                        await Task.Delay(3000);
                        foreach (var Bico in BicosPulverizadores.Where(x => (x.Comandar && x.Inicializado)))
                        {
                            GeneralJoystick.EnviarComandoAtuador(Bico.Componente, Bico.ID, comando: false);
                        }
                        await FuncoesGlobais.AguardarCondicaoAsync(Bomba.AtingiuPressao, 4000, 200);
                        BombaOk = Bomba.AtingiuPressao();
                        if (BombaOk)
                        {
                            calAtu[Bomba.ID] = true;
                        }
                    }

                }
            }

            foreach (var Bico in BicosPulverizadores.Where(x => x.Comandar))
            {
                calAtu.TryGetValue(Bico.ID, out bool _cal);

                // An initialized nozzle passes after a 200 ms on/off pulse; an uninitialized one
                // keeps its flag false, so the overall result is false.
                if (forcar || !_cal || !calAtu[Bico.ID])
                {
                    calAtu[Bico.ID] = false;

                    if (Bico.Inicializado)
                    {
                        GeneralJoystick.EnviarComandoAtuador(Bico.Componente, Bico.ID, comando: true);
                        await Task.Delay(200);
                        GeneralJoystick.EnviarComandoAtuador(Bico.Componente, Bico.ID, comando: false);
                        calAtu[Bico.ID] = true;
                    }
                }
            }
            await Task.Delay(1000);

            bool sucesso = calAtu.All(x => x.Value);
            return sucesso;
        }
        /// <summary>
        /// Returns an empty list when the operation has no actuator, otherwise a single task. The
        /// continuation logs the fault message, and, because IsCompleted is also true for a faulted
        /// task, it prints the calibration summary in every case.
        /// </summary>
        public List<Task> RealizarCalibragemAsync(bool forcar)
        {
            List<Task> tasks = new List<Task>();

            var dispMod = Variaveis.OperacaoEmAndamento.DispAtu;
            if (dispMod != null)
            {
                tasks.Add(
                    dispMod.Dados.RealizarTestesIniciais(forcar).ContinueWith(t =>
                    {
                        if (t.IsFaulted)
                            Console.WriteLine($"Erro no referenciamento do módulo {Modulo_ID}: {t.Exception?.InnerException?.Message}");

                        if (t.IsCompleted)
                        {
                            var calModulos = Variaveis.OperacaoEmAndamento.ModsCalibragem[Enums.T_Code.Atu];
                            var linhasDebug = calModulos.Select(x => $"{x.Key} {(x.Value ? "Sim" : "Não")}");
                            Console.WriteLine($"Task de referenciamento do módulo {Modulo_ID} finalizada: {string.Join(", ", linhasDebug)}");
                        }
                    })
                );
            }

            return tasks;
        }
        /// <summary>
        /// Requests Dados1 from each boom angle sensor that is present; missing ones are skipped.
        /// </summary>
        public void RequisitarDadosSensoresExternos()
        {
            if (SensorAnguloBarraEsquerda != null) RequisitarDadosModulo(SensorAnguloBarraEsquerda.ID_Num, CanMessagePosicaoDados.Dados1, CanMessagePosicaoDados.Dados1, true);
            if (SensorAnguloBarraDireita != null) RequisitarDadosModulo(SensorAnguloBarraDireita.ID_Num, CanMessagePosicaoDados.Dados1, CanMessagePosicaoDados.Dados1, true);
            if (SensorAnguloBarraAltura != null) RequisitarDadosModulo(SensorAnguloBarraAltura.ID_Num, CanMessagePosicaoDados.Dados1, CanMessagePosicaoDados.Dados1, true);
        }
        /// <summary>
        /// Only sMAG is handled; other components are ignored. id_num must belong to a sensor in
        /// Sensores, and the three angle sensors must all exist, since the comparisons dereference
        /// them directly. The angle is NaN when the reading is missing.
        /// </summary>
        public void AtualizarDadosSensoresExternos(Enums.S_Code componente, int id_num)
        {
            switch (componente)
            {
                case Enums.S_Code.sMAG:
                    // Angulo
                    var Sensor = Sensores.FirstOrDefault(x => x.ID_Num == id_num);
                    double Angulo = Sensor.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.LeituraAngulo)
                                    ?.atual?.valor ?? double.NaN;

                    if(Sensor.ID_Num == SensorAnguloBarraEsquerda.ID_Num) AnguloBarraEsquerda = Angulo;
                    else if (Sensor.ID_Num == SensorAnguloBarraDireita.ID_Num) AnguloBarraDireita = Angulo;
                    else if (Sensor.ID_Num == SensorAnguloBarraAltura.ID_Num) AnguloBarraAltura = Angulo;
                    break;

            }
        }
        #endregion
        #endregion

    }
}
