/*
 * Form that lets the user choose a capture device, starts a street detector through CameraService,
 * shows its video in an embedded WebView2 and lists the objects it reports. Load fills the device
 * list. The Salvar button toggles between editing and locking the choice, and locking stores the
 * index in cameraService. Iniciar passes the script and its arguments to IniciarCamera and starts
 * a timer. On each tick the newest MQTT message on the topic named by VideoUrl is read and drawn
 * as labels. Closing stops the timer, unsubscribes from the topic and kills the detector process.
 */
using LanveVio.Models;
using LanveVio.Services;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static LanveVio.Models.Variaveis;
using static System.Net.Mime.MediaTypeNames;

namespace LanveVio.Forms.Sensoriamento
{
    public class frmSenCamera : Form
    {
        private System.Windows.Forms.Timer tmrLeitura;
        private GroupBox gpbCameras;
        private Button btnIniciar;
        private Button btnAtualizar;
        private Button btnSalvar;
        private ComboBox cmbCameras;
        private Panel pnlLeituras;
        private Panel pnlCamera;

        private CameraService cameraService = new CameraService();
        WebView2 browser = null;

        /// <summary>
        /// Caps the labels drawn per tick: a frame with 25 objects shows only the first 10.
        /// </summary>
        private Int32 MaxLeituras = 10;
        /// <summary>
        /// Passed twice to IniciarCamera, once among the script arguments and once as its own
        /// parameter.
        /// </summary>
        private string VideoPorta = VariaveisPortas.CameraCaminho.ToString();
        private string VideoUrl = "line_angle";
        private bool MostrarDebug = true;
        private string ArquivoLeitura = "leitura_angulo";

        private System.ComponentModel.IContainer components = null;

        public frmSenCamera()
        {
            InitializeComponent();
        }

        private void frmSenCamera_Load(object sender, EventArgs e)
        {
            AtualizaListaCameras();
        }

        private void frmSenCamera_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer is null if Iniciar was never clicked. Disposing it first stops ticks from
            // reading the topic while it is being torn down.
            tmrLeitura?.Dispose();
            try
            {
                // Blocks until the unsubscribe finishes. Failures are only logged, so closing
                // always goes on.
                Variaveis.MqttService.UnsubscribeAsync(cameraService._mqttTopico).GetAwaiter().GetResult();
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
            }

            try
            {
                cameraService.pythonProcess?.Kill();
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
            }
        }

        private void TmrLeitura_Tick(object sender, EventArgs e)
        {
            ListarObjetosDetectados();
        }

        private void btnAtualizar_Click(object sender, EventArgs e)
        {
            AtualizaListaCameras();
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            // The button text is the mode flag. "Editar" means the choice is locked, and "Salvar"
            // means the list is editable. Only the click that locks the choice stores the index.
            if (btnSalvar.Text == "Editar")
            {
                btnSalvar.Text = "Salvar";
            }
            else
            {
                btnSalvar.Text = "Editar";
                cameraService.cameraIndex = cmbCameras.SelectedIndex;
            }

            // Start is allowed only once the selection is locked ("Editar" showing) and a camera
            // is chosen; entry 0 is "Sem vídeo".
            btnIniciar.Enabled = btnSalvar.Text == "Editar" && cmbCameras.SelectedIndex > 0;
            cmbCameras.Enabled = btnSalvar.Text == "Salvar";
        }

        private void btnIniciar_Click(object sender, EventArgs e)
        {
            // O detector de ruas publica o ângulo da linha: VideoUrl é o tópico MQTT e o caminho do vídeo.
            cameraService.IniciarCamera(PythonService.ScriptStreetDetector, new[] { cameraService.cameraIndex.ToString(), VideoPorta, VideoUrl }, VideoPorta, new List<string> { VideoUrl }, VideoUrl);

            // No Interval is set, so the WinForms default of 100 ms applies.
            tmrLeitura = new System.Windows.Forms.Timer();
            tmrLeitura.Tick += TmrLeitura_Tick;
            tmrLeitura.Start();
        }

        void AtualizaListaCameras()
        {
            // força o dispositivo padrão
            cameraService.cameraIndex = cmbCameras.SelectedIndex > 0 ? cmbCameras.SelectedIndex : 0;

            cmbCameras.Items.Clear();
            // The combo index, not the key text, is what becomes cameraIndex, so it depends on the
            // dictionary's key order.
            cmbCameras.Items.AddRange(CameraService.ObterListaCameras().Keys.ToArray());

            // se tiver apenas um dispositivo, forçar ele
            if (cmbCameras.Items.Count == 1)
            {
                cameraService.cameraIndex = 0;
            }

            // After the list is rebuilt, the earlier index is applied again, limited to the new
            // item count.
            cmbCameras.SelectedIndex = Math.Min(cameraService.cameraIndex, cmbCameras.Items.Count - 1);
        }

        void ListarObjetosDetectados()
        {
            // Até IniciarCamera registrar o tópico e montar o endereço do vídeo, não há o que ler.
            if (cameraService.URLcamera.Count == 0)
                return;

            // Built on the first tick that has a URL. Later ticks reuse it, so the source is set
            // only once.
            if (browser == null)
            {
                browser = new WebView2();
                browser.Source = new Uri(cameraService.URLcamera[0]);
                pnlCamera.Controls.Add(browser);
                browser.Dock = DockStyle.Fill;
            }

            // Readings are rebuilt from empty on each tick; the old labels are disposed, not only
            // removed, so their window handles don't pile up.
            foreach (var anterior in pnlLeituras.Controls.Cast<Control>().ToList()) anterior.Dispose();

            int Y = 0;

            var TopicoCamera = Variaveis.MqttService.Topicos.FirstOrDefault(x => x.Topico == this.VideoUrl);

            CameraCoordenadasFrameModel leituraFrame = null;
            // Only messages stamped after the camera service's IniciadoEm count, so a reading left
            // on the topic from an earlier run is never shown.
            var caminho = TopicoCamera.Mensagens.LastOrDefault(x => x.Momento > this.cameraService.IniciadoEm);

            if (caminho != null)
            {
                try
                {
                    // Malformed JSON is swallowed. leituraFrame stays null, so this tick shows no
                    // readings.
                    leituraFrame = JsonConvert.DeserializeObject<CameraCoordenadasFrameModel>(caminho.Mensagem);
                }
                catch { }
            }

            // A null frame or a null objetos array falls back to an empty array, so nothing is
            // drawn.
            foreach (var objeto in (leituraFrame?.objetos ?? new CameraCoordenadasObjetoModel[0]).Take(MaxLeituras))
            {
                // P0 prints confidence as a whole percentage, so 0.873 shows as about 87%.
                var lbl = new Label { AutoSize = true, Location = new Point(0, Y), Text = $"{objeto.id} - {objeto.descricao}: x {objeto.x}, y {objeto.y}, {objeto.largura} x {objeto.altura}, {objeto.confianca:P0}" };
                pnlLeituras.Controls.Add(lbl);
                // Labels are stacked by their actual height. AutoScroll on the panel lets the list
                // run past its bottom edge.
                Y += lbl.Height;
            }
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
        /// The video panel grows with the form, while the camera group and the readings stay
        /// anchored right. The form starts locked: Salvar reads "Editar", and the combo and Iniciar
        /// are disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.gpbCameras = new System.Windows.Forms.GroupBox();
            this.btnIniciar = new System.Windows.Forms.Button();
            this.btnAtualizar = new System.Windows.Forms.Button();
            this.btnSalvar = new System.Windows.Forms.Button();
            this.cmbCameras = new System.Windows.Forms.ComboBox();
            this.pnlLeituras = new System.Windows.Forms.Panel();
            this.pnlCamera = new System.Windows.Forms.Panel();
            this.gpbCameras.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpbCameras
            // 
            this.gpbCameras.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gpbCameras.Controls.Add(this.btnIniciar);
            this.gpbCameras.Controls.Add(this.btnAtualizar);
            this.gpbCameras.Controls.Add(this.btnSalvar);
            this.gpbCameras.Controls.Add(this.cmbCameras);
            this.gpbCameras.Location = new System.Drawing.Point(618, 12);
            this.gpbCameras.Name = "gpbCameras";
            this.gpbCameras.Size = new System.Drawing.Size(188, 129);
            this.gpbCameras.TabIndex = 10;
            this.gpbCameras.TabStop = false;
            this.gpbCameras.Text = "Cameras";
            // 
            // btnIniciar
            // 
            this.btnIniciar.Enabled = false;
            this.btnIniciar.Location = new System.Drawing.Point(6, 89);
            this.btnIniciar.Name = "btnIniciar";
            this.btnIniciar.Size = new System.Drawing.Size(176, 28);
            this.btnIniciar.TabIndex = 3;
            this.btnIniciar.Text = "Iniciar";
            this.btnIniciar.UseVisualStyleBackColor = true;
            this.btnIniciar.Click += new System.EventHandler(this.btnIniciar_Click);
            // 
            // btnAtualizar
            // 
            this.btnAtualizar.Location = new System.Drawing.Point(6, 55);
            this.btnAtualizar.Name = "btnAtualizar";
            this.btnAtualizar.Size = new System.Drawing.Size(85, 28);
            this.btnAtualizar.TabIndex = 2;
            this.btnAtualizar.Text = "Atualizar";
            this.btnAtualizar.UseVisualStyleBackColor = true;
            this.btnAtualizar.Click += new System.EventHandler(this.btnAtualizar_Click);
            // 
            // btnSalvar
            // 
            this.btnSalvar.Location = new System.Drawing.Point(97, 55);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new System.Drawing.Size(85, 28);
            this.btnSalvar.TabIndex = 1;
            this.btnSalvar.Text = "Editar";
            this.btnSalvar.UseVisualStyleBackColor = true;
            this.btnSalvar.Click += new System.EventHandler(this.btnSalvar_Click);
            // 
            // cmbCameras
            // 
            this.cmbCameras.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCameras.Enabled = false;
            this.cmbCameras.FormattingEnabled = true;
            this.cmbCameras.Location = new System.Drawing.Point(6, 25);
            this.cmbCameras.Name = "cmbCameras";
            this.cmbCameras.Size = new System.Drawing.Size(176, 24);
            this.cmbCameras.TabIndex = 0;
            // 
            // pnlLeituras
            // 
            this.pnlLeituras.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlLeituras.AutoScroll = true;
            this.pnlLeituras.Location = new System.Drawing.Point(618, 147);
            this.pnlLeituras.Name = "pnlLeituras";
            this.pnlLeituras.Size = new System.Drawing.Size(188, 465);
            this.pnlLeituras.TabIndex = 9;
            // 
            // pnlCamera
            // 
            this.pnlCamera.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCamera.Location = new System.Drawing.Point(12, 12);
            this.pnlCamera.Name = "pnlCamera";
            this.pnlCamera.Size = new System.Drawing.Size(600, 600);
            this.pnlCamera.TabIndex = 8;
            // 
            // frmSenCamera
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(818, 625);
            this.Controls.Add(this.gpbCameras);
            this.Controls.Add(this.pnlLeituras);
            this.Controls.Add(this.pnlCamera);
            this.Name = "frmSenCamera";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Identificação do caminho";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSenCamera_FormClosing);
            this.Load += new System.EventHandler(this.frmSenCamera_Load);
            this.gpbCameras.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
