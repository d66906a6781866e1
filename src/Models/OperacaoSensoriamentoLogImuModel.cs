/*
 * Plain data holders for sensing-log snapshots of a vehicle's subsystems: inertial readings, the
 * spraying actuator and pump, wheel drive, steering, battery buses, path tracking, per-module raw
 * readings, cameras, the radio link and error records. Apart from a few derived read-only
 * properties, their only behaviour is Clone methods. Each Clone copies scalar values directly.
 * Lists and dictionaries get new containers, but their elements are still the same objects. The
 * nested point, GPS, corridor and autonomy objects of the path-tracking and radio models are
 * copied through their own Clone calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static LanveVio.Models.Enums;
using LanveVio.Services;

namespace LanveVio.Models
{
    /// <summary>
    /// Inertial snapshot holding tilts, rotation, temperature, pressure and altitude, plus a
    /// started flag.
    /// </summary>
    public class OperacaoSensoriamentoLogImuModel
    {
        public bool Iniciado { get; set; } = false;

        public double InclinacaoLateral { get; set; } = 0;
        public double InclinacaoFrontal { get; set; } = 0;
        public double Rotacao { get; set; } = 0;
        public double RotacaoCorrigida { get; set; } = 0;
        public double Temperatura { get; set; } = 0;
        public double Pressao { get; set; } = 0;
        public double Altitude { get; set; } = 0;

        /// <summary>
        /// Every member is a bool or a double, so the copy is fully independent: later changes to
        /// either object never show in the other.
        /// </summary>
        public OperacaoSensoriamentoLogImuModel Clone()
        {
            return new OperacaoSensoriamentoLogImuModel()
            {
                Iniciado = this.Iniciado,
                InclinacaoLateral = this.InclinacaoLateral,
                InclinacaoFrontal = this.InclinacaoFrontal,
                Rotacao = this.Rotacao,
                RotacaoCorrigida = this.RotacaoCorrigida,
                Temperatura = this.Temperatura,
                Pressao = this.Pressao,
                Altitude = this.Altitude,

            };
        }
    }

    /// <summary>
    /// Snapshot of the spraying side. It holds reservoir levels, herbicide use, line pressure and
    /// flow, pump command and readback, boom angles, remaining-time and remaining-distance
    /// estimates, nozzle states and detection counts.
    /// </summary>
    public class OperacaoSensoriamentoLogAtuModel
    {
        public int QtdCamerasSolo { get; set; } = 0;

        public double CapacidadeReservatorio { get; set; } = 0; // Capacidade total em L (IPRPO-10L-01W1-01D1)  
        public double HerbicidaConsumido { get; set; } = 0;    // Quantidade de herbicida já consumido em L

        public double PercentualErvasTerreno { get; set; } = 0.0;

        /// <summary>
        /// It has no explicit initializer, unlike its neighbours, but a double still starts at 0.
        /// </summary>
        public double HerbicidaPorErva { get; set; } // ml

        public int ErvasNoRadar { get; set; } = 0;

        public double PercentualErvasNoRadar { get; set; } = 0.0;

        public double PercentualReservatorio { get; set; } = 0.0;

        public double VolumeReservatorio { get; set; } = 0;


        public double PressaoLinha { get; set; } = 0;

        public double VazaoInstantanea { get; set; } = 0;

        public double VazaoMedia { get; set; } = 0;

        public double TempoBombaAtuada { get; set; } = 0;

        public bool ComandoBomba { get; set; } = false;

        public bool LeituraComandoBomba { get; set; } = false;

        public double LeituraPotenciaBomba { get; set; } = 0;

        public double VolumeVazaoMl { get; set; } = 0;

        public double AnguloBarraEsquerda { get; set; }

        public double AnguloBarraDireita { get; set; }

        public double AnguloBarraAltura { get; set; }

        public double LPorMetro { get; set; } = 0;

        public double LPorMinuto { get; set; } = 0;

        public double TempoEstimadoRestanteMinutos { get; set; } = 0;

        public double DistanciaEstimadaRestanteMetros { get; set; } = 0;

        /// <summary>
        /// Stays null until assigned. Clone turns a null here into an empty dictionary.
        /// </summary>
        public Dictionary<string, bool> Iniciados { get; set; }

        /// <summary>
        /// Stays null until assigned. Clone puts the same nozzle objects into a new list.
        /// </summary>
        public List<AtuBicoSensoriamentoLogModel> Bicos { get; set; }
        /// <summary>
        /// Starts at DateTime.MinValue, so that value means no response time has been stored yet.
        /// </summary>
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Each dictionary maps a name to a count. It must be assigned before QtdErvasIdentificadas
        /// is read.
        /// </summary>
        public List<Dictionary<string, int>> ErvasIdentificadas { get; set; }
        /// <summary>
        /// Recomputed on every read by adding every count in every dictionary. For example, [{a:2,
        /// b:1}, {a:4}] gives 7. If the list is null, the Sum call throws ArgumentNullException.
        /// </summary>
        public int QtdErvasIdentificadas => ErvasIdentificadas.Sum(x => x.Sum(y => y.Value));

        /// <summary>
        /// A null collection in the source becomes an empty one in the copy, so the copy never
        /// holds null Iniciados, Bicos or ErvasIdentificadas. Iniciados holds bool values, so its
        /// copied dictionary is independent. ErvasIdentificadas gets a new list but shares the
        /// inner dictionaries. Bicos shares the nozzle instances, so editing a nozzle through the
        /// copy also changes the original.
        /// </summary>
        public OperacaoSensoriamentoLogAtuModel Clone()
        {
            return new OperacaoSensoriamentoLogAtuModel()
            {
                QtdCamerasSolo = this.QtdCamerasSolo,
                ErvasIdentificadas = new List<Dictionary<string, int>>(this.ErvasIdentificadas ?? new List<Dictionary<string, int>>()),
                CapacidadeReservatorio = this.CapacidadeReservatorio,
                ErvasNoRadar = this.ErvasNoRadar,
                PercentualErvasNoRadar = this.PercentualErvasNoRadar,
                HerbicidaConsumido = this.HerbicidaConsumido,
                HerbicidaPorErva = this.HerbicidaPorErva,
                PercentualErvasTerreno = this.PercentualErvasTerreno,
                PercentualReservatorio = this.PercentualReservatorio,
                VolumeReservatorio = this.VolumeReservatorio,
                PressaoLinha = this.PressaoLinha,
                VazaoInstantanea = this.VazaoInstantanea,
                VazaoMedia = this.VazaoMedia,
                TempoBombaAtuada = this.TempoBombaAtuada,
                ComandoBomba = this.ComandoBomba,
                LeituraComandoBomba = this.LeituraComandoBomba,
                LeituraPotenciaBomba = this.LeituraPotenciaBomba,
                VolumeVazaoMl = this.VolumeVazaoMl,
                AnguloBarraEsquerda = this.AnguloBarraEsquerda,
                AnguloBarraDireita = this.AnguloBarraDireita,
                AnguloBarraAltura = this.AnguloBarraAltura,
                Iniciados = new Dictionary<string, bool>(this.Iniciados ?? new Dictionary<string, bool>()),
                UltimoComandoRespondido = this.UltimoComandoRespondido,
                LPorMetro = this.LPorMetro,
                LPorMinuto = this.LPorMinuto,
                TempoEstimadoRestanteMinutos = this.TempoEstimadoRestanteMinutos,
                DistanciaEstimadaRestanteMetros = this.DistanciaEstimadaRestanteMetros,
                Bicos = new List<AtuBicoSensoriamentoLogModel>(this.Bicos ?? new List<AtuBicoSensoriamentoLogModel>())
            };
        }


    }
    /// <summary>
    /// Movement summary with averages, movement time, three status tuples and partial and total
    /// distances.
    /// </summary>
    public class OperacaoSensoriamentoLogMvdModel
    {
        public double VelocidadeMedia { get; set; } = 0;
        public double RPMMedio { get; set; } = 0;
        public double TempoMovimentoSegs { get; set; } = 0;
        /// <summary>
        /// Adds the seconds to DateTime.MinValue, so the time of day reads as elapsed time: 3725 s
        /// gives 01:02:05. Past 86400 s the day part advances and the time of day wraps back to
        /// zero.
        /// </summary>
        public DateTime TempoMovimento => (new DateTime()).AddSeconds(TempoMovimentoSegs);
        /// <summary>
        /// Each tuple is a flag plus a message list. The default value is (false, null).
        /// </summary>
        public (bool Ok, List<string> Status) Dir_Status { get; set; }
        public (bool Ok, List<string> Status) MovEsq_Status { get; set; }
        public (bool Ok, List<string> Status) MovDir_Status { get; set; }
        public double DistanciaPercorridaParcial { get; set; } = 0;
        public double DistanciaPercorridaTotal { get; set; } = 0;

        /// <summary>
        /// Scalars are copied directly. The tuples are copied by value, but the List&lt;string&gt;
        /// inside each tuple is the same instance in both objects.
        /// </summary>
        public OperacaoSensoriamentoLogMvdModel Clone()
        {
            return new OperacaoSensoriamentoLogMvdModel
            {
                VelocidadeMedia = VelocidadeMedia,
                RPMMedio = RPMMedio,
                TempoMovimentoSegs = TempoMovimentoSegs,
                Dir_Status = Dir_Status,
                MovEsq_Status = MovEsq_Status,
                MovDir_Status = MovDir_Status,
                DistanciaPercorridaParcial = DistanciaPercorridaParcial,
                DistanciaPercorridaTotal = DistanciaPercorridaTotal,
            };
        }
    }
    /// <summary>
    /// Movement summary that adds an average temperature and per-drive readings in Dados.
    /// </summary>
    public class OperacaoSensoriamentoLogMovModel
    {
        public double VelocidadeMedia { get; set; } = 0.0;
        public double RPMMedio { get; set; } = 0;
        public double TempoMovimentoSegs { get; set; } = 0;
        public double DistanciaPercorridaTotal { get; set; } = 0;
        public double DistanciaPercorridaParcial { get; set; } = 0;
        public double TemperaturaMedia { get; set; } = 0;
        /// <summary>
        /// Same conversion as TempoMovimento above: 90 s gives 00:01:30.
        /// </summary>
        public DateTime TempoMovimento => new DateTime().AddSeconds(TempoMovimentoSegs);

        /// <summary>
        /// The default value of each tuple is (false, null) until set.
        /// </summary>
        public (bool Status, List<string> Descricao) Esq_Status { get; set; }
        public (bool Status, List<string> Descricao) Dir_Status { get; set; }

        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public List<OperacaoSensoriamentoLogMovDadosModel> Dados { get; set; }

        /// <summary>
        /// Dados gets a new list, or an empty list when the source is null. The per-drive objects
        /// are shared, and so are the message lists inside both status tuples.
        /// </summary>
        public OperacaoSensoriamentoLogMovModel Clone()
        {

            return new OperacaoSensoriamentoLogMovModel()
            {
                VelocidadeMedia = this.VelocidadeMedia,
                RPMMedio = this.RPMMedio,
                TempoMovimentoSegs = this.TempoMovimentoSegs,
                TemperaturaMedia = this.TemperaturaMedia,
                Dir_Status = this.Dir_Status,
                Esq_Status = this.Esq_Status,
                DistanciaPercorridaParcial = this.DistanciaPercorridaParcial,
                DistanciaPercorridaTotal = this.DistanciaPercorridaTotal,
                Dados = new List<OperacaoSensoriamentoLogMovDadosModel>(this.Dados ?? new List<OperacaoSensoriamentoLogMovDadosModel>()),
            };
        }
    }

    /// <summary>
    /// One drive's reading. It has no Clone, so any copy of a list of these shares the same
    /// instances.
    /// </summary>
    public class OperacaoSensoriamentoLogMovDadosModel
    {
        public string ID { get; set; }
        public bool Iniciado { get; set; } = false;
        public double RPM_Roda { get; set; } = 0; // em rpm
        public double TemperaturaDriver { get; set; } = 0; // Temperatura em Celsius
        public double Tensao { get; set; } = 0; // Tensão em volts
        public double Corrente_Barramento { get; set; } = 0; // Corrente em amperes
        public double Corrente_Motor { get; set; } = 0; // Corrente em amperes
        public double Potencia { get; set; } = 0; // Potência em watts
        public double CicloTrabalho { get; set; } = 0; // Taxa de utilização do motor (PWM)
        public double RPM_Motor { get; set; } = 0; // RPM do motor em rpm
        public double VelocidadeInstantanea { get; set; } = 0; // Velocidade atual em km/h

        /// <summary>
        /// DateTime.MinValue here means no response time has been stored yet.
        /// </summary>
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;

    }


    /// <summary>
    /// Steering summary with an average angle, a status tuple and per-module readings.
    /// </summary>
    public class OperacaoSensoriamentoLogDirModel
    {
        public double AnguloMedio { get; set; } = 0.0;

        public (bool Status, List<string> Descricao) Status { get; set; }

        public List<DirSensoriamentoLogModel> Dados { get; set; }

        /// <summary>
        /// Dados gets a new list that shares the DirSensoriamentoLogModel instances, or an empty
        /// list when the source is null. The Descricao list inside Status is shared.
        /// </summary>
        public OperacaoSensoriamentoLogDirModel Clone()
        {
            return new OperacaoSensoriamentoLogDirModel
            {
                AnguloMedio = this.AnguloMedio,
                Status = this.Status,
                Dados = new List<DirSensoriamentoLogModel>(this.Dados ?? new List<DirSensoriamentoLogModel>()),

            };
        }
    }

    /// <summary>
    /// Battery summary holding the charge percentages, consumed amounts, instantaneous current,
    /// voltage and power, energy, energy per metre, remaining estimates and per-bus readings.
    /// </summary>
    public class OperacaoSensoriamentoLogBateriaModel
    {
        public bool Iniciado { get; set; } = false;

        public double _dt { get; set; } = 0.0; // Intervalo de tempo em horas

        public double PercentualBateria { get; set; } = 0.0;

        public double PercentualBateriaConsumida { get; set; } = 0.0;
        public double PorcentagemBateria { get; set; } = 0;
        public double BateriaConsumida { get; set; } = 0;
        public double PotenciaAcumulada { get; set; } = 0;

        public double CorrenteInstantanea { get; set; } = 0.0;

        public double TensaoInstantanea { get; set; } = 0.0;

        public double PotenciaInstantanea { get; set; } = 0.0;

        public double EnergiaConsumida_Wh { get; set; } = 0.0;

        public double WhPorMetro { get; set; } = 0;

        public double TempoEstimadoRestanteMinutos { get; set; } = 0;

        public double DistanciaEstimadaRestanteMetros { get; set; } = 0;

        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public List<OperacaoSensoriamentoLogBateriaBarramentoModel> Barramentos { get; set; }

        /// <summary>
        /// Copies every scalar. Barramentos gets a new list that shares the bus objects, or an
        /// empty list when the source is null.
        /// </summary>
        public OperacaoSensoriamentoLogBateriaModel Clone()
        {
            return new OperacaoSensoriamentoLogBateriaModel()
            {
                Iniciado = this.Iniciado,
                _dt = this._dt,
                PercentualBateriaConsumida = this.PercentualBateriaConsumida,
                PercentualBateria = this.PercentualBateria,
                BateriaConsumida = BateriaConsumida,
                PorcentagemBateria = PorcentagemBateria,
                PotenciaAcumulada = PotenciaAcumulada,
                CorrenteInstantanea = this.CorrenteInstantanea,
                TensaoInstantanea = this.TensaoInstantanea,
                PotenciaInstantanea = this.PotenciaInstantanea,
                EnergiaConsumida_Wh = this.EnergiaConsumida_Wh,

                WhPorMetro = this.WhPorMetro,
                TempoEstimadoRestanteMinutos = this.TempoEstimadoRestanteMinutos,
                DistanciaEstimadaRestanteMetros = this.DistanciaEstimadaRestanteMetros,

                Barramentos = new List<OperacaoSensoriamentoLogBateriaBarramentoModel>(this.Barramentos ?? new List<OperacaoSensoriamentoLogBateriaBarramentoModel>()),
            };
        }
    }

    /// <summary>
    /// One bus's reading. It has no Clone, so copies of Barramentos point to the same instances.
    /// </summary>
    public class OperacaoSensoriamentoLogBateriaBarramentoModel
    {
        public string ID { get; set; }
        public bool Iniciado { get; set; } = false;
        public string Descricao { get; set; }
        public double Tensao { get; set; } = 0;
        public double Corrente { get; set; } = 0; // Em Amperes (A)
        public double Potencia { get; set; } = 0; // Em Watts (W)
        public double Energia { get; set; } = 0; // Energia acumulada em Watt-hora (Wh)
        public double Temperatura { get; set; } = 0; // Em Celsius
    }
    /// <summary>
    /// Path-tracking state: vehicle status, progress, current corridor, distances, heading errors,
    /// the current, next and nearest points, street index, percentages and first in-map and
    /// in-field GPS points.
    /// </summary>
    public class OperacaoSensoriamentoLogTrajetoriaModel
    {
        public StatusCarroMapa StatusCarro { get; set; }
        public double ProgressoTrajeto { get; set; } = 0.0;
        public double AnguloCaminho { get; set; } = 0.0; // Ângulo do AB para comparar com o IMU (5.3)
        public double AnguloMedioCorredor { get; set; } = 0.0; // Ângulo do AB para comparar com o IMU (5.3)
        public DirecaoCarroRua DirecaoCaminho { get; set; }
        /// <summary>
        /// Null while no corridor is set. Clone keeps it null in that case.
        /// </summary>
        public CorredorTrajetoriaModel CorredorAtual { get; set; } = null; // Corredor atual (5.4)
        public double DistanciaEsquerda { get; set; } = 0.0; // Distância do GPS em relação ao ponto A do corredor (5.9)
        public double DistanciaDireita { get; set; } = 0.0; // Distância do GPS em relação ao ponto B do corredor (5.10)
        public double DistanciaTotal { get; set; } = 0.0;
        public double DistanciaPercorrida { get; set; } = 0.0;
        public double DistanciaRestante { get; set; } = 0.0;

        public bool NaMargemDoCorredor { get; set; } = false;

        public bool ManobrandoEntreRuas { get; set; } = false;

        /// <summary>
        /// Both estimates are kept as strings, so their format is set by whoever writes them.
        /// </summary>
        public string TempoEstimadoRestante { get; set; }
        public string TempoEstimadoOperacao { get; set; }
        public PontoTrajetoriaModel ProximoPonto { get; set; }
        public PontoTrajetoriaModel PontoAtual { get; set; }
        public PontoTrajetoriaModel PontoMaisProximo { get; set; }
        public double ErroOrientacaoAngular { get; set; } = 0;
        /// <summary>
        /// It has no explicit initializer, but a double still starts at 0.
        /// </summary>
        public double ErroOrientacaoAngularCombinado { get; set; }
        public double ErroOrientacaoAngularCaminho { get; set; } = 0.0;
        public double ErroOrientacaoAngularProximoPonto { get; set; } = 0.0;

        public double ErroLateralAngular { get; set; } = 0;
        public int IdxRuaAtual { get; set; } = 0;

        public double PercentualOperacao { get; set; } = 0.0;
        public double PercentualRuaAtual { get; set; } = 0.0;


        public int QtdPontos { get; set; } = 0;
        /// <summary>
        /// Both GPS points stay null until set.
        /// </summary>
        public GPSModel PrimeiroPontoDentroMapa { get; set; } = null;
        public GPSModel PrimeiroPontoDentroCana { get; set; } = null;
        public double DistanciaErroMapaCana { get; set; } = 0;

        public AutonomiaCorredorModel AutonomiaCooredor { get; set; } = null;


        /// <summary>
        /// Reference members are not shared here. They go through their own Clone calls, and
        /// CorredorAtual goes through Clone(false). ?. keeps a null as null. The copy holds
        /// whatever those Clone methods return. Enums, strings and numbers are copied directly.
        /// </summary>
        public OperacaoSensoriamentoLogTrajetoriaModel Clone()
        {
            return new OperacaoSensoriamentoLogTrajetoriaModel()
            {
                StatusCarro = this.StatusCarro,
                AnguloCaminho = this.AnguloCaminho,
                AnguloMedioCorredor = this.AnguloMedioCorredor,
                DirecaoCaminho = this.DirecaoCaminho,
                DistanciaDireita = this.DistanciaDireita,
                DistanciaEsquerda = this.DistanciaEsquerda,
                CorredorAtual = this.CorredorAtual?.Clone(false),
                ProgressoTrajeto = this.ProgressoTrajeto,
                DistanciaTotal = this.DistanciaTotal,
                DistanciaPercorrida = this.DistanciaPercorrida,
                DistanciaRestante = this.DistanciaRestante,
                NaMargemDoCorredor = this.NaMargemDoCorredor,
                ManobrandoEntreRuas = this.ManobrandoEntreRuas,
                TempoEstimadoRestante = this.TempoEstimadoRestante,
                TempoEstimadoOperacao = this.TempoEstimadoOperacao,
                ErroLateralAngular = this.ErroLateralAngular,
                ErroOrientacaoAngularCombinado = this.ErroOrientacaoAngularCombinado,
                ErroOrientacaoAngular = this.ErroOrientacaoAngular,
                ErroOrientacaoAngularCaminho = this.ErroOrientacaoAngularCaminho,
                ErroOrientacaoAngularProximoPonto = this.ErroOrientacaoAngularProximoPonto,
                ProximoPonto = this.ProximoPonto?.Clone(),
                PontoAtual = this.PontoAtual?.Clone(),
                PontoMaisProximo = this.PontoMaisProximo?.Clone(),
                IdxRuaAtual = this.IdxRuaAtual,
                PercentualOperacao = this.PercentualOperacao,
                PercentualRuaAtual = this.PercentualRuaAtual,
                QtdPontos = this.QtdPontos,
                PrimeiroPontoDentroCana = this.PrimeiroPontoDentroCana?.Clone(),
                PrimeiroPontoDentroMapa = this.PrimeiroPontoDentroMapa?.Clone(),
                DistanciaErroMapaCana = this.DistanciaErroMapaCana,
                AutonomiaCooredor = this.AutonomiaCooredor?.Clone(),
            };
        }
    }



    /// <summary>
    /// One steering module's reading: set point, commanded, measured and read angles, backlash
    /// values, turn directions, speed and the time of its last reply.
    /// </summary>
    public class DirSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public string Modulo_ID { get; set; }
        public bool Inicializado { get; set; } = false;
        public bool Controlar { get; set; } = false;
        public double Angulo_SP { get; set; } = 0;   // Angulo previsto (Angulo calculado)
        public double Angulo { get; set; } = 0;
        public double AnguloDriver { get; set; } = 0;// Angulo com base do ultimo comando enviado
        public double AnguloReal { get; set; } = 0;  // Angulo atual obtido do sensor
        public double AnguloLeitura { get; set; } = 0;

        public double AnguloFolgaCompensar { get; set; } = 0;
        public Sentido Sentido_SP { get; set; } // Sentido previsto (Sentido de giro)
        public Sentido Sentido { get; set; }    // Sentido de giro atual
        public Sentido SentidoReal { get; set; }    // Sentido de giro atual
        public double Velocidade { get; set; } = 0;

        public double FolgaMecanica { get; set; } = 0; // Em graus
        /// <summary>
        /// DateTime.MinValue here means no reply time has been stored yet.
        /// </summary>
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
    }

    /// <summary>
    /// One drive module's reading: speed set point and measured speeds, electrical values, alarm
    /// code and flags, brake and enable state, and its last reply time.
    /// </summary>
    public class MovSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public string Modulo_ID { get; set; }
        public bool Inicializado { get; set; } = false;
        public double RPM_SP { get; set; } = 0; // em rpm
        public double RPM_Motor { get; set; } = 0; // em rpm
        public double RPM_Roda { get; set; } = 0; // em rpm
        public double Velocidade { get; set; } = 0; // Velocidade estimada em Km/h
        public Sentido Sentido_SP { get; set; }
        public Sentido Sentido { get; set; }
        public double Temperatura { get; set; } = 0; // Temperatura em Celsius
        public double TemperaturaDriver { get; set; } = 0; // Temperatura em Celsius
        public double Corrente_Motor { get; set; } = 0; // Corrente em amperes
        public double Corrente_Barramento { get; set; } = 0; // Corrente em amperes
        public double Tensao { get; set; } = 0; // Tensão em volts
        public double Potencia { get; set; } = 0; // Potência em watts
        public double CicloTrabalho { get; set; } = 0; // Taxa de utilização do motor (PWM)

        public OIDCanService.OidHandler.OidCodigoErro CodAlarme { get; set; }
        public bool AlarmeSensores { get; set; } = false;
        public bool AlarmeComando { get; set; } = false;
        public bool EmFreio { get; set; } = false;
        public bool Ativado { get; set; } = false; // Indica se o motor está ativado


        /// <summary>
        /// DateTime.MinValue here means no reply time has been stored yet.
        /// </summary>
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
    }

    /// <summary>
    /// One actuator module's raw reading, including the pressure set point, reservoir, pump, flow
    /// and nozzle states. It has no Clone method.
    /// </summary>
    public class AtuSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }

        public bool Inicializado { get; set; } = false;

        public int QualidadeWifi { get; set; } = 0;

        public int LatenciaLoop { get; set; } = 0;

        public double MassaReservatorio { get; set; } = 0;

        public double PressaoLinha_SP { get; set; } = 0;

        public double PressaoLinha { get; set; } = 0;

        public double VolumeReservatorio { get; set; } = 0;

        public double PercentualReservatorio { get; set; } = 0;

        public double PotenciaBomba { get; set; } = 0;

        public bool BombaLigada { get; set; } = false;

        public double VazaoFluxoMLpSInstantanea { get; set; } = 0;

        public double VazaoFluxoMLpSMedia { get; set; } = 0;

        public double VolumeVazaoML { get; set; } = 0;

        public int QuantidadeBicos { get; set; } = 0;

        public double TempoPulverizadorAtuado { get; set; } = 0;

        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public List<AtuBicoSensoriamentoLogModel> Bicos { get; set; }

        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
    }

    /// <summary>
    /// One nozzle's state: position, command and actuation flags, flow level, actuation count, time
    /// actuated and angles.
    /// </summary>
    public class AtuBicoSensoriamentoLogModel
    {
        public string ID { get; set; }
        public int Posicao { get; set; } = 0;
        public bool Atuado { get; set; } = false;
        public bool Comandar { get; set; } = false;
        public bool Inicializado { get; set; } = false;


        public bool StatusBico { get; set; } = false;

        public double MediaNivelFluxo { get; set; } = 0;

        public int Atuacoes { get; set; } = 0;

        public double TempoAtuado { get; set; } = 0;

        public double AnguloAbertura { get; set; } = 0;

        public double AnguloControle { get; set; } = 0;
    }

    /// <summary>
    /// The timestamp stays at DateTime.MinValue until a reading is stored.
    /// </summary>
    public class CamSoloSensoriamentoLogModel
    {
        public DateTime Momento { get; set; } = DateTime.MinValue;
        public CameraCoordenadasFrameModel Leitura { get; set; }
    }

    /// <summary>
    /// Path-camera reading with a class-to-colour map, extreme points, the left and right angles
    /// and the raw frame.
    /// </summary>
    public class CamCaminhoSensoriamentoLogModel
    {
        public DateTime Momento { get; set; } = DateTime.MinValue;
        public Dictionary<string, System.Drawing.Color> ClassMap { get; set; }
        public List<System.Drawing.Point> PontosExtremos { get; set; }
        public double Angulo { get; set; } = 0;
        public double AnguloEsquerdo { get; set; } = 0;
        public double AnguloDireito { get; set; } = 0;
        public CameraDeepLabV3PlusModel Leitura { get; set; } = null;

        /// <summary>
        /// True only when Leitura and its device_data both exist and the running flag is true. A
        /// missing link anywhere yields false through ?? false.
        /// </summary>
        public bool Inicializado => Leitura?.device_data?.Is_Pipeline_Running ?? false;

        /// <summary>
        /// Stays at DateTime.MinValue until a message is recorded.
        /// </summary>
        public DateTime UltimaMensagemRecebida { get; set; } = DateTime.MinValue;
    }


    /// <summary>
    /// Radio link state: connection and configuration flags, the two byte addresses, the last reply
    /// time and the base position.
    /// </summary>
    public class LraSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public bool Conectado { get; set; } = false;
        public bool Configurado { get; set; } = false;
        public byte EnderecoCarro { get; set; } = 0;
        public byte EnderecoBase { get; set; } = 0;
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
        public GPSModel PosicaoBase { get; set; }

        /// <summary>
        /// Value fields are copied directly. PosicaoBase goes through GPSModel.Clone, and a null
        /// stays null.
        /// </summary>
        public LraSensoriamentoLogModel Clone()
        {
            return new LraSensoriamentoLogModel
            {
                Momento = this.Momento,
                Conectado = this.Conectado,
                Configurado = this.Configurado,
                EnderecoCarro = this.EnderecoCarro,
                EnderecoBase = this.EnderecoBase,
                UltimoComandoRespondido = this.UltimoComandoRespondido,
                PosicaoBase = this.PosicaoBase?.Clone(),
            };
        }
    }


    /// <summary>
    /// One error record: device code, module ID, status, a health value, a message and the
    /// conditions text.
    /// </summary>
    public class OperacaoSensoriamentoLogErrosModel
    {
        public DateTime Momento { get; set; }
        public T_Code Dispositivo { get; set; }
        public string ID { get; set; }
        public StatusModulo Status { get; set; }
        public double Saude { get; set; } = 0.0;

        public string Mensagem { get; set; }

        public string Condicoes { get; set; }
    }

}
