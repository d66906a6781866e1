namespace LanveVio.Forms.Direcional
{
    partial class frmDirConfig
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.gpbSentido = new System.Windows.Forms.GroupBox();
            this.lblIP = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.cmbTipoMovimento = new System.Windows.Forms.ComboBox();
            this.lblTipoMovimento = new System.Windows.Forms.Label();
            this.btnSalvarSentido = new System.Windows.Forms.Button();
            this.gpbDF = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtDFEndereco = new System.Windows.Forms.TextBox();
            this.nudDFOffset = new System.Windows.Forms.NumericUpDown();
            this.lblDFOffset = new System.Windows.Forms.Label();
            this.cmbDFDireita = new System.Windows.Forms.ComboBox();
            this.cmbDFEsquerda = new System.Windows.Forms.ComboBox();
            this.lblDFEsquerda = new System.Windows.Forms.Label();
            this.lblDFDireita = new System.Windows.Forms.Label();
            this.gpbEF = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtEFEndereco = new System.Windows.Forms.TextBox();
            this.nudEFOffset = new System.Windows.Forms.NumericUpDown();
            this.lblEFOffset = new System.Windows.Forms.Label();
            this.cmbEFDireita = new System.Windows.Forms.ComboBox();
            this.cmbEFEsquerda = new System.Windows.Forms.ComboBox();
            this.lblEFEsquerda = new System.Windows.Forms.Label();
            this.lblEFDireita = new System.Windows.Forms.Label();
            this.gpbDT = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtDTEndereco = new System.Windows.Forms.TextBox();
            this.nudDTOffset = new System.Windows.Forms.NumericUpDown();
            this.lblDTOffset = new System.Windows.Forms.Label();
            this.cmbDTDireita = new System.Windows.Forms.ComboBox();
            this.cmbDTEsquerda = new System.Windows.Forms.ComboBox();
            this.lblDTEsquerda = new System.Windows.Forms.Label();
            this.lblDTDireita = new System.Windows.Forms.Label();
            this.gpbET = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtETEndereco = new System.Windows.Forms.TextBox();
            this.nudETOffset = new System.Windows.Forms.NumericUpDown();
            this.lblETOffset = new System.Windows.Forms.Label();
            this.cmbETDireita = new System.Windows.Forms.ComboBox();
            this.cmbETEsquerda = new System.Windows.Forms.ComboBox();
            this.lblETEsquerda = new System.Windows.Forms.Label();
            this.lblETDireita = new System.Windows.Forms.Label();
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
            this.gpbSentido.Location = new System.Drawing.Point(11, 11);
            this.gpbSentido.Margin = new System.Windows.Forms.Padding(2);
            this.gpbSentido.Name = "gpbSentido";
            this.gpbSentido.Padding = new System.Windows.Forms.Padding(2);
            this.gpbSentido.Size = new System.Drawing.Size(376, 373);
            this.gpbSentido.TabIndex = 80;
            this.gpbSentido.TabStop = false;
            this.gpbSentido.Text = "Sentido de giro";
            // 
            // lblIP
            // 
            this.lblIP.AutoSize = true;
            this.lblIP.Location = new System.Drawing.Point(10, 326);
            this.lblIP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new System.Drawing.Size(17, 13);
            this.lblIP.TabIndex = 143;
            this.lblIP.Text = "IP";
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(13, 343);
            this.txtIP.Margin = new System.Windows.Forms.Padding(2);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(85, 20);
            this.txtIP.TabIndex = 142;
            this.txtIP.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // cmbTipoMovimento
            // 
            this.cmbTipoMovimento.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTipoMovimento.FormattingEnabled = true;
            this.cmbTipoMovimento.Location = new System.Drawing.Point(195, 18);
            this.cmbTipoMovimento.Name = "cmbTipoMovimento";
            this.cmbTipoMovimento.Size = new System.Drawing.Size(168, 21);
            this.cmbTipoMovimento.TabIndex = 13;
            this.cmbTipoMovimento.SelectedIndexChanged += new System.EventHandler(this.cmbTipoMovimento_SelectedIndexChanged);
            // 
            // lblTipoMovimento
            // 
            this.lblTipoMovimento.AutoSize = true;
            this.lblTipoMovimento.Location = new System.Drawing.Point(15, 21);
            this.lblTipoMovimento.Name = "lblTipoMovimento";
            this.lblTipoMovimento.Size = new System.Drawing.Size(98, 13);
            this.lblTipoMovimento.TabIndex = 12;
            this.lblTipoMovimento.Text = "Tipo de Movimento";
            // 
            // btnSalvarSentido
            // 
            this.btnSalvarSentido.Location = new System.Drawing.Point(276, 339);
            this.btnSalvarSentido.Margin = new System.Windows.Forms.Padding(2);
            this.btnSalvarSentido.Name = "btnSalvarSentido";
            this.btnSalvarSentido.Size = new System.Drawing.Size(88, 24);
            this.btnSalvarSentido.TabIndex = 8;
            this.btnSalvarSentido.Text = "Salvar";
            this.btnSalvarSentido.UseVisualStyleBackColor = true;
            this.btnSalvarSentido.Click += new System.EventHandler(this.btnSalvarSentido_Click);
            // 
            // gpbDF
            // 
            this.gpbDF.Controls.Add(this.label2);
            this.gpbDF.Controls.Add(this.txtDFEndereco);
            this.gpbDF.Controls.Add(this.nudDFOffset);
            this.gpbDF.Controls.Add(this.lblDFOffset);
            this.gpbDF.Controls.Add(this.cmbDFDireita);
            this.gpbDF.Controls.Add(this.cmbDFEsquerda);
            this.gpbDF.Controls.Add(this.lblDFEsquerda);
            this.gpbDF.Controls.Add(this.lblDFDireita);
            this.gpbDF.Location = new System.Drawing.Point(195, 60);
            this.gpbDF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbDF.Name = "gpbDF";
            this.gpbDF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbDF.Size = new System.Drawing.Size(168, 129);
            this.gpbDF.TabIndex = 9;
            this.gpbDF.TabStop = false;
            this.gpbDF.Text = "M4 - Direito Frente (DF)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 101);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "Endereço";
            // 
            // txtDFEndereco
            // 
            this.txtDFEndereco.Location = new System.Drawing.Point(66, 98);
            this.txtDFEndereco.Margin = new System.Windows.Forms.Padding(2);
            this.txtDFEndereco.Name = "txtDFEndereco";
            this.txtDFEndereco.Size = new System.Drawing.Size(92, 20);
            this.txtDFEndereco.TabIndex = 15;
            this.txtDFEndereco.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudDFOffset
            // 
            this.nudDFOffset.Location = new System.Drawing.Point(66, 74);
            this.nudDFOffset.Margin = new System.Windows.Forms.Padding(2);
            this.nudDFOffset.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.nudDFOffset.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this.nudDFOffset.Name = "nudDFOffset";
            this.nudDFOffset.Size = new System.Drawing.Size(91, 20);
            this.nudDFOffset.TabIndex = 11;
            this.nudDFOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblDFOffset
            // 
            this.lblDFOffset.AutoSize = true;
            this.lblDFOffset.Location = new System.Drawing.Point(10, 76);
            this.lblDFOffset.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFOffset.Name = "lblDFOffset";
            this.lblDFOffset.Size = new System.Drawing.Size(33, 13);
            this.lblDFOffset.TabIndex = 10;
            this.lblDFOffset.Text = "Folga";
            // 
            // cmbDFDireita
            // 
            this.cmbDFDireita.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDFDireita.FormattingEnabled = true;
            this.cmbDFDireita.Location = new System.Drawing.Point(66, 25);
            this.cmbDFDireita.Margin = new System.Windows.Forms.Padding(2);
            this.cmbDFDireita.Name = "cmbDFDireita";
            this.cmbDFDireita.Size = new System.Drawing.Size(92, 21);
            this.cmbDFDireita.TabIndex = 5;
            // 
            // cmbDFEsquerda
            // 
            this.cmbDFEsquerda.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDFEsquerda.FormattingEnabled = true;
            this.cmbDFEsquerda.Location = new System.Drawing.Point(66, 50);
            this.cmbDFEsquerda.Margin = new System.Windows.Forms.Padding(2);
            this.cmbDFEsquerda.Name = "cmbDFEsquerda";
            this.cmbDFEsquerda.Size = new System.Drawing.Size(92, 21);
            this.cmbDFEsquerda.TabIndex = 4;
            // 
            // lblDFEsquerda
            // 
            this.lblDFEsquerda.AutoSize = true;
            this.lblDFEsquerda.Location = new System.Drawing.Point(10, 52);
            this.lblDFEsquerda.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFEsquerda.Name = "lblDFEsquerda";
            this.lblDFEsquerda.Size = new System.Drawing.Size(52, 13);
            this.lblDFEsquerda.TabIndex = 3;
            this.lblDFEsquerda.Text = "Esquerda";
            // 
            // lblDFDireita
            // 
            this.lblDFDireita.AutoSize = true;
            this.lblDFDireita.Location = new System.Drawing.Point(10, 28);
            this.lblDFDireita.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFDireita.Name = "lblDFDireita";
            this.lblDFDireita.Size = new System.Drawing.Size(37, 13);
            this.lblDFDireita.TabIndex = 2;
            this.lblDFDireita.Text = "Direita";
            // 
            // gpbEF
            // 
            this.gpbEF.Controls.Add(this.label4);
            this.gpbEF.Controls.Add(this.txtEFEndereco);
            this.gpbEF.Controls.Add(this.nudEFOffset);
            this.gpbEF.Controls.Add(this.lblEFOffset);
            this.gpbEF.Controls.Add(this.cmbEFDireita);
            this.gpbEF.Controls.Add(this.cmbEFEsquerda);
            this.gpbEF.Controls.Add(this.lblEFEsquerda);
            this.gpbEF.Controls.Add(this.lblEFDireita);
            this.gpbEF.Location = new System.Drawing.Point(13, 60);
            this.gpbEF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbEF.Name = "gpbEF";
            this.gpbEF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbEF.Size = new System.Drawing.Size(168, 129);
            this.gpbEF.TabIndex = 9;
            this.gpbEF.TabStop = false;
            this.gpbEF.Text = "M2 - Esquerdo Frente (EF)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 101);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 13);
            this.label4.TabIndex = 18;
            this.label4.Text = "Endereço";
            // 
            // txtEFEndereco
            // 
            this.txtEFEndereco.Location = new System.Drawing.Point(66, 98);
            this.txtEFEndereco.Margin = new System.Windows.Forms.Padding(2);
            this.txtEFEndereco.Name = "txtEFEndereco";
            this.txtEFEndereco.Size = new System.Drawing.Size(92, 20);
            this.txtEFEndereco.TabIndex = 17;
            this.txtEFEndereco.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudEFOffset
            // 
            this.nudEFOffset.Location = new System.Drawing.Point(66, 74);
            this.nudEFOffset.Margin = new System.Windows.Forms.Padding(2);
            this.nudEFOffset.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.nudEFOffset.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this.nudEFOffset.Name = "nudEFOffset";
            this.nudEFOffset.Size = new System.Drawing.Size(91, 20);
            this.nudEFOffset.TabIndex = 9;
            this.nudEFOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblEFOffset
            // 
            this.lblEFOffset.AutoSize = true;
            this.lblEFOffset.Location = new System.Drawing.Point(10, 76);
            this.lblEFOffset.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFOffset.Name = "lblEFOffset";
            this.lblEFOffset.Size = new System.Drawing.Size(33, 13);
            this.lblEFOffset.TabIndex = 8;
            this.lblEFOffset.Text = "Folga";
            // 
            // cmbEFDireita
            // 
            this.cmbEFDireita.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEFDireita.FormattingEnabled = true;
            this.cmbEFDireita.Location = new System.Drawing.Point(66, 25);
            this.cmbEFDireita.Margin = new System.Windows.Forms.Padding(2);
            this.cmbEFDireita.Name = "cmbEFDireita";
            this.cmbEFDireita.Size = new System.Drawing.Size(92, 21);
            this.cmbEFDireita.TabIndex = 5;
            // 
            // cmbEFEsquerda
            // 
            this.cmbEFEsquerda.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEFEsquerda.FormattingEnabled = true;
            this.cmbEFEsquerda.Location = new System.Drawing.Point(66, 50);
            this.cmbEFEsquerda.Margin = new System.Windows.Forms.Padding(2);
            this.cmbEFEsquerda.Name = "cmbEFEsquerda";
            this.cmbEFEsquerda.Size = new System.Drawing.Size(92, 21);
            this.cmbEFEsquerda.TabIndex = 4;
            // 
            // lblEFEsquerda
            // 
            this.lblEFEsquerda.AutoSize = true;
            this.lblEFEsquerda.Location = new System.Drawing.Point(10, 52);
            this.lblEFEsquerda.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFEsquerda.Name = "lblEFEsquerda";
            this.lblEFEsquerda.Size = new System.Drawing.Size(52, 13);
            this.lblEFEsquerda.TabIndex = 3;
            this.lblEFEsquerda.Text = "Esquerda";
            // 
            // lblEFDireita
            // 
            this.lblEFDireita.AutoSize = true;
            this.lblEFDireita.Location = new System.Drawing.Point(10, 28);
            this.lblEFDireita.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFDireita.Name = "lblEFDireita";
            this.lblEFDireita.Size = new System.Drawing.Size(37, 13);
            this.lblEFDireita.TabIndex = 2;
            this.lblEFDireita.Text = "Direita";
            // 
            // gpbDT
            // 
            this.gpbDT.Controls.Add(this.label3);
            this.gpbDT.Controls.Add(this.txtDTEndereco);
            this.gpbDT.Controls.Add(this.nudDTOffset);
            this.gpbDT.Controls.Add(this.lblDTOffset);
            this.gpbDT.Controls.Add(this.cmbDTDireita);
            this.gpbDT.Controls.Add(this.cmbDTEsquerda);
            this.gpbDT.Controls.Add(this.lblDTEsquerda);
            this.gpbDT.Controls.Add(this.lblDTDireita);
            this.gpbDT.Location = new System.Drawing.Point(195, 193);
            this.gpbDT.Margin = new System.Windows.Forms.Padding(2);
            this.gpbDT.Name = "gpbDT";
            this.gpbDT.Padding = new System.Windows.Forms.Padding(2);
            this.gpbDT.Size = new System.Drawing.Size(168, 129);
            this.gpbDT.TabIndex = 9;
            this.gpbDT.TabStop = false;
            this.gpbDT.Text = "M3 - Direito Trás (DT)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 101);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Endereço";
            // 
            // txtDTEndereco
            // 
            this.txtDTEndereco.Location = new System.Drawing.Point(66, 98);
            this.txtDTEndereco.Margin = new System.Windows.Forms.Padding(2);
            this.txtDTEndereco.Name = "txtDTEndereco";
            this.txtDTEndereco.Size = new System.Drawing.Size(92, 20);
            this.txtDTEndereco.TabIndex = 13;
            this.txtDTEndereco.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudDTOffset
            // 
            this.nudDTOffset.Location = new System.Drawing.Point(66, 74);
            this.nudDTOffset.Margin = new System.Windows.Forms.Padding(2);
            this.nudDTOffset.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.nudDTOffset.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this.nudDTOffset.Name = "nudDTOffset";
            this.nudDTOffset.Size = new System.Drawing.Size(91, 20);
            this.nudDTOffset.TabIndex = 11;
            this.nudDTOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblDTOffset
            // 
            this.lblDTOffset.AutoSize = true;
            this.lblDTOffset.Location = new System.Drawing.Point(10, 76);
            this.lblDTOffset.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTOffset.Name = "lblDTOffset";
            this.lblDTOffset.Size = new System.Drawing.Size(33, 13);
            this.lblDTOffset.TabIndex = 10;
            this.lblDTOffset.Text = "Folga";
            // 
            // cmbDTDireita
            // 
            this.cmbDTDireita.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDTDireita.FormattingEnabled = true;
            this.cmbDTDireita.Location = new System.Drawing.Point(66, 25);
            this.cmbDTDireita.Margin = new System.Windows.Forms.Padding(2);
            this.cmbDTDireita.Name = "cmbDTDireita";
            this.cmbDTDireita.Size = new System.Drawing.Size(92, 21);
            this.cmbDTDireita.TabIndex = 5;
            // 
            // cmbDTEsquerda
            // 
            this.cmbDTEsquerda.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDTEsquerda.FormattingEnabled = true;
            this.cmbDTEsquerda.Location = new System.Drawing.Point(66, 50);
            this.cmbDTEsquerda.Margin = new System.Windows.Forms.Padding(2);
            this.cmbDTEsquerda.Name = "cmbDTEsquerda";
            this.cmbDTEsquerda.Size = new System.Drawing.Size(92, 21);
            this.cmbDTEsquerda.TabIndex = 4;
            // 
            // lblDTEsquerda
            // 
            this.lblDTEsquerda.AutoSize = true;
            this.lblDTEsquerda.Location = new System.Drawing.Point(10, 52);
            this.lblDTEsquerda.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTEsquerda.Name = "lblDTEsquerda";
            this.lblDTEsquerda.Size = new System.Drawing.Size(52, 13);
            this.lblDTEsquerda.TabIndex = 3;
            this.lblDTEsquerda.Text = "Esquerda";
            // 
            // lblDTDireita
            // 
            this.lblDTDireita.AutoSize = true;
            this.lblDTDireita.Location = new System.Drawing.Point(10, 28);
            this.lblDTDireita.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTDireita.Name = "lblDTDireita";
            this.lblDTDireita.Size = new System.Drawing.Size(37, 13);
            this.lblDTDireita.TabIndex = 2;
            this.lblDTDireita.Text = "Direita";
            // 
            // gpbET
            // 
            this.gpbET.Controls.Add(this.label1);
            this.gpbET.Controls.Add(this.txtETEndereco);
            this.gpbET.Controls.Add(this.nudETOffset);
            this.gpbET.Controls.Add(this.lblETOffset);
            this.gpbET.Controls.Add(this.cmbETDireita);
            this.gpbET.Controls.Add(this.cmbETEsquerda);
            this.gpbET.Controls.Add(this.lblETEsquerda);
            this.gpbET.Controls.Add(this.lblETDireita);
            this.gpbET.Location = new System.Drawing.Point(13, 193);
            this.gpbET.Margin = new System.Windows.Forms.Padding(2);
            this.gpbET.Name = "gpbET";
            this.gpbET.Padding = new System.Windows.Forms.Padding(2);
            this.gpbET.Size = new System.Drawing.Size(168, 129);
            this.gpbET.TabIndex = 0;
            this.gpbET.TabStop = false;
            this.gpbET.Text = "M1 - Esquerdo Trás (ET)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 101);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Endereço";
            // 
            // txtETEndereco
            // 
            this.txtETEndereco.Location = new System.Drawing.Point(66, 98);
            this.txtETEndereco.Margin = new System.Windows.Forms.Padding(2);
            this.txtETEndereco.Name = "txtETEndereco";
            this.txtETEndereco.Size = new System.Drawing.Size(92, 20);
            this.txtETEndereco.TabIndex = 15;
            this.txtETEndereco.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudETOffset
            // 
            this.nudETOffset.Location = new System.Drawing.Point(66, 74);
            this.nudETOffset.Margin = new System.Windows.Forms.Padding(2);
            this.nudETOffset.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.nudETOffset.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this.nudETOffset.Name = "nudETOffset";
            this.nudETOffset.Size = new System.Drawing.Size(91, 20);
            this.nudETOffset.TabIndex = 11;
            this.nudETOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblETOffset
            // 
            this.lblETOffset.AutoSize = true;
            this.lblETOffset.Location = new System.Drawing.Point(10, 76);
            this.lblETOffset.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETOffset.Name = "lblETOffset";
            this.lblETOffset.Size = new System.Drawing.Size(33, 13);
            this.lblETOffset.TabIndex = 10;
            this.lblETOffset.Text = "Folga";
            // 
            // cmbETDireita
            // 
            this.cmbETDireita.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbETDireita.FormattingEnabled = true;
            this.cmbETDireita.Location = new System.Drawing.Point(66, 25);
            this.cmbETDireita.Margin = new System.Windows.Forms.Padding(2);
            this.cmbETDireita.Name = "cmbETDireita";
            this.cmbETDireita.Size = new System.Drawing.Size(92, 21);
            this.cmbETDireita.TabIndex = 5;
            // 
            // cmbETEsquerda
            // 
            this.cmbETEsquerda.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbETEsquerda.FormattingEnabled = true;
            this.cmbETEsquerda.Location = new System.Drawing.Point(66, 50);
            this.cmbETEsquerda.Margin = new System.Windows.Forms.Padding(2);
            this.cmbETEsquerda.Name = "cmbETEsquerda";
            this.cmbETEsquerda.Size = new System.Drawing.Size(92, 21);
            this.cmbETEsquerda.TabIndex = 4;
            // 
            // lblETEsquerda
            // 
            this.lblETEsquerda.AutoSize = true;
            this.lblETEsquerda.Location = new System.Drawing.Point(10, 52);
            this.lblETEsquerda.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETEsquerda.Name = "lblETEsquerda";
            this.lblETEsquerda.Size = new System.Drawing.Size(52, 13);
            this.lblETEsquerda.TabIndex = 3;
            this.lblETEsquerda.Text = "Esquerda";
            // 
            // lblETDireita
            // 
            this.lblETDireita.AutoSize = true;
            this.lblETDireita.Location = new System.Drawing.Point(10, 28);
            this.lblETDireita.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETDireita.Name = "lblETDireita";
            this.lblETDireita.Size = new System.Drawing.Size(37, 13);
            this.lblETDireita.TabIndex = 2;
            this.lblETDireita.Text = "Direita";
            // 
            // frmDirConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(398, 393);
            this.Controls.Add(this.gpbSentido);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmDirConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Direcional - Parametrização";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDirConfig_FormClosing);
            this.Load += new System.EventHandler(this.frmDirConfig_Load);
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

        #endregion

        private System.Windows.Forms.GroupBox gpbSentido;
        private System.Windows.Forms.Button btnSalvarSentido;
        private System.Windows.Forms.GroupBox gpbDF;
        private System.Windows.Forms.ComboBox cmbDFDireita;
        private System.Windows.Forms.ComboBox cmbDFEsquerda;
        private System.Windows.Forms.Label lblDFEsquerda;
        private System.Windows.Forms.Label lblDFDireita;
        private System.Windows.Forms.GroupBox gpbEF;
        private System.Windows.Forms.ComboBox cmbEFDireita;
        private System.Windows.Forms.ComboBox cmbEFEsquerda;
        private System.Windows.Forms.Label lblEFEsquerda;
        private System.Windows.Forms.Label lblEFDireita;
        private System.Windows.Forms.GroupBox gpbDT;
        private System.Windows.Forms.ComboBox cmbDTDireita;
        private System.Windows.Forms.ComboBox cmbDTEsquerda;
        private System.Windows.Forms.Label lblDTEsquerda;
        private System.Windows.Forms.Label lblDTDireita;
        private System.Windows.Forms.GroupBox gpbET;
        private System.Windows.Forms.ComboBox cmbETDireita;
        private System.Windows.Forms.ComboBox cmbETEsquerda;
        private System.Windows.Forms.Label lblETEsquerda;
        private System.Windows.Forms.Label lblETDireita;
        private System.Windows.Forms.NumericUpDown nudDFOffset;
        private System.Windows.Forms.Label lblDFOffset;
        private System.Windows.Forms.NumericUpDown nudEFOffset;
        private System.Windows.Forms.Label lblEFOffset;
        private System.Windows.Forms.NumericUpDown nudDTOffset;
        private System.Windows.Forms.Label lblDTOffset;
        private System.Windows.Forms.NumericUpDown nudETOffset;
        private System.Windows.Forms.Label lblETOffset;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtDTEndereco;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtDFEndereco;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtEFEndereco;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtETEndereco;
        private System.Windows.Forms.ComboBox cmbTipoMovimento;
        private System.Windows.Forms.Label lblTipoMovimento;
        private System.Windows.Forms.Label lblIP;
        private System.Windows.Forms.TextBox txtIP;
    }
}
