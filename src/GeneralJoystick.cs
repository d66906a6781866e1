/*
 * Translates DirectInput gamepad or joystick input into Keys values and turns those into drive,
 * steering and nozzle commands for the operation held in Variaveis.OperacaoEmAndamento. The timer
 * tick polls the acquired device, sorts each buffered event into a press or release of a
 * BotoesJoystick value, and looks the button up in DeParaComandos to get the key it passes to
 * EnviaComandoMotor. EnviaComandoMotor gates the command, works out the target device group and
 * direction, and dispatches to the movement or steering modules or to EnviarComandoAtuador. Every
 * field is static and shared: BotoesJoyPressionados tracks held buttons between ticks, Comandos
 * keeps the history that a stop (Escape) uses to find its target, and UltimaDirecao suppresses
 * repeated directions.
 */
using LanveVio.Comum;
using LanveVio.Forms.IHM;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Services;
using SharpDX.DirectInput;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LanveVio
{
    class GeneralJoystick
    {
        /// <summary>
        /// The single acquired DirectInput device; null when none was found, in which case the tick
        /// returns at once.
        /// </summary>
        public static Joystick JoystickConectado=null;
        /// <summary>
        /// Half-width of the neutral band around the axis centre: with the centre at 32767,
        /// readings from 32667 to 32867 count as centred.
        /// </summary>
        public static int MargemAnalogico = 100; // deadzone
        /// <summary>
        /// Top of the axis range; ComparaPosicaoAnalogico halves it, 65534 / 2 = 32767, to get the
        /// centre.
        /// </summary>
        public static int MaximoAnalogico = 65534;
        /// <summary>
        /// History of the commands EnviaComandoMotor accepted, in order; a stop takes its device
        /// and ID from the last entry, filtered by device when one is given.
        /// </summary>
        public static List<ComandosDispositivo> Comandos = new List<ComandosDispositivo>();
        /// <summary>
        /// Maps each keyboard key to a joystick button and a device group. Button lookups use
        /// FirstOrDefault, so where two entries share a button the earlier wins: L2 resolves to D1
        /// (nozzle B01) and R2 to D3 (nozzle B03). PararAoSoltar decides whether releasing the
        /// button sends a stop.
        /// </summary>
        public static List<DeParaComandos> DeParaComandos = new List<DeParaComandos>()
        {
            //Lentos
            new DeParaComandos()
            {
                // Left is reachable from both the hat and the left stick, as is Right below; both
                // feed the steering group.
                key = Keys.Left,
                Dispositivo = T_Code.Dir,
                botaoJoy = BotoesJoystick.SEsquerda,
                PararAoSoltar = true
            },
            new DeParaComandos()
            {
                key = Keys.Left,
                Dispositivo = T_Code.Dir,
                botaoJoy = BotoesJoystick.AEEsquerda,
                PararAoSoltar = true
            },
            new DeParaComandos()
            {
                key = Keys.Right,
                Dispositivo = T_Code.Dir,
                botaoJoy = BotoesJoystick.SDireita,
                PararAoSoltar = true
            },
            new DeParaComandos()
            {
                key = Keys.Right,
                Dispositivo = T_Code.Dir,
                botaoJoy = BotoesJoystick.AEDireita,
                PararAoSoltar = true
            },
            new DeParaComandos()
            {
                key = Keys.R,
                Dispositivo = T_Code.Dir,
                botaoJoy = BotoesJoystick.R3,
                PararAoSoltar = false
            },

            //Rapidos
            new DeParaComandos()
            {
                key = Keys.Up,
                Dispositivo = T_Code.Mov,
                botaoJoy = BotoesJoystick.A,
                PararAoSoltar = true
            },
            new DeParaComandos()
            {
                key = Keys.Down,
                Dispositivo = T_Code.Mov,
                botaoJoy = BotoesJoystick.X,
                PararAoSoltar = true
            },
            new DeParaComandos()
            {
                key = Keys.Space,
                Dispositivo = T_Code.Mov,
                botaoJoy = BotoesJoystick.B,
                PararAoSoltar = true
            },
            new DeParaComandos()
            {
                key = Keys.Subtract,
                Dispositivo = T_Code.Mov,
                botaoJoy = BotoesJoystick.L1,
                PararAoSoltar = false
            },
            new DeParaComandos()
            {
                key = Keys.Add,
                Dispositivo = T_Code.Mov,
                botaoJoy = BotoesJoystick.R1,
                PararAoSoltar = false
            },

            //Bicos
            new DeParaComandos()
            {
                key = Keys.D1,
                Dispositivo = T_Code.Atu,
                botaoJoy = BotoesJoystick.L2,
                PararAoSoltar = true,
                IDcontrolar = "B01"
            },
            new DeParaComandos()
            {
                key = Keys.D2,
                Dispositivo = T_Code.Atu,
                botaoJoy = BotoesJoystick.L2,
                PararAoSoltar = true,
                IDcontrolar = "B02"
            },
            new DeParaComandos()
            {
                key = Keys.D3,
                Dispositivo = T_Code.Atu,
                botaoJoy = BotoesJoystick.R2,
                PararAoSoltar = true,
                IDcontrolar = "B03"
            },
            new DeParaComandos()
            {
                key = Keys.D4,
                Dispositivo = T_Code.Atu,
                botaoJoy = BotoesJoystick.R2,
                PararAoSoltar = true,
                IDcontrolar = "B04"
            }
        };
        /// <summary>
        /// Buttons currently held, carried between ticks so that a centred axis or hat can tell
        /// which direction it is releasing.
        /// </summary>
        public static List<BotoesJoystick> BotoesJoyPressionados = new List<BotoesJoystick>();
        /// <summary>
        /// Movement types for which steering keys go to the combined directional routine instead of
        /// driving each module's steering motor.
        /// </summary>
        public static List<TipoMovimentoDirecional> MovimentosCombinados = new List<TipoMovimentoDirecional>()
        {
            TipoMovimentoDirecional.MovimentoLateral,
            TipoMovimentoDirecional.RotacionarNoEixo
        };
        /// <summary>
        /// Connected devices with an active connection, rebuilt by AtualizaDispositivo for the
        /// status label.
        /// </summary>
        public static List<IDispositivosService> DispCon;
        /// <summary>
        /// Polling timer created by IniciarRotinas and started only once a device is acquired.
        /// </summary>
        public static AsyncTaskTimerModel tmrJoystick;



        /// <summary>
        /// Classifies an axis reading against the centre band. Example with the defaults: 32700 is
        /// Igual, 40000 is Maior, 20000 is Menor. The bands share their edges, so 32867 is both
        /// Igual and Maior, and the tick, which tests Igual first, treats it as centred. Any other
        /// Comparativo value returns false.
        /// </summary>
        private static bool ComparaPosicaoAnalogico(int Atual, ComparativoAnalogico Comparativo)
        {
            bool Result = false;

            int centro = (MaximoAnalogico / 2);

            if (Comparativo == ComparativoAnalogico.Igual)
            {
                Result = (Atual >= centro - MargemAnalogico) && (Atual <= centro + MargemAnalogico);
            }
            else if (Comparativo == ComparativoAnalogico.Maior)
            {
                Result = (Atual >= centro + MargemAnalogico);
            }
            else if (Comparativo == ComparativoAnalogico.Menor)
            {
                Result = (Atual <= centro - MargemAnalogico);
            }

            return Result;
        }

        /// <summary>
        /// Clamps Valor into DeMin..DeMax, then maps it linearly onto ParaMin..ParaMax. Example:
        /// 16383.5 from 0..65534 onto 0..100 gives 0.25, then 25; 70000 is clamped to 65534 and
        /// gives 100.
        /// </summary>
        private static double DeParaAnanlogico(double Valor, double DeMin, double DeMax, double ParaMin, double ParaMax)
        {
            if (Valor < DeMin) Valor = DeMin;
            else if (Valor > DeMax) Valor = DeMax;

            // Fraction of the way through the source range, between 0 and 1 after the clamp.
            double Result = (Valor - DeMin) / (DeMax - DeMin);
            Result = Result * (ParaMax - ParaMin) + ParaMin;

            return Result;
        }

        /// <summary>
        /// Runs on each timer tick. It reads the buffered events, sorts them into presses and
        /// releases, then handles all presses before all releases, so a button pressed and released
        /// within one batch ends up released and, if PararAoSoltar is set, stopped.
        /// </summary>
        private static async Task tmrJoystick_Tick()
        {
            if (JoystickConectado == null) return;
            JoystickUpdate[] datas;

            // Any failure while polling or reading is taken as the device having gone;
            // AtualizaDispositivo then re-enumerates devices, which may set JoystickConectado to
            // null and stop the timer, and this tick ends with no commands.
            try
            {
                // Poll para atualizar os dados
                JoystickConectado.Poll();
                // Buffered data holds only changes, so a held button or a still axis produces no
                // event and no repeated command.
                datas = JoystickConectado.GetBufferedData();
            }
            catch
            {
                //joystick desconectado.
                AtualizaDispositivo();
                return;
            }

            // Presses collected in event order; each keeps the raw value, though only the button
            // is read afterwards.
            List<BotoesPressionadosValores> _botoesPressionados = new List<BotoesPressionadosValores>();
            // Releases collected in event order.
            List<BotoesJoystick> _botoesSoltos = new List<BotoesJoystick>();

            foreach (JoystickUpdate state in datas)
            {
                
                // Writes every raw event to the console.
                Console.WriteLine(state);

                // Hat values are in hundredths of a degree clockwise from up: 0 up, 9000 right,
                // 18000 down, 27000 left. Diagonals such as 4500 match none of the branches and
                // are ignored.
                if (state.Offset == JoystickOffset.PointOfViewControllers0)
                {
                    // A POV value of -1 means the hat is centred. Every hat direction held in
                    // BotoesJoyPressionados is released, in the order down, up, left, right.
                    if (state.Value == -1)
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.SBaixo))
                        {
                            _botoesSoltos.Add(BotoesJoystick.SBaixo);
                        }
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.SCima))
                        {
                            _botoesSoltos.Add(BotoesJoystick.SCima);
                        }
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.SEsquerda))
                        {
                            _botoesSoltos.Add(BotoesJoystick.SEsquerda);
                        }
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.SDireita))
                        {
                            _botoesSoltos.Add(BotoesJoystick.SDireita);
                        }
                    }
                    else if (state.Value == 0)
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.SCima,
                            valor = state.Value
                        });
                    }
                    else if (state.Value == 9000)
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.SDireita,
                            valor = state.Value
                        });
                    }
                    else if (state.Value == 18000)
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.SBaixo,
                            valor = state.Value
                        });
                    }
                    else if (state.Value == 27000)
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.SEsquerda,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Z)
                {
                    // The Z axis carries both triggers: above the band is L2, below it R2. On
                    // return to centre only one is released, L2 being checked first.
                    if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Igual))
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.L2))
                        {
                            _botoesSoltos.Add(BotoesJoystick.L2);
                        }
                        else if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.R2))
                        {
                            _botoesSoltos.Add(BotoesJoystick.R2);
                        }
                        
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Maior))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.L2,
                            valor = state.Value
                        });
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Menor))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.R2,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.X)
                {
                    // Left stick X: above centre is right, below is left; on centring, left is
                    // released in preference to right.
                    if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Igual))
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.AEEsquerda))
                        {
                            _botoesSoltos.Add(BotoesJoystick.AEEsquerda);
                        }
                        else if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.AEDireita))
                        {
                            _botoesSoltos.Add(BotoesJoystick.AEDireita);
                        }
                        
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Maior))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.AEDireita,
                            valor = state.Value
                        });
                    }
                    else if(ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Menor))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.AEEsquerda,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Y)
                {
                    // Left stick Y: above centre maps to AEBaixo and below to AECima.
                    if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Igual))
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.AECima))
                        {
                            _botoesSoltos.Add(BotoesJoystick.AECima);
                        }
                        else if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.AEBaixo))
                        {
                            _botoesSoltos.Add(BotoesJoystick.AEBaixo);
                        }
                        
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Maior))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.AEBaixo,
                            valor = state.Value
                        });
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Menor))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.AECima,
                            valor = state.Value
                        });
                    }
                    
                }
                else if (state.Offset == JoystickOffset.RotationX)
                {
                    // Right stick X (RotationX): above centre is ADDireita, below ADEsquerda.
                    if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Igual))
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.ADEsquerda))
                        {
                            _botoesSoltos.Add(BotoesJoystick.ADEsquerda);
                        }
                        else if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.ADDireita))
                        {
                            _botoesSoltos.Add(BotoesJoystick.ADDireita);
                        }
                        
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Maior))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.ADDireita,
                            valor = state.Value
                        });
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Menor))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.ADEsquerda,
                            valor = state.Value
                        });
                    }

                }
                else if (state.Offset == JoystickOffset.RotationY)
                {
                    // RotationY maps above centre to ADCima and below to ADBaixo, the reverse of
                    // the left stick's Y axis.
                    if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Igual))
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.ADCima))
                        {
                            _botoesSoltos.Add(BotoesJoystick.ADCima);
                        }
                        else if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.ADBaixo))
                        {
                            _botoesSoltos.Add(BotoesJoystick.ADBaixo);
                        }
                        
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Maior))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.ADCima,
                            valor = state.Value
                        });
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Menor))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.ADBaixo,
                            valor = state.Value
                        });
                    }

                }
                else if (state.Offset == JoystickOffset.Buttons0)
                {
                    // For buttons a value of 0 is a release and any other value a press.
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.A);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.A,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons1)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.B);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.B,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons2)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.X);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.X,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons3)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Y);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.Y,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons4)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.L1);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.L1,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons5)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.R1);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.R1,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons6)
                {
                    // Select, Start, Y and L3 have no DeParaComandos entry, so they are tracked as
                    // held but send nothing.
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Select);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.Select,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons7)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Start);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.Start,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons8)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.L3);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.L3,
                            valor = state.Value
                        });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons9)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.R3);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores
                        {
                            botao = BotoesJoystick.R3,
                            valor = state.Value
                        });
                    }
                }

            }

            // Each press is recorded as held and, when mapped, its key is sent with no device
            // hint. Because every event beyond the dead zone is a press, an axis moving while
            // deflected sends its key again; EnviaComandoMotor drops repeated directions through
            // UltimaDirecao and repeated nozzle commands through the nozzle's ComandoAtuar.
            _botoesPressionados.ForEach((botao) =>
            {
                // BotoesJoyPressionados holds each button at most once, so the single List.Remove
                // on release clears it.
                if (!BotoesJoyPressionados.Contains(botao.botao))
                {
                    BotoesJoyPressionados.Add(botao.botao);
                }

                // Example: a Z reading of 40000 gives L2, whose first entry sends Keys.D1.
                if (DeParaComandos.Any(x => x.botaoJoy == botao.botao))
                {
                    EnviaComandoMotor(DeParaComandos.FirstOrDefault(x => x.botaoJoy == botao.botao).key, T_Code.Vzo);
                }

            });

            // Releases run after all presses of the batch.
            _botoesSoltos.ForEach((botao) =>
            {
                // Remove does nothing when the button was not held.
                BotoesJoyPressionados.Remove(botao);

                // Only entries with PararAoSoltar produce a stop, so L1, R1 and R3 releases send
                // nothing. The Escape carries the entry's device so that only that group's last
                // command is stopped.
                if(DeParaComandos.Any(x => x.botaoJoy == botao && x.PararAoSoltar))
                {
                    EnviaComandoMotor(Keys.Escape, DeParaComandos.FirstOrDefault(x => x.botaoJoy == botao).Dispositivo);
                }

            });

        }

        /// <summary>
        /// Builds the polling timer with an interval argument of 100 but does not start it. It must
        /// run before InicializarJoysticksConectados finds a device, since that method calls
        /// tmrJoystick.Start() without a null check.
        /// </summary>
        public static void IniciarRotinas()
        {
            tmrJoystick = new AsyncTaskTimerModel(nameof(tmrJoystick), tmrJoystick_Tick, 100);
        }
        public static void AtualizaDispositivo()
        {
            // The whole refresh runs through the helper with cmbJoysticks as the control, since it
            // rewrites form controls and is also reached from the timer tick.
            FuncoesGlobais.ExecutarMetodoComVerificacaoCrossThread(Forms.frmInstancial.frmPrincipal.cmbJoysticks, () => {
                // Only devices whose connection is active are kept.
                DispCon = Variaveis.DispositivosConectados.Where(x => x.Dados.ConexaoAtiva).ToList();
                // The label reads N/A when none are active, otherwise each device's description
                // followed by its T_Code name in brackets, joined by commas.
                Forms.frmInstancial.frmJoystick.lblDispositivo.Text =
                    $"Dispositivos: " +
                    $"{(DispCon.Count == 0 ? "N/A" : string.Join(", ", DispCon.Select(x => $"{x._Descricao} ({Enum.GetName(typeof(T_Code), x.Dispositivo)})").ToArray()))}";

                // The list is cleared before re-enumeration so device names are not listed twice.
                Forms.frmInstancial.frmPrincipal.cmbJoysticks.Items.Clear();
                InicializarJoysticksConectados();
                return true;
            });
        }

        /// <summary>
        /// Enumerates game controllers with DirectInput, listing each name in cmbJoysticks, and
        /// acquires one. Gamepads are searched first; joysticks only when no gamepad exists. The
        /// device acquired is the last one enumerated, since joystickGuid is overwritten on each
        /// pass.
        /// </summary>
        public static void InicializarJoysticksConectados()
        {
            var directInput = new DirectInput();
            Guid joystickGuid = Guid.Empty;


            // Para encontrar um Gamepad...
            foreach (var deviceInstance in directInput.GetDevices(DeviceType.Gamepad,
                    DeviceEnumerationFlags.AllDevices))
            {
                joystickGuid = deviceInstance.InstanceGuid;
                Forms.frmInstancial.frmPrincipal.cmbJoysticks.Items.Add(deviceInstance.InstanceName);
            }

            // Para encontrar um Joystick...
            if (joystickGuid == Guid.Empty)
            {
                foreach (var deviceInstance in directInput.GetDevices(DeviceType.Joystick,
                        DeviceEnumerationFlags.AllDevices))
                {
                    joystickGuid = deviceInstance.InstanceGuid;
                    Forms.frmInstancial.frmPrincipal.cmbJoysticks.Items.Add(deviceInstance.InstanceName);
                }
            }

            // Se não encontrou o Joystick, não há nenhum...
            if (joystickGuid == Guid.Empty)
            {
                // No controller: polling is stopped, and the tick would return early anyway.
                JoystickConectado = null;
                tmrJoystick?.Stop();
                return;
            }

            JoystickConectado = new Joystick(directInput, joystickGuid);

            // The available effects are only written to the console.
            var allEffects = JoystickConectado.GetEffects();
            foreach (var effectInfo in allEffects)
                Console.WriteLine("Effect available {0}", effectInfo.Name);
            // Configure the buffer size to get the maximun events (128).
            JoystickConectado.Properties.BufferSize = 128;
            // Acquire the joystick
            JoystickConectado.Acquire();

            // Buffer size is set before Acquire, as DirectInput requires; the timer starts only
            // after the device is acquired, and the first list entry is selected.
            if (JoystickConectado != null)
            {
                tmrJoystick.Start();
                Forms.frmInstancial.frmPrincipal.cmbJoysticks.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Validates and dispatches one command. Tecla picks the action; Disp only narrows which
        /// earlier command a stop applies to, Vzo meaning any. ForcarComando, a running diagnosis
        /// or a mode other than Manual skip the gating checks.
        /// </summary>
        public static void EnviaComandoMotor(Keys Tecla, T_Code Disp = T_Code.Vzo,bool ForcarComando = false)
        {
            // In Manual mode, unless forced or diagnosing, commands are dropped while referencing,
            // while the operation is not released or not started, or when the sonar check forbids
            // the key.
            if (!frmDiagnosticos.Diagnosticando && !ForcarComando && Variaveis.OperacaoEmAndamento.Modo == ModoOperacao.Manual)
            {
                if(MKS057DCanService.Referenciando || !Variaveis.OperacaoEmAndamento.OperacaoLiberada || !Variaveis.OperacaoEmAndamento.Iniciado || !VerificaComandoValidoSonar(Tecla))
                {
                    return;
                }
            }

            // Keys with no table entry, Escape included, leave IDcontrolar empty here; a stop then
            // takes the ID from history.
            var ComandoRecebido = DeParaComandos.FirstOrDefault(x => x.key == Tecla);
            

            ComandosDispositivo Comando = new ComandosDispositivo
            {
                Momento = DateTime.Now,
                Comando = Tecla,
                IDcontrolar = ComandoRecebido?.IDcontrolar ?? string.Empty
            };

            Direcao DirecaoAtual = Direcao.Parado;
            var controle = Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Comando.Dispositivo);
            // A stop targets the device and ID of the most recent command, across all devices when
            // Disp is Vzo. Example: with history [Mov Up, Dir Left], Disp Mov stops the drive
            // group while Vzo stops steering.
            if (Comando.Comando == Keys.Escape)
            {
                var aplicarComando = Disp == T_Code.Vzo ? Comandos : Comandos.Where(x => x.Dispositivo == Disp).ToList();
                if (aplicarComando.Any())
                {
                    Comando.Dispositivo = aplicarComando[aplicarComando.Count-1].Dispositivo;
                    Comando.IDcontrolar = aplicarComando[aplicarComando.Count - 1].IDcontrolar;
                    DirecaoAtual = Direcao.Parado;
                    Pressionado = true;
                }
            }
            else if (Comando.Comando == Keys.Add)
            {
                // Speed up raises the speed set point by one and re-sends the drive group's last
                // recorded direction, Parado if none; Subtract below does the same with the set
                // point lowered.
                Comando.Dispositivo = T_Code.Mov;
                controle = Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Comando.Dispositivo);
                DirecaoAtual = controle?.UltimaDirecao ?? Direcao.Parado;
                Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP++;
                Pressionado = true;
            }
            else if (Comando.Comando == Keys.Subtract)
            {
                Comando.Dispositivo = T_Code.Mov;
                controle = Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Comando.Dispositivo);
                DirecaoAtual = controle?.UltimaDirecao ?? Direcao.Parado;
                Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP--;
                Pressionado = true;
            }
            else if (Comando.Comando == Keys.Up && UltimaDirecao != Direcao.Frente)
            {
                // Direction keys are accepted only when they differ from UltimaDirecao, which is
                // shared by all groups: after Up, another Up is dropped, but a Left in between
                // makes Up valid again.
                Comando.Dispositivo = T_Code.Mov;
                DirecaoAtual = Direcao.Frente;
                Pressionado = true;
            }
            else if (Comando.Comando == Keys.Down && UltimaDirecao != Direcao.Tras)
            {
                Comando.Dispositivo = T_Code.Mov;
                DirecaoAtual = Direcao.Tras;
                Pressionado = true;
            }
            else if (Comando.Comando == Keys.Space && UltimaDirecao != Direcao.EmFreio)
            {
                Comando.Dispositivo = T_Code.Mov;
                DirecaoAtual = Direcao.EmFreio;
                Pressionado = true;
            }
            else if (Comando.Comando == Keys.Left && UltimaDirecao != Direcao.Esquerda)
            {
                Comando.Dispositivo = T_Code.Dir;
                DirecaoAtual = Direcao.Esquerda;
                Pressionado = true;
            }
            else if (Comando.Comando == Keys.Right && UltimaDirecao != Direcao.Direita)
            {
                Comando.Dispositivo = T_Code.Dir;
                DirecaoAtual = Direcao.Direita;
                Pressionado = true;
            }
            else if (Comando.Comando == Keys.R)
            {
                // R requests steering referencing and is never filtered by UltimaDirecao.
                Comando.Dispositivo = T_Code.Dir;
                DirecaoAtual = Direcao.Referenciar;
                Pressionado = true;
            }
            else if ((Comando.Comando == Keys.D1 || Comando.Comando == Keys.D2 || Comando.Comando == Keys.D3 || Comando.Comando == Keys.D4) &&
                     Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.Any(x => x.ID == Comando.IDcontrolar && !x.ComandoAtuar))
            {
                // Nozzle keys pass only when a nozzle with the key's ID exists and is not already
                // commanded on; DirecaoAtual stays Parado.
                Comando.Dispositivo = T_Code.Atu;
                Pressionado = true;
            }
            else
            {
                // Anything else, including a repeated direction, sends nothing.
                Pressionado = false;
            }

            if (Pressionado)
            {
                // The accepted command is recorded before dispatch so a later stop can find it.
                Comandos.Add(Comando);
                // The loop body runs exactly once.
                for (int i = 0; i < 1; i++)
                {
                    switch (Comando.Dispositivo)
                    {
                        case T_Code.Mov:
                            // Every module's drive motor receives the same direction.
                            Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.ForEach(x => x.MovMotor.EnviarComandoControle(DirecaoAtual));
                            break;
                        case T_Code.Dir:
                            // Combined movement types are tested first, so R in those modes goes
                            // to the combined routine with Referenciar as its direction.
                            if (MovimentosCombinados.Contains(Variaveis.OperacaoEmAndamento.Controle.TipoMovimento))
                            {
                                // Started with Task.Run and not awaited; this method returns
                                // before the movement finishes.
                                Task.Run(async () => await Variaveis.OperacaoEmAndamento.DispMvd.Dados.ExecutarMovimentoDirecionalCombinado(DirecaoAtual));
                            }
                            else if (DirecaoAtual == Direcao.Referenciar)
                            {
                                Task.Run(async () => await Variaveis.OperacaoEmAndamento.DispMvd.Dados.RealizarReferenciamentoDirecional());

                            }
                            else
                            {
                                // Otherwise each module's steering motor gets the direction, and
                                // modules needing compensation have their drive motor re-sent the
                                // drive group's last direction.
                                foreach (var modulo in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos)
                                {
                                    modulo.DirMotor.EnviarComandoControle(DirecaoAtual);
                                    if (modulo.MovMotor.CompensacaoNecessaria)
                                    {
                                        var DirecaoAtualMovimento = Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == T_Code.Mov)?.UltimaDirecao ?? Direcao.Parado;
                                        modulo.MovMotor.EnviarComandoControle(DirecaoAtualMovimento);
                                    }
                                }
                            }
                            break;
                        case T_Code.Atu:
                            // A stop turns the nozzle off; any other accepted nozzle command turns
                            // it on.
                            EnviarComandoAtuador(S_Code.sBIC, Comando.Comando == Keys.Escape ? false : true,Comando.IDcontrolar);
                            break;
                        default:
                            break;
                    }

                    // The group's last direction is stored after dispatch; the Add, Subtract and
                    // compensation steps read it back.
                    controle = Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Comando.Dispositivo);
                    if (controle != null)
                    {
                        controle.UltimaDirecao = DirecaoAtual;
                    }
                }

                // A nozzle command leaves DirecaoAtual at Parado, so it resets UltimaDirecao and
                // lets the previous direction be sent again.
                UltimaDirecao = DirecaoAtual;
                // Shows the direction's name on the joystick form.
                AtualizaConsole(Enum.GetName(typeof(Direcao), UltimaDirecao));
            }
        }
        
        /// <summary>
        /// Sets a pump's or nozzle's on/off state and queues its CAN command on the actuator
        /// device. Unless forced, it does nothing when the operation has not started and no
        /// diagnosis is running.
        /// </summary>
        public static void EnviarComandoAtuador(S_Code Componente, bool Status, string ID, bool Forcar = false)
        {
            if (!Forcar && !Variaveis.OperacaoEmAndamento.Iniciado && !frmDiagnosticos.Diagnosticando) return;
            var dispAtuador = Variaveis.OperacaoEmAndamento.DispAtu;
            // When no component matches, the message is queued with packet -1, Command1 and null
            // data.
            int PacoteCAN = -1;
            CanMessagePosicaoDados posicaoDado = CanMessagePosicaoDados.Command1;
            byte[] Dados = null;

            switch (Componente)
            {
                case S_Code.sBMB:
                    var bomba = dispAtuador?.Dados?.BombasPressurizadoras?.FirstOrDefault(x => x.ID == ID);
                    if (bomba != null)
                    {
                        bomba.ComandoAtuar = Status;
                        (PacoteCAN, posicaoDado, Dados) = bomba.ProtocoloComando();
                    }
                    break;
                case S_Code.sBIC:
                    var bico = dispAtuador.Dados.BicosPulverizadores.FirstOrDefault(x => x.ID == ID);
                    if (bico != null)
                    {
                        // Logs the nozzle's position with its old and new state.
                        Console.WriteLine($"Bico {bico.Posicao} atualizado de {bico.ComandoAtuar} para {Status}");
                        bico.ComandoAtuar = Status;
                        (PacoteCAN, posicaoDado, Dados) = bico.ProtocoloComando();
                    }
                    break;
                default:
                    break;
            }

            // The same data position is passed for both position arguments.
            dispAtuador.AdicionarMensagemFila(PacoteCAN, posicaoDado, posicaoDado, Dados);
        }

        /// <summary>
        /// Sets the state of a signal light, relay or servo on the sensing device and queues its
        /// CAN command. Status is dynamic and cast per component: SensorSinaleiroComportamentoModel
        /// for sLED, Estado for sRLE, int for sFRO; a value of another type makes the cast fail at
        /// run time.
        /// </summary>
        public static void EnviarComandoSensoriamento(S_Code Componente, string ID, dynamic Status)
        {
            var dispSens = Variaveis.OperacaoEmAndamento.DispSen;
            int PacoteCAN=-1;
            CanMessagePosicaoDados posicaoDado = CanMessagePosicaoDados.Command1;
            byte[] Dados = null;
            switch (Componente)
            {
                case S_Code.sLED:
                    // Components not yet initialised are skipped as if absent.
                    var sinaleiro = dispSens?.Dados?.Sinaleiros?.FirstOrDefault(x => x.ID == ID && x.Inicializado);
                    if (sinaleiro != null)
                    {
                        sinaleiro.Comportamento = (SensorSinaleiroComportamentoModel)Status;
                        (PacoteCAN, posicaoDado, Dados) = sinaleiro.ProtocoloComando();
                    }
                    break;
                case S_Code.sRLE:
                    var rele = dispSens?.Dados?.Reles?.FirstOrDefault(x => x.ID == ID && x.Inicializado);
                    if (rele != null)
                    {                        
                        rele.StatusControle = (Estado)Status;
                        (PacoteCAN, posicaoDado, Dados) = rele.ProtocoloComando();
                    }
                    break;
                case S_Code.sFRO:
                    var servo = dispSens?.Dados?.Servos?.FirstOrDefault(x => x.ID == ID && x.Inicializado);
                    if (servo != null)
                    {  
                        servo._AnguloControle = (int)Status;
                        (PacoteCAN, posicaoDado, Dados) = servo.ProtocoloComando();
                    }
                    break;
                default:
                    break;
            }
            
            // Queued even when nothing matched, with packet -1 and null data.
            dispSens.AdicionarMensagemFila(PacoteCAN, posicaoDado, posicaoDado, Dados);
        }
        
        /// <summary>
        /// Writes to the console label on its UI thread; Invoke blocks the calling tick or task
        /// until the label is set.
        /// </summary>
        private static void AtualizaConsole(string Mensagem)
        {
            if (Forms.frmInstancial.frmJoystick.lblConsole.InvokeRequired)
            {
                Forms.frmInstancial.frmJoystick.lblConsole.Invoke((MethodInvoker)delegate {
                    Forms.frmInstancial.frmJoystick.lblConsole.Text = Mensagem;
                });
            }
            else
            {
                Forms.frmInstancial.frmJoystick.lblConsole.Text = Mensagem;
            }
        }
        
        /// <summary>
        /// Returns false when the key is blocked by the vision worker's avoidance advice or by an
        /// ultrasonic stop flag. Example: with a deviation to Esquerda, Right is blocked; with a
        /// front stop, Up is blocked. Escape, Add, Subtract, R and nozzle keys are never blocked.
        /// </summary>
        private static bool VerificaComandoValidoSonar(Keys Comando)
        {
            var ComandosInvalidos = new List<Keys>();

            VisualWorkerModel visual = Variaveis.OperacaoEmAndamento.Sensoriamento.OperadorVisual;
            // Vision advice counts only when the worker has started, sonar is enabled and a
            // deviation is needed; Parado forbids going forward.
            if (visual.Iniciado && Variaveis.OperacaoEmAndamento.Controle.SonarAtivado && visual.Resumo.DesvioNecessario)
            {                
                switch (visual.Resumo.DirecaoDesvio)
                {
                    case Direcao.Parado:
                        ComandosInvalidos.Add(Keys.Up);
                        break;
                    case Direcao.Esquerda:
                        ComandosInvalidos.Add(Keys.Right);
                        break;
                    case Direcao.Direita:
                        ComandosInvalidos.Add(Keys.Left);
                        break;
                    default:
                        break;
                }
            }

            // Each ultrasonic stop flag blocks the key toward that side; several can apply at
            // once.
            if (UltrasonicA05Service.Iniciado)
            {
                if (UltrasonicA05Service.DadosLeitura.Configuracao._paradaFrontal)
                {
                    ComandosInvalidos.Add(Keys.Up);
                }
                if (UltrasonicA05Service.DadosLeitura.Configuracao._paradaTraseira)
                {
                    ComandosInvalidos.Add(Keys.Down);
                }
                if (UltrasonicA05Service.DadosLeitura.Configuracao._paradaEsquerda)
                {
                    ComandosInvalidos.Add(Keys.Left);
                }
                if (UltrasonicA05Service.DadosLeitura.Configuracao._paradaDireita)
                {
                    ComandosInvalidos.Add(Keys.Right);
                }
            }

            return !ComandosInvalidos.Any(x => x == Comando);
        }

        /// <summary>
        /// Returns the device group of the first entry matching the key or the button, or Vzo.
        /// Example: Keys.D2 gives Atu. With both given, table order decides: Keys.Up with L2 gives
        /// Mov, because the Up entry precedes the L2 entries.
        /// </summary>
        public static T_Code GetDispositivoComando(Keys Tecla, BotoesJoystick botao = BotoesJoystick.Vazio)
        {
            return DeParaComandos.FirstOrDefault(x => x.key == Tecla || x.botaoJoy == botao)?.Dispositivo ?? T_Code.Vzo;
        }

        

        /// <summary>
        /// Last direction sent by EnviaComandoMotor for any group; used to drop repeats.
        /// </summary>
        public static Direcao UltimaDirecao = Direcao.Parado;
        /// <summary>
        /// Set by EnviaComandoMotor's branches to decide whether the command is dispatched; being
        /// static, it keeps its value between calls.
        /// </summary>
        public static bool Pressionado = false;

    }
}
