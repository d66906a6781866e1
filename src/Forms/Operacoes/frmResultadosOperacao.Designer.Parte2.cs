using LanveVio.Properties;

namespace LanveVio.Forms.Operacoes
{
    partial class frmResultadosOperacao
    {
        private void InitializeComponentPart2()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
           
            this.tabDirecional.Controls.Add(this.picDIR_DT);
            this.tabDirecional.Controls.Add(this.lblDIR_DF);
            this.tabDirecional.Controls.Add(this.picDIR_DF);
            this.tabDirecional.Controls.Add(this.txtDIR_Sentido_EF);
            this.tabDirecional.Controls.Add(this.label15);
            this.tabDirecional.Controls.Add(this.txtDIR_SentidoSP_EF);
            this.tabDirecional.Controls.Add(this.label31);
            this.tabDirecional.Controls.Add(this.lblDIR_ET);
            this.tabDirecional.Controls.Add(this.picDIR_ET);
            this.tabDirecional.Controls.Add(this.txtDIR_Angulo_EF);
            this.tabDirecional.Controls.Add(this.label14);
            this.tabDirecional.Controls.Add(this.txtDIR_AnguloSP_EF);
            this.tabDirecional.Controls.Add(this.label13);
            this.tabDirecional.Controls.Add(this.lblDIR_EF);
            this.tabDirecional.Controls.Add(this.picDIR_EF);
            this.tabDirecional.Location = new System.Drawing.Point(4, 22);
            this.tabDirecional.Margin = new System.Windows.Forms.Padding(2);
            this.tabDirecional.Name = "tabDirecional";
            this.tabDirecional.Padding = new System.Windows.Forms.Padding(2);
            this.tabDirecional.Size = new System.Drawing.Size(496, 522);
            this.tabDirecional.TabIndex = 0;
            this.tabDirecional.Text = "Direcional";
            this.tabDirecional.UseVisualStyleBackColor = true;

            this.txtDIR_Status_DT.Location = new System.Drawing.Point(438, 501);
            this.txtDIR_Status_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Status_DT.Name = "txtDIR_Status_DT";
            this.txtDIR_Status_DT.ReadOnly = true;
            this.txtDIR_Status_DT.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Status_DT.TabIndex = 210;
            this.txtDIR_Status_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label126
            //
            this.label126.AutoSize = true;
            this.label126.Location = new System.Drawing.Point(436, 486);
            this.label126.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label126.Name = "label126";
            this.label126.Size = new System.Drawing.Size(37, 13);
            this.label126.TabIndex = 209;
            this.label126.Text = "Status";
            //
            // txtDIR_Folga_DT
            //
            this.txtDIR_Folga_DT.Location = new System.Drawing.Point(438, 466);
            this.txtDIR_Folga_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Folga_DT.Name = "txtDIR_Folga_DT";
            this.txtDIR_Folga_DT.ReadOnly = true;
            this.txtDIR_Folga_DT.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Folga_DT.TabIndex = 208;
            this.txtDIR_Folga_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // lblDIR_Folga_DT
            //
            this.lblDIR_Folga_DT.AutoSize = true;
            this.lblDIR_Folga_DT.Location = new System.Drawing.Point(436, 450);
            this.lblDIR_Folga_DT.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDIR_Folga_DT.Name = "lblDIR_Folga_DT";
            this.lblDIR_Folga_DT.Size = new System.Drawing.Size(33, 13);
            this.lblDIR_Folga_DT.TabIndex = 207;
            this.lblDIR_Folga_DT.Text = "Folga";
            //
            // txtDIR_Status_ET
            //
            this.txtDIR_Status_ET.Location = new System.Drawing.Point(180, 501);
            this.txtDIR_Status_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Status_ET.Name = "txtDIR_Status_ET";
            this.txtDIR_Status_ET.ReadOnly = true;
            this.txtDIR_Status_ET.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Status_ET.TabIndex = 206;
            this.txtDIR_Status_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label124
            //
            this.label124.AutoSize = true;
            this.label124.Location = new System.Drawing.Point(178, 486);
            this.label124.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label124.Name = "label124";
            this.label124.Size = new System.Drawing.Size(37, 13);
            this.label124.TabIndex = 205;
            this.label124.Text = "Status";
            //
            // txtDIR_Folga_ET
            //
            this.txtDIR_Folga_ET.Location = new System.Drawing.Point(180, 466);
            this.txtDIR_Folga_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Folga_ET.Name = "txtDIR_Folga_ET";
            this.txtDIR_Folga_ET.ReadOnly = true;
            this.txtDIR_Folga_ET.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Folga_ET.TabIndex = 204;
            this.txtDIR_Folga_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // lblDIR_Folga_ET
            //
            this.lblDIR_Folga_ET.AutoSize = true;
            this.lblDIR_Folga_ET.Location = new System.Drawing.Point(178, 450);
            this.lblDIR_Folga_ET.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDIR_Folga_ET.Name = "lblDIR_Folga_ET";
            this.lblDIR_Folga_ET.Size = new System.Drawing.Size(33, 13);
            this.lblDIR_Folga_ET.TabIndex = 203;
            this.lblDIR_Folga_ET.Text = "Folga";
            //
            // txtDIR_Status_DF
            //
            this.txtDIR_Status_DF.Location = new System.Drawing.Point(438, 241);
            this.txtDIR_Status_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Status_DF.Name = "txtDIR_Status_DF";
            this.txtDIR_Status_DF.ReadOnly = true;
            this.txtDIR_Status_DF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Status_DF.TabIndex = 202;
            this.txtDIR_Status_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label122
            //
            this.label122.AutoSize = true;
            this.label122.Location = new System.Drawing.Point(436, 226);
            this.label122.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label122.Name = "label122";
            this.label122.Size = new System.Drawing.Size(37, 13);
            this.label122.TabIndex = 201;
            this.label122.Text = "Status";
            //
            // txtDIR_Folga_DF
            //
            this.txtDIR_Folga_DF.Location = new System.Drawing.Point(438, 206);
            this.txtDIR_Folga_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Folga_DF.Name = "txtDIR_Folga_DF";
            this.txtDIR_Folga_DF.ReadOnly = true;
            this.txtDIR_Folga_DF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Folga_DF.TabIndex = 200;
            this.txtDIR_Folga_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // lblDIR_Folga_DF
            //
            this.lblDIR_Folga_DF.AutoSize = true;
            this.lblDIR_Folga_DF.Location = new System.Drawing.Point(436, 190);
            this.lblDIR_Folga_DF.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDIR_Folga_DF.Name = "lblDIR_Folga_DF";
            this.lblDIR_Folga_DF.Size = new System.Drawing.Size(33, 13);
            this.lblDIR_Folga_DF.TabIndex = 199;
            this.lblDIR_Folga_DF.Text = "Folga";
            //
            // txtDIR_Status_EF
            //
            this.txtDIR_Status_EF.Location = new System.Drawing.Point(180, 241);
            this.txtDIR_Status_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Status_EF.Name = "txtDIR_Status_EF";
            this.txtDIR_Status_EF.ReadOnly = true;
            this.txtDIR_Status_EF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Status_EF.TabIndex = 198;
            this.txtDIR_Status_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label78
            //
            this.label78.AutoSize = true;
            this.label78.Location = new System.Drawing.Point(178, 226);
            this.label78.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label78.Name = "label78";
            this.label78.Size = new System.Drawing.Size(37, 13);
            this.label78.TabIndex = 197;
            this.label78.Text = "Status";
            //
            // txtDIR_Folga_EF
            //
            this.txtDIR_Folga_EF.Location = new System.Drawing.Point(180, 206);
            this.txtDIR_Folga_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Folga_EF.Name = "txtDIR_Folga_EF";
            this.txtDIR_Folga_EF.ReadOnly = true;
            this.txtDIR_Folga_EF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Folga_EF.TabIndex = 196;
            this.txtDIR_Folga_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // lblDIR_Folga_EF
            //
            this.lblDIR_Folga_EF.AutoSize = true;
            this.lblDIR_Folga_EF.Location = new System.Drawing.Point(178, 190);
            this.lblDIR_Folga_EF.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDIR_Folga_EF.Name = "lblDIR_Folga_EF";
            this.lblDIR_Folga_EF.Size = new System.Drawing.Size(33, 13);
            this.lblDIR_Folga_EF.TabIndex = 195;
            this.lblDIR_Folga_EF.Text = "Folga";
            //
            // txtDIR_Controlar_ET
            //
            this.txtDIR_Controlar_ET.Location = new System.Drawing.Point(122, 501);
            this.txtDIR_Controlar_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Controlar_ET.Name = "txtDIR_Controlar_ET";
            this.txtDIR_Controlar_ET.ReadOnly = true;
            this.txtDIR_Controlar_ET.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Controlar_ET.TabIndex = 194;
            this.txtDIR_Controlar_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label39
            //
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(120, 486);
            this.label39.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(49, 13);
            this.label39.TabIndex = 193;
            this.label39.Text = "Controlar";
            //
            // txtDIR_Velocidade_ET
            //
            this.txtDIR_Velocidade_ET.Location = new System.Drawing.Point(122, 466);
            this.txtDIR_Velocidade_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Velocidade_ET.Name = "txtDIR_Velocidade_ET";
            this.txtDIR_Velocidade_ET.ReadOnly = true;
            this.txtDIR_Velocidade_ET.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Velocidade_ET.TabIndex = 192;
            this.txtDIR_Velocidade_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label40
            //
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(120, 450);
            this.label40.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(33, 13);
            this.label40.TabIndex = 191;
            this.label40.Text = "Vel %";
            //
            // txtDIR_Sentido_ET
            //
            this.txtDIR_Sentido_ET.Location = new System.Drawing.Point(64, 501);
            this.txtDIR_Sentido_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Sentido_ET.Name = "txtDIR_Sentido_ET";
            this.txtDIR_Sentido_ET.ReadOnly = true;
            this.txtDIR_Sentido_ET.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Sentido_ET.TabIndex = 190;
            this.txtDIR_Sentido_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label41
            //
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(62, 486);
            this.label41.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(43, 13);
            this.label41.TabIndex = 189;
            this.label41.Text = "Sentido";
            //
            // txtDIR_Angulo_ET
            //
            this.txtDIR_Angulo_ET.Location = new System.Drawing.Point(7, 501);
            this.txtDIR_Angulo_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Angulo_ET.Name = "txtDIR_Angulo_ET";
            this.txtDIR_Angulo_ET.ReadOnly = true;
            this.txtDIR_Angulo_ET.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Angulo_ET.TabIndex = 188;
            this.txtDIR_Angulo_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label42
            //
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(4, 486);
            this.label42.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(40, 13);
            this.label42.TabIndex = 187;
            this.label42.Text = "Angulo";
            //
            // txtDIR_SentidoSP_ET
            //
            this.txtDIR_SentidoSP_ET.Location = new System.Drawing.Point(64, 466);
            this.txtDIR_SentidoSP_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_SentidoSP_ET.Name = "txtDIR_SentidoSP_ET";
            this.txtDIR_SentidoSP_ET.ReadOnly = true;
            this.txtDIR_SentidoSP_ET.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_SentidoSP_ET.TabIndex = 186;
            this.txtDIR_SentidoSP_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label43
            //
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(62, 450);
            this.label43.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(60, 13);
            this.label43.TabIndex = 185;
            this.label43.Text = "Sentido SP";
            //
            // txtDIR_AnguloSP_ET
            //
            this.txtDIR_AnguloSP_ET.Location = new System.Drawing.Point(7, 466);
            this.txtDIR_AnguloSP_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_AnguloSP_ET.Name = "txtDIR_AnguloSP_ET";
            this.txtDIR_AnguloSP_ET.ReadOnly = true;
            this.txtDIR_AnguloSP_ET.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_AnguloSP_ET.TabIndex = 184;
            this.txtDIR_AnguloSP_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label44
            //
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(4, 450);
            this.label44.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(57, 13);
            this.label44.TabIndex = 183;
            this.label44.Text = "Angulo SP";
            //
            // txtDIR_Controlar_DT
            //
            this.txtDIR_Controlar_DT.Location = new System.Drawing.Point(380, 501);
            this.txtDIR_Controlar_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Controlar_DT.Name = "txtDIR_Controlar_DT";
            this.txtDIR_Controlar_DT.ReadOnly = true;
            this.txtDIR_Controlar_DT.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Controlar_DT.TabIndex = 182;
            this.txtDIR_Controlar_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label23
            //
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(377, 486);
            this.label23.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(49, 13);
            this.label23.TabIndex = 181;
            this.label23.Text = "Controlar";
            //
            // txtDIR_Velocidade_DT
            //
            this.txtDIR_Velocidade_DT.Location = new System.Drawing.Point(380, 466);
            this.txtDIR_Velocidade_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Velocidade_DT.Name = "txtDIR_Velocidade_DT";
            this.txtDIR_Velocidade_DT.ReadOnly = true;
            this.txtDIR_Velocidade_DT.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Velocidade_DT.TabIndex = 180;
            this.txtDIR_Velocidade_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label24
            //
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(377, 450);
            this.label24.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(33, 13);
            this.label24.TabIndex = 179;
            this.label24.Text = "Vel %";
            //
            // txtDIR_Sentido_DT
            //
            this.txtDIR_Sentido_DT.Location = new System.Drawing.Point(322, 501);
            this.txtDIR_Sentido_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Sentido_DT.Name = "txtDIR_Sentido_DT";
            this.txtDIR_Sentido_DT.ReadOnly = true;
            this.txtDIR_Sentido_DT.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Sentido_DT.TabIndex = 178;
            this.txtDIR_Sentido_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label25
            //
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(320, 486);
            this.label25.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(43, 13);
            this.label25.TabIndex = 177;
            this.label25.Text = "Sentido";
            //
            // txtDIR_Angulo_DT
            //
            this.txtDIR_Angulo_DT.Location = new System.Drawing.Point(264, 501);
            this.txtDIR_Angulo_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Angulo_DT.Name = "txtDIR_Angulo_DT";
            this.txtDIR_Angulo_DT.ReadOnly = true;
            this.txtDIR_Angulo_DT.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Angulo_DT.TabIndex = 176;
            this.txtDIR_Angulo_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label27
            //
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(262, 486);
            this.label27.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(40, 13);
            this.label27.TabIndex = 175;
            this.label27.Text = "Angulo";
            //
            // txtDIR_SentidoSP_DT
            //
            this.txtDIR_SentidoSP_DT.Location = new System.Drawing.Point(322, 466);
            this.txtDIR_SentidoSP_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_SentidoSP_DT.Name = "txtDIR_SentidoSP_DT";
            this.txtDIR_SentidoSP_DT.ReadOnly = true;
            this.txtDIR_SentidoSP_DT.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_SentidoSP_DT.TabIndex = 174;
            this.txtDIR_SentidoSP_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label32
            //
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(320, 450);
            this.label32.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(60, 13);
            this.label32.TabIndex = 173;
            this.label32.Text = "Sentido SP";
            //
            // txtDIR_AnguloSP_DT
            //
            this.txtDIR_AnguloSP_DT.Location = new System.Drawing.Point(264, 466);
            this.txtDIR_AnguloSP_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_AnguloSP_DT.Name = "txtDIR_AnguloSP_DT";
            this.txtDIR_AnguloSP_DT.ReadOnly = true;
            this.txtDIR_AnguloSP_DT.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_AnguloSP_DT.TabIndex = 172;
            this.txtDIR_AnguloSP_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label33
            //
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(262, 450);
            this.label33.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(57, 13);
            this.label33.TabIndex = 171;
            this.label33.Text = "Angulo SP";
            //
            // txtDIR_Controlar_DF
            //
            this.txtDIR_Controlar_DF.Location = new System.Drawing.Point(380, 241);
            this.txtDIR_Controlar_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Controlar_DF.Name = "txtDIR_Controlar_DF";
            this.txtDIR_Controlar_DF.ReadOnly = true;
            this.txtDIR_Controlar_DF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Controlar_DF.TabIndex = 170;
            this.txtDIR_Controlar_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label16
            //
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(377, 226);
            this.label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(49, 13);
            this.label16.TabIndex = 169;
            this.label16.Text = "Controlar";
            //
            // txtDIR_Velocidade_DF
            //
            this.txtDIR_Velocidade_DF.Location = new System.Drawing.Point(380, 206);
            this.txtDIR_Velocidade_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Velocidade_DF.Name = "txtDIR_Velocidade_DF";
            this.txtDIR_Velocidade_DF.ReadOnly = true;
            this.txtDIR_Velocidade_DF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Velocidade_DF.TabIndex = 168;
            this.txtDIR_Velocidade_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label17
            //
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(377, 190);
            this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(33, 13);
            this.label17.TabIndex = 167;
            this.label17.Text = "Vel %";
            //
            // txtDIR_Sentido_DF
            //
            this.txtDIR_Sentido_DF.Location = new System.Drawing.Point(322, 241);
            this.txtDIR_Sentido_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Sentido_DF.Name = "txtDIR_Sentido_DF";
            this.txtDIR_Sentido_DF.ReadOnly = true;
            this.txtDIR_Sentido_DF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Sentido_DF.TabIndex = 166;
            this.txtDIR_Sentido_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label18
            //
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(320, 226);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(43, 13);
            this.label18.TabIndex = 165;
            this.label18.Text = "Sentido";
            //
            // txtDIR_Angulo_DF
            //
            this.txtDIR_Angulo_DF.Location = new System.Drawing.Point(264, 241);
            this.txtDIR_Angulo_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Angulo_DF.Name = "txtDIR_Angulo_DF";
            this.txtDIR_Angulo_DF.ReadOnly = true;
            this.txtDIR_Angulo_DF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Angulo_DF.TabIndex = 164;
            this.txtDIR_Angulo_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label20
            //
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(262, 226);
            this.label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(40, 13);
            this.label20.TabIndex = 163;
            this.label20.Text = "Angulo";
            //
            // txtDIR_SentidoSP_DF
            //
            this.txtDIR_SentidoSP_DF.Location = new System.Drawing.Point(322, 206);
            this.txtDIR_SentidoSP_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_SentidoSP_DF.Name = "txtDIR_SentidoSP_DF";
            this.txtDIR_SentidoSP_DF.ReadOnly = true;
            this.txtDIR_SentidoSP_DF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_SentidoSP_DF.TabIndex = 162;
            this.txtDIR_SentidoSP_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label21
            //
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(320, 190);
            this.label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(60, 13);
            this.label21.TabIndex = 161;
            this.label21.Text = "Sentido SP";
            //
            // txtDIR_AnguloSP_DF
            //
            this.txtDIR_AnguloSP_DF.Location = new System.Drawing.Point(264, 206);
            this.txtDIR_AnguloSP_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_AnguloSP_DF.Name = "txtDIR_AnguloSP_DF";
            this.txtDIR_AnguloSP_DF.ReadOnly = true;
            this.txtDIR_AnguloSP_DF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_AnguloSP_DF.TabIndex = 160;
            this.txtDIR_AnguloSP_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label22
            //
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(262, 190);
            this.label22.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(57, 13);
            this.label22.TabIndex = 159;
            this.label22.Text = "Angulo SP";
            //
            // txtDIR_Controlar_EF
            //
            this.txtDIR_Controlar_EF.Location = new System.Drawing.Point(122, 241);
            this.txtDIR_Controlar_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Controlar_EF.Name = "txtDIR_Controlar_EF";
            this.txtDIR_Controlar_EF.ReadOnly = true;
            this.txtDIR_Controlar_EF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Controlar_EF.TabIndex = 158;
            this.txtDIR_Controlar_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label37
            //
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(120, 226);
            this.label37.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(49, 13);
            this.label37.TabIndex = 157;
            this.label37.Text = "Controlar";
            //
            // txtDIR_Velocidade_EF
            //
            this.txtDIR_Velocidade_EF.Location = new System.Drawing.Point(122, 206);
            this.txtDIR_Velocidade_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Velocidade_EF.Name = "txtDIR_Velocidade_EF";
            this.txtDIR_Velocidade_EF.ReadOnly = true;
            this.txtDIR_Velocidade_EF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Velocidade_EF.TabIndex = 156;
            this.txtDIR_Velocidade_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label38
            //
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(120, 190);
            this.label38.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(33, 13);
            this.label38.TabIndex = 155;
            this.label38.Text = "Vel %";
            //
            // lblDIR_DT
            //
            this.lblDIR_DT.AutoSize = true;
            this.lblDIR_DT.Location = new System.Drawing.Point(449, 262);
            this.lblDIR_DT.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDIR_DT.Name = "lblDIR_DT";
            this.lblDIR_DT.Size = new System.Drawing.Size(46, 13);
            this.lblDIR_DT.TabIndex = 142;
            this.lblDIR_DT.Text = "M3 (DT)";
            this.picDIR_DT.Image = global::LanveVio.Properties.Resources.roda_superior;
            this.picDIR_DT.Location = new System.Drawing.Point(298, 275);
            this.picDIR_DT.Margin = new System.Windows.Forms.Padding(2);
            this.picDIR_DT.Name = "picDIR_DT";
            this.picDIR_DT.Size = new System.Drawing.Size(158, 171);
            this.picDIR_DT.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDIR_DT.TabIndex = 141;
            this.picDIR_DT.TabStop = false;
            //
            // lblDIR_DF
            //
            this.lblDIR_DF.AutoSize = true;
            this.lblDIR_DF.Location = new System.Drawing.Point(449, 3);
            this.lblDIR_DF.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDIR_DF.Name = "lblDIR_DF";
            this.lblDIR_DF.Size = new System.Drawing.Size(45, 13);
            this.lblDIR_DF.TabIndex = 136;
            this.lblDIR_DF.Text = "M4 (DF)";
            this.picDIR_DF.Image = global::LanveVio.Properties.Resources.roda_superior;
            this.picDIR_DF.Location = new System.Drawing.Point(298, 18);
            this.picDIR_DF.Margin = new System.Windows.Forms.Padding(2);
            this.picDIR_DF.Name = "picDIR_DF";
            this.picDIR_DF.Size = new System.Drawing.Size(158, 171);
            this.picDIR_DF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDIR_DF.TabIndex = 135;
            this.picDIR_DF.TabStop = false;
            //
            // txtDIR_Sentido_EF
            //
            this.txtDIR_Sentido_EF.Location = new System.Drawing.Point(64, 241);
            this.txtDIR_Sentido_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Sentido_EF.Name = "txtDIR_Sentido_EF";
            this.txtDIR_Sentido_EF.ReadOnly = true;
            this.txtDIR_Sentido_EF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Sentido_EF.TabIndex = 126;
            this.txtDIR_Sentido_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label15
            //
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(62, 190);
            this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(60, 13);
            this.label15.TabIndex = 125;
            this.label15.Text = "Sentido SP";
            //
            // txtDIR_SentidoSP_EF
            //
            this.txtDIR_SentidoSP_EF.Location = new System.Drawing.Point(64, 206);
            this.txtDIR_SentidoSP_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_SentidoSP_EF.Name = "txtDIR_SentidoSP_EF";
            this.txtDIR_SentidoSP_EF.ReadOnly = true;
            this.txtDIR_SentidoSP_EF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_SentidoSP_EF.TabIndex = 124;
            this.txtDIR_SentidoSP_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label31
            //
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(62, 226);
            this.label31.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(43, 13);
            this.label31.TabIndex = 123;
            this.label31.Text = "Sentido";
            //
            // lblDIR_ET
            //
            this.lblDIR_ET.AutoSize = true;
            this.lblDIR_ET.Location = new System.Drawing.Point(4, 262);
            this.lblDIR_ET.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDIR_ET.Name = "lblDIR_ET";
            this.lblDIR_ET.Size = new System.Drawing.Size(45, 13);
            this.lblDIR_ET.TabIndex = 100;
            this.lblDIR_ET.Text = "M2 (ET)";
            this.picDIR_ET.Image = global::LanveVio.Properties.Resources.roda_superior;
            this.picDIR_ET.Location = new System.Drawing.Point(43, 275);
            this.picDIR_ET.Margin = new System.Windows.Forms.Padding(2);
            this.picDIR_ET.Name = "picDIR_ET";
            this.picDIR_ET.Size = new System.Drawing.Size(158, 171);
            this.picDIR_ET.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDIR_ET.TabIndex = 99;
            this.picDIR_ET.TabStop = false;
            //
            // txtDIR_Angulo_EF
            //
            this.txtDIR_Angulo_EF.Location = new System.Drawing.Point(7, 241);
            this.txtDIR_Angulo_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_Angulo_EF.Name = "txtDIR_Angulo_EF";
            this.txtDIR_Angulo_EF.ReadOnly = true;
            this.txtDIR_Angulo_EF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_Angulo_EF.TabIndex = 96;
            this.txtDIR_Angulo_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label14
            //
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(4, 226);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(40, 13);
            this.label14.TabIndex = 95;
            this.label14.Text = "Angulo";
            //
            // txtDIR_AnguloSP_EF
            //
            this.txtDIR_AnguloSP_EF.Location = new System.Drawing.Point(7, 206);
            this.txtDIR_AnguloSP_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtDIR_AnguloSP_EF.Name = "txtDIR_AnguloSP_EF";
            this.txtDIR_AnguloSP_EF.ReadOnly = true;
            this.txtDIR_AnguloSP_EF.Size = new System.Drawing.Size(54, 20);
            this.txtDIR_AnguloSP_EF.TabIndex = 94;
            this.txtDIR_AnguloSP_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label13
            //
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(4, 190);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(57, 13);
            this.label13.TabIndex = 93;
            this.label13.Text = "Angulo SP";
            //
            // lblDIR_EF
            //
            this.lblDIR_EF.AutoSize = true;
            this.lblDIR_EF.Location = new System.Drawing.Point(4, 3);
            this.lblDIR_EF.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDIR_EF.Name = "lblDIR_EF";
            this.lblDIR_EF.Size = new System.Drawing.Size(44, 13);
            this.lblDIR_EF.TabIndex = 92;
            this.lblDIR_EF.Text = "M1 (EF)";
            this.picDIR_EF.Image = global::LanveVio.Properties.Resources.roda_superior;
            this.picDIR_EF.Location = new System.Drawing.Point(43, 18);
            this.picDIR_EF.Margin = new System.Windows.Forms.Padding(2);
            this.picDIR_EF.Name = "picDIR_EF";
            this.picDIR_EF.Size = new System.Drawing.Size(158, 171);
            this.picDIR_EF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDIR_EF.TabIndex = 91;
            this.picDIR_EF.TabStop = false;
            //
            // tabMovimentacao
            //
            this.tabMovimentacao.Controls.Add(this.tabControl2);
            this.tabMovimentacao.Location = new System.Drawing.Point(4, 22);
            this.tabMovimentacao.Margin = new System.Windows.Forms.Padding(2);
            this.tabMovimentacao.Name = "tabMovimentacao";
            this.tabMovimentacao.Padding = new System.Windows.Forms.Padding(2);
            this.tabMovimentacao.Size = new System.Drawing.Size(496, 522);
            this.tabMovimentacao.TabIndex = 1;
            this.tabMovimentacao.Text = "Movimentação";
            this.tabMovimentacao.UseVisualStyleBackColor = true;
            //
            // tabControl2
            //
            this.tabControl2.Controls.Add(this.tabMovTemperatura);
            this.tabControl2.Controls.Add(this.tabMovAlimentacao);
            this.tabControl2.Controls.Add(this.tabMovGreal);
            this.tabControl2.Location = new System.Drawing.Point(4, 5);
            this.tabControl2.Margin = new System.Windows.Forms.Padding(2);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(489, 515);
            this.tabControl2.TabIndex = 0;
            //
            // tabMovTemperatura
            //
            this.tabMovTemperatura.Controls.Add(this.gpbMOV_Temperatura_Filtro);
            this.tabMovTemperatura.Controls.Add(this.gpbMOV_Temperatura_Analise);
            this.tabMovTemperatura.Controls.Add(this.gpbMOV_Temperatura_DF);
            this.tabMovTemperatura.Controls.Add(this.gpbMOV_Temperatura_DT);
            this.tabMovTemperatura.Controls.Add(this.gpbMOV_Temperatura_ET);
            this.tabMovTemperatura.Controls.Add(this.gpbMOV_Temperatura_EF);
            this.tabMovTemperatura.Controls.Add(this.chartMovTemperatura);
            this.tabMovTemperatura.Location = new System.Drawing.Point(4, 22);
            this.tabMovTemperatura.Margin = new System.Windows.Forms.Padding(2);
            this.tabMovTemperatura.Name = "tabMovTemperatura";
            this.tabMovTemperatura.Padding = new System.Windows.Forms.Padding(2);
            this.tabMovTemperatura.Size = new System.Drawing.Size(481, 489);
            this.tabMovTemperatura.TabIndex = 3;
            this.tabMovTemperatura.Text = "Temperatura";
            this.tabMovTemperatura.UseVisualStyleBackColor = true;
            //
            // gpbMOV_Temperatura_Filtro
            //
            this.gpbMOV_Temperatura_Filtro.Controls.Add(this.btnMOV_Temperatura_Proximo);
            this.gpbMOV_Temperatura_Filtro.Controls.Add(this.btnMOV_Temperatura_Anterior);
            this.gpbMOV_Temperatura_Filtro.Controls.Add(this.btnMOV_Temperatura_Redefinir);
            this.gpbMOV_Temperatura_Filtro.Controls.Add(this.btnMOV_Temperatura_Buscar);
            this.gpbMOV_Temperatura_Filtro.Controls.Add(this.cmbMOV_Temperatura_Componente);
            this.gpbMOV_Temperatura_Filtro.Controls.Add(this.label135);
            this.gpbMOV_Temperatura_Filtro.Controls.Add(this.cmbMOV_Temperatura_Filtro);
            this.gpbMOV_Temperatura_Filtro.Controls.Add(this.label136);
            this.gpbMOV_Temperatura_Filtro.Location = new System.Drawing.Point(339, 344);
            this.gpbMOV_Temperatura_Filtro.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_Filtro.Name = "gpbMOV_Temperatura_Filtro";
            this.gpbMOV_Temperatura_Filtro.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_Filtro.Size = new System.Drawing.Size(138, 143);
            this.gpbMOV_Temperatura_Filtro.TabIndex = 138;
            this.gpbMOV_Temperatura_Filtro.TabStop = false;
            this.gpbMOV_Temperatura_Filtro.Text = "Filtro";
            //
            // btnMOV_Temperatura_Proximo
            //
            this.btnMOV_Temperatura_Proximo.Location = new System.Drawing.Point(112, 94);
            this.btnMOV_Temperatura_Proximo.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Temperatura_Proximo.Name = "btnMOV_Temperatura_Proximo";
            this.btnMOV_Temperatura_Proximo.Size = new System.Drawing.Size(21, 23);
            this.btnMOV_Temperatura_Proximo.TabIndex = 130;
            this.btnMOV_Temperatura_Proximo.Text = ">";
            this.btnMOV_Temperatura_Proximo.UseVisualStyleBackColor = true;
            //
            // btnMOV_Temperatura_Anterior
            //
            this.btnMOV_Temperatura_Anterior.Location = new System.Drawing.Point(32, 95);
            this.btnMOV_Temperatura_Anterior.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Temperatura_Anterior.Name = "btnMOV_Temperatura_Anterior";
            this.btnMOV_Temperatura_Anterior.Size = new System.Drawing.Size(21, 23);
            this.btnMOV_Temperatura_Anterior.TabIndex = 129;
            this.btnMOV_Temperatura_Anterior.Text = "<";
            this.btnMOV_Temperatura_Anterior.UseVisualStyleBackColor = true;
            //
            // btnMOV_Temperatura_Redefinir
            //
            this.btnMOV_Temperatura_Redefinir.Location = new System.Drawing.Point(7, 95);
            this.btnMOV_Temperatura_Redefinir.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Temperatura_Redefinir.Name = "btnMOV_Temperatura_Redefinir";
            this.btnMOV_Temperatura_Redefinir.Size = new System.Drawing.Size(21, 23);
            this.btnMOV_Temperatura_Redefinir.TabIndex = 128;
            this.btnMOV_Temperatura_Redefinir.Text = "X";
            this.btnMOV_Temperatura_Redefinir.UseVisualStyleBackColor = true;
            //
            // btnMOV_Temperatura_Buscar
            //
            this.btnMOV_Temperatura_Buscar.Location = new System.Drawing.Point(58, 95);
            this.btnMOV_Temperatura_Buscar.Margin = new System.Windows.Forms.Padding(2);
            this.btnMOV_Temperatura_Buscar.Name = "btnMOV_Temperatura_Buscar";
            this.btnMOV_Temperatura_Buscar.Size = new System.Drawing.Size(50, 23);
            this.btnMOV_Temperatura_Buscar.TabIndex = 127;
            this.btnMOV_Temperatura_Buscar.Text = "Buscar";
            this.btnMOV_Temperatura_Buscar.UseVisualStyleBackColor = true;
            //
            // cmbMOV_Temperatura_Componente
            //
            this.cmbMOV_Temperatura_Componente.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMOV_Temperatura_Componente.FormattingEnabled = true;
            this.cmbMOV_Temperatura_Componente.Location = new System.Drawing.Point(7, 71);
            this.cmbMOV_Temperatura_Componente.Margin = new System.Windows.Forms.Padding(2);
            this.cmbMOV_Temperatura_Componente.Name = "cmbMOV_Temperatura_Componente";
            this.cmbMOV_Temperatura_Componente.Size = new System.Drawing.Size(128, 21);
            this.cmbMOV_Temperatura_Componente.TabIndex = 126;
            //
            // label135
            //
            this.label135.AutoSize = true;
            this.label135.Location = new System.Drawing.Point(4, 55);
            this.label135.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label135.Name = "label135";
            this.label135.Size = new System.Drawing.Size(67, 13);
            this.label135.TabIndex = 125;
            this.label135.Text = "Componente";
            //
            // cmbMOV_Temperatura_Filtro
            //
            this.cmbMOV_Temperatura_Filtro.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMOV_Temperatura_Filtro.FormattingEnabled = true;
            this.cmbMOV_Temperatura_Filtro.Location = new System.Drawing.Point(7, 33);
            this.cmbMOV_Temperatura_Filtro.Margin = new System.Windows.Forms.Padding(2);
            this.cmbMOV_Temperatura_Filtro.Name = "cmbMOV_Temperatura_Filtro";
            this.cmbMOV_Temperatura_Filtro.Size = new System.Drawing.Size(128, 21);
            this.cmbMOV_Temperatura_Filtro.TabIndex = 124;
            //
            // label136
            //
            this.label136.AutoSize = true;
            this.label136.Location = new System.Drawing.Point(4, 18);
            this.label136.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label136.Name = "label136";
            this.label136.Size = new System.Drawing.Size(58, 13);
            this.label136.TabIndex = 123;
            this.label136.Text = "Buscar por";
            //
            // gpbMOV_Temperatura_Analise
            //
            this.gpbMOV_Temperatura_Analise.Controls.Add(this.chbMOV_Temperatura_Mediana);
            this.gpbMOV_Temperatura_Analise.Controls.Add(this.chbMOV_Temperatura_Moda);
            this.gpbMOV_Temperatura_Analise.Controls.Add(this.chbMOV_Temperatura_Media);
            this.gpbMOV_Temperatura_Analise.Controls.Add(this.txtMOV_Temperatura_Mediana);
            this.gpbMOV_Temperatura_Analise.Controls.Add(this.label57);
            this.gpbMOV_Temperatura_Analise.Controls.Add(this.txtMOV_Temperatura_Media);
            this.gpbMOV_Temperatura_Analise.Controls.Add(this.txtMOV_Temperatura_Moda);
            this.gpbMOV_Temperatura_Analise.Controls.Add(this.label58);
            this.gpbMOV_Temperatura_Analise.Controls.Add(this.label59);
            this.gpbMOV_Temperatura_Analise.Location = new System.Drawing.Point(236, 344);
            this.gpbMOV_Temperatura_Analise.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_Analise.Name = "gpbMOV_Temperatura_Analise";
            this.gpbMOV_Temperatura_Analise.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_Analise.Size = new System.Drawing.Size(98, 143);
            this.gpbMOV_Temperatura_Analise.TabIndex = 130;
            this.gpbMOV_Temperatura_Analise.TabStop = false;
            this.gpbMOV_Temperatura_Analise.Text = "Análise";
            //
            // chbMOV_Temperatura_Mediana
            //
            this.chbMOV_Temperatura_Mediana.AutoSize = true;
            this.chbMOV_Temperatura_Mediana.Location = new System.Drawing.Point(57, 118);
            this.chbMOV_Temperatura_Mediana.Name = "chbMOV_Temperatura_Mediana";
            this.chbMOV_Temperatura_Mediana.Size = new System.Drawing.Size(41, 17);
            this.chbMOV_Temperatura_Mediana.TabIndex = 132;
            this.chbMOV_Temperatura_Mediana.Text = "Ind";
            this.chbMOV_Temperatura_Mediana.UseVisualStyleBackColor = true;
            //
            // chbMOV_Temperatura_Moda
            //
            this.chbMOV_Temperatura_Moda.AutoSize = true;
            this.chbMOV_Temperatura_Moda.Location = new System.Drawing.Point(57, 78);
            this.chbMOV_Temperatura_Moda.Name = "chbMOV_Temperatura_Moda";
            this.chbMOV_Temperatura_Moda.Size = new System.Drawing.Size(41, 17);
            this.chbMOV_Temperatura_Moda.TabIndex = 131;
            this.chbMOV_Temperatura_Moda.Text = "Ind";
            this.chbMOV_Temperatura_Moda.UseVisualStyleBackColor = true;
            //
            // chbMOV_Temperatura_Media
            //
            this.chbMOV_Temperatura_Media.AutoSize = true;
            this.chbMOV_Temperatura_Media.Location = new System.Drawing.Point(57, 37);
            this.chbMOV_Temperatura_Media.Name = "chbMOV_Temperatura_Media";
            this.chbMOV_Temperatura_Media.Size = new System.Drawing.Size(41, 17);
            this.chbMOV_Temperatura_Media.TabIndex = 130;
            this.chbMOV_Temperatura_Media.Text = "Ind";
            this.chbMOV_Temperatura_Media.UseVisualStyleBackColor = true;
            //
            // txtMOV_Temperatura_Mediana
            //
            this.txtMOV_Temperatura_Mediana.Location = new System.Drawing.Point(7, 116);
            this.txtMOV_Temperatura_Mediana.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Temperatura_Mediana.Name = "txtMOV_Temperatura_Mediana";
            this.txtMOV_Temperatura_Mediana.ReadOnly = true;
            this.txtMOV_Temperatura_Mediana.Size = new System.Drawing.Size(45, 20);
            this.txtMOV_Temperatura_Mediana.TabIndex = 125;
            this.txtMOV_Temperatura_Mediana.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label57
            //
            this.label57.AutoSize = true;
            this.label57.Location = new System.Drawing.Point(4, 96);
            this.label57.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label57.Name = "label57";
            this.label57.Size = new System.Drawing.Size(48, 13);
            this.label57.TabIndex = 126;
            this.label57.Text = "Mediana";
            //
            // txtMOV_Temperatura_Media
            //
            this.txtMOV_Temperatura_Media.Location = new System.Drawing.Point(7, 35);
            this.txtMOV_Temperatura_Media.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Temperatura_Media.Name = "txtMOV_Temperatura_Media";
            this.txtMOV_Temperatura_Media.ReadOnly = true;
            this.txtMOV_Temperatura_Media.Size = new System.Drawing.Size(45, 20);
            this.txtMOV_Temperatura_Media.TabIndex = 100;
            this.txtMOV_Temperatura_Media.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // txtMOV_Temperatura_Moda
            //
            this.txtMOV_Temperatura_Moda.Location = new System.Drawing.Point(7, 76);
            this.txtMOV_Temperatura_Moda.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_Temperatura_Moda.Name = "txtMOV_Temperatura_Moda";
            this.txtMOV_Temperatura_Moda.ReadOnly = true;
            this.txtMOV_Temperatura_Moda.Size = new System.Drawing.Size(45, 20);
            this.txtMOV_Temperatura_Moda.TabIndex = 102;
            this.txtMOV_Temperatura_Moda.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label58
            //
            this.label58.AutoSize = true;
            this.label58.Location = new System.Drawing.Point(4, 55);
            this.label58.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label58.Name = "label58";
            this.label58.Size = new System.Drawing.Size(34, 13);
            this.label58.TabIndex = 124;
            this.label58.Text = "Moda";
            //
            // label59
            //
            this.label59.AutoSize = true;
            this.label59.Location = new System.Drawing.Point(4, 15);
            this.label59.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label59.Name = "label59";
            this.label59.Size = new System.Drawing.Size(36, 13);
            this.label59.TabIndex = 123;
            this.label59.Text = "Média";
            //
            // gpbMOV_Temperatura_DF
            //
            this.gpbMOV_Temperatura_DF.Controls.Add(this.txtMOV_TemperaturaMx_DF);
            this.gpbMOV_Temperatura_DF.Controls.Add(this.label54);
            this.gpbMOV_Temperatura_DF.Controls.Add(this.txtMOV_TemperaturaAt_DF);
            this.gpbMOV_Temperatura_DF.Controls.Add(this.txtMOV_TemperaturaMn_DF);
            this.gpbMOV_Temperatura_DF.Controls.Add(this.label55);
            this.gpbMOV_Temperatura_DF.Controls.Add(this.label56);
            this.gpbMOV_Temperatura_DF.Location = new System.Drawing.Point(178, 344);
            this.gpbMOV_Temperatura_DF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_DF.Name = "gpbMOV_Temperatura_DF";
            this.gpbMOV_Temperatura_DF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_DF.Size = new System.Drawing.Size(54, 143);
            this.gpbMOV_Temperatura_DF.TabIndex = 129;
            this.gpbMOV_Temperatura_DF.TabStop = false;
            this.gpbMOV_Temperatura_DF.Text = "DF";
            //
            // txtMOV_TemperaturaMx_DF
            //
            this.txtMOV_TemperaturaMx_DF.Location = new System.Drawing.Point(5, 116);
            this.txtMOV_TemperaturaMx_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaMx_DF.Name = "txtMOV_TemperaturaMx_DF";
            this.txtMOV_TemperaturaMx_DF.ReadOnly = true;
            this.txtMOV_TemperaturaMx_DF.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaMx_DF.TabIndex = 125;
            this.txtMOV_TemperaturaMx_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label54
            //
            this.label54.AutoSize = true;
            this.label54.Location = new System.Drawing.Point(4, 96);
            this.label54.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label54.Name = "label54";
            this.label54.Size = new System.Drawing.Size(43, 13);
            this.label54.TabIndex = 126;
            this.label54.Text = "Máximo";
            //
            // txtMOV_TemperaturaAt_DF
            //
            this.txtMOV_TemperaturaAt_DF.Location = new System.Drawing.Point(5, 35);
            this.txtMOV_TemperaturaAt_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaAt_DF.Name = "txtMOV_TemperaturaAt_DF";
            this.txtMOV_TemperaturaAt_DF.ReadOnly = true;
            this.txtMOV_TemperaturaAt_DF.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaAt_DF.TabIndex = 100;
            this.txtMOV_TemperaturaAt_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // txtMOV_TemperaturaMn_DF
            //
            this.txtMOV_TemperaturaMn_DF.Location = new System.Drawing.Point(5, 76);
            this.txtMOV_TemperaturaMn_DF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaMn_DF.Name = "txtMOV_TemperaturaMn_DF";
            this.txtMOV_TemperaturaMn_DF.ReadOnly = true;
            this.txtMOV_TemperaturaMn_DF.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaMn_DF.TabIndex = 102;
            this.txtMOV_TemperaturaMn_DF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label55
            //
            this.label55.AutoSize = true;
            this.label55.Location = new System.Drawing.Point(4, 55);
            this.label55.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label55.Name = "label55";
            this.label55.Size = new System.Drawing.Size(42, 13);
            this.label55.TabIndex = 124;
            this.label55.Text = "Mínimo";
            //
            // label56
            //
            this.label56.AutoSize = true;
            this.label56.Location = new System.Drawing.Point(4, 15);
            this.label56.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label56.Name = "label56";
            this.label56.Size = new System.Drawing.Size(31, 13);
            this.label56.TabIndex = 123;
            this.label56.Text = "Atual";
            //
            // gpbMOV_Temperatura_DT
            //
            this.gpbMOV_Temperatura_DT.Controls.Add(this.txtMOV_TemperaturaMx_DT);
            this.gpbMOV_Temperatura_DT.Controls.Add(this.label51);
            this.gpbMOV_Temperatura_DT.Controls.Add(this.txtMOV_TemperaturaAt_DT);
            this.gpbMOV_Temperatura_DT.Controls.Add(this.txtMOV_TemperaturaMn_DT);
            this.gpbMOV_Temperatura_DT.Controls.Add(this.label52);
            this.gpbMOV_Temperatura_DT.Controls.Add(this.label53);
            this.gpbMOV_Temperatura_DT.Location = new System.Drawing.Point(120, 344);
            this.gpbMOV_Temperatura_DT.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_DT.Name = "gpbMOV_Temperatura_DT";
            this.gpbMOV_Temperatura_DT.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_DT.Size = new System.Drawing.Size(54, 143);
            this.gpbMOV_Temperatura_DT.TabIndex = 129;
            this.gpbMOV_Temperatura_DT.TabStop = false;
            this.gpbMOV_Temperatura_DT.Text = "DT";
            //
            // txtMOV_TemperaturaMx_DT
            //
            this.txtMOV_TemperaturaMx_DT.Location = new System.Drawing.Point(5, 116);
            this.txtMOV_TemperaturaMx_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaMx_DT.Name = "txtMOV_TemperaturaMx_DT";
            this.txtMOV_TemperaturaMx_DT.ReadOnly = true;
            this.txtMOV_TemperaturaMx_DT.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaMx_DT.TabIndex = 125;
            this.txtMOV_TemperaturaMx_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label51
            //
            this.label51.AutoSize = true;
            this.label51.Location = new System.Drawing.Point(4, 96);
            this.label51.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label51.Name = "label51";
            this.label51.Size = new System.Drawing.Size(43, 13);
            this.label51.TabIndex = 126;
            this.label51.Text = "Máximo";
            //
            // txtMOV_TemperaturaAt_DT
            //
            this.txtMOV_TemperaturaAt_DT.Location = new System.Drawing.Point(5, 35);
            this.txtMOV_TemperaturaAt_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaAt_DT.Name = "txtMOV_TemperaturaAt_DT";
            this.txtMOV_TemperaturaAt_DT.ReadOnly = true;
            this.txtMOV_TemperaturaAt_DT.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaAt_DT.TabIndex = 100;
            this.txtMOV_TemperaturaAt_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // txtMOV_TemperaturaMn_DT
            //
            this.txtMOV_TemperaturaMn_DT.Location = new System.Drawing.Point(5, 76);
            this.txtMOV_TemperaturaMn_DT.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaMn_DT.Name = "txtMOV_TemperaturaMn_DT";
            this.txtMOV_TemperaturaMn_DT.ReadOnly = true;
            this.txtMOV_TemperaturaMn_DT.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaMn_DT.TabIndex = 102;
            this.txtMOV_TemperaturaMn_DT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label52
            //
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(4, 55);
            this.label52.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(42, 13);
            this.label52.TabIndex = 124;
            this.label52.Text = "Mínimo";
            //
            // label53
            //
            this.label53.AutoSize = true;
            this.label53.Location = new System.Drawing.Point(4, 15);
            this.label53.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label53.Name = "label53";
            this.label53.Size = new System.Drawing.Size(31, 13);
            this.label53.TabIndex = 123;
            this.label53.Text = "Atual";
            //
            // gpbMOV_Temperatura_ET
            //
            this.gpbMOV_Temperatura_ET.Controls.Add(this.txtMOV_TemperaturaMx_ET);
            this.gpbMOV_Temperatura_ET.Controls.Add(this.label48);
            this.gpbMOV_Temperatura_ET.Controls.Add(this.txtMOV_TemperaturaAt_ET);
            this.gpbMOV_Temperatura_ET.Controls.Add(this.txtMOV_TemperaturaMn_ET);
            this.gpbMOV_Temperatura_ET.Controls.Add(this.label49);
            this.gpbMOV_Temperatura_ET.Controls.Add(this.label50);
            this.gpbMOV_Temperatura_ET.Location = new System.Drawing.Point(62, 344);
            this.gpbMOV_Temperatura_ET.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_ET.Name = "gpbMOV_Temperatura_ET";
            this.gpbMOV_Temperatura_ET.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_ET.Size = new System.Drawing.Size(54, 143);
            this.gpbMOV_Temperatura_ET.TabIndex = 129;
            this.gpbMOV_Temperatura_ET.TabStop = false;
            this.gpbMOV_Temperatura_ET.Text = "ET";
            //
            // txtMOV_TemperaturaMx_ET
            //
            this.txtMOV_TemperaturaMx_ET.Location = new System.Drawing.Point(5, 116);
            this.txtMOV_TemperaturaMx_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaMx_ET.Name = "txtMOV_TemperaturaMx_ET";
            this.txtMOV_TemperaturaMx_ET.ReadOnly = true;
            this.txtMOV_TemperaturaMx_ET.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaMx_ET.TabIndex = 125;
            this.txtMOV_TemperaturaMx_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label48
            //
            this.label48.AutoSize = true;
            this.label48.Location = new System.Drawing.Point(4, 96);
            this.label48.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label48.Name = "label48";
            this.label48.Size = new System.Drawing.Size(43, 13);
            this.label48.TabIndex = 126;
            this.label48.Text = "Máximo";
            //
            // txtMOV_TemperaturaAt_ET
            //
            this.txtMOV_TemperaturaAt_ET.Location = new System.Drawing.Point(5, 35);
            this.txtMOV_TemperaturaAt_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaAt_ET.Name = "txtMOV_TemperaturaAt_ET";
            this.txtMOV_TemperaturaAt_ET.ReadOnly = true;
            this.txtMOV_TemperaturaAt_ET.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaAt_ET.TabIndex = 100;
            this.txtMOV_TemperaturaAt_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // txtMOV_TemperaturaMn_ET
            //
            this.txtMOV_TemperaturaMn_ET.Location = new System.Drawing.Point(5, 76);
            this.txtMOV_TemperaturaMn_ET.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaMn_ET.Name = "txtMOV_TemperaturaMn_ET";
            this.txtMOV_TemperaturaMn_ET.ReadOnly = true;
            this.txtMOV_TemperaturaMn_ET.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaMn_ET.TabIndex = 102;
            this.txtMOV_TemperaturaMn_ET.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label49
            //
            this.label49.AutoSize = true;
            this.label49.Location = new System.Drawing.Point(4, 55);
            this.label49.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label49.Name = "label49";
            this.label49.Size = new System.Drawing.Size(42, 13);
            this.label49.TabIndex = 124;
            this.label49.Text = "Mínimo";
            //
            // label50
            //
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(4, 15);
            this.label50.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(31, 13);
            this.label50.TabIndex = 123;
            this.label50.Text = "Atual";
            //
            // gpbMOV_Temperatura_EF
            //
            this.gpbMOV_Temperatura_EF.Controls.Add(this.txtMOV_TemperaturaMx_EF);
            this.gpbMOV_Temperatura_EF.Controls.Add(this.label47);
            this.gpbMOV_Temperatura_EF.Controls.Add(this.txtMOV_TemperaturaAt_EF);
            this.gpbMOV_Temperatura_EF.Controls.Add(this.txtMOV_TemperaturaMn_EF);
            this.gpbMOV_Temperatura_EF.Controls.Add(this.label45);
            this.gpbMOV_Temperatura_EF.Controls.Add(this.label46);
            this.gpbMOV_Temperatura_EF.Location = new System.Drawing.Point(4, 344);
            this.gpbMOV_Temperatura_EF.Margin = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_EF.Name = "gpbMOV_Temperatura_EF";
            this.gpbMOV_Temperatura_EF.Padding = new System.Windows.Forms.Padding(2);
            this.gpbMOV_Temperatura_EF.Size = new System.Drawing.Size(54, 143);
            this.gpbMOV_Temperatura_EF.TabIndex = 128;
            this.gpbMOV_Temperatura_EF.TabStop = false;
            this.gpbMOV_Temperatura_EF.Text = "EF";
            //
            // txtMOV_TemperaturaMx_EF
            //
            this.txtMOV_TemperaturaMx_EF.Location = new System.Drawing.Point(5, 116);
            this.txtMOV_TemperaturaMx_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaMx_EF.Name = "txtMOV_TemperaturaMx_EF";
            this.txtMOV_TemperaturaMx_EF.ReadOnly = true;
            this.txtMOV_TemperaturaMx_EF.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaMx_EF.TabIndex = 125;
            this.txtMOV_TemperaturaMx_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label47
            //
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(4, 96);
            this.label47.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(43, 13);
            this.label47.TabIndex = 126;
            this.label47.Text = "Máximo";
            //
            // txtMOV_TemperaturaAt_EF
            //
            this.txtMOV_TemperaturaAt_EF.Location = new System.Drawing.Point(5, 35);
            this.txtMOV_TemperaturaAt_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaAt_EF.Name = "txtMOV_TemperaturaAt_EF";
            this.txtMOV_TemperaturaAt_EF.ReadOnly = true;
            this.txtMOV_TemperaturaAt_EF.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaAt_EF.TabIndex = 100;
            this.txtMOV_TemperaturaAt_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // txtMOV_TemperaturaMn_EF
            //
            this.txtMOV_TemperaturaMn_EF.Location = new System.Drawing.Point(5, 76);
            this.txtMOV_TemperaturaMn_EF.Margin = new System.Windows.Forms.Padding(2);
            this.txtMOV_TemperaturaMn_EF.Name = "txtMOV_TemperaturaMn_EF";
            this.txtMOV_TemperaturaMn_EF.ReadOnly = true;
            this.txtMOV_TemperaturaMn_EF.Size = new System.Drawing.Size(43, 20);
            this.txtMOV_TemperaturaMn_EF.TabIndex = 102;
            this.txtMOV_TemperaturaMn_EF.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // label45
            //
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(4, 55);
            this.label45.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(42, 13);
            this.label45.TabIndex = 124;
            this.label45.Text = "Mínimo";
            //
            // label46
            //
            this.label46.AutoSize = true;
            this.label46.Location = new System.Drawing.Point(4, 15);
            this.label46.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label46.Name = "label46";
            this.label46.Size = new System.Drawing.Size(31, 13);
            this.label46.TabIndex = 123;
            this.label46.Text = "Atual";
            //
            // chartMovTemperatura
            //
            chartArea1.Name = "ChartArea1";
            this.chartMovTemperatura.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.chartMovTemperatura.Legends.Add(legend1);
            this.chartMovTemperatura.Location = new System.Drawing.Point(4, 4);
            this.chartMovTemperatura.Margin = new System.Windows.Forms.Padding(2);
            this.chartMovTemperatura.Name = "chartMovTemperatura";
            series1.ChartArea = "ChartArea1";
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chartMovTemperatura.Series.Add(series1);
            this.chartMovTemperatura.Size = new System.Drawing.Size(474, 336);
            this.chartMovTemperatura.TabIndex = 95;
            this.chartMovTemperatura.Text = "chart1";
            //
            // tabMovAlimentacao
            //
            this.tabMovAlimentacao.Controls.Add(this.gpbMOV_Alimentacao_Filtro);
            this.tabMovAlimentacao.Controls.Add(this.gpbMOV_Alimentacao_Analise);
            this.tabMovAlimentacao.Controls.Add(this.gpbMOV_Alimentacao_DF);
            this.tabMovAlimentacao.Controls.Add(this.gpbMOV_Alimentacao_DT);
            this.tabMovAlimentacao.Controls.Add(this.gpbMOV_Alimentacao_ET);
            this.tabMovAlimentacao.Controls.Add(this.gpbMOV_Alimentacao_EF);
            this.tabMovAlimentacao.Controls.Add(this.chartMovTensao);
            this.tabMovAlimentacao.Location = new System.Drawing.Point(4, 22);
            this.tabMovAlimentacao.Name = "tabMovAlimentacao";
            this.tabMovAlimentacao.Padding = new System.Windows.Forms.Padding(3);
            this.tabMovAlimentacao.Size = new System.Drawing.Size(481, 489);
            this.tabMovAlimentacao.TabIndex = 5;
            this.tabMovAlimentacao.Text = "Alimentação";
        }
    }
}
