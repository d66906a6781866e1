/*
 * Replays a recorded operation in the results form. Loading a .lgop file fills the log lists, the
 * camera image folders and one picture box per ground camera, builds a map from the GPS track, and
 * sets up the trackbar so it spans the operation logs. The trackbar index picks a log entry whose
 * Momento becomes MomentoAtual, and each change refreshes the displayed data. The play timer,
 * created when the form loads, moves the trackbar forward one entry per tick until the last entry
 * and then stops.
 */
using LanveVio.Forms.Operacoes.UserControls;
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.InferiorDireito;
using LanveVio.Models.Operadores;
using LanveVio.Properties;
using LanveVio.Services;
using MQTTnet;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Font = System.Drawing.Font;
using Image = System.Drawing.Image;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        // Método para inicializar o GLControl
        private void InitializeGLControl()
        {
            // Codificação para acessar o arquivo modelo 3D
            VersaoArquivoModel versao = VersionamentoService.ArquivoModelo3D("obj");

            visualizador3D = new Visualizador3DService();
            // The viewer draws into pnl3D from the full path of the "obj" model version resolved
            // above.
            visualizador3D.InitializeGLControl(pnl3D, versao.CaminhoCompleto);
        }

        private void frmResultadosOperacao_Load(object sender, EventArgs e)
        {
            // tmrPlay_Tick and btnPlay_Click use this timer, so they depend on the form having
            // loaded first.
            tmrPlay = new AsyncTaskTimerModel("tmrPlay", tmrPlay_Tick, 1000, this, 60000);

            // Both right-side wheel pictures show the top-wheel image flipped horizontally.
            picDIR_DF.Image = FuncoesGlobais.EspelharImagemHorizontalmente(Resources.roda_superior);
            picDIR_DT.Image = FuncoesGlobais.EspelharImagemHorizontalmente(Resources.roda_superior);

            MapaDinamico = new MapaDinamicoModel(this, pnlZoomMapa);
        }

        private async Task tmrPlay_Tick()
        {
            // Maximum is the last log index (Count - 1), so playback stops on the final entry.
            // Each increment raises trbMomento_ValueChanged, which refreshes the screen.
            if (trbMomento.Value < trbMomento.Maximum)
                trbMomento.Value++;
            else
                tmrPlay.Stop();
        }

        private void trbMomento_ValueChanged(object sender, EventArgs e)
        {
            // Skip(Value).FirstOrDefault() selects the entry at the trackbar index, so Value 3
            // gives the fourth log's Momento.
            MomentoAtual = LogsOperacao.Skip(trbMomento.Value).FirstOrDefault().Momento;
            AtualizarDadosMomento();
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            tmrPlay.Toogle();
            // The label is read after the toggle, so it names the action the next click will
            // perform.
            btnPlay.Text = tmrPlay.IsRunning ? "Pause" : "Play";
        }

        private void btnCarregarOperacao_Click(object sender, EventArgs e)
        {
            // Exibir um diálogo para o usuário selecionar um arquivo
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "Arquivos de Operação|*.lgop",
                InitialDirectory = Application.StartupPath + @"\" + Variaveis.CaminhoOperacoes
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                OperacaoDadosModel operacaoDados = JsonConvert.DeserializeObject<OperacaoDadosModel>(File.ReadAllText(openFileDialog.FileName));

                // Each log section is read from the file under the name stored in the data record.
                // When that name is null, the T_Code enum name is used instead, for example "Dir"
                // for the directional logs.
                LogsOperacao = JsonConvert.DeserializeObject<OperacaoSensoriamentoLogModel[]>(OperacaoModel.DeserializarDadosOperacao(openFileDialog.FileName, operacaoDados.operacao)).ToList();
                LogsDirecional = JsonConvert.DeserializeObject<DirSensoriamentoLogModel[]>(OperacaoModel.DeserializarDadosOperacao(openFileDialog.FileName, operacaoDados.dir ?? T_Code.Dir.ToString())).ToList();
                LogsMovimentacao = JsonConvert.DeserializeObject<MovSensoriamentoLogModel[]>(OperacaoModel.DeserializarDadosOperacao(openFileDialog.FileName, operacaoDados.mov ?? T_Code.Mov.ToString())).ToList();
                LogsAtuador = JsonConvert.DeserializeObject<AtuSensoriamentoLogModel[]>(OperacaoModel.DeserializarDadosOperacao(openFileDialog.FileName, operacaoDados.atu ?? T_Code.Atu.ToString())).ToList();
                LogsSensoriamento = JsonConvert.DeserializeObject<Models.Modules.SensoriamentoMensagemJsonModel[]>(OperacaoModel.DeserializarDadosOperacao(openFileDialog.FileName, operacaoDados.sen ?? T_Code.Sen.ToString())).ToList();

                // The image folder comes from replacing "data.lgop" in the path, so
                // ...\op1\data.lgop with section Snr becomes ...\op1\Snr\.
                pathImagensCaminho = openFileDialog.FileName.Replace("data.lgop", (operacaoDados.cam_caminho ?? T_Code.Snr.ToString()) + @"\");
                LogsCam_Caminho = JsonConvert.DeserializeObject<List<CameraWorkerItemModel>>(OperacaoModel.DeserializarDadosOperacao(openFileDialog.FileName, operacaoDados.cam_caminho ?? T_Code.Snr.ToString())).ToList();

                // The lists and the camera panel are reset so that loading another file does not
                // keep cameras from the previous one.
                LogsCam_Solo = new List<List<CameraWorkerItemModel>>();
                pathImagensSolo = new List<string>();
                picsCamSolo = new List<PictureBox>();
                flwCameras.Controls.Clear();

                foreach (var s in operacaoDados.cam_solo)
                {
                    var landmarkItems = JsonConvert.DeserializeObject<List<CameraWorkerItemModel>>(OperacaoModel.DeserializarDadosOperacao(openFileDialog.FileName, s)).ToList();

                    // The log list, image folder and picture box are added at the same position,
                    // so index i refers to the same camera in all three lists.
                    LogsCam_Solo.Add(landmarkItems);
                    pathImagensSolo.Add(openFileDialog.FileName.Replace("data.lgop", s + @"\"));

                    PictureBox picCam = new PictureBox()
                    {
                        Name = "picCamSolo_" + s,
                        Width = 250,
                        Height = 166,
                        SizeMode = PictureBoxSizeMode.Zoom
                    };
                    flwCameras.Controls.Add(picCam);
                    picsCamSolo.Add(picCam);
                }


                Mapa = new MapasModel()
                {
                    pnlMapa = pnlMapa
                };
                // The GPS points of every operation log form a single track, saved under the
                // operation id. The next line loads the converted file named after that id.
                MapasService.CriarArquivoMapa(new List<List<GPSModel>>() { LogsOperacao.Select(x => x.Gps).ToList() }, 1517, operacaoDados.id, 0d, 0d);
                Mapa.btnCarregar_Click(sender, e, Variaveis.CaminhoSistema + @"/" + Variaveis.CaminhoMapasConvertidos + operacaoDados.id + ".json", false);



                // One trackbar position per log entry. The window title uses the date of the first
                // entry.
                trbMomento.Maximum = LogsOperacao.Count - 1;
                trbMomento.Minimum = 0;
                trbMomento.Value = 0;
                MomentoAtual = LogsOperacao[0].Momento;
                this.Text = "Resultados da Operação " + LogsOperacao[0].Momento.ToString("dd/MM/yyyy");
                InicializarGraficos();
                InicializarCombosBusca();
                AtualizarDadosMomento();
            }
        }
    }
}
