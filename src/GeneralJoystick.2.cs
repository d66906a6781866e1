/*
 * Turns joystick input and key codes into motor, nozzle and sensor commands for the running
 * operation. A timer created by IniciarRotinas polls the DirectInput device opened by
 * InicializarJoysticksConectados and turns buffered hat, axis and button changes into pressed and
 * released BotoesJoystick values. Each value is looked up in DeParaComandos, and the match becomes
 * an EnviaComandoMotor call with a key and a device code. EnviaComandoMotor gates the command on
 * the operation state and on VerificaComandoValidoSonar, drops a repeat of the last direction,
 * records it in Comandos, and drives every module's motors or hands nozzle keys to
 * EnviarComandoAtuador. EnviarComandoAtuador and EnviarComandoSensoriamento set a component's
 * control state and queue the CAN message that component builds. All state sits in static fields
 * shared by every caller.
 */
using LanveVio.Comum;
using LanveVio.Forms;
using LanveVio.Forms.IHM;
using LanveVio.Models;
using LanveVio.Models.Agricultura;
using LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using static LanveVio.Models.Variaveis;
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using OpenHardwareMonitor.Collections;
using LanveVio.Models.Operadores;
using Microsoft.Kinect;
using OpenTK;
using System.Drawing.Text;
using SharpDX.DirectInput;
using LanveVio.Forms.IHM.Config.Papel;
using LanveVio.Forms.IHM.Config.Bico;
using LanveVio.Forms.IHM.Config.Papel.Modelos;
using LanveVio.Models.Agricultura.Receita;
using LanveVio.Forms.IHM.Config.Bico.Modelos;
using LanveVio.Forms.IHM.Operacao;
using LanveVio.Forms.Instancial;

using Microsoft.Web.WebView2.WinForms;
using LanveVio.Models.Agricultura.Operador;

namespace LanveVio
{
    /// <summary>
    /// All members are static, so the program has one opened joystick, one command history and one
    /// last direction.
    /// </summary>
    public class GeneralJoystick
    {
        /// <summary>
        /// Null while no gamepad or joystick is open; the timer tick returns at once in that case.
        /// </summary>
        public static SharpDX.DirectInput.Joystick JoystickConectado = null;
        /// <summary>
        /// Half-width of the dead zone around an axis centre. With centre 32767, any value from
        /// 32667 to 32867 counts as centred.
        /// </summary>
        public static int MargemAnalogico = 100;
        /// <summary>
        /// Full axis range used to find the centre: 65534 / 2 = 32767.
        /// </summary>
        public static int MaximoAnalogico = 65534;
        /// <summary>
        /// History of every command EnviaComandoMotor dispatched. An Escape reads its last entry to
        /// learn which device and ID to stop.
        /// </summary>
        public static List<ComandosDispositivo> Comandos = new List<ComandosDispositivo>();
        public static List<IDispositivosService> DispCon;
        /// <summary>
        /// Maps keys to device codes and joystick buttons. Button lookups and key lookups both take
        /// the first match, so Keys.Left resolves to Dir through either SEsquerda or AEEsquerda.
        /// PararAoSoltar makes a button release send Escape. IDcontrolar holds the nozzle ID that a
        /// number key switches.
        /// </summary>
        public static List<DeParaComandos> DeParaComandos = new List<DeParaComandos>()
        {
            new DeParaComandos() { key = Keys.Left, Dispositivo = T_Code.Dir, botaoJoy = BotoesJoystick.SEsquerda,PararAoSoltar = true  },
            new DeParaComandos() { key = Keys.Left, Dispositivo = T_Code.Dir, botaoJoy = BotoesJoystick.AEEsquerda,PararAoSoltar = true  },

            new DeParaComandos() { key = Keys.Right, Dispositivo = T_Code.Dir, botaoJoy = BotoesJoystick.SDireita,PararAoSoltar = true  },
            new DeParaComandos() { key = Keys.Right, Dispositivo = T_Code.Dir, botaoJoy = BotoesJoystick.AEDireita,PararAoSoltar = true  },
            new DeParaComandos() { key = Keys.R, Dispositivo = T_Code.Dir, botaoJoy = BotoesJoystick.R3,PararAoSoltar = false  },

            new DeParaComandos() { key = Keys.Up, Dispositivo = T_Code.Mov, botaoJoy = BotoesJoystick.Xis,PararAoSoltar = true  },
            new DeParaComandos() { key = Keys.Down, Dispositivo = T_Code.Mov, botaoJoy = BotoesJoystick.Quadrado,PararAoSoltar = true  },
            new DeParaComandos() { key = Keys.Space, Dispositivo = T_Code.Mov, botaoJoy = BotoesJoystick.Bolinha,PararAoSoltar = true  },
            new DeParaComandos() { key = Keys.Subtract, Dispositivo = T_Code.Mov, botaoJoy = BotoesJoystick.L1,PararAoSoltar = false  },
            new DeParaComandos() { key = Keys.Add, Dispositivo = T_Code.Mov, botaoJoy = BotoesJoystick.R1,PararAoSoltar = false  },

            new DeParaComandos() { key = Keys.D1, Dispositivo = T_Code.Atu, botaoJoy = BotoesJoystick.ADEsquerda,PararAoSoltar = true, IDcontrolar = "B01" },
            new DeParaComandos() { key = Keys.D2, Dispositivo = T_Code.Atu, botaoJoy = BotoesJoystick.ADBaixo,PararAoSoltar = true, IDcontrolar = "B02" },
            new DeParaComandos() { key = Keys.D3, Dispositivo = T_Code.Atu, botaoJoy = BotoesJoystick.ADCima,PararAoSoltar = true, IDcontrolar = "B03" },
            new DeParaComandos() { key = Keys.D4, Dispositivo = T_Code.Atu, botaoJoy = BotoesJoystick.ADDireita,PararAoSoltar = true, IDcontrolar = "B04" },
        };
        /// <summary>
        /// Created only by IniciarRotinas. InicializarJoysticksConectados calls Start on it without
        /// a null check, so IniciarRotinas must run before any device is found.
        /// </summary>
        public static AsyncTaskTimerModel tmrJoystick;
        /// <summary>
        /// Buttons currently held. Axis and hat releases are reported only for buttons listed here.
        /// </summary>
        public static List<BotoesJoystick> BotoesJoyPressionados = new List<BotoesJoystick>();
        /// <summary>
        /// Control modes for which direction commands go through
        /// ExecutarMovimentoDirecionalCombinado instead of per-module direction motors.
        /// </summary>
        public static List<TipoMovimentoDirecional> MovimentosCombinados = new List<TipoMovimentoDirecional> { TipoMovimentoDirecional.MovimentoLateral, TipoMovimentoDirecional.RotacionarNoEixo };
        /// <summary>
        /// Last direction sent on any device. EnviaComandoMotor drops an Up, Down, Space, Left or
        /// Right whose direction equals this value, so holding a key sends it only once.
        /// </summary>
        public static Direcao UltimaDirecao = Direcao.Parado;
        /// <summary>
        /// Set by each EnviaComandoMotor call to decide whether the command is dispatched and
        /// recorded.
        /// </summary>
        public static bool Pressionado = false;
        public static void IniciarRotinas()
        {
            // Polls the joystick through tmrJoystick_Tick, with 100 as the timer period argument.
            tmrJoystick = new AsyncTaskTimerModel("tmrJoystick", tmrJoystick_Tick, 100);
            
        }
        /// <summary>
        /// Refreshes the device label and the joystick list. The work is done in a lambda handed to
        /// ExecutarMetodoComVerificacaoCrossThread with the combo box as its control, so the
        /// timer's error path can call this too.
        /// </summary>
        public static void AtualizaDispositivo()
        {
            Func<bool> atu = () =>
            {
                // Only devices whose connection is active are listed. An empty result shows "N/A".
                DispCon = Variaveis.DispositivosConectados.Where(x => x.Dados.ConexaoAtiva == true).ToList();
                frmInstancial.frmJoystick.lblDispositivo.Text = "Dispositivos: " + (DispCon.Count == 0 ? "N/A" : string.Join(", ", DispCon.Select(x => $"{x._Descricao} ({Enum.GetName(typeof(T_Code), x.Dispositivo)})").ToArray()));

                // The combo box is cleared before InicializarJoysticksConectados refills it, so
                // devices are not listed twice.
                frmInstancial.frmPrincipal.cmbJoysticks.Items.Clear();
                InicializarJoysticksConectados();
                return true;
            };
            FuncoesGlobais.ExecutarMetodoComVerificacaoCrossThread(frmInstancial.frmPrincipal.cmbJoysticks, atu);
        }
        /// <summary>
        /// Enumerates gamepads and falls back to generic joysticks only when no gamepad exists. The
        /// device opened is the last one enumerated. When no device is found, polling stops and
        /// JoystickConectado is null.
        /// </summary>
        public static void InicializarJoysticksConectados()
        {
            SharpDX.DirectInput.DirectInput directInput = new SharpDX.DirectInput.DirectInput();

            var joystickGuid = Guid.Empty;

            foreach (var deviceInstance in directInput.GetDevices(SharpDX.DirectInput.DeviceType.Gamepad, DeviceEnumerationFlags.AllDevices))
            {
                // Each enumerated device overwrites the GUID, so the last one listed is the one
                // opened.
                joystickGuid = deviceInstance.InstanceGuid;
                frmInstancial.frmPrincipal.cmbJoysticks.Items.Add(deviceInstance.InstanceName);
            }

            // Guid.Empty after the loop means no gamepad was enumerated.
            if (joystickGuid == Guid.Empty)
            {
                foreach (var deviceInstance in directInput.GetDevices(SharpDX.DirectInput.DeviceType.Joystick, DeviceEnumerationFlags.AllDevices))
                {
                    joystickGuid = deviceInstance.InstanceGuid;
                    frmInstancial.frmPrincipal.cmbJoysticks.Items.Add(deviceInstance.InstanceName);
                }
            }

            if (joystickGuid == Guid.Empty)
            {
                // Clearing the reference makes later ticks return immediately; the
                // null-conditional call covers a timer that was never created.
                JoystickConectado = null;
                tmrJoystick?.Stop();
            }
            else
            {
                // Instantiate the joystick
                JoystickConectado = new SharpDX.DirectInput.Joystick(directInput, joystickGuid);

                // The force-feedback effects are only written to the console; nothing else uses
                // them.
                var allEffects = JoystickConectado.GetEffects();
                foreach (var effectInfo in allEffects)
                {
                    Console.WriteLine("Effect available {0}", effectInfo.Name);
                }

                // Set BufferSize in order to use buffered data.
                JoystickConectado.Properties.BufferSize = 128;

                // Acquire the joystick
                JoystickConectado.Acquire();

                if (JoystickConectado != null)
                {
                    // The timer starts only once a device is acquired, and the first list entry is
                    // selected.
                    tmrJoystick.Start();
                    frmInstancial.frmPrincipal.cmbJoysticks.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Classifies an axis reading against the centre 32767 with the MargemAnalogico dead zone.
        /// Igual covers 32667..32867 inclusive, Maior is &gt;= 32867 and Menor is &lt;= 32667. The
        /// two edge values satisfy two tests, but callers check Igual first, so 32867 counts as
        /// centred. Any other comparison value returns false.
        /// </summary>
        private static bool ComparaPosicaoAnalogico(int Atual,ComparativoAnalogico Comparativo)
        {
            var posMedia = MaximoAnalogico / 2;
            var ret = false;
            if(Comparativo == ComparativoAnalogico.Igual)
            {
                ret = (Atual >= posMedia - MargemAnalogico) && !(Atual > posMedia + MargemAnalogico);
            }
            else if(Comparativo == ComparativoAnalogico.Maior)
            {
                ret = Atual >= posMedia+MargemAnalogico;
            }
            else if(Comparativo == ComparativoAnalogico.Menor)
            {
                ret = Atual <= posMedia - MargemAnalogico;
            }
            return ret;
        }
        /// <summary>
        /// Clamps Valor into [DeMin, DeMax] and maps it linearly onto [ParaMin, ParaMax]. Example:
        /// 49150.5 from 0..65534 to -100..100 normalises to 0.75 and maps to 0.75 * 200 - 100 = 50.
        /// DeMax must differ from DeMin, or the normalisation divides by zero.
        /// </summary>
        private static double DeParaAnanlogico(double Valor, double DeMin, double DeMax, double ParaMin, double ParaMax)
        {
            // Certifica-se de que o valor está dentro do range [DeMin, DeMax]
            if (Valor < DeMin) Valor = DeMin;
            else if (Valor > DeMax) Valor = DeMax;

            // Realiza a normalização
            double valorNormalizado = (Valor - DeMin) / (DeMax - DeMin);

            // Realiza o mapeamento para o novo intervalo
            double valorMapeado = valorNormalizado * (ParaMax - ParaMin) + ParaMin;

            return valorMapeado;
        }
        /// <summary>
        /// One polling pass. Buffered updates since the last read are turned into pressed and
        /// released lists, and presses are applied before releases. A button pressed and released
        /// inside one 100-period tick therefore sends its command and then its Escape.
        /// </summary>
        private static async Task tmrJoystick_Tick()
        {
            // Runs on every timer tick, so this guard covers the time between losing the device
            // and the timer stopping.
            if (JoystickConectado == null) return;

            JoystickUpdate[] datas = null;

            try
            {
                // Poll refreshes the device, and GetBufferedData returns only the changes queued
                // since the last call, up to the 128 entries set as BufferSize.
                JoystickConectado.Poll();
                datas = JoystickConectado.GetBufferedData();
            }
            catch
            {
                // A failed read is taken as a lost device. Forced Escapes stop movement and
                // direction regardless of operation state, and then the device list is rebuilt.
                EnviaComandoMotor(Keys.Escape, T_Code.Mov, null, true);
                EnviaComandoMotor(Keys.Escape, T_Code.Dir, null, true);
                AtualizaDispositivo();
                return;
            }

            // Filled from this batch only. BotoesJoyPressionados is read inside the loop as it
            // stood before the batch, because new presses are added only after the loop.
            var _botoesPressionados = new List<BotoesPressionadosValores>();
            var _botoesSoltos = new List<BotoesJoystick>();
            // Each update carries one control offset and its new value. The branches below
            // translate it into a logical button.
            foreach (var state in datas)
            {
                if (state.Offset == JoystickOffset.PointOfViewControllers0)
                {
                    // The hat reports -1 when released. Every pressed direction is released on that
                    // event, checked in the order down, up, left, right.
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
                    else
                    {
                        // POV values are hundredths of a degree clockwise from up: 0 up, 9000
                        // right, 18000 down, 27000 left. Diagonals such as 4500 match none of
                        // these and are ignored.
                        if (state.Value == 0)
                        {
                            _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.SCima, valor= state.Value });
                        }
                        else if (state.Value == 9000)
                        {
                            _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.SDireita, valor = state.Value });
                        }
                        else if (state.Value == 18000)
                        {
                            _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.SBaixo, valor = state.Value });
                        }
                        else if (state.Value == 27000)
                        {
                            _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.SEsquerda, valor = state.Value });
                        }
                    }
                }
                else if (state.Offset == JoystickOffset.Z)
                {
                    // Z drives ADDireita above centre and ADEsquerda below it. A return to centre
                    // releases whichever of them is held.
                    if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Igual))
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.ADDireita))
                        {
                            _botoesSoltos.Add(BotoesJoystick.ADDireita);
                        }
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.ADEsquerda))
                        {
                            _botoesSoltos.Add(BotoesJoystick.ADEsquerda);
                        }
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Maior))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.ADDireita, valor = state.Value});
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Menor))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.ADEsquerda, valor = state.Value });
                    }
                }
                else if (state.Offset == JoystickOffset.X)
                {
                    // X works like Z for the left stick: above centre is AEDireita, below is
                    // AEEsquerda.
                    if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Igual))
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.AEEsquerda))
                        {
                            _botoesSoltos.Add(BotoesJoystick.AEEsquerda);
                        }
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.AEDireita))
                        {
                            _botoesSoltos.Add(BotoesJoystick.AEDireita);
                        }
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Maior))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.AEDireita, valor = state.Value });
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Menor))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.AEEsquerda, valor = state.Value });
                    }
                }
                else if (state.Offset == JoystickOffset.Y)
                {
                    // DirectInput's Y grows downward, so a value above centre is AEBaixo and one
                    // below is AECima.
                    if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Igual))
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.AECima))
                        {
                            _botoesSoltos.Add(BotoesJoystick.AECima);
                        }
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.AEBaixo))
                        {
                            _botoesSoltos.Add(BotoesJoystick.AEBaixo);
                        }
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Maior))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.AEBaixo, valor = state.Value });
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Menor))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.AECima, valor = state.Value });
                    }
                }
                else if (state.Offset == JoystickOffset.RotationX)
                {
                    // The trigger axes rest at 0. Any positive value counts as pressed, and there
                    // is no dead zone.
                    if (state.Value == 0)
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.L2A))
                        {
                            _botoesSoltos.Add(BotoesJoystick.L2A);
                        }
                    }
                    else if(state.Value > 0)
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.L2A, valor = state.Value });
                    }
                }
                else if (state.Offset == JoystickOffset.RotationY)
                {
                    if (state.Value == 0)
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.R2A))
                        {
                            _botoesSoltos.Add(BotoesJoystick.R2A);
                        }
                    }
                    else if (state.Value > 0)
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.R2A, valor = state.Value });
                    }
                }
                else if (state.Offset == JoystickOffset.RotationZ)
                {
                    // RotationZ maps above centre to ADBaixo and below to ADCima.
                    if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Igual))
                    {
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.ADCima))
                        {
                            _botoesSoltos.Add(BotoesJoystick.ADCima);
                        }
                        if (BotoesJoyPressionados.Any(x => x == BotoesJoystick.ADBaixo))
                        {
                            _botoesSoltos.Add(BotoesJoystick.ADBaixo);
                        }
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Maior))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.ADBaixo, valor = state.Value });
                    }
                    else if (ComparaPosicaoAnalogico(state.Value, ComparativoAnalogico.Menor))
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.ADCima, valor = state.Value });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons0)
                {
                    // Unlike the axes, plain buttons are queued as released whenever they report
                    // 0, whether or not they are listed as held. For mapped buttons with
                    // PararAoSoltar, that release still sends Escape.
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Quadrado);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.Quadrado, valor = state.Value});
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons1)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Xis);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.Xis, valor = state.Value });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons2)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Bolinha);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.Bolinha , valor = state.Value});
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons3)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Triangulo);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.Triangulo, valor = state.Value});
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
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.L1, valor = state.Value });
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
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.R1, valor = state.Value});
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons6)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.L2);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.L2 , valor = state.Value});
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons7)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.R2);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.R2, valor = state.Value});
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons8)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Share);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.Share, valor = state.Value});
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons9)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Options);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.Options, valor = state.Value });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons10)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.L3);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.L3, valor = state.Value });
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons11)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.R3);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.R3 , valor = state.Value});
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons12)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.PS);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.PS, valor = state.Value});
                    }
                }
                else if (state.Offset == JoystickOffset.Buttons13)
                {
                    if (state.Value == 0)
                    {
                        _botoesSoltos.Add(BotoesJoystick.Touchpad);
                    }
                    else
                    {
                        _botoesPressionados.Add(new BotoesPressionadosValores() { botao = BotoesJoystick.Touchpad, valor = state.Value});
                    }
                }
            }

            // Grouping collapses the many axis updates a stick produces in one batch into one
            // entry per button. EnviaComandoMotor then runs once per button per tick, however many
            // values arrived.
            var botoes_pressionados_g = _botoesPressionados.GroupBy(x => x.botao).Select(x => new { botao = x.Key, dados = x }).ToList();
            botoes_pressionados_g.ForEach(botao =>
            {
                Console.WriteLine($"Botao pressionado: {botao.botao}, Valor: {String.Join(", ", botao.dados.Select(y => y.valor))}");
                // BotoesJoyPressionados holds each button at most once, so the single List.Remove
                // on release clears it.
                if (!BotoesJoyPressionados.Contains(botao.botao))
                {
                    BotoesJoyPressionados.Add(botao.botao);
                }
                // Unmapped buttons such as Triangulo are tracked as held but send nothing.
                var comandoPadrao = DeParaComandos.FirstOrDefault(x => x.botaoJoy == botao.botao);
                if (comandoPadrao != null)
                {
                    // The mapping's own IDcontrolar is passed, so number buttons address one
                    // nozzle and direction buttons pass none.
                    EnviaComandoMotor(comandoPadrao.key, comandoPadrao.Dispositivo, comandoPadrao.IDcontrolar);
                }
            });
            _botoesSoltos.ForEach(botao =>
            {
                Console.WriteLine($"Botao solto: {botao}");
                // Removing a button that is not held does nothing, so the extra button releases
                // are harmless to the list.
                BotoesJoyPressionados.Remove(botao);
                var comandoPadrao = DeParaComandos.FirstOrDefault(x => x.botaoJoy == botao);
                // Release sends an Escape limited to the mapped device and ID, so letting go of a
                // direction stops only the direction motors.
                if (comandoPadrao != null && comandoPadrao.PararAoSoltar)
                {
                    EnviaComandoMotor(Keys.Escape, comandoPadrao.Dispositivo, comandoPadrao.IDcontrolar);
                }
            });
        }
        /// <summary>
        /// Dispatches one key command. Escape stops, Add and Subtract change speed and resend the
        /// last movement direction, arrows and Space pick a direction, R starts referencing, and
        /// D1–D4 turn a nozzle on. Disp and ID only narrow which device or module receives an
        /// Escape or direction command. ForcarComando skips the operation and obstacle checks.
        /// </summary>
        public static void EnviaComandoMotor(Keys Tecla, T_Code Disp = T_Code.Vzo, string ID = null, bool ForcarComando = false)
        {
            // Commands are blocked only in Manual mode, unless diagnostics are running or the call
            // is forced. In that mode the operation must be started and released, not calibrating,
            // and the key must pass the obstacle check. Example: manual mode with the front stop
            // active turns Up into NaoExecutar = true.
            var NaoExecutar = frmDiagnosticos.Diagnosticando == false 
                && ForcarComando == false
                && (OperacaoEmAndamento.Modo == ModoOperacao.Manual
                    && ((OperacaoEmAndamento.Calibrando || OperacaoEmAndamento.OperacaoLiberada == false || OperacaoEmAndamento.Iniciado == false) 
                        || VerificaComandoValidoSonar(Tecla) == false));
            if (NaoExecutar) return;

            // The ID comes from the first mapping with this key, so D1 yields "B01". Keys with no
            // mapping get an empty string.
            var Comando = new ComandosDispositivo() { Momento = DateTime.Now, Comando = Tecla,IDcontrolar = DeParaComandos.FirstOrDefault(x => x.key == Tecla)?.IDcontrolar ?? "" };
            var DirecaoAtual = Direcao.Parado;

            // Looked up before Dispositivo is set. Add, Subtract and the code after dispatch look
            // it up again with the final device.
            var TipoControle = OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Comando.Dispositivo);

            if (Comando.Comando == Keys.Escape)
            {
                // With Disp left at Vzo, the Escape targets whatever device was commanded last.
                // Otherwise it considers only history for that device.
                var comandos = Disp == T_Code.Vzo ? Comandos : Comandos.Where(x => x.Dispositivo == Disp).ToList();

                if (comandos.Any())
                {
                    if(Disp == T_Code.Vzo)
                    {
                        Comando.Dispositivo = comandos[comandos.Count() - 1].Dispositivo;
                        Comando.IDcontrolar = comandos[comandos.Count() - 1].IDcontrolar;
                    }
                    else
                    {
                        Comando.Dispositivo = Disp;
                        // An explicit ID wins. Without one, the last recorded ID for that device
                        // is stopped.
                        Comando.IDcontrolar = string.IsNullOrEmpty(ID) ? comandos[comandos.Count() - 1].IDcontrolar : ID;
                    }
                   
                    DirecaoAtual = Direcao.Parado;
                    Pressionado = true;
                }
            }
            else if (Comando.Comando == Keys.Add)
            {
                // Speed changes always act on the movement device and resend its last direction.
                // With no movement control type, Parado is used.
                Comando.Dispositivo = T_Code.Mov;
                TipoControle = OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Comando.Dispositivo);
                DirecaoAtual =  TipoControle?.UltimaDirecao ?? Direcao.Parado;
                // The setpoint moves by one unit per press. L1 and R1 map here with PararAoSoltar
                // false, so releasing them sends nothing.
                OperacaoEmAndamento.Controle.PercentualVelocidadeSP++;
                Pressionado = true;
            }
            else if (Comando.Comando == Keys.Subtract)
            {
                Comando.Dispositivo = T_Code.Mov;
                TipoControle = OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Comando.Dispositivo);
                DirecaoAtual = TipoControle?.UltimaDirecao ?? Direcao.Parado;
                OperacaoEmAndamento.Controle.PercentualVelocidadeSP--;
                Pressionado = true;
            }
            else if (Comando.Comando == Keys.Up && UltimaDirecao != Direcao.Frente)
            {
                // Each of these branches applies only when the direction differs from
                // UltimaDirecao. A repeat falls through to the final else and is not sent.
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
                // R is not checked against UltimaDirecao, so every press starts referencing again.
                Comando.Dispositivo = T_Code.Dir;
                DirecaoAtual = Direcao.Referenciar;
                Pressionado = true;
            }
            else if (new[] { Keys.D1, Keys.D2, Keys.D3, Keys.D4 }.Contains(Comando.Comando) && OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.Any(x=>x.ID == Comando.IDcontrolar && x.ComandoAtuar == false))
            {
                // Number keys act only when a nozzle with the mapped ID exists and is not already
                // commanded on. A second press while it is on falls through and sends nothing.
                Comando.Dispositivo = T_Code.Atu;
                Pressionado = true;
            }
            else
            {
                // Unrecognised keys and repeated directions end here. Nothing is recorded, and
                // UltimaDirecao stays unchanged.
                Pressionado = false;
            }
            
            if (Pressionado)
            {
                // Only dispatched commands enter the history, so later Escapes stop something that
                // was actually sent.
                Comandos.Add(Comando);
                for (var z = 0; z < 1;z++)
                {
                    switch (Comando.Dispositivo)
                    {
                        case T_Code.Mov:
                            // Movement commands go to the movement motor of every module. Disp and
                            // ID do not narrow them.
                            OperacaoEmAndamento.DispMvd.Dados.Modulos.ForEach(x =>
                            {
                                x.MovMotor.EnviarComandoControle(DirecaoAtual);

                            });
                            break;
                        case T_Code.Dir:
                            // A non-empty ID limits the direction command to the module whose
                            // DirMotor.Mod_ID matches. Otherwise every module is driven.
                            List<string> modsControlar = null;
                            if (!string.IsNullOrEmpty(ID))
                                modsControlar = new List<string> { ID };
                            if (MovimentosCombinados.Contains(OperacaoEmAndamento.Controle.TipoMovimento))
                            {
                                // Combined movement modes run asynchronously without being
                                // awaited, so this method returns before the movement finishes.
                                // Errors from that task are not observed here.
                                Task.Run(async () =>
                                {
                                    await OperacaoEmAndamento.DispMvd.Dados.ExecutarMovimentoDirecionalCombinado(DirecaoAtual);
                                });
                            }
                            else if (DirecaoAtual == Direcao.Referenciar)
                            {
                                // Referencing also runs without being awaited, and its result is
                                // not read.
                                var retorno =  Task.Run(async () =>
                                {
                                    return await OperacaoEmAndamento.DispMvd.Dados.RealizarReferenciamentoDirecional(modsControlar);
                                });
                            }
                            else
                            {
                                foreach(var mod in OperacaoEmAndamento.DispMvd.Dados.Modulos)
                                {
                                    if(modsControlar == null || modsControlar.Contains(mod.DirMotor.Mod_ID))
                                    {
                                        mod.DirMotor.EnviarComandoControle(DirecaoAtual);

                                        // Modules that need compensation get their movement motor
                                        // resent with the movement device's last direction, or
                                        // Parado if none, each time steering changes.
                                        if(mod.MovMotor.CompensacaoNecessaria == true)
                                        {
                                            var dirContraria = OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == T_Code.Mov)?.UltimaDirecao ?? Direcao.Parado;
                                            mod.MovMotor.EnviarComandoControle(dirContraria);
                                        }
                                    }
                                }
                            }
                            break;
                        case T_Code.Atu:
                                EnviarComandoAtuador(S_Code.sBIC, Comando.IDcontrolar, Comando.Comando != Keys.Escape);
                            break;
                    }

                    // Each control type keeps its own last direction, read later by Add, Subtract
                    // and compensation. Nozzle commands leave DirecaoAtual at Parado.
                    TipoControle = OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Comando.Dispositivo);
                    if (TipoControle != null)
                    {
                        TipoControle.UltimaDirecao = DirecaoAtual;
                    }
                }
                // The global last direction becomes Parado after a nozzle or Escape command, so a
                // following Up or Left is sent even if it matches the direction used before.
                UltimaDirecao = DirecaoAtual;
                // EnviaComandoMotor is reached from the timer thread, so the label update goes
                // through AtualizaConsole's Invoke path.
                AtualizaConsole(Enum.GetName(typeof(Direcao), UltimaDirecao));
            }
        }
        /// <summary>
        /// Sets a pump or nozzle's commanded state and queues its CAN message on the actuator
        /// device. Status null leaves the on/off state as it is. Valor only applies to nozzles, as
        /// an angle truncated to int. Forcar skips both operation checks.
        /// </summary>
        public static void EnviarComandoAtuador(S_Code Componente, string ID, bool? Status = null, double? Valor = null,bool Forcar=false)
        {
            if (Forcar == false)
            {
                // Without Forcar, nothing is sent before the operation starts.
                if (OperacaoEmAndamento.Iniciado == false) return;
                // Switching on needs some mandatory actuator module that lists this ID as in use.
                // Switching off or a null Status passes this check.
                if (OperacaoEmAndamento.Parametros.ModulosMandatorios.Any(x => x.Dispositivo == T_Code.Atu && x.ComponentesEmUso[ID]) == false && Status == true) return;
            }

            var DispAtu = OperacaoEmAndamento.DispAtu;
            int CanMessage = -1;
            CanMessagePosicaoDados byte_Cod = CanMessagePosicaoDados.Command1;
            byte[] CodigoMsg = null;

            switch (Componente)
            {
                case S_Code.sBMB:
                    var componente_scomp = DispAtu?.Dados?.BombasPressurizadoras?.FirstOrDefault(x => x.ID == ID);
                    if (componente_scomp != null)
                    {
                        // The new state is stored before ProtocoloComando, so the message it
                        // returns reflects this command.
                        if (Status != null) componente_scomp.ComandoAtuar = Status.Value;
                        (CanMessage, byte_Cod, CodigoMsg) = componente_scomp.ProtocoloComando();
                    }
                    break;
                case S_Code.sBIC:
                    var componente_bico = DispAtu.Dados.BicosPulverizadores.FirstOrDefault(x => x.ID == ID);
                    if (componente_bico != null)
                    {
                        // A fractional angle is truncated toward zero, so 12.9 becomes 12.
                        if (Valor != null) componente_bico.AnguloControle = (int)Valor.Value;
                        if (Status != null)
                        {
                            // Atuacoes counts every command that sets the nozzle on, including one
                            // sent while it is already on.
                            componente_bico.ComandoAtuar = Status.Value;
                            if(componente_bico.ComandoAtuar)
                                componente_bico.Atuacoes++;
                        }
                        (CanMessage, byte_Cod, CodigoMsg) = componente_bico.ProtocoloComando();
                    }

                   
                    break;
            }

            // Queued whatever the switch found. When no component matched, the defaults -1,
            // Command1 and null are what get passed.
            DispAtu.AdicionarMensagemFila(CanMessage, byte_Cod, byte_Cod, CodigoMsg);
        }
        /// <summary>
        /// Sets a signal light's behaviour, a relay's state or a servo's angle, and queues the CAN
        /// message on the sensing device. Status is dynamic and cast by component:
        /// SensorSinaleiroComportamentoModel for sLED, Estado for sRLE and int for sFRO. Only
        /// components marked Inicializado are touched.
        /// </summary>
        public static void  EnviarComandoSensoriamento(S_Code Componente, string ID, dynamic Status,bool Forcar=false)
        {
            if(Forcar == false)
            {
                var usandoDispositivo = OperacaoEmAndamento.Parametros.ModulosMandatorios.Any(x => x.Dispositivo == T_Code.Sen && x.ComponentesEmUso[ID]);
                // Without Forcar, turning a relay on or setting a servo angle above 0 needs a
                // mandatory sensing module using this ID. Short-circuiting means the casts run
                // only for the matching component type, so an sLED Status is never cast here.
                if (usandoDispositivo == false && ((Componente == S_Code.sRLE && (Estado)Status == Estado.Ligado) || (Componente == S_Code.sFRO && (int)Status > 0)))
                    return;
            }

            var DispSen = OperacaoEmAndamento.DispSen;
            int CanMessage = -1;
            CanMessagePosicaoDados byte_Cod = CanMessagePosicaoDados.Command1;
            byte[] CodigoMsg = null;
            switch (Componente)
            {
                case S_Code.sLED:
                    var componente_led = DispSen?.Dados?.Sinaleiros?.FirstOrDefault(x => x.ID == ID && x.Inicializado == true);
                    if (componente_led != null)
                    {
                        // The cast fails at runtime if Status is not that behaviour type.
                        componente_led.Comportamento = (SensorSinaleiroComportamentoModel)Status;
                        (CanMessage, byte_Cod, CodigoMsg) = componente_led.ProtocoloComando();
                    }
                    break;
                case S_Code.sRLE:
                    var componente_servo = DispSen?.Dados?.Reles?.FirstOrDefault(x => x.ID == ID && x.Inicializado == true);
                    if (componente_servo != null)
                    {
                        componente_servo.StatusControle = (Estado)Status;
                        (CanMessage, byte_Cod, CodigoMsg) = componente_servo.ProtocoloComando();
                    }
                    break;
                case S_Code.sFRO:
                    var componente_chave = DispSen?.Dados?.Servos?.FirstOrDefault(x => x.ID == ID && x.Inicializado == true);
                    if (componente_chave != null)
                    {
                        componente_chave._AnguloControle = (int)Status;
                        (CanMessage, byte_Cod, CodigoMsg) = componente_chave.ProtocoloComando();
                    }
                    break;
            }

            // As with actuators, the message is queued even when no initialised component matched.
            DispSen.AdicionarMensagemFila(CanMessage, byte_Cod, byte_Cod, CodigoMsg);
        }
        /// <summary>
        /// Writes the last direction name to the joystick form's console label. It marshals to the
        /// UI thread when called from a timer or task thread.
        /// </summary>
        private static void AtualizaConsole(string Mensagem)
        {
            if (frmInstancial.frmJoystick.lblConsole.InvokeRequired)
            {
                frmInstancial.frmJoystick.lblConsole.Invoke(new MethodInvoker(() =>
                {
                    frmInstancial.frmJoystick.lblConsole.Text = Mensagem;
                }));
            }
            else
            {
                frmInstancial.frmJoystick.lblConsole.Text = Mensagem;
            }
        }
        /// <summary>
        /// Returns false when obstacle or operator-visual stops block the key. Keys never placed in
        /// the list, including Escape, Space, Add and Subtract, always pass.
        /// </summary>
        private static bool VerificaComandoValidoSonar(Keys Comando)
        {
            // Despite its name, this collects the keys to reject.
            List<Keys> ComandosValidos = new List<Keys>();

            var visual = OperacaoEmAndamento.Parametros.DadosLeitura.OperadorVisual;
            // Refreshes the visual operator's block status before DeveParar is read, so every
            // check recomputes it.
            visual?.Resumo?.AtualizarStatusBloqueio(false);

            // A visual stop blocks forward motion only.
            if (visual?.Resumo?.DeveParar == true)
            {
                ComandosValidos.Add(Keys.Up);
            }

            // Ultrasonic stops apply only while that service is running. Each side's stop blocks
            // the key that moves toward it: front blocks Up, rear blocks Down, left blocks Left,
            // right blocks Right.
            if (UltrasonicA05Service.Iniciado == true)
            {
                if (UltrasonicA05Service.DadosLeitura.Configuracao._paradaFrontal == true)
                {
                    ComandosValidos.Add(Keys.Up);
                }
                if (UltrasonicA05Service.DadosLeitura.Configuracao._paradaTraseira == true)
                {
                    ComandosValidos.Add(Keys.Down);
                }
                if (UltrasonicA05Service.DadosLeitura.Configuracao._paradaEsquerda == true)
                {
                    ComandosValidos.Add(Keys.Left);
                }
                if (UltrasonicA05Service.DadosLeitura.Configuracao._paradaDireita == true)
                {
                    ComandosValidos.Add(Keys.Right);
                }
            }
            // Example: rear stop active and key Down gives false, which blocks the command in
            // manual mode.
            return !ComandosValidos.Any(x => x == Comando);
        }
        /// <summary>
        /// Finds the device code for a key or a button, taking the first DeParaComandos entry that
        /// matches either one. With the default Vazio button only the key can match, since no entry
        /// uses Vazio. Returns Vzo when nothing matches, so GetDispositivoComando(Keys.Up) gives
        /// Mov.
        /// </summary>
        public static T_Code GetDispositivoComando(Keys Tecla, BotoesJoystick botao = BotoesJoystick.Vazio)
        {
            var disp = DeParaComandos.FirstOrDefault(x => x.key == Tecla || x.botaoJoy == botao)?.Dispositivo ?? T_Code.Vzo;
            return disp;
        }
    }
}
