/*
 * Models one motion motor module on a CAN bus, tying live readings to computed set-points.
 * Readings are looked up in OIDCanService.DadosLeitura by the module's transmit address, and
 * set-points are derived from the shared operation state in Variaveis.OperacaoEmAndamento.
 * EnviarComandoControle turns those set-points into CAN speed commands and, when the brake state
 * changes, a brake servo angle command. CarregarParametrosIniciais builds a module whose brake
 * mode and per-movement rotation senses depend on letters in its module ID. MvdServoFreioModel
 * keeps its servo angle between calls, so each AtualizarDadosFreio call steps from the previous
 * angle.
 */
using LanveVio;
using LanveVio.Services;
using static LanveVio.Services.OIDCanService;
using static LanveVio.Services.OIDCanService.OidHandler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models.Modules
{
    public class MovimentacaoModel
    {
        public string ID { get; set; } = Enums.T_Code.Mov.ToString();
        public byte _EnderecoCAN_Tx { get; set; }
        public byte _EnderecoCAN_Rx { get; set; }
        /// <summary>
        /// Finds the module in the current operation whose MovMotor has this transmit address;
        /// yields an empty string when the operation, its data or a match is missing, which makes
        /// every later Contains check on a letter false.
        /// </summary>
        public string Mod_ID => Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.FirstOrDefault(x => x.MovMotor._EnderecoCAN_Tx == _EnderecoCAN_Tx)?.Modulo_ID ?? "";

        //Heartbest
        public int heartBeatValue { get; set; } = 0;

        // === Leitura principal ===
        public bool LeituraLigado => (Leitura?.CorrenteMotor?.valor ?? 1) != 0;
        /// <summary>
        /// RPM_SP is the value last computed by EnviarComandoControle, so this reflects what was
        /// commanded, not what the driver reports.
        /// </summary>
        public bool ComandoLigado => RPM_SP > 0;
        /// <summary>
        /// Falls back to the enum default when there is no reading, and AlarmeMotor treats only a
        /// non-default code as an alarm.
        /// </summary>
        public OidCodigoErro CodigoAlarme => Leitura?.CodigoAlarme?.valor ?? default(OidCodigoErro);
        public bool AlarmeMotor => CodigoAlarme != default(OidCodigoErro);

        // === Controle ===
        public double LeituraRPM { get; set; } = 0;
        /// <summary>
        /// Holds the moment a commanded-but-not-running condition was first seen; DateTime.MinValue
        /// means no such condition is pending.
        /// </summary>
        private DateTime UltimoAlarmeComando { get; set; } = DateTime.MinValue;
        public int RPM_SP { get; set; } = 0;
        /// <summary>
        /// Divides the set-point by the BLDC reduction converted to int, with integer division, so
        /// RPM_SP 1000 with reduction 3 gives 333.
        /// </summary>
        public int RPM_SP_Leitura => RPM_SP / Convert.ToInt32(Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.ReducaoMotorBLDC ?? 1);
        public int RPM_SP_Controle { get; set; } = 0;

        /// <summary>
        /// Debounced alarm: true only after the motor has been commanded on while its reading shows
        /// zero motor current for more than 5 seconds. Reading this property starts and resets the
        /// timer.
        /// </summary>
        public bool AlarmeComando
        {
            get
            {
                // LeituraLigado treats a missing reading as running (its fallback is 1), so a
                // module with no reading never raises this alarm.
                bool emAlarme = ComandoLigado && !LeituraLigado;

                if (emAlarme)
                {
                    if (UltimoAlarmeComando == DateTime.MinValue)
                        UltimoAlarmeComando = DateTime.Now;

                    // Example: the fault appears at t=0; a read at t=3 s returns false, and a read
                    // at t=6 s returns true.
                    if (UltimoAlarmeComando.AddSeconds(5) < DateTime.Now)
                        return true;
                }
                else
                {
                    // Any read where the fault is gone clears the timer, so the 5 seconds restart
                    // on the next fault.
                    UltimoAlarmeComando = DateTime.MinValue;
                }

                return false;
            }
        }
        /// <summary>
        /// Wheel speed is motor speed divided by the equipment's RPM ratio.
        /// </summary>
        public double RPM_Roda => (RPM_Motor / VariaveisEquipamento.RelacaoRPM);
        public Enums.Sentido Sentido => Leitura?.Direcao ?? Enums.Sentido.Parado;
        public Enums.Sentido Sentido_SP { get; set; } = Enums.Sentido.Parado;
        public double Temperatura { get; set; } = 0;
        /// <summary>
        /// Each measured value here is rounded to two decimals and reads 0 when there is no
        /// reading.
        /// </summary>
        public double TemperaturaDriver => Math.Round(Leitura?.Temperatura?.valor ?? 0, 2);
        public double Tensao => Math.Round(Leitura?.Tensao?.valor ?? 0, 2);
        public double Corrente_Barramento => Math.Round(Leitura?.CorrenteBarramento?.valor ?? 0, 2);
        public double Corrente_Motor => Math.Round(Leitura?.CorrenteMotor?.valor ?? 0, 2);
        public double Potencia => Math.Round(Leitura?.Potencia?.valor ?? 0, 2);
        public double CicloTrabalho => Math.Round(Leitura?.CicloTrabalho?.valor ?? 0, 2);
        public double RPM_Motor => Leitura?.RPM ?? 0;
        /// <summary>
        /// Linear speed is derived from wheel RPM, so it includes the RelacaoRPM division.
        /// </summary>
        public double VelocidadeInstantanea => FuncoesMatematicas.CalculaVelocidadeRPM(RPM_Roda);
        public int NumeroPolos { get; set; } = 10;
        public int Rampa { get; set; } = 0;
        public int CorrenteTorqueMaximo { get; set; } = 40;
        public double OffsetLeitura { get; set; } = 1;
        public bool Comandar { get; set; } = false;
        public bool AlarmeSensores { get; set; } = false;
        /// <summary>
        /// False when no reading exists for this address.
        /// </summary>
        public bool Inicializado => Leitura?.Iniciado ?? false;
        private OIDModel _leitura = null;
        /// <summary>
        /// The getter re-queries the shared reading list on every access and overwrites _leitura,
        /// so a value passed to the setter is replaced on the next read; null when no entry has
        /// this transmit address.
        /// </summary>
        public OIDModel Leitura
        {
            set { _leitura = value; }
            get => _leitura = LanveVio.Services.OIDCanService.DadosLeitura?.FirstOrDefault(x => x.EnderecoTx == _EnderecoCAN_Tx);
        }

        /// <summary>
        /// True only when this module is on the inner side of a curve and should slow down. The
        /// motor must be commanded on, and the steering servo must act on this module. In arc mode
        /// that is every module; in front-wheel mode it is IDs with F, and in rear-wheel mode IDs
        /// with T. A last steering direction and a non-zero steering set-point for this module must
        /// also exist. Left turns then select IDs with E, and right turns select IDs with D.
        /// </summary>
        public bool CompensacaoNecessaria
        {
            get
            {
                if (ComandoLigado)
                {
                    var controle = Variaveis.OperacaoEmAndamento.Controle;
                    var tipo = controle.TiposControle.FirstOrDefault(x => x.Tipo == Enums.T_Code.Dir);

                    bool servoAssociado = (controle.TipoMovimento == Enums.TipoMovimentoDirecional.MovimentoArco
                                        || (controle.TipoMovimento == Enums.TipoMovimentoDirecional.RodasDianteiras && Mod_ID.Contains("F"))
                                        || (controle.TipoMovimento == Enums.TipoMovimentoDirecional.RodasTraseiras && Mod_ID.Contains("T")));

                    bool direcaoDefinida = tipo.UltimaDirecao != default(Enums.Direcao);
                    bool anguloDefinido = (Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.FirstOrDefault(x => x.Modulo_ID == Mod_ID)?.DirMotor?.Angulo_SP ?? 0) != 0;

                    if (servoAssociado & direcaoDefinida & anguloDefinido)
                    {
                        if ((tipo.UltimaDirecao == Enums.Direcao.Esquerda && Mod_ID.Contains("E")) || (tipo.UltimaDirecao == Enums.Direcao.Direita && Mod_ID.Contains("D")))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Speed multiplier for inner-curve modules; 1 means no reduction.
        /// </summary>
        private float FatorCompensacaoCurvas
        {
            get
            {
                if (CompensacaoNecessaria)
                {
                    // Maps the absolute steering angle from the 0–45 range onto 0–0.7, so the
                    // factor goes from 1 when driving straight down to 0.3 at 45.
                    var fatorCurva = 1 - FuncoesMatematicas.Map(
                        Math.Abs(Variaveis.OperacaoEmAndamento.Controle.Angulo),
                        0, 45,
                        0, 0.7
                    );

                    return (float)fatorCurva;
                }
                return 1;
            }
        }

        public List<FuncoesPinout> Funcoes { get; set; }

        public Dictionary<Enums.TipoMovimentoDirecional, ConfiguracaoSentidoMotor> ConfigSentidos { get; set; }

        public List<MvdMotorMOVSensorimanetoGrafico> LogGrafico { get; set; } = new List<MvdMotorMOVSensorimanetoGrafico>();
        public List<AlarmeModel> Alarmes { get; set; } = new List<AlarmeModel>();

        public MvdServoFreioModel ConfigFreio { get; set; } = new MvdServoFreioModel();

        #region Métodos
        /// <summary>
        /// Builds a module with fixed pin functions. Its brake servo starts at angle 10 and moves
        /// incrementally only for IDs containing E. Most movement types give E and non-E modules
        /// opposite forward and reverse senses; lateral movement splits them by T instead, and
        /// rotation in place gives every module the same senses. Left and right map to Parado in
        /// every entry.
        /// </summary>
        public static MovimentacaoModel CarregarParametrosIniciais(string Mod_ID, byte _EnderecoTx, byte _EnderecoRx)
        {
            var Dados = new MovimentacaoModel
            {
                ID = Enums.T_Code.Mov.ToString(),
                _EnderecoCAN_Tx = _EnderecoTx,
                _EnderecoCAN_Rx = _EnderecoRx,

                Funcoes = [
                    FuncoesPinout.TMP,
                    FuncoesPinout.ENA,
                    FuncoesPinout.DIR,
                    FuncoesPinout.PWM,
                    FuncoesPinout.BRK

                ],

                ConfigFreio = new MvdServoFreioModel()
                {
                    AnguloInicial = 10,
                    Incremental = Mod_ID.Contains("E"),
                    Leitura = false
                },

                ConfigSentidos = new(){
                    { Enums.TipoMovimentoDirecional.RodasDianteiras , new(){Direita = Enums.Sentido.Parado,Esquerda = Enums.Sentido.Parado, Frente = Mod_ID.Contains("E") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario, Tras = Mod_ID.Contains("E") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario} },
                    { Enums.TipoMovimentoDirecional.RodasTraseiras , new(){Direita = Enums.Sentido.Parado,Esquerda = Enums.Sentido.Parado, Frente = Mod_ID.Contains("E") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario, Tras = Mod_ID.Contains("E") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario} },
                    { Enums.TipoMovimentoDirecional.MovimentoDiagonal , new(){Direita = Enums.Sentido.Parado,Esquerda = Enums.Sentido.Parado, Frente = Mod_ID.Contains("E") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario, Tras = Mod_ID.Contains("E") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario} },
                    { Enums.TipoMovimentoDirecional.MovimentoArco , new(){Direita = Enums.Sentido.Parado,Esquerda = Enums.Sentido.Parado, Frente = Mod_ID.Contains("E") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario, Tras = Mod_ID.Contains("E") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario} },
                    { Enums.TipoMovimentoDirecional.RotacionarNoEixo , new(){Direita = Enums.Sentido.Parado,Esquerda = Enums.Sentido.Parado, Frente = Enums.Sentido.Horario, Tras = Enums.Sentido.Antihorario} },
                    { Enums.TipoMovimentoDirecional.MovimentoLateral , new(){Direita = Enums.Sentido.Parado,Esquerda = Enums.Sentido.Parado, Frente = Mod_ID.Contains("T") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario, Tras = Mod_ID.Contains("T") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario} },
                    { Enums.TipoMovimentoDirecional.Diagnostico , new(){Direita = Enums.Sentido.Parado,Esquerda = Enums.Sentido.Parado, Frente = Mod_ID.Contains("E") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario, Tras = Mod_ID.Contains("E") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario} }
                }
            };

            return Dados;
        }

        /// <summary>
        /// Runs one control cycle: updates the brake, computes the speed set-point and sense, and
        /// sends a CAN command only when it differs from what was last sent or read.
        /// </summary>
        public void EnviarComandoControle(LanveVio.Models.Enums.Direcao DirecaoAtual)
        {
            //Comanda
            bool enviaMovimentacao = Comandar && Inicializado;
            // In simulation or training the set-points are still computed even when the module is
            // not enabled or initialized, but nothing is sent.
            bool emModoSimulado = Variaveis.OperacaoEmAndamento.Simulando || Variaveis.OperacaoEmAndamento.Treinando;

            // freio
            var controlando = DirecaoAtual == Enums.Direcao.EmFreio;
            // The brake is updated first with a fixed step of 5, so each braking cycle moves the
            // servo 5 degrees instead of stepping from measured speed.
            var (novoStatus, anguloControle) = ConfigFreio.AtualizarDadosFreio(controlando, 0, -1, 5);
            //

            if (enviaMovimentacao | emModoSimulado)
            {

                OperacaoControleModel MVD_Controle = Variaveis.OperacaoEmAndamento.Controle;

                // A sensor or motor alarm forces a stop and releases the brake; the second brake
                // update replaces the status and angle from the first.
                if (AlarmeSensores || AlarmeMotor)
                {
                    DirecaoAtual = Enums.Direcao.Parado;
                    controlando = false;
                    (novoStatus, anguloControle) = ConfigFreio.AtualizarDadosFreio(controlando, 0, -1, 5);
                }

                RPM_SP_Controle = (int)MVD_Controle.RPM_Motor;
                // The set-point is zero when stopped or braking; otherwise it takes the
                // operation's motor RPM truncated to int.
                RPM_SP = (DirecaoAtual == Enums.Direcao.Parado | controlando ? 0 : RPM_SP_Controle);

                // Example: set-point 1000 with factor 0.65 becomes 650; modules not on the inner
                // side keep 1000.
                RPM_SP = Convert.ToInt32(RPM_SP * FatorCompensacaoCurvas);

                // Averages the current set-points of all modules, including ones not yet updated
                // this cycle, and stores them in wheel RPM for the simulation.
                Variaveis.OperacaoEmAndamento.SimulacaoRpmControle = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Average(x => x.MovMotor.RPM_SP) / VariaveisEquipamento.RelacaoRPM;

                // Only forward and reverse have configured senses; any other direction results in
                // Parado.
                Sentido_SP = DirecaoAtual switch
                {
                    Enums.Direcao.Frente => ConfigSentidos[MVD_Controle.TipoMovimento].Frente,
                    Enums.Direcao.Tras => ConfigSentidos[MVD_Controle.TipoMovimento].Tras,
                    _ => Enums.Sentido.Parado,
                };

                // Simulation ends here, so neither CAN commands nor brake servo commands are sent.
                if (emModoSimulado) return;

                //necessária a comparação com a ultima leitura para evitar envios repetidos
                //Existem parametros que NÂO PODEM ficar sendo enviados constantemente
                var leituraNula = Leitura == null;
                // Each comparison flags a difference between the desired state and the last
                // reading or sent value; any single difference triggers a send.
                bool leituraSentido = (Leitura?.Direcao ?? Enums.Sentido.Parado) != Sentido_SP;
                var leituraRPM = LeituraRPM != RPM_SP;
                var leituraStatus = LeituraLigado != ComandoLigado;
                var leituraStatusFreio = (Leitura?.Freado ?? false) != controlando;

                var enviarComando = leituraNula | leituraSentido | leituraRPM | leituraStatus;

                // Braking selects the brake-current code, a running command selects speed control,
                // and a stopped command selects current control.
                var funcCode = controlando ? OidFuncCode.ComandoCorrenteFreio : (ComandoLigado ? OidFuncCode.ComandoVelocidade : OidFuncCode.ComandoCorrente);

                if (enviarComando)
                {
                    if (!controlando)
                    {
                        // The sense becomes the sign of the value: Horario is +1, Antihorario is
                        // -1, and Parado is 0. For example, 800 RPM anti-clockwise is sent as
                        // -800.
                        int direcao = (Sentido_SP == Enums.Sentido.Horario) ? 1 : (Sentido_SP == Enums.Sentido.Antihorario ? -1 : 0);
                        float valor = (RPM_SP * direcao);
                        OIDCanService.ComandoControle(_EnderecoCAN_Tx, _EnderecoCAN_Rx, funcCode, valor);
                        // LeituraRPM stores the last sent set-point, not a bus reading; the next
                        // cycle compares against it to avoid resending.
                        LeituraRPM = RPM_SP;
                    }
                }
            }

            // The servo is commanded only when the brake update reports true. It goes to the
            // initialized, controlled sensing servo whose ID contains this module's ID, and only
            // if that servo's current angle reading differs.
            if (novoStatus)
            {
                var mod = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.MovMotor._EnderecoCAN_Tx == _EnderecoCAN_Tx)?.Modulo_ID ?? "";
                var dadosServoSensor = Variaveis.OperacaoEmAndamento.DispSen.Dados.Servos.FirstOrDefault(x => x.ID.Contains(mod) && x.Inicializado && x.Controlar);
                if (dadosServoSensor != null && dadosServoSensor.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura).atual.valor != anguloControle)
                {
                    GeneralJoystick.EnviarComandoSensoriamento(Enums.S_Code.sFRO, dadosServoSensor.ID, anguloControle);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Brake servo controller whose angle persists between calls; Incremental decides whether
    /// braking raises or lowers the angle.
    /// </summary>
    public class MvdServoFreioModel
    {
        public bool Incremental { get; set; }
        public int AnguloInicial { get; set; }
        /// <summary>
        /// The released angle is AnguloMin (0) for incremental servos and AnguloMax (180)
        /// otherwise.
        /// </summary>
        private int AnguloControleMin => Incremental ? AnguloMin : AnguloMax;
        public bool Leitura { get; set; }
        /// <summary>
        /// -1 marks an angle that has not been set yet.
        /// </summary>
        private int AnguloControle { get; set; } = -1;
        /// <summary>
        /// Largest travel allowed away from AnguloInicial while braking.
        /// </summary>
        private int AnguloControleMax { get; set; } = 20;
        /// <summary>
        /// Speed error in RPM that is tolerated before the angle is changed.
        /// </summary>
        private int MargemRPM { get; set; } = 2;
        private bool _controle { get; set; } = false;
        public bool Controle { get => _controle; }
        private int RPM_SP { get; set; }
        private int AnguloMin { get; set; } = 0;
        private int AnguloMax { get; set; } = 180;
        /// <summary>
        /// Divisor that turns an RPM error into degrees of travel.
        /// </summary>
        private int FatorEscala { get; set; } = 10;

        // Retorna o novo status // ângulo SP
        public (bool Status, int AnguloSP) AtualizarDadosFreio(bool status, int rpm_sp = 0, int anguloInicial = -1, int anguloSP = -1)
        {
            // Compares with the previous state so that a release can report whether anything
            // changed.
            var houveMudanca = _controle != status;
            _controle = status;
            RPM_SP = rpm_sp;

            // On release the angle returns to the released position; the status is true only if
            // the brake was engaged before.
            if (!_controle)
            {
                AnguloControle = AnguloControleMin;
                return (houveMudanca, AnguloControle);
            }

            if (anguloInicial == -1) anguloInicial = AnguloInicial;
            if (AnguloControle == -1) AnguloControle = AnguloControleMin;
            // When coming from the released position, braking starts at the initial angle rather
            // than at 0 or 180.
            if (AnguloControle == AnguloControleMin) AnguloControle = anguloInicial;

            var angulo = anguloSP;
            // Without an explicit step, the step is computed from the difference between measured
            // and requested speed.
            if (anguloSP == -1)
            {
                // Calcula o rpm da leitura para comparar com o rpm atual
                var rpmLeitura = FuncoesMatematicas.CalculaRPMVelocidade(Variaveis.OperacaoEmAndamento.DispMvd.Dados.VelocidadeMedia);
                rpmLeitura = Math.Max(rpmLeitura, 0); // evitar valores negativos se houver reversa ou GPS 
                RPM_SP = Math.Max(RPM_SP, 0); // evitar valores negativos se houver reversa ou GPS 

                // Within 2 RPM of the target, the angle is kept and false is returned.
                if (Math.Abs(rpmLeitura - RPM_SP) <= MargemRPM)
                {
                    return (false, AnguloControle);
                }

                // Example: target 0 and measured 57 give a difference of -57, and integer division
                // by 10 gives -5. That becomes 5 for incremental servos and -5 otherwise.
                var rpmDiff = RPM_SP - (int)rpmLeitura;
                angulo = rpmDiff / FatorEscala;

                if (Incremental)
                {
                    angulo = Math.Abs(angulo);
                }
                else
                {
                    angulo = -Math.Abs(angulo);
                }
            }

            // With AnguloInicial 10 the limit is 30 for incremental servos and -10 otherwise.
            var limite = AnguloInicial + (Incremental ? AnguloControleMax : -AnguloControleMax);

            if (Incremental)
            {
                // Example with the caller's step of 5: the angle goes 10, 15, 20, 25, 30 and then
                // stays at 30 on later calls.
                AnguloControle = (int)FuncoesMatematicas.Clamp(AnguloControle + angulo, AnguloMin, limite);
            }
            else
            {
                // Subtracting a positive step moves the angle down, so with step 5 it goes 10, 5,
                // 0, -5, -10 and then stays at -10.
                AnguloControle = (int)FuncoesMatematicas.Clamp(AnguloControle - angulo, limite, AnguloMax);
            }

            // While braking past the tolerance check this returns true on every call, not only
            // when the state changes.
            return (true, AnguloControle);
        }
    }

    /// <summary>
    /// One sample of a module's motor values for the chart log in LogGrafico; its fields match the
    /// MovimentacaoModel properties of the same names.
    /// </summary>
    public class MvdMotorMOVSensorimanetoGrafico
    {
        public DateTime Momento { get; set; }
        public string Modulo_ID { get; set; }
        public int RPM_SP { get; set; }
        public double RPM_Motor { get; set; }
        public double RPM_Roda { get; set; }
        public double Temperatura { get; set; }
        public double TemperaturaDriver { get; set; }
        public Enums.Sentido Sentido { get; set; }
        public double Velocidade { get; set; }
        public double Tensao { get; set; }
        public double Corrente { get; set; }
        public double Potencia { get; set; }
        public double CicloTrabalho { get; set; }
    }

}
