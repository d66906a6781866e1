/*
 * Edits, for each module of the connected Mvd device, the Sentido values for the current movement
 * type, plus the transmit address, FolgaMecanica, OffsetAnguloReal and UsarAnguloSensor. On load
 * the movement-type list is filled and the panel is refreshed from the module models. Changing the
 * movement type writes it to the shared operation state and refreshes again. Saving copies the
 * controls back into the same module objects and then hands the whole data object to the service.
 * Each combo box is tied to its module by the two letters after "cmb" in its name, and the other
 * controls are found by names built from that ID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Comum;
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Services;

namespace LanveVio.Forms.Direcional
{
    public class frmDirConfig : Form
    {
        private GroupBox gpbSentido;
        private Button btnSalvarSentido;
        private GroupBox gpbDF;
        private ComboBox cmbDFDireita;
        private ComboBox cmbDFEsquerda;
        private Label lblDFEsquerda;
        private Label lblDFDireita;
        private GroupBox gpbEF;
        private ComboBox cmbEFDireita;
        private ComboBox cmbEFEsquerda;
        private Label lblEFEsquerda;
        private Label lblEFDireita;
        private GroupBox gpbDT;
        private ComboBox cmbDTDireita;
        private ComboBox cmbDTEsquerda;
        private Label lblDTEsquerda;
        private Label lblDTDireita;
        private GroupBox gpbET;
        private ComboBox cmbETDireita;
        private ComboBox cmbETEsquerda;
        private Label lblETEsquerda;
        private Label lblETDireita;
        private NumericUpDown nudDFOffset;
        private Label lblDFOffset;
        private NumericUpDown nudEFOffset;
        private Label lblEFOffset;
        private NumericUpDown nudDTOffset;
        private Label lblDTOffset;
        private NumericUpDown nudETOffset;
        private Label lblETOffset;
        private Label label3;
        private TextBox txtDTEndereco;
        private Label label2;
        private TextBox txtDFEndereco;
        private Label label4;
        private TextBox txtEFEndereco;
        private Label label1;
        private TextBox txtETEndereco;
        private ComboBox cmbTipoMovimento;
        private Label lblTipoMovimento;
        private Label lblIP;
        private TextBox txtIP;
        private Label label5;
        private TextBox txtDFOffsetAngulo;
        private Label label6;
        private TextBox txtEFOffsetAngulo;
        private Label label8;
        private TextBox txtDTOffsetAngulo;
        private Label label7;
        private TextBox txtETOffsetAngulo;
        private CheckBox chbDFUsar;
        private CheckBox chbEFUsar;
        private CheckBox chbDTUsar;
        private CheckBox chbETUsar;

        /// <summary>
        /// Resolved once, when the form is built: the first connected device whose Dispositivo is
        /// T_Code.Mvd, cast to the typed service. With no such device it is null, so Load and Save
        /// return early and the form stays empty.
        /// </summary>
        private DispositivosService<MovimentacaoUnificadaModel> Disp = (DispositivosService<MovimentacaoUnificadaModel>)Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == T_Code.Mvd);

        private System.ComponentModel.IContainer components = null;

        public frmDirConfig()
        {
            InitializeComponent();
        }

        private void frmDirConfig_Load(object sender, EventArgs e)
        {
            if (Disp is null) return;

            this.cmbTipoMovimento.Items.Clear();
            this.cmbTipoMovimento.Items.AddRange(Enum.GetNames(typeof(TipoMovimentoDirecional)));
            // Setting the index from -1 raises SelectedIndexChanged, which writes the same value
            // back and refreshes, so the call below refreshes a second time. Using the enum value
            // as an index assumes TipoMovimentoDirecional values run from zero in the order
            // Enum.GetNames lists them.
            cmbTipoMovimento.SelectedIndex = (int)Variaveis.OperacaoEmAndamento.Controle.TipoMovimento;
            AtualizarConfiguracaoSentido();
        }

        private void AtualizarConfiguracaoSentido()
        {
            // Union gathers the combo boxes of all four group boxes. Each group holds a Direita
            // and an Esquerda combo, so there are eight.
            List<ComboBox> listacmbDirecaoMotor =
                gpbET.Controls.OfType<ComboBox>().ToList()
                .Union(gpbEF.Controls.OfType<ComboBox>().ToList())
                .Union(gpbDT.Controls.OfType<ComboBox>().ToList())
                .Union(gpbDF.Controls.OfType<ComboBox>().ToList()).ToList();

            foreach (ComboBox cmb in listacmbDirecaoMotor)
            {
                cmb.Items.Clear();
                cmb.Items.AddRange(Enum.GetNames(typeof(Sentido)).ToArray());
                // Index 0 is what stays shown when no module matches the combo's name.
                cmb.SelectedIndex = 0;
                // Substring(3, 2) takes the module ID from the name, e.g. "cmbDFEsquerda" gives
                // "DF".
                ModuloMvdModel Modulo = Disp.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == cmb.Name.Substring(3, 2));
                if (Modulo != null)
                {
                    Sentido DirMotor = Sentido.Parado;
                    // The first word found in the name picks the field. For example,
                    // "cmbETDireita" matches only "Direita" and reads
                    // ConfigSentidos[TipoMovimento].Direita. A name matching none of the words
                    // keeps Parado.
                    if (cmb.Name.Contains("Frente"))
                        DirMotor = Modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Frente;
                    else if (cmb.Name.Contains("Tras"))
                        DirMotor = Modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Tras;
                    else if (cmb.Name.Contains("Esquerda"))
                        DirMotor = Modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Esquerda;
                    else if (cmb.Name.Contains("Direita"))
                        DirMotor = Modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Direita;
                    cmb.SelectedItem = Enum.GetName(typeof(Sentido), DirMotor);
                    // Names are built from the module ID, e.g. "txtDFEndereco". These per-module
                    // controls are rewritten once per combo, so twice per module with the same
                    // values.
                    TextBox txtboxEnderecoTx = FuncoesGlobais.FindControlRecursive<TextBox>(gpbSentido, "txt" + Modulo.Modulo_ID + "Endereco");
                    txtboxEnderecoTx.Text = FuncoesGlobais.HexByteToString(Modulo.DirMotor._EnderecoCAN_Tx);
                    NumericUpDown nudTextOffset = FuncoesGlobais.FindControlRecursive<NumericUpDown>(gpbSentido, "nud" + Modulo.Modulo_ID + "Offset");
                    // Convert.ToInt32 rounds FolgaMecanica to the nearest integer, with halves
                    // going to the even one. The control accepts -360 to 360 and throws on
                    // anything outside that.
                    nudTextOffset.Value = Convert.ToInt32(Modulo.DirMotor.FolgaMecanica);

                    TextBox newtxtOffsetAngulo = FuncoesGlobais.FindControlRecursive<TextBox>(gpbSentido, "txt" + Modulo.Modulo_ID + "OffsetAngulo");
                    newtxtOffsetAngulo.Text = Modulo.DirMotor.OffsetAnguloReal.ToString();
                    CheckBox chbUsarSensorAngulo = FuncoesGlobais.FindControlRecursive<CheckBox>(gpbSentido, "chb" + Modulo.Modulo_ID + "Usar");
                    chbUsarSensorAngulo.Checked = Modulo.DirMotor.UsarAnguloSensor;
                }
            }
            txtIP.Text = Disp.Dados.IP_Dir;
        }

        private void frmDirConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling and hiding keeps the instance and its controls alive for the next Show,
            // so a user close never disposes it.
            e.Cancel = true;
            this.Visible = false;
        }

        private void btnSalvarSentido_Click(object sender, EventArgs e)
        {
            if (Disp is null) return;

            var listacmbDirecaoMotor =
                gpbET.Controls.OfType<ComboBox>().ToList()
                .Union(gpbEF.Controls.OfType<ComboBox>().ToList())
                .Union(gpbDT.Controls.OfType<ComboBox>().ToList())
                .Union(gpbDF.Controls.OfType<ComboBox>().ToList()).ToList();

            foreach (ComboBox cmb in listacmbDirecaoMotor)
            {
                ModuloMvdModel Modulo = Disp.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == cmb.Name.Substring(3, 2));
                if (Modulo != null)
                {
                    // The index is cast straight to Sentido, which matches the list only while
                    // Sentido values are consecutive from zero.
                    Sentido sentido = (Sentido)cmb.SelectedIndex;
                    if (cmb.Name.Contains("Frente"))
                        Modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Frente = sentido;
                    else if (cmb.Name.Contains("Tras"))
                        Modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Tras = sentido;
                    else if (cmb.Name.Contains("Esquerda"))
                        Modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Esquerda = sentido;
                    else if (cmb.Name.Contains("Direita"))
                        Modulo.DirMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Direita = sentido;

                    TextBox txtboxEnderecoTx = FuncoesGlobais.FindControlRecursive<TextBox>(gpbSentido, "txt" + Modulo.Modulo_ID + "Endereco");
                    Modulo.DirMotor._EnderecoCAN_Tx = FuncoesGlobais.StringToHexByte(txtboxEnderecoTx.Text);
                    NumericUpDown nudTextOffset = FuncoesGlobais.FindControlRecursive<NumericUpDown>(gpbSentido, "nud" + Modulo.Modulo_ID + "Offset");
                    Modulo.DirMotor.FolgaMecanica = Convert.ToDouble(nudTextOffset.Value);
                    TextBox newtxtOffsetAngulo = FuncoesGlobais.FindControlRecursive<TextBox>(gpbSentido, "txt" + Modulo.Modulo_ID + "OffsetAngulo");
                    Modulo.DirMotor.OffsetAnguloReal = Convert.ToDouble(newtxtOffsetAngulo.Text);
                    CheckBox chbUsarSensorAngulo = FuncoesGlobais.FindControlRecursive<CheckBox>(gpbSentido, "chb" + Modulo.Modulo_ID + "Usar");
                    Modulo.DirMotor.UsarAnguloSensor = chbUsarSensorAngulo.Checked;
                }
            }
            Disp.Dados.IP_Dir = txtIP.Text;
            // Only this call persists anything. The changes above already live in the shared Dados
            // objects even if this line is never reached.
            Disp.SalvarParametros(Disp.Dados);
        }

        /// <summary>
        /// TipoMovimento must be written before refreshing, because the refresh reads, and Save
        /// writes, the ConfigSentidos entry for whichever movement type is current.
        /// </summary>
        private void cmbTipoMovimento_SelectedIndexChanged(object sender, EventArgs e)
        {
            Variaveis.OperacaoEmAndamento.Controle.TipoMovimento = (TipoMovimentoDirecional)cmbTipoMovimento.SelectedIndex;
            AtualizarConfiguracaoSentido();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The Name strings set here are what the ID parsing and name lookups
        /// depend on, so renaming a control changes which module it binds to. Each nudXXOffset gets
        /// the range -360 to 360, since the decimal built with the sign bit set is -360.
        /// </summary>
        private void InitializeComponent()
        {
            this.gpbSentido = new GroupBox();
            this.lblIP = new Label();
            this.txtIP = new TextBox();
            this.cmbTipoMovimento = new ComboBox();
            this.lblTipoMovimento = new Label();
            this.btnSalvarSentido = new Button();
            this.gpbDF = new GroupBox();
            this.label5 = new Label();
            this.txtDFOffsetAngulo = new TextBox();
            this.label2 = new Label();
            this.txtDFEndereco = new TextBox();
            this.nudDFOffset = new NumericUpDown();
            this.lblDFOffset = new Label();
            this.cmbDFDireita = new ComboBox();
            this.cmbDFEsquerda = new ComboBox();
            this.lblDFEsquerda = new Label();
            this.lblDFDireita = new Label();
            this.gpbEF = new GroupBox();
            this.label6 = new Label();
            this.txtEFOffsetAngulo = new TextBox();
            this.label4 = new Label();
            this.txtEFEndereco = new TextBox();
            this.nudEFOffset = new NumericUpDown();
            this.lblEFOffset = new Label();
            this.cmbEFDireita = new ComboBox();
            this.cmbEFEsquerda = new ComboBox();
            this.lblEFEsquerda = new Label();
            this.lblEFDireita = new Label();
            this.gpbDT = new GroupBox();
            this.label8 = new Label();
            this.txtDTOffsetAngulo = new TextBox();
            this.label3 = new Label();
            this.txtDTEndereco = new TextBox();
            this.nudDTOffset = new NumericUpDown();
            this.lblDTOffset = new Label();
            this.cmbDTDireita = new ComboBox();
            this.cmbDTEsquerda = new ComboBox();
            this.lblDTEsquerda = new Label();
            this.lblDTDireita = new Label();
            this.gpbET = new GroupBox();
            this.label7 = new Label();
            this.txtETOffsetAngulo = new TextBox();
            this.label1 = new Label();
            this.txtETEndereco = new TextBox();
            this.nudETOffset = new NumericUpDown();
            this.lblETOffset = new Label();
            this.cmbETDireita = new ComboBox();
            this.cmbETEsquerda = new ComboBox();
            this.lblETEsquerda = new Label();
            this.lblETDireita = new Label();
            this.chbDFUsar = new CheckBox();
            this.chbDTUsar = new CheckBox();
            this.chbEFUsar = new CheckBox();
            this.chbETUsar = new CheckBox();
            this.gpbSentido.SuspendLayout();
            this.gpbDF.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDFOffset)).BeginInit();
            this.gpbEF.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudEFOffset)).BeginInit();
            this.gpbDT.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDTOffset)).BeginInit();
            this.gpbET.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudETOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // gpbSentido
            // 
            this.gpbSentido.Controls.Add(this.lblIP);
            this.gpbSentido.Controls.Add(this.txtIP);
            this.gpbSentido.Controls.Add(this.cmbTipoMovimento);
            this.gpbSentido.Controls.Add(this.lblTipoMovimento);
            this.gpbSentido.Controls.Add(this.btnSalvarSentido);
            this.gpbSentido.Controls.Add(this.gpbDF);
            this.gpbSentido.Controls.Add(this.gpbEF);
            this.gpbSentido.Controls.Add(this.gpbDT);
            this.gpbSentido.Controls.Add(this.gpbET);
            this.gpbSentido.Location = new Point(11, 11);
            this.gpbSentido.Margin = new Padding(2);
            this.gpbSentido.Name = "gpbSentido";
            this.gpbSentido.Padding = new Padding(2);
            this.gpbSentido.Size = new Size(376, 427);
            this.gpbSentido.TabIndex = 80;
            this.gpbSentido.TabStop = false;
            this.gpbSentido.Text = "Sentido de giro";
            // 
            // lblIP
            // 
            this.lblIP.AutoSize = true;
            this.lblIP.Location = new Point(9, 378);
            this.lblIP.Margin = new Padding(2, 0, 2, 0);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new Size(17, 13);
            this.lblIP.TabIndex = 143;
            this.lblIP.Text = "IP";
            // 
            // txtIP
            // 
            this.txtIP.Location = new Point(12, 395);
            this.txtIP.Margin = new Padding(2);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new Size(85, 20);
            this.txtIP.TabIndex = 142;
            this.txtIP.TextAlign = HorizontalAlignment.Center;
            // 
            // cmbTipoMovimento
            // 
            this.cmbTipoMovimento.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTipoMovimento.FormattingEnabled = true;
            this.cmbTipoMovimento.Location = new Point(195, 18);
            this.cmbTipoMovimento.Name = "cmbTipoMovimento";
            this.cmbTipoMovimento.Size = new Size(168, 21);
            this.cmbTipoMovimento.TabIndex = 13;
            this.cmbTipoMovimento.SelectedIndexChanged += new EventHandler(this.cmbTipoMovimento_SelectedIndexChanged);
            // 
            // lblTipoMovimento
            // 
            this.lblTipoMovimento.AutoSize = true;
            this.lblTipoMovimento.Location = new Point(15, 21);
            this.lblTipoMovimento.Name = "lblTipoMovimento";
            this.lblTipoMovimento.Size = new Size(98, 13);
            this.lblTipoMovimento.TabIndex = 12;
            this.lblTipoMovimento.Text = "Tipo de Movimento";
            // 
            // btnSalvarSentido
            // 
            this.btnSalvarSentido.Location = new Point(275, 391);
            this.btnSalvarSentido.Margin = new Padding(2);
            this.btnSalvarSentido.Name = "btnSalvarSentido";
            this.btnSalvarSentido.Size = new Size(88, 24);
            this.btnSalvarSentido.TabIndex = 8;
            this.btnSalvarSentido.Text = "Salvar";
            this.btnSalvarSentido.UseVisualStyleBackColor = true;
            this.btnSalvarSentido.Click += new EventHandler(this.btnSalvarSentido_Click);
            // 
            // gpbDF
            // 
            this.gpbDF.Controls.Add(this.chbDFUsar);
            this.gpbDF.Controls.Add(this.label5);
            this.gpbDF.Controls.Add(this.txtDFOffsetAngulo);
            this.gpbDF.Controls.Add(this.label2);
            this.gpbDF.Controls.Add(this.txtDFEndereco);
            this.gpbDF.Controls.Add(this.nudDFOffset);
            this.gpbDF.Controls.Add(this.lblDFOffset);
            this.gpbDF.Controls.Add(this.cmbDFDireita);
            this.gpbDF.Controls.Add(this.cmbDFEsquerda);
            this.gpbDF.Controls.Add(this.lblDFEsquerda);
            this.gpbDF.Controls.Add(this.lblDFDireita);
            this.gpbDF.Location = new Point(195, 60);
            this.gpbDF.Margin = new Padding(2);
            this.gpbDF.Name = "gpbDF";
            this.gpbDF.Padding = new Padding(2);
            this.gpbDF.Size = new Size(168, 152);
            this.gpbDF.TabIndex = 9;
            this.gpbDF.TabStop = false;
            this.gpbDF.Text = "M4 - Direito Frente (DF)";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(10, 125);
            this.label5.Margin = new Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new Size(51, 13);
            this.label5.TabIndex = 18;
            this.label5.Text = "Offset Ag";
            // 
            // txtDFOffsetAngulo
            // 
            this.txtDFOffsetAngulo.Location = new Point(66, 122);
            this.txtDFOffsetAngulo.Margin = new Padding(2);
            this.txtDFOffsetAngulo.Name = "txtDFOffsetAngulo";
            this.txtDFOffsetAngulo.Size = new Size(56, 20);
            this.txtDFOffsetAngulo.TabIndex = 17;
            this.txtDFOffsetAngulo.TextAlign = HorizontalAlignment.Center;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 101);
            this.label2.Margin = new Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "Endereço";
            // 
            // txtDFEndereco
            // 
            this.txtDFEndereco.Location = new Point(66, 98);
            this.txtDFEndereco.Margin = new Padding(2);
            this.txtDFEndereco.Name = "txtDFEndereco";
            this.txtDFEndereco.Size = new Size(92, 20);
            this.txtDFEndereco.TabIndex = 15;
            this.txtDFEndereco.TextAlign = HorizontalAlignment.Center;
            // 
            // nudDFOffset
            // 
            this.nudDFOffset.Location = new Point(66, 74);
            this.nudDFOffset.Margin = new Padding(2);
            this.nudDFOffset.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.nudDFOffset.Minimum = new decimal(new int[] { 360, 0, 0, int.MinValue });
            this.nudDFOffset.Name = "nudDFOffset";
            this.nudDFOffset.Size = new Size(91, 20);
            this.nudDFOffset.TabIndex = 11;
            this.nudDFOffset.TextAlign = HorizontalAlignment.Center;
            // 
            // lblDFOffset
            // 
            this.lblDFOffset.AutoSize = true;
            this.lblDFOffset.Location = new Point(10, 76);
            this.lblDFOffset.Margin = new Padding(2, 0, 2, 0);
            this.lblDFOffset.Name = "lblDFOffset";
            this.lblDFOffset.Size = new Size(33, 13);
            this.lblDFOffset.TabIndex = 10;
            this.lblDFOffset.Text = "Folga";
            // 
            // cmbDFDireita
            // 
            this.cmbDFDireita.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDFDireita.FormattingEnabled = true;
            this.cmbDFDireita.Location = new Point(66, 25);
            this.cmbDFDireita.Margin = new Padding(2);
            this.cmbDFDireita.Name = "cmbDFDireita";
            this.cmbDFDireita.Size = new Size(92, 21);
            this.cmbDFDireita.TabIndex = 5;
            // 
            // cmbDFEsquerda
            // 
            this.cmbDFEsquerda.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDFEsquerda.FormattingEnabled = true;
            this.cmbDFEsquerda.Location = new Point(66, 50);
            this.cmbDFEsquerda.Margin = new Padding(2);
            this.cmbDFEsquerda.Name = "cmbDFEsquerda";
            this.cmbDFEsquerda.Size = new Size(92, 21);
            this.cmbDFEsquerda.TabIndex = 4;
            // 
            // lblDFEsquerda
            // 
            this.lblDFEsquerda.AutoSize = true;
            this.lblDFEsquerda.Location = new Point(10, 52);
            this.lblDFEsquerda.Margin = new Padding(2, 0, 2, 0);
            this.lblDFEsquerda.Name = "lblDFEsquerda";
            this.lblDFEsquerda.Size = new Size(52, 13);
            this.lblDFEsquerda.TabIndex = 3;
            this.lblDFEsquerda.Text = "Esquerda";
            // 
            // lblDFDireita
            // 
            this.lblDFDireita.AutoSize = true;
            this.lblDFDireita.Location = new Point(10, 28);
            this.lblDFDireita.Margin = new Padding(2, 0, 2, 0);
            this.lblDFDireita.Name = "lblDFDireita";
            this.lblDFDireita.Size = new Size(37, 13);
            this.lblDFDireita.TabIndex = 2;
            this.lblDFDireita.Text = "Direita";
            // 
            // gpbEF
            // 
            this.gpbEF.Controls.Add(this.chbEFUsar);
            this.gpbEF.Controls.Add(this.label6);
            this.gpbEF.Controls.Add(this.txtEFOffsetAngulo);
            this.gpbEF.Controls.Add(this.label4);
            this.gpbEF.Controls.Add(this.txtEFEndereco);
            this.gpbEF.Controls.Add(this.nudEFOffset);
            this.gpbEF.Controls.Add(this.lblEFOffset);
            this.gpbEF.Controls.Add(this.cmbEFDireita);
            this.gpbEF.Controls.Add(this.cmbEFEsquerda);
            this.gpbEF.Controls.Add(this.lblEFEsquerda);
            this.gpbEF.Controls.Add(this.lblEFDireita);
            this.gpbEF.Location = new Point(13, 60);
            this.gpbEF.Margin = new Padding(2);
            this.gpbEF.Name = "gpbEF";
            this.gpbEF.Padding = new Padding(2);
            this.gpbEF.Size = new Size(168, 152);
            this.gpbEF.TabIndex = 9;
            this.gpbEF.TabStop = false;
            this.gpbEF.Text = "M2 - Esquerdo Frente (EF)";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(10, 125);
            this.label6.Margin = new Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(51, 13);
            this.label6.TabIndex = 20;
            this.label6.Text = "Offset Ag";
            // 
            // txtEFOffsetAngulo
            // 
            this.txtEFOffsetAngulo.Location = new Point(66, 122);
            this.txtEFOffsetAngulo.Margin = new Padding(2);
            this.txtEFOffsetAngulo.Name = "txtEFOffsetAngulo";
            this.txtEFOffsetAngulo.Size = new Size(56, 20);
            this.txtEFOffsetAngulo.TabIndex = 19;
            this.txtEFOffsetAngulo.TextAlign = HorizontalAlignment.Center;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(10, 101);
            this.label4.Margin = new Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(53, 13);
            this.label4.TabIndex = 18;
            this.label4.Text = "Endereço";
            // 
            // txtEFEndereco
            // 
            this.txtEFEndereco.Location = new Point(66, 98);
            this.txtEFEndereco.Margin = new Padding(2);
            this.txtEFEndereco.Name = "txtEFEndereco";
            this.txtEFEndereco.Size = new Size(92, 20);
            this.txtEFEndereco.TabIndex = 17;
            this.txtEFEndereco.TextAlign = HorizontalAlignment.Center;
            // 
            // nudEFOffset
            // 
            this.nudEFOffset.Location = new Point(66, 74);
            this.nudEFOffset.Margin = new Padding(2);
            this.nudEFOffset.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.nudEFOffset.Minimum = new decimal(new int[] { 360, 0, 0, int.MinValue });
            this.nudEFOffset.Name = "nudEFOffset";
            this.nudEFOffset.Size = new Size(91, 20);
            this.nudEFOffset.TabIndex = 9;
            this.nudEFOffset.TextAlign = HorizontalAlignment.Center;
            // 
            // lblEFOffset
            // 
            this.lblEFOffset.AutoSize = true;
            this.lblEFOffset.Location = new Point(10, 76);
            this.lblEFOffset.Margin = new Padding(2, 0, 2, 0);
            this.lblEFOffset.Name = "lblEFOffset";
            this.lblEFOffset.Size = new Size(33, 13);
            this.lblEFOffset.TabIndex = 8;
            this.lblEFOffset.Text = "Folga";
            // 
            // cmbEFDireita
            // 
            this.cmbEFDireita.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbEFDireita.FormattingEnabled = true;
            this.cmbEFDireita.Location = new Point(66, 25);
            this.cmbEFDireita.Margin = new Padding(2);
            this.cmbEFDireita.Name = "cmbEFDireita";
            this.cmbEFDireita.Size = new Size(92, 21);
            this.cmbEFDireita.TabIndex = 5;
            // 
            // cmbEFEsquerda
            // 
            this.cmbEFEsquerda.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbEFEsquerda.FormattingEnabled = true;
            this.cmbEFEsquerda.Location = new Point(66, 50);
            this.cmbEFEsquerda.Margin = new Padding(2);
            this.cmbEFEsquerda.Name = "cmbEFEsquerda";
            this.cmbEFEsquerda.Size = new Size(92, 21);
            this.cmbEFEsquerda.TabIndex = 4;
            // 
            // lblEFEsquerda
            // 
            this.lblEFEsquerda.AutoSize = true;
            this.lblEFEsquerda.Location = new Point(10, 52);
            this.lblEFEsquerda.Margin = new Padding(2, 0, 2, 0);
            this.lblEFEsquerda.Name = "lblEFEsquerda";
            this.lblEFEsquerda.Size = new Size(52, 13);
            this.lblEFEsquerda.TabIndex = 3;
            this.lblEFEsquerda.Text = "Esquerda";
            // 
            // lblEFDireita
            // 
            this.lblEFDireita.AutoSize = true;
            this.lblEFDireita.Location = new Point(10, 28);
            this.lblEFDireita.Margin = new Padding(2, 0, 2, 0);
            this.lblEFDireita.Name = "lblEFDireita";
            this.lblEFDireita.Size = new Size(37, 13);
            this.lblEFDireita.TabIndex = 2;
            this.lblEFDireita.Text = "Direita";
            // 
            // gpbDT
            // 
            this.gpbDT.Controls.Add(this.chbDTUsar);
            this.gpbDT.Controls.Add(this.label8);
            this.gpbDT.Controls.Add(this.txtDTOffsetAngulo);
            this.gpbDT.Controls.Add(this.label3);
            this.gpbDT.Controls.Add(this.txtDTEndereco);
            this.gpbDT.Controls.Add(this.nudDTOffset);
            this.gpbDT.Controls.Add(this.lblDTOffset);
            this.gpbDT.Controls.Add(this.cmbDTDireita);
            this.gpbDT.Controls.Add(this.cmbDTEsquerda);
            this.gpbDT.Controls.Add(this.lblDTEsquerda);
            this.gpbDT.Controls.Add(this.lblDTDireita);
            this.gpbDT.Location = new Point(195, 216);
            this.gpbDT.Margin = new Padding(2);
            this.gpbDT.Name = "gpbDT";
            this.gpbDT.Padding = new Padding(2);
            this.gpbDT.Size = new Size(168, 152);
            this.gpbDT.TabIndex = 9;
            this.gpbDT.TabStop = false;
            this.gpbDT.Text = "M3 - Direito Trás (DT)";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(9, 125);
            this.label8.Margin = new Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new Size(51, 13);
            this.label8.TabIndex = 22;
            this.label8.Text = "Offset Ag";
            // 
            // txtDTOffsetAngulo
            // 
            this.txtDTOffsetAngulo.Location = new Point(65, 122);
            this.txtDTOffsetAngulo.Margin = new Padding(2);
            this.txtDTOffsetAngulo.Name = "txtDTOffsetAngulo";
            this.txtDTOffsetAngulo.Size = new Size(57, 20);
            this.txtDTOffsetAngulo.TabIndex = 21;
            this.txtDTOffsetAngulo.TextAlign = HorizontalAlignment.Center;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(10, 101);
            this.label3.Margin = new Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(53, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Endereço";
            // 
            // txtDTEndereco
            // 
            this.txtDTEndereco.Location = new Point(66, 98);
            this.txtDTEndereco.Margin = new Padding(2);
            this.txtDTEndereco.Name = "txtDTEndereco";
            this.txtDTEndereco.Size = new Size(92, 20);
            this.txtDTEndereco.TabIndex = 13;
            this.txtDTEndereco.TextAlign = HorizontalAlignment.Center;
            // 
            // nudDTOffset
            // 
            this.nudDTOffset.Location = new Point(66, 74);
            this.nudDTOffset.Margin = new Padding(2);
            this.nudDTOffset.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.nudDTOffset.Minimum = new decimal(new int[] { 360, 0, 0, int.MinValue });
            this.nudDTOffset.Name = "nudDTOffset";
            this.nudDTOffset.Size = new Size(91, 20);
            this.nudDTOffset.TabIndex = 11;
            this.nudDTOffset.TextAlign = HorizontalAlignment.Center;
            // 
            // lblDTOffset
            // 
            this.lblDTOffset.AutoSize = true;
            this.lblDTOffset.Location = new Point(10, 76);
            this.lblDTOffset.Margin = new Padding(2, 0, 2, 0);
            this.lblDTOffset.Name = "lblDTOffset";
            this.lblDTOffset.Size = new Size(33, 13);
            this.lblDTOffset.TabIndex = 10;
            this.lblDTOffset.Text = "Folga";
            // 
            // cmbDTDireita
            // 
            this.cmbDTDireita.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDTDireita.FormattingEnabled = true;
            this.cmbDTDireita.Location = new Point(66, 25);
            this.cmbDTDireita.Margin = new Padding(2);
            this.cmbDTDireita.Name = "cmbDTDireita";
            this.cmbDTDireita.Size = new Size(92, 21);
            this.cmbDTDireita.TabIndex = 5;
            // 
            // cmbDTEsquerda
            // 
            this.cmbDTEsquerda.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDTEsquerda.FormattingEnabled = true;
            this.cmbDTEsquerda.Location = new Point(66, 50);
            this.cmbDTEsquerda.Margin = new Padding(2);
            this.cmbDTEsquerda.Name = "cmbDTEsquerda";
            this.cmbDTEsquerda.Size = new Size(92, 21);
            this.cmbDTEsquerda.TabIndex = 4;
            // 
            // lblDTEsquerda
            // 
            this.lblDTEsquerda.AutoSize = true;
            this.lblDTEsquerda.Location = new Point(10, 52);
            this.lblDTEsquerda.Margin = new Padding(2, 0, 2, 0);
            this.lblDTEsquerda.Name = "lblDTEsquerda";
            this.lblDTEsquerda.Size = new Size(52, 13);
            this.lblDTEsquerda.TabIndex = 3;
            this.lblDTEsquerda.Text = "Esquerda";
            // 
            // lblDTDireita
            // 
            this.lblDTDireita.AutoSize = true;
            this.lblDTDireita.Location = new Point(10, 28);
            this.lblDTDireita.Margin = new Padding(2, 0, 2, 0);
            this.lblDTDireita.Name = "lblDTDireita";
            this.lblDTDireita.Size = new Size(37, 13);
            this.lblDTDireita.TabIndex = 2;
            this.lblDTDireita.Text = "Direita";
            // 
            // gpbET
            // 
            this.gpbET.Controls.Add(this.chbETUsar);
            this.gpbET.Controls.Add(this.label7);
            this.gpbET.Controls.Add(this.txtETOffsetAngulo);
            this.gpbET.Controls.Add(this.label1);
            this.gpbET.Controls.Add(this.txtETEndereco);
            this.gpbET.Controls.Add(this.nudETOffset);
            this.gpbET.Controls.Add(this.lblETOffset);
            this.gpbET.Controls.Add(this.cmbETDireita);
            this.gpbET.Controls.Add(this.cmbETEsquerda);
            this.gpbET.Controls.Add(this.lblETEsquerda);
            this.gpbET.Controls.Add(this.lblETDireita);
            this.gpbET.Location = new Point(13, 216);
            this.gpbET.Margin = new Padding(2);
            this.gpbET.Name = "gpbET";
            this.gpbET.Padding = new Padding(2);
            this.gpbET.Size = new Size(168, 152);
            this.gpbET.TabIndex = 0;
            this.gpbET.TabStop = false;
            this.gpbET.Text = "M1 - Esquerdo Trás (ET)";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(9, 125);
            this.label7.Margin = new Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new Size(51, 13);
            this.label7.TabIndex = 22;
            this.label7.Text = "Offset Ag";
            // 
            // txtETOffsetAngulo
            // 
            this.txtETOffsetAngulo.Location = new Point(65, 122);
            this.txtETOffsetAngulo.Margin = new Padding(2);
            this.txtETOffsetAngulo.Name = "txtETOffsetAngulo";
            this.txtETOffsetAngulo.Size = new Size(57, 20);
            this.txtETOffsetAngulo.TabIndex = 21;
            this.txtETOffsetAngulo.TextAlign = HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 101);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(53, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Endereço";
            // 
            // txtETEndereco
            // 
            this.txtETEndereco.Location = new Point(66, 98);
            this.txtETEndereco.Margin = new Padding(2);
            this.txtETEndereco.Name = "txtETEndereco";
            this.txtETEndereco.Size = new Size(92, 20);
            this.txtETEndereco.TabIndex = 15;
            this.txtETEndereco.TextAlign = HorizontalAlignment.Center;
            // 
            // nudETOffset
            // 
            this.nudETOffset.Location = new Point(66, 74);
            this.nudETOffset.Margin = new Padding(2);
            this.nudETOffset.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.nudETOffset.Minimum = new decimal(new int[] { 360, 0, 0, int.MinValue });
            this.nudETOffset.Name = "nudETOffset";
            this.nudETOffset.Size = new Size(91, 20);
            this.nudETOffset.TabIndex = 11;
            this.nudETOffset.TextAlign = HorizontalAlignment.Center;
            // 
            // lblETOffset
            // 
            this.lblETOffset.AutoSize = true;
            this.lblETOffset.Location = new Point(10, 76);
            this.lblETOffset.Margin = new Padding(2, 0, 2, 0);
            this.lblETOffset.Name = "lblETOffset";
            this.lblETOffset.Size = new Size(33, 13);
            this.lblETOffset.TabIndex = 10;
            this.lblETOffset.Text = "Folga";
            // 
            // cmbETDireita
            // 
            this.cmbETDireita.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbETDireita.FormattingEnabled = true;
            this.cmbETDireita.Location = new Point(66, 25);
            this.cmbETDireita.Margin = new Padding(2);
            this.cmbETDireita.Name = "cmbETDireita";
            this.cmbETDireita.Size = new Size(92, 21);
            this.cmbETDireita.TabIndex = 5;
            // 
            // cmbETEsquerda
            // 
            this.cmbETEsquerda.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbETEsquerda.FormattingEnabled = true;
            this.cmbETEsquerda.Location = new Point(66, 50);
            this.cmbETEsquerda.Margin = new Padding(2);
            this.cmbETEsquerda.Name = "cmbETEsquerda";
            this.cmbETEsquerda.Size = new Size(92, 21);
            this.cmbETEsquerda.TabIndex = 4;
            // 
            // lblETEsquerda
            // 
            this.lblETEsquerda.AutoSize = true;
            this.lblETEsquerda.Location = new Point(10, 52);
            this.lblETEsquerda.Margin = new Padding(2, 0, 2, 0);
            this.lblETEsquerda.Name = "lblETEsquerda";
            this.lblETEsquerda.Size = new Size(52, 13);
            this.lblETEsquerda.TabIndex = 3;
            this.lblETEsquerda.Text = "Esquerda";
            // 
            // lblETDireita
            // 
            this.lblETDireita.AutoSize = true;
            this.lblETDireita.Location = new Point(10, 28);
            this.lblETDireita.Margin = new Padding(2, 0, 2, 0);
            this.lblETDireita.Name = "lblETDireita";
            this.lblETDireita.Size = new Size(37, 13);
            this.lblETDireita.TabIndex = 2;
            this.lblETDireita.Text = "Direita";
            // 
            // chbDFUsar
            // 
            this.chbDFUsar.AutoSize = true;
            this.chbDFUsar.Location = new Point(127, 124);
            this.chbDFUsar.Name = "chbDFUsar";
            this.chbDFUsar.Size = new Size(32, 17);
            this.chbDFUsar.TabIndex = 19;
            this.chbDFUsar.Text = "L";
            this.chbDFUsar.UseVisualStyleBackColor = true;
            // 
            // chbDTUsar
            // 
            this.chbDTUsar.AutoSize = true;
            this.chbDTUsar.Location = new Point(125, 124);
            this.chbDTUsar.Name = "chbDTUsar";
            this.chbDTUsar.Size = new Size(32, 17);
            this.chbDTUsar.TabIndex = 23;
            this.chbDTUsar.Text = "L";
            this.chbDTUsar.UseVisualStyleBackColor = true;
            // 
            // chbEFUsar
            // 
            this.chbEFUsar.AutoSize = true;
            this.chbEFUsar.Location = new Point(127, 124);
            this.chbEFUsar.Name = "chbEFUsar";
            this.chbEFUsar.Size = new Size(32, 17);
            this.chbEFUsar.TabIndex = 21;
            this.chbEFUsar.Text = "L";
            this.chbEFUsar.UseVisualStyleBackColor = true;
            // 
            // chbETUsar
            // 
            this.chbETUsar.AutoSize = true;
            this.chbETUsar.Location = new Point(127, 124);
            this.chbETUsar.Name = "chbETUsar";
            this.chbETUsar.Size = new Size(32, 17);
            this.chbETUsar.TabIndex = 23;
            this.chbETUsar.Text = "L";
            this.chbETUsar.UseVisualStyleBackColor = true;
            // 
            // frmDirConfig
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(398, 447);
            this.Controls.Add(this.gpbSentido);
            this.Margin = new Padding(2);
            this.Name = "frmDirConfig";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Direcional - Parametrização";
            this.FormClosing += new FormClosingEventHandler(this.frmDirConfig_FormClosing);
            this.Load += new EventHandler(this.frmDirConfig_Load);
            this.gpbSentido.ResumeLayout(false);
            this.gpbSentido.PerformLayout();
            this.gpbDF.ResumeLayout(false);
            this.gpbDF.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDFOffset)).EndInit();
            this.gpbEF.ResumeLayout(false);
            this.gpbEF.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudEFOffset)).EndInit();
            this.gpbDT.ResumeLayout(false);
            this.gpbDT.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDTOffset)).EndInit();
            this.gpbET.ResumeLayout(false);
            this.gpbET.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudETOffset)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
