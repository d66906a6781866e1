/*
 * Edits the settings of the movement device found among the connected devices. These settings are
 * each module's direction of rotation for the current movement type, its CAN transmit address, its
 * brake mode and initial angle, and the motor and device-wide values. On load and whenever the
 * movement type changes, AtualizarConfiguracaoSentido copies values from the device model into the
 * controls. btnSalvar_Click copies them back into the same model objects and then persists them.
 * Controls are matched to modules by name, so the two-letter code inside each control name must
 * equal a Modulo_ID.
 */
using LanveVio.Comum;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static LanveVio.Models.Variaveis;

namespace LanveVio.Forms.Movimentacao
{
    public partial class frmMovConfig : Form
    {
        /// <summary>
        /// Looked up once, when the form instance is created; because closing only hides the form,
        /// this instance keeps whatever was found then, including null.
        /// </summary>
        DispositivosService<MovimentacaoUnificadaModel> Disp = (DispositivosService<MovimentacaoUnificadaModel>)Models.Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Models.Enums.T_Code.Mvd);

        public frmMovConfig()
        {
            this.InitializeComponent();
        }

        private void frmMovConfig_Load(object sender, EventArgs e)
        {
            // With no movement device connected the form stays empty and saving does nothing.
            if (Disp is null) { return; }

            cmbTipoMovimento.Items.Clear();
            cmbTipoMovimento.Items.AddRange(Enum.GetNames(typeof(TipoMovimentoDirecional)));
            // After Items.Clear the index is -1, so this assignment fires
            // cmbTipoMovimento_SelectedIndexChanged, which already refreshes the controls; the
            // refresh below then runs a second time. The index maps to the enum by casting, which
            // assumes its values run 0, 1, 2 in the order GetNames returns them.
            cmbTipoMovimento.SelectedIndex = (int)OperacaoEmAndamento.Controle.TipoMovimento;

            AtualizarConfiguracaoSentido();
        }

        private void AtualizarConfiguracaoSentido()
        {
            // Collects the Frente and Tras combos of the four module boxes in ET, EF, DT, DF
            // order; cmbTipoMovimento sits directly in gpbSentido and is not included.
            List<ComboBox> cmbs = gpbET.Controls.OfType<ComboBox>().ToList().Union(gpbEF.Controls.OfType<ComboBox>().ToList()).Union(gpbDT.Controls.OfType<ComboBox>().ToList()).Union(gpbDF.Controls.OfType<ComboBox>().ToList()).ToList();


            foreach (ComboBox cmb in cmbs)
            {
                cmb.Items.Clear();
                cmb.Items.AddRange(Enum.GetNames(typeof(Sentido)).ToArray());
                // Defaults to the first name so a combo whose module is absent from the device
                // data still shows a selection.
                cmb.SelectedIndex = 0;

                // Characters 3 and 4 of the name give the module code, e.g. "cmbDFFrente" gives
                // "DF"; this depends on the three-letter "cmb" prefix.
                string Mod_ID = cmb.Name.Substring(3, 2);
                ModuloMvdModel Modulo = Disp.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == Mod_ID);

                if (Modulo is not null)
                {
                    Sentido sentido = Sentido.Parado;

                    // The name suffix picks the field of the current movement type's direction
                    // set, e.g. cmbETTras shows ConfigSentidos[type].Tras of module ET.
                    if (cmb.Name.Contains("Frente"))
                    {
                        sentido = Modulo.MovMotor.ConfigSentidos[OperacaoEmAndamento.Controle.TipoMovimento].Frente;
                    }
                    else if (cmb.Name.Contains("Tras"))
                    {
                        sentido = Modulo.MovMotor.ConfigSentidos[OperacaoEmAndamento.Controle.TipoMovimento].Tras;
                    }
                    else if (cmb.Name.Contains("Esquerda"))
                    {
                        sentido = Modulo.MovMotor.ConfigSentidos[OperacaoEmAndamento.Controle.TipoMovimento].Esquerda;
                    }
                    else if (cmb.Name.Contains("Direita"))
                    {
                        sentido = Modulo.MovMotor.ConfigSentidos[OperacaoEmAndamento.Controle.TipoMovimento].Direita;
                    }

                    cmb.SelectedItem = Enum.GetName(typeof(Sentido), sentido);

                    // These controls are shared by all modules, so each match overwrites them and
                    // the form ends up showing the last matched module's values in loop order.
                    nudNumPolos.Value = Modulo.MovMotor.NumeroPolos;
                    nudRampa.Value = Modulo.MovMotor.Rampa;
                    txtTorqueMaximo.Text = $"{Modulo.MovMotor.CorrenteTorqueMaximo}";

                    TextBox txt = FuncoesGlobais.FindControlRecursive<TextBox>(gpbSentido, $"txt{Modulo.Modulo_ID}Endereco");
                    // Shows the transmit address as text; the save path converts it back with
                    // StringToHexByte.
                    txt.Text = FuncoesGlobais.HexByteToString(Modulo.MovMotor._EnderecoCAN_Tx);

                    GroupBox gpbMod_Freio = FuncoesGlobais.FindControlRecursive<GroupBox>(gpbSentido, $"gpb{Mod_ID}_Freio");
                    if (gpbMod_Freio is not null)
                    {
                        RadioButton rdbMod_Inc = gpbMod_Freio.Controls.OfType<RadioButton>().FirstOrDefault(x => x.Name == $"rdb{Mod_ID}_Inc");                        
                        RadioButton rdbMod_Dec = gpbMod_Freio.Controls.OfType<RadioButton>().FirstOrDefault(x => x.Name == $"rdb{Mod_ID}_Dec");
                        NumericUpDown nudMod_Angulo = gpbMod_Freio.Controls.OfType<NumericUpDown>().FirstOrDefault(x => x.Name == $"nud{Mod_ID}_Angulo");

                        // Inc and Dec are set as a complementary pair from the single Incremental
                        // flag.
                        rdbMod_Inc.Checked = Modulo.MovMotor.ConfigFreio.Incremental;
                        rdbMod_Dec.Checked = !Modulo.MovMotor.ConfigFreio.Incremental;

                        nudMod_Angulo.Value = Modulo.MovMotor.ConfigFreio.AnguloInicial;
                    }
                }
            }

            nudRPMMax.Value = (int)Disp.Dados.RPM_Max_MotorBLDC;
            nudReducao.Value = (int)Disp.Dados.ReducaoMotorBLDC;
            // The model stores the diameter scaled down by 1000, so 0.355 displays as 355.
            nudDiametroRoda.Value = (int)(Disp.Dados.DiametroRoda * 1000);
            txtIP.Text = Disp.Dados.IP_Mov;
        }

        private void frmMovConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the close and hiding keeps this instance and its controls for the next
            // time it is shown.
            e.Cancel = true;
            this.Visible = false;
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            if (Disp is null) { return; }

            if (!int.TryParse(txtTorqueMaximo.Text, out int torqueMaximo)) { return; }

            List<ComboBox> cmbs = gpbET.Controls.OfType<ComboBox>().ToList().Union(gpbEF.Controls.OfType<ComboBox>().ToList()).Union(gpbDT.Controls.OfType<ComboBox>().ToList()).Union(gpbDF.Controls.OfType<ComboBox>().ToList()).ToList();

            foreach (ComboBox cmb in cmbs)
            {
                ModuloMvdModel Modulo = Disp.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == cmb.Name.Substring(3, 2));

                if (Modulo is not null)
                {
                    // Casting the index back relies on the items being the Sentido names in the
                    // order loaded by AtualizarConfiguracaoSentido.
                    Sentido sentido = (Sentido)cmb.SelectedIndex;

                    if (cmb.Name.Contains("Frente"))
                    {
                        // Only the entry for the currently selected movement type is written;
                        // directions stored for other types stay as they were.
                        Modulo.MovMotor.ConfigSentidos[OperacaoEmAndamento.Controle.TipoMovimento].Frente = sentido;
                    }
                    else if (cmb.Name.Contains("Tras"))
                    {
                        Modulo.MovMotor.ConfigSentidos[OperacaoEmAndamento.Controle.TipoMovimento].Tras = sentido;
                    }
                    else if (cmb.Name.Contains("Esquerda"))
                    {
                        Modulo.MovMotor.ConfigSentidos[OperacaoEmAndamento.Controle.TipoMovimento].Esquerda = sentido;
                    }
                    else if (cmb.Name.Contains("Direita"))
                    {
                        Modulo.MovMotor.ConfigSentidos[OperacaoEmAndamento.Controle.TipoMovimento].Direita = sentido;
                    }

                    // The same shared values are written to every matched module, so all modules
                    // end with identical poles, ramp and torque.
                    Modulo.MovMotor.NumeroPolos = Convert.ToInt32(nudNumPolos.Value);
                    Modulo.MovMotor.Rampa = Convert.ToInt32(nudRampa.Value);
                    // The torque text was parsed before the loop, so no module is changed when it
                    // is empty or non-numeric.
                    Modulo.MovMotor.CorrenteTorqueMaximo = torqueMaximo;

                    TextBox txt = FuncoesGlobais.FindControlRecursive<TextBox>(gpbSentido, $"txt{Modulo.Modulo_ID}Endereco");                    
                    Modulo.MovMotor._EnderecoCAN_Tx = FuncoesGlobais.StringToHexByte(txt.Text);


                    GroupBox gpbMod_Freio = FuncoesGlobais.FindControlRecursive<GroupBox>(gpbSentido, $"gpb{Modulo.Modulo_ID}_Freio");
                    if (gpbMod_Freio is not null)
                    {
                        RadioButton rdbMod_Inc = gpbMod_Freio.Controls.OfType<RadioButton>().FirstOrDefault(x => x.Name == $"rdb{Modulo.Modulo_ID}_Inc");
                        RadioButton rdbMod_Dec = gpbMod_Freio.Controls.OfType<RadioButton>().FirstOrDefault(x => x.Name == $"rdb{Modulo.Modulo_ID}_Dec");
                        NumericUpDown nudMod_Angulo = gpbMod_Freio.Controls.OfType<NumericUpDown>().FirstOrDefault(x => x.Name == $"nud{Modulo.Modulo_ID}_Angulo");

                        Modulo.MovMotor.ConfigFreio.Incremental = rdbMod_Inc.Checked;
                        Modulo.MovMotor.ConfigFreio.AnguloInicial = (int)nudMod_Angulo.Value;

                        // The brake mode is mirrored onto the first sensor-device servo whose ID
                        // contains the module code.
                        SensorServoModel servo = OperacaoEmAndamento.DispSen.Dados.Servos.FirstOrDefault(x => x.ID.Contains(Modulo.Modulo_ID));

                        if (servo is not null)
                        {
                            servo.Incremental = rdbMod_Inc.Checked;
                        }
                    }
                }
            }

            Disp.Dados.RPM_Max_MotorBLDC = Convert.ToInt32(nudRPMMax.Value);
            Disp.Dados.ReducaoMotorBLDC = Convert.ToInt32(nudReducao.Value);
            // Reverses the load scaling: 355 becomes 0.355, dividing as decimal before converting
            // to double.
            Disp.Dados.DiametroRoda = Convert.ToDouble(nudDiametroRoda.Value / 1000m);
            Disp.Dados.IP_Mov = txtIP.Text;


            // Persists the whole device model once, after all modules and device-wide fields are
            // updated.
            Disp.SalvarParametros(Disp.Dados);
        }

        private void cmbTipoMovimento_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Updates the shared current movement type, which also decides which ConfigSentidos
            // entry a later save writes; the refresh discards unsaved edits in the direction
            // combos.
            OperacaoEmAndamento.Controle.TipoMovimento = (TipoMovimentoDirecional)cmbTipoMovimento.SelectedIndex;
            AtualizarConfiguracaoSentido();
        }
    }
}
