/*
 * Replays a recorded vehicle operation in a results window. A load button reads an index file and
 * deserializes its sections: operation, steering, motion, actuator, sensing and camera logs. It
 * then builds one row of three picture boxes per ground camera, draws the GPS track on a map and
 * sizes the trackbar to the operation records. The trackbar position picks the current record,
 * whose timestamp becomes MomentoAtual and drives AtualizarDadosMomento. The play timer advances
 * that same trackbar one step per tick, so manual scrubbing and playback share a single update
 * path.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Properties;
using LanveVio.Services;
using Newtonsoft.Json;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        private IContainer components = null;

        public frmResultadosOperacao()
        {
            // Double buffering is set before InitializeComponent so the form paints without
            // flicker while the child views redraw.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            InitializeComponent();
            InitializeGLControl();
        }

        private void InitializeGLControl()
        {
            // The model path comes from the versioned "obj" file, and the visualizer renders it
            // inside pnl3D.
            VersaoArquivoModel versao = VersionamentoService.ArquivoModelo3D("obj");
            visualizador3D = new Visualizador3DService();

            visualizador3D.InitializeGLControl(pnl3D, versao.CaminhoCompleto);
        }

        private void frmResultadosOperacao_Load(object sender, EventArgs e)
        {
            // Each tick only moves the trackbar; the ValueChanged handler does the actual update.
            // The last argument hands the timer this form.
            tmrPlay = new AsyncTaskTimerModel(nameof(tmrPlay), tmrPlay_Tick, 1000 , this);

            picDIR_DF.Image = FuncoesGlobais.EspelharImagemHorizontalmente(Resources.roda_superior);
            picDIR_DT.Image = FuncoesGlobais.EspelharImagemHorizontalmente(Resources.roda_superior);

            MapaDinamico = new MapaDinamicoModel(this, pnlZoomMapa);

            // The top-down and frontal views are created as fields but are sized and placed here,
            // each filling its own tab. Both use 120 pixels per metre, so the 4 m side range spans
            // 480 pixels.
            view_top_down.Dock = DockStyle.Fill;
            view_top_down.PixelsPerMeter = 120f;
            view_top_down.RangeForwardMeters = 12f;
            view_top_down.RangeSideMeters = 4f;
            view_top_down.RangeBackwardMeters = 1.5f;
            tabTopDown.Controls.Add(view_top_down);

            view_frontal.Dock = DockStyle.Fill;
            view_frontal.PixelsPerMeter = 120f;
            view_frontal.RangeSideMeters = 4f;
            view_frontal.RangeUpMeters = 3f;
            view_frontal.RangeDownMeters = 0.5f;
            view_frontal.DepthFade = true;
            tabFrontal.Controls.Add(view_frontal);
            view_3d.Initialize(pnlTridimensional);
        }

        private async Task tmrPlay_Tick()
        {
            // Playback ends at Maximum, which is the last record index, and the timer stops itself
            // instead of wrapping around.
            if (trbMomento.Value < trbMomento.Maximum)
            {
                trbMomento.Value++;
            }
            else
            {
                tmrPlay.Stop();
            }
        }

        OperacaoModel operacaoSelecionada = new OperacaoModel(ModoOperacao.NaoDefinido);
        /// <summary>
        /// Every log list below is replaced on each load. Index i of LogsCam_Solo, pathImagensSolo
        /// and the three picsCamSolo lists all refer to the same ground camera.
        /// </summary>
        List<OperacaoSensoriamentoLogModel> LogsOperacao = new List<OperacaoSensoriamentoLogModel>();
        List<DirSensoriamentoLogModel> LogsDirecional = new List<DirSensoriamentoLogModel>();
        List<MovSensoriamentoLogModel> LogsMovimentacao = new List<MovSensoriamentoLogModel>();
        List<AtuSensoriamentoLogModel> LogsAtuador = new List<AtuSensoriamentoLogModel>();
        List<SensoriamentoMensagemJsonModel> LogsSensoriamento = new List<SensoriamentoMensagemJsonModel>();
        List<List<CameraWorkerItemModel>> LogsCam_Solo = new List<List<CameraWorkerItemModel>>();
        List<string> pathImagensSolo = new List<string>();
        List<PictureBox> picsCamSolo = new List<PictureBox>();
        List<PictureBox> picsCamSoloSeg = new List<PictureBox>();
        List<PictureBox> picsCamSoloOverlay = new List<PictureBox>();
        List<CameraWorkerItemModel> LogsCam_Caminho = new List<CameraWorkerItemModel>();
        string pathImagensCaminho = "";

        TopDownBboxView view_top_down = new TopDownBboxView();
        FrontalBboxView view_frontal = new FrontalBboxView();
        Bbox3DViewer view_3d = new Bbox3DViewer();

        /// <summary>
        /// Holds DateTime.Now only until a file is loaded; after that it is the timestamp of the
        /// selected record.
        /// </summary>
        DateTime MomentoAtual = DateTime.Now;

        MapasModel Mapa = new MapasModel();




        private async void btnCarregarOperacao_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Arquivos de Operação|*.lgop";
            ofd.InitialDirectory = Path.Combine(Application.StartupPath, Variaveis.CaminhoOperacoes);

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The selected file is a JSON index whose fields name the data sections. Each
                // section is read through DeserializarDadosOperacao, and when an index field is
                // null the matching T_Code name is used instead.
                OperacaoDadosModel data = JsonConvert.DeserializeObject<OperacaoDadosModel>(File.ReadAllText(ofd.FileName));

                LogsOperacao = JsonConvert.DeserializeObject<OperacaoSensoriamentoLogModel[]>(OperacaoModel.DeserializarDadosOperacao(ofd.FileName, data.operacao)).ToList();

                // The GPS reading is swapped for the first recorded position while the operation
                // parameters load, then restored once GPSService reports Iniciado. The rest of the
                // load also reads LogsOperacao[0], so the file must hold at least one record.
                var AntigaPosGPS = GPSService.UltimaLeitura.Clone();
                GPSService.UltimaLeitura = LogsOperacao.FirstOrDefault().Gps;

                (bool sucesso, List<string> ruas) = Variaveis.OperacaoEmAndamento.CarregarParametrizacaoOperacao(pnlMapa, null, opPath: ofd.FileName.Replace("data.lgop", "operacao.opr"));

                bool carregou = await FuncoesGlobais.AguardarCondicaoAsync(() => GPSService.Iniciado);
                GPSService.UltimaLeitura = AntigaPosGPS;

                LogsDirecional = JsonConvert.DeserializeObject<DirSensoriamentoLogModel[]>(OperacaoModel.DeserializarDadosOperacao(ofd.FileName, data.dir ?? T_Code.Dir.ToString())).ToList();
                LogsMovimentacao = JsonConvert.DeserializeObject<MovSensoriamentoLogModel[]>(OperacaoModel.DeserializarDadosOperacao(ofd.FileName, data.mov ?? T_Code.Mov.ToString())).ToList();

                LogsAtuador = JsonConvert.DeserializeObject<AtuSensoriamentoLogModel[]>(OperacaoModel.DeserializarDadosOperacao(ofd.FileName, data.atu ?? T_Code.Atu.ToString())).ToList();
                LogsSensoriamento = JsonConvert.DeserializeObject<SensoriamentoMensagemJsonModel[]>(OperacaoModel.DeserializarDadosOperacao(ofd.FileName, data.sen ?? T_Code.Sen.ToString())).ToList();

                // Image folders sit beside the index. Replacing "data.lgop" in the chosen path
                // with a section name plus a separator gives that folder, so the index file must
                // carry that exact name.
                pathImagensCaminho = ofd.FileName.Replace("data.lgop", (data.cam_caminho ?? T_Code.Snr.ToString()) + Path.DirectorySeparatorChar);
                LogsCam_Caminho = JsonConvert.DeserializeObject<List<CameraWorkerItemModel>>(OperacaoModel.DeserializarDadosOperacao(ofd.FileName, data.cam_caminho ?? T_Code.Snr.ToString())).ToList();

                // The camera lists and the flow panel are emptied so the cameras of a previously
                // loaded operation leave no controls behind.
                pathImagensSolo = new List<string>();
                picsCamSolo = new List<PictureBox>();
                picsCamSoloSeg = new List<PictureBox>();
                picsCamSoloOverlay = new List<PictureBox>();
                flwCameras.Controls.Clear();

                LogsCam_Solo = new List<List<CameraWorkerItemModel>>();
                foreach (var cam in data.cam_solo)
                {
                    List<CameraWorkerItemModel> log = JsonConvert.DeserializeObject<List<CameraWorkerItemModel>>(OperacaoModel.DeserializarDadosOperacao(ofd.FileName, cam)).ToList();
                    LogsCam_Solo.Add(log);

                    pathImagensSolo.Add(ofd.FileName.Replace("data.lgop", cam + Path.DirectorySeparatorChar));

                    PictureBox pic = new PictureBox()
                    {
                        Name = "picCamSolo_" + cam,
                        Width = 250,
                        Height = 166,
                        SizeMode = PictureBoxSizeMode.Zoom,
                    };

                    PictureBox picSeg = new PictureBox()
                    {
                        Name = "picCamSoloSeg_" + cam,
                        Width = 250,
                        Height = 166,
                        SizeMode = PictureBoxSizeMode.Zoom,
                    };

                    PictureBox picOverlay = new PictureBox()
                    {
                        Name = "picCamSoloOverlay_" + cam,
                        Width = 250,
                        Height = 166,
                        SizeMode = PictureBoxSizeMode.Zoom,
                    };

                    // The boxes go into the panel in the order frame, segmentation, overlay for
                    // each camera. With two cameras in cam_solo, flwCameras gets six boxes in two
                    // groups of three.
                    flwCameras.Controls.Add(pic);
                    flwCameras.Controls.Add(picSeg);
                    flwCameras.Controls.Add(picOverlay);
                    picsCamSolo.Add(pic);
                    picsCamSoloSeg.Add(picSeg);
                    picsCamSoloOverlay.Add(picOverlay);
                }

                Mapa = new MapasModel() { pnlMapa = pnlMapa };
                // The recorded GPS track is written as a single-segment map file named after
                // data.id. The next line loads the converted JSON file that shares that id.
                MapasService.CriarArquivoMapa(new List<List<GPSModel>> { LogsOperacao.Select(x => x.Gps).ToList() }, 1517, data.id);
                Mapa.btnCarregar_Click(sender, e, $"{Variaveis.CaminhoSistema}/{Variaveis.CaminhoMapasConvertidos}{data.id}.json", false);

                // The range covers record indices, so 500 records give 0 to 499. Maximum is set
                // before Value is reset to 0.
                trbMomento.Maximum = LogsOperacao.Count - 1;
                trbMomento.Minimum = 0;
                trbMomento.Value = 0;
                MomentoAtual = LogsOperacao[0].Momento;

                this.Text = $"Resultados da Operação {LogsOperacao[0].Momento.ToString("dd/MM/yyyy")}";

                // The charts, search combos and command grids are set up before the first
                // AtualizarDadosMomento call, which draws record 0 explicitly whether or not
                // ValueChanged fired.
                InicializarGraficos();
                InicializarCombosBusca();
                InicializarGridsComandos();
                AtualizarDadosMomento();
            }
        }

        private void trbMomento_ValueChanged(object sender, EventArgs e)
        {
            // Skip(n).FirstOrDefault() picks the same record as LogsOperacao[n]; the value is
            // always in range because Maximum is Count - 1.
            MomentoAtual = LogsOperacao.Skip(trbMomento.Value).FirstOrDefault().Momento;
            AtualizarDadosMomento();
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            tmrPlay.Toogle();
            // The button text follows the timer's state after the toggle, so it shows "Pause"
            // while playback runs.
            btnPlay.Text = tmrPlay.IsRunning ? "Pause" : "Play";
        }

        List<int> idxValoresFiltro = new List<int>();
        int idxMomentoFiltro = 0;

        /// <summary>
        /// These are the two search choices, maximum peak and minimum peak.
        /// </summary>
        string[] cmbItemsBuscaPor = new string[]
        {
            "Pico Máximo",
            "Pico Mínimo"
        };
    }
}
