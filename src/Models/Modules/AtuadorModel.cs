/*
 * Models the actuator module that is reached over CAN. It holds the nozzles, the pressurizing pump
 * and the flow, mass and pressure sensors, works out reservoir and flow figures from their latest
 * readings, and builds the configuration messages sent to the module. CarregarParametrosIniciais
 * builds a model with the default components. IniciarRegistrador clears its readings and starts a
 * timer. On each tick the timer may resend configuration, requests all data while the module
 * reports itself connected, and marks components as not initialized once their last reading is
 * older than the connection timeout. VerificaDispositivoConectado registers the CAN handler, sends
 * a status request and waits briefly for a reply before recording the device and sending
 * configuration. AtualizaTempoAtuadoGeral adds the spraying time since its previous call and then
 * refreshes the weed percentage and the flow volume.
 */
using LanveVio.Services;
namespace LanveVio.Models.Modules
{
    using LanveVio.Comum;
    using static LanveVio.Services.CanManager;
    using LanveVio.Services.Operadores;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management;
    using System.Threading.Tasks;
    using static LanveVio.Models.Enums;
    /// <summary>
    /// Properties marked static here (Funcoes, PingsConsiderarConexao, TempoLimiteConexao, Pinout)
    /// are shared by every instance, so changing them on one model affects all the others.
    /// </summary>
    public class AtuadorModel : DispositivoBaseModel
    {
        #region Propriedades

        #region Parametros Iniciais
        public Enums.T_Code Dispositivo { get; set; } = Enums.T_Code.Atu;
        /// <summary>
        /// Defaults to the text of the enum value. DefinirDispositivo uses it together with
        /// Dispositivo to decide whether the device is already mapped, and the calibration log
        /// messages include it.
        /// </summary>
        public string Modulo_ID { get; set; } = Enums.T_Code.Atu.ToString();

        /// <summary>
        /// These are the pin functions of the module itself. ModConfig passes them with Pinout to
        /// PinoutModel.PinoProtocolo to build the pin bytes of the module configuration.
        /// </summary>
        public static List<Enums.FuncoesPinout> Funcoes { get; set; } = new List<FuncoesPinout>() { FuncoesPinout.SDA, FuncoesPinout.SCL };

        /// <summary>
        /// This is the number of sampling periods without a reply before the module counts as
        /// disconnected. Both Conectado and TempoLimiteConexao multiply by it, so 5 periods of 1000
        /// ms give a 5000 ms window.
        /// </summary>
        public static int PingsConsiderarConexao { get; set; } = 5;

        /// <summary>
        /// Converts the sampling period in milliseconds to hertz: 1000 ms gives 1 / 1 = 1 Hz and
        /// 250 ms gives 1 / 0.25 = 4 Hz.
        /// </summary>
        public double FrequenciaBase => 1d / (this._TaxaAmostragem / 1000d);


        /// <summary>
        /// Uses the sampling period of the operation's DispSen module, not this actuator's own. It
        /// falls back to 1000 ms when there is no operation or no sensor module, giving 5 × 1000 =
        /// 5000 ms.
        /// </summary>
        public static int TempoLimiteConexao => PingsConsiderarConexao * (Variaveis.OperacaoEmAndamento?.DispSen?._TaxaAmostragem ?? 1000);

        /// <summary>
        /// These are only field defaults. CarregarParametrosIniciais sets both addresses to 18. The
        /// Rx address is the one VerificaDispositivoConectado registers _AtuHandler under.
        /// </summary>
        public byte _EnderecoCAN_Tx { get; set; } = 19;
        public byte _EnderecoCAN_Rx { get; set; } = 20;
        /// <summary>
        /// This period in milliseconds is the timer interval, and ModConfig sends it divided by 10
        /// in a single byte. 1000 ms becomes 100, and values above 2550 ms wrap when cast to a
        /// byte.
        /// </summary>
        public int _TaxaAmostragem { get; set; } = 1000;

        /// <summary>
        /// This flag is sent as the third byte of the module configuration. It also decides whether
        /// each timer tick queues a request for all data.
        /// </summary>
        public bool RequisitarDados { get; set; } = true;
        /// <summary>
        /// Depends only on the time of the last answered command, not on the DadosLeitura.Conectado
        /// flag. With a 1000 ms period and 5 pings, a reply at time t keeps this true until t +
        /// 5000 ms.
        /// </summary>
        public bool Conectado => DadosLeitura.UltimoComandoRespondido.AddMilliseconds(PingsConsiderarConexao * this._TaxaAmostragem) > DateTime.Now;
        /// <summary>
        /// Reports the health worker's view: true only when some entry for this device type has the
        /// Operante status.
        /// </summary>
        public bool ConexaoAtiva => HealthWorkerService.ModulosSaude.Any(x => x.modulo == this.Dispositivo && x.status == Enums.StatusModulo.Operante);
        /// <summary>
        /// This single pin map is shared by every instance. It is passed to every module, sensor,
        /// nozzle and pump configuration builder.
        /// </summary>
        public static PinoutDataModel Pinout { get; set; }

        /// <summary>
        /// LimparDados clears this flag back to false.
        /// </summary>
        public bool AtuPronto { get; set; } = false;

        /// <summary>
        /// Sets how many nozzle models CarregarParametrosIniciais creates, numbered from 1.
        /// </summary>
        public int QuantidadeBicos { get; set; } = 4;
        /// <summary>
        /// Divides the measured mass to give the reservoir volume: a mass of 22 with density 1.1
        /// gives 20.
        /// </summary>
        public double DensidadeHerbicida { get; set; } = 1.1;
        public List<AtuadorBicoModel> BicosPulverizadores { get; set; } = new List<AtuadorBicoModel>();
        public List<AtuadorBombaModel> BombasPressurizadoras { get; set; } = new List<AtuadorBombaModel>();
        public List<SensorModel> Sensores { get; set; } = new List<SensorModel>();
        /// <summary>
        /// Holds the latest reply data from the module. Its UltimoComandoRespondido drives
        /// Conectado and the connection check, and LimparDados replaces the whole object.
        /// </summary>
        public AtuadorMensagemJsonModel DadosLeitura { get; set; } = new AtuadorMensagemJsonModel();
        /// <summary>
        /// Built from the equipment-wide capacity and density when the model is constructed, not
        /// from this instance's DensidadeHerbicida.
        /// </summary>
        public HerbicideCounterService ContadorCarga = new HerbicideCounterService(VariaveisEquipamento.CapacidadeReservatorio, VariaveisEquipamento.DensidadeHerbicida);
        /// <summary>
        /// Handler registered with CanService for the Rx address when connection is checked.
        /// </summary>
        public AtuHandler _AtuHandler = new AtuHandler();

        public string ScriptDeteccaoErvas { get; set; } = PythonService.ScriptWeedDetector;

        #endregion

        #region Leituras

        //Dados enviados do Módulo Atuador.
        public double MassaReservatorio
        {
            get
            {
                // Walks from the first sMAS sensor to its Massa reading and then to the current
                // value. A missing sensor, list, reading or value yields 0. The dynamic value is
                // converted to double on return, so a stored value that cannot convert fails at
                // run time.
                dynamic valor = this.Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sMAS)?.ValoresLeituras?.FirstOrDefault(x => x.funcao == Enums.FuncoesPinout.Massa)?.atual?.valor ?? 0;
                return valor;
            }
        }

        /// <summary>
        /// Gives the reservoir volume as mass over density.
        /// </summary>
        public double VolumeReservatorio => this.MassaReservatorio / this.DensidadeHerbicida;
        /// <summary>
        /// Needs an operation in progress. A volume of 20 against a capacity of 40 gives 50.
        /// </summary>
        public double PercentualReservatorio => this.VolumeReservatorio / Variaveis.OperacaoEmAndamento.CapacidadeReservatorio * 100;
        public double VazaoFluxoMLpSInstantanea
        {
            get
            {
                // Reads the flow sensor the same way as the mass reading and yields 0 when any
                // link is missing. The default sensor declares mL/s.
                dynamic valor = this.Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sFLX)?.ValoresLeituras?.FirstOrDefault(x => x.funcao == Enums.FuncoesPinout.Fluxo)?.atual?.valor ?? 0;
                return valor;
            }
        }
        /// <summary>
        /// This is a plain mean of the samples taken by AtualizaVazaoEVolume. It is not weighted by
        /// the time between them.
        /// </summary>
        public double VazaoFluxoMLpSMedia { get; set; }
        /// <summary>
        /// Accumulated by AtualizaVazaoEVolume as flow × elapsed seconds.
        /// </summary>
        public double VolumeVazaoML { get; set; } = 0;
        public double VolumeVazaoAferido { get; set; } = 0;


        //calibracao
        public double _MassaRef { get; set; } = 0.8;
        public double _MassaLeituraRef { get; set; } = 40876.37;
        public double _MassaLeituraExtra { get; set; } = 1895800;

        public double _FluxoMlRef { get; set; } = 600;
        public double _FluxoPulsoRef { get; set; } = 538;



        /// <summary>
        /// DateTime.MinValue marks that no spraying interval is currently being timed.
        /// </summary>
        public DateTime InicioAtuacao { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Total spraying time in milliseconds, summed across calls to AtualizaTempoAtuadoGeral.
        /// </summary>
        public double TempoAtuado { get; set; } = 0;
        /// <summary>
        /// Counts time as spraying when at least one initialized nozzle is commanded to spray. Each
        /// call closes the interval since the previous call and opens a new one, so the total
        /// depends on calls being made regularly.
        /// </summary>
        public void AtualizaTempoAtuadoGeral()
        {
            // A nozzle that is commanded but not initialized does not count as spraying.
            bool ComAtuacao = this.BicosPulverizadores.Any(x => x.Inicializado && x.ComandoAtuar);
            if (ComAtuacao)
            {
                // The first call after spraying starts only sets the clock and adds nothing.
                if (this.InicioAtuacao == DateTime.MinValue)
                {
                    this.InicioAtuacao = DateTime.Now;
                }
                else
                {
                    // Adds the elapsed time and restarts the clock so no interval is counted
                    // twice. With calls 1000 ms apart, each call adds 1000 ms.
                    this.TempoAtuado += (DateTime.Now - this.InicioAtuacao).TotalMilliseconds;
                    this.InicioAtuacao = DateTime.Now;
                }
            }
            else
            {
                // When spraying stops, the last partial interval is added once and the sentinel is
                // restored.
                if (this.InicioAtuacao != DateTime.MinValue)
                {
                    this.TempoAtuado += (DateTime.Now - this.InicioAtuacao).TotalMilliseconds;
                    this.InicioAtuacao = DateTime.MinValue;
                }
            }

            // Runs after the time update so the percentage uses the current total.
            this.AtualizaPercentualErvas();
            this.AtualizaVazaoEVolume();
        }

        /// <summary>
        /// The share of elapsed operation time spent spraying, as a percentage.
        /// </summary>
        public double PercentualErvasTerreno { get; set; } = 0;
        public void AtualizaPercentualErvas()
        {
            // Converts the operation's elapsed seconds to milliseconds to match TempoAtuado.
            double TempoDecorridoMs = Variaveis.OperacaoEmAndamento.Sensoriamento.TempoDecorridoSeg * 1000d;
            if (TempoDecorridoMs > 0)
            {
                // For example, 30000 ms sprayed over 120 s elapsed gives 30000 / 120000 × 100 =
                // 25.00, rounded to two decimals.
                double NovoPercentual = Math.Round((this.TempoAtuado / TempoDecorridoMs) * 100d, 2);
                this.PercentualErvasTerreno = NovoPercentual;
            }
            else
            {
                // When no time has elapsed, the result is set to 0 instead of dividing by zero.
                this.PercentualErvasTerreno = 0d;
            }
        }

        /// <summary>
        /// These three fields track flow samples between calls. ReiniciarLeituras resets all of
        /// them.
        /// </summary>
        private double _somaVazao = 0;
        private int _contadorLeituras = 0;
        private DateTime _ultimoRegistroVazao = DateTime.MinValue;

        /// <summary>
        /// Integrates flow over time and splits the current flow evenly among the nozzles that are
        /// spraying.
        /// </summary>
        public void AtualizaVazaoEVolume()
        {
            double vazao = this.VazaoFluxoMLpSInstantanea;

            // The first call after a reset only records the time, so the reading from that call is
            // not integrated or averaged.
            if (this._ultimoRegistroVazao == DateTime.MinValue)
            {
                this._ultimoRegistroVazao = DateTime.Now;
                return;
            }

            // Uses the current rate for the whole interval since the previous call: 5 mL/s over 2
            // s adds 10 mL.
            double deltaStempo = (DateTime.Now - this._ultimoRegistroVazao).TotalSeconds;
            this._ultimoRegistroVazao = DateTime.Now;

            // A zero interval adds no volume and is not counted as a sample for the mean.
            if (deltaStempo > 0)
            {
                this.VolumeVazaoML += vazao * deltaStempo;
                this._somaVazao += vazao;
                this._contadorLeituras++;
            }

            // For example, samples of 4, 6 and 8 give 18 / 3 = 6.
            this.VazaoFluxoMLpSMedia = this._contadorLeituras > 0 ? this._somaVazao / this._contadorLeituras : 0;

            //Distribuição proporcional entre os bicos / quantidade de bicos ativos
            var biosAtuando = this.BicosPulverizadores.Where(x => x.Inicializado && x.ComandoAtuar).ToList();
            // Splits evenly: 8 mL/s over 4 active nozzles gives 2 each. When no nozzle is active,
            // the loop below does not run and no nozzle is updated.
            double mediaVazaoBico = vazao / biosAtuando.Count();
            foreach (var bico in biosAtuando)
            {
                bico.MediaNivelFluxo = mediaVazaoBico;
            }

        }
        /// <summary>
        /// Pressão na linha principal.
        /// </summary>
        public double PressaoLinha //em PSI
        {
            get
            {
                // Reads the first sPRS sensor's Pressao value and yields 0 when there is no
                // sensor, reading or value.
                dynamic valor = this.Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sPRS)?.ValoresLeituras.FirstOrDefault(x => x.funcao == Enums.FuncoesPinout.Pressao)?.atual?.valor ?? 0;
                return valor;
            }
        }
        /// <summary>
        /// These three fields are the voltage span and full-scale pressure for PressaoLinhaCalc.
        /// With these values, 0 to 4.5 V covers 0 to 174.045 PSI.
        /// </summary>
        public double _PressaoVmin { get; set; } = 0.0;
        public double _PressaoVmax { get; set; } = 4.5;
        public double _PressaoMax { get; set; } = 174.045;
        public double PressaoLinhaCalc //em PSI
        {
            get
            {
                //Pressão da linha principal
                double VdigLeitura = 0;
                double PressaoMin = 0;
                double PressaoMax = this._PressaoMax;
                double VMinAProut = this._PressaoVmin;
                double VMaxAProut = this._PressaoVmax;

                // Treats the reading as a 12-bit count spanning 0 to 3300 mV and divides by 1000
                // to get volts, so a count of 4095 gives 3.3 V.
                double VDig = FuncoesMatematicas.Map(VdigLeitura, 0, 4095, 0, 3300) / 1000;
                // Rescales volts from the Vmin to Vmax span onto 0 to PressaoMax. With the
                // defaults, 3.3 V gives 3.3 / 4.5 × 174.045 ≈ 127.63 PSI.
                return FuncoesMatematicas.Map(VDig, VMinAProut, VMaxAProut, PressaoMin, PressaoMax);
            }
        }
        #endregion
        #endregion

        #region Métodos

        #region Básicos

        /// <summary>
        /// Builds a model with defaults: both CAN addresses set to 18, one pump, the flow, mass and
        /// pressure sensors, and QuantidadeBicos nozzles. Each entry in ValoresLeituras ties a
        /// function to a position and index in the CAN message, with Iniciado always read from the
        /// status position.
        /// </summary>
        public static AtuadorModel CarregarParametrosIniciais()
        {
            AtuadorModel model = new AtuadorModel
            {
                _EnderecoCAN_Tx = 18,
                _EnderecoCAN_Rx = 18,
                _TaxaAmostragem = 1000,
                RequisitarDados = true,
                QuantidadeBicos = 4,
                BicosPulverizadores = new List<AtuadorBicoModel>(),
                BombasPressurizadoras = new List<AtuadorBombaModel>()
                {
                    new AtuadorBombaModel() {
                        // The pump has ID_Num 51. Its readings occupy indices 0 to 3 of Dados1,
                        // after the Iniciado status.
                        ID = "BOMBA",
                        ID_Num = 51,
                        Componente = Enums.S_Code.sBMB,
                        Comandar = true,
                        Mandatorio = true,
                        Funcoes = new List<FuncoesPinout>(){
                            FuncoesPinout.ENA,
                            FuncoesPinout.CS,
                            FuncoesPinout.INA,
                            FuncoesPinout.INB,
                            FuncoesPinout.PWM
                        }
                        ,
                        ValoresLeituras = new List<SensorValoresLeituraModel>
                        {
                            new SensorValoresLeituraModel { funcao = FuncoesPinout.Iniciado,        posicao = Services.CanMessagePosicaoDados.Status, indice = 0},
                            new SensorValoresLeituraModel { funcao = FuncoesPinout.EstadoLeitura,   posicao = Services.CanMessagePosicaoDados.Dados1, indice = 0},
                            new SensorValoresLeituraModel { funcao = FuncoesPinout.Potencia,        posicao = Services.CanMessagePosicaoDados.Dados1, indice = 1},
                            new SensorValoresLeituraModel { funcao = FuncoesPinout.PressaoSP,       posicao = Services.CanMessagePosicaoDados.Dados1, indice = 2},
                            new SensorValoresLeituraModel { funcao = FuncoesPinout.Pressao,         posicao = Services.CanMessagePosicaoDados.Dados1, indice = 3},
                        },
                    }
                },
                Sensores = new List<SensorModel>()
                {
                    //Sensor de vazão Ml/s
                    new SensorModel()
                    {
                        // The sensors take ID_Num 61, 62 and 63. Readings flagged analise_health
                        // carry the minimum, maximum and nominal limits used for health analysis.
                        ID = "FLXLN",
                        ID_Num = 61,
                        Descricao = "Fluxo na linha principal",
                        Componente = Enums.S_Code.sFLX,
                        Aferir = true,
                        Mandatorio = true,
                        Funcoes = new List<FuncoesPinout>(){ FuncoesPinout.Fluxo },
                        Parametros = new List<SensorParametroModel>(),
                        ValoresLeituras = new List<SensorValoresLeituraModel>
                        {
                            new SensorValoresLeituraModel { funcao = FuncoesPinout.Iniciado, posicao = Services.CanMessagePosicaoDados.Status,  indice = 0, },
                            new SensorValoresLeituraModel {
                                funcao = FuncoesPinout.Fluxo,
                                posicao = Services.CanMessagePosicaoDados.Dados1,
                                indice = 0,
                                analise_health = true,
                                maximo = double.Parse("20"),
                                minimo = double.Parse("0"),
                                nominal = double.Parse("0"),
                                unidade_medida = "mL/s"
                            },
                        }
                    },
                    //Sensor de Massa em Kg
                    new SensorModel()
                    {
                        ID = "MASRS",
                        ID_Num = 62,
                        Descricao = "Massa do reservatório de herbicida",
                        Componente = Enums.S_Code.sMAS,

                        Aferir = true,
                        Mandatorio = true,

                        Funcoes = new List<FuncoesPinout>(){ FuncoesPinout.DT, FuncoesPinout.SCK },
                        Parametros = new List<SensorParametroModel>()
                        {
                            new SensorParametroModel() { Descricao = "Offset", Enviar = true, Escalar = false, QtdBytes = 2, Valor = "1895800"},
                        },
                        ValoresLeituras = new List<SensorValoresLeituraModel>
                        {
                            new SensorValoresLeituraModel { funcao = FuncoesPinout.Iniciado, posicao = Services.CanMessagePosicaoDados.Status,  indice = 0, },
                            new SensorValoresLeituraModel {
                                funcao = FuncoesPinout.Massa,
                                posicao = Services.CanMessagePosicaoDados.Dados1,
                                indice = 0,
                                analise_health = true,
                                maximo = double.Parse("35"),
                                minimo = double.Parse("0"),
                                nominal = double.Parse("30"),
                                unidade_medida = "Kg"
                            },
                        }
                    },
                    //Sensor de Pressao
                    new SensorModel()
                    {
                        ID = "PRSLN",
                        ID_Num = 63,
                        Descricao = "Pressão na linha principal",
                        Componente = Enums.S_Code.sPRS,
                        Aferir = true,
                        Mandatorio = true,
                        Funcoes = new List<FuncoesPinout>(){ FuncoesPinout.Pressao },
                        Parametros = new List<SensorParametroModel>()
                        {
                            new SensorParametroModel() { Descricao = "Vmin"     , Valor = "0"    , QtdBytes = 1, Escalar = false, Enviar = false},
                            new SensorParametroModel() { Descricao = "Vmax"     , Valor = "4.5"  , QtdBytes = 1, Escalar = true , Enviar = false},
                            new SensorParametroModel() { Descricao = "Pmax"     , Valor = "174"  , QtdBytes = 1, Escalar = false, Enviar = false}
                        },
                        ValoresLeituras = new List<SensorValoresLeituraModel>
                        {
                            new SensorValoresLeituraModel { funcao = FuncoesPinout.Iniciado, posicao = Services.CanMessagePosicaoDados.Status,  indice = 0, },
                            new SensorValoresLeituraModel {
                                funcao = FuncoesPinout.Pressao,
                                posicao = Services.CanMessagePosicaoDados.Dados1,
                                indice = 0,
                                analise_health = true,
                                maximo = double.Parse("120"),
                                minimo = double.Parse("0"),
                                nominal = double.Parse("85"),
                                unidade_medida = "PSI"
                            },
                        }
                    },
                }
            };

            // Nozzles are numbered from 1. With 4 nozzles this creates IDs B01 to B04 with ID_Num
            // 71 to 74, all enabled, mandatory and not spraying.
            for (int i = 0; i < model.QuantidadeBicos; i++)
            {
                // The position is both the two-digit ID suffix and the offset added to 70.
                int posicaoBico = i + 1;
                model.BicosPulverizadores.Add(new AtuadorBicoModel()
                {

                    ID = "B" + posicaoBico.ToString("00"),
                    ID_Num = 70 + posicaoBico,
                    Componente = Enums.S_Code.sBIC,
                    Posicao = posicaoBico,
                    Comandar = true,
                    Mandatorio = true,
                    ComandoAtuar = false,
                    AtuacaoNivelAlto = true,

                    Funcoes = new List<FuncoesPinout>() { FuncoesPinout.Solenoide },

                    MediaNivelFluxo = 0,

                    ValoresLeituras = new List<SensorValoresLeituraModel>
                    {
                        new SensorValoresLeituraModel { funcao = FuncoesPinout.Iniciado, posicao = Services.CanMessagePosicaoDados.Status,  indice = 0, },
                        new SensorValoresLeituraModel {
                            funcao = FuncoesPinout.EstadoLeitura,
                            posicao = Services.CanMessagePosicaoDados.Dados1,
                            indice = 0
                        },
                    }
                });
            }

            // The pump and sensor configuration above is fixed; only the nozzle count follows
            // QuantidadeBicos.
            return model;
        }
        /// <summary>
        /// Clears the model passed in, not necessarily this one; IniciarRegistrador passes itself.
        /// The argument is cast with as, so it must be an AtuadorModel.
        /// </summary>
        public void LimparDados<T>(T _dados)
        {
            AtuadorModel Dados = _dados as AtuadorModel;
            Dados.DadosLeitura = new AtuadorMensagemJsonModel();
            // Sets the reply time to MinValue so the cleared data looks as if nothing has been
            // received yet.
            Dados.DadosLeitura.Momento = DateTime.MinValue;
            Dados.AtuPronto = false;
            Dados.PercentualErvasTerreno = 0;
            // Removes repeated pin functions from each pump so the pin protocol does not list a
            // function twice.
            Dados.BombasPressurizadoras.ForEach(x => x.Funcoes = x.Funcoes.Distinct().ToList());
            // The nozzle, pump, sensor and flow counters are reset in the method below.
            this.ReiniciarLeituras(Dados);
        }
        /// <summary>
        /// Discards every component's current reading by giving it a new
        /// CanCommandFreqModel&lt;object&gt;. It also zeroes the nozzle counters and the flow and
        /// spraying accumulators.
        /// </summary>
        public void ReiniciarLeituras(AtuadorModel Dados)
        {
            Dados.Sensores.ForEach(x =>
            {
                x.ValoresLeituras.ForEach(l => { l.atual = new CanCommandFreqModel<object>(); });
            });

            Dados.BicosPulverizadores.ForEach(x =>
            {
                // Each nozzle stops spraying, and its count and timing start again from zero.
                x.ComandoAtuar = false;
                x.Atuacoes = 0;
                x.TempoAtuado = 0;
                x.InicioAtuacao = DateTime.MinValue;

                x.ValoresLeituras.ForEach(l => { l.atual = new CanCommandFreqModel<object>(); });

            });

            Dados.BombasPressurizadoras.ForEach(x =>
            {
                // The pump command is cleared along with its readings.
                x.ComandoAtuar = false;
                x.ValoresLeituras.ForEach(l => { l.atual = new CanCommandFreqModel<object>(); });
            });

            // Resetting _ultimoRegistroVazao makes the next AtualizaVazaoEVolume call only take a
            // timestamp.
            Dados.VolumeVazaoAferido = 0;
            Dados._somaVazao = 0;
            Dados._contadorLeituras = 0;
            Dados._ultimoRegistroVazao = DateTime.MinValue;
            Dados.VolumeVazaoML = 0;
            Dados.VazaoFluxoMLpSMedia = 0;
            Dados.TempoAtuado = 0;
            // Restoring the sentinel means the next spraying interval starts a fresh clock.
            Dados.InicioAtuacao = DateTime.MinValue;
        }
        #endregion

        #region CAN

        /// <summary>
        /// Returns false at once when the CAN link is down or no actuator device belongs to the
        /// current operation. Otherwise it asks the module for its status and decides from the
        /// reply time.
        /// </summary>
        public async Task<bool> VerificaDispositivoConectado()
        {
            if (!CanService.IsConnected)
                return false;

            if (Variaveis.OperacaoEmAndamento.DispAtu == null)
                return false;

            //O Middleware bate no atuador perguntando se ele está lá e ele responde.
            CanService.RegistrarHandler(this._EnderecoCAN_Rx, this._AtuHandler);

            // Asks the ID_Num_sMOD target for its status byte and waits for the reply.
            this.RequisitarDadosModulo(Variaveis.ID_Num_sMOD, Services.CanMessagePosicaoDados.Status, Services.CanMessagePosicaoDados.Status, true);
            DateTime Inicio = DateTime.Now;

            // Waits, with 500 and 50 as the timing arguments, until the operation's actuator data
            // shows a reply newer than the request.
            await FuncoesGlobais.AguardarCondicaoAsync(() => Variaveis.OperacaoEmAndamento.DispAtu.Dados.DadosLeitura.UltimoComandoRespondido > Inicio, 500, 50);

            // Conectado checks this instance's reply time against the ping window, not the time of
            // the request.
            if (this.Conectado)
            {
                this.DefinirDispositivo();
                // Sends the full configuration for connecting once the reply confirms the module.
                Variaveis.OperacaoEmAndamento.DispAtu?.EnviarProtocolosConfiguracao(true);
            }

            return this.Conectado;
        }

        /// <summary>
        /// Adds one mapped-device entry, with the CAN port name, the module's reported device type
        /// and version, and this Modulo_ID. Nothing is added while an entry with this Dispositivo
        /// and Modulo_ID exists.
        /// </summary>
        private void DefinirDispositivo()
        {
            if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == this.Dispositivo && x.Mod_ID == this.Modulo_ID))
            {
                SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel()
                {
                    Dispositivo = this.DadosLeitura.Dispositivo,
                    Endereco = CanService._portName,
                    Versao = this.DadosLeitura.Versao.ToString(),
                    Mod_ID = this.Modulo_ID
                });
            }
        }

        /// <summary>
        /// Queues the request on the operation's actuator device with no payload. Nothing is queued
        /// when that device is absent.
        /// </summary>
        public void RequisitarDadosModulo(int ID_Num, Services.CanMessagePosicaoDados posicaoTx, Services.CanMessagePosicaoDados posicaoRx, bool aguardaResposta)
        {
            Variaveis.OperacaoEmAndamento.DispAtu?.AdicionarMensagemFila(ID_Num, posicaoTx, posicaoRx, null, aguardaResposta);
        }

        /// <summary>
        /// Builds the configuration messages in order: module, sensors, nozzles, pumps. The module
        /// message is included only while the module does not report itself connected. When
        /// connecting to such a module, every enabled component is included whatever its state.
        /// </summary>
        public List<(int ID, Services.CanMessagePosicaoDados PosicaoRx, byte[] Dados)> ProtocoloConfiguracao(bool Conectar)
        {
            List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)> Mensagens = new List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)>();
            if (!this.DadosLeitura.Conectado)
            {
                var msgMOD = this.ModConfig(Conectar);
                Mensagens.AddRange(msgMOD);
            }

            // The non-short-circuit & gives the same result as && for these two bools.
            bool ConfigurarTodos = !this.DadosLeitura.Conectado & Conectar;

            var msgSEN = this.SensoresConfig(Conectar, ConfigurarTodos);
            Mensagens.AddRange(msgSEN);

            var msgATU = this.BicosConfig(Conectar, ConfigurarTodos);
            Mensagens.AddRange(msgATU);

            var msgBMB = this.BombasConfig(Conectar, ConfigurarTodos);
            Mensagens.AddRange(msgBMB);

            return Mensagens;
        }
        private List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)> ModConfig(bool Conectar)
        {
            // The payload is the connect flag, the period divided by 10 (1000 ms becomes 100) and
            // the request flag, followed by the module's pin bytes.
            List<byte> DadosConfig = new List<byte>()
                    {
                        Convert.ToByte(Conectar ? 1 : 0),
                        (byte)(this._TaxaAmostragem / 10),
                        Convert.ToByte(this.RequisitarDados ? 1 : 0),
                    };
            DadosConfig.AddRange(PinoutModel.PinoProtocolo(Pinout, Funcoes, false));
            return new List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)>()
            {
                // Module settings are sent to ID_Num_sMOD at the Config1 position.
                new(Variaveis.ID_Num_sMOD, Services.CanMessagePosicaoDados.Config1, DadosConfig.ToArray()),
            };
        }

        private List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)> SensoresConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)> Mensagens = new List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)>();
            // Since && binds tighter than ||, a sensor is included if it is enabled and either
            // everything is configured or its initialized state differs from the requested one. It
            // is also included if it is disabled but still initialized. When connecting, an
            // enabled sensor that is already initialized is skipped.
            foreach (var sensor in this.Sensores.Where(x => x.Aferir && (ConfigurarTodos || x.Inicializado != Conectar) || (!x.Aferir && x.Inicializado)))
            {
                bool ConectarSensor = Conectar;
                if (!sensor.Aferir && sensor.Inicializado)
                {
                    // A disabled sensor that is still initialized is always told to disconnect,
                    // whatever Conectar asks.
                    ConectarSensor = false;
                }

                var (Posicao, Dados) = sensor.ProtocoloConfiguracao(Pinout, ConectarSensor, this.Dispositivo);
                // A sensor that returns no data adds no message.
                if (Dados != null)
                {
                    Mensagens.Add(new(sensor.ID_Num, Posicao, Dados));
                }
            }
            return Mensagens;
        }
        private List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)> BicosConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)> Mensagens = new List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)>();
            // Uses the same selection as the sensors, with Comandar as the enable flag.
            foreach (var atuador in this.BicosPulverizadores.Where(x => x.Comandar && (ConfigurarTodos || x.Inicializado != Conectar) || (!x.Comandar && x.Inicializado)))
            {
                bool ConectarBico = Conectar;
                if (!atuador.Comandar && atuador.Inicializado)
                {
                    // A disabled nozzle that is still initialized is told to disconnect.
                    ConectarBico = false;
                }

                var (Posicao, Dados) = atuador.ProtocoloConfiguracao(Pinout, ConectarBico);
                if (Dados != null)
                {
                    Mensagens.Add(new(atuador.ID_Num, Posicao, Dados));
                }
            }
            return Mensagens;
        }

        private List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)> BombasConfig(bool Conectar, bool ConfigurarTodos)
        {
            List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)> Mensagens = new List<(int ID_Num, Services.CanMessagePosicaoDados Posicao, byte[] Dados)>();
            // Uses the same selection as the sensors, with Comandar as the enable flag.
            foreach (var atuador in this.BombasPressurizadoras.Where(x => x.Comandar && (ConfigurarTodos || x.Inicializado != Conectar) || (!x.Comandar && x.Inicializado)))
            {
                bool ConectarBomba = Conectar;
                if (!atuador.Comandar && atuador.Inicializado)
                {
                    ConectarBomba = false;
                }

                // A pump may yield several messages, and each is sent with the pump's own ID_Num.
                var protocolos = atuador.ProtocoloConfiguracao(Pinout, ConectarBomba);
                foreach (var protocolo in protocolos)
                {
                    Mensagens.Add(new(atuador.ID_Num, protocolo.Posicao, protocolo.Dados));
                }
            }
            return Mensagens;
        }
        #endregion

        #region BG THREAD

        public AsyncTaskTimerModel tmrRegistrador;
        /// <summary>
        /// Counts ticks between configuration resends. Starting from 0, the counter rises for five
        /// ticks and the sixth resends and resets it, so at 1000 ms a resend comes about every 6 s.
        /// No resend happens while no actuator device is mapped.
        /// </summary>
        private int _TempoReconexaoComponentes = 5, _VezesLeituraReconexao = 0;
        /// <summary>
        /// Does nothing if the timer is already running. Otherwise it clears the model's data and
        /// disposes any earlier timer before creating one that ticks every _TaxaAmostragem
        /// milliseconds.
        /// </summary>
        public void IniciarRegistrador()
        {
            if (this.tmrRegistrador?.IsRunning ?? false)
                return;

            this.LimparDados(this);

            this.PararRegistrador();
            this.tmrRegistrador = new AsyncTaskTimerModel($"tmrRegistrador_{Enums.T_Code.Atu}", this.tmrRegistrador_Tick, this._TaxaAmostragem, null, 60000);
            this.tmrRegistrador.Start();
        }
        public void PararRegistrador()
        {
            // The null-conditional call makes stopping before the timer is created a no-op.
            this.tmrRegistrador?.Dispose();
        }

        public async Task tmrRegistrador_Tick()
        {
            // Ticks that fire while the application is closing do nothing.
            if (Variaveis.Fechando)
            {
                return;
            }

            // Reapplies the interval so a changed sampling period takes effect from the next tick.
            this.tmrRegistrador.SetInterval(this._TaxaAmostragem);

            //Verificar o tempo para enviar a Configuração em todos
            if (SerialService.DispositivosMapeados.Any(x => x.Dispositivo == Enums.T_Code.Atu) && this._VezesLeituraReconexao >= this._TempoReconexaoComponentes)
            {
                Variaveis.OperacaoEmAndamento.DispAtu?.EnviarProtocolosConfiguracao(true);
                this._VezesLeituraReconexao = 0;
            }
            else
            {
                this._VezesLeituraReconexao++;
            }

            // This is the connected flag reported in the module's data, which
            // AtualizaComponentesIniciados clears. It is separate from the time-based Conectado
            // property.
            if (this.DadosLeitura.Conectado)
            {
                if (this.RequisitarDados)
                {
                    // Asks the ID_Num_sTOD target for all data positions.
                    this.RequisitarDadosModulo(Variaveis.ID_Num_sTOD, Services.CanMessagePosicaoDados.DadosAll, Services.CanMessagePosicaoDados.DadosAll, true);
                }
            }

            // Runs on every tick, whether or not the module is connected, so stale components are
            // caught even without replies.
            this.AtualizaComponentesIniciados();
        }

        /// <summary>
        /// Returns true only when every enabled nozzle, the first pump and the flow, mass and
        /// pressure sensors are all released. The list gives the IDs of those that are not. Despite
        /// its name, the list also holds pump and sensor IDs.
        /// </summary>
        public (bool status, List<string> modulosComErro) StatusModulosATU()
        {
            //Verifica se os bicos estão liberados para funcionamento.
            List<AtuadorBicoModel> Bicos = this.BicosPulverizadores.Where(x => x.Comandar).ToList();

            List<AtuadorBicoModel> BicosNaoLiberados = Bicos.Where(x => !x.Liberado).ToList();

            bool BicoLiberados = !BicosNaoLiberados.Any();
            AtuadorBombaModel Bomba = this.BombasPressurizadoras.FirstOrDefault();
            SensorModel SensorFluxo = this.Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sFLX);
            // Comparing to true makes a missing sensor count as not released.
            bool SensorFluxoLiberado = SensorFluxo?.Liberado == true;
            SensorModel SensorMassa = this.Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sMAS);
            bool SensorMassaLiberado = SensorMassa?.Liberado == true;
            SensorModel SensorPressao = this.Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sPRS);
            bool SensorPressaoLiberado = SensorPressao?.Liberado == true;
            List<string> BicosComProblema = BicosNaoLiberados.Select(x => x.ID).ToList();
            bool Bombaliberada = Bomba?.Liberado ?? false;

            if (!Bombaliberada)
            {
                // When there is no pump, a null ID is added to the list.
                BicosComProblema.Add(Bomba?.ID);
            }

            if (!SensorFluxoLiberado)
            {
                BicosComProblema.Add(SensorFluxo.ID);
            }

            if (!SensorMassaLiberado)
            {
                BicosComProblema.Add(SensorMassa.ID);
            }

            if (!SensorPressaoLiberado)
            {
                BicosComProblema.Add(SensorPressao.ID);
            }

            // Nozzles with Comandar off are not checked at all.
            bool TodoOK = Bombaliberada && BicoLiberados && SensorPressaoLiberado && SensorMassaLiberado && SensorFluxoLiberado;

            return (TodoOK, BicosComProblema);
        }

        /// <summary>
        /// Applies TempoLimiteConexao, for example 5 × 1000 = 5000 ms. It clears the module's
        /// connected flag and each component's Inicializado once the last reply or reading is older
        /// than that. Cleared components then differ from a connect request and are included again
        /// in the next configuration resend.
        /// </summary>
        private void AtualizaComponentesIniciados()
        {
            DateTime Agora = DateTime.Now;

            // Uses <= here but < for the components, so at exactly the limit the module flag
            // clears while the components stay initialized.
            if ((this.DadosLeitura.UltimoComandoRespondido.AddMilliseconds(TempoLimiteConexao) <= Agora) && this.DadosLeitura.Conectado)
            {
                this.DadosLeitura.Conectado = false;
            }

            foreach (var model in this.BombasPressurizadoras.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                model.Inicializado = false;
            }

            foreach (var model in this.BicosPulverizadores.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                model.Inicializado = false;
            }

            foreach (var model in this.Sensores.Where(x => x.Inicializado && x.UltimaLeitura.AddMilliseconds(TempoLimiteConexao) < Agora))
            {
                model.Inicializado = false;
            }
        }
        #endregion

        #region BOMBA

        /// <summary>
        /// Turns the pump on when it is initialized and returns whether the line pressure reached
        /// the operation's set pressure. It then pulses each initialized nozzle in turn. It returns
        /// false when the pump is not initialized.
        /// </summary>
        public async Task<bool> RealizarTestesIniciais()
        {
            bool BombaOk = false;

            var Bomba = this.BombasPressurizadoras.FirstOrDefault();
            if (Bomba.Inicializado)
            {
                GeneralJoystick.EnviarComandoAtuador(Enums.S_Code.sBMB, true, Bomba.ID, false);
                // Waits for the pressure, with 10000 and 200 as the timing arguments, then checks
                // it again to get the result.
                await FuncoesGlobais.AguardarCondicaoAsync(() => this.PressaoLinha >= Variaveis.OperacaoEmAndamento.Controle.PressaoLinha, 10000, 200);
                BombaOk = this.PressaoLinha >= Variaveis.OperacaoEmAndamento.Controle.PressaoLinha;
            }

            foreach (var Bico in this.BicosPulverizadores)
            {
                if (Bico.Inicializado)
                {
                    // Each nozzle opens for 200 ms and closes before the next one starts, so 4
                    // nozzles take at least 800 ms.
                    GeneralJoystick.EnviarComandoAtuador(Enums.S_Code.sBIC, true, Bico.ID, false);
                    await Task.Delay(200);
                    GeneralJoystick.EnviarComandoAtuador(Enums.S_Code.sBIC, false, Bico.ID, false);
                }
            }

            // A fixed pause of 1 s ends the test.
            await Task.Delay(1000);
            return BombaOk;
        }

        /// <summary>
        /// Returns a list with one task, or none when the operation has no actuator device. The
        /// tests run on that device's model, which need not be this instance. The returned tasks
        /// are continuations, so awaiting them yields neither the test's bool result nor its
        /// exception.
        /// </summary>
        public List<Task> RealizarCalibragemAsync()
        {
            List<Task> tarefas = new List<Task>();
            DispositivosService<AtuadorModel> dispositivo = Variaveis.OperacaoEmAndamento.DispAtu;
            if (dispositivo != null)
                tarefas.Add(dispositivo.Dados.RealizarTestesIniciais().ContinueWith(t =>
                {
                    // The inner exception message is logged when the test fails.
                    if (t.IsFaulted) Console.WriteLine($"Erro no referenciamento do módulo {Modulo_ID}: {t.Exception?.InnerException?.Message}");
                    if (t.IsCompleted) Console.WriteLine($"Referenciamento do módulo {Modulo_ID} concluído com sucesso!");
                }));
            return tarefas;
        }
        #endregion

        #endregion
    }
}
