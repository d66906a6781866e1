/*
 * Builds and manages the Windows Forms panel for one CAN device whose settings model is T, and
 * keeps that model in step with the panel. CarregarParametrosModulos loads the settings from the
 * parameters file and creates the configuration form. InstanciarDispositivo then reads those
 * settings to build a GroupBox with a sampling-rate box, a checked list of the device's items and
 * send and receive areas. Edits made in the panel write straight into Dados, which
 * SalvarParametros serializes to JSON and EnviarProtocolosConfiguracao turns into queued CAN
 * messages. Loading has to come before building: otherwise the list, status label and config
 * button reflect a fresh T and no form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Forms;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Services;
using Newtonsoft.Json;

namespace LanveVio.Comum
{
    /// <summary>
    /// Generic over the settings model T. The new() constraint lets Dados start as a fresh
    /// instance, and the explicit interface property exposes the same object typed as the base
    /// model.
    /// </summary>
    public class DispositivosService<T> : IDispositivosService where T : DispositivoBaseModel, new()
    {
        public string _Nome { get; set; }
        public string _Descricao { get; set; }
        /// <summary>
        /// The rate has no backing field of its own and is read from and written to Dados. Writing
        /// through the local works because T is constrained to the DispositivoBaseModel class, so
        /// the local refers to the same object as Dados.
        /// </summary>
        public int _TaxaAmostragem
        {
            get
            {
                return (Dados._TaxaAmostragem);
            }
            set
            {
                T alterar = Dados;
                alterar._TaxaAmostragem = value;
            }
        }

        /// <summary>
        /// Takes the creation time from this device's entry in SerialService.DispositivosMapeados.
        /// When no entry matches, it returns the current time, so the value changes on every read
        /// until the device is mapped.
        /// </summary>
        public DateTime CriadoEm => SerialService.DispositivosMapeados.FirstOrDefault(x => x.Dispositivo == Dispositivo)?.CriadoEm ?? DateTime.Now;

        public GroupBox gpbItem { get; set; }
        public NumericUpDown nudAmostragem { get; set; }
        public Label lblStatus { get; set; }

        public TextBox txtEnvios { get; set; }
        public RichTextBox txaConsole { get; set; }

        public int _index { get; set; }

        /// <summary>
        /// Starts as Vzo, which falls into the default branch of CarregarParametrosModulos, so
        /// nothing is loaded until a real code is assigned.
        /// </summary>
        public T_Code Dispositivo { get; set; } = T_Code.Vzo;
        /// <summary>
        /// Each entry is one DispositivoLogModel serialized to JSON by SalvarLog.
        /// </summary>
        public List<string> Logs { get; set; } = [];

        public readonly object _logsLock = new();

        public T Dados { get; set; } = new T();
        /// <summary>
        /// The setter casts to T, so assigning a model of another concrete type through the
        /// interface throws InvalidCastException.
        /// </summary>
        DispositivoBaseModel IDispositivosService.Dados { get => Dados; set => Dados = (T)value; }

        public Form frmConfig { get; set; }
        public Form frmPin { get; set; }

        /// <summary>
        /// Appends the serialized entry, then hands the whole accumulated list to
        /// RegistrarLogDispositivo together with the device code, the ".json" extension and 100.
        /// </summary>
        private void SalvarLog(DispositivoLogModel Log)
        {
            Logs.Add(JsonConvert.SerializeObject(Log));
            VariaveisOperacao.RegistrarLogDispositivo(Logs, Dispositivo, ".json", 100);
        }

        /// <summary>
        /// The payload puts ID_Num first, cast to a single byte, followed by any extra bytes. For
        /// example, ID_Num 3 with dados {10, 20} gives {3, 10, 20}. Because the cast is unchecked,
        /// ID_Num 300 is sent as 44. A null dados sends only the ID byte.
        /// </summary>
        public void AdicionarMensagemFila(int ID_Num, CanMessagePosicaoDados PosicaoTx, CanMessagePosicaoDados PosicaoRx, byte[] dados = null, bool get = true)
        {
            List<byte> dadosFinal = [(byte)ID_Num];
            if (dados != null)
            {
                dadosFinal.AddRange(dados);
            }

            // The Tx and Rx CAN addresses come from Dados, so the settings must already be loaded
            // when messages are queued.
            CanManager.CanService.AdicionarMensagemNaFila(Dispositivo, Dados._EnderecoCAN_Tx, Dados._EnderecoCAN_Rx, (byte)PosicaoTx, (byte)PosicaoRx, dadosFinal.ToArray(), get);
        }
        /// <summary>
        /// Creates every control for this device and returns the group box. gpbItem has to exist
        /// before AtualizaIndex runs, because that method reads gpbItem.Location.
        /// </summary>
        public Control InstanciarDispositivo(int index)
        {
            frmPin = new frmPinout(Dispositivo);

            gpbItem = new GroupBox
            {
                Name = "gpb" + _Nome,
                Text = _Nome,
                Location = new()
                {
                    X = 13,
                    Y = 0,
                },
                Size = new()
                {
                    Height = 251,
                    Width = 580,
                }
            };

            // Places the box from the index. For example, index 2 gives Y = 220 + 2 * 210 = 640.
            AtualizaIndex(index);

            Label lblPor = new()
            {
                Name = "lbl" + _Nome + "Por",
                Text = "Porta",
                Location = new()
                {
                    X = 28,
                    Y = 27,
                },
                Size = new()
                {
                    Height = 17,
                    Width = 42,
                },
            };
            Label lblBau = new()
            {
                Name = "lbl" + _Nome + "Bau",
                Text = "Baud Rate",
                Location = new()
                {
                    X = 28,
                    Y = 74,
                },
                Size = new()
                {
                    Height = 17,
                    Width = 75,
                },
            };
            Label lblAmo = new()
            {
                Name = "lbl" + _Nome + "Amo",
                Text = "Amostragem (ms)",
                Location = new()
                {
                    X = 31,
                    Y = 124,
                },
                Size = new()
                {
                    Height = 17,
                    Width = 100,
                },
            };
            // The initializer sets Minimum, then Maximum, then Value, in that order. NumericUpDown
            // throws ArgumentOutOfRangeException if the stored rate lies outside 0 to 99999. The
            // value is set before the handler is attached, so building the panel does not run
            // nudAmostragem_ValueChanged.
            NumericUpDown nudAmo = new()
            {
                Name = "nud" + _Nome + "Amo",
                Minimum = 0,
                Maximum = 99999,
                Value = Dados._TaxaAmostragem,

                Location = new()
                {
                    X = 31,
                    Y = 144,
                },
                Size = new()
                {
                    Height = 24,
                    Width = 89,
                }
            };
            nudAmostragem = nudAmo;
            // Detaching before attaching keeps exactly one subscription per handler. The same
            // pattern is used for the list, text box and buttons below.
            nudAmostragem.ValueChanged -= new EventHandler(nudAmostragem_ValueChanged);
            nudAmostragem.ValueChanged += new EventHandler(nudAmostragem_ValueChanged);

            // The status text is decided once, from ConexaoAtiva at build time.
            Label lblSta = new()
            {
                Name = "lbl" + _Nome + "Sta",
                Text = Dados.ConexaoAtiva ? "Conectado" : "Desconectado",
                Location = new()
                {
                    X = 28,
                    Y = 231,
                },
                Size = new()
                {
                    Height = 17,
                    Width = 100,
                }
            };
            lblStatus = lblSta;
            // Picks the list heading: Sen gives "Sensores", Atu gives "Atuadores", any code in
            // SerialService.DispositivosMotores gives "Motores", and everything else gives
            // "Dispositivos".
            Label lblDisp = new()
            {
                Name = "lbl" + _Nome + "Disp",
                Text = Dispositivo == T_Code.Sen ? "Sensores" : Dispositivo == T_Code.Atu ? "Atuadores" : SerialService.DispositivosMotores.Any(x => x == Dispositivo) == true ? "Motores" : "Dispositivos",
                Location = new()
                {
                    X = 135,
                    Y = 27,
                },
                Size = new()
                {
                    Height = 17,
                    Width = 100,
                },
            };
            CheckedListBox clbDis = new()
            {
                Name = "clb" + _Nome,
                Location = new()
                {
                    X = 135,
                    Y = 45,
                },
                Size = new()
                {
                    Height = 125,
                    Width = 100,
                },
            };
            // The list is filled only when both the model type and the device code match.
            // Otherwise it stays empty. Each item's text is an ID, and its check state mirrors the
            // model flag. The ItemCheck handler is attached only after filling, so these
            // SetItemChecked calls do not write back into the model.
            if (Dados is SensoriamentoModel configSen && Dispositivo == T_Code.Sen)
            {
                clbDis.Items.Clear();
                foreach (var Sensor in configSen.Sensores)
                {
                    clbDis.Items.Add(Sensor.ID);
                    clbDis.SetItemChecked(clbDis.Items.Count - 1, Sensor.Aferir);
                }
                foreach (var Rele in configSen.Reles)
                {
                    clbDis.Items.Add(Rele.ID);
                    clbDis.SetItemChecked(clbDis.Items.Count - 1, Rele.Controlar);
                }
                foreach (var Servo in configSen.Servos)
                {
                    clbDis.Items.Add(Servo.ID);
                    clbDis.SetItemChecked(clbDis.Items.Count - 1, Servo.Controlar);
                }
            }
            else if (Dados is AtuadorModel configAtu && Dispositivo == T_Code.Atu)
            {
                clbDis.Items.Clear();
                // Copies each collection into a new list and enumerates the copy instead of the
                // model collection.
                List<AtuadorBombaModel> bombas = [.. configAtu.BombasPressurizadoras];
                foreach (var Bomba in bombas)
                {
                    clbDis.Items.Add(Bomba.ID.ToString());
                    clbDis.SetItemChecked(clbDis.Items.Count - 1, Bomba.Comandar);
                }
                List<AtuadorBicoModel> bicos = [.. configAtu.BicosPulverizadores];
                foreach (var Bico in bicos)
                {
                    clbDis.Items.Add(Bico.ID.ToString());
                    clbDis.SetItemChecked(clbDis.Items.Count - 1, Bico.Comandar);
                }
                List<SensorModel> sensoresAtu = [.. configAtu.Sensores];
                foreach (var Sensor in sensoresAtu)
                {
                    clbDis.Items.Add(Sensor.ID.ToString());
                    clbDis.SetItemChecked(clbDis.Items.Count - 1, Sensor.Aferir);
                }
            }
            else if (Dados is MovimentacaoUnificadaModel configMvd && Dispositivo == T_Code.Mvd)
            {
                clbDis.Items.Clear();
                foreach (var Modulo in configMvd.Modulos)
                {
                    // Each module adds two items, its movement motor and its direction motor,
                    // labelled "module motor". For example, module 1 with motor 2 gives "1 2".
                    // clbDispositivos_ItemCheck rebuilds the same strings to match them, so both
                    // formats must stay identical.
                    clbDis.Items.Add($"{Modulo.Modulo_ID} {Modulo.MovMotor.ID}");
                    clbDis.SetItemChecked(clbDis.Items.Count - 1, Modulo.MovMotor.Comandar);
                    clbDis.Items.Add($"{Modulo.Modulo_ID} {Modulo.DirMotor.ID}");
                    clbDis.SetItemChecked(clbDis.Items.Count - 1, Modulo.DirMotor.Comandar);
                }
            }
            clbDis.ItemCheck -= new ItemCheckEventHandler(clbDispositivos_ItemCheck);
            clbDis.ItemCheck += new ItemCheckEventHandler(clbDispositivos_ItemCheck);

            Label lblEnv = new()
            {
                Name = "lbl" + _Nome + "Env",
                Text = "Enviar dados",
                Location = new()
                {
                    X = 255,
                    Y = 27,
                },
                Size = new()
                {
                    Height = 17,
                    Width = 75,
                }
            };
            // Read-only, but KeyDown still fires, so txtEnvios_KeyDown runs on keys pressed in it.
            txtEnvios = new()
            {
                Name = "txt" + _Nome,
                Text = "",
                Location = new()
                {
                    X = 255,
                    Y = 47,
                },
                Size = new()
                {
                    Height = 24,
                    Width = 215,
                },
                ReadOnly = true,
            };
            txtEnvios.KeyDown -= new KeyEventHandler(txtEnvios_KeyDown);
            txtEnvios.KeyDown += new KeyEventHandler(txtEnvios_KeyDown);
            Label lblRec = new()
            {
                Name = "lbl" + _Nome + "Rec",
                Text = "Dados recebidos",
                Location = new()
                {
                    X = 255,
                    Y = 74,
                },
                Size = new()
                {
                    Height = 17,
                    Width = 100,
                }
            };
            txaConsole = new()
            {
                Name = "txa" + _Nome,
                Text = "",
                Location = new()
                {
                    X = 255,
                    Y = 94,
                },
                Size = new()
                {
                    Height = 141,
                    Width = 300,
                },
                ReadOnly = true,
            };
            Button btnCfg = new()
            {
                Name = "btn" + _Nome + "Config",
                Text = "Configuração",
                Location = new()
                {
                    X = 135,
                    Y = 170,
                },
                Size = new()
                {
                    Height = 24,
                    Width = 89,
                }
            };
            btnCfg.Click -= new EventHandler(btnConfig_Click);
            btnCfg.Click += new EventHandler(btnConfig_Click);
            // Enabled only when a config form exists. CarregarParametrosModulos creates one only
            // for Sen, Atu and Mvd.
            btnCfg.Enabled = frmConfig != null;

            Button btpPin = new()
            {
                Name = "btn" + _Nome + "Pinout",
                Text = "Pinout",
                Location = new()
                {
                    X = 135,
                    Y = 201,
                },
                Size = new()
                {
                    Height = 24,
                    Width = 89,
                }
            };
            btpPin.Click -= new EventHandler(btnPinout_Click);
            btpPin.Click += new EventHandler(btnPinout_Click);

            gpbItem.Controls.Add(lblPor);
            gpbItem.Controls.Add(lblBau);
            gpbItem.Controls.Add(lblAmo);
            gpbItem.Controls.Add(nudAmostragem);
            gpbItem.Controls.Add(lblDisp);
            gpbItem.Controls.Add(clbDis);

            gpbItem.Controls.Add(lblStatus);

            gpbItem.Controls.Add(lblEnv);
            gpbItem.Controls.Add(txtEnvios);
            gpbItem.Controls.Add(lblRec);
            gpbItem.Controls.Add(txaConsole);

            gpbItem.Controls.Add(btnCfg);
            gpbItem.Controls.Add(btpPin);
            return gpbItem;
        }

        /// <summary>
        /// Each click creates and shows a new frmPinout, which replaces the instance held in
        /// frmPin. InstanciarDispositivo has already set frmPin, so the null check passes after the
        /// panel is built.
        /// </summary>
        private void btnPinout_Click(object sender, EventArgs e)
        {
            if (frmPin != null)
            {
                frmPin = new frmPinout(Dispositivo);
                frmPin.Show();
            }
        }

        /// <summary>
        /// Shows the single form instance created in CarregarParametrosModulos, so its state
        /// persists between clicks.
        /// </summary>
        private void btnConfig_Click(object sender, EventArgs e)
        {
            if (frmConfig != null)
            {
                frmConfig.Show();
            }
        }

        /// <summary>
        /// ItemCheck fires before the box changes state, so CheckedItems would still hold the old
        /// selection. The handler detaches itself, applies e.NewValue at once, and then reattaches,
        /// so its own SetItemCheckState call does not re-enter it.
        /// </summary>
        private void clbDispositivos_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ((CheckedListBox)sender).ItemCheck -= new ItemCheckEventHandler(clbDispositivos_ItemCheck);
            ((CheckedListBox)sender).SetItemCheckState(e.Index, e.NewValue);
            ((CheckedListBox)sender).ItemCheck += new ItemCheckEventHandler(clbDispositivos_ItemCheck);

            switch (Dispositivo)
            {
                case T_Code.Sen:
                    if (Dados is SensoriamentoModel configSen)
                    {
                        // Clears every flag first and then sets only those whose ID is checked, so
                        // the model ends up matching the list exactly. Items are matched by ID in
                        // the order sensors, relays, servos. If a sensor and a relay share an ID,
                        // only the sensor is set.
                        configSen.Sensores.ForEach(x => x.Aferir = false);
                        configSen.Reles.ForEach(x => x.Controlar = false);
                        configSen.Servos.ForEach(x => x.Controlar = false);
                        foreach (var Item in ((CheckedListBox)sender).CheckedItems)
                        {
                            if (configSen.Sensores.Any(x => x.ID == Item.ToString()))
                            {
                                configSen.Sensores.First(x => x.ID == Item.ToString()).Aferir = true;
                            }
                            else if (configSen.Reles.Any(x => x.ID == Item.ToString()))
                            {
                                configSen.Reles.First(x => x.ID == Item.ToString()).Controlar = true;
                            }
                            else if (configSen.Servos.Any(x => x.ID == Item.ToString()))
                            {
                                configSen.Servos.First(x => x.ID == Item.ToString()).Controlar = true;
                            }
                        }
                    }
                    break;
                case T_Code.Atu:
                    if (Dados is AtuadorModel configAtu)
                    {
                        // Same clear-then-set scheme, but matching is tried in the order nozzles,
                        // sensors, pumps, which differs from the order the list was filled.
                        configAtu.BicosPulverizadores.ForEach(x => x.Comandar = false);
                        configAtu.Sensores.ForEach(x => x.Aferir = false);
                        configAtu.BombasPressurizadoras.ForEach(x => x.Comandar = false);

                        foreach (var Item in ((CheckedListBox)sender).CheckedItems)
                        {
                            if (configAtu.BicosPulverizadores.Any(x => x.ID == Item.ToString()))
                            {
                                configAtu.BicosPulverizadores.FirstOrDefault(x => x.ID == Item.ToString()).Comandar = true;
                            }
                            else if (configAtu.Sensores.Any(x => x.ID == Item.ToString()))
                            {
                                configAtu.Sensores.FirstOrDefault(x => x.ID == Item.ToString()).Aferir = true;
                            }
                            else if (configAtu.BombasPressurizadoras.Any(x => x.ID == Item.ToString()))
                            {
                                configAtu.BombasPressurizadoras.FirstOrDefault(x => x.ID == Item.ToString()).Comandar = true;
                            }
                        }
                    }
                    break;
                case T_Code.Mvd:
                    if(Dados is MovimentacaoUnificadaModel configMvd)
                    {
                        // Each motor's flag is assigned directly from whether its "module motor"
                        // string is among the checked items, so no separate clearing pass is
                        // needed here.
                        foreach(var dispositivo in configMvd.Modulos)
                        {
                            bool movimentar = ((CheckedListBox)sender).CheckedItems.Cast<object>().Any(x => x.ToString() == $"{dispositivo.Modulo_ID} {dispositivo.MovMotor.ID}");
                            dispositivo.MovMotor.Comandar = movimentar;

                            bool direcao = ((CheckedListBox)sender).CheckedItems.Cast<object>().Any(x => x.ToString() == $"{dispositivo.Modulo_ID} {dispositivo.DirMotor.ID}");
                            dispositivo.DirMotor.Comandar = direcao;
                        }
                    }
                    break;
            }

            var Protocolos = Dados.ProtocoloConfiguracao(true);
        }

        /// <summary>
        /// With the default of zero decimal places the control holds a whole number, so
        /// Convert.ToInt32 gives it exactly. The value is written into the shared Dados.
        /// </summary>
        private void nudAmostragem_ValueChanged(object sender, EventArgs e)
        {
            T alteracao = Dados;
            alteracao._TaxaAmostragem = Convert.ToInt32(((NumericUpDown)sender).Value);
        }

        /// <summary>
        /// Acts only on Enter with non-empty text. The text must contain at least one '¬'.
        /// Otherwise Split returns a single part and index [1] throws IndexOutOfRangeException. The
        /// first two parts are taken, then the box is cleared and refocused.
        /// </summary>
        private void txtEnvios_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && txtEnvios.Text != "")
            {
                string Protocolo = txtEnvios.Text.Split('¬')[0];
                string Protocolo2 = txtEnvios.Text.Split('¬')[1];
                txtEnvios.Text = "";
                txtEnvios.Focus();
            }
        }

        /// <summary>
        /// Stacks the device panels 210 apart, starting at Y 220, and keeps the current X. It
        /// requires gpbItem to have been created.
        /// </summary>
        public void AtualizaIndex(int index)
        {
            _index = index;
            gpbItem.Location = new()
            {
                X = gpbItem.Location.X,
                Y = 220 + _index * 210,
            };
        }

        /// <summary>
        /// Each tuple from the model becomes one queued message. The Rx position is always Status
        /// and the get flag is false.
        /// </summary>
        public void EnviarProtocolosConfiguracao(bool Conectar = true)
        {
            List<(int Endereco, CanMessagePosicaoDados PosicaoTx, byte[] dados)> protocolos = Dados.ProtocoloConfiguracao(Conectar);

            foreach (var protocolo in protocolos)
            {
                AdicionarMensagemFila(protocolo.Endereco, protocolo.PosicaoTx, CanMessagePosicaoDados.Status, protocolo.dados, false);
            }
        }

        public void SalvarParametros(DispositivoBaseModel newConfig)
        {
            // Default path, for example "parametersSen.par" under CaminhoParametros when the code
            // is Sen. It is replaced by the versioned file's full path when VersionamentoService
            // returns one.
            string filePath = Variaveis.CaminhoParametros + "parameters" + Enum.GetName(typeof(T_Code), Dispositivo) + ".par";
            
            VersaoArquivoModel Versao = VersionamentoService.ArquivoParametros(Dispositivo);
            if (Versao != null)
            {
                filePath = Versao.CaminhoCompleto;
            }

            // Calls newConfig.LimparDados with the current Dados before serializing, so newConfig
            // is changed by this call.
            newConfig.LimparDados(Dados);

            // Write errors are caught and only reported on the console with the module's Tx
            // address, so the caller is not told that saving failed.
            try { File.WriteAllText(filePath, JsonConvert.SerializeObject(newConfig)); }
            catch (Exception)
            {
                Console.WriteLine($"Erro ao salvar parametrizacao para o modulo de endereco {newConfig._EnderecoCAN_Tx}");
            }
        }

        /// <summary>
        /// empty is dynamic, so returning it is converted to T at run time. When no versioned file
        /// is known, the defaults are returned without touching the disk.
        /// </summary>
        private T CarregarParametros(dynamic empty)
        {
            VersaoArquivoModel Versao = VersionamentoService.ArquivoParametros(Dispositivo);
            if (Versao != null)
            {
                string filePath = Versao.CaminhoCompleto;

                // A missing file is first created from the defaults, so the read below always
                // finds content.
                if (!File.Exists(filePath))
                {
                    File.WriteAllText(filePath, JsonConvert.SerializeObject(empty));
                }

                string jsonData = File.ReadAllText(filePath);
                T config = default;
                // On a deserialization error the file is overwritten with the defaults, and the
                // method calls itself to read those defaults back.
                try { config = JsonConvert.DeserializeObject<T>(jsonData); }
                catch
                {
                    File.WriteAllText(filePath, JsonConvert.SerializeObject(empty));
                    return CarregarParametros(empty);
                }
                return config;
            }
            else
            {
                return empty;
            }
        }

        /// <summary>
        /// For each supported code, this loads the settings into Dados, creates the config form,
        /// and loads the pinout. The pinout goes into the model class's static Pinout, which is
        /// shared by every instance of that model.
        /// </summary>
        public void CarregarParametrosModulos()
        {
            switch (Dispositivo)
            {
                case T_Code.Sen:
                    Dados = CarregarParametros(SensoriamentoModel.CarregarParametrosIniciais());
                    frmConfig = new Forms.Sensoriamento.frmSenConfig();
                    ((Forms.Sensoriamento.frmSenConfig)frmConfig).Dispositivo = T_Code.Sen;
                    SensoriamentoModel.Pinout = PinoutModel.CarregarPinout(Dispositivo);
                    break;
                case T_Code.Atu:
                    Dados = CarregarParametros(AtuadorModel.CarregarParametrosIniciais());
                    frmConfig = new Forms.Atuador.frmAtuConfig();
                    AtuadorModel.Pinout = PinoutModel.CarregarPinout(Dispositivo);
                    break;
                case T_Code.Mvd:
                    Dados = CarregarParametros(MovimentacaoUnificadaModel.CarregarParametrosIniciais());
                    frmConfig = new frmMvdConfig();
                    ModuloMvdModel.Pinout = PinoutModel.CarregarPinout(Dispositivo);
                    break;
                default:
                    // Other codes have no settings to load.
                    return;
            }
            // Clears the readings of the settings just loaded.
            Dados.LimparDados(Dados);
        }
    }
}
