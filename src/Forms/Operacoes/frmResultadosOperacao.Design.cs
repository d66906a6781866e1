namespace LanveVio.Forms.Operacoes {
    partial class frmResultadosOperacao {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponentPart3() {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea3 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend3 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series3 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea4 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend4 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series4 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.tabMovAlimentacao.UseVisualStyleBackColor = true;
            this.gpbMOV_Alimentacao_Filtro.Controls.Add(this.btnMOV_Alimentacao_Proximo);
            this.gpbMOV_Alimentacao_Filtro.Controls.Add(this.btnMOV_Alimentacao_Anterior);
            this.gpbMOV_Alimentacao_Filtro.Controls.Add(this.btnMOV_Alimentacao_Redefinir);
            this.gpbMOV_Alimentacao_Filtro.Controls.Add(this.btnMOV_Alimentacao_Buscar);
            this.gpbMOV_Alimentacao_Filtro.Controls.Add(this.cmbMOV_AlImentacao_Componente);
            this.gpbMOV_Alimentacao_Filtro.Controls.Add(this.label71);
            this.gpbMOV_Alimentacao_Filtro.Controls.Add(this.cmbMOV_Alimentacao_Filtro);
            this.gpbMOV_Alimentacao_Filtro.Controls.Add(this.label72);
            this.gpbMOV_Alimentacao_Filtro.Location = new System.Drawing.Point(338, 344);
            this.gpbMOV_Alimentacao_Filtro.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_Filtro.Name = "gpbMOV_Alimentacao_Filtro";
            this.gpbMOV_Alimentacao_Filtro.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_Filtro.Size = new System.Drawing.Size(138, 143);
            this.gpbMOV_Alimentacao_Filtro.TabIndex = 137;
            this.gpbMOV_Alimentacao_Filtro.TabStop = false;
            this.gpbMOV_Alimentacao_Filtro.Text = "Filtro";
            // 
            // btnMOV_Alimentacao_Proximo
            // 
            this.btnMOV_Alimentacao_Proximo.Location = new System.Drawing.Point(112, 94);
            this.btnMOV_Alimentacao_Proximo.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Alimentacao_Proximo.Name = "btnMOV_Alimentacao_Proximo";
            this.btnMOV_Alimentacao_Proximo.Size = new System.Drawing.Size(21, 23);
            this.btnMOV_Alimentacao_Proximo.TabIndex = 130;
            this.btnMOV_Alimentacao_Proximo.Text = ">";
            this.btnMOV_Alimentacao_Proximo.UseVisualStyleBackColor = true;
            // 
            // btnMOV_Alimentacao_Anterior
            // 
            this.btnMOV_Alimentacao_Anterior.Location = new System.Drawing.Point(32, 95);
            this.btnMOV_Alimentacao_Anterior.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Alimentacao_Anterior.Name = "btnMOV_Alimentacao_Anterior";
            this.btnMOV_Alimentacao_Anterior.Size = new System.Drawing.Size(21, 23);
            this.btnMOV_Alimentacao_Anterior.TabIndex = 129;
            this.btnMOV_Alimentacao_Anterior.Text = "<";
            this.btnMOV_Alimentacao_Anterior.UseVisualStyleBackColor = true;
            // 
            // btnMOV_Alimentacao_Redefinir
            // 
            this.btnMOV_Alimentacao_Redefinir.Location = new System.Drawing.Point(7, 95);
            this.btnMOV_Alimentacao_Redefinir.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Alimentacao_Redefinir.Name = "btnMOV_Alimentacao_Redefinir";
            this.btnMOV_Alimentacao_Redefinir.Size = new System.Drawing.Size(21, 23);
            this.btnMOV_Alimentacao_Redefinir.TabIndex = 128;
            this.btnMOV_Alimentacao_Redefinir.Text = "X";
            this.btnMOV_Alimentacao_Redefinir.UseVisualStyleBackColor = true;
            // 
            // btnMOV_Alimentacao_Buscar
            // 
            this.btnMOV_Alimentacao_Buscar.Location = new System.Drawing.Point(58, 95);
            this.btnMOV_Alimentacao_Buscar.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Alimentacao_Buscar.Name = "btnMOV_Alimentacao_Buscar";
            this.btnMOV_Alimentacao_Buscar.Size = new System.Drawing.Size(50, 23);
            this.btnMOV_Alimentacao_Buscar.TabIndex = 127;
            this.btnMOV_Alimentacao_Buscar.Text = "Buscar";
            this.btnMOV_Alimentacao_Buscar.UseVisualStyleBackColor = true;
            // 
            // cmbMOV_AlImentacao_Componente
            // 
            this.cmbMOV_AlImentacao_Componente.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMOV_AlImentacao_Componente.FormattingEnabled = true;
            this.cmbMOV_AlImentacao_Componente.Location = new System.Drawing.Point(7, 71);
            this.cmbMOV_AlImentacao_Componente.Margin = new System.Windows.Forms.Padding(2);
            this.cmbMOV_AlImentacao_Componente.Name = "cmbMOV_AlImentacao_Componente";
            this.cmbMOV_AlImentacao_Componente.Size = new System.Drawing.Size(128, 21);
            this.cmbMOV_AlImentacao_Componente.TabIndex = 126;
            // 
            // label71
            // 
            this.label71.AutoSize = true;
            this.label71.Location = new System.Drawing.Point(4, 55);
            this.label71.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label71.Name = "label71";
            this.label71.Size = new System.Drawing.Size(67, 13);
            this.label71.TabIndex = 125;
            this.label71.Text = "Componente";
            // 
            // cmbMOV_Alimentacao_Filtro
            // 
            this.cmbMOV_Alimentacao_Filtro.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMOV_Alimentacao_Filtro.FormattingEnabled = true;
            this.cmbMOV_Alimentacao_Filtro.Location = new System.Drawing.Point(7, 33);
            this.cmbMOV_Alimentacao_Filtro.Margin = new System.Windows.Forms.Padding(2);
            this.cmbMOV_Alimentacao_Filtro.Name = "cmbMOV_Alimentacao_Filtro";
            this.cmbMOV_Alimentacao_Filtro.Size = new System.Drawing.Size(128, 21);
            this.cmbMOV_Alimentacao_Filtro.TabIndex = 124;
            // 
            // label72
            // 
            this.label72.AutoSize = true;
            this.label72.Location = new System.Drawing.Point(4, 18);
            this.label72.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label72.Name = "label72";
            this.label72.Size = new System.Drawing.Size(58, 13);
            this.label72.TabIndex = 123;
            this.label72.Text = "Buscar por";
            // 
            // gpbMOV_Alimentacao_Analise
            // 
            this.gpbMOV_Alimentacao_Analise.Controls.Add(this.chbMOV_Alimentacao_Mediana);
            this.gpbMOV_Alimentacao_Analise.Controls.Add(this.chbMOV_Alimentacao_Moda);
            this.gpbMOV_Alimentacao_Analise.Controls.Add(this.chbMOV_Alimentacao_Media);
            this.gpbMOV_Alimentacao_Analise.Controls.Add(this.txtMOV_Alimentacao_Mediana);
            this.gpbMOV_Alimentacao_Analise.Controls.Add(this.label1);
            this.gpbMOV_Alimentacao_Analise.Controls.Add(this.txtMOV_Alimentacao_Media);
            this.gpbMOV_Alimentacao_Analise.Controls.Add(this.txtMOV_Alimentacao_Moda);
            this.gpbMOV_Alimentacao_Analise.Controls.Add(this.label2);
            this.gpbMOV_Alimentacao_Analise.Controls.Add(this.label84);
            this.gpbMOV_Alimentacao_Analise.Location = new System.Drawing.Point(236, 344);
            this.gpbMOV_Alimentacao_Analise.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_Analise.Name = "gpbMOV_Alimentacao_Analise";
            this.gpbMOV_Alimentacao_Analise.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_Analise.Size = new System.Drawing.Size(98, 143);
            this.gpbMOV_Alimentacao_Analise.TabIndex = 136;
            this.gpbMOV_Alimentacao_Analise.TabStop = false;
            this.gpbMOV_Alimentacao_Analise.Text = "Análise";
            // 
            // chbMOV_Alimentacao_Mediana
            // 
            this.chbMOV_Alimentacao_Mediana.AutoSize = true;
            this.chbMOV_Alimentacao_Mediana.Location = new System.Drawing.Point(57, 118);
            this.chbMOV_Alimentacao_Mediana.Name = "chbMOV_Alimentacao_Mediana";
            this.chbMOV_Alimentacao_Mediana.Size = new System.Drawing.Size(41, 17);
            this.chbMOV_Alimentacao_Mediana.TabIndex = 129;
            this.chbMOV_Alimentacao_Mediana.Text = "Ind";
            this.chbMOV_Alimentacao_Mediana.UseVisualStyleBackColor = true;
            // 
            // chbMOV_Alimentacao_Moda
            // 
            this.chbMOV_Alimentacao_Moda.AutoSize = true;
            this.chbMOV_Alimentacao_Moda.Location = new System.Drawing.Point(57, 78);
            this.chbMOV_Alimentacao_Moda.Name = "chbMOV_Alimentacao_Moda";
            this.chbMOV_Alimentacao_Moda.Size = new System.Drawing.Size(41, 17);
            this.chbMOV_Alimentacao_Moda.TabIndex = 128;
            this.chbMOV_Alimentacao_Moda.Text = "Ind";
            this.chbMOV_Alimentacao_Moda.UseVisualStyleBackColor = true;
            // 
            // chbMOV_Alimentacao_Media
            // 
            this.chbMOV_Alimentacao_Media.AutoSize = true;
            this.chbMOV_Alimentacao_Media.Location = new System.Drawing.Point(57, 37);
            this.chbMOV_Alimentacao_Media.Name = "chbMOV_Alimentacao_Media";
            this.chbMOV_Alimentacao_Media.Size = new System.Drawing.Size(41, 17);
            this.chbMOV_Alimentacao_Media.TabIndex = 127;
            this.chbMOV_Alimentacao_Media.Text = "Ind";
            this.chbMOV_Alimentacao_Media.UseVisualStyleBackColor = true;
            // 
            // txtMOV_Alimentacao_Mediana
            // 
            this.txtMOV_Alimentacao_Mediana.Location = new System.Drawing.Point(7, 116);
            this.txtMOV_Alimentacao_Mediana.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Alimentacao_Mediana.Name = "txtMOV_Alimentacao_Mediana";
            this.txtMOV_Alimentacao_Mediana.ReadOnly = true;
            this.txtMOV_Alimentacao_Mediana.Size = new System.Drawing.Size(45, 20);
            this.txtMOV_Alimentacao_Mediana.TabIndex = 125;
            this.txtMOV_Alimentacao_Mediana.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 96);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 13);
            this.label1.TabIndex = 126;
            this.label1.Text = "Mediana";
            // 
            // txtMOV_Alimentacao_Media
            // 
            this.txtMOV_Alimentacao_Media.Location = new System.Drawing.Point(7, 35);
            this.txtMOV_Alimentacao_Media.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Alimentacao_Media.Name = "txtMOV_Alimentacao_Media";
            this.txtMOV_Alimentacao_Media.ReadOnly = true;
            this.txtMOV_Alimentacao_Media.Size = new System.Drawing.Size(45, 20);
            this.txtMOV_Alimentacao_Media.TabIndex = 100;
            this.txtMOV_Alimentacao_Media.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMOV_Alimentacao_Moda
            // 
            this.txtMOV_Alimentacao_Moda.Location = new System.Drawing.Point(7, 76);
            this.txtMOV_Alimentacao_Moda.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Alimentacao_Moda.Name = "txtMOV_Alimentacao_Moda";
            this.txtMOV_Alimentacao_Moda.ReadOnly = true;
            this.txtMOV_Alimentacao_Moda.Size = new System.Drawing.Size(45, 20);
            this.txtMOV_Alimentacao_Moda.TabIndex = 102;
            this.txtMOV_Alimentacao_Moda.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 55);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 124;
            this.label2.Text = "Moda";
            // 
            // label84
            // 
            this.label84.AutoSize = true;
            this.label84.Location = new System.Drawing.Point(4, 15);
            this.label84.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label84.Name = "label84";
            this.label84.Size = new System.Drawing.Size(36, 13);
            this.label84.TabIndex = 123;
            this.label84.Text = "Média";
            // 
            // gpbMOV_Alimentacao_DF
            // 
            this.gpbMOV_Alimentacao_DF.Controls.Add(this.txtMOV_AlimentacaoMx_DF);
            this.gpbMOV_Alimentacao_DF.Controls.Add(this.label85);
            this.gpbMOV_Alimentacao_DF.Controls.Add(this.txtMOV_AlimentacaoAt_DF);
            this.gpbMOV_Alimentacao_DF.Controls.Add(this.txtMOV_AlimentacaoMn_DF);
            this.gpbMOV_Alimentacao_DF.Controls.Add(this.label86);
            this.gpbMOV_Alimentacao_DF.Controls.Add(this.label87);
            this.gpbMOV_Alimentacao_DF.Location = new System.Drawing.Point(178, 344);
            this.gpbMOV_Alimentacao_DF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_DF.Name = "gpbMOV_Alimentacao_DF";
            this.gpbMOV_Alimentacao_DF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_DF.Size = new System.Drawing.Size(54, 143);
            this.gpbMOV_Alimentacao_DF.TabIndex = 133;
            this.gpbMOV_Alimentacao_DF.TabStop = false;
            this.gpbMOV_Alimentacao_DF.Text = "DF";
            // 
            // txtMOV_AlimentacaoMx_DF
            // 
            this.txtMOV_AlimentacaoMx_DF.Location = new System.Drawing.Point(7, 116);
            this.txtMOV_AlimentacaoMx_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoMx_DF.Name = "txtMOV_AlimentacaoMx_DF";
            this.txtMOV_AlimentacaoMx_DF.ReadOnly = true;
            this.txtMOV_AlimentacaoMx_DF.Size = new System.Drawing.Size(39, 20);
            this.txtMOV_AlimentacaoMx_DF.TabIndex = 125;
            this.txtMOV_AlimentacaoMx_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label85
            // 
            this.label85.AutoSize = true;
            this.label85.Location = new System.Drawing.Point(4, 96);
            this.label85.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label85.Name = "label85";
            this.label85.Size = new System.Drawing.Size(43, 13);
            this.label85.TabIndex = 126;
            this.label85.Text = "Máximo";
            // 
            // txtMOV_AlimentacaoAt_DF
            // 
            this.txtMOV_AlimentacaoAt_DF.Location = new System.Drawing.Point(7, 35);
            this.txtMOV_AlimentacaoAt_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoAt_DF.Name = "txtMOV_AlimentacaoAt_DF";
            this.txtMOV_AlimentacaoAt_DF.ReadOnly = true;
            this.txtMOV_AlimentacaoAt_DF.Size = new System.Drawing.Size(39, 20);
            this.txtMOV_AlimentacaoAt_DF.TabIndex = 100;
            this.txtMOV_AlimentacaoAt_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMOV_AlimentacaoMn_DF
            // 
            this.txtMOV_AlimentacaoMn_DF.Location = new System.Drawing.Point(7, 76);
            this.txtMOV_AlimentacaoMn_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoMn_DF.Name = "txtMOV_AlimentacaoMn_DF";
            this.txtMOV_AlimentacaoMn_DF.ReadOnly = true;
            this.txtMOV_AlimentacaoMn_DF.Size = new System.Drawing.Size(39, 20);
            this.txtMOV_AlimentacaoMn_DF.TabIndex = 102;
            this.txtMOV_AlimentacaoMn_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label86
            // 
            this.label86.AutoSize = true;
            this.label86.Location = new System.Drawing.Point(4, 55);
            this.label86.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label86.Name = "label86";
            this.label86.Size = new System.Drawing.Size(42, 13);
            this.label86.TabIndex = 124;
            this.label86.Text = "Mínimo";
            // 
            // label87
            // 
            this.label87.AutoSize = true;
            this.label87.Location = new System.Drawing.Point(4, 15);
            this.label87.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label87.Name = "label87";
            this.label87.Size = new System.Drawing.Size(31, 13);
            this.label87.TabIndex = 123;
            this.label87.Text = "Atual";
            // 
            // gpbMOV_Alimentacao_DT
            // 
            this.gpbMOV_Alimentacao_DT.Controls.Add(this.txtMOV_AlimentacaoMx_DT);
            this.gpbMOV_Alimentacao_DT.Controls.Add(this.label88);
            this.gpbMOV_Alimentacao_DT.Controls.Add(this.txtMOV_AlimentacaoAt_DT);
            this.gpbMOV_Alimentacao_DT.Controls.Add(this.txtMOV_AlimentacaoMn_DT);
            this.gpbMOV_Alimentacao_DT.Controls.Add(this.label89);
            this.gpbMOV_Alimentacao_DT.Controls.Add(this.label90);
            this.gpbMOV_Alimentacao_DT.Location = new System.Drawing.Point(120, 344);
            this.gpbMOV_Alimentacao_DT.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_DT.Name = "gpbMOV_Alimentacao_DT";
            this.gpbMOV_Alimentacao_DT.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_DT.Size = new System.Drawing.Size(54, 143);
            this.gpbMOV_Alimentacao_DT.TabIndex = 134;
            this.gpbMOV_Alimentacao_DT.TabStop = false;
            this.gpbMOV_Alimentacao_DT.Text = "DT";
            // 
            // txtMOV_AlimentacaoMx_DT
            // 
            this.txtMOV_AlimentacaoMx_DT.Location = new System.Drawing.Point(7, 116);
            this.txtMOV_AlimentacaoMx_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoMx_DT.Name = "txtMOV_AlimentacaoMx_DT";
            this.txtMOV_AlimentacaoMx_DT.ReadOnly = true;
            this.txtMOV_AlimentacaoMx_DT.Size = new System.Drawing.Size(39, 20);
            this.txtMOV_AlimentacaoMx_DT.TabIndex = 125;
            this.txtMOV_AlimentacaoMx_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label88
            // 
            this.label88.AutoSize = true;
            this.label88.Location = new System.Drawing.Point(4, 96);
            this.label88.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label88.Name = "label88";
            this.label88.Size = new System.Drawing.Size(43, 13);
            this.label88.TabIndex = 126;
            this.label88.Text = "Máximo";
            // 
            // txtMOV_AlimentacaoAt_DT
            // 
            this.txtMOV_AlimentacaoAt_DT.Location = new System.Drawing.Point(7, 35);
            this.txtMOV_AlimentacaoAt_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoAt_DT.Name = "txtMOV_AlimentacaoAt_DT";
            this.txtMOV_AlimentacaoAt_DT.ReadOnly = true;
            this.txtMOV_AlimentacaoAt_DT.Size = new System.Drawing.Size(39, 20);
            this.txtMOV_AlimentacaoAt_DT.TabIndex = 100;
            this.txtMOV_AlimentacaoAt_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMOV_AlimentacaoMn_DT
            // 
            this.txtMOV_AlimentacaoMn_DT.Location = new System.Drawing.Point(7, 76);
            this.txtMOV_AlimentacaoMn_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoMn_DT.Name = "txtMOV_AlimentacaoMn_DT";
            this.txtMOV_AlimentacaoMn_DT.ReadOnly = true;
            this.txtMOV_AlimentacaoMn_DT.Size = new System.Drawing.Size(39, 20);
            this.txtMOV_AlimentacaoMn_DT.TabIndex = 102;
            this.txtMOV_AlimentacaoMn_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label89
            // 
            this.label89.AutoSize = true;
            this.label89.Location = new System.Drawing.Point(4, 55);
            this.label89.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label89.Name = "label89";
            this.label89.Size = new System.Drawing.Size(42, 13);
            this.label89.TabIndex = 124;
            this.label89.Text = "Mínimo";
            // 
            // label90
            // 
            this.label90.AutoSize = true;
            this.label90.Location = new System.Drawing.Point(4, 15);
            this.label90.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label90.Name = "label90";
            this.label90.Size = new System.Drawing.Size(31, 13);
            this.label90.TabIndex = 123;
            this.label90.Text = "Atual";
            // 
            // gpbMOV_Alimentacao_ET
            // 
            this.gpbMOV_Alimentacao_ET.Controls.Add(this.txtMOV_AlimentacaoMx_ET);
            this.gpbMOV_Alimentacao_ET.Controls.Add(this.label91);
            this.gpbMOV_Alimentacao_ET.Controls.Add(this.txtMOV_AlimentacaoAt_ET);
            this.gpbMOV_Alimentacao_ET.Controls.Add(this.txtMOV_AlimentacaoMn_ET);
            this.gpbMOV_Alimentacao_ET.Controls.Add(this.label92);
            this.gpbMOV_Alimentacao_ET.Controls.Add(this.label93);
            this.gpbMOV_Alimentacao_ET.Location = new System.Drawing.Point(62, 344);
            this.gpbMOV_Alimentacao_ET.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_ET.Name = "gpbMOV_Alimentacao_ET";
            this.gpbMOV_Alimentacao_ET.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_ET.Size = new System.Drawing.Size(54, 143);
            this.gpbMOV_Alimentacao_ET.TabIndex = 135;
            this.gpbMOV_Alimentacao_ET.TabStop = false;
            this.gpbMOV_Alimentacao_ET.Text = "ET";
            // 
            // txtMOV_AlimentacaoMx_ET
            // 
            this.txtMOV_AlimentacaoMx_ET.Location = new System.Drawing.Point(7, 116);
            this.txtMOV_AlimentacaoMx_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoMx_ET.Name = "txtMOV_AlimentacaoMx_ET";
            this.txtMOV_AlimentacaoMx_ET.ReadOnly = true;
            this.txtMOV_AlimentacaoMx_ET.Size = new System.Drawing.Size(40, 20);
            this.txtMOV_AlimentacaoMx_ET.TabIndex = 125;
            this.txtMOV_AlimentacaoMx_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label91
            // 
            this.label91.AutoSize = true;
            this.label91.Location = new System.Drawing.Point(4, 96);
            this.label91.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label91.Name = "label91";
            this.label91.Size = new System.Drawing.Size(43, 13);
            this.label91.TabIndex = 126;
            this.label91.Text = "Máximo";
            // 
            // txtMOV_AlimentacaoAt_ET
            // 
            this.txtMOV_AlimentacaoAt_ET.Location = new System.Drawing.Point(7, 35);
            this.txtMOV_AlimentacaoAt_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoAt_ET.Name = "txtMOV_AlimentacaoAt_ET";
            this.txtMOV_AlimentacaoAt_ET.ReadOnly = true;
            this.txtMOV_AlimentacaoAt_ET.Size = new System.Drawing.Size(40, 20);
            this.txtMOV_AlimentacaoAt_ET.TabIndex = 100;
            this.txtMOV_AlimentacaoAt_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMOV_AlimentacaoMn_ET
            // 
            this.txtMOV_AlimentacaoMn_ET.Location = new System.Drawing.Point(7, 76);
            this.txtMOV_AlimentacaoMn_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoMn_ET.Name = "txtMOV_AlimentacaoMn_ET";
            this.txtMOV_AlimentacaoMn_ET.ReadOnly = true;
            this.txtMOV_AlimentacaoMn_ET.Size = new System.Drawing.Size(40, 20);
            this.txtMOV_AlimentacaoMn_ET.TabIndex = 102;
            this.txtMOV_AlimentacaoMn_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label92
            // 
            this.label92.AutoSize = true;
            this.label92.Location = new System.Drawing.Point(4, 55);
            this.label92.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label92.Name = "label92";
            this.label92.Size = new System.Drawing.Size(42, 13);
            this.label92.TabIndex = 124;
            this.label92.Text = "Mínimo";
            // 
            // label93
            // 
            this.label93.AutoSize = true;
            this.label93.Location = new System.Drawing.Point(4, 15);
            this.label93.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label93.Name = "label93";
            this.label93.Size = new System.Drawing.Size(31, 13);
            this.label93.TabIndex = 123;
            this.label93.Text = "Atual";
            // 
            // gpbMOV_Alimentacao_EF
            // 
            this.gpbMOV_Alimentacao_EF.Controls.Add(this.txtMOV_AlimentacaoMx_EF);
            this.gpbMOV_Alimentacao_EF.Controls.Add(this.label94);
            this.gpbMOV_Alimentacao_EF.Controls.Add(this.txtMOV_AlimentacaoAt_EF);
            this.gpbMOV_Alimentacao_EF.Controls.Add(this.txtMOV_AlimentacaoMn_EF);
            this.gpbMOV_Alimentacao_EF.Controls.Add(this.label95);
            this.gpbMOV_Alimentacao_EF.Controls.Add(this.label96);
            this.gpbMOV_Alimentacao_EF.Location = new System.Drawing.Point(4, 344);
            this.gpbMOV_Alimentacao_EF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_EF.Name = "gpbMOV_Alimentacao_EF";
            this.gpbMOV_Alimentacao_EF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Alimentacao_EF.Size = new System.Drawing.Size(54, 143);
            this.gpbMOV_Alimentacao_EF.TabIndex = 132;
            this.gpbMOV_Alimentacao_EF.TabStop = false;
            this.gpbMOV_Alimentacao_EF.Text = "EF";
            // 
            // txtMOV_AlimentacaoMx_EF
            // 
            this.txtMOV_AlimentacaoMx_EF.Location = new System.Drawing.Point(7, 116);
            this.txtMOV_AlimentacaoMx_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoMx_EF.Name = "txtMOV_AlimentacaoMx_EF";
            this.txtMOV_AlimentacaoMx_EF.ReadOnly = true;
            this.txtMOV_AlimentacaoMx_EF.Size = new System.Drawing.Size(40, 20);
            this.txtMOV_AlimentacaoMx_EF.TabIndex = 125;
            this.txtMOV_AlimentacaoMx_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label94
            // 
            this.label94.AutoSize = true;
            this.label94.Location = new System.Drawing.Point(4, 96);
            this.label94.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label94.Name = "label94";
            this.label94.Size = new System.Drawing.Size(43, 13);
            this.label94.TabIndex = 126;
            this.label94.Text = "Máximo";
            // 
            // txtMOV_AlimentacaoAt_EF
            // 
            this.txtMOV_AlimentacaoAt_EF.Location = new System.Drawing.Point(7, 35);
            this.txtMOV_AlimentacaoAt_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoAt_EF.Name = "txtMOV_AlimentacaoAt_EF";
            this.txtMOV_AlimentacaoAt_EF.ReadOnly = true;
            this.txtMOV_AlimentacaoAt_EF.Size = new System.Drawing.Size(40, 20);
            this.txtMOV_AlimentacaoAt_EF.TabIndex = 100;
            this.txtMOV_AlimentacaoAt_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMOV_AlimentacaoMn_EF
            // 
            this.txtMOV_AlimentacaoMn_EF.Location = new System.Drawing.Point(7, 76);
            this.txtMOV_AlimentacaoMn_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_AlimentacaoMn_EF.Name = "txtMOV_AlimentacaoMn_EF";
            this.txtMOV_AlimentacaoMn_EF.ReadOnly = true;
            this.txtMOV_AlimentacaoMn_EF.Size = new System.Drawing.Size(40, 20);
            this.txtMOV_AlimentacaoMn_EF.TabIndex = 102;
            this.txtMOV_AlimentacaoMn_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label95
            // 
            this.label95.AutoSize = true;
            this.label95.Location = new System.Drawing.Point(4, 55);
            this.label95.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label95.Name = "label95";
            this.label95.Size = new System.Drawing.Size(42, 13);
            this.label95.TabIndex = 124;
            this.label95.Text = "Mínimo";
            // 
            // label96
            // 
            this.label96.AutoSize = true;
            this.label96.Location = new System.Drawing.Point(4, 15);
            this.label96.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label96.Name = "label96";
            this.label96.Size = new System.Drawing.Size(31, 13);
            this.label96.TabIndex = 123;
            this.label96.Text = "Atual";
            // 
            // chartMovTensao
            // 
            chartArea1.Name = "ChartArea1";
            this.chartMovTensao.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.chartMovTensao.Legends.Add(legend1);
            this.chartMovTensao.Location = new System.Drawing.Point(4, 4);
            this.chartMovTensao.Margin = new System.Windows.Forms.Padding(2);
            this.chartMovTensao.Name = "chartMovTensao";
            series1.ChartArea = "ChartArea1";
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chartMovTensao.Series.Add(series1);
            this.chartMovTensao.Size = new System.Drawing.Size(474, 336);
            this.chartMovTensao.TabIndex = 131;
            this.chartMovTensao.Text = "chart1";
            // 
            // tabMovGreal
            // 
            this.tabMovGreal.Controls.Add(this.gpbMOV_Geral_Filtro);
            this.tabMovGreal.Controls.Add(this.gpbMOV_Geral_DF);
            this.tabMovGreal.Controls.Add(this.gpbMOV_Geral_DT);
            this.tabMovGreal.Controls.Add(this.gpbMOV_Geral_ET);
            this.tabMovGreal.Controls.Add(this.gpbMOV_Geral_EF);
            this.tabMovGreal.Controls.Add(this.chartMovGeral);
            this.tabMovGreal.Location = new System.Drawing.Point(4, 22);
            this.tabMovGreal.Margin = new System.Windows.Forms.Padding(2);
            this.tabMovGreal.Name = "tabMovGreal";
            this.tabMovGreal.Padding = new System.Windows.Forms.Padding(2);
            this.tabMovGreal.Size = new System.Drawing.Size(481, 489);
            this.tabMovGreal.TabIndex = 4;
            this.tabMovGreal.Text = "Geral";
            this.tabMovGreal.UseVisualStyleBackColor = true;
            // 
            // gpbMOV_Geral_Filtro
            // 
            this.gpbMOV_Geral_Filtro.Controls.Add(this.btnMOV_Geral_Proximo);
            this.gpbMOV_Geral_Filtro.Controls.Add(this.btnMOV_Geral_Anterior);
            this.gpbMOV_Geral_Filtro.Controls.Add(this.btnMOV_Geral_Redefinir);
            this.gpbMOV_Geral_Filtro.Controls.Add(this.btnMOV_Geral_Buscar);
            this.gpbMOV_Geral_Filtro.Controls.Add(this.cmbMOV_Geral_Componente);
            this.gpbMOV_Geral_Filtro.Controls.Add(this.label60);
            this.gpbMOV_Geral_Filtro.Controls.Add(this.cmbMOV_Geral_Filtro);
            this.gpbMOV_Geral_Filtro.Controls.Add(this.label61);
            this.gpbMOV_Geral_Filtro.Location = new System.Drawing.Point(340, 319);
            this.gpbMOV_Geral_Filtro.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_Filtro.Name = "gpbMOV_Geral_Filtro";
            this.gpbMOV_Geral_Filtro.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_Filtro.Size = new System.Drawing.Size(138, 168);
            this.gpbMOV_Geral_Filtro.TabIndex = 131;
            this.gpbMOV_Geral_Filtro.TabStop = false;
            this.gpbMOV_Geral_Filtro.Text = "Filtro";
            // 
            // btnMOV_Geral_Proximo
            // 
            this.btnMOV_Geral_Proximo.Location = new System.Drawing.Point(112, 94);
            this.btnMOV_Geral_Proximo.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Geral_Proximo.Name = "btnMOV_Geral_Proximo";
            this.btnMOV_Geral_Proximo.Size = new System.Drawing.Size(21, 23);
            this.btnMOV_Geral_Proximo.TabIndex = 130;
            this.btnMOV_Geral_Proximo.Text = ">";
            this.btnMOV_Geral_Proximo.UseVisualStyleBackColor = true;
            // 
            // btnMOV_Geral_Anterior
            // 
            this.btnMOV_Geral_Anterior.Location = new System.Drawing.Point(32, 95);
            this.btnMOV_Geral_Anterior.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Geral_Anterior.Name = "btnMOV_Geral_Anterior";
            this.btnMOV_Geral_Anterior.Size = new System.Drawing.Size(21, 23);
            this.btnMOV_Geral_Anterior.TabIndex = 129;
            this.btnMOV_Geral_Anterior.Text = "<";
            this.btnMOV_Geral_Anterior.UseVisualStyleBackColor = true;
            // 
            // btnMOV_Geral_Redefinir
            // 
            this.btnMOV_Geral_Redefinir.Location = new System.Drawing.Point(7, 95);
            this.btnMOV_Geral_Redefinir.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Geral_Redefinir.Name = "btnMOV_Geral_Redefinir";
            this.btnMOV_Geral_Redefinir.Size = new System.Drawing.Size(21, 23);
            this.btnMOV_Geral_Redefinir.TabIndex = 128;
            this.btnMOV_Geral_Redefinir.Text = "X";
            this.btnMOV_Geral_Redefinir.UseVisualStyleBackColor = true;
            // 
            // btnMOV_Geral_Buscar
            // 
            this.btnMOV_Geral_Buscar.Location = new System.Drawing.Point(58, 95);
            this.btnMOV_Geral_Buscar.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Geral_Buscar.Name = "btnMOV_Geral_Buscar";
            this.btnMOV_Geral_Buscar.Size = new System.Drawing.Size(50, 23);
            this.btnMOV_Geral_Buscar.TabIndex = 127;
            this.btnMOV_Geral_Buscar.Text = "Buscar";
            this.btnMOV_Geral_Buscar.UseVisualStyleBackColor = true;
            // 
            // cmbMOV_Geral_Componente
            // 
            this.cmbMOV_Geral_Componente.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMOV_Geral_Componente.FormattingEnabled = true;
            this.cmbMOV_Geral_Componente.Location = new System.Drawing.Point(7, 71);
            this.cmbMOV_Geral_Componente.Margin = new System.Windows.Forms.Padding(2);
            this.cmbMOV_Geral_Componente.Name = "cmbMOV_Geral_Componente";
            this.cmbMOV_Geral_Componente.Size = new System.Drawing.Size(128, 21);
            this.cmbMOV_Geral_Componente.TabIndex = 126;
            // 
            // label60
            // 
            this.label60.AutoSize = true;
            this.label60.Location = new System.Drawing.Point(4, 55);
            this.label60.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label60.Name = "label60";
            this.label60.Size = new System.Drawing.Size(67, 13);
            this.label60.TabIndex = 125;
            this.label60.Text = "Componente";
            // 
            // cmbMOV_Geral_Filtro
            // 
            this.cmbMOV_Geral_Filtro.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMOV_Geral_Filtro.FormattingEnabled = true;
            this.cmbMOV_Geral_Filtro.Location = new System.Drawing.Point(7, 33);
            this.cmbMOV_Geral_Filtro.Margin = new System.Windows.Forms.Padding(2);
            this.cmbMOV_Geral_Filtro.Name = "cmbMOV_Geral_Filtro";
            this.cmbMOV_Geral_Filtro.Size = new System.Drawing.Size(128, 21);
            this.cmbMOV_Geral_Filtro.TabIndex = 124;
            // 
            // label61
            // 
            this.label61.AutoSize = true;
            this.label61.Location = new System.Drawing.Point(4, 18);
            this.label61.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label61.Name = "label61";
            this.label61.Size = new System.Drawing.Size(58, 13);
            this.label61.TabIndex = 123;
            this.label61.Text = "Buscar por";
            // 
            // gpbMOV_Geral_DF
            // 
            this.gpbMOV_Geral_DF.Controls.Add(this.chbMOV_Brk_DF);
            this.gpbMOV_Geral_DF.Controls.Add(this.chbMOV_En_DF);
            this.gpbMOV_Geral_DF.Controls.Add(this.chbMOV_Alm_DF);
            this.gpbMOV_Geral_DF.Controls.Add(this.txtMOV_SentidoSP_DF);
            this.gpbMOV_Geral_DF.Controls.Add(this.txtMOV_Sentido_DF);
            this.gpbMOV_Geral_DF.Controls.Add(this.label29);
            this.gpbMOV_Geral_DF.Controls.Add(this.label34);
            this.gpbMOV_Geral_DF.Location = new System.Drawing.Point(256, 319);
            this.gpbMOV_Geral_DF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_DF.Name = "gpbMOV_Geral_DF";
            this.gpbMOV_Geral_DF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_DF.Size = new System.Drawing.Size(80, 168);
            this.gpbMOV_Geral_DF.TabIndex = 130;
            this.gpbMOV_Geral_DF.TabStop = false;
            this.gpbMOV_Geral_DF.Text = "M4 (DF)";
            // 
            // chbMOV_Brk_DF
            // 
            this.chbMOV_Brk_DF.AutoSize = true;
            this.chbMOV_Brk_DF.Enabled = false;
            this.chbMOV_Brk_DF.Location = new System.Drawing.Point(7, 59);
            this.chbMOV_Brk_DF.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_Brk_DF.Name = "chbMOV_Brk_DF";
            this.chbMOV_Brk_DF.Size = new System.Drawing.Size(49, 17);
            this.chbMOV_Brk_DF.TabIndex = 129;
            this.chbMOV_Brk_DF.Text = "Freio";
            this.chbMOV_Brk_DF.UseVisualStyleBackColor = true;
            // 
            // chbMOV_En_DF
            // 
            this.chbMOV_En_DF.AutoSize = true;
            this.chbMOV_En_DF.Enabled = false;
            this.chbMOV_En_DF.Location = new System.Drawing.Point(7, 38);
            this.chbMOV_En_DF.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_En_DF.Name = "chbMOV_En_DF";
            this.chbMOV_En_DF.Size = new System.Drawing.Size(62, 17);
            this.chbMOV_En_DF.TabIndex = 128;
            this.chbMOV_En_DF.Text = "Ativado";
            this.chbMOV_En_DF.UseVisualStyleBackColor = true;
            // 
            // chbMOV_Alm_DF
            // 
            this.chbMOV_Alm_DF.AutoSize = true;
            this.chbMOV_Alm_DF.Enabled = false;
            this.chbMOV_Alm_DF.Location = new System.Drawing.Point(7, 17);
            this.chbMOV_Alm_DF.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_Alm_DF.Name = "chbMOV_Alm_DF";
            this.chbMOV_Alm_DF.Size = new System.Drawing.Size(58, 17);
            this.chbMOV_Alm_DF.TabIndex = 125;
            this.chbMOV_Alm_DF.Text = "Alarme";
            this.chbMOV_Alm_DF.UseVisualStyleBackColor = true;
            // 
            // txtMOV_SentidoSP_DF
            // 
            this.txtMOV_SentidoSP_DF.Location = new System.Drawing.Point(7, 98);
            this.txtMOV_SentidoSP_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_SentidoSP_DF.Name = "txtMOV_SentidoSP_DF";
            this.txtMOV_SentidoSP_DF.ReadOnly = true;
            this.txtMOV_SentidoSP_DF.Size = new System.Drawing.Size(65, 20);
            this.txtMOV_SentidoSP_DF.TabIndex = 100;
            this.txtMOV_SentidoSP_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMOV_Sentido_DF
            // 
            this.txtMOV_Sentido_DF.Location = new System.Drawing.Point(7, 139);
            this.txtMOV_Sentido_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Sentido_DF.Name = "txtMOV_Sentido_DF";
            this.txtMOV_Sentido_DF.ReadOnly = true;
            this.txtMOV_Sentido_DF.Size = new System.Drawing.Size(65, 20);
            this.txtMOV_Sentido_DF.TabIndex = 102;
            this.txtMOV_Sentido_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(4, 118);
            this.label29.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(43, 13);
            this.label29.TabIndex = 124;
            this.label29.Text = "Sentido";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(4, 78);
            this.label34.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(60, 13);
            this.label34.TabIndex = 123;
            this.label34.Text = "Sentido SP";
            // 
            // gpbMOV_Geral_DT
            // 
            this.gpbMOV_Geral_DT.Controls.Add(this.chbMOV_Brk_DT);
            this.gpbMOV_Geral_DT.Controls.Add(this.chbMOV_En_DT);
            this.gpbMOV_Geral_DT.Controls.Add(this.chbMOV_Alm_DT);
            this.gpbMOV_Geral_DT.Controls.Add(this.txtMOV_SentidoSP_DT);
            this.gpbMOV_Geral_DT.Controls.Add(this.txtMOV_Sentido_DT);
            this.gpbMOV_Geral_DT.Controls.Add(this.label26);
            this.gpbMOV_Geral_DT.Controls.Add(this.label28);
            this.gpbMOV_Geral_DT.Location = new System.Drawing.Point(172, 319);
            this.gpbMOV_Geral_DT.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_DT.Name = "gpbMOV_Geral_DT";
            this.gpbMOV_Geral_DT.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_DT.Size = new System.Drawing.Size(80, 168);
            this.gpbMOV_Geral_DT.TabIndex = 129;
            this.gpbMOV_Geral_DT.TabStop = false;
            this.gpbMOV_Geral_DT.Text = "M3 (DT)";
            // 
            // chbMOV_Brk_DT
            // 
            this.chbMOV_Brk_DT.AutoSize = true;
            this.chbMOV_Brk_DT.Enabled = false;
            this.chbMOV_Brk_DT.Location = new System.Drawing.Point(7, 59);
            this.chbMOV_Brk_DT.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_Brk_DT.Name = "chbMOV_Brk_DT";
            this.chbMOV_Brk_DT.Size = new System.Drawing.Size(49, 17);
            this.chbMOV_Brk_DT.TabIndex = 129;
            this.chbMOV_Brk_DT.Text = "Freio";
            this.chbMOV_Brk_DT.UseVisualStyleBackColor = true;
            // 
            // chbMOV_En_DT
            // 
            this.chbMOV_En_DT.AutoSize = true;
            this.chbMOV_En_DT.Enabled = false;
            this.chbMOV_En_DT.Location = new System.Drawing.Point(7, 38);
            this.chbMOV_En_DT.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_En_DT.Name = "chbMOV_En_DT";
            this.chbMOV_En_DT.Size = new System.Drawing.Size(62, 17);
            this.chbMOV_En_DT.TabIndex = 128;
            this.chbMOV_En_DT.Text = "Ativado";
            this.chbMOV_En_DT.UseVisualStyleBackColor = true;
            // 
            // chbMOV_Alm_DT
            // 
            this.chbMOV_Alm_DT.AutoSize = true;
            this.chbMOV_Alm_DT.Enabled = false;
            this.chbMOV_Alm_DT.Location = new System.Drawing.Point(7, 17);
            this.chbMOV_Alm_DT.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_Alm_DT.Name = "chbMOV_Alm_DT";
            this.chbMOV_Alm_DT.Size = new System.Drawing.Size(58, 17);
            this.chbMOV_Alm_DT.TabIndex = 125;
            this.chbMOV_Alm_DT.Text = "Alarme";
            this.chbMOV_Alm_DT.UseVisualStyleBackColor = true;
            // 
            // txtMOV_SentidoSP_DT
            // 
            this.txtMOV_SentidoSP_DT.Location = new System.Drawing.Point(7, 98);
            this.txtMOV_SentidoSP_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_SentidoSP_DT.Name = "txtMOV_SentidoSP_DT";
            this.txtMOV_SentidoSP_DT.ReadOnly = true;
            this.txtMOV_SentidoSP_DT.Size = new System.Drawing.Size(65, 20);
            this.txtMOV_SentidoSP_DT.TabIndex = 100;
            this.txtMOV_SentidoSP_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMOV_Sentido_DT
            // 
            this.txtMOV_Sentido_DT.Location = new System.Drawing.Point(7, 139);
            this.txtMOV_Sentido_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Sentido_DT.Name = "txtMOV_Sentido_DT";
            this.txtMOV_Sentido_DT.ReadOnly = true;
            this.txtMOV_Sentido_DT.Size = new System.Drawing.Size(65, 20);
            this.txtMOV_Sentido_DT.TabIndex = 102;
            this.txtMOV_Sentido_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(4, 118);
            this.label26.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(43, 13);
            this.label26.TabIndex = 124;
            this.label26.Text = "Sentido";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(4, 78);
            this.label28.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(60, 13);
            this.label28.TabIndex = 123;
            this.label28.Text = "Sentido SP";
            // 
            // gpbMOV_Geral_ET
            // 
            this.gpbMOV_Geral_ET.Controls.Add(this.chbMOV_Brk_ET);
            this.gpbMOV_Geral_ET.Controls.Add(this.chbMOV_Alm_ET);
            this.gpbMOV_Geral_ET.Controls.Add(this.chbMOV_En_ET);
            this.gpbMOV_Geral_ET.Controls.Add(this.txtMOV_SentidoSP_ET);
            this.gpbMOV_Geral_ET.Controls.Add(this.txtMOV_Sentido_ET);
            this.gpbMOV_Geral_ET.Controls.Add(this.label12);
            this.gpbMOV_Geral_ET.Controls.Add(this.label19);
            this.gpbMOV_Geral_ET.Location = new System.Drawing.Point(88, 319);
            this.gpbMOV_Geral_ET.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_ET.Name = "gpbMOV_Geral_ET";
            this.gpbMOV_Geral_ET.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_ET.Size = new System.Drawing.Size(80, 168);
            this.gpbMOV_Geral_ET.TabIndex = 128;
            this.gpbMOV_Geral_ET.TabStop = false;
            this.gpbMOV_Geral_ET.Text = "M2 (ET)";
            // 
            // chbMOV_Brk_ET
            // 
            this.chbMOV_Brk_ET.AutoSize = true;
            this.chbMOV_Brk_ET.Enabled = false;
            this.chbMOV_Brk_ET.Location = new System.Drawing.Point(7, 59);
            this.chbMOV_Brk_ET.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_Brk_ET.Name = "chbMOV_Brk_ET";
            this.chbMOV_Brk_ET.Size = new System.Drawing.Size(49, 17);
            this.chbMOV_Brk_ET.TabIndex = 129;
            this.chbMOV_Brk_ET.Text = "Freio";
            this.chbMOV_Brk_ET.UseVisualStyleBackColor = true;
            // 
            // chbMOV_Alm_ET
            // 
            this.chbMOV_Alm_ET.AutoSize = true;
            this.chbMOV_Alm_ET.Enabled = false;
            this.chbMOV_Alm_ET.Location = new System.Drawing.Point(7, 17);
            this.chbMOV_Alm_ET.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_Alm_ET.Name = "chbMOV_Alm_ET";
            this.chbMOV_Alm_ET.Size = new System.Drawing.Size(58, 17);
            this.chbMOV_Alm_ET.TabIndex = 125;
            this.chbMOV_Alm_ET.Text = "Alarme";
            this.chbMOV_Alm_ET.UseVisualStyleBackColor = true;
            // 
            // chbMOV_En_ET
            // 
            this.chbMOV_En_ET.AutoSize = true;
            this.chbMOV_En_ET.Enabled = false;
            this.chbMOV_En_ET.Location = new System.Drawing.Point(7, 38);
            this.chbMOV_En_ET.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_En_ET.Name = "chbMOV_En_ET";
            this.chbMOV_En_ET.Size = new System.Drawing.Size(62, 17);
            this.chbMOV_En_ET.TabIndex = 128;
            this.chbMOV_En_ET.Text = "Ativado";
            this.chbMOV_En_ET.UseVisualStyleBackColor = true;
            // 
            // txtMOV_SentidoSP_ET
            // 
            this.txtMOV_SentidoSP_ET.Location = new System.Drawing.Point(7, 98);
            this.txtMOV_SentidoSP_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_SentidoSP_ET.Name = "txtMOV_SentidoSP_ET";
            this.txtMOV_SentidoSP_ET.ReadOnly = true;
            this.txtMOV_SentidoSP_ET.Size = new System.Drawing.Size(65, 20);
            this.txtMOV_SentidoSP_ET.TabIndex = 100;
            this.txtMOV_SentidoSP_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMOV_Sentido_ET
            // 
            this.txtMOV_Sentido_ET.Location = new System.Drawing.Point(7, 139);
            this.txtMOV_Sentido_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Sentido_ET.Name = "txtMOV_Sentido_ET";
            this.txtMOV_Sentido_ET.ReadOnly = true;
            this.txtMOV_Sentido_ET.Size = new System.Drawing.Size(65, 20);
            this.txtMOV_Sentido_ET.TabIndex = 102;
            this.txtMOV_Sentido_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(4, 118);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(43, 13);
            this.label12.TabIndex = 124;
            this.label12.Text = "Sentido";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(4, 78);
            this.label19.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(60, 13);
            this.label19.TabIndex = 123;
            this.label19.Text = "Sentido SP";
            // 
            // gpbMOV_Geral_EF
            // 
            this.gpbMOV_Geral_EF.Controls.Add(this.chbMOV_Brk_EF);
            this.gpbMOV_Geral_EF.Controls.Add(this.chbMOV_Alm_EF);
            this.gpbMOV_Geral_EF.Controls.Add(this.chbMOV_En_EF);
            this.gpbMOV_Geral_EF.Controls.Add(this.txtMOV_SentidoSP_EF);
            this.gpbMOV_Geral_EF.Controls.Add(this.txtMOV_Sentido_EF);
            this.gpbMOV_Geral_EF.Controls.Add(this.label35);
            this.gpbMOV_Geral_EF.Controls.Add(this.label30);
            this.gpbMOV_Geral_EF.Location = new System.Drawing.Point(4, 319);
            this.gpbMOV_Geral_EF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_EF.Name = "gpbMOV_Geral_EF";
            this.gpbMOV_Geral_EF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Geral_EF.Size = new System.Drawing.Size(80, 168);
            this.gpbMOV_Geral_EF.TabIndex = 127;
            this.gpbMOV_Geral_EF.TabStop = false;
            this.gpbMOV_Geral_EF.Text = "M1 (EF)";
            // 
            // chbMOV_Brk_EF
            // 
            this.chbMOV_Brk_EF.AutoSize = true;
            this.chbMOV_Brk_EF.Enabled = false;
            this.chbMOV_Brk_EF.Location = new System.Drawing.Point(7, 59);
            this.chbMOV_Brk_EF.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_Brk_EF.Name = "chbMOV_Brk_EF";
            this.chbMOV_Brk_EF.Size = new System.Drawing.Size(49, 17);
            this.chbMOV_Brk_EF.TabIndex = 127;
            this.chbMOV_Brk_EF.Text = "Freio";
            this.chbMOV_Brk_EF.UseVisualStyleBackColor = true;
            // 
            // chbMOV_Alm_EF
            // 
            this.chbMOV_Alm_EF.AutoSize = true;
            this.chbMOV_Alm_EF.Enabled = false;
            this.chbMOV_Alm_EF.Location = new System.Drawing.Point(7, 17);
            this.chbMOV_Alm_EF.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_Alm_EF.Name = "chbMOV_Alm_EF";
            this.chbMOV_Alm_EF.Size = new System.Drawing.Size(58, 17);
            this.chbMOV_Alm_EF.TabIndex = 125;
            this.chbMOV_Alm_EF.Text = "Alarme";
            this.chbMOV_Alm_EF.UseVisualStyleBackColor = true;
            // 
            // chbMOV_En_EF
            // 
            this.chbMOV_En_EF.AutoSize = true;
            this.chbMOV_En_EF.Enabled = false;
            this.chbMOV_En_EF.Location = new System.Drawing.Point(7, 38);
            this.chbMOV_En_EF.Margin = new System.Windows.Forms.Padding(2);
            this.chbMOV_En_EF.Name = "chbMOV_En_EF";
            this.chbMOV_En_EF.Size = new System.Drawing.Size(62, 17);
            this.chbMOV_En_EF.TabIndex = 126;
            this.chbMOV_En_EF.Text = "Ativado";
            this.chbMOV_En_EF.UseVisualStyleBackColor = true;
            // 
            // txtMOV_SentidoSP_EF
            // 
            this.txtMOV_SentidoSP_EF.Location = new System.Drawing.Point(7, 98);
            this.txtMOV_SentidoSP_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_SentidoSP_EF.Name = "txtMOV_SentidoSP_EF";
            this.txtMOV_SentidoSP_EF.ReadOnly = true;
            this.txtMOV_SentidoSP_EF.Size = new System.Drawing.Size(65, 20);
            this.txtMOV_SentidoSP_EF.TabIndex = 100;
            this.txtMOV_SentidoSP_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMOV_Sentido_EF
            // 
            this.txtMOV_Sentido_EF.Location = new System.Drawing.Point(7, 139);
            this.txtMOV_Sentido_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Sentido_EF.Name = "txtMOV_Sentido_EF";
            this.txtMOV_Sentido_EF.ReadOnly = true;
            this.txtMOV_Sentido_EF.Size = new System.Drawing.Size(65, 20);
            this.txtMOV_Sentido_EF.TabIndex = 102;
            this.txtMOV_Sentido_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(4, 118);
            this.label35.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(43, 13);
            this.label35.TabIndex = 124;
            this.label35.Text = "Sentido";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(4, 78);
            this.label30.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(60, 13);
            this.label30.TabIndex = 123;
            this.label30.Text = "Sentido SP";
            // 
            // chartMovGeral
            // 
            chartArea2.Name = "ChartArea1";
            this.chartMovGeral.ChartAreas.Add(chartArea2);
            legend2.Name = "Legend1";
            this.chartMovGeral.Legends.Add(legend2);
            this.chartMovGeral.Location = new System.Drawing.Point(4, 4);
            this.chartMovGeral.Margin = new System.Windows.Forms.Padding(2);
            this.chartMovGeral.Name = "chartMovGeral";
            series2.ChartArea = "ChartArea1";
            series2.Legend = "Legend1";
            series2.Name = "Series1";
            this.chartMovGeral.Series.Add(series2);
            this.chartMovGeral.Size = new System.Drawing.Size(474, 311);
            this.chartMovGeral.TabIndex = 94;
            this.chartMovGeral.Text = "chart1";
            // 
            // tabAtuador
            // 
            this.tabAtuador.Controls.Add(this.flwCameras);
            this.tabAtuador.Controls.Add(this.lblATU_LatenciaLoop);
            this.tabAtuador.Controls.Add(this.lblATU_QualidadeWifi);
            this.tabAtuador.Controls.Add(this.chbDesenharErvas);
            this.tabAtuador.Controls.Add(this.chartAtuador);
            this.tabAtuador.Controls.Add(this.pnlAtuadores);
            this.tabAtuador.Location = new System.Drawing.Point(4, 22);
            this.tabAtuador.Margin = new System.Windows.Forms.Padding(2);
            this.tabAtuador.Name = "tabAtuador";
            this.tabAtuador.Padding = new System.Windows.Forms.Padding(2);
            this.tabAtuador.Size = new System.Drawing.Size(496, 522);
            this.tabAtuador.TabIndex = 2;
            this.tabAtuador.Text = "Atuador";
            this.tabAtuador.UseVisualStyleBackColor = true;
            // 
            // flwCameras
            // 
            this.flwCameras.AutoScroll = true;
            this.flwCameras.Location = new System.Drawing.Point(4, 18);
            this.flwCameras.Name = "flwCameras";
            this.flwCameras.Size = new System.Drawing.Size(489, 180);
            this.flwCameras.TabIndex = 97;
            this.flwCameras.WrapContents = false;
            // 
            // lblATU_LatenciaLoop
            // 
            this.lblATU_LatenciaLoop.AutoSize = true;
            this.lblATU_LatenciaLoop.Location = new System.Drawing.Point(177, 2);
            this.lblATU_LatenciaLoop.Name = "lblATU_LatenciaLoop";
            this.lblATU_LatenciaLoop.Size = new System.Drawing.Size(118, 13);
            this.lblATU_LatenciaLoop.TabIndex = 96;
            this.lblATU_LatenciaLoop.Text = "Latência de Loop: 0 ms";
            // 
            // lblATU_QualidadeWifi
            // 
            this.lblATU_QualidadeWifi.AutoSize = true;
            this.lblATU_QualidadeWifi.Location = new System.Drawing.Point(5, 2);
            this.lblATU_QualidadeWifi.Name = "lblATU_QualidadeWifi";
            this.lblATU_QualidadeWifi.Size = new System.Drawing.Size(112, 13);
            this.lblATU_QualidadeWifi.TabIndex = 0;
            this.lblATU_QualidadeWifi.Text = "Qualidade Wifi: 0 dBm";
            // 
            // chbDesenharErvas
            // 
            this.chbDesenharErvas.AutoSize = true;
            this.chbDesenharErvas.BackColor = System.Drawing.Color.White;
            this.chbDesenharErvas.Location = new System.Drawing.Point(375, 1);
            this.chbDesenharErvas.Name = "chbDesenharErvas";
            this.chbDesenharErvas.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chbDesenharErvas.Size = new System.Drawing.Size(116, 17);
            this.chbDesenharErvas.TabIndex = 0;
            this.chbDesenharErvas.Text = "Mostrar Detecções";
            this.chbDesenharErvas.UseVisualStyleBackColor = false;
            // 
            // chartAtuador
            // 
            chartArea3.Name = "ChartArea1";
            this.chartAtuador.ChartAreas.Add(chartArea3);
            legend3.Name = "Legend1";
            this.chartAtuador.Legends.Add(legend3);
            this.chartAtuador.Location = new System.Drawing.Point(4, 286);
            this.chartAtuador.Margin = new System.Windows.Forms.Padding(2);
            this.chartAtuador.Name = "chartAtuador";
            series3.ChartArea = "ChartArea1";
            series3.Legend = "Legend1";
            series3.Name = "Series1";
            this.chartAtuador.Series.Add(series3);
            this.chartAtuador.Size = new System.Drawing.Size(489, 231);
            this.chartAtuador.TabIndex = 95;
            this.chartAtuador.Text = "chart1";
            // 
            // pnlAtuadores
            // 
            this.pnlAtuadores.Location = new System.Drawing.Point(4, 203);
            this.pnlAtuadores.Margin = new System.Windows.Forms.Padding(2);
            this.pnlAtuadores.Name = "pnlAtuadores";
            this.pnlAtuadores.Size = new System.Drawing.Size(489, 79);
            this.pnlAtuadores.TabIndex = 3;
            this.pnlAtuadores.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlAtuadores_Paint);
            // 
            // tabErvas
            // 
            this.tabErvas.Controls.Add(this.chartErvas);
            this.tabErvas.Location = new System.Drawing.Point(4, 22);
            this.tabErvas.Name = "tabErvas";
            this.tabErvas.Padding = new System.Windows.Forms.Padding(3);
            this.tabErvas.Size = new System.Drawing.Size(496, 522);
            this.tabErvas.TabIndex = 10;
            this.tabErvas.Text = "Ervas Identificadas";
            this.tabErvas.UseVisualStyleBackColor = true;
            // 
            // chartErvas
            // 
            chartArea4.Name = "ChartArea1";
            this.chartErvas.ChartAreas.Add(chartArea4);
            legend4.Name = "Legend1";
            this.chartErvas.Legends.Add(legend4);
            this.chartErvas.Location = new System.Drawing.Point(6, 6);
            this.chartErvas.Name = "chartErvas";
            series4.ChartArea = "ChartArea1";
            series4.Legend = "Legend1";
            series4.Name = "Series1";
            this.chartErvas.Series.Add(series4);
            this.chartErvas.Size = new System.Drawing.Size(484, 510);
            this.chartErvas.TabIndex = 0;
            this.chartErvas.Text = "chart1";
            // 
            // tabSensoriamento
            // 
            this.tabSensoriamento.Controls.Add(this.lblSEN_LatenciaLoop);
            this.tabSensoriamento.Controls.Add(this.lblSEN_QualidadeWifi);
            this.tabSensoriamento.Controls.Add(this.groupBox1);
            this.tabSensoriamento.Controls.Add(this.gpbSEN_Filtro);
            this.tabSensoriamento.Controls.Add(this.chartSensoriamento);
            this.tabSensoriamento.Location = new System.Drawing.Point(4, 22);
            this.tabSensoriamento.Margin = new System.Windows.Forms.Padding(2);
            this.tabSensoriamento.Name = "tabSensoriamento";
            this.tabSensoriamento.Padding = new System.Windows.Forms.Padding(2);
            this.tabSensoriamento.Size = new System.Drawing.Size(496, 522);
            this.tabSensoriamento.TabIndex = 3;
            this.tabSensoriamento.Text = "Sensoriamento";
            this.tabSensoriamento.UseVisualStyleBackColor = true;
            // 
            // lblSEN_LatenciaLoop
            // 
            this.lblSEN_LatenciaLoop.AutoSize = true;
            this.lblSEN_LatenciaLoop.Location = new System.Drawing.Point(227, 420);
            this.lblSEN_LatenciaLoop.Name = "lblSEN_LatenciaLoop";
            this.lblSEN_LatenciaLoop.Size = new System.Drawing.Size(118, 13);
            this.lblSEN_LatenciaLoop.TabIndex = 135;
            this.lblSEN_LatenciaLoop.Text = "Latência de Loop: 0 ms";
            // 
            // lblSEN_QualidadeWifi
            // 
            this.lblSEN_QualidadeWifi.AutoSize = true;
            this.lblSEN_QualidadeWifi.Location = new System.Drawing.Point(227, 404);
            this.lblSEN_QualidadeWifi.Name = "lblSEN_QualidadeWifi";
            this.lblSEN_QualidadeWifi.Size = new System.Drawing.Size(112, 13);
            this.lblSEN_QualidadeWifi.TabIndex = 134;
            this.lblSEN_QualidadeWifi.Text = "Qualidade Wifi: 0 dBm";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtSen_Maximo);
            this.groupBox1.Controls.Add(this.label68);
            this.groupBox1.Controls.Add(this.txtSen_Minimo);
            this.groupBox1.Controls.Add(this.label69);
            this.groupBox1.Controls.Add(this.txtSen_Media);
            this.groupBox1.Controls.Add(this.label67);
            this.groupBox1.Controls.Add(this.txtSen_Mediana);
            this.groupBox1.Controls.Add(this.label64);
            this.groupBox1.Controls.Add(this.txtSen_Atual);
            this.groupBox1.Controls.Add(this.txtSen_Moda);
            this.groupBox1.Controls.Add(this.label65);
            this.groupBox1.Controls.Add(this.label66);
            this.groupBox1.Location = new System.Drawing.Point(4, 397);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(218, 123);
            this.groupBox1.TabIndex = 133;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Análise";
            // 
            // txtSen_Maximo
            // 
            this.txtSen_Maximo.Location = new System.Drawing.Point(143, 93);
            this.txtSen_Maximo.Margin = new System.Windows.Forms.Padding(2);
            this.txtSen_Maximo.Name = "txtSen_Maximo";
            this.txtSen_Maximo.ReadOnly = true;
            this.txtSen_Maximo.Size = new System.Drawing.Size(65, 20);
            this.txtSen_Maximo.TabIndex = 131;
            this.txtSen_Maximo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label68
            // 
            this.label68.AutoSize = true;
            this.label68.Location = new System.Drawing.Point(141, 73);
            this.label68.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label68.Name = "label68";
            this.label68.Size = new System.Drawing.Size(43, 13);
            this.label68.TabIndex = 132;
            this.label68.Text = "Máximo";
            // 
            // txtSen_Minimo
            // 
            this.txtSen_Minimo.Location = new System.Drawing.Point(143, 53);
            this.txtSen_Minimo.Margin = new System.Windows.Forms.Padding(2);
            this.txtSen_Minimo.Name = "txtSen_Minimo";
            this.txtSen_Minimo.ReadOnly = true;
            this.txtSen_Minimo.Size = new System.Drawing.Size(65, 20);
            this.txtSen_Minimo.TabIndex = 129;
            this.txtSen_Minimo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label69
            // 
            this.label69.AutoSize = true;
            this.label69.Location = new System.Drawing.Point(141, 32);
            this.label69.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label69.Name = "label69";
            this.label69.Size = new System.Drawing.Size(42, 13);
            this.label69.TabIndex = 130;
            this.label69.Text = "Mínimo";
            // 
            // txtSen_Media
            // 
            this.txtSen_Media.Location = new System.Drawing.Point(7, 93);
            this.txtSen_Media.Margin = new System.Windows.Forms.Padding(2);
            this.txtSen_Media.Name = "txtSen_Media";
            this.txtSen_Media.ReadOnly = true;
            this.txtSen_Media.Size = new System.Drawing.Size(65, 20);
            this.txtSen_Media.TabIndex = 127;
            this.txtSen_Media.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label67
            // 
            this.label67.AutoSize = true;
            this.label67.Location = new System.Drawing.Point(4, 73);
            this.label67.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label67.Name = "label67";
            this.label67.Size = new System.Drawing.Size(36, 13);
            this.label67.TabIndex = 128;
            this.label67.Text = "Média";
            // 
            // txtSen_Mediana
            // 
            this.txtSen_Mediana.Location = new System.Drawing.Point(75, 93);
            this.txtSen_Mediana.Margin = new System.Windows.Forms.Padding(2);
            this.txtSen_Mediana.Name = "txtSen_Mediana";
            this.txtSen_Mediana.ReadOnly = true;
            this.txtSen_Mediana.Size = new System.Drawing.Size(65, 20);
            this.txtSen_Mediana.TabIndex = 125;
            this.txtSen_Mediana.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label64
            // 
            this.label64.AutoSize = true;
            this.label64.Location = new System.Drawing.Point(73, 73);
            this.label64.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label64.Name = "label64";
            this.label64.Size = new System.Drawing.Size(48, 13);
        }

        #endregion
    }
}
