/*
 * Models one steering motor driven over CAN. It builds commands from the shared operation state
 * (`Variaveis.OperacaoEmAndamento`) and reads its state from the frames that `MKS057DCanService`
 * collects. Every angle read goes through `AnguloLeitura`, which uses the driver's pulse angle
 * unless an external magnetic sensor is enabled and ready. `CarregarParametrosIniciais` must run
 * first, because it fills `ConfigSentidos`, which `EnviarComandoControle` indexes by movement
 * type. `AtualizarDadosSensoresExternos` refreshes the sensor angle and the slack compensation
 * that the next `EnviarComandoControle` call adds to its setpoint. `ReferenciaMotor` homes the
 * axis on input IN1 and re-zeroes the driver at the centre of that switch.
 */
using LanveVio.Comum;
using LanveVio.Drivers;
using LanveVio.Services;
using Newtonsoft.Json.Linq;
using OpenTK;
using OpenTK.Graphics.ES10;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static LanveVio.Enums;

namespace LanveVio.Models.Modules
{
    public class DirecionalModel
    {
        public string ID { get; set; } = T_Code.Dir.ToString();
        /// <summary>
        /// Matched against `EnderecoTx` of driver frames to find this motor's reading, and passed
        /// with the Rx address to every driver command.
        /// </summary>
        public byte _EnderecoCAN_Tx { get; set; }

        /// <summary>
        /// Matched against `EnderecoRx` when waiting for a fresh frame after a command.
        /// </summary>
        public byte _EnderecoCAN_Rx { get; set; }
        /// <summary>
        /// Looks up the module whose `DirMotor` shares this Tx address, and is "" when none is
        /// found. An empty ID makes the sensor lookups' `ID.Contains("")` true for every sensor, so
        /// the first `sMAG` sensor is taken.
        /// </summary>
        public string Mod_ID => Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.FirstOrDefault(x => x.DirMotor._EnderecoCAN_Tx == _EnderecoCAN_Tx)?.Modulo_ID ?? "";
        public Sentido Sentido_SP { get; set; } = Sentido.Parado;

        /// <summary>
        /// Absolute target angle last computed by `EnviarComandoControle`, signed by direction and
        /// including `AnguloFolgaCompensar`.
        /// </summary>
        public double Angulo_SP { get; set; } = 0;
        /// <summary>
        /// Width of the IN1 switch zone measured by the last homing run, as |entry − exit|.
        /// </summary>
        public double FolgaMecanica { get; set; } = 0;
        public int Velocidade
        {
            get
            {
                // Scales `Velocidade_Max` by the control parameter taken as a percentage. When no
                // parameters are loaded, the `?? 0` gives a speed of 0.
                return Convert.ToInt32((Variaveis.OperacaoEmAndamento.Parametros?.Controle?.DirVelocidadeMovimento ?? 0) / 100 * Velocidade_Max);

            }
        }

        public double Velocidade_Max { get; set; } = 600;
        /// <summary>
        /// Direction is derived only from the sign of the current angle, with 0 meaning stopped.
        /// </summary>
        public Sentido Sentido => AnguloLeitura > 0 ? Sentido.Horario : AnguloLeitura < 0 ? Sentido.Antihorario : Sentido.Parado;
        /// <summary>
        /// Maps input IN1 to a physical turning side. The mapping is mirrored for modules "EF" and
        /// "DT", so the same input state means opposite directions on those two.
        /// </summary>
        public Sentido SentidoReal => Mod_ID == "EF" || Mod_ID == "DT" ? IN1_Atuado ? Sentido.Antihorario : Sentido.Horario :
                                                                                                                                                         IN1_Atuado ? Sentido.Horario : Sentido.Antihorario;
        public double AnguloDriver
        {
            get
            {
                return Leitura?.AnguloPulsos ?? 0;
            }
        }

        public bool UsarAnguloSensor { get; set; }
        /// <summary>
        /// NaN means "no valid sensor value"; `AnguloLeitura` then falls back to the driver angle.
        /// </summary>
        public double AnguloReal { get; set; } = double.NaN;

        /// <summary>
        /// Sensor angle is used only if all of these hold: `UsarAnguloSensor` is set, `AnguloReal`
        /// is not NaN, and the matching `sMAG` sensor is both `Inicializado` and `Aferir`. Any
        /// other case returns the driver's pulse angle.
        /// </summary>
        public double AnguloLeitura
        {
            get
            {
                if(!UsarAnguloSensor)
                    return AnguloDriver;
                if(double.IsNaN(AnguloReal))
                    return AnguloDriver;
                SensorModel MAG = Variaveis.OperacaoEmAndamento.DispSen?.Dados?.Sensores?.FirstOrDefault(x => x.Componente == S_Code.sMAG && x.ID.Contains(Mod_ID));
                if(MAG?.Inicializado == true && (MAG?.Aferir ?? false))
                    return AnguloReal;
                return AnguloDriver;
            }
        }

        /// <summary>
        /// Difference between driver and sensor angle captured at the setpoint. It is added to the
        /// next `Angulo_SP`, so the motor ends where the sensor says it should.
        /// </summary>
        public double AnguloFolgaCompensar { get; set; }
        /// <summary>
        /// Added to the raw sensor angle before it is wrapped to ±180.
        /// </summary>
        public double OffsetAnguloReal { get; set; }
        public double RPM { get { return Leitura?.RPM?.valor ?? 0; } }

        /// <summary>
        /// Inputs are active-low, so a false input reads as actuated. With no reading at all, `??
        /// false` makes both `IN1_Atuado` and `IN2_Atuado` report true.
        /// </summary>
        public bool IN1_Atuado { get { return !(Leitura?.Entradas?[0] ?? false); } }

        public bool IN2_Atuado { get { return !(Leitura?.Entradas?[1] ?? false); } }
        public bool Referenciando { get; set; } = false;
        public bool Referenciado { get; set; } = false;

        public DateTime UltimoReferenciamento { get; set; } = new DateTime();

        /// <summary>
        /// Re-queried from the operation's sensor list on every access rather than cached.
        /// </summary>
        public SensorModel SensorAnguloReal
        {
            get
            {
                SensorModel MAG = Variaveis.OperacaoEmAndamento.DispSen?.Dados?.Sensores?.FirstOrDefault(x => x.Componente == S_Code.sMAG && x.ID.Contains(Mod_ID));
                return MAG;
            }
        }
        public bool Inicializado
        {
            get
            {
                return (Leitura?.Iniciado ?? false);
            }
        }
        /// <summary>
        /// The getter looks up the latest frame for this Tx address on each read and stores it in
        /// `_leitura`. A value assigned through the setter is replaced on the next get.
        /// </summary>
        public MKS057DModel Leitura
        {
            get
            {
                return _leitura = MKS057DCanService.DadosLeitura?.FirstOrDefault(x => x.EnderecoTx == _EnderecoCAN_Tx);
            }

            set
            {
                _leitura = value;
            }
        }
        /// <summary>
        /// Whether this motor should follow the direction command. When false,
        /// `EnviarComandoControle` drives it back to 0.
        /// </summary>
        public bool Comandar { get; set; } = false;
        private MKS057DModel _leitura = null;
        public Direcao UltimaDirecao { get; set; } = Direcao.Parado;

        public DateTime UltimoComandoEnviado { get; set; } = DateTime.MinValue;

        /// <summary>
        /// True when the angle is away from zero while the last direction is `Parado`, meaning a
        /// return-to-zero is still underway.
        /// </summary>
        public bool RetornandoAzero => !FuncoesMatematicas.ValorEstaEntre(AnguloLeitura, 0, 1) && UltimaDirecao == Direcao.Parado;
        public bool EmMovimento => RPM != 0;

        public Dictionary<TipoMovimentoDirecional, ConfiguracaoSentidoMotor> ConfigSentidos { get; set; }
        public List<FuncoesPinout> Funcoes { get; set; }

        /// <summary>
        /// The `Mod_ID` parameter shadows the property here. For example, "ET" contains "E", so
        /// `Direita` is `Horario` for front, rear and arc moves. It is neither "EF" nor "DT", so
        /// `Direita` is `Antihorario` for diagonal and lateral moves. `RotacionarNoEixo` turns
        /// every module clockwise in both directions.
        /// </summary>
        public static DirecionalModel CarregarParametrosIniciais(string Mod_ID, byte _EnderecoTx, byte _EnderecoRx)
        {
            return new()
            {
                ID = T_Code.Dir.ToString(),
                _EnderecoCAN_Tx = _EnderecoTx,
                _EnderecoCAN_Rx = _EnderecoRx,
                Funcoes = new()
                {
                    FuncoesPinout.PUL,
                    FuncoesPinout.DIR,
                    FuncoesPinout.ENA,
                    FuncoesPinout.EncoderAbsoluto
                },
                //Dianteiro Esquerda = True, Dianteiro Direita
                //Traseiro Esquerda = True, Traseiro Direita
                ConfigSentidos = new()
                {
                    {TipoMovimentoDirecional.RodasDianteiras, new ConfiguracaoSentidoMotor()
                    {
                        Direita = Mod_ID.Contains("E") ? Sentido.Horario : Sentido.Antihorario,
                        Esquerda = Mod_ID.Contains("E") ? Sentido.Antihorario : Sentido.Horario,
                        Frente = Sentido.Parado,
                        Tras = Sentido.Parado,
                    }
                    },
                    {TipoMovimentoDirecional.RodasTraseiras, new ConfiguracaoSentidoMotor()
                    {
                        Direita = Mod_ID.Contains("E") ? Sentido.Horario : Sentido.Antihorario,
                        Esquerda = Mod_ID.Contains("E") ? Sentido.Antihorario : Sentido.Horario,
                        Frente = Sentido.Parado,
                        Tras = Sentido.Parado,
                    }
                    },
                    {TipoMovimentoDirecional.MovimentoDiagonal, new ConfiguracaoSentidoMotor()
                    {
                        Direita = Mod_ID == "EF" || Mod_ID == "DT" ? Sentido.Horario : Sentido.Antihorario,
                        Esquerda = Mod_ID == "EF" || Mod_ID == "DT" ? Sentido.Antihorario : Sentido.Horario,
                        Frente = Sentido.Parado,
                        Tras = Sentido.Parado,
                    }
                    },
                    {TipoMovimentoDirecional.MovimentoArco, new ConfiguracaoSentidoMotor()
                    {
                        Direita = Mod_ID.Contains("E") ? Sentido.Horario : Sentido.Antihorario,
                        Esquerda = Mod_ID.Contains("E") ? Sentido.Antihorario : Sentido.Horario,
                        Frente = Sentido.Parado,
                        Tras = Sentido.Parado,
                    }
                    },
                    {TipoMovimentoDirecional.RotacionarNoEixo, new ConfiguracaoSentidoMotor()
                    {
                        Direita = Sentido.Horario,
                        Esquerda = Sentido.Horario,
                        Frente = Sentido.Parado,
                        Tras = Sentido.Parado,
                    }
                    },
                    {TipoMovimentoDirecional.MovimentoLateral, new ConfiguracaoSentidoMotor()
                    {
                        Direita = Mod_ID == "EF" || Mod_ID == "DT" ? Sentido.Horario : Sentido.Antihorario,
                        Esquerda = Mod_ID == "EF" || Mod_ID == "DT" ? Sentido.Antihorario : Sentido.Horario,
                        Frente = Sentido.Parado,
                        Tras = Sentido.Parado,
                    }
                    },
                    {TipoMovimentoDirecional.Diagnostico, new ConfiguracaoSentidoMotor()
                    {
                        Direita = Sentido.Horario,
                        Esquerda = Sentido.Antihorario,
                        Frente = Sentido.Parado,
                        Tras = Sentido.Parado,
                    }
                    },
                }
            };
        }
        /// <summary>
        /// A command goes out only if the driver is initialized and either commanded or not yet at
        /// its setpoint, or whenever simulating. An uncommanded motor therefore keeps being sent to
        /// 0 until it arrives. Both dictionary lookups throw if the current `TipoMovimento` has no
        /// entry.
        /// </summary>
        public void EnviarComandoControle(Direcao Direcao)
        {
            bool Simulando = Variaveis.OperacaoEmAndamento.Simulando;
            if ((Inicializado && (Comandar || !AtingiuAnguloSP)) || Simulando)
            {
                OperacaoControleModel Controle = Variaveis.OperacaoEmAndamento.Controle;

                // A value of -1 means the movement type has no fixed angle, and the operator angle
                // `Controle.Angulo` is used instead.
                int AnguloMovimentoOperacao = VariaveisEquipamento.AnguloMovimento[Controle.TipoMovimento];
                if (!Comandar)
                {
                    Sentido_SP = Sentido.Parado;
                }
                else if (Direcao == Direcao.Direita)
                {
                    Sentido_SP = ConfigSentidos[Controle.TipoMovimento].Direita;
                }
                else if (Direcao == Direcao.Esquerda)
                {
                    Sentido_SP = ConfigSentidos[Controle.TipoMovimento].Esquerda;
                }
                else if (Direcao == Direcao.Frente)
                {
                    Sentido_SP = Sentido.Parado;
                }
                else if (Direcao == Direcao.Tras)
                {
                    Sentido_SP = Sentido.Parado;
                }
                else
                {
                    Sentido_SP = Sentido.Parado;
                }

                UltimaDirecao = Direcao; // Salva a ultima direcao para mostrar no simulador o angulo que deve parar

                // Sign applied to the magnitude below: counter-clockwise gives -1, clockwise gives
                // 1, and stopped gives 0, which forces the setpoint to 0.
                int Multiplicador = Sentido_SP == Sentido.Parado ? 0 : Sentido_SP == Sentido.Antihorario ? -1 : 1;
                if (Sentido_SP == Sentido.Parado)
                {
                    Angulo_SP = 0;
                    UltimaDirecao = Direcao.Parado;
                }
                else if (AnguloMovimentoOperacao != -1)
                {
                    Angulo_SP = AnguloMovimentoOperacao;
                }
                else
                {
                    Angulo_SP = Controle.Angulo;
                }
                
                if(Comandar)
                {
                    Variaveis.OperacaoEmAndamento.SimulacaoAnguloControle = Variaveis.OperacaoEmAndamento.Controle.Angulo;
                }

                // Worked example: `Direita` maps to `Antihorario`, the fixed angle is 45 and the
                // compensation is 0.3. Then Angulo_SP = -|45| + 0.3 = -44.7. Note that the
                // compensation is added even when the motor is stopped.
                Angulo_SP = Math.Abs(Angulo_SP) * Multiplicador;
                Angulo_SP += AnguloFolgaCompensar;

                // In simulation the setpoint is computed but nothing is sent over CAN and
                // `UltimoComandoEnviado` is not updated.
                if (Simulando)
                    return;



                MKS057DCanService.Movimento(_EnderecoCAN_Tx, _EnderecoCAN_Rx, Angulo_SP, Velocidade, Sentido_SP, ModosControle.AnguloAbsoluto);
                UltimoComandoEnviado = DateTime.Now;
            }
        }

        /// <summary>
        /// Homes on IN1. After zeroing, it turns 180° away from the side given by `SentidoReal`,
        /// records the angle where IN1 changes (entry) and reverses. It then records where IN1
        /// returns to its initial state (exit) and moves to the midpoint. On arrival it zeroes the
        /// driver there. It ends after success, after 2 minutes, or if the driver is no longer
        /// initialized. `Referenciado` stays false unless the run succeeds.
        /// </summary>
        public async Task ReferenciaMotor()
        {
            Referenciando = true;

            // The 1 s wait and the reset of `Referenciado` happen before the first zero.
            await Task.Delay(1000);
            Referenciado = false;
            await SetZero();

            bool Sucesso = false;
            bool EstadoInicial = IN1_Atuado;
            // 9999 marks an angle not yet captured.
            double AnguloEntrada = 9999;
            double AnguloSaida = 9999;
            int verificacoesAngulo = 0;
            double anguloAnterior = 0;
            DateTime TimeoutGeral = DateTime.Now.AddMinutes(2);
            Sentido _sentido = SentidoReal == Sentido.Horario ? Sentido.Antihorario : Sentido.Horario;
            double _anguloSP = 180 * (_sentido == Sentido.Antihorario ? -1 : 1);
            double _anguloSpAnterior = 0;

            while (!Sucesso && TimeoutGeral > DateTime.Now && Inicializado)
            {
                int VelocidadeGiro = DefineVelocidadeReferenciamento();
                // Re-sends only when the target changed, or when more than 5 passes saw an
                // unchanged angle, which re-issues the move if the motor stalled.
                if(_anguloSP != _anguloSpAnterior || (verificacoesAngulo > 5 && AnguloLeitura == anguloAnterior))
                {
                    MKS057DCanService.Movimento(_EnderecoCAN_Tx, _EnderecoCAN_Rx, _anguloSP, VelocidadeGiro, _sentido, ModosControle.AnguloAbsoluto);
                    _anguloSpAnterior = _anguloSP;
                    verificacoesAngulo = 0;
                }

                // First edge: IN1 left its starting state, so the entry angle is captured and both
                // the direction and the ±180 target flip.
                if (IN1_Atuado != EstadoInicial && AnguloEntrada == 9999)
                {
                    AnguloEntrada = Leitura.AnguloEstimado();
                    Console.WriteLine($"[DIR {Mod_ID}] - Angulo de Entrada Definido: {AnguloEntrada} (Leitura: {AnguloLeitura})");
                    _sentido = _sentido == Sentido.Horario ? Sentido.Antihorario : Sentido.Horario;
                    _anguloSP *= -1;
                    Console.WriteLine($"[DIR {Mod_ID}] - Invertendo Sentido de Giro para {_sentido.ToString()}");
                }

                // Second edge: IN1 is back to its starting state after the entry, so the exit is
                // captured and the target becomes the centre between the two edges.
                if (IN1_Atuado == EstadoInicial && AnguloEntrada != 9999 && AnguloSaida == 9999)
                {
                    AnguloSaida = Leitura.AnguloEstimado();
                    Console.WriteLine($"[DIR {Mod_ID}] - Angulo de Saída Definido: {AnguloSaida} (Leitura: {AnguloLeitura})");
                    _sentido = _sentido == Sentido.Horario ? Sentido.Antihorario : Sentido.Horario;
                    Console.WriteLine($"[DIR {Mod_ID}] - Invertendo Sentido de Giro para {_sentido.ToString()}");
                    _anguloSP = CalcularCentroCompensado(AnguloEntrada, AnguloSaida, _sentido);
                }

                verificacoesAngulo++;
                anguloAnterior = AnguloLeitura;
                // Success also requires the estimated angle to satisfy `ValorEstaEntre` with
                // tolerance argument 0.5 around the centre target.
                Sucesso = AnguloEntrada != 9999 && AnguloSaida != 9999 && FuncoesMatematicas.ValorEstaEntre(Leitura.AnguloEstimado(), _anguloSP, 0.5);
                if (Sucesso)
                {
                    await SetZero();
                    Console.WriteLine($"[DIR {Mod_ID}] - Referenciamento Concluído!");
                    Referenciado = true;
                }

                DateTime Inicio = DateTime.Now;
                // Each pass waits until this motor's Rx address delivers a frame newer than the
                // pass start, so each check sees a fresh reading.
                await FuncoesGlobais.AguardarCondicaoAsync(
                    () =>
                    {
                        return MKS057DCanService.DadosLeitura.Any(x => x.EnderecoRx == _EnderecoCAN_Rx && x.UltimoComandoRecebido > Inicio);
                    }
                );
            }
            Referenciando = false;
            UltimoReferenciamento = DateTime.Now;
        }

        /// <summary>
        /// Homing always runs at a fixed speed of 10.
        /// </summary>
        private int DefineVelocidadeReferenciamento()
        {
            int Velocidade = 10;
            return Velocidade;
        }

        /// <summary>
        /// Example: entry 20 and exit -10 give a centre of 5 and a slack of 30, which is stored in
        /// `FolgaMecanica`. `Compensacao` is 0, so the returned target equals the centre.
        /// </summary>
        private double CalcularCentroCompensado(double entrada, double saida, Sentido sentido)
        {
            double Centro = (entrada + saida) / 2;
            double Folga = Math.Abs(entrada - saida);
            double VerificacaoSentido = sentido == Sentido.Horario ? -1 : 1;
            double Compensacao = 0;
            double CentroCompensado = Centro + Compensacao;
            Console.WriteLine($"[DIR {Mod_ID}] - Folga: {Folga}, Entrada: {entrada}, Saida: {saida}, Centro: {Centro}, Compensacao: {Compensacao}, Centro Compensado: {CentroCompensado}");
            FolgaMecanica = Folga;
            return CentroCompensado;
        }

        /// <summary>
        /// Sends set-zero and then tries up to 5 times. Each try waits for a fresh frame and stops
        /// once the angle passes `ValorEstaEntre(-1, 1)`; otherwise it re-sends set-zero. The final
        /// absolute move to 0 at speed 10 is sent whether or not zero was confirmed.
        /// </summary>
        public async Task SetZero()
        {
            MKS057DCanService.SetZero(_EnderecoCAN_Tx, _EnderecoCAN_Rx);
            for (int i = 0; i < 5; i++)
            {
                DateTime Inicio = DateTime.Now;
                await FuncoesGlobais.AguardarCondicaoAsync(
                    () =>
                    {
                        return MKS057DCanService.DadosLeitura.Any(x => x.EnderecoRx == _EnderecoCAN_Rx && x.UltimoComandoRecebido > Inicio);
                    }
                );
                if (FuncoesMatematicas.ValorEstaEntre(AnguloLeitura, -1, 1))
                {
                    Console.WriteLine($"[DIR {Mod_ID}] - Set Zero");
                    break;
                }
                MKS057DCanService.SetZero(_EnderecoCAN_Tx, _EnderecoCAN_Rx);
            }
            MKS057DCanService.Movimento(_EnderecoCAN_Tx, _EnderecoCAN_Rx, 0, 10, Sentido.Parado, ModosControle.AnguloAbsoluto);
            Console.WriteLine($"[DIR {Mod_ID}] - Comando Angulo Zero: {AnguloLeitura}");
        }

        /// <summary>
        /// The target is `Angulo_SP` only while commanded with a non-stopped direction; otherwise
        /// it is 0. Tolerance argument 1 is passed to `ValorEstaEntre`.
        /// </summary>
        public bool AtingiuAnguloSP
        {
            get
            {
                double angulo = Comandar && Sentido_SP != Sentido.Parado ? Angulo_SP : 0;
                return FuncoesMatematicas.ValorEstaEntre(AnguloLeitura, angulo, 1);
            }
        }

        /// <summary>
        /// Uncommanded motors always count as done. For rotation and lateral moves, the fixed angle
        /// for the movement type counts as reached if the rounded reading equals it or has passed
        /// it in the angle's sign. For example, with a target of -90, a reading of -92 is done.
        /// Other types compare `Angulo_SP` and the reading after `Convert.ToInt32`, which rounds to
        /// nearest with ties to even: 44.6 and 45.4 both become 45.
        /// </summary>
        public bool PosicaoTipoMovimentoConcluido(Direcao DirecaoAtual)
        {
            TipoMovimentoDirecional Movimento = Variaveis.OperacaoEmAndamento.Controle.TipoMovimento;
            switch (Movimento)
            {
                case TipoMovimentoDirecional.RotacionarNoEixo:
                case TipoMovimentoDirecional.MovimentoLateral:
                    int AnguloTipoMovimento = DirecaoAtual == Direcao.Parado ? 0 : VariaveisEquipamento.AnguloMovimento[Movimento];
                    bool ConcluiuAngulo = AnguloTipoMovimento == Convert.ToInt32(AnguloLeitura);
                    if (!ConcluiuAngulo && AnguloTipoMovimento != 0)
                    {
                        if (AnguloTipoMovimento > 0)
                        {
                            ConcluiuAngulo = AnguloLeitura >= AnguloTipoMovimento;
                        }
                        else
                        {
                            ConcluiuAngulo = AnguloLeitura <= AnguloTipoMovimento;
                        }
                    }
                    return !Comandar || ConcluiuAngulo;
            }
            return !Comandar || Convert.ToInt32(Angulo_SP) == Convert.ToInt32(AnguloLeitura);
        }

        /// <summary>
        /// Asks the sensor module for its first data field, and only when a matching `sMAG` sensor
        /// exists.
        /// </summary>
        public void RequisitarDadosSensoresExternos()
        {
            if (SensorAnguloReal != null)
            {
                Variaveis.OperacaoEmAndamento.DispSen.Dados.RequisitarDadosModulo(SensorAnguloReal.ID_Num, CanMessagePosicaoDados.Dados1, CanMessagePosicaoDados.Dados1, true);
            }
        }

        /// <summary>
        /// Converts the sensor's angle reading into `AnguloReal` and recomputes
        /// `AnguloFolgaCompensar`. A missing reading sets `AnguloReal` to NaN and clears the
        /// compensation.
        /// </summary>
        public void AtualizarDadosSensoresExternos()
        {
            if (SensorAnguloReal != null)
            {
                double _anguloReal = SensorAnguloReal.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.LeituraAngulo)?.atual?.valor
                 ?? double.NaN;

                if (!double.IsNaN(_anguloReal))
                {
                    // C# `%` keeps the dividend's sign, so both bounds are checked. Example: a raw
                    // value of 350 with offset 0 becomes -10 and is stored negated as 10. A value
                    // of -200 becomes 160 and is stored as -160.
                    double _anguloRealNormalizado = (_anguloReal + OffsetAnguloReal) % 360;
                    if (_anguloRealNormalizado > 180)
                    {
                        _anguloRealNormalizado -= 360;
                    }
                    else if (_anguloRealNormalizado < -180)
                    {
                        _anguloRealNormalizado += 360;
                    }
                    AnguloReal = Math.Round(-_anguloRealNormalizado, 2);
                    // Computed after `AnguloReal` is updated. When the sensor is not in use,
                    // `AnguloLeitura` is the driver angle and this difference is 0.
                    double FolgaEncoder = AnguloDriver - AnguloLeitura; // Diferença dos encoders externo e o embutido no motor
                    // The compensation is kept only while the setpoint is reached, so it is
                    // measured at rest rather than during motion.
                    AnguloFolgaCompensar = AtingiuAnguloSP ? FolgaEncoder : 0;
                }
                else
                {
                    AnguloReal = _anguloReal;
                    AnguloFolgaCompensar = 0;
                }
            }
        }
    }
}
