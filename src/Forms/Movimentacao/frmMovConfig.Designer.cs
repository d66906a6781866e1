namespace LanveVio.Forms.Movimentacao
{
    partial class frmMovConfig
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMovConfig));
            this.gpbSentido = new System.Windows.Forms.GroupBox();
            this.cmbTipoMovimento = new System.Windows.Forms.ComboBox();
            this.lblTipoMovimento = new System.Windows.Forms.Label();
            this.gpbDF = new System.Windows.Forms.GroupBox();
            this.gpbDF_Freio = new System.Windows.Forms.GroupBox();
            this.nudDF_Angulo = new System.Windows.Forms.NumericUpDown();
            this.rdbDF_Dec = new System.Windows.Forms.RadioButton();
            this.rdbDF_Inc = new System.Windows.Forms.RadioButton();
            this.lblDFEndereco = new System.Windows.Forms.Label();
            this.txtDFEndereco = new System.Windows.Forms.TextBox();
            this.cmbDFFrente = new System.Windows.Forms.ComboBox();
            this.cmbDFTras = new System.Windows.Forms.ComboBox();
            this.lblDFTras = new System.Windows.Forms.Label();
            this.lblDFFrente = new System.Windows.Forms.Label();
            this.gpbEF = new System.Windows.Forms.GroupBox();
            this.gpbEF_Freio = new System.Windows.Forms.GroupBox();
            this.nudEF_Angulo = new System.Windows.Forms.NumericUpDown();
            this.rdbEF_Dec = new System.Windows.Forms.RadioButton();
            this.rdbEF_Inc = new System.Windows.Forms.RadioButton();
            this.lblEFEndereco = new System.Windows.Forms.Label();
            this.txtEFEndereco = new System.Windows.Forms.TextBox();
            this.cmbEFFrente = new System.Windows.Forms.ComboBox();
            this.cmbEFTras = new System.Windows.Forms.ComboBox();
            this.lblEFTras = new System.Windows.Forms.Label();
            this.lblEFFrente = new System.Windows.Forms.Label();
            this.gpbDT = new System.Windows.Forms.GroupBox();
            this.gpbDT_Freio = new System.Windows.Forms.GroupBox();
            this.nudDT_Angulo = new System.Windows.Forms.NumericUpDown();
            this.rdbDT_Dec = new System.Windows.Forms.RadioButton();
            this.rdbDT_Inc = new System.Windows.Forms.RadioButton();
            this.lblDTEndereco = new System.Windows.Forms.Label();
            this.txtDTEndereco = new System.Windows.Forms.TextBox();
            this.cmbDTFrente = new System.Windows.Forms.ComboBox();
            this.cmbDTTras = new System.Windows.Forms.ComboBox();
            this.lblDTTras = new System.Windows.Forms.Label();
            this.lblDTFrente = new System.Windows.Forms.Label();
            this.gpbET = new System.Windows.Forms.GroupBox();
            this.gpbET_Freio = new System.Windows.Forms.GroupBox();
            this.nudET_Angulo = new System.Windows.Forms.NumericUpDown();
            this.rdbET_Dec = new System.Windows.Forms.RadioButton();
            this.rdbET_Inc = new System.Windows.Forms.RadioButton();
            this.lblETEndereco = new System.Windows.Forms.Label();
            this.txtETEndereco = new System.Windows.Forms.TextBox();
            this.cmbETFrente = new System.Windows.Forms.ComboBox();
            this.cmbETTras = new System.Windows.Forms.ComboBox();
            this.lblETTras = new System.Windows.Forms.Label();
            this.lblETFrente = new System.Windows.Forms.Label();
            this.gpbAjustes = new System.Windows.Forms.GroupBox();
            this.lblIP = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.txtTorqueMaximo = new System.Windows.Forms.TextBox();
            this.lblOffsetLeitura = new System.Windows.Forms.Label();
            this.lblReducao = new System.Windows.Forms.Label();
            this.nudReducao = new System.Windows.Forms.NumericUpDown();
            this.btnSalvar = new System.Windows.Forms.Button();
            this.lblDiametroRoda = new System.Windows.Forms.Label();
            this.nudDiametroRoda = new System.Windows.Forms.NumericUpDown();
            this.lblRPMMax = new System.Windows.Forms.Label();
            this.nudRPMMax = new System.Windows.Forms.NumericUpDown();
            this.lblNumPolos = new System.Windows.Forms.Label();
            this.nudNumPolos = new System.Windows.Forms.NumericUpDown();
            this.lblRampa = new System.Windows.Forms.Label();
            this.nudRampa = new System.Windows.Forms.NumericUpDown();
            this.gpbSentido.SuspendLayout();
            this.gpbDF.SuspendLayout();
            this.gpbDF_Freio.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDF_Angulo)).BeginInit();
            this.gpbEF.SuspendLayout();
            this.gpbEF_Freio.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudEF_Angulo)).BeginInit();
            this.gpbDT.SuspendLayout();
            this.gpbDT_Freio.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDT_Angulo)).BeginInit();
            this.gpbET.SuspendLayout();
            this.gpbET_Freio.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudET_Angulo)).BeginInit();
            this.gpbAjustes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudReducao)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDiametroRoda)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRPMMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumPolos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRampa)).BeginInit();
            this.SuspendLayout();
            // 
            // gpbSentido
            // 
            this.gpbSentido.Controls.Add(this.cmbTipoMovimento);
            this.gpbSentido.Controls.Add(this.lblTipoMovimento);
            this.gpbSentido.Controls.Add(this.gpbDF);
            this.gpbSentido.Controls.Add(this.gpbEF);
            this.gpbSentido.Controls.Add(this.gpbDT);
            this.gpbSentido.Controls.Add(this.gpbET);
            this.gpbSentido.Location = new System.Drawing.Point(11, 11);
            this.gpbSentido.Margin = new System.Windows.Forms.Padding(2);
            this.gpbSentido.Name = "gpbSentido";
            this.gpbSentido.Padding = new System.Windows.Forms.Padding(2);
            this.gpbSentido.Size = new System.Drawing.Size(376, 357);
            this.gpbSentido.TabIndex = 40;
            this.gpbSentido.TabStop = false;
            this.gpbSentido.Text = "Sentido de giro";
            // 
            // cmbTipoMovimento
            // 
            this.cmbTipoMovimento.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTipoMovimento.FormattingEnabled = true;
            this.cmbTipoMovimento.Location = new System.Drawing.Point(195, 18);
            this.cmbTipoMovimento.Name = "cmbTipoMovimento";
            this.cmbTipoMovimento.Size = new System.Drawing.Size(168, 21);
            this.cmbTipoMovimento.TabIndex = 11;
            this.cmbTipoMovimento.SelectedIndexChanged += new System.EventHandler(this.cmbTipoMovimento_SelectedIndexChanged);
            // 
            // lblTipoMovimento
            // 
            this.lblTipoMovimento.AutoSize = true;
            this.lblTipoMovimento.Location = new System.Drawing.Point(15, 21);
            this.lblTipoMovimento.Name = "lblTipoMovimento";
            this.lblTipoMovimento.Size = new System.Drawing.Size(98, 13);
            this.lblTipoMovimento.TabIndex = 10;
            this.lblTipoMovimento.Text = "Tipo de Movimento";
            // 
            // gpbDF
            // 
            this.gpbDF.Controls.Add(this.gpbDF_Freio);
            this.gpbDF.Controls.Add(this.lblDFEndereco);
            this.gpbDF.Controls.Add(this.txtDFEndereco);
            this.gpbDF.Controls.Add(this.cmbDFFrente);
            this.gpbDF.Controls.Add(this.cmbDFTras);
            this.gpbDF.Controls.Add(this.lblDFTras);
            this.gpbDF.Controls.Add(this.lblDFFrente);
            this.gpbDF.Location = new System.Drawing.Point(195, 60);
            this.gpbDF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbDF.Name = "gpbDF";
            this.gpbDF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbDF.Size = new System.Drawing.Size(168, 143);
            this.gpbDF.TabIndex = 9;
            this.gpbDF.TabStop = false;
            this.gpbDF.Text = "M4 - Direito Frente (DF)";
            // 
            // gpbDF_Freio
            // 
            this.gpbDF_Freio.Controls.Add(this.nudDF_Angulo);
            this.gpbDF_Freio.Controls.Add(this.rdbDF_Dec);
            this.gpbDF_Freio.Controls.Add(this.rdbDF_Inc);
            this.gpbDF_Freio.Location = new System.Drawing.Point(5, 100);
            this.gpbDF_Freio.Name = "gpbDF_Freio";
            this.gpbDF_Freio.Size = new System.Drawing.Size(158, 38);
            this.gpbDF_Freio.TabIndex = 16;
            this.gpbDF_Freio.TabStop = false;
            this.gpbDF_Freio.Text = "Freio";
            // 
            // nudDF_Angulo
            // 
            this.nudDF_Angulo.Location = new System.Drawing.Point(105, 12);
            this.nudDF_Angulo.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
            this.nudDF_Angulo.Name = "nudDF_Angulo";
            this.nudDF_Angulo.Size = new System.Drawing.Size(47, 20);
            this.nudDF_Angulo.TabIndex = 12;
            this.nudDF_Angulo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // rdbDF_Dec
            // 
            this.rdbDF_Dec.AutoSize = true;
            this.rdbDF_Dec.Location = new System.Drawing.Point(50, 14);
            this.rdbDF_Dec.Name = "rdbDF_Dec";
            this.rdbDF_Dec.Size = new System.Drawing.Size(45, 17);
            this.rdbDF_Dec.TabIndex = 13;
            this.rdbDF_Dec.TabStop = true;
            this.rdbDF_Dec.Text = "Dec";
            this.rdbDF_Dec.UseVisualStyleBackColor = true;
            // 
            // rdbDF_Inc
            // 
            this.rdbDF_Inc.AutoSize = true;
            this.rdbDF_Inc.Location = new System.Drawing.Point(8, 14);
            this.rdbDF_Inc.Name = "rdbDF_Inc";
            this.rdbDF_Inc.Size = new System.Drawing.Size(40, 17);
            this.rdbDF_Inc.TabIndex = 12;
            this.rdbDF_Inc.TabStop = true;
            this.rdbDF_Inc.Text = "Inc";
            this.rdbDF_Inc.UseVisualStyleBackColor = true;
            // 
            // lblDFEndereco
            // 
            this.lblDFEndereco.AutoSize = true;
            this.lblDFEndereco.Location = new System.Drawing.Point(10, 78);
            this.lblDFEndereco.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFEndereco.Name = "lblDFEndereco";
            this.lblDFEndereco.Size = new System.Drawing.Size(53, 13);
            this.lblDFEndereco.TabIndex = 9;
            this.lblDFEndereco.Text = "Endereço";
            // 
            // txtDFEndereco
            // 
            this.txtDFEndereco.Location = new System.Drawing.Point(66, 75);
            this.txtDFEndereco.Margin = new System.Windows.Forms.Padding(2);
            this.txtDFEndereco.Name = "txtDFEndereco";
            this.txtDFEndereco.Size = new System.Drawing.Size(92, 20);
            this.txtDFEndereco.TabIndex = 8;
            this.txtDFEndereco.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // cmbDFFrente
            // 
            this.cmbDFFrente.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDFFrente.FormattingEnabled = true;
            this.cmbDFFrente.Location = new System.Drawing.Point(66, 25);
            this.cmbDFFrente.Margin = new System.Windows.Forms.Padding(2);
            this.cmbDFFrente.Name = "cmbDFFrente";
            this.cmbDFFrente.Size = new System.Drawing.Size(92, 21);
            this.cmbDFFrente.TabIndex = 7;
            // 
            // cmbDFTras
            // 
            this.cmbDFTras.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDFTras.FormattingEnabled = true;
            this.cmbDFTras.Location = new System.Drawing.Point(66, 50);
            this.cmbDFTras.Margin = new System.Windows.Forms.Padding(2);
            this.cmbDFTras.Name = "cmbDFTras";
            this.cmbDFTras.Size = new System.Drawing.Size(92, 21);
            this.cmbDFTras.TabIndex = 6;
            // 
            // lblDFTras
            // 
            this.lblDFTras.AutoSize = true;
            this.lblDFTras.Location = new System.Drawing.Point(10, 52);
            this.lblDFTras.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFTras.Name = "lblDFTras";
            this.lblDFTras.Size = new System.Drawing.Size(28, 13);
            this.lblDFTras.TabIndex = 1;
            this.lblDFTras.Text = "Trás";
            // 
            // lblDFFrente
            // 
            this.lblDFFrente.AutoSize = true;
            this.lblDFFrente.Location = new System.Drawing.Point(10, 28);
            this.lblDFFrente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFFrente.Name = "lblDFFrente";
            this.lblDFFrente.Size = new System.Drawing.Size(37, 13);
            this.lblDFFrente.TabIndex = 0;
            this.lblDFFrente.Text = "Frente";
            // 
            // gpbEF
            // 
            this.gpbEF.Controls.Add(this.gpbEF_Freio);
            this.gpbEF.Controls.Add(this.lblEFEndereco);
            this.gpbEF.Controls.Add(this.txtEFEndereco);
            this.gpbEF.Controls.Add(this.cmbEFFrente);
            this.gpbEF.Controls.Add(this.cmbEFTras);
            this.gpbEF.Controls.Add(this.lblEFTras);
            this.gpbEF.Controls.Add(this.lblEFFrente);
            this.gpbEF.Location = new System.Drawing.Point(13, 60);
            this.gpbEF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbEF.Name = "gpbEF";
            this.gpbEF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbEF.Size = new System.Drawing.Size(168, 143);
            this.gpbEF.TabIndex = 9;
            this.gpbEF.TabStop = false;
            this.gpbEF.Text = "M2 - Esquerdo Frente (EF)";
            // 
            // gpbEF_Freio
            // 
            this.gpbEF_Freio.Controls.Add(this.nudEF_Angulo);
            this.gpbEF_Freio.Controls.Add(this.rdbEF_Dec);
            this.gpbEF_Freio.Controls.Add(this.rdbEF_Inc);
            this.gpbEF_Freio.Location = new System.Drawing.Point(5, 100);
            this.gpbEF_Freio.Name = "gpbEF_Freio";
            this.gpbEF_Freio.Size = new System.Drawing.Size(158, 38);
            this.gpbEF_Freio.TabIndex = 15;
            this.gpbEF_Freio.TabStop = false;
            this.gpbEF_Freio.Text = "Freio";
            // 
            // nudEF_Angulo
            // 
            this.nudEF_Angulo.Location = new System.Drawing.Point(105, 12);
            this.nudEF_Angulo.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
            this.nudEF_Angulo.Name = "nudEF_Angulo";
            this.nudEF_Angulo.Size = new System.Drawing.Size(47, 20);
            this.nudEF_Angulo.TabIndex = 12;
            this.nudEF_Angulo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // rdbEF_Dec
            // 
            this.rdbEF_Dec.AutoSize = true;
            this.rdbEF_Dec.Location = new System.Drawing.Point(50, 14);
            this.rdbEF_Dec.Name = "rdbEF_Dec";
            this.rdbEF_Dec.Size = new System.Drawing.Size(45, 17);
            this.rdbEF_Dec.TabIndex = 13;
            this.rdbEF_Dec.TabStop = true;
            this.rdbEF_Dec.Text = "Dec";
            this.rdbEF_Dec.UseVisualStyleBackColor = true;
            // 
            // rdbEF_Inc
            // 
            this.rdbEF_Inc.AutoSize = true;
            this.rdbEF_Inc.Location = new System.Drawing.Point(8, 14);
            this.rdbEF_Inc.Name = "rdbEF_Inc";
            this.rdbEF_Inc.Size = new System.Drawing.Size(40, 17);
            this.rdbEF_Inc.TabIndex = 12;
            this.rdbEF_Inc.TabStop = true;
            this.rdbEF_Inc.Text = "Inc";
            this.rdbEF_Inc.UseVisualStyleBackColor = true;
            // 
            // lblEFEndereco
            // 
            this.lblEFEndereco.AutoSize = true;
            this.lblEFEndereco.Location = new System.Drawing.Point(10, 78);
            this.lblEFEndereco.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFEndereco.Name = "lblEFEndereco";
            this.lblEFEndereco.Size = new System.Drawing.Size(53, 13);
            this.lblEFEndereco.TabIndex = 11;
            this.lblEFEndereco.Text = "Endereço";
            // 
            // txtEFEndereco
            // 
            this.txtEFEndereco.Location = new System.Drawing.Point(66, 75);
            this.txtEFEndereco.Margin = new System.Windows.Forms.Padding(2);
            this.txtEFEndereco.Name = "txtEFEndereco";
            this.txtEFEndereco.Size = new System.Drawing.Size(92, 20);
            this.txtEFEndereco.TabIndex = 10;
            this.txtEFEndereco.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // cmbEFFrente
            // 
            this.cmbEFFrente.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEFFrente.FormattingEnabled = true;
            this.cmbEFFrente.Location = new System.Drawing.Point(66, 25);
            this.cmbEFFrente.Margin = new System.Windows.Forms.Padding(2);
            this.cmbEFFrente.Name = "cmbEFFrente";
            this.cmbEFFrente.Size = new System.Drawing.Size(92, 21);
            this.cmbEFFrente.TabIndex = 7;
            // 
            // cmbEFTras
            // 
            this.cmbEFTras.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEFTras.FormattingEnabled = true;
            this.cmbEFTras.Location = new System.Drawing.Point(66, 50);
            this.cmbEFTras.Margin = new System.Windows.Forms.Padding(2);
            this.cmbEFTras.Name = "cmbEFTras";
            this.cmbEFTras.Size = new System.Drawing.Size(92, 21);
            this.cmbEFTras.TabIndex = 6;
            // 
            // lblEFTras
            // 
            this.lblEFTras.AutoSize = true;
            this.lblEFTras.Location = new System.Drawing.Point(10, 52);
            this.lblEFTras.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFTras.Name = "lblEFTras";
            this.lblEFTras.Size = new System.Drawing.Size(28, 13);
            this.lblEFTras.TabIndex = 1;
            this.lblEFTras.Text = "Trás";
            // 
            // lblEFFrente
            // 
            this.lblEFFrente.AutoSize = true;
            this.lblEFFrente.Location = new System.Drawing.Point(10, 28);
            this.lblEFFrente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFFrente.Name = "lblEFFrente";
            this.lblEFFrente.Size = new System.Drawing.Size(37, 13);
            this.lblEFFrente.TabIndex = 0;
            this.lblEFFrente.Text = "Frente";
            // 
            // gpbDT
            // 
            this.gpbDT.Controls.Add(this.gpbDT_Freio);
            this.gpbDT.Controls.Add(this.lblDTEndereco);
            this.gpbDT.Controls.Add(this.txtDTEndereco);
            this.gpbDT.Controls.Add(this.cmbDTFrente);
            this.gpbDT.Controls.Add(this.cmbDTTras);
            this.gpbDT.Controls.Add(this.lblDTTras);
            this.gpbDT.Controls.Add(this.lblDTFrente);
            this.gpbDT.Location = new System.Drawing.Point(195, 207);
            this.gpbDT.Margin = new System.Windows.Forms.Padding(2);
            this.gpbDT.Name = "gpbDT";
            this.gpbDT.Padding = new System.Windows.Forms.Padding(2);
            this.gpbDT.Size = new System.Drawing.Size(168, 143);
            this.gpbDT.TabIndex = 9;
            this.gpbDT.TabStop = false;
            this.gpbDT.Text = "M3 - Direito Trás (DT)";
            // 
            // gpbDT_Freio
            // 
            this.gpbDT_Freio.Controls.Add(this.nudDT_Angulo);
            this.gpbDT_Freio.Controls.Add(this.rdbDT_Dec);
            this.gpbDT_Freio.Controls.Add(this.rdbDT_Inc);
            this.gpbDT_Freio.Location = new System.Drawing.Point(5, 100);
            this.gpbDT_Freio.Name = "gpbDT_Freio";
            this.gpbDT_Freio.Size = new System.Drawing.Size(158, 38);
            this.gpbDT_Freio.TabIndex = 15;
            this.gpbDT_Freio.TabStop = false;
            this.gpbDT_Freio.Text = "Freio";
            // 
            // nudDT_Angulo
            // 
            this.nudDT_Angulo.Location = new System.Drawing.Point(105, 12);
            this.nudDT_Angulo.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
            this.nudDT_Angulo.Name = "nudDT_Angulo";
            this.nudDT_Angulo.Size = new System.Drawing.Size(47, 20);
            this.nudDT_Angulo.TabIndex = 12;
            this.nudDT_Angulo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // rdbDT_Dec
            // 
            this.rdbDT_Dec.AutoSize = true;
            this.rdbDT_Dec.Location = new System.Drawing.Point(50, 14);
            this.rdbDT_Dec.Name = "rdbDT_Dec";
            this.rdbDT_Dec.Size = new System.Drawing.Size(45, 17);
            this.rdbDT_Dec.TabIndex = 13;
            this.rdbDT_Dec.TabStop = true;
            this.rdbDT_Dec.Text = "Dec";
            this.rdbDT_Dec.UseVisualStyleBackColor = true;
            // 
            // rdbDT_Inc
            // 
            this.rdbDT_Inc.AutoSize = true;
            this.rdbDT_Inc.Location = new System.Drawing.Point(8, 14);
            this.rdbDT_Inc.Name = "rdbDT_Inc";
            this.rdbDT_Inc.Size = new System.Drawing.Size(40, 17);
            this.rdbDT_Inc.TabIndex = 12;
            this.rdbDT_Inc.TabStop = true;
            this.rdbDT_Inc.Text = "Inc";
            this.rdbDT_Inc.UseVisualStyleBackColor = true;
            // 
            // lblDTEndereco
            // 
            this.lblDTEndereco.AutoSize = true;
            this.lblDTEndereco.Location = new System.Drawing.Point(10, 78);
            this.lblDTEndereco.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTEndereco.Name = "lblDTEndereco";
            this.lblDTEndereco.Size = new System.Drawing.Size(53, 13);
            this.lblDTEndereco.TabIndex = 11;
            this.lblDTEndereco.Text = "Endereço";
            // 
            // txtDTEndereco
            // 
            this.txtDTEndereco.Location = new System.Drawing.Point(66, 75);
            this.txtDTEndereco.Margin = new System.Windows.Forms.Padding(2);
            this.txtDTEndereco.Name = "txtDTEndereco";
            this.txtDTEndereco.Size = new System.Drawing.Size(92, 20);
            this.txtDTEndereco.TabIndex = 10;
            this.txtDTEndereco.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // cmbDTFrente
            // 
            this.cmbDTFrente.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDTFrente.FormattingEnabled = true;
            this.cmbDTFrente.Location = new System.Drawing.Point(66, 25);
            this.cmbDTFrente.Margin = new System.Windows.Forms.Padding(2);
            this.cmbDTFrente.Name = "cmbDTFrente";
            this.cmbDTFrente.Size = new System.Drawing.Size(92, 21);
            this.cmbDTFrente.TabIndex = 7;
            // 
            // cmbDTTras
            // 
            this.cmbDTTras.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDTTras.FormattingEnabled = true;
            this.cmbDTTras.Location = new System.Drawing.Point(66, 50);
            this.cmbDTTras.Margin = new System.Windows.Forms.Padding(2);
            this.cmbDTTras.Name = "cmbDTTras";
            this.cmbDTTras.Size = new System.Drawing.Size(92, 21);
            this.cmbDTTras.TabIndex = 6;
            // 
            // lblDTTras
            // 
            this.lblDTTras.AutoSize = true;
            this.lblDTTras.Location = new System.Drawing.Point(10, 52);
            this.lblDTTras.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTTras.Name = "lblDTTras";
            this.lblDTTras.Size = new System.Drawing.Size(28, 13);
            this.lblDTTras.TabIndex = 1;
            this.lblDTTras.Text = "Trás";
            // 
            // lblDTFrente
            // 
            this.lblDTFrente.AutoSize = true;
            this.lblDTFrente.Location = new System.Drawing.Point(10, 28);
            this.lblDTFrente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTFrente.Name = "lblDTFrente";
            this.lblDTFrente.Size = new System.Drawing.Size(37, 13);
            this.lblDTFrente.TabIndex = 0;
            this.lblDTFrente.Text = "Frente";
            // 
            // gpbET
            // 
            this.gpbET.Controls.Add(this.gpbET_Freio);
            this.gpbET.Controls.Add(this.lblETEndereco);
            this.gpbET.Controls.Add(this.txtETEndereco);
            this.gpbET.Controls.Add(this.cmbETFrente);
            this.gpbET.Controls.Add(this.cmbETTras);
            this.gpbET.Controls.Add(this.lblETTras);
            this.gpbET.Controls.Add(this.lblETFrente);
            this.gpbET.Location = new System.Drawing.Point(13, 207);
            this.gpbET.Margin = new System.Windows.Forms.Padding(2);
            this.gpbET.Name = "gpbET";
            this.gpbET.Padding = new System.Windows.Forms.Padding(2);
            this.gpbET.Size = new System.Drawing.Size(168, 143);
            this.gpbET.TabIndex = 0;
            this.gpbET.TabStop = false;
            this.gpbET.Text = "M1 - Esquerdo Trás (ET)";
            // 
            // gpbET_Freio
            // 
            this.gpbET_Freio.Controls.Add(this.nudET_Angulo);
            this.gpbET_Freio.Controls.Add(this.rdbET_Dec);
            this.gpbET_Freio.Controls.Add(this.rdbET_Inc);
            this.gpbET_Freio.Location = new System.Drawing.Point(5, 100);
            this.gpbET_Freio.Name = "gpbET_Freio";
            this.gpbET_Freio.Size = new System.Drawing.Size(158, 38);
            this.gpbET_Freio.TabIndex = 14;
            this.gpbET_Freio.TabStop = false;
            this.gpbET_Freio.Text = "Freio";
            // 
            // nudET_Angulo
            // 
            this.nudET_Angulo.Location = new System.Drawing.Point(105, 12);
            this.nudET_Angulo.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
            this.nudET_Angulo.Name = "nudET_Angulo";
            this.nudET_Angulo.Size = new System.Drawing.Size(47, 20);
            this.nudET_Angulo.TabIndex = 12;
            this.nudET_Angulo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // rdbET_Dec
            // 
            this.rdbET_Dec.AutoSize = true;
            this.rdbET_Dec.Location = new System.Drawing.Point(50, 14);
            this.rdbET_Dec.Name = "rdbET_Dec";
            this.rdbET_Dec.Size = new System.Drawing.Size(45, 17);
            this.rdbET_Dec.TabIndex = 13;
            this.rdbET_Dec.TabStop = true;
            this.rdbET_Dec.Text = "Dec";
            this.rdbET_Dec.UseVisualStyleBackColor = true;
            // 
            // rdbET_Inc
            // 
            this.rdbET_Inc.AutoSize = true;
            this.rdbET_Inc.Location = new System.Drawing.Point(8, 14);
            this.rdbET_Inc.Name = "rdbET_Inc";
            this.rdbET_Inc.Size = new System.Drawing.Size(40, 17);
            this.rdbET_Inc.TabIndex = 12;
            this.rdbET_Inc.TabStop = true;
            this.rdbET_Inc.Text = "Inc";
            this.rdbET_Inc.UseVisualStyleBackColor = true;
            // 
            // lblETEndereco
            // 
            this.lblETEndereco.AutoSize = true;
            this.lblETEndereco.Location = new System.Drawing.Point(10, 78);
            this.lblETEndereco.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETEndereco.Name = "lblETEndereco";
            this.lblETEndereco.Size = new System.Drawing.Size(53, 13);
            this.lblETEndereco.TabIndex = 11;
            this.lblETEndereco.Text = "Endereço";
            // 
            // txtETEndereco
            // 
            this.txtETEndereco.Location = new System.Drawing.Point(66, 75);
            this.txtETEndereco.Margin = new System.Windows.Forms.Padding(2);
            this.txtETEndereco.Name = "txtETEndereco";
            this.txtETEndereco.Size = new System.Drawing.Size(92, 20);
            this.txtETEndereco.TabIndex = 10;
            this.txtETEndereco.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // cmbETFrente
            // 
            this.cmbETFrente.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbETFrente.FormattingEnabled = true;
            this.cmbETFrente.Location = new System.Drawing.Point(66, 25);
            this.cmbETFrente.Margin = new System.Windows.Forms.Padding(2);
            this.cmbETFrente.Name = "cmbETFrente";
            this.cmbETFrente.Size = new System.Drawing.Size(92, 21);
            this.cmbETFrente.TabIndex = 7;
            // 
            // cmbETTras
            // 
            this.cmbETTras.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbETTras.FormattingEnabled = true;
            this.cmbETTras.Location = new System.Drawing.Point(66, 50);
            this.cmbETTras.Margin = new System.Windows.Forms.Padding(2);
            this.cmbETTras.Name = "cmbETTras";
            this.cmbETTras.Size = new System.Drawing.Size(92, 21);
            this.cmbETTras.TabIndex = 6;
            // 
            // lblETTras
            // 
            this.lblETTras.AutoSize = true;
            this.lblETTras.Location = new System.Drawing.Point(10, 52);
            this.lblETTras.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETTras.Name = "lblETTras";
            this.lblETTras.Size = new System.Drawing.Size(28, 13);
            this.lblETTras.TabIndex = 1;
            this.lblETTras.Text = "Trás";
            // 
            // lblETFrente
            // 
            this.lblETFrente.AutoSize = true;
            this.lblETFrente.Location = new System.Drawing.Point(10, 28);
            this.lblETFrente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETFrente.Name = "lblETFrente";
            this.lblETFrente.Size = new System.Drawing.Size(37, 13);
            this.lblETFrente.TabIndex = 0;
            this.lblETFrente.Text = "Frente";
            // 
            // gpbAjustes
            // 
            this.gpbAjustes.Controls.Add(this.lblIP);
            this.gpbAjustes.Controls.Add(this.txtIP);
            this.gpbAjustes.Controls.Add(this.txtTorqueMaximo);
            this.gpbAjustes.Controls.Add(this.lblOffsetLeitura);
            this.gpbAjustes.Controls.Add(this.lblReducao);
            this.gpbAjustes.Controls.Add(this.nudReducao);
            this.gpbAjustes.Controls.Add(this.btnSalvar);
            this.gpbAjustes.Controls.Add(this.lblDiametroRoda);
            this.gpbAjustes.Controls.Add(this.nudDiametroRoda);
            this.gpbAjustes.Controls.Add(this.lblRPMMax);
            this.gpbAjustes.Controls.Add(this.nudRPMMax);
            this.gpbAjustes.Controls.Add(this.lblNumPolos);
            this.gpbAjustes.Controls.Add(this.nudNumPolos);
            this.gpbAjustes.Controls.Add(this.lblRampa);
            this.gpbAjustes.Controls.Add(this.nudRampa);
            this.gpbAjustes.Location = new System.Drawing.Point(11, 372);
            this.gpbAjustes.Margin = new System.Windows.Forms.Padding(2);
            this.gpbAjustes.Name = "gpbAjustes";
            this.gpbAjustes.Padding = new System.Windows.Forms.Padding(2);
            this.gpbAjustes.Size = new System.Drawing.Size(376, 113);
            this.gpbAjustes.TabIndex = 135;
            this.gpbAjustes.TabStop = false;
            this.gpbAjustes.Text = "Ajustes";
            // 
            // lblIP
            // 
            this.lblIP.AutoSize = true;
            this.lblIP.Location = new System.Drawing.Point(280, 20);
            this.lblIP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new System.Drawing.Size(17, 13);
            this.lblIP.TabIndex = 141;
            this.lblIP.Text = "IP";
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(283, 37);
            this.txtIP.Margin = new System.Windows.Forms.Padding(2);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(85, 20);
            this.txtIP.TabIndex = 12;
            this.txtIP.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtTorqueMaximo
            // 
            this.txtTorqueMaximo.Location = new System.Drawing.Point(191, 84);
            this.txtTorqueMaximo.Margin = new System.Windows.Forms.Padding(2);
            this.txtTorqueMaximo.Name = "txtTorqueMaximo";
            this.txtTorqueMaximo.Size = new System.Drawing.Size(85, 20);
            this.txtTorqueMaximo.TabIndex = 12;
            this.txtTorqueMaximo.Text = "20";
            this.txtTorqueMaximo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblOffsetLeitura
            // 
            this.lblOffsetLeitura.AutoSize = true;
            this.lblOffsetLeitura.Location = new System.Drawing.Point(188, 67);
            this.lblOffsetLeitura.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblOffsetLeitura.Name = "lblOffsetLeitura";
            this.lblOffsetLeitura.Size = new System.Drawing.Size(80, 13);
            this.lblOffsetLeitura.TabIndex = 140;
            this.lblOffsetLeitura.Text = "Torque Max (A)";
            // 
            // lblReducao
            // 
            this.lblReducao.AutoSize = true;
            this.lblReducao.Location = new System.Drawing.Point(5, 67);
            this.lblReducao.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblReducao.Name = "lblReducao";
            this.lblReducao.Size = new System.Drawing.Size(51, 13);
            this.lblReducao.TabIndex = 138;
            this.lblReducao.Text = "Redução";
            // 
            // nudReducao
            // 
            this.nudReducao.Location = new System.Drawing.Point(8, 84);
            this.nudReducao.Margin = new System.Windows.Forms.Padding(2);
            this.nudReducao.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudReducao.Name = "nudReducao";
            this.nudReducao.Size = new System.Drawing.Size(85, 20);
            this.nudReducao.TabIndex = 137;
            this.nudReducao.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudReducao.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnSalvar
            // 
            this.btnSalvar.Location = new System.Drawing.Point(283, 67);
            this.btnSalvar.Margin = new System.Windows.Forms.Padding(2);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new System.Drawing.Size(85, 41);
            this.btnSalvar.TabIndex = 136;
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.UseVisualStyleBackColor = true;
            this.btnSalvar.Click += new System.EventHandler(this.btnSalvar_Click);
            // 
            // lblDiametroRoda
            // 
            this.lblDiametroRoda.AutoSize = true;
            this.lblDiametroRoda.Location = new System.Drawing.Point(98, 67);
            this.lblDiametroRoda.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDiametroRoda.Name = "lblDiametroRoda";
            this.lblDiametroRoda.Size = new System.Drawing.Size(78, 13);
            this.lblDiametroRoda.TabIndex = 43;
            this.lblDiametroRoda.Text = "Diâmetro Roda";
            // 
            // nudDiametroRoda
            // 
            this.nudDiametroRoda.Location = new System.Drawing.Point(101, 84);
            this.nudDiametroRoda.Margin = new System.Windows.Forms.Padding(2);
            this.nudDiametroRoda.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            this.nudDiametroRoda.Name = "nudDiametroRoda";
            this.nudDiametroRoda.Size = new System.Drawing.Size(85, 20);
            this.nudDiametroRoda.TabIndex = 42;
            this.nudDiametroRoda.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudDiametroRoda.Value = new decimal(new int[] { 355, 0, 0, 0 });
            // 
            // lblRPMMax
            // 
            this.lblRPMMax.AutoSize = true;
            this.lblRPMMax.Location = new System.Drawing.Point(189, 20);
            this.lblRPMMax.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRPMMax.Name = "lblRPMMax";
            this.lblRPMMax.Size = new System.Drawing.Size(70, 13);
            this.lblRPMMax.TabIndex = 41;
            this.lblRPMMax.Text = "RPM Máximo";
            // 
            // nudRPMMax
            // 
            this.nudRPMMax.Location = new System.Drawing.Point(191, 37);
            this.nudRPMMax.Margin = new System.Windows.Forms.Padding(2);
            this.nudRPMMax.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            this.nudRPMMax.Name = "nudRPMMax";
            this.nudRPMMax.Size = new System.Drawing.Size(85, 20);
            this.nudRPMMax.TabIndex = 40;
            this.nudRPMMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudRPMMax.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // lblNumPolos
            // 
            this.lblNumPolos.AutoSize = true;
            this.lblNumPolos.Location = new System.Drawing.Point(98, 20);
            this.lblNumPolos.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNumPolos.Name = "lblNumPolos";
            this.lblNumPolos.Size = new System.Drawing.Size(88, 13);
            this.lblNumPolos.TabIndex = 36;
            this.lblNumPolos.Text = "Número de Polos";
            // 
            // nudNumPolos
            // 
            this.nudNumPolos.Location = new System.Drawing.Point(100, 37);
            this.nudNumPolos.Margin = new System.Windows.Forms.Padding(2);
            this.nudNumPolos.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.nudNumPolos.Name = "nudNumPolos";
            this.nudNumPolos.Size = new System.Drawing.Size(85, 20);
            this.nudNumPolos.TabIndex = 35;
            this.nudNumPolos.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudNumPolos.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // lblRampa
            // 
            this.lblRampa.AutoSize = true;
            this.lblRampa.Location = new System.Drawing.Point(5, 20);
            this.lblRampa.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRampa.Name = "lblRampa";
            this.lblRampa.Size = new System.Drawing.Size(95, 13);
            this.lblRampa.TabIndex = 33;
            this.lblRampa.Text = "Rampa ( x 100ms )";
            // 
            // nudRampa
            // 
            this.nudRampa.Location = new System.Drawing.Point(8, 37);
            this.nudRampa.Margin = new System.Windows.Forms.Padding(2);
            this.nudRampa.Maximum = new decimal(new int[] { 15, 0, 0, 0 });
            this.nudRampa.Name = "nudRampa";
            this.nudRampa.Size = new System.Drawing.Size(85, 20);
            this.nudRampa.TabIndex = 31;
            this.nudRampa.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // frmMovConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(398, 492);
            this.Controls.Add(this.gpbAjustes);
            this.Controls.Add(this.gpbSentido);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.Name = "frmMovConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Movimentação - Parametrização";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMovConfig_FormClosing);
            this.Load += new System.EventHandler(this.frmMovConfig_Load);
            this.gpbSentido.ResumeLayout(false);
            this.gpbSentido.PerformLayout();
            this.gpbDF.ResumeLayout(false);
            this.gpbDF.PerformLayout();
            this.gpbDF_Freio.ResumeLayout(false);
            this.gpbDF_Freio.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDF_Angulo)).EndInit();
            this.gpbEF.ResumeLayout(false);
            this.gpbEF.PerformLayout();
            this.gpbEF_Freio.ResumeLayout(false);
            this.gpbEF_Freio.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudEF_Angulo)).EndInit();
            this.gpbDT.ResumeLayout(false);
            this.gpbDT.PerformLayout();
            this.gpbDT_Freio.ResumeLayout(false);
            this.gpbDT_Freio.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDT_Angulo)).EndInit();
            this.gpbET.ResumeLayout(false);
            this.gpbET.PerformLayout();
            this.gpbET_Freio.ResumeLayout(false);
            this.gpbET_Freio.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudET_Angulo)).EndInit();
            this.gpbAjustes.ResumeLayout(false);
            this.gpbAjustes.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudReducao)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDiametroRoda)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRPMMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumPolos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRampa)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox gpbSentido;
        private System.Windows.Forms.GroupBox gpbDF;
        private System.Windows.Forms.ComboBox cmbDFFrente;
        private System.Windows.Forms.ComboBox cmbDFTras;
        private System.Windows.Forms.Label lblDFTras;
        private System.Windows.Forms.Label lblDFFrente;
        private System.Windows.Forms.GroupBox gpbEF;
        private System.Windows.Forms.ComboBox cmbEFFrente;
        private System.Windows.Forms.ComboBox cmbEFTras;
        private System.Windows.Forms.Label lblEFTras;
        private System.Windows.Forms.Label lblEFFrente;
        private System.Windows.Forms.GroupBox gpbDT;
        private System.Windows.Forms.ComboBox cmbDTFrente;
        private System.Windows.Forms.ComboBox cmbDTTras;
        private System.Windows.Forms.Label lblDTTras;
        private System.Windows.Forms.Label lblDTFrente;
        private System.Windows.Forms.GroupBox gpbET;
        private System.Windows.Forms.ComboBox cmbETFrente;
        private System.Windows.Forms.ComboBox cmbETTras;
        private System.Windows.Forms.Label lblETTras;
        private System.Windows.Forms.Label lblETFrente;
        private System.Windows.Forms.GroupBox gpbAjustes;
        private System.Windows.Forms.Label lblNumPolos;
        private System.Windows.Forms.Label lblRampa;
        private System.Windows.Forms.NumericUpDown nudRampa;
        private System.Windows.Forms.Label lblRPMMax;
        private System.Windows.Forms.NumericUpDown nudRPMMax;
        private System.Windows.Forms.Button btnSalvar;
        private System.Windows.Forms.Label lblDiametroRoda;
        private System.Windows.Forms.NumericUpDown nudDiametroRoda;
        private System.Windows.Forms.Label lblDFEndereco;
        private System.Windows.Forms.TextBox txtDFEndereco;
        private System.Windows.Forms.Label lblEFEndereco;
        private System.Windows.Forms.TextBox txtEFEndereco;
        private System.Windows.Forms.Label lblDTEndereco;
        private System.Windows.Forms.TextBox txtDTEndereco;
        private System.Windows.Forms.Label lblETEndereco;
        private System.Windows.Forms.TextBox txtETEndereco;
        private System.Windows.Forms.Label lblReducao;
        private System.Windows.Forms.NumericUpDown nudReducao;
        private System.Windows.Forms.NumericUpDown nudNumPolos;
        private System.Windows.Forms.ComboBox cmbTipoMovimento;
        private System.Windows.Forms.Label lblTipoMovimento;
        private System.Windows.Forms.TextBox txtTorqueMaximo;
        private System.Windows.Forms.Label lblOffsetLeitura;
        private System.Windows.Forms.Label lblIP;
        private System.Windows.Forms.TextBox txtIP;
        private System.Windows.Forms.GroupBox gpbET_Freio;
        private System.Windows.Forms.NumericUpDown nudET_Angulo;
        private System.Windows.Forms.RadioButton rdbET_Dec;
        private System.Windows.Forms.RadioButton rdbET_Inc;
        private System.Windows.Forms.GroupBox gpbDT_Freio;
        private System.Windows.Forms.NumericUpDown nudDT_Angulo;
        private System.Windows.Forms.RadioButton rdbDT_Dec;
        private System.Windows.Forms.RadioButton rdbDT_Inc;
        private System.Windows.Forms.GroupBox gpbDF_Freio;
        private System.Windows.Forms.NumericUpDown nudDF_Angulo;
        private System.Windows.Forms.RadioButton rdbDF_Dec;
        private System.Windows.Forms.RadioButton rdbDF_Inc;
        private System.Windows.Forms.GroupBox gpbEF_Freio;
        private System.Windows.Forms.NumericUpDown nudEF_Angulo;
        private System.Windows.Forms.RadioButton rdbEF_Dec;
        private System.Windows.Forms.RadioButton rdbEF_Inc;
    }
}
