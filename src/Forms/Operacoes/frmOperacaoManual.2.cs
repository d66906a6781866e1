/*
 * Drives the manual-operation screen. It mirrors the shared Variaveis.OperacaoEmAndamento state
 * into labels, a data grid, custom-drawn panels and camera images, and turns user clicks into
 * control values and actuator commands. Load builds the dynamic controls (ground-camera panels,
 * nozzle buttons and grid rows) and only then starts tmrLeitura. Each tick refreshes the text,
 * invalidates the drawn panels so their Paint handlers redraw from the same shared state, and
 * requests camera frames without awaiting them. Two flags keep at most one frame request per
 * camera source in flight. Grid rows are addressed by fixed index, so PopularInformacoesGerais and
 * AtualizarInformacoesGerais must stay in step.
 */
using LanveVio.Comum;
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Models.Ruas;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using Microsoft.Kinect;
using SharpDX.DirectInput;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Int32 = System.Int32;
using Timer = System.Threading.Timer;
using TimerCallback = System.Threading.TimerCallback;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmOperacaoManual : Form
    {
        /// <summary>
        /// Turns on double buffering for the form and for each panel that is redrawn or gets a new
        /// background image on every tick, so repeated Invalidate calls and image swaps do not
        /// flicker. SetStyle is protected on Control, which is why each panel is reached through
        /// GetMethod with NonPublic and Instance binding flags instead of a direct call.
        /// </summary>
        public frmOperacaoManual()
        {
            InitializeComponent();

            // Habilita o Double Buffering no próprio Form
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
                                     | ControlStyles.OptimizedDoubleBuffer, true);

            // (Opcional) Habilita o Double Buffering em cada Panel.
            // Panels não possuem a propriedade DoubleBuffered no design-time,
            // mas podemos forçar via Reflection em runtime, se desejado:
            pnlAtuadores.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(pnlAtuadores, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlAnguloGPS.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(pnlAnguloGPS, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlAnguloMagnetometro.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(pnlAnguloMagnetometro, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlDir_DF.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(pnlDir_DF, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlDir_DT.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(pnlDir_DT, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlDir_EF.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(pnlDir_EF, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlDir_ET.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(pnlDir_ET, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlDeteccoesRua.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(pnlDeteccoesRua, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            // pnlCameraRua needs the same styles because AtualizarImagemPainel replaces its
            // BackgroundImage with every frame.
            pnlCameraRua.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(pnlCameraRua, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });
        }

        #region Propriedades de trabalho

        /// <summary>
        /// Periodic driver for tmrLeitura_Tick. It is created and started at the end of Load and
        /// disposed in FormClosing.
        /// </summary>
        AsyncTaskTimerModel tmrLeitura;

        /// <summary>
        /// True while AtualizarCameraSolo has a frame request pending. The tick skips a new request
        /// until the finally block clears the flag, so slow frame calls never stack up.
        /// </summary>
        bool ReqFrameCam = false;
        /// <summary>
        /// Same guard for AtualizarCameraCaminho and pnlCameraRua.
        /// </summary>
        bool ReqFrameSnr = false;

        #endregion

        #region Eventos do form
        private void frmOperacaoManual_Load(object sender, EventArgs e)
        {
            cmbTipoMovimento.Items.Clear();
            cmbTipoMovimento.Items.AddRange(Enum.GetNames(typeof(TipoMovimentoDirecional)));
            // The combo lists the enum names in the order Enum.GetNames returns them (sorted by
            // underlying value), and the index is set straight from the enum's integer value. This
            // line and cmbTipoMovimento_SelectedIndexChanged both rely on the values running 0, 1,
            // 2… with no gaps. Setting SelectedIndex raises SelectedIndexChanged, which writes the
            // same value back to Controle.TipoMovimento.
            cmbTipoMovimento.SelectedIndex = (int)Variaveis.OperacaoEmAndamento.Controle.TipoMovimento;

            // Cria uma câmera para cada sensor disponivel no flowlayout panel
            flwCamerasSolo.Controls.Clear();
            // Creates one black, zoom-laid-out panel per ground camera, named "pnlCamSolo_" plus
            // the camera's Name. AtualizarCameraSolo finds its target by that exact name, so the
            // two prefixes must match.
            for (int i = 0; i < Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo.Count(); i++)
            {
                Panel nPanel = new Panel
                {
                    Name = "pnlCamSolo_" + Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo[i].Name,
                    Width = 290,
                    Height = 166,
                    BackgroundImageLayout = ImageLayout.Zoom,
                    BackColor = Color.Black,
                };
                nPanel.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(nPanel, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });
                flwCamerasSolo.Controls.Add(nPanel);
            }

            // Setting Checked from the saved parameters raises CheckedChanged when the value
            // differs. The handler writes the value straight back, so the round trip leaves the
            // parameters unchanged.
            chbPulverizador.Checked = Variaveis.OperacaoEmAndamento.Parametros.Controle.PulverizadorAutomatico;
            chbSonarAtivado.Checked = Variaveis.OperacaoEmAndamento.Parametros.Controle.SonarAtivado;

            // Order matters here. The paint handlers must be attached and the grid rows created
            // before tmrLeitura starts, because every tick invalidates those panels and writes
            // into fixed grid row indexes.
            InicializarComandosDirecional();
            PopularInformacoesGerais();
            InicializarMapa();
            PopularBicos();


            tmrLeitura = new AsyncTaskTimerModel("tmrLeitura", tmrLeitura_Tick, 500, this, 60000);
            tmrLeitura.Start();
        }

        private void frmOperacaoManual_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer is disposed before the operation is finalized. FinalizarOperacao is queued
            // on the thread pool and not awaited, so closing the form does not wait for it to
            // finish.
            tmrLeitura.Dispose();
            Task.Run(async () => await Variaveis.OperacaoEmAndamento.FinalizarOperacao());
        }

        /// <summary>
        /// The button's Text is the only record of whether an operation is running: "Finalizar
        /// Operação" means running, and any other text means stopped. This handler runs on the UI
        /// thread, so each Invoke executes synchronously. Because the Task.Run calls are not
        /// awaited, the final text is set right after the start or finish call is scheduled, not
        /// after it completes.
        /// </summary>
        private void btnIniciarOperacao_Click(object sender, EventArgs e)
        {
            if (btnIniciarOperacao.Text == "Finalizar Operação")
            {
                btnIniciarOperacao.Invoke((MethodInvoker)(() =>
                {
                    btnIniciarOperacao.Text = "Finalizando...";
                    btnIniciarOperacao.Enabled = false;
                }));

                Task.Run(async () => await Variaveis.OperacaoEmAndamento.FinalizarOperacao());

                btnIniciarOperacao.Invoke((MethodInvoker)(() =>
                {
                    btnIniciarOperacao.Text = "Iniciar Operação";
                    btnIniciarOperacao.Enabled = true;
                }));
            }
            else
            {
                btnIniciarOperacao.Invoke((MethodInvoker)(() =>
                {
                    btnIniciarOperacao.Text = "Iniciando...";
                    btnIniciarOperacao.Enabled = false;
                }));

                // OperacaoLiberada gates the start. When it is false, ErroOperacaoLiberada is
                // shown and the button is restored so the user can try again.
                if (Variaveis.OperacaoEmAndamento.OperacaoLiberada)
                {
                    Task.Run(async () => await Variaveis.OperacaoEmAndamento.IniciarOperacao());

                    btnIniciarOperacao.Invoke((MethodInvoker)(() =>
                    {
                        btnIniciarOperacao.Text = "Finalizar Operação";
                        btnIniciarOperacao.Enabled = true;
                    }));
                }
                else
                {
                    btnIniciarOperacao.Invoke((MethodInvoker)(() =>
                    {
                        MessageBox.Show(Variaveis.OperacaoEmAndamento.ErroOperacaoLiberada, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        btnIniciarOperacao.Text = "Iniciar Operação";
                        btnIniciarOperacao.Enabled = true;
                    }));
                }
            }
        }

        /// <summary>
        /// Runs once per timer period. The whole body shares one catch that swallows every
        /// exception, so a throw on any line (for example from a missing bus or module) skips the
        /// rest of that tick, camera requests included, and the next tick simply tries again.
        /// </summary>
        async Task tmrLeitura_Tick()
        {
            try
            {
                this.Text = Variaveis.OperacaoEmAndamento.TextoFormOperacao("Manual");

                // Invalidate only queues repaints. The Paint handlers read the shared state later,
                // when Windows processes those repaints.
                pnlDir_DF.Invalidate();
                pnlDir_DT.Invalidate();
                pnlDir_EF.Invalidate();
                pnlDir_ET.Invalidate();
                pnlAtuadores.Invalidate();
                pnlAnguloGPS.Invalidate();
                pnlAnguloMagnetometro.Invalidate();

                AtualizarInformacoesGerais();

                OperacaoSensoriamentoLogModel _Sensoriamento = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura;

                lblDistanciaEsquerda.Text = "Distancia Esq: " + _Sensoriamento.Trajetoria.DistanciaEsquerda.ToString("0.00") + " cm";
                lblDistanciaDireita.Text = "Distancia Dir: " + _Sensoriamento.Trajetoria.DistanciaDireita.ToString("0.00") + " cm";

                lblGPSsatelites.Text = _Sensoriamento.Gps.NumeroSatelites.ToString() + " satélites";
                // The prefix is "N " when NTRIP is active and "B " otherwise, followed by the
                // correction age and the fix quality, matching the designer placeholder "B 0,8:
                // SemCorrecao".
                lblGPSFix.Text = (_Sensoriamento.Gps.Ntrip_ativado ? "N " : "B ") + _Sensoriamento.Gps.IdadeCorrecao.ToString() + ": " + _Sensoriamento.Gps.QualidadeFix.ToString();
                lblGPSprecisao.Text = "Precisão: " + _Sensoriamento.Gps.PrecisaoCm.ToString("0.00") + " cm";
                lblGPSvelocidade.Text = "Vel.: " + _Sensoriamento.Gps.Velocidade.ToString("0.00") + " km/h";
                lblGPSaltitude.Text = "Altitude: " + _Sensoriamento.Gps.Altitude.ToString("0.0") + " m";

                lblTensao.Text = _Sensoriamento.Bateria.TensaoInstantanea.ToString("0.00") + " v";
                lblCorrente.Text = _Sensoriamento.Bateria.CorrenteInstantanea.ToString("0.00") + " A";
                lblRPM.Text = _Sensoriamento.Movimentacao.RPMMedio.ToString("0") + " rpm";
                // VelocidadeMedia is multiplied by 3.6 to show km/h next to lblKmh, which treats
                // it as m/s: 2.5 becomes "9.00" (using the current culture's decimal separator).
                lblVelocidade.Text = (_Sensoriamento.Movimentacao.VelocidadeMedia * 3.6).ToString("0.00");

                // When the actuator device is disconnected, the automatic-sprayer box is disabled
                // and cleared. Clearing it raises CheckedChanged, which sets
                // Parametros.Controle.PulverizadorAutomatico to false, so reconnecting does not
                // switch automatic spraying back on by itself.
                bool atuadorAtivado = Variaveis.OperacaoEmAndamento.DispAtu.Dados.Conectado;
                chbPulverizador.Enabled = atuadorAtivado;
                if (!atuadorAtivado)
                {
                    chbPulverizador.Checked = false;
                }

                // The sonar box follows the same rule, keyed on the visual operator module
                // reporting Operante.
                bool sonarAtivado = (Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.OperadorVisual.Status == StatusModulo.Operante);
                chbSonarAtivado.Enabled = sonarAtivado;
                if (!sonarAtivado)
                {
                    chbSonarAtivado.Checked = false;
                }

                // The frame methods are started without await, so the tick does not wait for them.
                // The flags make a tick skip any source whose previous request has not finished.
                if (!ReqFrameCam)
                    AtualizarCameraSolo();

                if (!ReqFrameSnr)
                    AtualizarCameraCaminho();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the flag before the first await and clears it in finally, so a failed request still
        /// releases the guard. Only the panel of the first ground camera receives the Debug frame.
        /// When the service returns null, the old image is disposed and the panel's background
        /// becomes null.
        /// </summary>
        async Task AtualizarCameraSolo()
        {
            ReqFrameCam = true;
            try
            {
                var frame = await WeedWorkerService.GetCameraFrame(CameraFrameType.Debug);
                var pnl = flwCamerasSolo.FindControlRecursive<Panel>("pnlCamSolo_" + Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo[0].Name);

                AtualizarImagemPainel(pnl, frame?.image());
            }
            finally
            {
                ReqFrameCam = false;
            }
        }
        /// <summary>
        /// Same pattern for the path camera: one pending request at most, with the Debug frame
        /// going into pnlCameraRua.
        /// </summary>
        async Task AtualizarCameraCaminho()
        {
            ReqFrameSnr = true;
            try
            {
                var frameRgb = await VisualWorkerService.GetCameraFrame(CameraFrameType.Debug);

                AtualizarImagemPainel(pnlCameraRua, frameRgb?.image());
            }
            finally
            {
                ReqFrameSnr = false;
            }
        }

        /// <summary>
        /// After an await the code may resume off the UI thread, so the method re-posts itself with
        /// BeginInvoke until it runs on the panel's thread. The old BackgroundImage is disposed
        /// before the new one is assigned, which means the panel owns every image passed in, and
        /// callers must not use an image after handing it over. A null panel does nothing.
        /// </summary>
        void AtualizarImagemPainel(Panel panel, Image novaImagem)
        {
            if (panel?.InvokeRequired ?? false)
            {
                panel.BeginInvoke(new Action(() => AtualizarImagemPainel(panel, novaImagem)));
            }
            else
            {
                panel?.BackgroundImage?.Dispose();
                if (panel != null) panel.BackgroundImage = novaImagem;
            }
        }
        #endregion

        #region Funções
        /// <summary>
        /// All four wheel panels share one handler, and DesenharGraficos tells them apart by panel
        /// name. The names pnlDir_DF, pnlDir_DT, pnlDir_EF and pnlDir_ET must therefore match
        /// Modulo_ID values and the lblDir_/lblMov_ label names.
        /// </summary>
        void InicializarComandosDirecional()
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
        /// Draws one wheel module: two status labels, a circle, a green line toward Angulo_SP and a
        /// red line toward AnguloDriver, each ending in a horizontal arrow for the rotation sense,
        /// plus four end-stop LEDs. If no module matches the ID, Modulo is null and the first
        /// member access throws inside this paint call.
        /// </summary>
        void DesenharGraficos(object sender, PaintEventArgs e)
        {
            Panel pnlDir = (Panel)sender;

            // Extrai o ID do nome do painel: "pnlDir_DT" -> "DT"
            string ID = pnlDir.Name.Replace("pnlDir_", "");

            ModuloMvdModel Modulo = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(m => m.Modulo_ID == ID);

            double rSP = Modulo.DirMotor.AnguloDriver;
            double r = Modulo.DirMotor.AnguloReal;
            Label lblDir = pnlDir.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lblDir_" + ID);
            // For example, ID "DT" with AnguloDriver 45 and AnguloReal 43.5 gives "DT 45.0º
            // (43.5º)" followed by SentidoReal. The label is green when the direction motor is
            // initialized and red otherwise.
            lblDir.Text = $"{ID} {rSP:0.0}º ({r:0.0}º) {Modulo.DirMotor.SentidoReal}";
            lblDir.ForeColor = Modulo.DirMotor.Inicializado ? Color.Green : Color.Red;

            Label lblMov = pnlDir.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lblMov_" + ID);
            lblMov.Text = $"{ID} {Modulo.MovMotor.Sentido} {Modulo.MovMotor.RPM_Roda} ({Modulo.MovMotor.CodigoAlarme})";
            lblMov.ForeColor = Modulo.MovMotor.Inicializado ? Color.Green : Color.Red;

            Graphics g = e.Graphics;
            // For the 150 x 162 designer panels, centerX = 75, centerY = 81 and radius = min(75,
            // 81) - 30 = 45.
            int centerX = pnlDir.Width / 2;
            int centerY = pnlDir.Height / 2;

            // Raio principal (um pouco menor para caber a seta e o LED)
            int radius = Math.Min(centerX, centerY) - 30;

            // ======================================================
            // 1) Desenhar a circunferência do círculo
            // ======================================================
            g.DrawEllipse(Pens.Black, centerX - radius, centerY - radius, 2 * radius, 2 * radius);

            // ======================================================
            // 2) Desenhar a seta do sentido de movimento SP
            // ======================================================
            double rad = (Modulo.DirMotor.Angulo_SP) * Math.PI / 180;
            // Angles run clockwise from the top: x uses the sine and y subtracts the cosine
            // because screen Y grows downward. The setpoint line is 10 px longer than the radius,
            // so Angulo_SP = 90 with radius 45 gives spX = 75 + 55 = 130 and spY = 81, a line
            // pointing right.
            int spX = centerX + (int)((radius + 10) * Math.Sin(rad));
            int spY = centerY - (int)((radius + 10) * Math.Cos(rad));

            g.DrawLine(Pens.Green, centerX, centerY, spX, spY);

            // ======================================================
            // 3) Desenhar a seta do sentido de movimento SP

            int arrowLength = 15;
            // A 15 px horizontal stroke at the line's end points right for Horario and left for
            // any other Sentido_SP value. Its two 5 px head strokes start 5 px back from the tip.
            if (Modulo.DirMotor.Sentido_SP == Sentido.Horario)
            {
                Point baseArrow1 = new Point(spX, spY);
                Point tipArrow1 = new Point(spX + arrowLength, spY);
                g.DrawLine(Pens.Green, baseArrow1, tipArrow1);

                Point arrowHead1 = new Point(spX + arrowLength - 5, spY - 5);
                Point arrowHead2 = new Point(spX + arrowLength - 5, spY + 5);
                g.DrawLine(Pens.Green, tipArrow1, arrowHead1);
                g.DrawLine(Pens.Green, tipArrow1, arrowHead2);
            }
            else
            {
                Point baseArrow1 = new Point(spX, spY);
                Point tipArrow1 = new Point(spX - arrowLength, spY);
                g.DrawLine(Pens.Green, baseArrow1, tipArrow1);

                Point arrowHead1 = new Point(spX - arrowLength + 5, spY - 5);
                Point arrowHead2 = new Point(spX - arrowLength + 5, spY + 5);
                g.DrawLine(Pens.Green, tipArrow1, arrowHead1);
                g.DrawLine(Pens.Green, tipArrow1, arrowHead2);
            }

            // ======================================================
            // 4) Desenhar a seta do sentido de movimento REAL
            // ======================================================
            rad = rSP * Math.PI / 180;

            // The red line uses rSP (AnguloDriver) and ends exactly on the circle. That makes it
            // 10 px shorter than the green line, so both stay visible when the angles are equal.
            int endX = centerX + (int)(radius * Math.Sin(rad));
            int endY = centerY - (int)(radius * Math.Cos(rad));

            g.DrawLine(Pens.Red, centerX, centerY, endX, endY);

            // This arrow follows Modulo.DirMotor.Sentido and uses the same geometry as the green
            // one.
            if (Modulo.DirMotor.Sentido == Sentido.Horario)
            {
                Point baseArrow1 = new Point(endX, endY);
                Point tipArrow1 = new Point(endX + arrowLength, endY);
                g.DrawLine(Pens.Red, baseArrow1, tipArrow1);

                Point arrowHead1 = new Point(endX + arrowLength - 5, endY - 5);
                Point arrowHead2 = new Point(endX + arrowLength - 5, endY + 5);
                g.DrawLine(Pens.Red, tipArrow1, arrowHead1);
                g.DrawLine(Pens.Red, tipArrow1, arrowHead2);
            }
            else
            {
                Point baseArrow1 = new Point(endX, endY);
                Point tipArrow1 = new Point(endX - arrowLength, endY);
                g.DrawLine(Pens.Red, baseArrow1, tipArrow1);

                Point arrowHead1 = new Point(endX - arrowLength + 5, endY - 5);
                Point arrowHead2 = new Point(endX - arrowLength + 5, endY + 5);
                g.DrawLine(Pens.Red, tipArrow1, arrowHead1);
                g.DrawLine(Pens.Red, tipArrow1, arrowHead2);
            }

            // ======================================================
            // 5) Desenhar LEDs de fim de curso (0°, 90°, 180°, 270°)
            // ======================================================
            int ledRadius = 5;

            Font fontArc = new Font(FontFamily.GenericSerif, 7);

            // Os quatro ângulos "mestre": 0°, 90°, 180°, 270°
            for (int k = 0; k < 4; k++)
            {
                // k = 0..3 gives 0, 90, 180 and 270 degrees. With radius 45 the LEDs sit at (75,
                // 36), (120, 81), (75, 126) and (30, 81): top, right, bottom and left. The (int)
                // casts drop the tiny floating remainders of values such as sin(π) to zero.
                double ledRad = (k * 90) * Math.PI / 180;

                int ledX = centerX + (int)(radius * Math.Sin(ledRad));
                int ledY = centerY - (int)(radius * Math.Cos(ledRad));

                // Retângulo que envolve o LED
                Rectangle ledRect = new Rectangle(ledX - ledRadius, ledY - ledRadius, 2 * ledRadius, 2 * ledRadius);

                // Desenhar o LED como um pequeno círculo vermelho
                bool atuado = false;
                // Exact equality works here because ledRad and the comparison value are computed
                // with the same arithmetic. IN1_Atuado lights the 0° LED and IN2_Atuado lights the
                // 90° LED; the 180° and 270° LEDs have no input and stay dark red.
                if (ledRad == 0 && Modulo.DirMotor.IN1_Atuado)
                {
                    atuado = true;
                }
                else if (ledRad == (90 * Math.PI / 180) && Modulo.DirMotor.IN2_Atuado)
                {
                    atuado = true;
                }

                using (SolidBrush ledBrush = new SolidBrush(atuado ? Color.Red : Color.DarkRed))
                {
                    g.FillEllipse(ledBrush, ledRect);
                }

                // O texto do ângulo ("0°, 90°, 180°, 270°")
                string angleText = (k * 90).ToString() + "°";

                //-------------------------------------
                // 5.1) Calcular tamanho do texto
                //-------------------------------------
                SizeF textSize = g.MeasureString(angleText, fontArc);

                //-------------------------------------
                // 5.2) Definir margem do texto
                //-------------------------------------
                float baseMargin = 12f;
                float totalMargin = baseMargin;

                //-------------------------------------
                // 5.3) Posição do texto
                //-------------------------------------
                float textX = ledX;
                float textY = ledY;

                // Each label is pushed toward the circle's center, using margin 12 and text height
                // h. The top LED's label lands at ledY - h + 24, below the LED. The right LED's
                // label ends 12 px to its left. The bottom LED's label starts 24 px above it. The
                // left LED's label starts 12 px to its right.
                if (ledRad == 0)
                {
                    // Abaixo do LED
                    textX -= textSize.Width / 2;
                    textY -= (textSize.Height) - (totalMargin * 2);
                }
                else if (ledRad == (90 * Math.PI / 180))
                {
                    // À esquerda do LED
                    textX -= textSize.Width + totalMargin;
                    textY -= (textSize.Height / 2);
                }
                else if (ledRad == (180 * Math.PI / 180))
                {
                    // Acima do LED
                    textX -= (textSize.Width / 2);
                    textY -= (totalMargin * 2);
                }
                else if (ledRad == (270 * Math.PI / 180))
                {
                    // À direita do LED
                    textX += totalMargin;
                    textY -= (textSize.Height / 2);
                }

                // Desenha o texto
                g.DrawString(angleText, fontArc, Brushes.Black, textX, textY);
            }
        }


        #region Gráfico do GPS e Magnetometro
        /// <summary>
        /// Drawing errors are swallowed, so a missing reading leaves only the compass background
        /// for that repaint. OrientacaoReal is drawn as the angle and AnguloCarroDefinido as
        /// angleAutomacao through the shared DesenharInclinacao, with offset -90.
        /// </summary>
        private void pnlAnguloGPS_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                double angleGPS = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps.OrientacaoReal;
                double angleAutomacao = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps.AnguloCarroDefinido;

                FuncoesGlobais.DesenharInclinacao((Panel)sender, e, (float)angleGPS, angleOffset: -90, angleAutomacao: (float)angleAutomacao);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same drawing helper for the IMU: Rotacao is the angle, RotacaoCorrigida is
        /// angleAutomacao, and the offset is -270.
        /// </summary>
        private void pnlAnguloMagnetometro_Paint(object sender, PaintEventArgs e)
        {
            OperacaoSensoriamentoLogImuModel imu = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.IMU;

            try
            {
                double angle = imu.Rotacao;
                double angleAutomacao = imu.RotacaoCorrigida;
                FuncoesGlobais.DesenharInclinacao((Panel)sender, e, (float)angle, angleOffset: -270, angleAutomacao: (float)angleAutomacao);
            }
            catch
            {
            }

        }
        #endregion


        /// <summary>
        /// Rebuilds the grid from scratch. The row order here is the contract with
        /// AtualizarInformacoesGerais, which writes by fixed index: rows 0-3 are motion, 4-8
        /// battery, 9-20 voltage and current pairs per bus, 21-34 reservoir and pump, 35 a blank
        /// spacer, and 36-41 IMU. Inserting or reordering a row shifts every later index, and the
        /// change must be mirrored there.
        /// </summary>
        void PopularInformacoesGerais()
        {
            try
            {
                gridDados.Rows.Clear();
                gridDados.Columns.Clear();

                gridDados.Columns.Add("clDado", "Dado");
                gridDados.Columns.Add("clValor", "Valor");
                gridDados.Columns.Add("clUnidade", "Un");

                gridDados.Rows.Add("Tempo de Operação", "", "");
                gridDados.Rows.Add("Tempo em Movimento", "", "");
                gridDados.Rows.Add("Velocidade Média", "", "km/h");
                gridDados.Rows.Add("Distância Percorrida", "", "m");

                gridDados.Rows.Add("Nível de Bateria", "", "%");
                gridDados.Rows.Add("Tensão da Bateria", "", "v");
                gridDados.Rows.Add("Corrente da Bateria", "", "A");
                gridDados.Rows.Add("Tempo Estimado Restante", "", "Hrs");
                gridDados.Rows.Add("Distancia Estimada Restante", "", "m");
                gridDados.Rows.Add("Barramento 3V", "", "V");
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
                gridDados.Rows.Add("Litro por Metro", "", "L");
                gridDados.Rows.Add("Litro por Minuto", "", "L");
                gridDados.Rows.Add("Tempo Estimado Restante", "", "Hrs");
                gridDados.Rows.Add("Distancia Estimada Restante", "", "m");
                gridDados.Rows.Add("Pressão da Linha", "", "psi");
                gridDados.Rows.Add("Potência na Bomba", "", "%");
                gridDados.Rows.Add("Vazão Instantanea", "", "mL/s");
                gridDados.Rows.Add("Vazão Media", "", "mL/s");
                gridDados.Rows.Add("Volume Vazado", "", "mL");
                gridDados.Rows.Add("Angulo Barra Esquerda", "", "°");
                gridDados.Rows.Add("Angulo Barra Direita", "", "°");
                gridDados.Rows.Add("Angulo Barra Altura", "", "°");

                gridDados.Rows.Add("", "", "");

                // Roll, Pitch and Yaw are filled from InclinacaoLateral, InclinacaoFrontal and
                // Rotacao, in that order.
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

                // The first fill happens here, inside this method's catch. If it fails at startup,
                // the value cells stay empty until a tick succeeds.
                AtualizarInformacoesGerais();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes only column 1 (Valor) and assumes the rows created by PopularInformacoesGerais
        /// exist; otherwise Rows[n] throws.
        /// </summary>
        void AtualizarInformacoesGerais()
        {
            OperacaoSensoriamentoLogModel _Dados = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura;
            var Barramentos = _Dados.Bateria.Barramentos;

            // Tempos e movimento
            gridDados.Rows[0].Cells[1].Value = _Dados.TempoDecorrido.ToString("HH:mm:ss");      // Tempo decorrido total
            gridDados.Rows[1].Cells[1].Value = _Dados.Movimentacao.TempoMovimento.ToString("HH:mm:ss"); // Tempo de movimento
            gridDados.Rows[2].Cells[1].Value = (_Dados.Movimentacao.VelocidadeMedia * 3.6).ToString("0.00"); // km/h
            gridDados.Rows[3].Cells[1].Value = _Dados.Trajetoria.DistanciaPercorrida.ToString("0.00");      // m

            // Bateria e Barramentos
            gridDados.Rows[4].Cells[1].Value = _Dados.Bateria.PercentualBateria.ToString("0.00");       // %
            gridDados.Rows[5].Cells[1].Value = _Dados.Bateria.TensaoInstantanea.ToString("0.00");       // V
            gridDados.Rows[6].Cells[1].Value = _Dados.Bateria.CorrenteInstantanea.ToString("0.00");     // A
            // TimeSpan's hh field holds the hours within a day. So 90 minutes shows "01:30:00",
            // but 1500 minutes (1 day and 1 hour) shows "01:00:00".
            gridDados.Rows[7].Cells[1].Value = TimeSpan.FromMinutes(_Dados.Bateria.TempoEstimadoRestanteMinutos).ToString(@"hh\:mm\:ss"); // Tempo estimado restante (hh:mm:ss)
            gridDados.Rows[8].Cells[1].Value = _Dados.Bateria.DistanciaEstimadaRestanteMetros.ToString("0.00");                            // Distancia estimada restante (m)

            // Each bus row pair is looked up by a fixed ID. If an ID is missing, FirstOrDefault
            // returns null and reading Tensao throws, ending this update at that row.
            gridDados.Rows[9].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB3V").Tensao.ToString("0.00");
            gridDados.Rows[10].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB3V").Corrente.ToString("0.00");

            gridDados.Rows[11].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB5V").Tensao.ToString("0.00");
            gridDados.Rows[12].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB5V").Corrente.ToString("0.00");

            gridDados.Rows[13].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB7V2").Tensao.ToString("0.00");
            gridDados.Rows[14].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB7V2").Corrente.ToString("0.00");

            gridDados.Rows[15].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB12V").Tensao.ToString("0.00");
            gridDados.Rows[16].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB12V").Corrente.ToString("0.00");

            gridDados.Rows[17].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB19V").Tensao.ToString("0.00");
            gridDados.Rows[18].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB19V").Corrente.ToString("0.00");

            gridDados.Rows[19].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB24V").Tensao.ToString("0.00");
            gridDados.Rows[20].Cells[1].Value = Barramentos.FirstOrDefault(x => x.ID == "AB24V").Corrente.ToString("0.00");


            // Reservatório e Bomba
            gridDados.Rows[21].Cells[1].Value = _Dados.Atuador.PercentualReservatorio.ToString("0.00");    // %
            gridDados.Rows[22].Cells[1].Value = _Dados.Atuador.VolumeReservatorio.ToString("0.000");       // L
            gridDados.Rows[23].Cells[1].Value = _Dados.Atuador.LPorMetro.ToString("0.000");                // L/m
            gridDados.Rows[24].Cells[1].Value = _Dados.Atuador.LPorMinuto.ToString("0.000");               // L/min
            gridDados.Rows[25].Cells[1].Value = TimeSpan.FromMinutes(_Dados.Atuador.TempoEstimadoRestanteMinutos).ToString(@"hh\:mm\:ss"); // hh:mm:ss
            gridDados.Rows[26].Cells[1].Value = _Dados.Atuador.DistanciaEstimadaRestanteMetros.ToString("0.00");                            // m
            gridDados.Rows[27].Cells[1].Value = _Dados.Atuador.PressaoLinha.ToString("0.00");              // psi
            gridDados.Rows[28].Cells[1].Value = _Dados.Atuador.LeituraPotenciaBomba.ToString("0.00");      // %
            gridDados.Rows[29].Cells[1].Value = _Dados.Atuador.VazaoInstantanea.ToString("0.00");          // mL/s
            gridDados.Rows[30].Cells[1].Value = _Dados.Atuador.VazaoMedia.ToString("0.00");                // mL/s
            gridDados.Rows[31].Cells[1].Value = _Dados.Atuador.VolumeVazaoMl.ToString("0.00");             // mL
            gridDados.Rows[32].Cells[1].Value = _Dados.Atuador.AnguloBarraEsquerda.ToString("0.00");       // °
            gridDados.Rows[33].Cells[1].Value = _Dados.Atuador.AnguloBarraDireita.ToString("0.00");        // °
            gridDados.Rows[34].Cells[1].Value = _Dados.Atuador.AnguloBarraAltura.ToString("0.00");         // °

            // IMU
            gridDados.Rows[35].Cells[1].Value = "";

            gridDados.Rows[36].Cells[1].Value = _Dados.IMU.InclinacaoLateral.ToString("0.00");
            gridDados.Rows[37].Cells[1].Value = _Dados.IMU.InclinacaoFrontal.ToString("0.00");
            gridDados.Rows[38].Cells[1].Value = _Dados.IMU.Rotacao.ToString("0.00");
            gridDados.Rows[39].Cells[1].Value = _Dados.IMU.Temperatura.ToString("0.00");
            gridDados.Rows[40].Cells[1].Value = _Dados.IMU.Pressao.ToString("0.00");
            gridDados.Rows[41].Cells[1].Value = _Dados.IMU.Altitude.ToString("0.00");
        }

        void InicializarMapa()
        {
            // Hands pnlMapa to a new MapasModel stored on the shared operation, replacing any
            // previous map object, and then loads the GPS map into it.
            Variaveis.OperacaoEmAndamento.Mapa = new MapasModel
            {
                pnlMapa = pnlMapa
            };
            Variaveis.OperacaoEmAndamento.Mapa.CarregarMapaGPS();
        }


        #region Bicos
        /// <summary>
        /// Builds one command button and one label per nozzle inside pnlAtuadores.
        /// pnlAtuadores_Paint draws the rest of the nozzle view on the same panel.
        /// </summary>
        void PopularBicos()
        {
            DispositivosService<AtuadorModel> Atu = Variaveis.OperacaoEmAndamento.DispAtu;

            // Setting Value raises nudPressaoSP_ValueChanged when the value differs, which stores
            // it and resends the pump command. NumericUpDown throws ArgumentOutOfRangeException
            // outside its 0 to 200 range, so AtuPressaoLinha must fall within that range.
            nudPressaoSP.Value = Convert.ToInt32(Variaveis.OperacaoEmAndamento.Parametros.Controle.AtuPressaoLinha);

            // Definir parâmetros de layout
            int panelWidth = pnlAtuadores.Width;
            int buttonWidth = 40;
            // QtdBicos overrides the equipment default when it is set. BicosPulverizadores is
            // indexed by i, so it must hold at least this many entries.
            int totalBicos = Variaveis.OperacaoEmAndamento.Parametros.QtdBicos ?? VariaveisEquipamento.QuantidadeBicosPulverizadores;
            // Spaces totalBicos slots of 40 px with equal gaps. With the 589 px panel and 4
            // nozzles, spacing = (589 - 160) / 5 = 85 (integer division), the slots start at 85,
            // 210, 335 and 460, and topPosition = (127 - 40) / 3 = 29. With zero nozzles the loop
            // does not run.
            int spacing = (panelWidth - (buttonWidth * totalBicos)) / (totalBicos + 1);

            int topPosition = (pnlAtuadores.Height - buttonWidth) / 3;

            // Loop para adicionar botões e labels ao pnlAtuadores
            for (int i = 0; i < totalBicos; i++)
            {
                // The 75 px button and the 110 px label are centered on the 40 px slot. (40 - 75)
                // / 2 truncates to -17 and (40 - 110) / 2 = -35, so slot 85 puts the button at x =
                // 68, y = 40 + 29 + 25 = 94, and the label at x = 50, y = 0.
                int horizontalPosition = spacing + (i * (buttonWidth + spacing)); // Posição horizontal dos botões e labels

                // Criar nome do bico com base na posição correspondente
                string ID = Atu.Dados.BicosPulverizadores[i].ID;

                // Criar o botão
                Button btn = new Button
                {
                    Name = "btn_" + ID,
                    Size = new Size(75, 27),
                    Location = new Point(horizontalPosition + ((buttonWidth - 75) / 2), buttonWidth + topPosition + 25),
                    Text = "Ligar"
                };
                // Removing the handler before adding it keeps exactly one subscription; on a new
                // button the removal does nothing.
                btn.Click -= btn_Click;
                btn.Click += btn_Click;

                // Criar o label
                Label lblCommand = new Label
                {
                    Name = "lblCmd_" + ID,
                    Size = new Size(110, 15),
                    Location = new Point(horizontalPosition + ((buttonWidth - 110) / 2), 0),
                    Text = "Comando: Desligado"
                };

                // Adicionar o botão e o label ao pnlAtuadores
                pnlAtuadores.Controls.Add(btn);
                pnlAtuadores.Controls.Add(lblCommand);
            }
        }

        /// <summary>
        /// The nozzle ID comes from the button name set in PopularBicos. The new command is the
        /// inverse of the device's current ComandoAtuar, not of the button text, so the button
        /// follows the device state. Controle.BicosAtuados must hold an entry with the same ID or
        /// the assignment throws. The label lookup uses First, which throws if the matching lblCmd_
        /// label is gone.
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;

            string ID = btn.Name.Replace("btn_", "");

            AtuadorBicoModel Bico = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores
                                    .FirstOrDefault(x => x.ID == ID);

            if (Bico != null)
            {
                bool _comando = !Bico.ComandoAtuar;

                // Define o atuador como "atuado".
                Variaveis.OperacaoEmAndamento.Controle.BicosAtuados.FirstOrDefault(x => x.ID == Bico.ID).ComandoAtuar = _comando;

                // Monta o comando de acionar
                GeneralJoystick.EnviarComandoAtuador(S_Code.sBIC, Bico.ID, _comando);

                var lblCommand = pnlAtuadores.Controls.OfType<Label>().First(x => x.Name == "lblCmd_" + ID);

                lblCommand.Text = "Comando: " + (_comando ? "Ligado" : "Desligado");
                btn.Text = _comando ? "Desligar" : "Ligar";
            }
        }

        private void btnLigarBomba_Click(object sender, EventArgs e)
        {
            // Only the first pump is used. The control flag is set before the command is sent;
            // with no pump, Atu is null and the command line throws.
            AtuadorBombaModel Atu = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault();

            Variaveis.OperacaoEmAndamento.Controle.BombaAtuada = true;

            GeneralJoystick.EnviarComandoAtuador(S_Code.sBMB, Atu.ID, true);
        }

        private void btnDesligarBomba_Click(object sender, EventArgs e)
        {
            AtuadorBombaModel Atu = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault();

            Variaveis.OperacaoEmAndamento.Controle.BombaAtuada = false;

            GeneralJoystick.EnviarComandoAtuador(S_Code.sBMB, Atu.ID, false);
        }

        private void nudPressaoSP_ValueChanged(object sender, EventArgs e)
        {
            // The new setpoint is stored in the parameters before the pump command is resent with
            // the pump's current ComandoAtuar, so the on/off state does not change. This handler
            // also runs when PopularBicos sets Value during Load.
            AtuadorBombaModel Atu = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault();

            Variaveis.OperacaoEmAndamento.Parametros.Controle.AtuPressaoLinha = Convert.ToInt32(nudPressaoSP.Value);
            GeneralJoystick.EnviarComandoAtuador(S_Code.sBMB, Atu.ID, Atu.ComandoAtuar);
        }

        /// <summary>
        /// Repainted on every tick. The pump counts as on only when the first pump's Potencia
        /// reading has a current value above zero; any null along the chain makes the lifted
        /// comparison false. Each nozzle is copied into a log model whose StatusBico is true only
        /// when its EstadoLeitura reading equals Estado.Ligado.
        /// </summary>
        private void pnlAtuadores_Paint(object sender, PaintEventArgs e)
        {
            AtuadorModel Atu = Variaveis.OperacaoEmAndamento.DispAtu.Dados;

            bool bombaEstaLigada = Atu.BombasPressurizadoras.FirstOrDefault()?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?.atual?.valor > 0;

            AtuadorFuncoesGerais.DesenharAtuadores(
                pnlAtuadores: pnlAtuadores,
                e: e,
                Bicos: Atu.BicosPulverizadores.Select(x => new AtuBicoSensoriamentoLogModel()
                {
                    ID = x.ID,
                    Atuacoes = x.Atuacoes,
                    Atuado = x.ComandoAtuar,
                    Comandar = x.Comandar,
                    Inicializado = x.Inicializado,
                    StatusBico = x.ValoresLeituras?.FirstOrDefault(y => y.funcao == FuncoesPinout.EstadoLeitura)?.atual?.valor == Estado.Ligado,
                    MediaNivelFluxo = x.MediaNivelFluxo,
                    TempoAtuado = x.TempoAtuado,
                    Posicao = x.Posicao,
                }).ToList(),
               bombaLigada: bombaEstaLigada,
               pressaoLinha: Atu.PressaoLinha,
               tempoAtuado: Atu.TempoAtuado
           );
        }
        #endregion


        private void cmbTipoMovimento_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps SelectedIndex to the enum by position, the inverse of the cast done in Load.
            Variaveis.OperacaoEmAndamento.Controle.TipoMovimento = (TipoMovimentoDirecional)cmbTipoMovimento.SelectedIndex;
        }

        private void chbPulverizador_CheckedChanged(object sender, EventArgs e)
        {
            // This handler also fires when the tick clears the box after the actuator disconnects,
            // so the stored parameter always follows the box.
            Variaveis.OperacaoEmAndamento.Parametros.Controle.PulverizadorAutomatico = ((CheckBox)sender).Checked;
        }

        private void chbSonarAtivado_CheckedChanged(object sender, EventArgs e)
        {
            Variaveis.OperacaoEmAndamento.Parametros.Controle.SonarAtivado = ((CheckBox)sender).Checked;
        }

        private void chbSonarDesvioAutomatico_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chbMostrarGrade_CheckedChanged(object sender, EventArgs e)
        {
            KinectService.MostrarGrade = ((CheckBox)sender).Checked;
        }
        #endregion
    }
}
