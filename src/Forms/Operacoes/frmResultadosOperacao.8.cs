namespace LanveVio.Forms.Operacoes
{
    using LanveVio.Core.Controller;
    using LanveVio.Services;
    using LanveVio.Models;
    using System.Text.Json;
    using LanveVio.Models.Operadores;
    using LanveVio.Core.Services.Calculator;
    using System.Drawing.Drawing2D;
    using LanveVio.Core.Services;
    using LanveVio.Core.Services.Render;
    using LanveVio.Core.Services.Libraries;
    using LanveVio.Models.Modules;
    using LanveVio.Core.Controllers;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;

    public partial class frmResultadosOperacao : Form
    {
        private AsyncTaskTimerModel tmrPlay;
        private Visualizador3DService visualizador3D;
        private MapaDinamicoModel MapaDinamico;
        private GraficoInterativoModel graficoMovGeral;
        private GraficoInterativoModel graficoMovTemperatura;
        private GraficoInterativoModel graficoMovAlimentacao;
        private GraficoInterativoModel graficoAtu;
        private GraficoInterativoModel graficoSen;
        private GraficoInterativoModel graficoCpu;
        private GraficoInterativoModel graficoCameras;
        private GraficoInterativoModel graficoErvas;
        private TrackBar trbMomento;
        private Panel panel1;
        private Panel panel2;
        private Panel pnlMapa;
        private TabControl tabControl1;
        private TabPage tabDirecional;
        private TabPage tabMovimentacao;
        private TabPage tabAtuador;
        private TabPage tabSensoriamento;
        private Label label3;
        private Label lblMagnetometro;
        private Label lblGPS;
        private Panel pnlOrientacaoMagnetometro;
        private Panel pnlOrientacaoGPS;
        private TextBox txtGPS_Velocidade;
        private Label label6;
        private TextBox txtGPS_Altitude;
        private Label label7;
        private TextBox txtGPS_Longitude;
        private Label label5;
        private TextBox txtGPS_Latitude;
        private Label label4;
        private TextBox txtGPS_Precisao;
        private Label label8;
        private TextBox txtGPS_Satelites;
        private Label label9;
        private TextBox txtGPS_Data;
        private Label label10;
        private TextBox txtGPS_Orientacao;
        private Label label11;
        private Label lblDIR_EF;
        private PictureBox picDIR_EF;
        private TextBox txtDIR_AnguloSP_EF;
        private Label label13;
        private TextBox txtDIR_Angulo_EF;
        private Label label14;
        private Label lblDIR_ET;
        private PictureBox picDIR_ET;
        private TabControl tabControl2;
        private TabPage tabMovTemperatura;
        private TabPage tabMovGreal;
        public Chart chartMovGeral;
        private TextBox txtMOV_SentidoSP_EF;
        private Label lblDIR_DT;
        private PictureBox picDIR_DT;
        private Label lblDIR_DF;
        private PictureBox picDIR_DF;
        private TextBox txtDIR_Sentido_EF;
        private Label label15;
        private TextBox txtDIR_SentidoSP_EF;
        private Label label31;
        private TextBox txtMOV_Sentido_EF;
        private Panel panel6;
        private PictureBox picCameraCaminho;
        private Panel pnlAtuadores;
        private Label label35;
        private Label label30;
        public Chart chartSensoriamento;
        private Button btnCarregarOperacao;
        private Label label36;
        private TextBox txtMomento;
        private Button btnPlay;
        private TextBox txtDIR_Controlar_ET;
        private Label label39;
        private TextBox txtDIR_Velocidade_ET;
        private Label label40;
        private TextBox txtDIR_Sentido_ET;
        private Label label41;
        private TextBox txtDIR_Angulo_ET;
        private Label label42;
        private TextBox txtDIR_SentidoSP_ET;
        private Label label43;
        private TextBox txtDIR_AnguloSP_ET;
        private Label label44;
        private TextBox txtDIR_Controlar_DT;
        private Label label23;
        private TextBox txtDIR_Velocidade_DT;
        private Label label24;
        private TextBox txtDIR_Sentido_DT;
        private Label label25;
        private TextBox txtDIR_Angulo_DT;
        private Label label27;
        private TextBox txtDIR_SentidoSP_DT;
        private Label label32;
        private TextBox txtDIR_AnguloSP_DT;
        private Label label33;
        private TextBox txtDIR_Controlar_DF;
        private Label label16;
        private TextBox txtDIR_Velocidade_DF;
        private Label label17;
        private TextBox txtDIR_Sentido_DF;
        private Label label18;
        private TextBox txtDIR_Angulo_DF;
        private Label label20;
        private TextBox txtDIR_SentidoSP_DF;
        private Label label21;
        private TextBox txtDIR_AnguloSP_DF;
        private Label label22;
        private TextBox txtDIR_Controlar_EF;
        private Label label37;
        private TextBox txtDIR_Velocidade_EF;
        private Label label38;
        private Panel pnlOrientacaoDirecional;
        public Chart chartAtuador;
        private CheckBox chbMOV_Alm_EF;
        private GroupBox gpbMOV_Geral_EF;
        private GroupBox gpbMOV_Geral_DF;
        private CheckBox chbMOV_Alm_DF;
        private TextBox txtMOV_SentidoSP_DF;
        private TextBox txtMOV_Sentido_DF;
        private Label label29;
        private Label label34;
        private GroupBox gpbMOV_Geral_DT;
        private CheckBox chbMOV_Alm_DT;
        private TextBox txtMOV_SentidoSP_DT;
        private TextBox txtMOV_Sentido_DT;
        private Label label26;
        private Label label28;
        private GroupBox gpbMOV_Geral_ET;
        private CheckBox chbMOV_Alm_ET;
        private TextBox txtMOV_SentidoSP_ET;
        private TextBox txtMOV_Sentido_ET;
        private Label label12;
        private Label label19;
        private GroupBox gpbMOV_Temperatura_EF;
        private TextBox txtMOV_TemperaturaAt_EF;
        private TextBox txtMOV_TemperaturaMn_EF;
        private Label label45;
        private Label label46;
        public Chart chartMovTemperatura;
        private TextBox txtMOV_TemperaturaMx_EF;
        private Label label47;
        private GroupBox gpbMOV_Temperatura_DF;
        private TextBox txtMOV_TemperaturaMx_DF;
        private Label label54;
        private TextBox txtMOV_TemperaturaAt_DF;
        private TextBox txtMOV_TemperaturaMn_DF;
        private Label label55;
        private Label label56;
        private GroupBox gpbMOV_Temperatura_DT;
        private TextBox txtMOV_TemperaturaMx_DT;
        private Label label51;
        private TextBox txtMOV_TemperaturaAt_DT;
        private TextBox txtMOV_TemperaturaMn_DT;
        private Label label52;
        private Label label53;
        private GroupBox gpbMOV_Temperatura_ET;
        private TextBox txtMOV_TemperaturaMx_ET;
        private Label label48;
        private TextBox txtMOV_TemperaturaAt_ET;
        private TextBox txtMOV_TemperaturaMn_ET;
        private Label label49;
        private Label label50;
        private GroupBox gpbMOV_Temperatura_Analise;
        private TextBox txtMOV_Temperatura_Mediana;
        private Label label57;
        private TextBox txtMOV_Temperatura_Media;
        private TextBox txtMOV_Temperatura_Moda;
        private Label label58;
        private Label label59;
        private GroupBox gpbMOV_Geral_Filtro;
        private ComboBox cmbMOV_Geral_Componente;
        private Label label60;
        private ComboBox cmbMOV_Geral_Filtro;
        private Label label61;
        private Button btnMOV_Geral_Buscar;
        private Button btnMOV_Geral_Redefinir;
        private GroupBox gpbSEN_Filtro;
        private Button btnSen_Redefinir;
        private Button btnSen_Buscar;
        private ComboBox cmbSen_Componente;
        private Label label62;
        private ComboBox cmbSen_Filtro;
        private Label label63;
        private TextBox txtSen_Mediana;
        private Label label64;
        private TextBox txtSen_Atual;
        private TextBox txtSen_Moda;
        private Label label65;
        private Label label66;
        private GroupBox groupBox1;
        private TextBox txtSen_Maximo;
        private Label label68;
        private TextBox txtSen_Minimo;
        private Label label69;
        private TextBox txtSen_Media;
        private Label label67;
        private Button btnMOV_Geral_Proximo;
        private Button btnMOV_Geral_Anterior;
        private Button btnSen_Proximo;
        private Button btnSen_Anterior;
        private Label lblPercentualBateria;
        private ProgressBar pgbPercentualBateria;
        private ProgressBar pgbBateriaConsumida;
        private Label lblBateriaConsumida;
        private ProgressBar pgbPercentualReservatorio;
        private Label lblPercentualReservatorio;
        private TextBox txtTempoMovimento;
        private Label label73;
        private TextBox txtDistanciaPercorrida;
        private Label label74;
        private TextBox txtStatusCarro;
        private Label label75;
        private TextBox txtStatusOperacao;
        private Label label76;
        private TextBox txtHerbicidaPorErva;
        private Label label77;
        private TextBox txtErvasNoRadar;
        private Label label79;
        private TextBox txtDirecaoCarro;
        private Label label80;
        private TextBox txtDentroRua;
        private Label label81;
        private Label label82;
        private Panel pnlOrientacaoCaminho;
        private Panel pnlOrientacaoDif;
        private Label label83;
        private TabPage tabMovAlimentacao;
        private GroupBox gpbMOV_Alimentacao_Analise;
        private TextBox txtMOV_Alimentacao_Mediana;
        private Label label1;
        private TextBox txtMOV_Alimentacao_Media;
        private TextBox txtMOV_Alimentacao_Moda;
        private Label label2;
        private Label label84;
        private GroupBox gpbMOV_Alimentacao_DF;
        private TextBox txtMOV_AlimentacaoMx_DF;
        private Label label85;
        private TextBox txtMOV_AlimentacaoAt_DF;
        private TextBox txtMOV_AlimentacaoMn_DF;
        private Label label86;
        private Label label87;
        private GroupBox gpbMOV_Alimentacao_DT;
        private TextBox txtMOV_AlimentacaoMx_DT;
        private Label label88;
        private TextBox txtMOV_AlimentacaoAt_DT;
        private TextBox txtMOV_AlimentacaoMn_DT;
        private Label label89;
        private Label label90;
        private GroupBox gpbMOV_Alimentacao_ET;
        private TextBox txtMOV_AlimentacaoMx_ET;
        private Label label91;
        private TextBox txtMOV_AlimentacaoAt_ET;
        private TextBox txtMOV_AlimentacaoMn_ET;
        private Label label92;
        private Label label93;
        private GroupBox gpbMOV_Alimentacao_EF;
        private TextBox txtMOV_AlimentacaoMx_EF;
        private Label label94;
        private TextBox txtMOV_AlimentacaoAt_EF;
        private TextBox txtMOV_AlimentacaoMn_EF;
        private Label label95;
        private Label label96;
        public Chart chartMovTensao;
        private TabPage tabUltrassom;
        private TabPage tabOrientacao;
        private Panel pnl3D;
        private Panel pnlInclinacao;
        private CheckBox chbMOV_Brk_DT;
        private CheckBox chbMOV_En_DT;
        private CheckBox chbMOV_Brk_ET;
        private CheckBox chbMOV_En_ET;
        private CheckBox chbMOV_Brk_EF;
        private CheckBox chbMOV_En_EF;
        private CheckBox chbMOV_Brk_DF;
        private CheckBox chbMOV_En_DF;
        private TextBox txtTipoMovimento;
        private Label lblTipoMovimento;
        private TabPage tabSonar;
        private PictureBox picMapaCalor;
        private TextBox txtEspacoLivreDireita;
        private Label label98;
        private TextBox txtEspacoLivreEsquerda;
        private Label label97;
        private DataGridView gridObstaculos;
        private TextBox txtDirecaoDesvio;
        private Label label100;
        private TextBox txtDesvioNecessario;
        private Label label99;
        private CheckBox chbGrade;
        private TabControl tabControl3;
        private TabPage tabSonarRGB;
        private TabPage tabSonarCalor;
        private PictureBox picSonarRadar;
        private TabPage tabSegmentacao;
        private Panel pnlCaminho;
        private TextBox txtCamCaminhoAngulo;
        private Label label101;
        private CheckBox chbDesenharExtremos;
        private CheckBox chbDesenharContornos;
        private TextBox txtCamCaminhoDireita;
        private Label label103;
        private TextBox txtCamCaminhoEsquerda;
        private Label label102;
        private TabControl tabControl4;
        private TabPage tabMapaGPS;
        private TabPage tabMapaDinamico;
        private Panel pnlZoomMapa;
        private TextBox txtPressao;
        private Label label106;
        private TextBox txtAltitude;
        private Label label105;
        private TextBox txtTemperatura;
        private Label label104;
        private TabPage tabCPU;
        private GroupBox gpbCpu_Analise;
        private TextBox txtCpu_Maximo;
        private Label label107;
        private TextBox txtCpu_Minimo;
        private Label label108;
        private TextBox txtCpu_Media;
        private Label label109;
        private TextBox txtCpu_Mediana;
        private Label label110;
        private TextBox txtCpu_Atual;
        private TextBox txtCpu_Moda;
        private Label label111;
        private Label label112;
        private GroupBox gpbCpu_Filtro;
        private Button btnCpu_Proximo;
        private Button btnCpu_Anterior;
        private Button btnCpu_Redefinir;
        private Button btnCpu_Buscar;
        private ComboBox cmbCpu_Componente;
        private Label label113;
        private ComboBox cmbCpu_Filtro;
        private Label label114;
        public Chart chartCpu;
        private TextBox txtDuracaoOperacao;
        private Label label115;
        private TabPage tabSituacao;
        private CheckBox chbDesenharErvas;
        private TabPage tabErvas;
        private Chart chartErvas;
        private TextBox txtErvasTerreno;
        private Label label116;
        private TreeView tvwFalhas;
        private Label lblManual;
        private Label lblOperacao;
        private Panel pnlManual;
        private Panel pnlOperacao;
        private Label lblAutomatico;
        private Panel pnlAutomatico;
        private Label label117;
        private Panel pnlUltrassom;
        private Panel pnlP_10;
        private Panel pnlP_11;
        private Panel pnlP_7;
        private Panel pnlP_12;
        private Panel pnlP_8;
        private Panel pnlP_9;
        private Panel pnlP_6;
        private Panel pnlP_3;
        private Panel pnlP_5;
        private Panel pnlP_2;
        private Panel pnlP_4;
        private Panel pnlP_1;
        private PictureBox picRobo;
        private Label lblATU_LatenciaLoop;
        private Label lblATU_QualidadeWifi;
        private Label lblSEN_LatenciaLoop;
        private Label lblSEN_QualidadeWifi;
        private TextBox txtVelocidade;
        private Label label118;
        private TextBox txtDirecaoControle;
        private Label label119;
        private TextBox txtVelocidadeControle;
        private Label label120;
        private Panel pnlInformacoesOperacao;
        private Label lblHerbicidaConsumido;
        private ProgressBar pgbHerbicidaConsumido;
        private Label lblPercentualRua;
        private ProgressBar pgbPercentualRua;
        private Label lblPercentualOperacao;
        private ProgressBar pgbPercentualOperacao;
        private Label label70;
        private TextBox txtErvasIdentificadas;
        private GroupBox gpbMOV_Alimentacao_Filtro;
        private Button btnMOV_Alimentacao_Proximo;
        private Button btnMOV_Alimentacao_Anterior;
        private Button btnMOV_Alimentacao_Redefinir;
        private Button btnMOV_Alimentacao_Buscar;
        private ComboBox cmbMOV_AlImentacao_Componente;
        private Label label71;
        private ComboBox cmbMOV_Alimentacao_Filtro;
        private Label label72;
        private TextBox txtDIR_Status_DF;
        private Label label122;
        private TextBox txtDIR_AgPot_DF;
        private Label lblDIR_AgPot_DF;
        private TextBox txtDIR_Status_EF;
        private Label label78;
        private TextBox txtDIR_AgPot_EF;
        private Label lblDIR_AgPot_EF;
        private TextBox txtDIR_Status_DT;
        private Label label126;
        private TextBox txtDIR_AgPot_DT;
        private Label lblDIR_AgPot_DT;
        private TextBox txtDIR_Status_ET;
        private Label label124;
        private TextBox txtDIR_AgPot_ET;
        private Label lblDIR_AgPot_ET;
        private FlowLayoutPanel flwCameras;
        private TabPage tabCameras;
        private GroupBox gpbCameras_Analise;
        private TextBox txtCameras_Maximo;
        private Label label121;
        private TextBox txtCameras_Minimo;
        private Label label123;
        private TextBox txtCameras_Media;
        private Label label125;
        private TextBox txtCameras_Mediana;
        private Label label127;
        private TextBox txtCameras_Atual;
        private TextBox txtCameras_Moda;
        private Label label128;
        private Label label129;
        private GroupBox gpbCameras_Filtro;
        private Button btnCameras_Proximo;
        private Button btnCameras_Anterior;
        private Button btnCameras_Redefinir;
        private Button btnCameras_Buscar;
        private ComboBox cmbCameras_Componente;
        private Label label130;
        private ComboBox cmbCameras_Filtro;
        private Label label131;
        public Chart chartCameras;
        private Label label134;
        private TextBox txtNaMargem;
        private Label label133;
        private TextBox txtDistanciaDireita;
        private Label label132;
        private TextBox txtDistanciaEsquerda;
        private CheckBox chbMOV_Alimentacao_Mediana;
        private CheckBox chbMOV_Alimentacao_Moda;
        private CheckBox chbMOV_Alimentacao_Media;
        private CheckBox chbMOV_Temperatura_Mediana;
        private CheckBox chbMOV_Temperatura_Moda;
        private CheckBox chbMOV_Temperatura_Media;
        private GroupBox gpbMOV_Temperatura_Filtro;
        private Button btnMOV_Temperatura_Proximo;
        private Button btnMOV_Temperatura_Anterior;
        private Button btnMOV_Temperatura_Redefinir;
        private Button btnMOV_Temperatura_Buscar;
        private ComboBox cmbMOV_Temperatura_Componente;
        private Label label135;
        private ComboBox cmbMOV_Temperatura_Filtro;
        private Label label136;

        /// <summary>
        /// Position of the displayed moment within LogsOperacao, found by exact match on Momento.
        /// If no entry has that moment, FirstOrDefault yields null and IndexOf(null) returns -1, so
        /// callers must treat -1 as "no current moment" before using it as an index. The lookup
        /// walks the list twice on every read, so repeated use inside a loop over the run costs
        /// time proportional to the log length each time.
        /// </summary>
        private int idxMomentoAtual
        {
            get
            {
                // Exact DateTime equality is required here, so MomentoAtual should always be set
                // from a Momento value taken from LogsOperacao; a time computed any other way will
                // usually miss and give -1. If several entries share the same Momento, the first
                // one wins.
                return LogsOperacao.IndexOf(LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual));
            }
        }

        /// <summary>
        /// Operation-level log entries for the loaded run. Their Momento values drive the timeline,
        /// so the playback position is defined in terms of this list.
        /// </summary>
        private List<OperacaoSensoriamentoLogModel> LogsOperacao = new List<OperacaoSensoriamentoLogModel>();
        /// <summary>
        /// Per-source logs for the same run, kept as separate lists and filled independently.
        /// Nothing here ties their indexes to LogsOperacao, so aligning them to the current moment
        /// has to go through their own timestamps rather than a shared index.
        /// </summary>
        private List<DirSensoriamentoLogModel> LogsDirecional = new List<DirSensoriamentoLogModel>();
        private List<MovSensoriamentoLogModel> LogsMovimentacao = new List<MovSensoriamentoLogModel>();
        private List<AtuSensoriamentoLogModel> LogsAtuador = new List<AtuSensoriamentoLogModel>();
        private List<SensoriamentoMensagemJsonModel> LogsSensoriamento = new List<SensoriamentoMensagemJsonModel>();
        /// <summary>
        /// One inner list per ground camera, matched by position with pathImagensSolo and
        /// picsCamSolo. The three lists must grow and shrink together or a camera's frames get
        /// shown with another camera's images or box.
        /// </summary>
        private List<List<CameraWorkerItemModel>> LogsCam_Solo = new List<List<CameraWorkerItemModel>>();
        private List<string> pathImagensSolo = new List<string>();
        private List<PictureBox> picsCamSolo = new List<PictureBox>();
        /// <summary>
        /// Only one path camera exists, so its frames are a flat list and its image folder a single
        /// string rather than a per-camera collection.
        /// </summary>
        private List<CameraWorkerItemModel> LogsCam_Caminho = new List<CameraWorkerItemModel>();
        private string pathImagensCaminho = "";
        /// <summary>
        /// Starts at the time the form is created, which matches no log entry, so idxMomentoAtual
        /// is -1 until a run is loaded and the moment is set from the logs.
        /// </summary>
        private DateTime MomentoAtual = DateTime.Now;
        private MapasModel Mapa = new MapasModel();
        /// <summary>
        /// Cursor into idxValoresFiltro for stepping through search results with the previous and
        /// next buttons. It should be reset to 0 whenever idxValoresFiltro is rebuilt, so it never
        /// points past the end of a shorter result list.
        /// </summary>
        private int idxMomentoFiltro = 0;
        /// <summary>
        /// Indexes of the log entries that matched the last peak search. An empty list means no
        /// search is active or nothing matched, and stepping through it must be guarded in that
        /// case.
        /// </summary>
        private List<int> idxValoresFiltro = new List<int>();
        /// <summary>
        /// Search modes shared by the filter combo boxes of the different charts. A mode is picked
        /// by its text, so renaming an entry here also changes what the search logic has to compare
        /// against.
        /// </summary>
        private string[] cmbItemsBuscaPor = new string[] { "Pico Máximo", "Pico Mínimo" };
        private IContainer components = null;

        /// <summary>
        /// Turns on double buffering before any control is created, so replaying the run and
        /// redrawing the maps and orientation panels does not flicker.
        /// </summary>
        public frmResultadosOperacao()
        {
            this.DoubleBuffered = true;
            // These style flags only work as a group: UserPaint and AllPaintingInWmPaint make the
            // form do all its own painting in WM_PAINT, and OptimizedDoubleBuffer then draws that
            // painting off screen first. Dropping one of them brings back flicker during playback.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);

            InitializeComponent();
            // Must come after InitializeComponent, because the 3D view is set up inside panels
            // that the designer code creates.
            InitializeGLControl();
        }
    }
}
