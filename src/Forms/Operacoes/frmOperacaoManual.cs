/*
 * Shows live telemetry for the operation held in the shared Variaveis.OperacaoEmAndamento and lets
 * the operator start or stop it and command the sprayer. Load builds the controls that depend on
 * that state: movement-type entries, one panel per soil camera, nozzle buttons, and fixed grid
 * rows. It then starts a 500 ms async timer. Each tick rewrites labels and grid cells, invalidates
 * the custom-painted panels, and starts background frame requests guarded by two flags. The Paint
 * handlers read the same shared state during those repaints. Grid cells are addressed by row
 * index, so the row list in PopularInformacoesGerais and the indexes in AtualizarInformacoesGerais
 * must stay in step.
 */
using LanveVio.Comum;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Properties;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;


namespace LanveVio.Forms.Operacoes
{
    public partial class frmOperacaoManual : Form
    {
        /// <summary>
        /// Created and started at the end of Load and disposed in FormClosing, so FormClosing
        /// expects Load to have run.
        /// </summary>
        private AsyncTaskTimerModel tmrLeitura;
        /// <summary>
        /// True while a soil-camera frame request is in flight, so a tick does not start a second
        /// request. It is set at the start of the background task and cleared in its finally block.
        /// </summary>
        private bool ReqFrameCam = false;
        /// <summary>
        /// Same guard for the street-camera pair: the RGB frame and then the segmentation frame,
        /// fetched one after the other.
        /// </summary>
        private bool ReqFrameSnr = false;

        /// <summary>
        /// Sets flicker-reducing paint styles on the form and on every panel that is repainted or
        /// given a new background image on each tick.
        /// </summary>
        public frmOperacaoManual()
        {
            // Must run first, because the panels configured below are created inside
            // InitializeComponent.
            InitializeComponent();

            /* === Habilita double buffering via API avançada === */
            this.DoubleBuffered = true; // essa propriedade é protected, mas podemos definir dentro da classe derivada
            // The form itself is repainted every 500 ms, so it is drawn through an off-screen
            // buffer to avoid flicker.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // Habilita DoubleBuffered nos painéis via Reflection (método interno SetStyle)
            pnlAtuadores.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pnlAtuadores, new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true });
            pnlAnguloGPS.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pnlAnguloGPS, new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true });
            pnlAnguloMagnetometro.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pnlAnguloMagnetometro, new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true });
            pnlDir_DF.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pnlDir_DF, new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true });
            pnlDir_DT.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pnlDir_DT, new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true });
            pnlDir_EF.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pnlDir_EF, new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true });
            pnlDir_ET.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pnlDir_ET, new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true });
            pnlDeteccoesRua.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pnlDeteccoesRua, new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true });
            // The two camera panels get the same styles because their BackgroundImage is replaced
            // on every frame.
            pnlCameraRua.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pnlCameraRua, new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true });
        }

        #region DESENHOS ACIMA
        /// <summary>
        /// Load fills the dynamic UI from the running operation and starts polling; everything it
        /// reads must already exist in OperacaoEmAndamento.
        /// </summary>
        private void frmOperacaoManual_Load(object sender, EventArgs e)
        {
            cmbTipoMovimento.Items.Clear();
            // Enum.GetNames lists names sorted by underlying value, and the index is cast straight
            // to and from TipoMovimentoDirecional. This only lines up while those values run 0, 1,
            // 2… without gaps.
            cmbTipoMovimento.Items.AddRange(Enum.GetNames(typeof(TipoMovimentoDirecional)));

            // Setting SelectedIndex raises SelectedIndexChanged, which writes the same value back
            // into Controle.TipoMovimento.
            cmbTipoMovimento.SelectedIndex = (int)Variaveis.OperacaoEmAndamento.Controle.TipoMovimento;

            // Clearing first means a reload does not leave stale camera panels behind.
            flwCamerasSolo.Controls.Clear();
            // One panel per soil camera, in CamerasSolo order.
            for (int i = 0; i < Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo.Count(); i++)
            {
                // The name "pnlCamSolo_" + camera Name is what the tick searches for with
                // FindControlRecursive, so both must use the same prefix. At 290 px plus the
                // default 3 px margins (296 each), two panels fit per row of the 597 px flow
                // panel.
                Panel pnlCamSolo = new Panel()
                {
                    Name = "pnlCamSolo_" + Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo[i].Name,
                    Width = 290,
                    Height = 166,
                    BackgroundImageLayout = ImageLayout.Zoom,
                    BackColor = Color.Black
                };

                // SetStyle is protected on Control, so it is reached through reflection, as in the
                // constructor.
                pnlCamSolo.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(
                        pnlCamSolo, 
                        new object[] { ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true }
                    );

                flwCamerasSolo.Controls.Add(pnlCamSolo);
            }

            // Checking the box raises CheckedChanged when the stored value is true. That handler
            // writes the flag back and calls HealthWorkerService.AtualizarDadosControleOperacao.
            chbPulverizador.Checked = Variaveis.OperacaoEmAndamento.Controle.PulverizadorAutomatico;

            // Order matters. PopularInformacoesGerais creates the rows that
            // AtualizarInformacoesGerais later indexes. PopularBicos sets nudPressaoSP.Value,
            // which can raise ValueChanged and send a pump command during load.
            InicializarComandosDirecional();
            PopularInformacoesGerais();
            InicializarMapa();
            PopularBicos();

            // Every 500 ms runs tmrLeitura_Tick with this form as the UI control and a 60000 ms
            // timeout. The tick body writes control properties directly.
            tmrLeitura = new AsyncTaskTimerModel(
                id: "tmrLeitura",
                taskToExecute: tmrLeitura_Tick,
                interval: 500,
                uiControl: this,
                timeout: 60000
            );
            // Started only after every control and grid row that the tick touches has been built.
            tmrLeitura.Start();
        }

        /// <summary>
        /// Closing does not wait for the operation to finish; FinalizarOperacao is launched and
        /// left running.
        /// </summary>
        private void frmOperacaoManual_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer is disposed before the finalize task starts, so no further tick touches
            // controls being torn down.
            tmrLeitura.Dispose();

            // Fecha todos os workers atualmente
            Task.Run(async () => await Variaveis.OperacaoEmAndamento.FinalizarOperacao());
        }

        /// <summary>
        /// Toggles between starting and finishing the operation, with the button's own caption
        /// deciding which branch runs.
        /// </summary>
        private void btnIniciarOperacao_Click(object sender, EventArgs e)
        {
            // The tick also rewrites this caption from Iniciado every 500 ms. The literal
            // "Finalizar Operação" here must match the caption the tick writes.
            if (btnIniciarOperacao.Text == "Finalizar Operação")
            {
                // The handler already runs on the UI thread, so Invoke executes this
                // synchronously. The button is disabled to block a second click.
                btnIniciarOperacao.Invoke(new MethodInvoker(() =>
                {
                    btnIniciarOperacao.Text = "Finalizando...";
                    btnIniciarOperacao.Enabled = false;
                }));

                // ContinueWith runs whether FinalizarOperacao completes or faults, so the button
                // is always re-enabled with the start caption.
                Task.Run(async () => await Variaveis.OperacaoEmAndamento.FinalizarOperacao()).ContinueWith(_ =>
                btnIniciarOperacao.Invoke(new MethodInvoker(() =>
                {
                    btnIniciarOperacao.Text = "Iniciar Operação";
                    btnIniciarOperacao.Enabled = true;
                })));
            }
            else
            {
                // Shows a busy caption before the OperacaoLiberada check.
                btnIniciarOperacao.Invoke(new MethodInvoker(() =>
                {
                    btnIniciarOperacao.Text = "Iniciando...";
                    btnIniciarOperacao.Enabled = false;
                }));

                // Starting is allowed only when OperacaoLiberada is true; otherwise
                // ErroOperacaoLiberada is shown and the button is restored.
                if (Variaveis.OperacaoEmAndamento.OperacaoLiberada)
                {
                    // IniciarOperacao is not awaited, and the caption switches to "Finalizar
                    // Operação" right away. The next tick resets it from Iniciado, so it can
                    // briefly read "Iniciar Operação" again until the start sets Iniciado.
                    Task.Run(async () => await Variaveis.OperacaoEmAndamento.IniciarOperacao());

                    btnIniciarOperacao.Invoke(new MethodInvoker(() =>
                    {
                        btnIniciarOperacao.Text = "Finalizar Operação";
                        btnIniciarOperacao.Enabled = true;
                    }));
                }
                else
                {
                    MessageBox.Show(
                        Variaveis.OperacaoEmAndamento.ErroOperacaoLiberada,
                        "Aviso",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );

                    btnIniciarOperacao.Invoke(new MethodInvoker(() =>
                    {
                        btnIniciarOperacao.Text = "Iniciar Operação";
                        btnIniciarOperacao.Enabled = true;
                    }));
                }
            }
        }
        #endregion

        #region INFORMAÇÕES

        #region CONTROLE ASYNC TIMER

        /// <summary>
        /// Each tick refreshes text from the shared sensing snapshot and queues repaints. It then
        /// starts at most one camera request per guard flag and does not wait for them.
        /// </summary>
        private async Task tmrLeitura_Tick()
        {
            // The window title and the start/stop button are rebuilt each tick from the current run
            // state, as in frmOperacaoMapaGPS, so a run started from the start dialog shows here.
            this.Text = Variaveis.OperacaoEmAndamento.TextoFormOperacao("Manual");
            btnIniciarOperacao.Text = !Variaveis.OperacaoEmAndamento.Iniciado ? "Iniciar Operação" : "Finalizar Operação";

            // Invalidate only queues a repaint. The Paint handlers read OperacaoEmAndamento when
            // they run, so what is drawn may be newer than the labels set below.
            pnlDir_DF.Invalidate();
            pnlDir_DT.Invalidate();
            pnlDir_EF.Invalidate();
            pnlDir_ET.Invalidate();
            pnlAtuadores.Invalidate();
            pnlAnguloGPS.Invalidate();
            pnlAnguloMagnetometro.Invalidate();

            // Rows must already exist; PopularInformacoesGerais in Load creates them.
            AtualizarInformacoesGerais();

            // One local reference is used for all the label updates below.
            OperacaoSensoriamentoLogModel _Sensoriamento = Variaveis.OperacaoEmAndamento.Sensoriamento;

            // Distances are shown with two decimals, e.g. 12.345 becomes "12.35" in the current
            // culture's separator.
            lblDistanciaEsquerda.Text = $"Distancia Esq: {_Sensoriamento.Trajetoria.DistanciaEsquerda:0.00} cm";
            lblDistanciaDireita.Text = $"Distancia Dir: {_Sensoriamento.Trajetoria.DistanciaDireita:0.00} cm";

            // NumeroSatelites is a reading object whose valor field holds the count.
            lblGPSsatelites.Text = _Sensoriamento.Gps.NumeroSatelites.valor.ToString() + " satélites";
            // QualidadeFix is shown through its ToString; the designer default text "SemCorrecao"
            // is overwritten here.
            lblGPSFix.Text = _Sensoriamento.Gps.QualidadeFix.ToString();
            lblGPSprecisao.Text = $"Precisão: {_Sensoriamento.Gps.PrecisaoCm:0.00} cm";
            lblGPSvelocidade.Text = $"Vel.: {_Sensoriamento.Gps.Velocidade:0.00} km/h";
            lblGPSaltitude.Text = $"Altitude: {_Sensoriamento.Gps.Altitude:0.0} m";

            // Battery voltage and current are shown with two decimals, e.g. 41.237 V becomes
            // "41.24 v". RPM is rounded to a whole number, e.g. 44.6 becomes "45 rpm".
            lblTensao.Text = $"{_Sensoriamento.Bateria.TensaoInstantanea:0.00} v";
            lblCorrente.Text = $"{_Sensoriamento.Bateria.CorrenteInstantanea:0.00} A";
            lblRPM.Text = $"{_Sensoriamento.Movimentacao.RPMMedio:0} rpm";
            lblVelocidade.Text = $"{_Sensoriamento.Movimentacao.VelocidadeMedia:0.00}";

            var atuadorAtivado = (Variaveis.OperacaoEmAndamento.DispAtu.Dados.ConexaoAtiva) ? true : true;
            chbPulverizador.Enabled = atuadorAtivado;
            // When atuadorAtivado is false the box is also unchecked. That raises CheckedChanged,
            // which turns automatic spraying off in Controle.
            if (!atuadorAtivado)
            {
                chbPulverizador.Checked = false;
            }

            // Skipped while the previous soil-camera request is still pending, so slow responses
            // never pile up across 500 ms ticks.
            if (!ReqFrameCam)
            {
                _ = Task.Run(async () =>
                {
                    ReqFrameCam = true;

                    try
                    {
                        // Only the first soil camera gets a frame, from WeedWorkerService. Its
                        // panel is found by the name built in Load.
                        var frame = await WeedWorkerService.GetCameraFrame(CameraFrameType.Rgb);

                        // The await resumes on a pool thread, so the panel update is marshalled
                        // back with Invoke.
                        this.Invoke(new MethodInvoker(() => MostrarQuadro(FuncoesGlobais.FindControlRecursive<Panel>(flwCamerasSolo, "pnlCamSolo_" + Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo[0].Name), frame)));
                    }
                    finally
                    {
                        // Cleared in finally so a failed request or Invoke does not block the next
                        // tick's request. Exceptions from the discarded task are not observed
                        // here.
                        ReqFrameCam = false;
                    }
                });
            }

            if (!ReqFrameSnr)
            {
                _ = Task.Run(async () =>
                {
                    ReqFrameSnr = true;

                    try
                    {
                        // The street RGB frame and the segmentation frame are fetched in sequence
                        // under the single ReqFrameSnr guard.
                        var frame = await VisualWorkerService.GetCameraFrame(CameraFrameType.Rgb);

                        this.Invoke(new MethodInvoker(() => MostrarQuadro(pnlCameraRua, frame)));

                        var frame2 = await VisualWorkerService.GetCameraFrame(CameraFrameType.Segmentacao);

                        // The segmentation frame goes to the Detecção rua tab panel.
                        this.Invoke(new MethodInvoker(() => MostrarQuadro(pnlDeteccoesRua, frame2)));
                    }
                    finally
                    {
                        ReqFrameSnr = false;
                    }
                });
            }
        }

        /// <summary>
        /// Shows a camera frame in a panel, on the UI thread. The previous image is disposed first,
        /// so bitmaps from earlier frames are released; a missing frame, or one that fails to
        /// convert, leaves the panel without an image.
        /// </summary>
        private static void MostrarQuadro(Panel painel, OAKCameraFrameModel frame)
        {
            painel.BackgroundImage?.Dispose();

            try
            {
                // A null frame skips image() through ?. and leaves the panel with no image.
                painel.BackgroundImage = frame?.image();
            }
            catch
            {
                painel.BackgroundImage = null;
            }
        }
        #endregion

        #region DIRECIONAL

        /// <summary>
        /// Paint handlers for the four wheel panels are attached here rather than in the designer.
        /// Load calls this once; a second call would draw each panel twice per repaint.
        /// </summary>
        private void InicializarComandosDirecional()
        {
            pnlDir_DF.Paint += pnlDir_Paint;
            pnlDir_DT.Paint += pnlDir_Paint;
            pnlDir_EF.Paint += pnlDir_Paint;
            pnlDir_ET.Paint += pnlDir_Paint;
        }

        private void pnlDir_Paint(object sender, PaintEventArgs e)
        {
            DesenharGraficos(sender, e);
        }

        /// <summary>
        /// Draws one wheel module's steering dial and updates its two labels, all from the module
        /// whose ID matches the panel name.
        /// </summary>
        private void DesenharGraficos(object sender, PaintEventArgs e)
        {
            var painel = (Panel)sender;
            // "pnlDir_EF" yields "EF". That ID is matched against Modulo_ID and used to find
            // lblDir_EF and lblMov_EF inside the same panel.
            string ID = painel.Name.Replace("pnlDir_", "");

            var motor = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(m => m.Modulo_ID == ID);

            double angulo = motor.DirMotor.Angulo;

            var lbl = painel.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lblDir_" + ID);
            // The "000" format zero-pads and rounds, e.g. 7.6 becomes "008". The label then reads
            // like "EF 008º (…)" followed by SentidoReal.
            lbl.Text = ID + " " + angulo.ToString("000") + "º" + $" ({motor.DirMotor.SentidoReal.ToString()})";
            // Green means the steering motor reports Inicializado; red means it does not. The
            // drive-motor label below uses the same rule.
            lbl.ForeColor = (motor.DirMotor.Inicializado) ? Color.Green : Color.Red;

            var lblMov = painel.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lblMov_" + ID);
            lblMov.Text = $"{ID} {motor.MovMotor.Sentido} {motor.MovMotor.RPM_Roda} ({motor.MovMotor.CodigoAlarme})";
            lblMov.ForeColor = (motor.MovMotor.Inicializado) ? Color.Green : Color.Red;

            Graphics g = e.Graphics;
            // For the 150×162 designer panels the centre is (75, 81) and radius = min(75, 81) − 30
            // = 45. That leaves room for the needles and labels outside the circle.
            int centerX = painel.Width / 2;
            int centerY = painel.Height / 2;
            int radius = Math.Min(centerX, centerY) - 30;

            // Desenha a circunferência
            g.DrawEllipse(Pens.Black, centerX - radius, centerY - radius, 2 * radius, 2 * radius);

            // FRENTE (valor de setpoint)
            double anguloFrente_SP = (motor.DirMotor.Angulo_SP) * Math.PI / 180.0;
            // 0° points up and angles grow clockwise, hence sin for X and minus cos for Y on a
            // downward screen axis. The setpoint needle is 10 px longer than the radius, so 90°
            // with radius 45 ends at (75 + 55, 81) = (130, 81).
            int frenteX_SP = centerX + (int)((radius + 10) * Math.Sin(anguloFrente_SP));
            int frenteY_SP = centerY - (int)((radius + 10) * Math.Cos(anguloFrente_SP));

            // Desenha a linha da frente
            g.DrawLine(Pens.Green, centerX, centerY, frenteX_SP, frenteY_SP);

            // Indica sentido horário ou anti-horário
            int seta = 15;

            // A clockwise direction is drawn as a 15 px horizontal arrow to the right of the
            // needle tip, with two 5 px barbs. Anticlockwise mirrors it to the left.
            if (motor.DirMotor.Sentido_SP == Sentido.Horario)
            {
                Point p1_SP = new Point(frenteX_SP, frenteY_SP);
                Point p2_SP = new Point(frenteX_SP + seta, frenteY_SP);
                g.DrawLine(Pens.Green, p1_SP, p2_SP);
                Point p3_SP = new Point(frenteX_SP + seta - 5, frenteY_SP - 5);
                Point p4_SP = new Point(frenteX_SP + seta - 5, frenteY_SP + 5);
                g.DrawLine(Pens.Green, p2_SP, p3_SP);
                g.DrawLine(Pens.Green, p2_SP, p4_SP);
            }
            else // anti-horário
            {
                Point p1_SP = new Point(frenteX_SP, frenteY_SP);
                Point p2_SP = new Point(frenteX_SP - seta, frenteY_SP);
                g.DrawLine(Pens.Green, p1_SP, p2_SP);
                Point p3_SP = new Point(frenteX_SP - seta + 5, frenteY_SP - 5);
                Point p4_SP = new Point(frenteX_SP - seta + 5, frenteY_SP + 5);
                g.DrawLine(Pens.Green, p2_SP, p3_SP);
                g.DrawLine(Pens.Green, p2_SP, p4_SP);
            }

            // FRENTE
            double anguloFrente = (angulo) * Math.PI / 180.0;
            // The measured angle is drawn in red at the plain radius, so it sits inside the green
            // setpoint needle and both stay visible.
            int frenteX = centerX + (int)(radius * Math.Sin(anguloFrente));
            int frenteY = centerY - (int)(radius * Math.Cos(anguloFrente));

            // Desenha a linha da frente
            g.DrawLine(Pens.Red, centerX, centerY, frenteX, frenteY);

            // Indica sentido horário ou anti-horário
            if (motor.DirMotor.Sentido == Sentido.Horario)
            {
                Point p1 = new Point(frenteX, frenteY);
                Point p2 = new Point(frenteX + seta, frenteY);
                g.DrawLine(Pens.Red, p1, p2);
                Point p3 = new Point(frenteX + seta - 5, frenteY - 5);
                Point p4 = new Point(frenteX + seta - 5, frenteY + 5);
                g.DrawLine(Pens.Red, p2, p3);
                g.DrawLine(Pens.Red, p2, p4);
            }
            else // anti-horário
            {
                Point p1 = new Point(frenteX, frenteY);
                Point p2 = new Point(frenteX - seta, frenteY);
                g.DrawLine(Pens.Red, p1, p2);
                Point p3 = new Point(frenteX - seta + 5, frenteY - 5);
                Point p4 = new Point(frenteX - seta + 5, frenteY + 5);
                g.DrawLine(Pens.Red, p2, p3);
                g.DrawLine(Pens.Red, p2, p4);
            }

            /*== Indicadores de acionamento dos módulos ==*/
            int indicadorRaio = 5;
            Font indicadorFont = new Font(FontFamily.GenericSerif, 7);
            // Four markers sit on the circle at 0°, 90°, 180° and 270°, each labelled with its
            // angle.
            for (int i = 0; i < 4; i++)
            {
                double anguloIndicador = i * 90 * Math.PI / 180.0;
                int indX = centerX + (int)(radius * Math.Sin(anguloIndicador));
                int indY = centerY - (int)(radius * Math.Cos(anguloIndicador));
                Rectangle rec = new Rectangle(indX - indicadorRaio, indY - indicadorRaio, 2 * indicadorRaio, 2 * indicadorRaio);

                bool atuado = false;
                // A marker is bright red only when its angle compares equal to 0 with IN1_Atuado
                // set, or to Math.PI / 2 with IN2_Atuado set. Every other marker is dark red.
                if (anguloIndicador == 0 && motor.DirMotor.IN1_Atuado)
                {
                    atuado = true;
                }
                else if (anguloIndicador == Math.PI / 2.0 && motor.DirMotor.IN2_Atuado)
                {
                    atuado = true;
                }

                // A new brush per marker, disposed by using, since the colour depends on the
                // state.
                using (SolidBrush indicadorBrush = new SolidBrush(atuado ? Color.Red : Color.DarkRed))
                {
                    g.FillEllipse(indicadorBrush, rec);
                }

                /* Rótulo do indicador (opcional) */
                string txtIndicador = (i * 90).ToString() + "°";
                // Labels are offset by their measured size so each sits beside its marker. Top and
                // bottom labels are centred horizontally; the 90° label goes to the left and the
                // 270° label to the right, each offset by 12 px.
                SizeF sizeIndicador = g.MeasureString(txtIndicador, indicadorFont);
                float xIndicador = (float)indX;
                float yIndicador = (float)indY;
                float indicadorOffset = 12;
                if (anguloIndicador == 0)
                {
                    xIndicador -= sizeIndicador.Width / 2;
                    yIndicador -= sizeIndicador.Height - (indicadorOffset * 2);
                }
                else if (anguloIndicador == Math.PI / 2.0)
                {
                    xIndicador -= sizeIndicador.Width + indicadorOffset;
                    yIndicador -= sizeIndicador.Height / 2;
                }
                else if (anguloIndicador == Math.PI)
                {
                    xIndicador -= sizeIndicador.Width / 2;
                    yIndicador -= indicadorOffset * 2;
                }
                else if (anguloIndicador == 3 * Math.PI / 2.0)
                {
                    xIndicador += indicadorOffset;
                    yIndicador -= sizeIndicador.Height / 2;
                }
                g.DrawString(txtIndicador, indicadorFont, Brushes.Black, xIndicador, yIndicador);
            }
        }
        #endregion

        /// <summary>
        /// Draws the GPS heading onto the compass background with a −90 offset for
        /// DesenharInclinacao. Any exception is swallowed, leaving only the compass image.
        /// </summary>
        private void pnlAnguloGPS_Paint(object sender, PaintEventArgs e)
        {
            double anguloOrientacao = 0;

            try
            {
                anguloOrientacao = Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.OrientacaoReal;

                FuncoesGlobais.DesenharInclinacao((Panel)sender, e, (float)anguloOrientacao, -90);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Draws the IMU raw rotation and corrected rotation together with a −270 offset.
        /// Exceptions from the reading or the drawing are swallowed.
        /// </summary>
        private void pnlAnguloMagnetometro_Paint(object sender, PaintEventArgs e)
        {
            OperacaoSensoriamentoLogImuModel imu = Variaveis.OperacaoEmAndamento.Sensoriamento.IMU;
            try
            {
                double rotacao = imu.Rotacao;
                double correcao = imu.RotacaoCorrigida;

                FuncoesGlobais.DesenharInclinacao((Panel)sender, e, (float)rotacao, -270, (float)correcao);
            }
            catch
            {

            }
        }

        #region INFORMAÇÕES GERAIS
        /// <summary>
        /// Builds the grid from scratch: three columns and 38 fixed rows, whose positions are what
        /// AtualizarInformacoesGerais writes to.
        /// </summary>
        private void PopularInformacoesGerais()
        {
            // Clearing rows and columns lets a repeated call rebuild the grid instead of appending
            // duplicate columns.
            gridDados.Rows.Clear();
            gridDados.Columns.Clear();

            gridDados.Columns.Add("clDado", "Dado");
            gridDados.Columns.Add("clValor", "Valor");
            gridDados.Columns.Add("clUnidade", "Un");

            gridDados.Rows.Add("Tempo de Operação", "", "");
            gridDados.Rows.Add("Tempo em Movimento", "", "");
            gridDados.Rows.Add("Velocidade Média", "", "km/h");
            gridDados.Rows.Add("Distância Percorrida", "", "m");
            gridDados.Rows.Add("Nível de Bateria", "", @"%");
            gridDados.Rows.Add("Tensão da Bateria", "", "v");
            gridDados.Rows.Add("Corrente da Bateria", "", "A");
            gridDados.Rows.Add("Tempo Estimado Restante", "", "Min");
            gridDados.Rows.Add("Barramento 3V", "", "V");
            // Each power rail takes two rows with the same label, voltage then current, matching
            // the Tensao/Corrente pairs written by index.
            gridDados.Rows.Add("Barramento 3V", "", "mA");
            gridDados.Rows.Add("Barramento 5V", "", "V");
            gridDados.Rows.Add("Barramento 5V", "", "mA");
            gridDados.Rows.Add("Barramento 7,2V", "", "V");
            gridDados.Rows.Add("Barramento 7,2V", "", "mA");
            gridDados.Rows.Add("Barramento 12V", "", "V");
            gridDados.Rows.Add("Barramento 12V", "", "mA");
            gridDados.Rows.Add("Barramento 19V", "", "V");
            gridDados.Rows.Add("Barramento 19V", "", "mA");
            gridDados.Rows.Add("Barramento 24V", "", "V");
            gridDados.Rows.Add("Barramento 24V", "", "mA");
            gridDados.Rows.Add("Nível do Reservatório", "", "%");
            gridDados.Rows.Add("Volume do Reservatório", "", "L");
            gridDados.Rows.Add("Pressão da Linha", "", "psi");
            gridDados.Rows.Add("Potência na Bomba", "", "%");
            gridDados.Rows.Add("Vazão Instantanea", "", "mL/s");
            gridDados.Rows.Add("Vazão Media", "", "mL/s");
            gridDados.Rows.Add("Volume Vazado", "", "mL");
            // An empty spacer row at index 27 separates the electrical and sprayer values from the
            // IMU values.
            gridDados.Rows.Add("", "", "");
            gridDados.Rows.Add("Roll", "", "");
            gridDados.Rows.Add("Pitch", "", "");
            gridDados.Rows.Add("Yaw", "", "");
            gridDados.Rows.Add("Temperatura", "", "");
            gridDados.Rows.Add("Pressao", "", "");
            gridDados.Rows.Add("Altitude", "", "");
            gridDados.Rows.Add("Temperatura ET", "", "");
            gridDados.Rows.Add("Temperatura EF", "", "");
            gridDados.Rows.Add("Temperatura DT", "", "");
            gridDados.Rows.Add("Temperatura DF", "", "");
            
            // Fills the value column immediately so the grid is not blank until the first tick.
            AtualizarInformacoesGerais();
        }

        /// <summary>
        /// Writes value cells by fixed row index, 0 through 33, from the sensing snapshot and the
        /// current-sensor list.
        /// </summary>
        private void AtualizarInformacoesGerais()
        {
            // Only sensors whose Componente is sCOR are searched; each rail is then picked by its
            // ID.
            var sensoresCorrente = Variaveis.OperacaoEmAndamento.DispSen.Dados.Sensores.Where(x => x.Componente == S_Code.sCOR);

            // FirstOrDefault gives null when a rail's sensor is absent. The ?. chains below then
            // fall back to 0 and show "0.00".
            SensorModel Bat3V = sensoresCorrente.FirstOrDefault(x => x.ID == "AB3V");
            SensorModel Bat5V = sensoresCorrente.FirstOrDefault(x => x.ID == "AB5V");
            SensorModel Bat7V2 = sensoresCorrente.FirstOrDefault(x => x.ID == "AB7V2");
            SensorModel Bat12V = sensoresCorrente.FirstOrDefault(x => x.ID == "AB12V");
            SensorModel Bat19V= sensoresCorrente.FirstOrDefault(x => x.ID == "AB19V");
            SensorModel Bat24V = sensoresCorrente.FirstOrDefault(x => x.ID == "AB24V");

            OperacaoSensoriamentoLogModel _Sensoriamento = Variaveis.OperacaoEmAndamento.Sensoriamento;
            // The values are formatted with a 24-hour clock pattern, e.g. "01:05:09".
            gridDados.Rows[0].Cells[1].Value = _Sensoriamento.TempoDecorrido.ToString("HH:mm:ss");
            gridDados.Rows[1].Cells[1].Value = _Sensoriamento.Movimentacao.TempoMovimento.ToString("HH:mm:ss");
            gridDados.Rows[2].Cells[1].Value = _Sensoriamento.Movimentacao.VelocidadeMedia.ToString("0.00");
            gridDados.Rows[3].Cells[1].Value = _Sensoriamento.Trajetoria.DistanciaPercorrida.ToString("0.00");
            // The "00.00" format keeps at least two integer digits, e.g. 7.5 becomes "07.50".
            gridDados.Rows[4].Cells[1].Value = _Sensoriamento.Bateria.PorcentagemBateria.ToString("00.00");
            gridDados.Rows[5].Cells[1].Value = _Sensoriamento.Bateria.TensaoInstantanea.ToString("0.00");
            gridDados.Rows[6].Cells[1].Value = _Sensoriamento.Bateria.CorrenteInstantanea.ToString("0.00");
            gridDados.Rows[7].Cells[1].Value = _Sensoriamento.Bateria.TempoEstimadoRestanteMinutos.ToString("0.00");

            // The reading's valor is cast to dynamic so ToString("0.00") binds at run time to
            // whatever numeric type it holds. When the chain is null, ?? 0 supplies an int 0,
            // which prints "0.00".
            gridDados.Rows[8].Cells[1].Value = ((dynamic)(Bat3V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToString("0.00");
            gridDados.Rows[9].Cells[1].Value = ((dynamic)(Bat3V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToString("0.00");

            gridDados.Rows[10].Cells[1].Value = ((dynamic)(Bat5V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToString("0.00");
            gridDados.Rows[11].Cells[1].Value = ((dynamic)(Bat5V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToString("0.00");

            gridDados.Rows[12].Cells[1].Value = ((dynamic)(Bat7V2?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToString("0.00");
            gridDados.Rows[13].Cells[1].Value = ((dynamic)(Bat7V2?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToString("0.00");

            gridDados.Rows[14].Cells[1].Value = ((dynamic)(Bat12V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToString("0.00");
            gridDados.Rows[15].Cells[1].Value = ((dynamic)(Bat12V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToString("0.00");

            gridDados.Rows[16].Cells[1].Value = ((dynamic)(Bat19V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToString("0.00");
            gridDados.Rows[17].Cells[1].Value = ((dynamic)(Bat19V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToString("0.00");

            gridDados.Rows[18].Cells[1].Value = ((dynamic)(Bat24V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToString("0.00");
            gridDados.Rows[19].Cells[1].Value = ((dynamic)(Bat24V?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToString("0.00");

            gridDados.Rows[20].Cells[1].Value = _Sensoriamento.Atuador.PercentualReservatorio.ToString("00.00");
            // Reservoir volume keeps three decimals, unlike the other cells.
            gridDados.Rows[21].Cells[1].Value = _Sensoriamento.Atuador.VolumeReservatorio.ToString("0.000");
            gridDados.Rows[22].Cells[1].Value = _Sensoriamento.Atuador.PressaoLinha.ToString("0.00");
            gridDados.Rows[23].Cells[1].Value = _Sensoriamento.Atuador.LeituraPotenciaBomba.ToString("0.00");
            gridDados.Rows[24].Cells[1].Value = _Sensoriamento.Atuador.VazaoInstantanea.ToString("0.00");
            gridDados.Rows[25].Cells[1].Value = _Sensoriamento.Atuador.VazaoMedia.ToString("0.00");
            gridDados.Rows[26].Cells[1].Value = _Sensoriamento.Atuador.VolumeVazaoMl.ToString("0.00");

            // Keeps the spacer row blank.
            gridDados.Rows[27].Cells[1].Value = "";

            // The Roll row shows InclinacaoLateral, Pitch shows InclinacaoFrontal and Yaw shows
            // Rotacao, matching rows 28–30 built above.
            gridDados.Rows[28].Cells[1].Value = _Sensoriamento.IMU.InclinacaoLateral.ToString("0.00");
            gridDados.Rows[29].Cells[1].Value = _Sensoriamento.IMU.InclinacaoFrontal.ToString("0.00");
            gridDados.Rows[30].Cells[1].Value = _Sensoriamento.IMU.Rotacao.ToString("0.00");
            gridDados.Rows[31].Cells[1].Value = _Sensoriamento.IMU.Temperatura.ToString("0.00");
            gridDados.Rows[32].Cells[1].Value = _Sensoriamento.IMU.Pressao.ToString("0.00");
            gridDados.Rows[33].Cells[1].Value = _Sensoriamento.IMU.Altitude.ToString("0.00");
        }
        #endregion

        #region MAPAS
        private void InicializarMapa()
        {
            // Each load replaces the operation's Mapa with a new model bound to this form's
            // pnlMapa, so the map draws into the currently open form.
            Variaveis.OperacaoEmAndamento.Mapa = new MapasModel()
            {
                pnlMapa = pnlMapa
            };

            Variaveis.OperacaoEmAndamento.Mapa.CarregarMapaGPS();
        }
        #endregion
        #endregion

        #region PULVERIZADOR
        /// <summary>
        /// Sets the pressure setpoint and lays out one button and one command label per nozzle,
        /// spaced evenly across pnlAtuadores.
        /// </summary>
        private void PopularBicos()
        {
            DispositivosService<AtuadorModel> atuadorTemp = Variaveis.OperacaoEmAndamento.DispAtu;

            // The setpoint comes from Controle.PressaoLinha. NumericUpDown throws when the value
            // is outside 0–200, and a change raises ValueChanged, which sends a pump command.
            nudPressaoSP.Value = Convert.ToInt32(Variaveis.OperacaoEmAndamento.Controle.PressaoLinha);

            int panelWidth = pnlAtuadores.Width;
            int btnWidth = 40;
            // Spacing splits the width left over after 40 px slots into QuantidadeBicos + 1 gaps.
            // With 589 px and 4 nozzles it is (589 − 160) / 5 = 85. With zero nozzles the divisor
            // is 1 and the loop below does not run.
            int spacing = (panelWidth - (btnWidth * atuadorTemp.Dados.QuantidadeBicos)) / (atuadorTemp.Dados.QuantidadeBicos + 1);
            // For the 127 px panel this is (127 − 40) / 3 = 29, so buttons sit at y = 40 + 29 + 25
            // = 94.
            int yCenter = (pnlAtuadores.Height - btnWidth) / 3;

            for (int i = 0; i < atuadorTemp.Dados.QuantidadeBicos; i++)
            {
                // Slot i starts at spacing + i × (40 + spacing): 85 and 210 for the first two of
                // four nozzles.
                int xPos = spacing + i * (btnWidth + spacing);
                string bicoId = atuadorTemp.Dados.BicosPulverizadores[i].ID;
                // The button name "btn_" + ID is parsed back in btn_Click. The 75 px button is
                // centred on its 40 px slot, since (40 − 75) / 2 truncates to −17.
                Button btn = new Button
                {
                    Name = "btn_" + bicoId,
                    Size = new Size(75, 27),
                    Location = new Point(xPos + (btnWidth - 75) / 2, btnWidth + yCenter + 25),
                    Text = "Ligar"
                };
                // Removing before adding keeps exactly one Click subscription.
                btn.Click -= btn_Click; 
                btn.Click += btn_Click;
                // The label name "lblCmd_" + ID is looked up in btn_Click. The label sits at y =
                // 0, centred on the slot with a (40 − 110) / 2 = −35 offset.
                Label lblCmd = new Label
                {
                    Name = "lblCmd_" + bicoId,
                    Size = new Size(110, 15),
                    Location = new Point(xPos + (btnWidth - 110) / 2, 0),
                    Text = "Comando: Desligado"
                };

                pnlAtuadores.Controls.Add(btn);
                pnlAtuadores.Controls.Add(lblCmd);
            }
        }

        /// <summary>
        /// Sends the opposite of the nozzle's current ComandoAtuar, then refreshes the caption and
        /// label from ComandoAtuar as it reads after the send.
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            // The ID is recovered from the button name built in PopularBicos.
            string ID = btn.Name.Replace("btn_", "");

            var bicoTemp = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.FirstOrDefault(x => x.ID == ID);
            if (bicoTemp != null)
            {
                GeneralJoystick.EnviarComandoAtuador(S_Code.sBIC, !bicoTemp.ComandoAtuar, bicoTemp.ID);
                // First throws if the label is missing; PopularBicos always adds it alongside the
                // button.
                Label lblCmd = pnlAtuadores.Controls.OfType<Label>().First(x => x.Name == "lblCmd_" + ID);
                lblCmd.Text = "Comando: " + (bicoTemp.ComandoAtuar ? "Ligado" : "Desligado");
                btn.Text = (bicoTemp.ComandoAtuar ? "Desligar" : "Ligar");
            }
        }

        private void btnLigarBomba_Click(object sender, EventArgs e)
        {
            // Only the first pressurising pump is commanded.
            AtuadorBombaModel bomba = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault();
            GeneralJoystick.EnviarComandoAtuador(S_Code.sBMB, true, bomba.ID);
        }

        private void btnDesligarBomba_Click(object sender, EventArgs e)
        {
            AtuadorBombaModel bomba = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault();
            GeneralJoystick.EnviarComandoAtuador(S_Code.sBMB, false, bomba.ID);
        }

        /// <summary>
        /// Stores the new setpoint in Controle.PressaoLinha, then re-sends the pump command with
        /// its current on/off state. Fractional values are rounded by Convert.ToInt32.
        /// </summary>
        private void nudPressaoSP_ValueChanged(object sender, EventArgs e)
        {
            AtuadorBombaModel bomba = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault();
            Variaveis.OperacaoEmAndamento.Controle.PressaoLinha = Convert.ToInt32(((NumericUpDown)sender).Value);
            GeneralJoystick.EnviarComandoAtuador(S_Code.sBMB, bomba.ComandoAtuar, bomba.ID);
        }

        /// <summary>
        /// Builds a log-model view of each nozzle on every repaint and hands it, with the pump
        /// power flag, line pressure and actuated time, to AtuadorFuncoesGerais.DesenharAtuadores.
        /// </summary>
        private void pnlAtuadores_Paint(object sender, PaintEventArgs e)
        {
            AtuadorModel atuadorTemp = Variaveis.OperacaoEmAndamento.DispAtu.Dados;

            // The pump counts as powered when its Potencia reading's value is greater than zero,
            // compared dynamically.
            bool leituraTensaoBomba = ((dynamic)atuadorTemp.BombasPressurizadoras.FirstOrDefault()?
                                            .ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?
                                            .atual?.valor > 0);

            // StatusBico is true when the nozzle's EstadoLeitura reading equals Estado.Ligado;
            // Atuado mirrors the command flag ComandoAtuar.
            AtuadorFuncoesGerais.DesenharAtuadores(pnlAtuadores, e,
                atuadorTemp.BicosPulverizadores.Select(x => new AtuBicoSensoriamentoLogModel()
                {
                    ID = x.ID,
                    Atuacoes = x.Atuacoes,
                    Atuado = x.ComandoAtuar,
                    Comandar = x.Comandar,
                    Inicializado = x.Inicializado,
                    MediaNivelFluxo = x.MediaNivelFluxo,
                    Posicao = x.Posicao,
                    StatusBico = (dynamic)x.ValoresLeituras?.FirstOrDefault(y => y.funcao == FuncoesPinout.EstadoLeitura)?.atual?.valor == Estado.Ligado,
                    TempoAtuado = x.TempoAtuado
                }).ToList(),
                leituraTensaoBomba, atuadorTemp.PressaoLinha, atuadorTemp.TempoAtuado);
        }
        #endregion

        #region Métodos auxiliares
        private void cmbTipoMovimento_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Converts the list index straight to the enum, relying on the same value ordering
            // used when the list was filled in Load.
            Variaveis.OperacaoEmAndamento.Controle.TipoMovimento = (TipoMovimentoDirecional)cmbTipoMovimento.SelectedIndex;
        }

        private void chbPulverizador_CheckedChanged(object sender, EventArgs e)
        {
            // The flag is written to Controle first, then AtualizarDadosControleOperacao is called
            // with the updated control data.
            Variaveis.OperacaoEmAndamento.Controle.PulverizadorAutomatico = ((CheckBox)sender).Checked;
            HealthWorkerService.AtualizarDadosControleOperacao();
        }

        private void chbSonarAtivado_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        private void chbSonarDesvioAutomatico_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        private void chbMostrarGrade_CheckedChanged(object sender, EventArgs e)
        {
            // Sets the static KinectService.MostrarGrade flag from the sending checkbox.
            KinectService.MostrarGrade = ((CheckBox)sender).Checked;
        }
        #endregion
    }
}
