namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            this.trbMomento = new System.Windows.Forms.TrackBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl4 = new System.Windows.Forms.TabControl();
            this.tabMapaGPS = new System.Windows.Forms.TabPage();
            this.pnlMapa = new System.Windows.Forms.Panel();
            this.tabMapaDinamico = new System.Windows.Forms.TabPage();
            this.pnlZoomMapa = new System.Windows.Forms.Panel();
            this.pnlOrientacaoDif = new System.Windows.Forms.Panel();
            this.label83 = new System.Windows.Forms.Label();
            this.label82 = new System.Windows.Forms.Label();
            this.pnlOrientacaoDirecional = new System.Windows.Forms.Panel();
            this.pnlOrientacaoCaminho = new System.Windows.Forms.Panel();
            this.txtGPS_Data = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtGPS_Correcao = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtGPS_Precisao = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtGPS_Satelites = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtGPS_DistanciaBase = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtGPS_Altitude = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtGPS_Longitude = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtGPS_Latitude = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblMagnetometro = new System.Windows.Forms.Label();
            this.lblGPS = new System.Windows.Forms.Label();
            this.pnlOrientacaoMagnetometro = new System.Windows.Forms.Panel();
            this.pnlOrientacaoGPS = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabSituacao = new System.Windows.Forms.TabPage();
            this.label117 = new System.Windows.Forms.Label();
            this.tvwFalhas = new System.Windows.Forms.TreeView();
            this.lblManual = new System.Windows.Forms.Label();
            this.lblOperacao = new System.Windows.Forms.Label();
            this.pnlManual = new System.Windows.Forms.Panel();
            this.pnlOperacao = new System.Windows.Forms.Panel();
            this.lblAutomatico = new System.Windows.Forms.Label();
            this.pnlAutomatico = new System.Windows.Forms.Panel();
            this.tabDirecional = new System.Windows.Forms.TabPage();
            this.txtDIR_Status_DT = new System.Windows.Forms.TextBox();
            this.label126 = new System.Windows.Forms.Label();
            this.txtDIR_Folga_DT = new System.Windows.Forms.TextBox();
            this.lblDIR_Folga_DT = new System.Windows.Forms.Label();
            this.txtDIR_Status_ET = new System.Windows.Forms.TextBox();
            this.label124 = new System.Windows.Forms.Label();
            this.txtDIR_Folga_ET = new System.Windows.Forms.TextBox();
            this.lblDIR_Folga_ET = new System.Windows.Forms.Label();
            this.txtDIR_Status_DF = new System.Windows.Forms.TextBox();
            this.label122 = new System.Windows.Forms.Label();
            this.txtDIR_Folga_DF = new System.Windows.Forms.TextBox();
            this.lblDIR_Folga_DF = new System.Windows.Forms.Label();
            this.txtDIR_Status_EF = new System.Windows.Forms.TextBox();
            this.label78 = new System.Windows.Forms.Label();
            this.txtDIR_Folga_EF = new System.Windows.Forms.TextBox();
            this.lblDIR_Folga_EF = new System.Windows.Forms.Label();
            this.txtDIR_Controlar_ET = new System.Windows.Forms.TextBox();
            this.label39 = new System.Windows.Forms.Label();
            this.txtDIR_Velocidade_ET = new System.Windows.Forms.TextBox();
            this.label40 = new System.Windows.Forms.Label();
            this.txtDIR_Sentido_ET = new System.Windows.Forms.TextBox();
            this.label41 = new System.Windows.Forms.Label();
            this.txtDIR_Angulo_ET = new System.Windows.Forms.TextBox();
            this.label42 = new System.Windows.Forms.Label();
            this.txtDIR_SentidoSP_ET = new System.Windows.Forms.TextBox();
            this.label43 = new System.Windows.Forms.Label();
            this.txtDIR_AnguloSP_ET = new System.Windows.Forms.TextBox();
            this.label44 = new System.Windows.Forms.Label();
            this.txtDIR_Controlar_DT = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.txtDIR_Velocidade_DT = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.txtDIR_Sentido_DT = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.txtDIR_Angulo_DT = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.txtDIR_SentidoSP_DT = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.txtDIR_AnguloSP_DT = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.txtDIR_Controlar_DF = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.txtDIR_Velocidade_DF = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.txtDIR_Sentido_DF = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.txtDIR_Angulo_DF = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txtDIR_SentidoSP_DF = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.txtDIR_AnguloSP_DF = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.txtDIR_Controlar_EF = new System.Windows.Forms.TextBox();
            this.label37 = new System.Windows.Forms.Label();
            this.txtDIR_Velocidade_EF = new System.Windows.Forms.TextBox();
            this.label38 = new System.Windows.Forms.Label();
            this.lblDIR_DT = new System.Windows.Forms.Label();
            this.picDIR_DT = new System.Windows.Forms.PictureBox();
            this.lblDIR_DF = new System.Windows.Forms.Label();
            this.picDIR_DF = new System.Windows.Forms.PictureBox();
            this.txtDIR_Sentido_EF = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtDIR_SentidoSP_EF = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.lblDIR_ET = new System.Windows.Forms.Label();
            this.picDIR_ET = new System.Windows.Forms.PictureBox();
            this.txtDIR_Angulo_EF = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.txtDIR_AnguloSP_EF = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.lblDIR_EF = new System.Windows.Forms.Label();
            this.picDIR_EF = new System.Windows.Forms.PictureBox();
            this.tabMovimentacao = new System.Windows.Forms.TabPage();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabMovTemperatura = new System.Windows.Forms.TabPage();
            this.gpbMOV_Temperatura_Filtro = new System.Windows.Forms.GroupBox();
            this.btnMOV_Temperatura_Proximo = new System.Windows.Forms.Button();
            this.btnMOV_Temperatura_Anterior = new System.Windows.Forms.Button();
            this.btnMOV_Temperatura_Redefinir = new System.Windows.Forms.Button();
            this.btnMOV_Temperatura_Buscar = new System.Windows.Forms.Button();
            this.cmbMOV_Temperatura_Componente = new System.Windows.Forms.ComboBox();
            this.label135 = new System.Windows.Forms.Label();
            this.cmbMOV_Temperatura_Filtro = new System.Windows.Forms.ComboBox();
            this.label136 = new System.Windows.Forms.Label();
            this.gpbMOV_Temperatura_Analise = new System.Windows.Forms.GroupBox();
            this.chbMOV_Temperatura_Mediana = new System.Windows.Forms.CheckBox();
            this.chbMOV_Temperatura_Moda = new System.Windows.Forms.CheckBox();
            this.chbMOV_Temperatura_Media = new System.Windows.Forms.CheckBox();
            this.txtMOV_Temperatura_Mediana = new System.Windows.Forms.TextBox();
            this.label57 = new System.Windows.Forms.Label();
            this.txtMOV_Temperatura_Media = new System.Windows.Forms.TextBox();
            this.txtMOV_Temperatura_Moda = new System.Windows.Forms.TextBox();
            this.label58 = new System.Windows.Forms.Label();
            this.label59 = new System.Windows.Forms.Label();
            this.gpbMOV_Temperatura_DF = new System.Windows.Forms.GroupBox();
            this.txtMOV_TemperaturaMx_DF = new System.Windows.Forms.TextBox();
            this.label54 = new System.Windows.Forms.Label();
            this.txtMOV_TemperaturaAt_DF = new System.Windows.Forms.TextBox();
            this.txtMOV_TemperaturaMn_DF = new System.Windows.Forms.TextBox();
            this.label55 = new System.Windows.Forms.Label();
            this.label56 = new System.Windows.Forms.Label();
            this.gpbMOV_Temperatura_DT = new System.Windows.Forms.GroupBox();
            this.txtMOV_TemperaturaMx_DT = new System.Windows.Forms.TextBox();
            this.label51 = new System.Windows.Forms.Label();
            this.txtMOV_TemperaturaAt_DT = new System.Windows.Forms.TextBox();
            this.txtMOV_TemperaturaMn_DT = new System.Windows.Forms.TextBox();
            this.label52 = new System.Windows.Forms.Label();
            this.label53 = new System.Windows.Forms.Label();
            this.gpbMOV_Temperatura_ET = new System.Windows.Forms.GroupBox();
            this.txtMOV_TemperaturaMx_ET = new System.Windows.Forms.TextBox();
            this.label48 = new System.Windows.Forms.Label();
            this.txtMOV_TemperaturaAt_ET = new System.Windows.Forms.TextBox();
            this.txtMOV_TemperaturaMn_ET = new System.Windows.Forms.TextBox();
            this.label49 = new System.Windows.Forms.Label();
            this.label50 = new System.Windows.Forms.Label();
            this.gpbMOV_Temperatura_EF = new System.Windows.Forms.GroupBox();
            this.txtMOV_TemperaturaMx_EF = new System.Windows.Forms.TextBox();
            this.label47 = new System.Windows.Forms.Label();
            this.txtMOV_TemperaturaAt_EF = new System.Windows.Forms.TextBox();
            this.txtMOV_TemperaturaMn_EF = new System.Windows.Forms.TextBox();
            this.label45 = new System.Windows.Forms.Label();
            this.label46 = new System.Windows.Forms.Label();
            this.chartMovTemperatura = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tabMovAlimentacao = new System.Windows.Forms.TabPage();
            this.gpbMOV_Alimentacao_Filtro = new System.Windows.Forms.GroupBox();
            this.btnMOV_Alimentacao_Proximo = new System.Windows.Forms.Button();
            this.btnMOV_Alimentacao_Anterior = new System.Windows.Forms.Button();
            this.btnMOV_Alimentacao_Redefinir = new System.Windows.Forms.Button();
            this.btnMOV_Alimentacao_Buscar = new System.Windows.Forms.Button();
            this.cmbMOV_AlImentacao_Componente = new System.Windows.Forms.ComboBox();
            this.label71 = new System.Windows.Forms.Label();
            this.cmbMOV_Alimentacao_Filtro = new System.Windows.Forms.ComboBox();
            this.label72 = new System.Windows.Forms.Label();
            this.gpbMOV_Alimentacao_Analise = new System.Windows.Forms.GroupBox();
            this.chbMOV_Alimentacao_Mediana = new System.Windows.Forms.CheckBox();
            this.chbMOV_Alimentacao_Moda = new System.Windows.Forms.CheckBox();
            this.chbMOV_Alimentacao_Media = new System.Windows.Forms.CheckBox();
            this.txtMOV_Alimentacao_Mediana = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtMOV_Alimentacao_Media = new System.Windows.Forms.TextBox();
            this.txtMOV_Alimentacao_Moda = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label84 = new System.Windows.Forms.Label();
            this.gpbMOV_Alimentacao_DF = new System.Windows.Forms.GroupBox();
            this.txtMOV_AlimentacaoMx_DF = new System.Windows.Forms.TextBox();
            this.label85 = new System.Windows.Forms.Label();
            this.txtMOV_AlimentacaoAt_DF = new System.Windows.Forms.TextBox();
            this.txtMOV_AlimentacaoMn_DF = new System.Windows.Forms.TextBox();
            this.label86 = new System.Windows.Forms.Label();
            this.label87 = new System.Windows.Forms.Label();
            this.gpbMOV_Alimentacao_DT = new System.Windows.Forms.GroupBox();
            this.txtMOV_AlimentacaoMx_DT = new System.Windows.Forms.TextBox();
            this.label88 = new System.Windows.Forms.Label();
            this.txtMOV_AlimentacaoAt_DT = new System.Windows.Forms.TextBox();
            this.txtMOV_AlimentacaoMn_DT = new System.Windows.Forms.TextBox();
            this.label89 = new System.Windows.Forms.Label();
            this.label90 = new System.Windows.Forms.Label();
            this.gpbMOV_Alimentacao_ET = new System.Windows.Forms.GroupBox();
            this.txtMOV_AlimentacaoMx_ET = new System.Windows.Forms.TextBox();
            this.label91 = new System.Windows.Forms.Label();
            this.txtMOV_AlimentacaoAt_ET = new System.Windows.Forms.TextBox();
            this.txtMOV_AlimentacaoMn_ET = new System.Windows.Forms.TextBox();
            this.label92 = new System.Windows.Forms.Label();
            this.label93 = new System.Windows.Forms.Label();
            this.gpbMOV_Alimentacao_EF = new System.Windows.Forms.GroupBox();
            this.txtMOV_AlimentacaoMx_EF = new System.Windows.Forms.TextBox();
            this.label94 = new System.Windows.Forms.Label();
            this.txtMOV_AlimentacaoAt_EF = new System.Windows.Forms.TextBox();
            this.txtMOV_AlimentacaoMn_EF = new System.Windows.Forms.TextBox();
            this.label95 = new System.Windows.Forms.Label();
            this.label96 = new System.Windows.Forms.Label();
            this.chartMovTensao = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tabMovGreal = new System.Windows.Forms.TabPage();
            this.gpbMOV_Geral_Filtro = new System.Windows.Forms.GroupBox();
            this.btnMOV_Geral_Proximo = new System.Windows.Forms.Button();
            this.btnMOV_Geral_Anterior = new System.Windows.Forms.Button();
            this.btnMOV_Geral_Redefinir = new System.Windows.Forms.Button();
            this.btnMOV_Geral_Buscar = new System.Windows.Forms.Button();
            this.cmbMOV_Geral_Componente = new System.Windows.Forms.ComboBox();
            this.label60 = new System.Windows.Forms.Label();
            this.cmbMOV_Geral_Filtro = new System.Windows.Forms.ComboBox();
            this.label61 = new System.Windows.Forms.Label();
            this.gpbMOV_Geral_DF = new System.Windows.Forms.GroupBox();
            this.chbMOV_Brk_DF = new System.Windows.Forms.CheckBox();
            this.chbMOV_En_DF = new System.Windows.Forms.CheckBox();
            this.chbMOV_Alm_DF = new System.Windows.Forms.CheckBox();
            this.txtMOV_SentidoSP_DF = new System.Windows.Forms.TextBox();
            this.txtMOV_Sentido_DF = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.gpbMOV_Geral_DT = new System.Windows.Forms.GroupBox();
            this.chbMOV_Brk_DT = new System.Windows.Forms.CheckBox();
            this.chbMOV_En_DT = new System.Windows.Forms.CheckBox();
            this.chbMOV_Alm_DT = new System.Windows.Forms.CheckBox();
            this.txtMOV_SentidoSP_DT = new System.Windows.Forms.TextBox();
            this.txtMOV_Sentido_DT = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.gpbMOV_Geral_ET = new System.Windows.Forms.GroupBox();
            this.chbMOV_Brk_ET = new System.Windows.Forms.CheckBox();
            this.chbMOV_Alm_ET = new System.Windows.Forms.CheckBox();
            this.chbMOV_En_ET = new System.Windows.Forms.CheckBox();
            this.txtMOV_SentidoSP_ET = new System.Windows.Forms.TextBox();
            this.txtMOV_Sentido_ET = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.gpbMOV_Geral_EF = new System.Windows.Forms.GroupBox();
            this.chbMOV_Brk_EF = new System.Windows.Forms.CheckBox();
            this.chbMOV_Alm_EF = new System.Windows.Forms.CheckBox();
            this.chbMOV_En_EF = new System.Windows.Forms.CheckBox();
            this.txtMOV_SentidoSP_EF = new System.Windows.Forms.TextBox();
            this.txtMOV_Sentido_EF = new System.Windows.Forms.TextBox();
            this.label35 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.chartMovGeral = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tabAtuador = new System.Windows.Forms.TabPage();
            this.flwCameras = new System.Windows.Forms.FlowLayoutPanel();
            this.lblATU_LatenciaLoop = new System.Windows.Forms.Label();
            this.lblATU_QualidadeWifi = new System.Windows.Forms.Label();
            this.chbDesenharErvas = new System.Windows.Forms.CheckBox();
            this.chartAtuador = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.pnlAtuadores = new System.Windows.Forms.Panel();
            this.tabErvas = new System.Windows.Forms.TabPage();
            this.chartErvas = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tabSensoriamento = new System.Windows.Forms.TabPage();
            this.lblSEN_LatenciaLoop = new System.Windows.Forms.Label();
            this.lblSEN_QualidadeWifi = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtSen_Maximo = new System.Windows.Forms.TextBox();
            this.label68 = new System.Windows.Forms.Label();
            this.txtSen_Minimo = new System.Windows.Forms.TextBox();
            this.label69 = new System.Windows.Forms.Label();
            this.txtSen_Media = new System.Windows.Forms.TextBox();
            this.label67 = new System.Windows.Forms.Label();
            this.txtSen_Mediana = new System.Windows.Forms.TextBox();
            this.label64 = new System.Windows.Forms.Label();
            this.txtSen_Atual = new System.Windows.Forms.TextBox();
            this.txtSen_Moda = new System.Windows.Forms.TextBox();
            this.label65 = new System.Windows.Forms.Label();
            this.label66 = new System.Windows.Forms.Label();
            this.gpbSEN_Filtro = new System.Windows.Forms.GroupBox();
            this.btnSen_Proximo = new System.Windows.Forms.Button();
            this.btnSen_Anterior = new System.Windows.Forms.Button();
            this.btnSen_Redefinir = new System.Windows.Forms.Button();
            this.btnSen_Buscar = new System.Windows.Forms.Button();
            this.cmbSen_Componente = new System.Windows.Forms.ComboBox();
            this.label62 = new System.Windows.Forms.Label();
            this.cmbSen_Filtro = new System.Windows.Forms.ComboBox();
            this.label63 = new System.Windows.Forms.Label();
            this.chartSensoriamento = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tabUltrassom = new System.Windows.Forms.TabPage();
            this.pnlUltrassom = new System.Windows.Forms.Panel();
            this.pnlP_10 = new System.Windows.Forms.Panel();
            this.pnlP_11 = new System.Windows.Forms.Panel();
            this.pnlP_7 = new System.Windows.Forms.Panel();
            this.pnlP_12 = new System.Windows.Forms.Panel();
            this.pnlP_8 = new System.Windows.Forms.Panel();
            this.pnlP_9 = new System.Windows.Forms.Panel();
            this.pnlP_6 = new System.Windows.Forms.Panel();
            this.pnlP_3 = new System.Windows.Forms.Panel();
            this.pnlP_5 = new System.Windows.Forms.Panel();
            this.pnlP_2 = new System.Windows.Forms.Panel();
            this.pnlP_4 = new System.Windows.Forms.Panel();
            this.pnlP_1 = new System.Windows.Forms.Panel();
            this.picRobo = new System.Windows.Forms.PictureBox();
            this.tabOrientacao = new System.Windows.Forms.TabPage();
            this.pnlInclinacao = new System.Windows.Forms.Panel();
            this.pnl3D = new System.Windows.Forms.Panel();
            this.tabSonar = new System.Windows.Forms.TabPage();
            this.chbSonarDeteccoes = new System.Windows.Forms.CheckBox();
            this.tabControl3 = new System.Windows.Forms.TabControl();
            this.tabSonarRGB = new System.Windows.Forms.TabPage();
            this.picSonarRadar = new System.Windows.Forms.PictureBox();
            this.tabSonarCalor = new System.Windows.Forms.TabPage();
            this.picMapaCalor = new System.Windows.Forms.PictureBox();
            this.tabSonarDeteccoes = new System.Windows.Forms.TabPage();
            this.pnlSonarDeteccoes = new System.Windows.Forms.Panel();
            this.gridObstaculos = new System.Windows.Forms.DataGridView();
            this.txtSonarDecisao = new System.Windows.Forms.TextBox();
            this.label99 = new System.Windows.Forms.Label();
            this.txtSonarDistanciaParada = new System.Windows.Forms.TextBox();
            this.label98 = new System.Windows.Forms.Label();
            this.txtSonarDistanciaObstaculo = new System.Windows.Forms.TextBox();
            this.label97 = new System.Windows.Forms.Label();
            this.tabSegmentacao = new System.Windows.Forms.TabPage();
            this.txtTempoManobrando = new System.Windows.Forms.TextBox();
            this.label142 = new System.Windows.Forms.Label();
            this.txtTempoDirecionando = new System.Windows.Forms.TextBox();
            this.label143 = new System.Windows.Forms.Label();
            this.txtTempoParado = new System.Windows.Forms.TextBox();
            this.label144 = new System.Windows.Forms.Label();
            this.txtTempoSaindoRua = new System.Windows.Forms.TextBox();
            this.label139 = new System.Windows.Forms.Label();
            this.txtTempoCaminhandoRua = new System.Windows.Forms.TextBox();
            this.label140 = new System.Windows.Forms.Label();
            this.txtTempoEntrandoRua = new System.Windows.Forms.TextBox();
            this.label141 = new System.Windows.Forms.Label();
            this.chbDesenharCorredor = new System.Windows.Forms.CheckBox();
            this.txtCamCaminhoStatusCarro = new System.Windows.Forms.TextBox();
            this.label103 = new System.Windows.Forms.Label();
            this.txtCamCaminhoErroLateral = new System.Windows.Forms.TextBox();
            this.label102 = new System.Windows.Forms.Label();
            this.txtCamCaminhoErroAngular = new System.Windows.Forms.TextBox();
            this.label101 = new System.Windows.Forms.Label();
            this.pnlCaminho = new System.Windows.Forms.Panel();
            this.tabCPU = new System.Windows.Forms.TabPage();
            this.gpbCpu_Analise = new System.Windows.Forms.GroupBox();
            this.txtCpu_Maximo = new System.Windows.Forms.TextBox();
            this.label107 = new System.Windows.Forms.Label();
            this.txtCpu_Minimo = new System.Windows.Forms.TextBox();
            this.label108 = new System.Windows.Forms.Label();
            this.txtCpu_Media = new System.Windows.Forms.TextBox();
            this.label109 = new System.Windows.Forms.Label();
            this.txtCpu_Mediana = new System.Windows.Forms.TextBox();
            this.label110 = new System.Windows.Forms.Label();
            this.txtCpu_Atual = new System.Windows.Forms.TextBox();
            this.txtCpu_Moda = new System.Windows.Forms.TextBox();
            this.label111 = new System.Windows.Forms.Label();
            this.label112 = new System.Windows.Forms.Label();
            this.gpbCpu_Filtro = new System.Windows.Forms.GroupBox();
            this.btnCpu_Proximo = new System.Windows.Forms.Button();
            this.btnCpu_Anterior = new System.Windows.Forms.Button();
            this.btnCpu_Redefinir = new System.Windows.Forms.Button();
            this.btnCpu_Buscar = new System.Windows.Forms.Button();
            this.cmbCpu_Componente = new System.Windows.Forms.ComboBox();
            this.label113 = new System.Windows.Forms.Label();
            this.cmbCpu_Filtro = new System.Windows.Forms.ComboBox();
            this.label114 = new System.Windows.Forms.Label();
            this.chartCpu = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tabCameras = new System.Windows.Forms.TabPage();
            this.gpbCameras_Analise = new System.Windows.Forms.GroupBox();
            this.txtCameras_Maximo = new System.Windows.Forms.TextBox();
            this.label121 = new System.Windows.Forms.Label();
            this.txtCameras_Minimo = new System.Windows.Forms.TextBox();
            this.label123 = new System.Windows.Forms.Label();
            this.txtCameras_Media = new System.Windows.Forms.TextBox();
            this.label125 = new System.Windows.Forms.Label();
            this.txtCameras_Mediana = new System.Windows.Forms.TextBox();
            this.label127 = new System.Windows.Forms.Label();
            this.txtCameras_Atual = new System.Windows.Forms.TextBox();
            this.txtCameras_Moda = new System.Windows.Forms.TextBox();
            this.label128 = new System.Windows.Forms.Label();
            this.label129 = new System.Windows.Forms.Label();
            this.gpbCameras_Filtro = new System.Windows.Forms.GroupBox();
            this.btnCameras_Proximo = new System.Windows.Forms.Button();
            this.btnCameras_Anterior = new System.Windows.Forms.Button();
            this.btnCameras_Redefinir = new System.Windows.Forms.Button();
            this.btnCameras_Buscar = new System.Windows.Forms.Button();
            this.cmbCameras_Componente = new System.Windows.Forms.ComboBox();
            this.label130 = new System.Windows.Forms.Label();
            this.cmbCameras_Filtro = new System.Windows.Forms.ComboBox();
            this.label131 = new System.Windows.Forms.Label();
            this.chartCameras = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tabComandos = new System.Windows.Forms.TabPage();
            this.label138 = new System.Windows.Forms.Label();
            this.dtComandosAtu = new System.Windows.Forms.DataGridView();
            this.label137 = new System.Windows.Forms.Label();
            this.dtComandosDir = new System.Windows.Forms.DataGridView();
            this.label100 = new System.Windows.Forms.Label();
            this.dtComandosMov = new System.Windows.Forms.DataGridView();
            this.tabMPC = new System.Windows.Forms.TabPage();
            this.tvwMPC = new System.Windows.Forms.TreeView();
            this.panel6 = new System.Windows.Forms.Panel();
            this.pnlInformacoesOperacao = new System.Windows.Forms.Panel();
            this.label134 = new System.Windows.Forms.Label();
            this.txtNaMargem = new System.Windows.Forms.TextBox();
            this.label133 = new System.Windows.Forms.Label();
            this.txtErroLateral = new System.Windows.Forms.TextBox();
            this.label132 = new System.Windows.Forms.Label();
            this.txtDistanciasLaterais = new System.Windows.Forms.TextBox();
            this.label70 = new System.Windows.Forms.Label();
            this.txtErvasIdentificadas = new System.Windows.Forms.TextBox();
            this.lblPercentualRua = new System.Windows.Forms.Label();
            this.pgbPercentualRua = new System.Windows.Forms.ProgressBar();
            this.lblPercentualOperacao = new System.Windows.Forms.Label();
            this.pgbPercentualOperacao = new System.Windows.Forms.ProgressBar();
            this.lblHerbicidaConsumido = new System.Windows.Forms.Label();
            this.pgbHerbicidaConsumido = new System.Windows.Forms.ProgressBar();
            this.lblPercentualBateria = new System.Windows.Forms.Label();
            this.txtVelocidadeControle = new System.Windows.Forms.TextBox();
            this.pgbPercentualBateria = new System.Windows.Forms.ProgressBar();
            this.label120 = new System.Windows.Forms.Label();
            this.lblBateriaConsumida = new System.Windows.Forms.Label();
            this.txtDirecaoControle = new System.Windows.Forms.TextBox();
            this.pgbBateriaConsumida = new System.Windows.Forms.ProgressBar();
            this.label119 = new System.Windows.Forms.Label();
            this.lblPercentualReservatorio = new System.Windows.Forms.Label();
            this.txtVelocidade = new System.Windows.Forms.TextBox();
            this.pgbPercentualReservatorio = new System.Windows.Forms.ProgressBar();
            this.label118 = new System.Windows.Forms.Label();
            this.label73 = new System.Windows.Forms.Label();
            this.txtErvasTerreno = new System.Windows.Forms.TextBox();
            this.txtTempoMovimento = new System.Windows.Forms.TextBox();
            this.label116 = new System.Windows.Forms.Label();
            this.label74 = new System.Windows.Forms.Label();
            this.txtDuracaoOperacao = new System.Windows.Forms.TextBox();
            this.txtDistanciaPercorrida = new System.Windows.Forms.TextBox();
            this.label115 = new System.Windows.Forms.Label();
            this.label76 = new System.Windows.Forms.Label();
            this.txtPressao = new System.Windows.Forms.TextBox();
            this.txtStatusOperacao = new System.Windows.Forms.TextBox();
            this.label106 = new System.Windows.Forms.Label();
            this.label75 = new System.Windows.Forms.Label();
            this.txtAltitude = new System.Windows.Forms.TextBox();
            this.txtStatusCarro = new System.Windows.Forms.TextBox();
            this.label105 = new System.Windows.Forms.Label();
            this.txtTemperatura = new System.Windows.Forms.TextBox();
            this.label104 = new System.Windows.Forms.Label();
            this.label77 = new System.Windows.Forms.Label();
            this.txtTipoMovimento = new System.Windows.Forms.TextBox();
            this.txtHerbicidaPorErva = new System.Windows.Forms.TextBox();
            this.lblTipoMovimento = new System.Windows.Forms.Label();
            this.label81 = new System.Windows.Forms.Label();
            this.txtErvasNoRadar = new System.Windows.Forms.TextBox();
            this.txtDentroRua = new System.Windows.Forms.TextBox();
            this.label79 = new System.Windows.Forms.Label();
            this.label80 = new System.Windows.Forms.Label();
            this.txtDirecaoCarro = new System.Windows.Forms.TextBox();
            this.picCameraCaminho = new System.Windows.Forms.PictureBox();
            this.btnCarregarOperacao = new System.Windows.Forms.Button();
            this.label36 = new System.Windows.Forms.Label();
            this.txtMomento = new System.Windows.Forms.TextBox();
            this.btnPlay = new System.Windows.Forms.Button();
            this.tabTopDown = new System.Windows.Forms.TabPage();
            this.tabFrontal = new System.Windows.Forms.TabPage();
            this.tabTridimensional = new System.Windows.Forms.TabPage();
            this.pnlTridimensional = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.trbMomento)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabControl4.SuspendLayout();
            this.tabMapaGPS.SuspendLayout();
            this.tabMapaDinamico.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabSituacao.SuspendLayout();
            this.tabDirecional.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDIR_DT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDIR_DF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDIR_ET)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDIR_EF)).BeginInit();
            this.tabMovimentacao.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabMovTemperatura.SuspendLayout();
            this.gpbMOV_Temperatura_Filtro.SuspendLayout();
            this.gpbMOV_Temperatura_Analise.SuspendLayout();
            this.gpbMOV_Temperatura_DF.SuspendLayout();
            this.gpbMOV_Temperatura_DT.SuspendLayout();
            this.gpbMOV_Temperatura_ET.SuspendLayout();
            this.gpbMOV_Temperatura_EF.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartMovTemperatura)).BeginInit();
            this.tabMovAlimentacao.SuspendLayout();
            this.gpbMOV_Alimentacao_Filtro.SuspendLayout();
            this.gpbMOV_Alimentacao_Analise.SuspendLayout();
            this.gpbMOV_Alimentacao_DF.SuspendLayout();
            this.gpbMOV_Alimentacao_DT.SuspendLayout();
            this.gpbMOV_Alimentacao_ET.SuspendLayout();
            this.gpbMOV_Alimentacao_EF.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartMovTensao)).BeginInit();
            this.tabMovGreal.SuspendLayout();
            this.gpbMOV_Geral_Filtro.SuspendLayout();
            this.gpbMOV_Geral_DF.SuspendLayout();
            this.gpbMOV_Geral_DT.SuspendLayout();
            this.gpbMOV_Geral_ET.SuspendLayout();
            this.gpbMOV_Geral_EF.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartMovGeral)).BeginInit();
            this.tabAtuador.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartAtuador)).BeginInit();
            this.tabErvas.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartErvas)).BeginInit();
            this.tabSensoriamento.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gpbSEN_Filtro.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartSensoriamento)).BeginInit();
            this.tabUltrassom.SuspendLayout();
            this.pnlUltrassom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picRobo)).BeginInit();
            this.tabOrientacao.SuspendLayout();
            this.tabSonar.SuspendLayout();
            this.tabControl3.SuspendLayout();
            this.tabSonarRGB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSonarRadar)).BeginInit();
            this.tabSonarCalor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMapaCalor)).BeginInit();
            this.tabSonarDeteccoes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridObstaculos)).BeginInit();
            this.tabSegmentacao.SuspendLayout();
            this.tabCPU.SuspendLayout();
            this.gpbCpu_Analise.SuspendLayout();
            this.gpbCpu_Filtro.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartCpu)).BeginInit();
            this.tabCameras.SuspendLayout();
            this.gpbCameras_Analise.SuspendLayout();
            this.gpbCameras_Filtro.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartCameras)).BeginInit();
            this.tabComandos.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtComandosAtu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtComandosDir)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtComandosMov)).BeginInit();
            this.tabMPC.SuspendLayout();
            this.panel6.SuspendLayout();
            this.pnlInformacoesOperacao.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCameraCaminho)).BeginInit();
            this.tabTridimensional.SuspendLayout();
            this.SuspendLayout();
            // 
            // trbMomento
            // 
            this.trbMomento.Location = new System.Drawing.Point(9, 569);
            this.trbMomento.Margin = new System.Windows.Forms.Padding(2);
            this.trbMomento.Name = "trbMomento";
            this.trbMomento.Size = new System.Drawing.Size(929, 45);
            this.trbMomento.TabIndex = 0;
            this.trbMomento.ValueChanged += new System.EventHandler(this.trbMomento_ValueChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.tabControl4);
            this.panel1.Controls.Add(this.pnlOrientacaoDif);
            this.panel1.Controls.Add(this.label83);
            this.panel1.Controls.Add(this.label82);
            this.panel1.Controls.Add(this.pnlOrientacaoDirecional);
            this.panel1.Controls.Add(this.pnlOrientacaoCaminho);
            this.panel1.Controls.Add(this.txtGPS_Data);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.txtGPS_Correcao);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.txtGPS_Precisao);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.txtGPS_Satelites);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.txtGPS_DistanciaBase);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.txtGPS_Altitude);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.txtGPS_Longitude);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.txtGPS_Latitude);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblMagnetometro);
            this.panel1.Controls.Add(this.lblGPS);
            this.panel1.Controls.Add(this.pnlOrientacaoMagnetometro);
            this.panel1.Controls.Add(this.pnlOrientacaoGPS);
            this.panel1.Location = new System.Drawing.Point(522, 10);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(416, 554);
            this.panel1.TabIndex = 1;
            // 
            // tabControl4
            // 
            this.tabControl4.Controls.Add(this.tabMapaGPS);
            this.tabControl4.Controls.Add(this.tabMapaDinamico);
            this.tabControl4.Location = new System.Drawing.Point(5, 104);
            this.tabControl4.Name = "tabControl4";
            this.tabControl4.SelectedIndex = 0;
            this.tabControl4.Size = new System.Drawing.Size(408, 366);
            this.tabControl4.TabIndex = 0;
            // 
            // tabMapaGPS
            // 
            this.tabMapaGPS.Controls.Add(this.pnlMapa);
            this.tabMapaGPS.Location = new System.Drawing.Point(4, 22);
            this.tabMapaGPS.Name = "tabMapaGPS";
            this.tabMapaGPS.Padding = new System.Windows.Forms.Padding(3);
            this.tabMapaGPS.Size = new System.Drawing.Size(400, 340);
            this.tabMapaGPS.TabIndex = 0;
            this.tabMapaGPS.Text = "Mapa GPS";
            this.tabMapaGPS.UseVisualStyleBackColor = true;
            // 
            // pnlMapa
            // 
            this.pnlMapa.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMapa.Location = new System.Drawing.Point(3, 3);
            this.pnlMapa.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMapa.Name = "pnlMapa";
            this.pnlMapa.Size = new System.Drawing.Size(394, 334);
            this.pnlMapa.TabIndex = 0;
            // 
            // tabMapaDinamico
            // 
            this.tabMapaDinamico.Controls.Add(this.pnlZoomMapa);
            this.tabMapaDinamico.Location = new System.Drawing.Point(4, 22);
            this.tabMapaDinamico.Name = "tabMapaDinamico";
            this.tabMapaDinamico.Padding = new System.Windows.Forms.Padding(3);
            this.tabMapaDinamico.Size = new System.Drawing.Size(400, 340);
            this.tabMapaDinamico.TabIndex = 1;
            this.tabMapaDinamico.Text = "Mapa Dinâmico";
            this.tabMapaDinamico.UseVisualStyleBackColor = true;
            // 
            // pnlZoomMapa
            // 
            this.pnlZoomMapa.BackColor = System.Drawing.Color.White;
            this.pnlZoomMapa.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlZoomMapa.Location = new System.Drawing.Point(3, 3);
            this.pnlZoomMapa.Name = "pnlZoomMapa";
            this.pnlZoomMapa.Size = new System.Drawing.Size(394, 334);
            this.pnlZoomMapa.TabIndex = 16;
            // 
            // pnlOrientacaoDif
            // 
            this.pnlOrientacaoDif.BackColor = System.Drawing.Color.White;
            this.pnlOrientacaoDif.BackgroundImage = global::LanveVio.Properties.Resources.transferidor;
            this.pnlOrientacaoDif.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlOrientacaoDif.Location = new System.Drawing.Point(251, 2);
            this.pnlOrientacaoDif.Margin = new System.Windows.Forms.Padding(2);
            this.pnlOrientacaoDif.Name = "pnlOrientacaoDif";
            this.pnlOrientacaoDif.Size = new System.Drawing.Size(78, 84);
            this.pnlOrientacaoDif.TabIndex = 43;
            this.pnlOrientacaoDif.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlOrientacaoDif_Paint);
            // 
            // label83
            // 
            this.label83.AutoSize = true;
            this.label83.Location = new System.Drawing.Point(266, 88);
            this.label83.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label83.Name = "label83";
            this.label83.Size = new System.Drawing.Size(53, 13);
            this.label83.TabIndex = 42;
            this.label83.Text = "Diferença";
            // 
            // label82
            // 
            this.label82.AutoSize = true;
            this.label82.Location = new System.Drawing.Point(186, 88);
            this.label82.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label82.Name = "label82";
            this.label82.Size = new System.Drawing.Size(48, 13);
            this.label82.TabIndex = 25;
            this.label82.Text = "Caminho";
            // 
            // pnlOrientacaoDirecional
            // 
            this.pnlOrientacaoDirecional.BackColor = System.Drawing.Color.White;
            this.pnlOrientacaoDirecional.BackgroundImage = global::LanveVio.Properties.Resources.transferidor;
            this.pnlOrientacaoDirecional.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlOrientacaoDirecional.Location = new System.Drawing.Point(334, 2);
            this.pnlOrientacaoDirecional.Margin = new System.Windows.Forms.Padding(2);
            this.pnlOrientacaoDirecional.Name = "pnlOrientacaoDirecional";
            this.pnlOrientacaoDirecional.Size = new System.Drawing.Size(78, 84);
            this.pnlOrientacaoDirecional.TabIndex = 41;
            this.pnlOrientacaoDirecional.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlOrientacaoDirecional_Paint);
            // 
            // pnlOrientacaoCaminho
            // 
            this.pnlOrientacaoCaminho.BackColor = System.Drawing.Color.White;
            this.pnlOrientacaoCaminho.BackgroundImage = global::LanveVio.Properties.Resources.rosa_dos_ventos;
            this.pnlOrientacaoCaminho.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlOrientacaoCaminho.Location = new System.Drawing.Point(169, 2);
            this.pnlOrientacaoCaminho.Margin = new System.Windows.Forms.Padding(2);
            this.pnlOrientacaoCaminho.Name = "pnlOrientacaoCaminho";
            this.pnlOrientacaoCaminho.Size = new System.Drawing.Size(78, 84);
            this.pnlOrientacaoCaminho.TabIndex = 24;
            this.pnlOrientacaoCaminho.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlOrientacaoCaminho_Paint);
            // 
            // txtGPS_Data
            // 
            this.txtGPS_Data.Location = new System.Drawing.Point(312, 524);
            this.txtGPS_Data.Margin = new System.Windows.Forms.Padding(2);
            this.txtGPS_Data.Name = "txtGPS_Data";
            this.txtGPS_Data.ReadOnly = true;
            this.txtGPS_Data.Size = new System.Drawing.Size(99, 20);
            this.txtGPS_Data.TabIndex = 40;
            this.txtGPS_Data.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(310, 509);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 13);
            this.label10.TabIndex = 39;
            this.label10.Text = "Data Leitura";
            // 
            // txtGPS_Correcao
            // 
            this.txtGPS_Correcao.Location = new System.Drawing.Point(312, 488);
            this.txtGPS_Correcao.Margin = new System.Windows.Forms.Padding(2);
            this.txtGPS_Correcao.Name = "txtGPS_Correcao";
            this.txtGPS_Correcao.ReadOnly = true;
            this.txtGPS_Correcao.Size = new System.Drawing.Size(99, 20);
            this.txtGPS_Correcao.TabIndex = 38;
            this.txtGPS_Correcao.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(310, 473);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(50, 13);
            this.label11.TabIndex = 37;
            this.label11.Text = "Correção";
            // 
            // txtGPS_Precisao
            // 
            this.txtGPS_Precisao.Location = new System.Drawing.Point(209, 524);
            this.txtGPS_Precisao.Margin = new System.Windows.Forms.Padding(2);
            this.txtGPS_Precisao.Name = "txtGPS_Precisao";
            this.txtGPS_Precisao.ReadOnly = true;
            this.txtGPS_Precisao.Size = new System.Drawing.Size(99, 20);
            this.txtGPS_Precisao.TabIndex = 36;
            this.txtGPS_Precisao.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(207, 509);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(48, 13);
            this.label8.TabIndex = 35;
            this.label8.Text = "Precisão";
            // 
            // txtGPS_Satelites
            // 
            this.txtGPS_Satelites.Location = new System.Drawing.Point(209, 488);
            this.txtGPS_Satelites.Margin = new System.Windows.Forms.Padding(2);
            this.txtGPS_Satelites.Name = "txtGPS_Satelites";
            this.txtGPS_Satelites.ReadOnly = true;
            this.txtGPS_Satelites.Size = new System.Drawing.Size(99, 20);
            this.txtGPS_Satelites.TabIndex = 34;
            this.txtGPS_Satelites.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(207, 473);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(47, 13);
            this.label9.TabIndex = 33;
            this.label9.Text = "Satélites";
            // 
            // txtGPS_DistanciaBase
            // 
            this.txtGPS_DistanciaBase.Location = new System.Drawing.Point(106, 524);
            this.txtGPS_DistanciaBase.Margin = new System.Windows.Forms.Padding(2);
            this.txtGPS_DistanciaBase.Name = "txtGPS_DistanciaBase";
            this.txtGPS_DistanciaBase.ReadOnly = true;
            this.txtGPS_DistanciaBase.Size = new System.Drawing.Size(99, 20);
            this.txtGPS_DistanciaBase.TabIndex = 32;
            this.txtGPS_DistanciaBase.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(104, 509);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(92, 13);
            this.label6.TabIndex = 31;
            this.label6.Text = "Distancia da base";
            // 
            // txtGPS_Altitude
            // 
            this.txtGPS_Altitude.Location = new System.Drawing.Point(106, 488);
            this.txtGPS_Altitude.Margin = new System.Windows.Forms.Padding(2);
            this.txtGPS_Altitude.Name = "txtGPS_Altitude";
            this.txtGPS_Altitude.ReadOnly = true;
            this.txtGPS_Altitude.Size = new System.Drawing.Size(99, 20);
            this.txtGPS_Altitude.TabIndex = 30;
            this.txtGPS_Altitude.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(104, 473);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(42, 13);
            this.label7.TabIndex = 29;
            this.label7.Text = "Altitude";
            // 
            // txtGPS_Longitude
            // 
            this.txtGPS_Longitude.Location = new System.Drawing.Point(4, 524);
            this.txtGPS_Longitude.Margin = new System.Windows.Forms.Padding(2);
            this.txtGPS_Longitude.Name = "txtGPS_Longitude";
            this.txtGPS_Longitude.ReadOnly = true;
            this.txtGPS_Longitude.Size = new System.Drawing.Size(99, 20);
            this.txtGPS_Longitude.TabIndex = 28;
            this.txtGPS_Longitude.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(2, 509);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(54, 13);
            this.label5.TabIndex = 27;
            this.label5.Text = "Longitude";
            // 
            // txtGPS_Latitude
            // 
            this.txtGPS_Latitude.Location = new System.Drawing.Point(4, 488);
            this.txtGPS_Latitude.Margin = new System.Windows.Forms.Padding(2);
            this.txtGPS_Latitude.Name = "txtGPS_Latitude";
            this.txtGPS_Latitude.ReadOnly = true;
            this.txtGPS_Latitude.Size = new System.Drawing.Size(99, 20);
            this.txtGPS_Latitude.TabIndex = 26;
            this.txtGPS_Latitude.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(2, 473);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(45, 13);
            this.label4.TabIndex = 25;
            this.label4.Text = "Latitude";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(345, 88);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(54, 13);
            this.label3.TabIndex = 24;
            this.label3.Text = "Direcional";
            // 
            // lblMagnetometro
            // 
            this.lblMagnetometro.AutoSize = true;
            this.lblMagnetometro.Location = new System.Drawing.Point(90, 88);
            this.lblMagnetometro.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMagnetometro.Name = "lblMagnetometro";
            this.lblMagnetometro.Size = new System.Drawing.Size(75, 13);
            this.lblMagnetometro.TabIndex = 23;
            this.lblMagnetometro.Text = "Magnetômetro";
            // 
            // lblGPS
            // 
            this.lblGPS.AutoSize = true;
            this.lblGPS.Location = new System.Drawing.Point(31, 88);
            this.lblGPS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblGPS.Name = "lblGPS";
            this.lblGPS.Size = new System.Drawing.Size(29, 13);
            this.lblGPS.TabIndex = 22;
            this.lblGPS.Text = "GPS";
            // 
            // pnlOrientacaoMagnetometro
            // 
            this.pnlOrientacaoMagnetometro.BackColor = System.Drawing.Color.White;
            this.pnlOrientacaoMagnetometro.BackgroundImage = global::LanveVio.Properties.Resources.rosa_dos_ventos;
            this.pnlOrientacaoMagnetometro.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlOrientacaoMagnetometro.Location = new System.Drawing.Point(86, 2);
            this.pnlOrientacaoMagnetometro.Margin = new System.Windows.Forms.Padding(2);
            this.pnlOrientacaoMagnetometro.Name = "pnlOrientacaoMagnetometro";
            this.pnlOrientacaoMagnetometro.Size = new System.Drawing.Size(78, 84);
            this.pnlOrientacaoMagnetometro.TabIndex = 21;
            this.pnlOrientacaoMagnetometro.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlOrientacaoMagnetometro_Paint);
            // 
            // pnlOrientacaoGPS
            // 
            this.pnlOrientacaoGPS.BackColor = System.Drawing.Color.White;
            this.pnlOrientacaoGPS.BackgroundImage = global::LanveVio.Properties.Resources.rosa_dos_ventos;
            this.pnlOrientacaoGPS.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlOrientacaoGPS.Location = new System.Drawing.Point(4, 2);
            this.pnlOrientacaoGPS.Margin = new System.Windows.Forms.Padding(2);
            this.pnlOrientacaoGPS.Name = "pnlOrientacaoGPS";
            this.pnlOrientacaoGPS.Size = new System.Drawing.Size(78, 84);
            this.pnlOrientacaoGPS.TabIndex = 20;
            this.pnlOrientacaoGPS.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlOrientacaoGPS_Paint);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tabControl1);
            this.panel2.Location = new System.Drawing.Point(9, 10);
            this.panel2.Margin = new System.Windows.Forms.Padding(2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(508, 554);
            this.panel2.TabIndex = 2;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabSituacao);
            this.tabControl1.Controls.Add(this.tabDirecional);
            this.tabControl1.Controls.Add(this.tabMovimentacao);
            this.tabControl1.Controls.Add(this.tabAtuador);
            this.tabControl1.Controls.Add(this.tabErvas);
            this.tabControl1.Controls.Add(this.tabSensoriamento);
            this.tabControl1.Controls.Add(this.tabUltrassom);
            this.tabControl1.Controls.Add(this.tabOrientacao);
            this.tabControl1.Controls.Add(this.tabSonar);
            this.tabControl1.Controls.Add(this.tabSegmentacao);
            this.tabControl1.Controls.Add(this.tabCPU);
            this.tabControl1.Controls.Add(this.tabCameras);
            this.tabControl1.Controls.Add(this.tabComandos);
            this.tabControl1.Controls.Add(this.tabMPC);
            this.tabControl1.Location = new System.Drawing.Point(2, 2);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(504, 548);
            this.tabControl1.TabIndex = 0;
            // 
            // tabSituacao
            // 
            this.tabSituacao.Controls.Add(this.label117);
            this.tabSituacao.Controls.Add(this.tvwFalhas);
            this.tabSituacao.Controls.Add(this.lblManual);
            this.tabSituacao.Controls.Add(this.lblOperacao);
            this.tabSituacao.Controls.Add(this.pnlManual);
            this.tabSituacao.Controls.Add(this.pnlOperacao);
            this.tabSituacao.Controls.Add(this.lblAutomatico);
            this.tabSituacao.Controls.Add(this.pnlAutomatico);
            this.tabSituacao.Location = new System.Drawing.Point(4, 22);
            this.tabSituacao.Name = "tabSituacao";
            this.tabSituacao.Padding = new System.Windows.Forms.Padding(3);
            this.tabSituacao.Size = new System.Drawing.Size(496, 522);
            this.tabSituacao.TabIndex = 9;
            this.tabSituacao.Text = "Situação";
            this.tabSituacao.UseVisualStyleBackColor = true;
            // 
            // label117
            // 
            this.label117.AutoSize = true;
            this.label117.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label117.Location = new System.Drawing.Point(6, 141);
            this.label117.Name = "label117";
            this.label117.Size = new System.Drawing.Size(118, 17);
            this.label117.TabIndex = 19;
            this.label117.Text = "Código de Falhas";
            // 
            // tvwFalhas
            // 
            this.tvwFalhas.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvwFalhas.Location = new System.Drawing.Point(6, 161);
            this.tvwFalhas.Name = "tvwFalhas";
            this.tvwFalhas.Size = new System.Drawing.Size(484, 355);
            this.tvwFalhas.TabIndex = 18;
            // 
            // lblManual
            // 
            this.lblManual.AutoSize = true;
            this.lblManual.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.lblManual.Location = new System.Drawing.Point(393, 6);
            this.lblManual.Name = "lblManual";
            this.lblManual.Size = new System.Drawing.Size(65, 17);
            this.lblManual.TabIndex = 16;
            this.lblManual.Text = "MANUAL";
            // 
            // lblOperacao
            // 
            this.lblOperacao.AutoSize = true;
            this.lblOperacao.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.lblOperacao.Location = new System.Drawing.Point(212, 6);
            this.lblOperacao.Name = "lblOperacao";
            this.lblOperacao.Size = new System.Drawing.Size(85, 17);
            this.lblOperacao.TabIndex = 17;
            this.lblOperacao.Text = "OPERAÇÃO";
            // 
            // pnlManual
            // 
            this.pnlManual.Location = new System.Drawing.Point(375, 26);
            this.pnlManual.Name = "pnlManual";
            this.pnlManual.Size = new System.Drawing.Size(100, 100);
            this.pnlManual.TabIndex = 14;
            // 
            // pnlOperacao
            // 
            this.pnlOperacao.Location = new System.Drawing.Point(204, 26);
            this.pnlOperacao.Name = "pnlOperacao";
            this.pnlOperacao.Size = new System.Drawing.Size(100, 100);
            this.pnlOperacao.TabIndex = 15;
            // 
            // lblAutomatico
            // 
            this.lblAutomatico.AutoSize = true;
            this.lblAutomatico.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.lblAutomatico.Location = new System.Drawing.Point(18, 6);
            this.lblAutomatico.Name = "lblAutomatico";
            this.lblAutomatico.Size = new System.Drawing.Size(99, 17);
            this.lblAutomatico.TabIndex = 13;
            this.lblAutomatico.Text = "AUTOMÁTICO";
            // 
            // pnlAutomatico
            // 
            this.pnlAutomatico.Location = new System.Drawing.Point(18, 26);
            this.pnlAutomatico.Name = "pnlAutomatico";
            this.pnlAutomatico.Size = new System.Drawing.Size(100, 100);
            this.pnlAutomatico.TabIndex = 12;
            // 
            // tabDirecional
            // 
            this.tabDirecional.Controls.Add(this.txtDIR_Status_DT);
            this.tabDirecional.Controls.Add(this.label126);
            this.tabDirecional.Controls.Add(this.txtDIR_Folga_DT);
            this.tabDirecional.Controls.Add(this.lblDIR_Folga_DT);
            this.tabDirecional.Controls.Add(this.txtDIR_Status_ET);
            this.tabDirecional.Controls.Add(this.label124);
            this.tabDirecional.Controls.Add(this.txtDIR_Folga_ET);
            this.tabDirecional.Controls.Add(this.lblDIR_Folga_ET);
            this.tabDirecional.Controls.Add(this.txtDIR_Status_DF);
            this.tabDirecional.Controls.Add(this.label122);
            this.tabDirecional.Controls.Add(this.txtDIR_Folga_DF);
            this.tabDirecional.Controls.Add(this.lblDIR_Folga_DF);
            this.tabDirecional.Controls.Add(this.txtDIR_Status_EF);
            this.tabDirecional.Controls.Add(this.label78);
            this.tabDirecional.Controls.Add(this.txtDIR_Folga_EF);
            this.tabDirecional.Controls.Add(this.lblDIR_Folga_EF);
            this.tabDirecional.Controls.Add(this.txtDIR_Controlar_ET);
            this.tabDirecional.Controls.Add(this.label39);
            this.tabDirecional.Controls.Add(this.txtDIR_Velocidade_ET);
            this.tabDirecional.Controls.Add(this.label40);
            this.tabDirecional.Controls.Add(this.txtDIR_Sentido_ET);
            this.tabDirecional.Controls.Add(this.label41);
            this.tabDirecional.Controls.Add(this.txtDIR_Angulo_ET);
            this.tabDirecional.Controls.Add(this.label42);
            this.tabDirecional.Controls.Add(this.txtDIR_SentidoSP_ET);
            this.tabDirecional.Controls.Add(this.label43);
            this.tabDirecional.Controls.Add(this.txtDIR_AnguloSP_ET);
            this.tabDirecional.Controls.Add(this.label44);
            this.tabDirecional.Controls.Add(this.txtDIR_Controlar_DT);
            this.tabDirecional.Controls.Add(this.label23);
            this.tabDirecional.Controls.Add(this.txtDIR_Velocidade_DT);
            this.tabDirecional.Controls.Add(this.label24);
            this.tabDirecional.Controls.Add(this.txtDIR_Sentido_DT);
            this.tabDirecional.Controls.Add(this.label25);
            this.tabDirecional.Controls.Add(this.txtDIR_Angulo_DT);
            this.tabDirecional.Controls.Add(this.label27);
            this.tabDirecional.Controls.Add(this.txtDIR_SentidoSP_DT);
            this.tabDirecional.Controls.Add(this.label32);
            this.tabDirecional.Controls.Add(this.txtDIR_AnguloSP_DT);
            this.tabDirecional.Controls.Add(this.label33);
            this.tabDirecional.Controls.Add(this.txtDIR_Controlar_DF);
            this.tabDirecional.Controls.Add(this.label16);
            this.tabDirecional.Controls.Add(this.txtDIR_Velocidade_DF);
            this.tabDirecional.Controls.Add(this.label17);
            this.tabDirecional.Controls.Add(this.txtDIR_Sentido_DF);
            this.tabDirecional.Controls.Add(this.label18);
            this.tabDirecional.Controls.Add(this.txtDIR_Angulo_DF);
            this.tabDirecional.Controls.Add(this.label20);
            this.tabDirecional.Controls.Add(this.txtDIR_SentidoSP_DF);
            this.tabDirecional.Controls.Add(this.label21);
            this.tabDirecional.Controls.Add(this.txtDIR_AnguloSP_DF);
            this.tabDirecional.Controls.Add(this.label22);
            this.tabDirecional.Controls.Add(this.txtDIR_Controlar_EF);
            this.tabDirecional.Controls.Add(this.label37);
            this.tabDirecional.Controls.Add(this.txtDIR_Velocidade_EF);
            this.tabDirecional.Controls.Add(this.label38);
            this.tabDirecional.Controls.Add(this.lblDIR_DT);
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
            this.InitializeComponentPart5();
        }
    }
}
