/*
 * Models one wheel-drive motor module that is addressed by a CAN Tx/Rx byte pair. Its properties
 * derive live status from the shared read-back record that matches its Tx address, and from the
 * module and sensor lists in Variaveis.OperacaoEmAndamento. EnviarComandoControle turns the
 * current control direction and motor RPM into a bounded, curve-compensated setpoint, and sends a
 * CAN command only when that setpoint differs from what was last read or sent. MvdServoFreioModel
 * holds per-module servo brake state and computes target angles inside an arc next to
 * AnguloInicial, through two separate update methods. MvdMotorMOVSensorimanetoGrafico is a flat
 * sample row stored in LogGrafico.
 */
using static LanveVio.Models.Enums;
using LanveVio.Models;
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models.Modules
{
    public class MovimentacaoModel
    {
        /// <summary>
        /// The Tx address is the key for finding this module, both in the DispMvd module list and
        /// in the CAN read-back list. Nearly every derived property depends on it, so it must be
        /// set before use; CarregarParametrosIniciais sets it.
        /// </summary>
        public byte _EnderecoCAN_Tx { get; set; }
        public byte _EnderecoCAN_Rx { get; set; }

        /// <summary>
        /// Looks up the owning module by Tx address on every access, and yields "" when none
        /// matches. Callers test it with Contains, and an empty ID contains "" for any string but
        /// no letter.
        /// </summary>
        public string Mod_ID => Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.FirstOrDefault(x => x.MovMotor._EnderecoCAN_Tx == _EnderecoCAN_Tx)?.Modulo_ID ?? "";
        /// <summary>
        /// When there is no read-back, the lifted comparison null != 0 evaluates true, so this
        /// reports on.
        /// </summary>
        public bool LeituraLigado => Leitura?.CorrenteMotor?.valor != 0;
        public bool ComandoLigado => RPM_SP > 0;
        /// <summary>
        /// Falls back to NenhumErro when there is no reading or no alarm field, so AlarmeMotor is
        /// then false.
        /// </summary>
        public LanveVio.Services.OIDCanService.OidHandler.OidCodigoErro CodigoAlarme => Leitura?.CodigoAlarme?.valor ?? LanveVio.Services.OIDCanService.OidHandler.OidCodigoErro.NenhumErro;
        public bool AlarmeMotor => CodigoAlarme != LanveVio.Services.OIDCanService.OidHandler.OidCodigoErro.NenhumErro;

        /// <summary>
        /// Integer division by the reduction, which defaults to 1 when it is missing. For example,
        /// 1505 / 10 gives 150.
        /// </summary>
        public int RPM_SP_Leitura => RPM_SP / Convert.ToInt32(Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.ReducaoMotorBLDC ?? 1);
        /// <summary>
        /// Debounced mismatch: commanded on but read off must persist for more than 5 seconds. The
        /// getter itself stores the start time, so it only works when polled. If the mismatch is
        /// first seen at t=0, a read at t=3 gives false and a read at t=6 gives true; any read
        /// without the mismatch resets the timer.
        /// </summary>
        public bool AlarmeComando
        {
            get
            {
                bool alarme = ComandoLigado && !LeituraLigado;
                if (alarme)
                {
                    if (UltimoAlarmeComando == DateTime.MinValue)
                    {
                        UltimoAlarmeComando = DateTime.Now;
                    }

                    if (UltimoAlarmeComando.AddSeconds(5) < DateTime.Now)
                    {
                        return true;
                    }
                }
                else
                {
                    UltimoAlarmeComando = DateTime.MinValue;
                }

                return false;
            }
        }
        /// <summary>
        /// Wheel RPM is motor RPM over the gear relation. For example, 1200 / 12 gives 100.
        /// </summary>
        public double RPM_Roda => RPM_Motor / VariaveisEquipamento.RelacaoRPM;

        public Enums.Sentido Sentido => Leitura?.Direcao ?? Enums.Sentido.Parado;
        /// <summary>
        /// These readings are rounded to 2 decimals and are 0 when no reading exists.
        /// </summary>
        public double TemperaturaDriver => Math.Round(Leitura?.Temperatura?.valor ?? 0, 2);
        public double Tensao => Math.Round(Leitura?.Tensao?.valor ?? 0, 2);
        public double Corrente_Barramento => Math.Round(Leitura?.CorrenteBarramento?.valor ?? 0, 2);
        public double Corrente_Motor => Math.Round(Leitura?.CorrenteMotor?.valor ?? 0, 2);
        public double Potencia => Math.Round(Leitura?.Potencia?.valor ?? 0, 2);
        public double CicloTrabalho => Math.Round(Leitura?.CicloTrabalho?.valor ?? 0, 2);

        public double RPM_Motor => Leitura?.RPM ?? 0;

        public double VelocidadeInstantanea => FuncoesMatematicas.CalculaVelocidadeRPM(RPM_Roda);

        /// <summary>
        /// Picks the first NTC sensor whose ID contains this module's ID; it is re-queried on every
        /// access.
        /// </summary>
        public SensorModel SensorTemperaturaMotor => Variaveis.OperacaoEmAndamento.DispSen?.Dados?.Sensores?.FirstOrDefault(x => x.Componente == Enums.S_Code.sNTC && x.ID.Contains(Mod_ID));

        public bool Inicializado => Leitura?.Iniciado ?? false;

        public string ID { get; set; } = Enums.T_Code.Mov.ToString();
        public int heartBeatValue { get; set; } = 0;

        /// <summary>
        /// Holds the RPM last sent over CAN, set after each send, not a measured value. It is used
        /// only to skip repeat sends.
        /// </summary>
        public double  LeituraRPM { get; set; } = 0;
        /// <summary>
        /// Final setpoint after the stop check, compensation and bounds; ComandoLigado is derived
        /// from it.
        /// </summary>
        public int RPM_SP { get; set; } = 0;
        /// <summary>
        /// Raw RPM taken from the control model before any limiting.
        /// </summary>
        public int RPM_SP_Controle { get; set; } = 0;
        public Enums.Sentido Sentido_SP { get; set; } = Enums.Sentido.Parado;
        public int NumeroPolos { get; set; } = 10;
        public int Rampa { get; set; } = 0;
        public int CorrenteTorqueMaximo { get; set; } = 40;
        public double OffsetLeitura { get; set; } = 1;
        /// <summary>
        /// MinValue means no command/read mismatch is pending.
        /// </summary>
        private DateTime UltimoAlarmeComando { get; set; } = DateTime.MinValue;
        public double Temperatura { get; set; } = 0;
        /// <summary>
        /// Together with Inicializado, gates real CAN sends in EnviarComandoControle.
        /// </summary>
        public bool Comandar { get; set; } = false;
        public bool AlarmeSensores { get; set; } = false;

        private OIDModel _leitura = null;
        public OIDModel Leitura
        {
            get
            {
                // Every read re-queries the shared read-back list by Tx address, under the lock its
                // writer takes, so a value given to the setter lasts only until the next get.
                lock (LanveVio.Services.OIDCanService.DadosLeitura)
                    _leitura = LanveVio.Services.OIDCanService.DadosLeitura?.FirstOrDefault(x => x.EnderecoTx == _EnderecoCAN_Tx);
                return _leitura;
            }
            set
            {
                _leitura = value;
            }
        }

        /// <summary>
        /// True only while commanding and turning, for a module whose movement mode applies and
        /// which sits on the side opposite the turn. Because &amp;&amp; binds tighter than ||, the
        /// mode test reads: arc mode, or front-wheel mode with "F" in the ID, or rear-wheel mode
        /// with "T" in the ID. Left turns select IDs with "D" and right turns IDs with "E". The
        /// steering angle SP must also be non-zero.
        /// </summary>
        public bool CompensacaoNecessaria
        {
            get
            {
                if (ComandoLigado)
                {
                    OperacaoControleModel op_controle = Variaveis.OperacaoEmAndamento.Controle;

                    OperacaoControleTipoModel tipo_controle_movimento = op_controle.TiposControle.FirstOrDefault(x => x.Tipo == Enums.T_Code.Dir);

                    bool modeloMovimentacaoUsaled = op_controle.TipoMovimento == Enums.TipoMovimentoDirecional.MovimentoArco || op_controle.TipoMovimento == Enums.TipoMovimentoDirecional.RodasDianteiras && Mod_ID.Contains("F") || op_controle.TipoMovimento == Enums.TipoMovimentoDirecional.RodasTraseiras && Mod_ID.Contains("T");
                    bool direcionando = tipo_controle_movimento.UltimaDirecao != Enums.Direcao.Parado;
                    double anguloDirecionalSP = Math.Abs(Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.FirstOrDefault(x => x.Modulo_ID == Mod_ID)?.DirMotor?.Angulo_SP ?? 0);

                    bool existeMovimentacao = anguloDirecionalSP > 0;
                    if (modeloMovimentacaoUsaled && direcionando && existeMovimentacao)
                    {
                        if (tipo_controle_movimento.UltimaDirecao == Enums.Direcao.Esquerda && Mod_ID.Contains("D") || tipo_controle_movimento.UltimaDirecao == Enums.Direcao.Direita && Mod_ID.Contains("E"))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        // Fator de compensacao para as curvas
        private float FatorCompensacaoCurvasAnterior { get; set; } = 1;
        /// <summary>
        /// Returns the per-module factor from the shared compensacoes table while compensation
        /// applies, and 1 otherwise. It is re-evaluated on each read.
        /// </summary>
        private float FatorCompensacaoCurvas
        {
            get
            {
                if (CompensacaoNecessaria)
                {
                    double f = MovimentacaoMovimentoCompensadoModel.compensacoes[Mod_ID];
                    return (float)f;
                }

                return 1;
            }
        }
        /// <summary>
        /// Compares the live factor with the one stored at the last EnviarComandoControle. It
        /// becomes true when compensation switches on or off, or when its value changes, so the
        /// caller can resend the setpoint.
        /// </summary>
        public bool NovoRPMNecessario => (FatorCompensacaoCurvas != FatorCompensacaoCurvasAnterior);


        public List<MvdMotorMOVSensorimanetoGrafico> LogGrafico { get; set; } = new List<MvdMotorMOVSensorimanetoGrafico>();
        /// <summary>
        /// Maps each movement type to the motor rotation used for each control direction.
        /// </summary>
        public Dictionary<Enums.TipoMovimentoDirecional, ConfiguracaoSentidoMotor> ConfigSentidos { get; set; } = null;

        public List<AlarmeModel> Alarmes { get; set; } = new List<AlarmeModel>();
        public List<FuncoesPinout> Funcoes { get; set; } = null;
        public MvdServoFreioModel ConfigFreio { get; set; } = null;

        /// <summary>
        /// Builds a module with default pin functions. Modules with "E" in the ID get a servo brake
        /// starting at 10° in incremental mode; all others start at 170° in decremental mode. Only
        /// RotacionarNoEixo makes "E" modules and the rest spin in opposite senses; every other
        /// type uses the same mapping.
        /// </summary>
        public static MovimentacaoModel CarregarParametrosIniciais(string Mod_ID, byte _EnderecoTx, byte _EnderecoRx)
        {
            return new MovimentacaoModel
            {
                ID = Enums.T_Code.Mov.ToString(),
                _EnderecoCAN_Tx = _EnderecoTx,
                _EnderecoCAN_Rx = _EnderecoRx,
                Funcoes = new List<FuncoesPinout> { FuncoesPinout.TMP, FuncoesPinout.ENA, FuncoesPinout.DIR, FuncoesPinout.PWM, FuncoesPinout.BRK },

                ConfigFreio = new MvdServoFreioModel(Mod_ID)
                {
                    AnguloInicial = Mod_ID.Contains("E") ? 10 : 170,
                    Incremental = Mod_ID.Contains("E"),
                    Leitura = false
                },

                ConfigSentidos = new Dictionary<Enums.TipoMovimentoDirecional, ConfiguracaoSentidoMotor>
                {
                    { Enums.TipoMovimentoDirecional.RodasDianteiras, new ConfiguracaoSentidoMotor { Frente = Enums.Sentido.Horario, Tras = Enums.Sentido.Antihorario, Direita = Enums.Sentido.Parado, Esquerda = Enums.Sentido.Parado, Parado = Enums.Sentido.Parado } },
                    { Enums.TipoMovimentoDirecional.RodasTraseiras, new ConfiguracaoSentidoMotor { Frente = Enums.Sentido.Horario, Tras = Enums.Sentido.Antihorario, Direita = Enums.Sentido.Parado, Esquerda = Enums.Sentido.Parado, Parado = Enums.Sentido.Parado } },
                    { Enums.TipoMovimentoDirecional.MovimentoDiagonal, new ConfiguracaoSentidoMotor { Frente = Enums.Sentido.Horario, Tras = Enums.Sentido.Antihorario, Direita = Enums.Sentido.Parado, Esquerda = Enums.Sentido.Parado, Parado = Enums.Sentido.Parado } },
                    { Enums.TipoMovimentoDirecional.MovimentoArco, new ConfiguracaoSentidoMotor {  Frente = Enums.Sentido.Horario, Tras = Enums.Sentido.Antihorario, Direita = Enums.Sentido.Parado, Esquerda = Enums.Sentido.Parado, Parado = Enums.Sentido.Parado } },
                    { Enums.TipoMovimentoDirecional.RotacionarNoEixo, new ConfiguracaoSentidoMotor { Frente = Mod_ID.Contains("E") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario  , Tras = Mod_ID.Contains("E") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario, Direita = Enums.Sentido.Parado, Esquerda = Enums.Sentido.Parado, Parado = Enums.Sentido.Parado } },
                    { Enums.TipoMovimentoDirecional.MovimentoLateral, new ConfiguracaoSentidoMotor { Frente = Enums.Sentido.Horario, Tras = Enums.Sentido.Antihorario, Direita = Enums.Sentido.Parado, Esquerda = Enums.Sentido.Parado, Parado = Enums.Sentido.Parado} },
                    { Enums.TipoMovimentoDirecional.Diagnostico, new ConfiguracaoSentidoMotor { Frente = Enums.Sentido.Horario, Tras = Enums.Sentido.Antihorario, Direita = Enums.Sentido.Parado, Esquerda = Enums.Sentido.Parado, Parado = Enums.Sentido.Parado } }
                }
            };
        }
        /// <summary>
        /// Computes setpoint and rotation sense from the direction and the shared control model,
        /// then sends a CAN command if anything differs from the last read or send.
        /// </summary>
        public void EnviarComandoControle(Enums.Direcao DirecaoAtual)
        {
            // In simulation or training the Comandar/Inicializado gate is bypassed and no CAN
            // frame is sent, but setpoints are still computed.
            bool simulando = Variaveis.OperacaoEmAndamento.Simulando || Variaveis.OperacaoEmAndamento.Treinando;
            bool emFreio = DirecaoAtual == Enums.Direcao.EmFreio;

            if ((Comandar && Inicializado) || simulando)
            {
                OperacaoControleModel op_controle = Variaveis.OperacaoEmAndamento.Controle;

                // Any alarm forces a stop and cancels braking, so a speed command of 0 is chosen
                // instead of brake current.
                if (this.AlarmeSensores || this.AlarmeMotor)
                {
                    DirecaoAtual = Enums.Direcao.Parado;
                    emFreio = false;
                }

                RPM_SP_Controle = op_controle.RPM_Motor;
                RPM_SP = DirecaoAtual == Enums.Direcao.Parado || emFreio ? 0 : RPM_SP_Controle;

                // Non-zero setpoints are bounded to the wheel limits expressed in motor RPM, while
                // 0 bypasses the minimum so that a stop stays 0. With min 10, max 100 and relation
                // 12, the range is 120..1200: 1000 × 1.3 becomes 1200, and 50 × 1 becomes 120.
                RPM_SP = Math.Min((int)(VariaveisEquipamento.RPM_Max_Roda * VariaveisEquipamento.RelacaoRPM), Math.Max(RPM_SP == 0 ? 0 : (int)(VariaveisEquipamento.RPM_Min_Roda * VariaveisEquipamento.RelacaoRPM), Convert.ToInt32(RPM_SP * FatorCompensacaoCurvas)));

                // Stores the factor just applied, so NovoRPMNecessario stays false until
                // compensation changes.
                FatorCompensacaoCurvasAnterior = FatorCompensacaoCurvas;

                Variaveis.OperacaoEmAndamento.SimulacaoRpmControle = Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP;

                // Only Frente and Tras map through ConfigSentidos; Parado, EmFreio and any other
                // direction yield Parado.
                switch (DirecaoAtual)
                {
                    case Enums.Direcao.Frente:
                        Sentido_SP = ConfigSentidos[op_controle.TipoMovimento].Frente;
                        break;
                    case Enums.Direcao.Tras:
                        Sentido_SP = ConfigSentidos[op_controle.TipoMovimento].Tras;
                        break;
                    default:
                        Sentido_SP = Enums.Sentido.Parado;
                        break;
                }

                if (!simulando)
                {
                    bool leiturarIsNull = Leitura == null;
                    bool sentidoDiferente = !((Leitura?.Direcao ?? Enums.Sentido.Parado) == Sentido_SP);
                    // Compares against the last sent RPM, not against the motor reading.
                    bool velocidadeDiferente = !(LeituraRPM == RPM_SP);
                    bool comandoDiferente = !(LeituraLigado == ComandoLigado);
                    bool freioDiferente = !((Leitura?.Freado ?? false) == emFreio);
                    bool existeDiferenca = leiturarIsNull || sentidoDiferente || velocidadeDiferente || comandoDiferente || freioDiferente;
                    // Braking sends brake current. Otherwise a positive setpoint sends a speed
                    // command, and a zero setpoint sends a current command.
                    LanveVio.Services.OIDCanService.OidHandler.OidFuncCode codigo = emFreio ? LanveVio.Services.OIDCanService.OidHandler.OidFuncCode.ComandoCorrenteFreio : ComandoLigado ? LanveVio.Services.OIDCanService.OidHandler.OidFuncCode.ComandoVelocidade : LanveVio.Services.OIDCanService.OidHandler.OidFuncCode.ComandoCorrente;

                    if (existeDiferenca)
                    {
                        // The sense becomes the sign of the value sent; for example, 1200
                        // Antihorario is sent as -1200 and Parado as 0.
                        int sentido = Sentido_SP == Enums.Sentido.Horario ? 1 : Sentido_SP == Enums.Sentido.Antihorario ? -1 : 0;
                        float RPM_Motor_Sentido = RPM_SP * sentido;

                        LanveVio.Services.OIDCanService.ComandoControle(_EnderecoCAN_Tx, _EnderecoCAN_Rx, codigo, RPM_Motor_Sentido);
                        // Records what was sent, so an identical next call does not resend.
                        LeituraRPM = RPM_SP;
                    }
                }
            }
        }

        /// <summary>
        /// Asks the external temperature sensor module for data; nothing happens when no sensor
        /// matches.
        /// </summary>
        public void RequisitarDadosSensoresExternos()
        {
            if (SensorTemperaturaMotor != null)
            {
                Variaveis.OperacaoEmAndamento.DispSen.Dados.RequisitarDadosModulo(SensorTemperaturaMotor.ID_Num, CanMessagePosicaoDados.Dados1, CanMessagePosicaoDados.Dados1, true);
            }
        }
        public void AtualizarDadosSensoresExternos()
        {
            if (SensorTemperaturaMotor != null)
            {
                // Becomes NaN when the sensor has no Temperatura reading, and stays unchanged when
                // there is no sensor.
                Temperatura = (double)(SensorTemperaturaMotor.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Temperatura)?.atual?.valor ?? double.NaN);
            }
        }
    }

    /// <summary>
    /// The brake servo state shared by AtualizarDados and AtualizarDadosFreio; both read and write
    /// AnguloControle.
    /// </summary>
    public class MvdServoFreioModel
    {
        // ======= Configuráveis =======
        private const int TolAng = 2;      // consideramos "ok" se |lido - alvo| <= 2°
        private const int TolVelIn = 2;      // entra em "ok" de vel se erro <= 2
        private const int TolVelOut = 4;      // sai de "ok" se erro > 4
        /// <summary>
        /// Divides an RPM difference into degrees in AtualizarDadosFreio; for example, 55 RPM gives
        /// 5°.
        /// </summary>
        private const int FatorEscala = 10;
        private const int AnguloMin = 0;
        private const int AnguloMax = 180;

        // ======= Estado =======
        public int AnguloControle { get; set; } = -1; // -1 => será FIM (0 incremental / 180 decremental no 1º ciclo)
        /// <summary>
        /// Width of the working arc in degrees on the open side of AnguloInicial.
        /// </summary>
        private int AnguloControleMax { get; set; } = AnguloControleMaxDefault;
        private bool VelOkMemo { get; set; } = true;   // começa ok
        /// <summary>
        /// Brake status from the previous AtualizarDados call, used to detect a change.
        /// </summary>
        private bool UltimoControle { get; set; } = false;
        private const int AnguloControleMaxDefault = 20;

        public int DelayEnvio { get; set; } = 500;
        /// <summary>
        /// Output of AtualizarDados: whether the caller should send AnguloControle to the servo.
        /// </summary>
        public bool EnviarComando { get; private set; } = false;

        public MvdServoFreioModel(string mod_id) => Mod_ID = mod_id;

        // ======= Princípio por tipo =======
        // incremental == "regime CRESCENTE" (desce => abre)
        // decremental == "regime DECRESCENTE" (desce => fecha)
        public string Mod_ID { get; set; }
        public bool Incremental { get; set; } = false;
        public int AnguloInicial { get; set; } = 0;
        public bool Leitura { get; set; } = false;
        private int VelocidadePercentual_SP { get; set; } = 0;
        public DateTime UltimoEnvio { get; set; } = new DateTime();

        /// <summary>
        /// Found by the module ID being contained in the servo ID, and re-queried on each access.
        /// </summary>
        public SensorServoModel Servo
            => Variaveis.OperacaoEmAndamento.DispSen?.Dados?.Servos?.FirstOrDefault(x => x.ID.Contains(Mod_ID));

        private double VelocidadeAtual
            => FuncoesMatematicas.CalculaVelocidadePercentualMs(
                Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura?.Movimentacao?.VelocidadeMedia ?? 0);

        private bool StatusControleEmFreio
            => Variaveis.OperacaoEmAndamento.Controle?.TiposControle
                ?.FirstOrDefault(x => x.Tipo == Enums.T_Code.Mov)?.UltimaDirecao
                == Enums.Direcao.EmFreio;

        // ======= Helpers =======
        private int AnguloLido =>
            (int)(Servo?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0);

        /// <summary>
        /// The ok state has memory. With sp 50, it stays ok at actual 47 (err 3), drops at 45 (err
        /// 5), and only returns once err is at most 2, for example at 48.
        /// </summary>
        private bool VelocidadeOkHisterese(int sp, double atual)
        {
            double err = Math.Abs(sp - atual);
            if (VelOkMemo)
            {
                if (err > TolVelOut) VelOkMemo = false;
            }
            else
            {
                if (err <= TolVelIn) VelOkMemo = true;
            }
            return VelOkMemo;
        }

        /// <summary>
        /// For example, with a target of 170, a reading of 168 passes and 167 does not.
        /// </summary>
        private bool AtingiuSPComTol(int? lido, int alvo)
        {
            if (lido == null) return false;
            return Math.Abs(lido.Value - alvo) <= TolAng;
        }

        /// <summary>
        /// Either parks the servo at its rest end or steps it within the arc, then decides whether
        /// a send is needed.
        /// </summary>
        public void AtualizarDados(int velocidade_sp = 0, int anguloInicial = -1, int anguloSP = -1)
        {
            VelocidadePercentual_SP = velocidade_sp;

            // Dispositivo inoperante?
            if (!(Servo?.Controlar ?? false))
            {
                EnviarComando = false;
                return;
            }

            // Descobertas básicas
            bool statusEmFreio = StatusControleEmFreio;
            // Compares with the previous call's status to catch the moment braking starts or ends.
            bool mudouModoFreio = (UltimoControle != statusEmFreio);   // liberou/colou

            if (anguloInicial == -1) anguloInicial = AnguloInicial;
            // The first call starts from the rest end: 0 when incremental, 180 when decremental.
            if (AnguloControle == -1) AnguloControle = Incremental ? AnguloMin : AnguloMax;

            // Captured before the update so a changed target can be detected.
            int anguloAnterior = AnguloControle;

            // ======= CÁLCULO DO ARCO (AnguloControle) =======
            if (!statusEmFreio)
            {
                // COLAR rodas: incremental -> 0, decremental -> 180
                AnguloControle = Incremental ? AnguloMin : AnguloMax;
            }
            else
            {
                // SOLTAR rodas: arco em torno de anguloInicial
                int lo, hi;
                // The arc lies on one side of the start angle, clamped to 0..180. An incremental
                // start of 10 gives 0..30; a decremental start of 170 gives 150..180.
                if (Incremental)
                {
                    lo = AnguloMin;
                    hi = Clamp(anguloInicial + AnguloControleMax, AnguloMin, AnguloMax);
                }
                else
                {
                    lo = Clamp(anguloInicial - AnguloControleMax, AnguloMin, AnguloMax);
                    hi = AnguloMax;
                }

                // A manual angle is clamped into the arc; in the incremental example a request of
                // 40 becomes 30.
                if (anguloSP != -1)
                {
                    // Comando manual respeitando o arco definido
                    AnguloControle = Clamp(anguloSP, lo, hi);
                }
                else
                {
                    // Passo fixo de AnguloControleMax, limitado a [lo..hi]
                    int difVel = VelocidadePercentual_SP - (int)VelocidadeAtual;
                    int mov = (int)(difVel / FatorEscala);
                    mov = -Math.Abs(AnguloControleMax);
                    mov = Math.Abs(mov);
                   
                    // The step ends up as AnguloControleMax (20°) each call. Incremental moves
                    // 0→20→30 and then holds; decremental moves 180→160→150.
                    if (Incremental)
                        AnguloControle = Clamp(AnguloControle + mov, lo, hi);   // desce => abre
                    else
                        AnguloControle = Clamp(AnguloControle - mov, lo, hi);   // desce => fecha
                }
            }

            // ======= CONDIÇÕES DE ENVIO =======
            bool mudouAngulo = Math.Abs(AnguloControle - anguloAnterior) > 0;
            // A missing servo reading counts as 0°.
            bool atingiuAngulo = AtingiuSPComTol(AnguloLido, AnguloControle);
            bool velOk = VelocidadeOkHisterese(VelocidadePercentual_SP, VelocidadeAtual);

            // Sends on a brake mode edge, on a new target, or while the servo is still more than
            // 2° away from the target.
            EnviarComando = mudouModoFreio || mudouAngulo || !atingiuAngulo;

            UltimoControle = statusEmFreio;
        }

        /// <summary>
        /// Checks lo before hi, so it assumes lo ≤ hi.
        /// </summary>
        private static int Clamp(int v, int lo, int hi) => v < lo ? lo : (v > hi ? hi : v);

        /// <summary>
        /// The rest end used whenever status is false: 0 when incremental, 180 when decremental.
        /// </summary>
        private int AnguloControleMin => Incremental ? AnguloMin : AnguloMax;
        private int MargemRPM { get; set; } = 2;
        private bool _controle { get; set; } = false;
        private int RPM_SP { get; set; }

        // Retorna o novo status // ângulo SP
        public (bool Status, int AnguloSP) AtualizarDadosFreio(bool status, int rpm_sp = 0, int anguloInicial = -1, int anguloSP = -1)
        {
            var houveMudanca = _controle != status;
            _controle = status;
            RPM_SP = rpm_sp;

            if (!_controle)
            {
                AnguloControle = AnguloControleMin;
                return (houveMudanca, AnguloControle);
            }

            if (anguloInicial == -1) anguloInicial = AnguloInicial;
            if (AnguloControle == -1) AnguloControle = AnguloControleMin;
            // The first active call jumps from the rest end to the start angle.
            if (AnguloControle == AnguloControleMin) AnguloControle = anguloInicial;

            var angulo = anguloSP;
            if (anguloSP == -1)
            {
                // Calcula o rpm da leitura para comparar com o rpm atual
                var rpmLeitura = FuncoesMatematicas.CalculaRPMVelocidade(Variaveis.OperacaoEmAndamento.DispMvd.Dados.VelocidadeMedia);
                rpmLeitura = Math.Max(rpmLeitura, 0); // evitar valores negativos se houver reversa ou GPS 
                RPM_SP = Math.Max(RPM_SP, 0); // evitar valores negativos se houver reversa ou GPS 

                // A speed within 2 RPM of the setpoint returns false and leaves the angle
                // unchanged.
                if (Math.Abs(rpmLeitura - RPM_SP) <= MargemRPM)
                {
                    return (false, AnguloControle);
                }

                // Both branches end up raising AnguloControle by |diff| / 10, because the
                // decremental branch subtracts a negative value. For example, 300 - 245 = 55 gives
                // +5°, while a diff of 9 gives 0° yet still returns true. A given anguloSP is
                // applied the same way, as a step rather than an absolute target.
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

            // Uses the AnguloInicial property, not the anguloInicial argument. For example, 10 +
            // 20 gives 30, and 170 - 20 gives 150.
            var limite = AnguloInicial + (Incremental ? AnguloControleMax : -AnguloControleMax);

            if (Incremental)
            {
                AnguloControle = (int)FuncoesMatematicas.Clamp(AnguloControle + angulo, AnguloMin, limite);
            }
            else
            {
                AnguloControle = (int)FuncoesMatematicas.Clamp(AnguloControle - angulo, limite, AnguloMax);
            }

            return (true, AnguloControle);
        }
    }

    /// <summary>
    /// One timestamped snapshot of a motor's setpoint, speeds and electrical readings, as stored in
    /// LogGrafico.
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
