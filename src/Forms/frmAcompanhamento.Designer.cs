namespace LanveVio.Forms
{
    partial class frmAcompanhamento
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAcompanhamento));
            this.pnlFundo = new System.Windows.Forms.Panel();
            this.lblB19V = new System.Windows.Forms.Label();
            this.lblB24V = new System.Windows.Forms.Label();
            this.lblGPSDetalhes = new System.Windows.Forms.Label();
            this.lblPerformance = new System.Windows.Forms.Label();
            this.lblMagnetometro = new System.Windows.Forms.Label();
            this.lblGPS = new System.Windows.Forms.Label();
            this.pnlOrientacaoMagnetometro = new System.Windows.Forms.Panel();
            this.pnlOrientacaoGPS = new System.Windows.Forms.Panel();
            this.lblU2 = new System.Windows.Forms.Label();
            this.lblU1 = new System.Windows.Forms.Label();
            this.lblU4 = new System.Windows.Forms.Label();
            this.lblU3 = new System.Windows.Forms.Label();
            this.lblB12V = new System.Windows.Forms.Label();
            this.lblB7V2 = new System.Windows.Forms.Label();
            this.lblB5V = new System.Windows.Forms.Label();
            this.lblB3V = new System.Windows.Forms.Label();
            this.lblTemperatura = new System.Windows.Forms.Label();
            this.lblB36V = new System.Windows.Forms.Label();
            this.lblDistanciaParcial = new System.Windows.Forms.Label();
            this.lblDistanciaTotal = new System.Windows.Forms.Label();
            this.lblTempoEmMovimento = new System.Windows.Forms.Label();
            this.lblTempoConectado = new System.Windows.Forms.Label();
            this.chartET = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.chartDT = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.chartDF = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.chartEF = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.picRobo = new System.Windows.Forms.PictureBox();
            this.lblDTM_Corrente = new System.Windows.Forms.Label();
            this.lblDTM_Temperatura = new System.Windows.Forms.Label();
            this.lblDTM_Sentido = new System.Windows.Forms.Label();
            this.lblDTM_SentidoSP = new System.Windows.Forms.Label();
            this.lblDTM_RPMSP = new System.Windows.Forms.Label();
            this.lblDTM_Tensao = new System.Windows.Forms.Label();
            this.lblDTM_Velocidade = new System.Windows.Forms.Label();
            this.lblDTM_RPM = new System.Windows.Forms.Label();
            this.lblDFM_Corrente = new System.Windows.Forms.Label();
            this.lblDFM_Temperatura = new System.Windows.Forms.Label();
            this.lblDFM_Sentido = new System.Windows.Forms.Label();
            this.lblDFM_SentidoSP = new System.Windows.Forms.Label();
            this.lblDFM_RPMSP = new System.Windows.Forms.Label();
            this.lblDFM_Tensao = new System.Windows.Forms.Label();
            this.lblDFM_Velocidade = new System.Windows.Forms.Label();
            this.lblDFM_RPM = new System.Windows.Forms.Label();
            this.lblETM_Corrente = new System.Windows.Forms.Label();
            this.lblETM_Temperatura = new System.Windows.Forms.Label();
            this.lblETM_Sentido = new System.Windows.Forms.Label();
            this.lblETM_SentidoSP = new System.Windows.Forms.Label();
            this.lblETM_RPMSP = new System.Windows.Forms.Label();
            this.lblETM_Tensao = new System.Windows.Forms.Label();
            this.lblETM_Velocidade = new System.Windows.Forms.Label();
            this.lblETM_RPM = new System.Windows.Forms.Label();
            this.lblEFM_Corrente = new System.Windows.Forms.Label();
            this.lblEFM_Temperatura = new System.Windows.Forms.Label();
            this.lblEFM_Sentido = new System.Windows.Forms.Label();
            this.lblEFM_SentidoSP = new System.Windows.Forms.Label();
            this.lblEFM_RPMSP = new System.Windows.Forms.Label();
            this.lblEFM_Tensao = new System.Windows.Forms.Label();
            this.lblEFM_Velocidade = new System.Windows.Forms.Label();
            this.lblEFM_RPM = new System.Windows.Forms.Label();
            this.lblDTA_SentidoSP = new System.Windows.Forms.Label();
            this.lblDTA_Sentido = new System.Windows.Forms.Label();
            this.lblDTA = new System.Windows.Forms.Label();
            this.lblDTA_SP = new System.Windows.Forms.Label();
            this.lblM_DT = new System.Windows.Forms.Label();
            this.picDT = new System.Windows.Forms.PictureBox();
            this.lblDFA_SentidoSP = new System.Windows.Forms.Label();
            this.lblDFA_Sentido = new System.Windows.Forms.Label();
            this.lblDFA = new System.Windows.Forms.Label();
            this.lblDFA_SP = new System.Windows.Forms.Label();
            this.lblM_DF = new System.Windows.Forms.Label();
            this.picDF = new System.Windows.Forms.PictureBox();
            this.lblETA_SentidoSP = new System.Windows.Forms.Label();
            this.lblETA_Sentido = new System.Windows.Forms.Label();
            this.lblETA = new System.Windows.Forms.Label();
            this.lblETA_SP = new System.Windows.Forms.Label();
            this.lblM_ET = new System.Windows.Forms.Label();
            this.picET = new System.Windows.Forms.PictureBox();
            this.lblEFA_SentidoSP = new System.Windows.Forms.Label();
            this.lblEFA_Sentido = new System.Windows.Forms.Label();
            this.lblEFA = new System.Windows.Forms.Label();
            this.lblEFA_SP = new System.Windows.Forms.Label();
            this.lblM_EF = new System.Windows.Forms.Label();
            this.picEF = new System.Windows.Forms.PictureBox();
            this.lblSen_Latencia = new System.Windows.Forms.Label();
            this.pnlFundo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartET)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartDT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartDF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartEF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRobo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picET)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEF)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlFundo
            // 
            this.pnlFundo.AutoScroll = true;
            this.pnlFundo.BackColor = System.Drawing.Color.White;
            this.pnlFundo.Controls.Add(this.lblSen_Latencia);
            this.pnlFundo.Controls.Add(this.lblB19V);
            this.pnlFundo.Controls.Add(this.lblB24V);
            this.pnlFundo.Controls.Add(this.lblGPSDetalhes);
            this.pnlFundo.Controls.Add(this.lblPerformance);
            this.pnlFundo.Controls.Add(this.lblMagnetometro);
            this.pnlFundo.Controls.Add(this.lblGPS);
            this.pnlFundo.Controls.Add(this.pnlOrientacaoMagnetometro);
            this.pnlFundo.Controls.Add(this.pnlOrientacaoGPS);
            this.pnlFundo.Controls.Add(this.lblU2);
            this.pnlFundo.Controls.Add(this.lblU1);
            this.pnlFundo.Controls.Add(this.lblU4);
            this.pnlFundo.Controls.Add(this.lblU3);
            this.pnlFundo.Controls.Add(this.lblB12V);
            this.pnlFundo.Controls.Add(this.lblB7V2);
            this.pnlFundo.Controls.Add(this.lblB5V);
            this.pnlFundo.Controls.Add(this.lblB3V);
            this.pnlFundo.Controls.Add(this.lblTemperatura);
            this.pnlFundo.Controls.Add(this.lblB36V);
            this.pnlFundo.Controls.Add(this.lblDistanciaParcial);
            this.pnlFundo.Controls.Add(this.lblDistanciaTotal);
            this.pnlFundo.Controls.Add(this.lblTempoEmMovimento);
            this.pnlFundo.Controls.Add(this.lblTempoConectado);
            this.pnlFundo.Controls.Add(this.chartET);
            this.pnlFundo.Controls.Add(this.chartDT);
            this.pnlFundo.Controls.Add(this.chartDF);
            this.pnlFundo.Controls.Add(this.chartEF);
            this.pnlFundo.Controls.Add(this.picRobo);
            this.pnlFundo.Controls.Add(this.lblDTM_Corrente);
            this.pnlFundo.Controls.Add(this.lblDTM_Temperatura);
            this.pnlFundo.Controls.Add(this.lblDTM_Sentido);
            this.pnlFundo.Controls.Add(this.lblDTM_SentidoSP);
            this.pnlFundo.Controls.Add(this.lblDTM_RPMSP);
            this.pnlFundo.Controls.Add(this.lblDTM_Tensao);
            this.pnlFundo.Controls.Add(this.lblDTM_Velocidade);
            this.pnlFundo.Controls.Add(this.lblDTM_RPM);
            this.pnlFundo.Controls.Add(this.lblDFM_Corrente);
            this.pnlFundo.Controls.Add(this.lblDFM_Temperatura);
            this.pnlFundo.Controls.Add(this.lblDFM_Sentido);
            this.pnlFundo.Controls.Add(this.lblDFM_SentidoSP);
            this.pnlFundo.Controls.Add(this.lblDFM_RPMSP);
            this.pnlFundo.Controls.Add(this.lblDFM_Tensao);
            this.pnlFundo.Controls.Add(this.lblDFM_Velocidade);
            this.pnlFundo.Controls.Add(this.lblDFM_RPM);
            this.pnlFundo.Controls.Add(this.lblETM_Corrente);
            this.pnlFundo.Controls.Add(this.lblETM_Temperatura);
            this.pnlFundo.Controls.Add(this.lblETM_Sentido);
            this.pnlFundo.Controls.Add(this.lblETM_SentidoSP);
            this.pnlFundo.Controls.Add(this.lblETM_RPMSP);
            this.pnlFundo.Controls.Add(this.lblETM_Tensao);
            this.pnlFundo.Controls.Add(this.lblETM_Velocidade);
            this.pnlFundo.Controls.Add(this.lblETM_RPM);
            this.pnlFundo.Controls.Add(this.lblEFM_Corrente);
            this.pnlFundo.Controls.Add(this.lblEFM_Temperatura);
            this.pnlFundo.Controls.Add(this.lblEFM_Sentido);
            this.pnlFundo.Controls.Add(this.lblEFM_SentidoSP);
            this.pnlFundo.Controls.Add(this.lblEFM_RPMSP);
            this.pnlFundo.Controls.Add(this.lblEFM_Tensao);
            this.pnlFundo.Controls.Add(this.lblEFM_Velocidade);
            this.pnlFundo.Controls.Add(this.lblEFM_RPM);
            this.pnlFundo.Controls.Add(this.lblDTA_SentidoSP);
            this.pnlFundo.Controls.Add(this.lblDTA_Sentido);
            this.pnlFundo.Controls.Add(this.lblDTA);
            this.pnlFundo.Controls.Add(this.lblDTA_SP);
            this.pnlFundo.Controls.Add(this.lblM_DT);
            this.pnlFundo.Controls.Add(this.picDT);
            this.pnlFundo.Controls.Add(this.lblDFA_SentidoSP);
            this.pnlFundo.Controls.Add(this.lblDFA_Sentido);
            this.pnlFundo.Controls.Add(this.lblDFA);
            this.pnlFundo.Controls.Add(this.lblDFA_SP);
            this.pnlFundo.Controls.Add(this.lblM_DF);
            this.pnlFundo.Controls.Add(this.picDF);
            this.pnlFundo.Controls.Add(this.lblETA_SentidoSP);
            this.pnlFundo.Controls.Add(this.lblETA_Sentido);
            this.pnlFundo.Controls.Add(this.lblETA);
            this.pnlFundo.Controls.Add(this.lblETA_SP);
            this.pnlFundo.Controls.Add(this.lblM_ET);
            this.pnlFundo.Controls.Add(this.picET);
            this.pnlFundo.Controls.Add(this.lblEFA_SentidoSP);
            this.pnlFundo.Controls.Add(this.lblEFA_Sentido);
            this.pnlFundo.Controls.Add(this.lblEFA);
            this.pnlFundo.Controls.Add(this.lblEFA_SP);
            this.pnlFundo.Controls.Add(this.lblM_EF);
            this.pnlFundo.Controls.Add(this.picEF);
            this.pnlFundo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFundo.Location = new System.Drawing.Point(0, 0);
            this.pnlFundo.Margin = new System.Windows.Forms.Padding(2);
            this.pnlFundo.Name = "pnlFundo";
            this.pnlFundo.Size = new System.Drawing.Size(1473, 811);
            this.pnlFundo.TabIndex = 0;
            // 
            // lblB19V
            // 
            this.lblB19V.AutoSize = true;
            this.lblB19V.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblB19V.Location = new System.Drawing.Point(656, 692);
            this.lblB19V.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblB19V.Name = "lblB19V";
            this.lblB19V.Size = new System.Drawing.Size(129, 12);
            this.lblB19V.TabIndex = 192;
            this.lblB19V.Text = "Barramento 19V: 0,00V 0,00A";
            // 
            // lblB24V
            // 
            this.lblB24V.AutoSize = true;
            this.lblB24V.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblB24V.Location = new System.Drawing.Point(656, 708);
            this.lblB24V.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblB24V.Name = "lblB24V";
            this.lblB24V.Size = new System.Drawing.Size(129, 12);
            this.lblB24V.TabIndex = 191;
            this.lblB24V.Text = "Barramento 24V: 0,00V 0,00A";
            // 
            // lblGPSDetalhes
            // 
            this.lblGPSDetalhes.AutoSize = true;
            this.lblGPSDetalhes.Location = new System.Drawing.Point(674, 115);
            this.lblGPSDetalhes.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblGPSDetalhes.Name = "lblGPSDetalhes";
            this.lblGPSDetalhes.Size = new System.Drawing.Size(118, 13);
            this.lblGPSDetalhes.TabIndex = 190;
            this.lblGPSDetalhes.Text = "SemCorrecao - 0,00 cm";
            // 
            // lblPerformance
            // 
            this.lblPerformance.AutoSize = true;
            this.lblPerformance.Location = new System.Drawing.Point(550, 790);
            this.lblPerformance.Name = "lblPerformance";
            this.lblPerformance.Size = new System.Drawing.Size(67, 13);
            this.lblPerformance.TabIndex = 189;
            this.lblPerformance.Text = "Performance";
            // 
            // lblMagnetometro
            // 
            this.lblMagnetometro.AutoSize = true;
            this.lblMagnetometro.Location = new System.Drawing.Point(744, 97);
            this.lblMagnetometro.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMagnetometro.Name = "lblMagnetometro";
            this.lblMagnetometro.Size = new System.Drawing.Size(75, 13);
            this.lblMagnetometro.TabIndex = 188;
            this.lblMagnetometro.Text = "Magnetômetro";
            // 
            // lblGPS
            // 
            this.lblGPS.AutoSize = true;
            this.lblGPS.Location = new System.Drawing.Point(685, 97);
            this.lblGPS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblGPS.Name = "lblGPS";
            this.lblGPS.Size = new System.Drawing.Size(29, 13);
            this.lblGPS.TabIndex = 187;
            this.lblGPS.Text = "GPS";
            // 
            // pnlOrientacaoMagnetometro
            // 
            this.pnlOrientacaoMagnetometro.BackColor = System.Drawing.Color.White;
            this.pnlOrientacaoMagnetometro.BackgroundImage = global::LanveVio.Properties.Resources.rosa_dos_ventos;
            this.pnlOrientacaoMagnetometro.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlOrientacaoMagnetometro.Location = new System.Drawing.Point(740, 11);
            this.pnlOrientacaoMagnetometro.Margin = new System.Windows.Forms.Padding(2);
            this.pnlOrientacaoMagnetometro.Name = "pnlOrientacaoMagnetometro";
            this.pnlOrientacaoMagnetometro.Size = new System.Drawing.Size(78, 84);
            this.pnlOrientacaoMagnetometro.TabIndex = 186;
            this.pnlOrientacaoMagnetometro.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlOrientacaoMagnetometro_Paint);
            // 
            // pnlOrientacaoGPS
            // 
            this.pnlOrientacaoGPS.BackColor = System.Drawing.Color.White;
            this.pnlOrientacaoGPS.BackgroundImage = global::LanveVio.Properties.Resources.rosa_dos_ventos;
            this.pnlOrientacaoGPS.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlOrientacaoGPS.Location = new System.Drawing.Point(658, 11);
            this.pnlOrientacaoGPS.Margin = new System.Windows.Forms.Padding(2);
            this.pnlOrientacaoGPS.Name = "pnlOrientacaoGPS";
            this.pnlOrientacaoGPS.Size = new System.Drawing.Size(78, 84);
            this.pnlOrientacaoGPS.TabIndex = 185;
            this.pnlOrientacaoGPS.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlOrientacaoGPS_Paint);
            // 
            // lblU2
            // 
            this.lblU2.AutoSize = true;
            this.lblU2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblU2.Location = new System.Drawing.Point(748, 555);
            this.lblU2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblU2.Name = "lblU2";
            this.lblU2.Size = new System.Drawing.Size(68, 17);
            this.lblU2.TabIndex = 184;
            this.lblU2.Text = "U2: 0 mm";
            // 
            // lblU1
            // 
            this.lblU1.AutoSize = true;
            this.lblU1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblU1.Location = new System.Drawing.Point(639, 555);
            this.lblU1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblU1.Name = "lblU1";
            this.lblU1.Size = new System.Drawing.Size(68, 17);
            this.lblU1.TabIndex = 183;
            this.lblU1.Text = "U1: 0 mm";
            // 
            // lblU4
            // 
            this.lblU4.AutoSize = true;
            this.lblU4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblU4.Location = new System.Drawing.Point(748, 238);
            this.lblU4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblU4.Name = "lblU4";
            this.lblU4.Size = new System.Drawing.Size(68, 17);
            this.lblU4.TabIndex = 182;
            this.lblU4.Text = "U4: 0 mm";
            // 
            // lblU3
            // 
            this.lblU3.AutoSize = true;
            this.lblU3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblU3.Location = new System.Drawing.Point(639, 238);
            this.lblU3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblU3.Name = "lblU3";
            this.lblU3.Size = new System.Drawing.Size(68, 17);
            this.lblU3.TabIndex = 181;
            this.lblU3.Text = "U3: 0 mm";
            // 
            // lblB12V
            // 
            this.lblB12V.AutoSize = true;
            this.lblB12V.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblB12V.Location = new System.Drawing.Point(656, 676);
            this.lblB12V.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblB12V.Name = "lblB12V";
            this.lblB12V.Size = new System.Drawing.Size(129, 12);
            this.lblB12V.TabIndex = 177;
            this.lblB12V.Text = "Barramento 12V: 0,00V 0,00A";
            // 
            // lblB7V2
            // 
            this.lblB7V2.AutoSize = true;
            this.lblB7V2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblB7V2.Location = new System.Drawing.Point(656, 659);
            this.lblB7V2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblB7V2.Name = "lblB7V2";
            this.lblB7V2.Size = new System.Drawing.Size(129, 12);
            this.lblB7V2.TabIndex = 176;
            this.lblB7V2.Text = "Barramento 7V2: 0,00V 0,00A";
            // 
            // lblB5V
            // 
            this.lblB5V.AutoSize = true;
            this.lblB5V.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblB5V.Location = new System.Drawing.Point(656, 643);
            this.lblB5V.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblB5V.Name = "lblB5V";
            this.lblB5V.Size = new System.Drawing.Size(124, 12);
            this.lblB5V.TabIndex = 175;
            this.lblB5V.Text = "Barramento 5V: 0,00V 0,00A";
            // 
            // lblB3V
            // 
            this.lblB3V.AutoSize = true;
            this.lblB3V.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblB3V.Location = new System.Drawing.Point(656, 627);
            this.lblB3V.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblB3V.Name = "lblB3V";
            this.lblB3V.Size = new System.Drawing.Size(124, 12);
            this.lblB3V.TabIndex = 174;
            this.lblB3V.Text = "Barramento 3V: 0,00V 0,00A";
            // 
            // lblTemperatura
            // 
            this.lblTemperatura.AutoSize = true;
            this.lblTemperatura.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTemperatura.Location = new System.Drawing.Point(656, 758);
            this.lblTemperatura.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTemperatura.Name = "lblTemperatura";
            this.lblTemperatura.Size = new System.Drawing.Size(33, 12);
            this.lblTemperatura.TabIndex = 173;
            this.lblTemperatura.Text = "0,00ºC";
            // 
            // lblB36V
            // 
            this.lblB36V.AutoSize = true;
            this.lblB36V.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblB36V.Location = new System.Drawing.Point(656, 724);
            this.lblB36V.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblB36V.Name = "lblB36V";
            this.lblB36V.Size = new System.Drawing.Size(129, 12);
            this.lblB36V.TabIndex = 171;
            this.lblB36V.Text = "Barramento 36V: 0,00V 0,00A";
            // 
            // lblDistanciaParcial
            // 
            this.lblDistanciaParcial.AutoSize = true;
            this.lblDistanciaParcial.Location = new System.Drawing.Point(655, 185);
            this.lblDistanciaParcial.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDistanciaParcial.Name = "lblDistanciaParcial";
            this.lblDistanciaParcial.Size = new System.Drawing.Size(158, 13);
            this.lblDistanciaParcial.TabIndex = 170;
            this.lblDistanciaParcial.Text = "Distância percorrida parcial: 0 m";
            // 
            // lblDistanciaTotal
            // 
            this.lblDistanciaTotal.AutoSize = true;
            this.lblDistanciaTotal.Location = new System.Drawing.Point(655, 169);
            this.lblDistanciaTotal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDistanciaTotal.Name = "lblDistanciaTotal";
            this.lblDistanciaTotal.Size = new System.Drawing.Size(147, 13);
            this.lblDistanciaTotal.TabIndex = 169;
            this.lblDistanciaTotal.Text = "Distância percorrida total: 0 m";
            // 
            // lblTempoEmMovimento
            // 
            this.lblTempoEmMovimento.AutoSize = true;
            this.lblTempoEmMovimento.Location = new System.Drawing.Point(655, 153);
            this.lblTempoEmMovimento.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTempoEmMovimento.Name = "lblTempoEmMovimento";
            this.lblTempoEmMovimento.Size = new System.Drawing.Size(176, 13);
            this.lblTempoEmMovimento.TabIndex = 168;
            this.lblTempoEmMovimento.Text = "Tempo em movimento: 00:00:00 hrs";
            // 
            // lblTempoConectado
            // 
            this.lblTempoConectado.AutoSize = true;
            this.lblTempoConectado.Location = new System.Drawing.Point(655, 137);
            this.lblTempoConectado.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTempoConectado.Name = "lblTempoConectado";
            this.lblTempoConectado.Size = new System.Drawing.Size(159, 13);
            this.lblTempoConectado.TabIndex = 167;
            this.lblTempoConectado.Text = "Tempo conectado: 00:00:00 hrs";
            // 
            // chartET
            // 
            chartArea1.Name = "ChartArea1";
            this.chartET.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.chartET.Legends.Add(legend1);
            this.chartET.Location = new System.Drawing.Point(201, 410);
            this.chartET.Margin = new System.Windows.Forms.Padding(2);
            this.chartET.Name = "chartET";
            series1.ChartArea = "ChartArea1";
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chartET.Series.Add(series1);
            this.chartET.Size = new System.Drawing.Size(434, 390);
            this.chartET.TabIndex = 94;
            this.chartET.Text = "chart1";
            // 
            // chartDT
            // 
            chartArea2.Name = "ChartArea1";
            this.chartDT.ChartAreas.Add(chartArea2);
            legend2.Name = "Legend1";
            this.chartDT.Legends.Add(legend2);
            this.chartDT.Location = new System.Drawing.Point(834, 410);
            this.chartDT.Margin = new System.Windows.Forms.Padding(2);
            this.chartDT.Name = "chartDT";
            series2.ChartArea = "ChartArea1";
            series2.Legend = "Legend1";
            series2.Name = "Series1";
            this.chartDT.Series.Add(series2);
            this.chartDT.Size = new System.Drawing.Size(433, 390);
            this.chartDT.TabIndex = 110;
            this.chartDT.Text = "chart1";
            // 
            // chartDF
            // 
            chartArea3.Name = "ChartArea1";
            this.chartDF.ChartAreas.Add(chartArea3);
            legend3.Name = "Legend1";
            this.chartDF.Legends.Add(legend3);
            this.chartDF.Location = new System.Drawing.Point(834, 4);
            this.chartDF.Margin = new System.Windows.Forms.Padding(2);
            this.chartDF.Name = "chartDF";
            series3.ChartArea = "ChartArea1";
            series3.Legend = "Legend1";
            series3.Name = "Series1";
            this.chartDF.Series.Add(series3);
            this.chartDF.Size = new System.Drawing.Size(433, 390);
            this.chartDF.TabIndex = 109;
            this.chartDF.Text = "chart1";
            // 
            // chartEF
            // 
            chartArea4.Name = "ChartArea1";
            this.chartEF.ChartAreas.Add(chartArea4);
            legend4.Name = "Legend1";
            this.chartEF.Legends.Add(legend4);
            this.chartEF.Location = new System.Drawing.Point(201, 4);
            this.chartEF.Margin = new System.Windows.Forms.Padding(2);
            this.chartEF.Name = "chartEF";
            series4.ChartArea = "ChartArea1";
            series4.Legend = "Legend1";
            series4.Name = "Series1";
            this.chartEF.Series.Add(series4);
            this.chartEF.Size = new System.Drawing.Size(434, 390);
            this.chartEF.TabIndex = 93;
            this.chartEF.Text = "chart1";
            // 
            // picRobo
            // 
            this.picRobo.Image = global::LanveVio.Properties.Resources.robo_superior;
            this.picRobo.Location = new System.Drawing.Point(615, 206);
            this.picRobo.Margin = new System.Windows.Forms.Padding(2);
            this.picRobo.Name = "picRobo";
            this.picRobo.Size = new System.Drawing.Size(235, 395);
            this.picRobo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picRobo.TabIndex = 158;
            this.picRobo.TabStop = false;
            // 
            // lblDTM_Corrente
            // 
            this.lblDTM_Corrente.AutoSize = true;
            this.lblDTM_Corrente.Location = new System.Drawing.Point(1269, 784);
            this.lblDTM_Corrente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTM_Corrente.Name = "lblDTM_Corrente";
            this.lblDTM_Corrente.Size = new System.Drawing.Size(66, 13);
            this.lblDTM_Corrente.TabIndex = 157;
            this.lblDTM_Corrente.Text = "Corrente: 0A";
            // 
            // lblDTM_Temperatura
            // 
            this.lblDTM_Temperatura.AutoSize = true;
            this.lblDTM_Temperatura.Location = new System.Drawing.Point(1269, 770);
            this.lblDTM_Temperatura.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTM_Temperatura.Name = "lblDTM_Temperatura";
            this.lblDTM_Temperatura.Size = new System.Drawing.Size(90, 13);
            this.lblDTM_Temperatura.TabIndex = 156;
            this.lblDTM_Temperatura.Text = "Temperatura: 0ºC";
            // 
            // lblDTM_Sentido
            // 
            this.lblDTM_Sentido.AutoSize = true;
            this.lblDTM_Sentido.Location = new System.Drawing.Point(1270, 757);
            this.lblDTM_Sentido.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTM_Sentido.Name = "lblDTM_Sentido";
            this.lblDTM_Sentido.Size = new System.Drawing.Size(83, 13);
            this.lblDTM_Sentido.TabIndex = 155;
            this.lblDTM_Sentido.Text = "Sentido: Parado";
            // 
            // lblDTM_SentidoSP
            // 
            this.lblDTM_SentidoSP.AutoSize = true;
            this.lblDTM_SentidoSP.Location = new System.Drawing.Point(1269, 744);
            this.lblDTM_SentidoSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTM_SentidoSP.Name = "lblDTM_SentidoSP";
            this.lblDTM_SentidoSP.Size = new System.Drawing.Size(100, 13);
            this.lblDTM_SentidoSP.TabIndex = 154;
            this.lblDTM_SentidoSP.Text = "Sentido SP: Parado";
            // 
            // lblDTM_RPMSP
            // 
            this.lblDTM_RPMSP.AutoSize = true;
            this.lblDTM_RPMSP.Location = new System.Drawing.Point(1269, 692);
            this.lblDTM_RPMSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTM_RPMSP.Name = "lblDTM_RPMSP";
            this.lblDTM_RPMSP.Size = new System.Drawing.Size(60, 13);
            this.lblDTM_RPMSP.TabIndex = 153;
            this.lblDTM_RPMSP.Text = "RPM SP: 0";
            // 
            // lblDTM_Tensao
            // 
            this.lblDTM_Tensao.AutoSize = true;
            this.lblDTM_Tensao.Location = new System.Drawing.Point(1269, 731);
            this.lblDTM_Tensao.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTM_Tensao.Name = "lblDTM_Tensao";
            this.lblDTM_Tensao.Size = new System.Drawing.Size(62, 13);
            this.lblDTM_Tensao.TabIndex = 152;
            this.lblDTM_Tensao.Text = "Tensão: 0V";
            // 
            // lblDTM_Velocidade
            // 
            this.lblDTM_Velocidade.AutoSize = true;
            this.lblDTM_Velocidade.Location = new System.Drawing.Point(1269, 718);
            this.lblDTM_Velocidade.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTM_Velocidade.Name = "lblDTM_Velocidade";
            this.lblDTM_Velocidade.Size = new System.Drawing.Size(101, 13);
            this.lblDTM_Velocidade.TabIndex = 151;
            this.lblDTM_Velocidade.Text = "Velocidade: 0 Km/h";
            // 
            // lblDTM_RPM
            // 
            this.lblDTM_RPM.AutoSize = true;
            this.lblDTM_RPM.Location = new System.Drawing.Point(1269, 705);
            this.lblDTM_RPM.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTM_RPM.Name = "lblDTM_RPM";
            this.lblDTM_RPM.Size = new System.Drawing.Size(43, 13);
            this.lblDTM_RPM.TabIndex = 150;
            this.lblDTM_RPM.Text = "RPM: 0";
            // 
            // lblDFM_Corrente
            // 
            this.lblDFM_Corrente.AutoSize = true;
            this.lblDFM_Corrente.Location = new System.Drawing.Point(1271, 377);
            this.lblDFM_Corrente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFM_Corrente.Name = "lblDFM_Corrente";
            this.lblDFM_Corrente.Size = new System.Drawing.Size(66, 13);
            this.lblDFM_Corrente.TabIndex = 149;
            this.lblDFM_Corrente.Text = "Corrente: 0A";
            // 
            // lblDFM_Temperatura
            // 
            this.lblDFM_Temperatura.AutoSize = true;
            this.lblDFM_Temperatura.Location = new System.Drawing.Point(1271, 364);
            this.lblDFM_Temperatura.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFM_Temperatura.Name = "lblDFM_Temperatura";
            this.lblDFM_Temperatura.Size = new System.Drawing.Size(90, 13);
            this.lblDFM_Temperatura.TabIndex = 148;
            this.lblDFM_Temperatura.Text = "Temperatura: 0ºC";
            // 
            // lblDFM_Sentido
            // 
            this.lblDFM_Sentido.AutoSize = true;
            this.lblDFM_Sentido.Location = new System.Drawing.Point(1270, 351);
            this.lblDFM_Sentido.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFM_Sentido.Name = "lblDFM_Sentido";
            this.lblDFM_Sentido.Size = new System.Drawing.Size(83, 13);
            this.lblDFM_Sentido.TabIndex = 147;
            this.lblDFM_Sentido.Text = "Sentido: Parado";
            // 
            // lblDFM_SentidoSP
            // 
            this.lblDFM_SentidoSP.AutoSize = true;
            this.lblDFM_SentidoSP.Location = new System.Drawing.Point(1271, 338);
            this.lblDFM_SentidoSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFM_SentidoSP.Name = "lblDFM_SentidoSP";
            this.lblDFM_SentidoSP.Size = new System.Drawing.Size(100, 13);
            this.lblDFM_SentidoSP.TabIndex = 146;
            this.lblDFM_SentidoSP.Text = "Sentido SP: Parado";
            // 
            // lblDFM_RPMSP
            // 
            this.lblDFM_RPMSP.AutoSize = true;
            this.lblDFM_RPMSP.Location = new System.Drawing.Point(1271, 286);
            this.lblDFM_RPMSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFM_RPMSP.Name = "lblDFM_RPMSP";
            this.lblDFM_RPMSP.Size = new System.Drawing.Size(60, 13);
            this.lblDFM_RPMSP.TabIndex = 145;
            this.lblDFM_RPMSP.Text = "RPM SP: 0";
            // 
            // lblDFM_Tensao
            // 
            this.lblDFM_Tensao.AutoSize = true;
            this.lblDFM_Tensao.Location = new System.Drawing.Point(1271, 325);
            this.lblDFM_Tensao.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFM_Tensao.Name = "lblDFM_Tensao";
            this.lblDFM_Tensao.Size = new System.Drawing.Size(62, 13);
            this.lblDFM_Tensao.TabIndex = 144;
            this.lblDFM_Tensao.Text = "Tensão: 0V";
            // 
            // lblDFM_Velocidade
            // 
            this.lblDFM_Velocidade.AutoSize = true;
            this.lblDFM_Velocidade.Location = new System.Drawing.Point(1271, 312);
            this.lblDFM_Velocidade.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFM_Velocidade.Name = "lblDFM_Velocidade";
            this.lblDFM_Velocidade.Size = new System.Drawing.Size(101, 13);
            this.lblDFM_Velocidade.TabIndex = 143;
            this.lblDFM_Velocidade.Text = "Velocidade: 0 Km/h";
            // 
            // lblDFM_RPM
            // 
            this.lblDFM_RPM.AutoSize = true;
            this.lblDFM_RPM.Location = new System.Drawing.Point(1271, 299);
            this.lblDFM_RPM.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFM_RPM.Name = "lblDFM_RPM";
            this.lblDFM_RPM.Size = new System.Drawing.Size(43, 13);
            this.lblDFM_RPM.TabIndex = 142;
            this.lblDFM_RPM.Text = "RPM: 0";
            // 
            // lblETM_Corrente
            // 
            this.lblETM_Corrente.AutoSize = true;
            this.lblETM_Corrente.Location = new System.Drawing.Point(9, 783);
            this.lblETM_Corrente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETM_Corrente.Name = "lblETM_Corrente";
            this.lblETM_Corrente.Size = new System.Drawing.Size(66, 13);
            this.lblETM_Corrente.TabIndex = 141;
            this.lblETM_Corrente.Text = "Corrente: 0A";
            // 
            // lblETM_Temperatura
            // 
            this.lblETM_Temperatura.AutoSize = true;
            this.lblETM_Temperatura.Location = new System.Drawing.Point(9, 770);
            this.lblETM_Temperatura.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETM_Temperatura.Name = "lblETM_Temperatura";
            this.lblETM_Temperatura.Size = new System.Drawing.Size(90, 13);
            this.lblETM_Temperatura.TabIndex = 140;
            this.lblETM_Temperatura.Text = "Temperatura: 0ºC";
            // 
            // lblETM_Sentido
            // 
            this.lblETM_Sentido.AutoSize = true;
            this.lblETM_Sentido.Location = new System.Drawing.Point(9, 757);
            this.lblETM_Sentido.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETM_Sentido.Name = "lblETM_Sentido";
            this.lblETM_Sentido.Size = new System.Drawing.Size(83, 13);
            this.lblETM_Sentido.TabIndex = 139;
            this.lblETM_Sentido.Text = "Sentido: Parado";
            // 
            // lblETM_SentidoSP
            // 
            this.lblETM_SentidoSP.AutoSize = true;
            this.lblETM_SentidoSP.Location = new System.Drawing.Point(9, 744);
            this.lblETM_SentidoSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETM_SentidoSP.Name = "lblETM_SentidoSP";
            this.lblETM_SentidoSP.Size = new System.Drawing.Size(100, 13);
            this.lblETM_SentidoSP.TabIndex = 138;
            this.lblETM_SentidoSP.Text = "Sentido SP: Parado";
            // 
            // lblETM_RPMSP
            // 
            this.lblETM_RPMSP.AutoSize = true;
            this.lblETM_RPMSP.Location = new System.Drawing.Point(9, 692);
            this.lblETM_RPMSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETM_RPMSP.Name = "lblETM_RPMSP";
            this.lblETM_RPMSP.Size = new System.Drawing.Size(60, 13);
            this.lblETM_RPMSP.TabIndex = 137;
            this.lblETM_RPMSP.Text = "RPM SP: 0";
            // 
            // lblETM_Tensao
            // 
            this.lblETM_Tensao.AutoSize = true;
            this.lblETM_Tensao.Location = new System.Drawing.Point(9, 731);
            this.lblETM_Tensao.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETM_Tensao.Name = "lblETM_Tensao";
            this.lblETM_Tensao.Size = new System.Drawing.Size(62, 13);
            this.lblETM_Tensao.TabIndex = 136;
            this.lblETM_Tensao.Text = "Tensão: 0V";
            // 
            // lblETM_Velocidade
            // 
            this.lblETM_Velocidade.AutoSize = true;
            this.lblETM_Velocidade.Location = new System.Drawing.Point(9, 718);
            this.lblETM_Velocidade.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETM_Velocidade.Name = "lblETM_Velocidade";
            this.lblETM_Velocidade.Size = new System.Drawing.Size(101, 13);
            this.lblETM_Velocidade.TabIndex = 135;
            this.lblETM_Velocidade.Text = "Velocidade: 0 Km/h";
            // 
            // lblETM_RPM
            // 
            this.lblETM_RPM.AutoSize = true;
            this.lblETM_RPM.Location = new System.Drawing.Point(9, 705);
            this.lblETM_RPM.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETM_RPM.Name = "lblETM_RPM";
            this.lblETM_RPM.Size = new System.Drawing.Size(43, 13);
            this.lblETM_RPM.TabIndex = 134;
            this.lblETM_RPM.Text = "RPM: 0";
            // 
            // lblEFM_Corrente
            // 
            this.lblEFM_Corrente.AutoSize = true;
            this.lblEFM_Corrente.Location = new System.Drawing.Point(10, 377);
            this.lblEFM_Corrente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFM_Corrente.Name = "lblEFM_Corrente";
            this.lblEFM_Corrente.Size = new System.Drawing.Size(66, 13);
            this.lblEFM_Corrente.TabIndex = 133;
            this.lblEFM_Corrente.Text = "Corrente: 0A";
            // 
            // lblEFM_Temperatura
            // 
            this.lblEFM_Temperatura.AutoSize = true;
            this.lblEFM_Temperatura.Location = new System.Drawing.Point(9, 364);
            this.lblEFM_Temperatura.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFM_Temperatura.Name = "lblEFM_Temperatura";
            this.lblEFM_Temperatura.Size = new System.Drawing.Size(90, 13);
            this.lblEFM_Temperatura.TabIndex = 132;
            this.lblEFM_Temperatura.Text = "Temperatura: 0ºC";
            // 
            // lblEFM_Sentido
            // 
            this.lblEFM_Sentido.AutoSize = true;
            this.lblEFM_Sentido.Location = new System.Drawing.Point(9, 351);
            this.lblEFM_Sentido.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFM_Sentido.Name = "lblEFM_Sentido";
            this.lblEFM_Sentido.Size = new System.Drawing.Size(83, 13);
            this.lblEFM_Sentido.TabIndex = 131;
            this.lblEFM_Sentido.Text = "Sentido: Parado";
            // 
            // lblEFM_SentidoSP
            // 
            this.lblEFM_SentidoSP.AutoSize = true;
            this.lblEFM_SentidoSP.Location = new System.Drawing.Point(9, 338);
            this.lblEFM_SentidoSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFM_SentidoSP.Name = "lblEFM_SentidoSP";
            this.lblEFM_SentidoSP.Size = new System.Drawing.Size(100, 13);
            this.lblEFM_SentidoSP.TabIndex = 130;
            this.lblEFM_SentidoSP.Text = "Sentido SP: Parado";
            // 
            // lblEFM_RPMSP
            // 
            this.lblEFM_RPMSP.AutoSize = true;
            this.lblEFM_RPMSP.Location = new System.Drawing.Point(9, 286);
            this.lblEFM_RPMSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFM_RPMSP.Name = "lblEFM_RPMSP";
            this.lblEFM_RPMSP.Size = new System.Drawing.Size(60, 13);
            this.lblEFM_RPMSP.TabIndex = 129;
            this.lblEFM_RPMSP.Text = "RPM SP: 0";
            // 
            // lblEFM_Tensao
            // 
            this.lblEFM_Tensao.AutoSize = true;
            this.lblEFM_Tensao.Location = new System.Drawing.Point(9, 325);
            this.lblEFM_Tensao.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFM_Tensao.Name = "lblEFM_Tensao";
            this.lblEFM_Tensao.Size = new System.Drawing.Size(62, 13);
            this.lblEFM_Tensao.TabIndex = 128;
            this.lblEFM_Tensao.Text = "Tensão: 0V";
            // 
            // lblEFM_Velocidade
            // 
            this.lblEFM_Velocidade.AutoSize = true;
            this.lblEFM_Velocidade.Location = new System.Drawing.Point(9, 312);
            this.lblEFM_Velocidade.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFM_Velocidade.Name = "lblEFM_Velocidade";
            this.lblEFM_Velocidade.Size = new System.Drawing.Size(101, 13);
            this.lblEFM_Velocidade.TabIndex = 127;
            this.lblEFM_Velocidade.Text = "Velocidade: 0 Km/h";
            // 
            // lblEFM_RPM
            // 
            this.lblEFM_RPM.AutoSize = true;
            this.lblEFM_RPM.Location = new System.Drawing.Point(9, 299);
            this.lblEFM_RPM.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFM_RPM.Name = "lblEFM_RPM";
            this.lblEFM_RPM.Size = new System.Drawing.Size(43, 13);
            this.lblEFM_RPM.TabIndex = 126;
            this.lblEFM_RPM.Text = "RPM: 0";
            // 
            // lblDTA_SentidoSP
            // 
            this.lblDTA_SentidoSP.AutoSize = true;
            this.lblDTA_SentidoSP.Location = new System.Drawing.Point(1269, 666);
            this.lblDTA_SentidoSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTA_SentidoSP.Name = "lblDTA_SentidoSP";
            this.lblDTA_SentidoSP.Size = new System.Drawing.Size(100, 13);
            this.lblDTA_SentidoSP.TabIndex = 121;
            this.lblDTA_SentidoSP.Text = "Sentido SP: Parado";
            // 
            // lblDTA_Sentido
            // 
            this.lblDTA_Sentido.AutoSize = true;
            this.lblDTA_Sentido.Location = new System.Drawing.Point(1269, 679);
            this.lblDTA_Sentido.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTA_Sentido.Name = "lblDTA_Sentido";
            this.lblDTA_Sentido.Size = new System.Drawing.Size(83, 13);
            this.lblDTA_Sentido.TabIndex = 120;
            this.lblDTA_Sentido.Text = "Sentido: Parado";
            // 
            // lblDTA
            // 
            this.lblDTA.AutoSize = true;
            this.lblDTA.Location = new System.Drawing.Point(1269, 653);
            this.lblDTA.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTA.Name = "lblDTA";
            this.lblDTA.Size = new System.Drawing.Size(62, 13);
            this.lblDTA.TabIndex = 119;
            this.lblDTA.Text = "Angulo: 00º";
            // 
            // lblDTA_SP
            // 
            this.lblDTA_SP.AutoSize = true;
            this.lblDTA_SP.Location = new System.Drawing.Point(1269, 639);
            this.lblDTA_SP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDTA_SP.Name = "lblDTA_SP";
            this.lblDTA_SP.Size = new System.Drawing.Size(79, 13);
            this.lblDTA_SP.TabIndex = 118;
            this.lblDTA_SP.Text = "Angulo SP: 00º";
            // 
            // lblM_DT
            // 
            this.lblM_DT.AutoSize = true;
            this.lblM_DT.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblM_DT.Location = new System.Drawing.Point(1268, 410);
            this.lblM_DT.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblM_DT.Name = "lblM_DT";
            this.lblM_DT.Size = new System.Drawing.Size(112, 17);
            this.lblM_DT.TabIndex = 116;
            this.lblM_DT.Text = "M3 (DT) - Alm: 0";
            // 
            // picDT
            // 
            this.picDT.Location = new System.Drawing.Point(1271, 432);
            this.picDT.Margin = new System.Windows.Forms.Padding(2);
            this.picDT.Name = "picDT";
            this.picDT.Size = new System.Drawing.Size(188, 203);
            this.picDT.TabIndex = 115;
            this.picDT.TabStop = false;
            // 
            // lblDFA_SentidoSP
            // 
            this.lblDFA_SentidoSP.AutoSize = true;
            this.lblDFA_SentidoSP.Location = new System.Drawing.Point(1270, 260);
            this.lblDFA_SentidoSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFA_SentidoSP.Name = "lblDFA_SentidoSP";
            this.lblDFA_SentidoSP.Size = new System.Drawing.Size(100, 13);
            this.lblDFA_SentidoSP.TabIndex = 114;
            this.lblDFA_SentidoSP.Text = "Sentido SP: Parado";
            // 
            // lblDFA_Sentido
            // 
            this.lblDFA_Sentido.AutoSize = true;
            this.lblDFA_Sentido.Location = new System.Drawing.Point(1271, 273);
            this.lblDFA_Sentido.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFA_Sentido.Name = "lblDFA_Sentido";
            this.lblDFA_Sentido.Size = new System.Drawing.Size(83, 13);
            this.lblDFA_Sentido.TabIndex = 113;
            this.lblDFA_Sentido.Text = "Sentido: Parado";
            // 
            // lblDFA
            // 
            this.lblDFA.AutoSize = true;
            this.lblDFA.Location = new System.Drawing.Point(1270, 247);
            this.lblDFA.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFA.Name = "lblDFA";
            this.lblDFA.Size = new System.Drawing.Size(62, 13);
            this.lblDFA.TabIndex = 112;
            this.lblDFA.Text = "Angulo: 00º";
            // 
            // lblDFA_SP
            // 
            this.lblDFA_SP.AutoSize = true;
            this.lblDFA_SP.Location = new System.Drawing.Point(1271, 234);
            this.lblDFA_SP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDFA_SP.Name = "lblDFA_SP";
            this.lblDFA_SP.Size = new System.Drawing.Size(79, 13);
            this.lblDFA_SP.TabIndex = 111;
            this.lblDFA_SP.Text = "Angulo SP: 00º";
            // 
            // lblM_DF
            // 
            this.lblM_DF.AutoSize = true;
            this.lblM_DF.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblM_DF.Location = new System.Drawing.Point(1271, 3);
            this.lblM_DF.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblM_DF.Name = "lblM_DF";
            this.lblM_DF.Size = new System.Drawing.Size(111, 17);
            this.lblM_DF.TabIndex = 107;
            this.lblM_DF.Text = "M4 (DF) - Alm: 0";
            // 
            // picDF
            // 
            this.picDF.Location = new System.Drawing.Point(1271, 27);
            this.picDF.Margin = new System.Windows.Forms.Padding(2);
            this.picDF.Name = "picDF";
            this.picDF.Size = new System.Drawing.Size(188, 203);
            this.picDF.TabIndex = 106;
            this.picDF.TabStop = false;
            // 
            // lblETA_SentidoSP
            // 
            this.lblETA_SentidoSP.AutoSize = true;
            this.lblETA_SentidoSP.Location = new System.Drawing.Point(9, 666);
            this.lblETA_SentidoSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETA_SentidoSP.Name = "lblETA_SentidoSP";
            this.lblETA_SentidoSP.Size = new System.Drawing.Size(100, 13);
            this.lblETA_SentidoSP.TabIndex = 105;
            this.lblETA_SentidoSP.Text = "Sentido SP: Parado";
            // 
            // lblETA_Sentido
            // 
            this.lblETA_Sentido.AutoSize = true;
            this.lblETA_Sentido.Location = new System.Drawing.Point(9, 679);
            this.lblETA_Sentido.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETA_Sentido.Name = "lblETA_Sentido";
            this.lblETA_Sentido.Size = new System.Drawing.Size(83, 13);
            this.lblETA_Sentido.TabIndex = 104;
            this.lblETA_Sentido.Text = "Sentido: Parado";
            // 
            // lblETA
            // 
            this.lblETA.AutoSize = true;
            this.lblETA.Location = new System.Drawing.Point(9, 653);
            this.lblETA.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETA.Name = "lblETA";
            this.lblETA.Size = new System.Drawing.Size(62, 13);
            this.lblETA.TabIndex = 103;
            this.lblETA.Text = "Angulo: 00º";
            // 
            // lblETA_SP
            // 
            this.lblETA_SP.AutoSize = true;
            this.lblETA_SP.Location = new System.Drawing.Point(9, 639);
            this.lblETA_SP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblETA_SP.Name = "lblETA_SP";
            this.lblETA_SP.Size = new System.Drawing.Size(79, 13);
            this.lblETA_SP.TabIndex = 102;
            this.lblETA_SP.Text = "Angulo SP: 00º";
            // 
            // lblM_ET
            // 
            this.lblM_ET.AutoSize = true;
            this.lblM_ET.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblM_ET.Location = new System.Drawing.Point(9, 410);
            this.lblM_ET.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblM_ET.Name = "lblM_ET";
            this.lblM_ET.Size = new System.Drawing.Size(111, 17);
            this.lblM_ET.TabIndex = 100;
            this.lblM_ET.Text = "M2 (ET) - Alm: 0";
            // 
            // picET
            // 
            this.picET.Location = new System.Drawing.Point(9, 432);
            this.picET.Margin = new System.Windows.Forms.Padding(2);
            this.picET.Name = "picET";
            this.picET.Size = new System.Drawing.Size(188, 203);
            this.picET.TabIndex = 99;
            this.picET.TabStop = false;
            // 
            // lblEFA_SentidoSP
            // 
            this.lblEFA_SentidoSP.AutoSize = true;
            this.lblEFA_SentidoSP.Location = new System.Drawing.Point(9, 260);
            this.lblEFA_SentidoSP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFA_SentidoSP.Name = "lblEFA_SentidoSP";
            this.lblEFA_SentidoSP.Size = new System.Drawing.Size(100, 13);
            this.lblEFA_SentidoSP.TabIndex = 98;
            this.lblEFA_SentidoSP.Text = "Sentido SP: Parado";
            // 
            // lblEFA_Sentido
            // 
            this.lblEFA_Sentido.AutoSize = true;
            this.lblEFA_Sentido.Location = new System.Drawing.Point(9, 273);
            this.lblEFA_Sentido.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFA_Sentido.Name = "lblEFA_Sentido";
            this.lblEFA_Sentido.Size = new System.Drawing.Size(83, 13);
            this.lblEFA_Sentido.TabIndex = 97;
            this.lblEFA_Sentido.Text = "Sentido: Parado";
            // 
            // lblEFA
            // 
            this.lblEFA.AutoSize = true;
            this.lblEFA.Location = new System.Drawing.Point(9, 247);
            this.lblEFA.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFA.Name = "lblEFA";
            this.lblEFA.Size = new System.Drawing.Size(62, 13);
            this.lblEFA.TabIndex = 96;
            this.lblEFA.Text = "Angulo: 00º";
            // 
            // lblEFA_SP
            // 
            this.lblEFA_SP.AutoSize = true;
            this.lblEFA_SP.Location = new System.Drawing.Point(9, 234);
            this.lblEFA_SP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEFA_SP.Name = "lblEFA_SP";
            this.lblEFA_SP.Size = new System.Drawing.Size(79, 13);
            this.lblEFA_SP.TabIndex = 95;
            this.lblEFA_SP.Text = "Angulo SP: 00º";
            // 
            // lblM_EF
            // 
            this.lblM_EF.AutoSize = true;
            this.lblM_EF.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblM_EF.Location = new System.Drawing.Point(9, 7);
            this.lblM_EF.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblM_EF.Name = "lblM_EF";
            this.lblM_EF.Size = new System.Drawing.Size(110, 17);
            this.lblM_EF.TabIndex = 91;
            this.lblM_EF.Text = "M1 (EF) - Alm: 0";
            // 
            // picEF
            // 
            this.picEF.Location = new System.Drawing.Point(9, 29);
            this.picEF.Margin = new System.Windows.Forms.Padding(2);
            this.picEF.Name = "picEF";
            this.picEF.Size = new System.Drawing.Size(188, 203);
            this.picEF.TabIndex = 90;
            this.picEF.TabStop = false;
            // 
            // lblSen_Latencia
            // 
            this.lblSen_Latencia.AutoSize = true;
            this.lblSen_Latencia.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSen_Latencia.Location = new System.Drawing.Point(656, 608);
            this.lblSen_Latencia.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSen_Latencia.Name = "lblSen_Latencia";
            this.lblSen_Latencia.Size = new System.Drawing.Size(87, 12);
            this.lblSen_Latencia.TabIndex = 193;
            this.lblSen_Latencia.Text = "Latencia Loop: 0 ms";
            // 
            // frmAcompanhamento
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1473, 811);
            this.Controls.Add(this.pnlFundo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmAcompanhamento";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Acompanhamento";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAcompanhamento_FormClosing);
            this.Load += new System.EventHandler(this.frmAcompanhamento_Load);
            this.pnlFundo.ResumeLayout(false);
            this.pnlFundo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartET)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartDT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartDF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartEF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRobo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picET)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEF)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlFundo;
        public System.Windows.Forms.DataVisualization.Charting.Chart chartET;
        public System.Windows.Forms.DataVisualization.Charting.Chart chartDT;
        public System.Windows.Forms.DataVisualization.Charting.Chart chartDF;
        public System.Windows.Forms.DataVisualization.Charting.Chart chartEF;
        private System.Windows.Forms.PictureBox picRobo;
        private System.Windows.Forms.Label lblDTM_Corrente;
        private System.Windows.Forms.Label lblDTM_Temperatura;
        private System.Windows.Forms.Label lblDTM_Sentido;
        private System.Windows.Forms.Label lblDTM_SentidoSP;
        private System.Windows.Forms.Label lblDTM_RPMSP;
        private System.Windows.Forms.Label lblDTM_Tensao;
        private System.Windows.Forms.Label lblDTM_Velocidade;
        private System.Windows.Forms.Label lblDTM_RPM;
        private System.Windows.Forms.Label lblDFM_Corrente;
        private System.Windows.Forms.Label lblDFM_Temperatura;
        private System.Windows.Forms.Label lblDFM_Sentido;
        private System.Windows.Forms.Label lblDFM_SentidoSP;
        private System.Windows.Forms.Label lblDFM_RPMSP;
        private System.Windows.Forms.Label lblDFM_Tensao;
        private System.Windows.Forms.Label lblDFM_Velocidade;
        private System.Windows.Forms.Label lblDFM_RPM;
        private System.Windows.Forms.Label lblETM_Corrente;
        private System.Windows.Forms.Label lblETM_Temperatura;
        private System.Windows.Forms.Label lblETM_Sentido;
        private System.Windows.Forms.Label lblETM_SentidoSP;
        private System.Windows.Forms.Label lblETM_RPMSP;
        private System.Windows.Forms.Label lblETM_Tensao;
        private System.Windows.Forms.Label lblETM_Velocidade;
        private System.Windows.Forms.Label lblETM_RPM;
        private System.Windows.Forms.Label lblEFM_Corrente;
        private System.Windows.Forms.Label lblEFM_Temperatura;
        private System.Windows.Forms.Label lblEFM_Sentido;
        private System.Windows.Forms.Label lblEFM_SentidoSP;
        private System.Windows.Forms.Label lblEFM_RPMSP;
        private System.Windows.Forms.Label lblEFM_Velocidade;
        private System.Windows.Forms.Label lblEFM_RPM;
        private System.Windows.Forms.Label lblDTA_SentidoSP;
        private System.Windows.Forms.Label lblDTA_Sentido;
        private System.Windows.Forms.Label lblDTA;
        private System.Windows.Forms.Label lblDTA_SP;
        private System.Windows.Forms.Label lblM_DT;
        private System.Windows.Forms.PictureBox picDT;
        private System.Windows.Forms.Label lblDFA_SentidoSP;
        private System.Windows.Forms.Label lblDFA_Sentido;
        private System.Windows.Forms.Label lblDFA;
        private System.Windows.Forms.Label lblDFA_SP;
        private System.Windows.Forms.Label lblM_DF;
        private System.Windows.Forms.PictureBox picDF;
        private System.Windows.Forms.Label lblETA_SentidoSP;
        private System.Windows.Forms.Label lblETA_Sentido;
        private System.Windows.Forms.Label lblETA;
        private System.Windows.Forms.Label lblETA_SP;
        private System.Windows.Forms.Label lblM_ET;
        private System.Windows.Forms.PictureBox picET;
        private System.Windows.Forms.Label lblEFA_SentidoSP;
        private System.Windows.Forms.Label lblEFA_Sentido;
        private System.Windows.Forms.Label lblEFA;
        private System.Windows.Forms.Label lblEFA_SP;
        private System.Windows.Forms.Label lblM_EF;
        private System.Windows.Forms.PictureBox picEF;
        private System.Windows.Forms.Label lblDistanciaParcial;
        private System.Windows.Forms.Label lblDistanciaTotal;
        private System.Windows.Forms.Label lblTempoEmMovimento;
        private System.Windows.Forms.Label lblTempoConectado;
        public System.Windows.Forms.Label lblB36V;
        public System.Windows.Forms.Label lblTemperatura;
        public System.Windows.Forms.Label lblB12V;
        public System.Windows.Forms.Label lblB7V2;
        public System.Windows.Forms.Label lblB5V;
        public System.Windows.Forms.Label lblB3V;
        private System.Windows.Forms.Label lblEFM_Tensao;
        private System.Windows.Forms.Label lblU4;
        private System.Windows.Forms.Label lblU3;
        private System.Windows.Forms.Label lblU2;
        private System.Windows.Forms.Label lblU1;
        private System.Windows.Forms.Label lblMagnetometro;
        private System.Windows.Forms.Label lblGPS;
        private System.Windows.Forms.Panel pnlOrientacaoMagnetometro;
        private System.Windows.Forms.Panel pnlOrientacaoGPS;
        private System.Windows.Forms.Label lblPerformance;
        private System.Windows.Forms.Label lblGPSDetalhes;
        public System.Windows.Forms.Label lblB24V;
        public System.Windows.Forms.Label lblB19V;
        public System.Windows.Forms.Label lblSen_Latencia;
    }
}
