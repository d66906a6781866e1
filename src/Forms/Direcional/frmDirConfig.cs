/*
 * Edits settings on the connected Mvd device's data for the four motor modules ET, EF, DT and DF:
 * a turn direction per combo, a CAN transmit address, a mechanical slack, plus the device IP. The
 * movement type chosen in cmbTipoMovimento is written to the shared
 * Variaveis.OperacaoEmAndamento.Controle.TipoMovimento and selects which ConfigSentidos entry is
 * shown and saved. AtualizarConfiguracaoSentido copies the model into the controls, and the save
 * button copies them back before calling SalvarParametros. Controls are tied to modules by their
 * names, so renaming a control breaks that link.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Comum;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Services;

namespace LanveVio.Forms.Direcional
{
    public partial class frmDirConfig : Form
    {
        /// <summary>
        /// Looked up once, when the form is constructed; it is null if no Mvd device is connected
        /// or if that device is not a DispositivosService&lt;MovimentacaoUnificadaModel&gt;.
        /// </summary>
        private DispositivosService<MovimentacaoUnificadaModel> Disp = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == T_Code.Mvd) as DispositivosService<MovimentacaoUnificadaModel>;

        public frmDirConfig()
        {
            InitializeComponent();
        }

        private void frmDirConfig_Load(object sender, EventArgs e)
        {
            if (Disp == null) { return; }
            cmbTipoMovimento.Items.Clear();
            this.cmbTipoMovimento.Items.AddRange(Enum.GetNames(typeof(TipoMovimentoDirecional)));
            // Assigning the index raises SelectedIndexChanged, which stores the same type back
            // into the shared state and already refreshes the controls once.
            this.cmbTipoMovimento.SelectedIndex = (int)Variaveis.OperacaoEmAndamento.Controle.TipoMovimento;

            AtualizarConfiguracaoSentido();
        }

        private void AtualizarConfiguracaoSentido()
        {
            #region Sentido de Giro

            // Gathers every direction combo from the four module group boxes, in ET, EF, DT, DF
            // order.
            List<ComboBox> ListaCMB_Sentido = (from GroupBox gpb in new List<GroupBox>() { gpbET, gpbEF, gpbDT, gpbDF } from ComboBox cmb in gpb.Controls.OfType<ComboBox>() select cmb).ToList();

            foreach (ComboBox cmb in ListaCMB_Sentido)
            {
                cmb.Items.Clear();
                cmb.Items.AddRange(Enum.GetNames(typeof(Sentido)).ToArray());
                // Index 0 is the fallback shown when no module matches the combo's ID.
                cmb.SelectedIndex = 0;

                // Characters 3 and 4 of the name are the module ID; for example, "cmbETEsquerda"
                // yields "ET" and then takes the Esquerda branch below.
                ModuloMvdModel modulo = Disp.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == cmb.Name.Substring(3, 2));
                if (modulo != null)
                {
                    Sentido SentidoN_A = Sentido.Parado;

                    if (cmb.Name.Contains("Frente"))
                    {
                        SentidoN_A = modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Frente;
                    }
                    else if (cmb.Name.Contains("Tras"))
                    {
                        SentidoN_A = modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Tras;
                    }
                    else if (cmb.Name.Contains("Esquerda"))
                    {
                        SentidoN_A = modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Esquerda;
                    }
                    else if (cmb.Name.Contains("Direita"))
                    {
                        SentidoN_A = modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Direita;
                    }

                    cmb.SelectedItem = Enum.GetName(typeof(Sentido), SentidoN_A);
                    // The matching controls are found by composed name; for example, ID "DF" gives
                    // "txtDFEndereco" and "nudDFOffset".
                    TextBox txtEnderecoCAN = FuncoesGlobais.FindControlRecursive<TextBox>(gpbSentido, "txt" + modulo.Modulo_ID + "Endereco");
                    txtEnderecoCAN.Text = FuncoesGlobais.HexByteToString(modulo.DirMotor._EnderecoCAN_Tx);
                    NumericUpDown nudOffset = FuncoesGlobais.FindControlRecursive<NumericUpDown>(gpbSentido, "nud" + modulo.Modulo_ID + "Offset");
                    // Convert.ToInt32 rounds half to even, so 12.5 shows as 12. A value outside
                    // the control's -360..360 range throws an exception.
                    nudOffset.Value = Convert.ToInt32(modulo.DirMotor.FolgaMecanica);
                }
            }

            txtIP.Text = Disp.Dados.IP_Dir;

            #endregion Sentido de Giro
        }

        private void frmDirConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Hiding instead of closing keeps this instance and its Disp field alive, so the form
            // can be shown again.
            e.Cancel = true;
            this.Visible = false;
        }

        private void btnSalvarSentido_Click(object sender, EventArgs e)
        {
            if (Disp == null)
            {
                // With no device found at load time, the first click only retries the lookup and
                // fills the form. Nothing is saved until a later click.
                Disp = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == T_Code.Mvd) as DispositivosService<MovimentacaoUnificadaModel>;
                if (Disp != null) { frmDirConfig_Load(sender, e); }
                return;
            }

            #region Sentido de Giro

            List<ComboBox> ListaCMB_Sentido = (from GroupBox gpb in new List<GroupBox>() { gpbET, gpbEF, gpbDT, gpbDF } from ComboBox cmb in gpb.Controls.OfType<ComboBox>() select cmb).ToList();

            foreach (ComboBox cmb in ListaCMB_Sentido)
            {
                ModuloMvdModel modulo = Disp.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == cmb.Name.Substring(3, 2));
                if (modulo != null)
                {
                    // Casting the index back works only while Sentido's values run 0, 1, 2… in the
                    // same order that Enum.GetNames listed them at load.
                    Sentido SentidoN_A = (Sentido)cmb.SelectedIndex;

                    if (cmb.Name.Contains("Frente"))
                    {
                        modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Frente = SentidoN_A;
                    }
                    else if (cmb.Name.Contains("Tras"))
                    {
                        modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Tras = SentidoN_A;
                    }
                    else if (cmb.Name.Contains("Esquerda"))
                    {
                        modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Esquerda = SentidoN_A;
                    }
                    else if (cmb.Name.Contains("Direita"))
                    {
                        modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Direita = SentidoN_A;
                    }

                    TextBox txtEnderecoCAN = FuncoesGlobais.FindControlRecursive<TextBox>(gpbSentido, "txt" + modulo.Modulo_ID + "Endereco");
                    modulo.DirMotor._EnderecoCAN_Tx = FuncoesGlobais.StringToHexByte(txtEnderecoCAN.Text);

                    NumericUpDown nudOffset = FuncoesGlobais.FindControlRecursive<NumericUpDown>(gpbSentido, "nud" + modulo.Modulo_ID + "Offset");
                    modulo.DirMotor.FolgaMecanica = Convert.ToDouble(nudOffset.Value);
                }
            }

            Disp.Dados.IP_Dir = txtIP.Text;

            #endregion Sentido de Giro

            // The module objects were changed in place above, so this call persists exactly what
            // the controls held.
            Disp.SalvarParametros(Disp.Dados);
        }

        private void cmbTipoMovimento_SelectedIndexChanged(object sender, EventArgs e)
        {
            Variaveis.OperacaoEmAndamento.Controle.TipoMovimento = (TipoMovimentoDirecional)cmbTipoMovimento.SelectedIndex;
            // Reloading from the model replaces any direction edits not yet saved for the
            // previously chosen movement type.
            AtualizarConfiguracaoSentido();
        }
    }
}
