/*
 * Draws a local map on a WinForms panel by projecting GPS points onto a flat plane around the
 * robot's current position, scaled by pixelsPorMetro and shifted by the pan offset. AtualizarDados
 * stores the latest position, angles and point lists and asks for a repaint. The Paint handler
 * then draws the streets, fixed path, travelled path, actuator positions, MPC simulation and the
 * robot from that stored state. The mouse handlers change only the scale and offset, so the user's
 * view survives data updates. Nothing but the background is drawn until a position has been
 * supplied.
 */
using LanveVio.Models.Operadores;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace LanveVio.Models
{
    /// <summary>
    /// Mapa local desenhado no painel, centrado na posição atual do robô (leste à direita, norte
    /// para cima). A roda do mouse aproxima/afasta em torno do cursor, arrastar move o mapa e o
    /// duplo clique volta ao centro.
    /// </summary>
    public class MapaDinamicoModel
    {
        private readonly Panel pnlMapa;
        private float pixelsPorMetro = 10f;
        private PointF deslocamento = PointF.Empty;
        private Point? pontoArraste;

        private float anguloCaminho;
        private float anguloCarro;
        private GPSModel posicaoAtual;
        private List<PontoTrajetoriaModel> trajetoria;
        private List<PontoTrajetoriaModel> trajetoriaFixa;
        private List<GPSModel> posicoesAtuadores;
        private List<List<GPSModel>> trajetoriaMapa;
        private List<MPCSimulacaoModel> simulacaoMPC;

        public MapaDinamicoModel(Form form, Panel pnl)
        {
            pnlMapa = pnl;

            // DoubleBuffered is protected on Control, so it is set through reflection; without it,
            // the frequent full repaints would flicker.
            typeof(Panel).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pnlMapa, true);
            pnlMapa.Paint += pnlMapa_Paint;
            pnlMapa.Resize += (s, e) => pnlMapa.Invalidate();
            pnlMapa.MouseDown += (s, e) => pontoArraste = e.Location;
            pnlMapa.MouseUp += (s, e) => pontoArraste = null;
            pnlMapa.MouseMove += pnlMapa_MouseMove;
            pnlMapa.MouseDoubleClick += (s, e) => { deslocamento = PointF.Empty; pnlMapa.Invalidate(); };
            // Marking the event handled keeps the wheel message from passing on to the parent
            // window, so the form handler below does not apply a second zoom.
            pnlMapa.MouseWheel += (s, e) => { Zoom(e.Delta, e.Location); ((HandledMouseEventArgs)e).Handled = true; };
            // Com o foco em outro controle a roda chega ao formulário; vale se o cursor está sobre o mapa.
            form.MouseWheel += (s, e) =>
            {
                // Control.MousePosition is in screen coordinates; PointToClient converts it to the
                // panel coordinates that Zoom expects.
                Point local = pnlMapa.PointToClient(Control.MousePosition);
                if (pnlMapa.Visible && pnlMapa.ClientRectangle.Contains(local))
                {
                    Zoom(e.Delta, local);
                }
            };
        }

        /// <summary>
        /// The lists are stored by reference, not copied. Any of them may be null, and Paint draws
        /// a null list as empty. Only a null posicaoAtual stops drawing altogether.
        /// </summary>
        public void AtualizarDados(VisualWorkerModel operadorVisual, float anguloCaminho, float anguloCarro, GPSModel posicaoAtual, List<PontoTrajetoriaModel> trajetoria, List<PontoTrajetoriaModel> trajetoriaFixa, List<GPSModel> posicoesAtuadores, List<List<GPSModel>> trajetoriaMapa, List<MPCSimulacaoModel> simulacaoMPC)
        {
            this.anguloCaminho = anguloCaminho;
            this.anguloCarro = anguloCarro;
            this.posicaoAtual = posicaoAtual;
            this.trajetoria = trajetoria;
            this.trajetoriaFixa = trajetoriaFixa;
            this.posicoesAtuadores = posicoesAtuadores;
            this.trajetoriaMapa = trajetoriaMapa;
            this.simulacaoMPC = simulacaoMPC;

            pnlMapa.Invalidate();
        }

        private void Zoom(int delta, Point cursor)
        {
            // The in and out factors are inverses, so one notch in and one out restore the scale.
            // A zero delta counts as zooming out, and the result is kept within 0.2 to 200 px/m.
            float fator = delta > 0 ? 1.25f : 0.8f;
            float novaEscala = (float)FuncoesMatematicas.Clamp(pixelsPorMetro * fator, 0.2f, 200f);
            // The ratio uses the clamped scale, so at either limit it is 1 and the offset does not
            // change.
            float razao = novaEscala / pixelsPorMetro;
            // Cursor position relative to the panel centre, the same frame as deslocamento. For
            // example, with the cursor 100 px right of centre, offset 0 and zoom in: ratio 1.25,
            // new offset 100 - 100*1.25 = -25. The world point that was at 100 px now sits at 125
            // - 25 = 100 px.
            float cx = cursor.X - pnlMapa.Width / 2f;
            float cy = cursor.Y - pnlMapa.Height / 2f;

            // O ponto sob o cursor continua sob o cursor depois da mudança de escala.
            deslocamento = new PointF(cx - (cx - deslocamento.X) * razao, cy - (cy - deslocamento.Y) * razao);
            pixelsPorMetro = novaEscala;
            pnlMapa.Invalidate();
        }

        private void pnlMapa_MouseMove(object sender, MouseEventArgs e)
        {
            // Panning happens only while the left button is held after a MouseDown. The anchor is
            // moved on every step, so each move adds only the distance since the previous one.
            if (pontoArraste == null || e.Button != MouseButtons.Left)
            {
                return;
            }

            deslocamento = new PointF(deslocamento.X + e.X - pontoArraste.Value.X, deslocamento.Y + e.Y - pontoArraste.Value.Y);
            pontoArraste = e.Location;
            pnlMapa.Invalidate();
        }

        private PointF Converter(GPSModel ponto)
        {
            // Flat-earth approximation for short distances: the longitude difference is scaled by
            // the cosine of the current latitude, and both differences are multiplied by the
            // Earth's radius to give metres east and north of the robot.
            double leste = FuncoesMatematicas.GrausParaRadianos(ponto.Longitude - posicaoAtual.Longitude) * GPSUtils.RaioDaTerra * Math.Cos(FuncoesMatematicas.GrausParaRadianos(posicaoAtual.Latitude));
            double norte = FuncoesMatematicas.GrausParaRadianos(ponto.Latitude - posicaoAtual.Latitude) * GPSUtils.RaioDaTerra;

            // Screen Y grows downward, so north is subtracted. The robot itself always lands at
            // the panel centre plus the pan offset.
            return new PointF(
                pnlMapa.Width / 2f + deslocamento.X + (float)(leste * pixelsPorMetro),
                pnlMapa.Height / 2f + deslocamento.Y - (float)(norte * pixelsPorMetro));
        }

        private void DesenharLinha(Graphics g, Pen caneta, IEnumerable<GPSModel> pontos)
        {
            // Null points are skipped, so a line joins their neighbours directly. DrawLines needs
            // at least two points, so an empty or single-point list draws nothing.
            PointF[] pts = pontos?.Where(x => x != null).Select(Converter).ToArray();
            if (pts != null && pts.Length > 1)
            {
                g.DrawLines(caneta, pts);
            }
        }

        private void pnlMapa_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Clearing happens before the null check, so the panel shows only its background until
            // the first position arrives.
            g.Clear(pnlMapa.BackColor);

            if (posicaoAtual == null)
            {
                return;
            }

            // Pens are disposed after each paint. The actuator pen is one metre wide at the
            // current scale, but never thinner than 2 px.
            using (Pen penRuas = new Pen(Color.LightGray, 3f))
            using (Pen penFixa = new Pen(Color.RoyalBlue, 1.5f) { DashStyle = DashStyle.Dash })
            using (Pen penPercorrida = new Pen(Color.DarkGray, 1f))
            using (Pen penAtuadores = new Pen(Color.FromArgb(160, Color.ForestGreen), Math.Max(2f, pixelsPorMetro)))
            using (Pen penMPC = new Pen(Color.DarkOrange, 2f))
            using (Pen penCaminho = new Pen(Color.Blue, 2f))
            {
                // Later lines are drawn over earlier ones: streets at the bottom, then the fixed
                // path, travelled path, actuators, MPC, and the robot on top.
                foreach (List<GPSModel> rua in trajetoriaMapa ?? new List<List<GPSModel>>())
                {
                    DesenharLinha(g, penRuas, rua);
                }
                DesenharLinha(g, penFixa, trajetoriaFixa?.Select(x => x.Posicao));
                DesenharLinha(g, penPercorrida, trajetoria?.Select(x => x.Posicao));
                DesenharLinha(g, penAtuadores, posicoesAtuadores);
                DesenharLinha(g, penMPC, simulacaoMPC?.Select(x => new GPSModel { Latitude = x.latitude, Longitude = x.longitude }));

                // Robô: triângulo apontado pelo ângulo do carro; linha azul no ângulo do caminho (0 = norte, horário).
                PointF robo = Converter(posicaoAtual);
                GraphicsState estado = g.Save();
                g.TranslateTransform(robo.X, robo.Y);
                // GDI+ rotates clockwise in degrees, and the line points toward negative Y (up),
                // so 0 means north.
                g.RotateTransform(anguloCaminho);
                g.DrawLine(penCaminho, 0, 0, 0, -30);
                // Rotations accumulate, so subtracting the path angle leaves a total of
                // anguloCarro. For example, with a path angle of 30 and a car angle of 45, this
                // rotates by 15, for 45 in total.
                g.RotateTransform(anguloCarro - anguloCaminho);
                g.FillPolygon(Brushes.Red, new[] { new PointF(0, -12), new PointF(7, 8), new PointF(-7, 8) });
                // Restoring the saved state keeps the rotation from affecting the scale label
                // drawn next.
                g.Restore(estado);
            }

            // Drawn in untransformed panel coordinates at the top-left corner.
            g.DrawString($"{pixelsPorMetro:0.0} px/m", pnlMapa.Font, Brushes.Black, 4, 4);
        }
    }
}
