using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace LanveVio.Models
{
    /// <summary>
    /// Control para desenhar bboxes AABB em vista top-down (X à frente, Y à esquerda no mundo).
    /// No desenho, X é o pixel horizontal que decresce com Y_mundo, e X_mundo é o pixel vertical (invertido).
    /// </summary>
    public class TopDownBboxView : Control
    {
        /// <summary>
        /// Owned by the control and replaced as a whole by SetBboxes; OnPaint reads it only on the
        /// UI thread.
        /// </summary>
        private readonly List<LivoxBboxModel> _boxes = new List<LivoxBboxModel>();

        /// <summary>Escala: pixels por metro.</summary>
        [Category("Layout"), Description("Pixels por metro na projeção top-down.")]
        public float PixelsPerMeter { get; set; } = 120f;

        /// <summary>Margem externa (pixels).</summary>
        [Category("Layout"), Description("Margem (px) nas bordas do desenho.")]
        public int PaddingPx { get; set; } = 18;

        /// <summary>Exibe grade de referência em metros.</summary>
        [Category("Aparência"), Description("Desenhar grade a cada 1 m.")]
        public bool ShowGrid { get; set; } = true;

        /// <summary>Exibe rótulos (normalmente só o tamanho: W×D×H).</summary>
        [Category("Aparência"), Description("Desenhar rótulos (tamanho e distância) sobre as bboxes.")]
        public bool ShowLabels { get; set; } = true;

        /// <summary>Cor das bboxes.</summary>
        [Category("Aparência"), Description("Cor base das bboxes.")]
        public Color BboxColor { get; set; } = Color.Lime;

        /// <summary>Cor da grade.</summary>
        [Category("Aparência"), Description("Cor da grade.")]
        public Color GridColor { get; set; } = Color.FromArgb(60, 200, 200, 200);

        /// <summary>Cor de fundo.</summary>
        [Category("Aparência"), Description("Cor do fundo.")]
        public Color BackColorAlt { get; set; } = Color.Black;

        /// <summary>Trunca visualmente até este range de X à frente.</summary>
        [Category("Layout"), Description("Alcance visual para frente (metros). O zero fica no robô.")]
        public float RangeForwardMeters { get; set; } = 12f;

        /// <summary>Trunca visualmente até este range de X atrás (puro visual).</summary>
        [Category("Layout"), Description("Alcance visual para trás (metros).")]
        public float RangeBackwardMeters { get; set; } = 1.5f;

        /// <summary>Alcance lateral em Y para cada lado do robô.</summary>
        [Category("Layout"), Description("Alcance lateral (metros) para cada lado.")]
        public float RangeSideMeters { get; set; } = 4f;

        public TopDownBboxView()
        {
            // Double buffering avoids flicker on each Invalidate. ResizeRedraw repaints on resize,
            // so the origin, which depends on Width and Height, is always recomputed.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Font = new Font("Segoe UI", 9f, FontStyle.Regular);
        }

        /// <summary>Atualiza as bboxes a serem desenhadas e repinta.</summary>
        public void SetBboxes(IEnumerable<LivoxBboxModel> boxes)
        {
            // The list is cleared before the null check, so passing null empties the view rather
            // than keeping the old boxes.
            _boxes.Clear();
            if (boxes != null) _boxes.AddRange(boxes);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // Fundo
            g.Clear(BackColorAlt);

            var w = Width;
            var h = Height;
            // The robot sits PaddingPx above the bottom edge. The forward range is not fitted to
            // the height, so a tall range can run past the top.
            var margemInferior = PaddingPx;

            // Ponto do robô (X=0, Y=0) no centro-inferior.
            var origin = new PointF(w / 2f, h - margemInferior);

            // Desenha grade
            if (ShowGrid) DrawGrid(g, origin);

            // Desenha robô
            DrawRobot(g, origin);

            var pen = new Pen(BboxColor, 2f);
            var brush = new SolidBrush(BboxColor);

            // Desenha cada bbox: AABB top-down é retângulo simples.
            foreach (var b in _boxes)
            {
                // Cantos do AABB no mundo (XY):
                float xmin = (float)(b.cx - b.d / 2.0);
                // d is the extent along world X (forward) and w the extent along Y. For cx=3, d=1
                // this gives X from 2.5 to 3.5 m.
                float xmax = (float)(b.cx + b.d / 2.0);
                float ymin = (float)(b.cy - b.w / 2.0);
                float ymax = (float)(b.cy + b.w / 2.0);

                // Mapeamento mundo->pixel
                var p1 = WorldToScreen(origin, xmin, ymin);
                // Because world X maps to pixels going upward, p2 (xmax) has the smaller pixel Y.
                // The Min/Abs below turn the two corners into a positive-size rectangle.
                var p2 = WorldToScreen(origin, xmax, ymax);

                // Garante retângulo normalizado em pixels
                float left = Math.Min(p1.X, p2.X);
                float top = Math.Min(p1.Y, p2.Y);
                float rw = Math.Abs(p2.X - p1.X);
                float rh = Math.Abs(p2.Y - p1.Y);

                // Pula se fora da área visível
                if (left > w || left + rw < 0 || top > h || top + rh < 0)
                    continue;

                // Boxes only partly on screen still reach here; GDI+ clips whatever falls outside
                // the control.
                g.DrawRectangle(pen, left, top, rw, rh);

                // Marcador do centro (apenas referência visual)
                var centerPx = WorldToScreen(origin, (float)b.cx, (float)b.cy);
                g.FillEllipse(brush, centerPx.X - 2, centerPx.Y - 2, 4, 4);

                if (ShowLabels)
                {
                    string label =
                        $"W×D×H = {b.w:0.00}×{b.d:0.00}×{b.h:0.00} m   dXY={b.dist_xy_m:0.00} m";
                    // The label sits 18 px above the box top, so for boxes near the top edge it
                    // can be cut off.
                    DrawLabel(g, label, left, top - 18);
                }
            }
        }

        private void DrawGrid(Graphics g, PointF originPx)
        {
            // At 120 px/m, the default 12 m forward range spans 1440 px above the origin.
            float stepPx = PixelsPerMeter;
            float maxForward = RangeForwardMeters * stepPx;
            float maxBackward = RangeBackwardMeters * stepPx;
            float maxSide = RangeSideMeters * stepPx;

            var penMinor = new Pen(GridColor, 1f);
            var penMajor = new Pen(System.Drawing.Color.FromArgb(100, 220, 220, 220), 1.8f);
            var penAxis = new Pen(System.Drawing.Color.FromArgb(160, 180, 180, 255), 2f);

            // linhas horizontais (metros em X)
            int mTras = (int)Math.Floor(-RangeBackwardMeters);
            int mFrente = (int)Math.Ceiling(RangeForwardMeters);
            // Runs from floor(-back) to ceil(forward). With 1.5 m and 12 m that is -2..12, so
            // lines can extend up to one metre beyond the configured ranges.
            for (int m = mTras; m <= mFrente; m++)
            {
                float y = originPx.Y - m * stepPx;
                // C# % keeps the sign of the dividend, and -5 % 5 == 0, so negative multiples of 5
                // also get the major pen and a label.
                var pen = (m % 5 == 0) ? penMajor : penMinor;
                g.DrawLine(pen, originPx.X - maxSide, y, originPx.X + maxSide, y);
                if (m % 5 == 0)
                    DrawTinyText(g, $"{m} m", originPx.X + maxSide - 32, y - 10);
            }

            // linhas verticais (metros em Y)
            int left = (int)Math.Floor(-RangeSideMeters);
            int right = (int)Math.Ceiling(RangeSideMeters);
            for (int m = left; m <= right; m++)
            {
                float x = originPx.X - m * stepPx;
                var pen = (m % 5 == 0) ? penMajor : penMinor;
                g.DrawLine(pen, x, originPx.Y + maxBackward, x, originPx.Y - maxForward);
                // The 0 m label is skipped here because the horizontal loop already prints "0 m"
                // on the same axis line.
                if (m % 5 == 0 && m != 0)
                    DrawTinyText(g, $"{m} m", x + 4, originPx.Y - maxForward + 6);
            }

            // eixos através do robô
            g.DrawLine(penAxis, originPx.X, originPx.Y, originPx.X, originPx.Y - maxForward);
            g.DrawLine(penAxis, originPx.X, originPx.Y, originPx.X, originPx.Y + maxBackward);
            g.DrawLine(penAxis, originPx.X - maxSide, originPx.Y, originPx.X + maxSide, originPx.Y);
        }

        private void DrawRobot(Graphics g, PointF originPx)
        {
            // Size is in fixed pixels and does not scale with PixelsPerMeter.
            float r = 10f; // tamanho em px
            var penRobot = new Pen(Color.Cyan, 3);
            var brushRobot = new SolidBrush(Color.FromArgb(60, Color.Cyan));

            // círculo do robô
            g.FillEllipse(brushRobot, originPx.X - r, originPx.Y - r, 2 * r, 2 * r);
            g.DrawEllipse(penRobot, originPx.X - r, originPx.Y - r, 2 * r, 2 * r);

            // setinha indicando frente (para cima, pois X_mundo é vertical invertido)
            PointF tip = new PointF(originPx.X, originPx.Y - r - 6);
            PointF left = new PointF(originPx.X - 6, originPx.Y - r + 10);
            PointF right = new PointF(originPx.X + 6, originPx.Y - r + 10);
            var brushNose = new SolidBrush(Color.Cyan);
            g.FillPolygon(brushNose, new[] { tip, left, right });
        }

        private void DrawLabel(Graphics g, string text, float x, float y)
        {
            var f = this.Font;
            var size = g.MeasureString(text, f);
            var rect = new RectangleF(x, y, size.Width + 8, size.Height + 4);
            var back = new SolidBrush(Color.FromArgb(160, 0, 0, 0));
            var border = new Pen(Color.FromArgb(200, 255, 255, 255), 1f);
            var txt = new SolidBrush(Color.White);
            g.FillRectangle(back, rect);
            g.DrawRectangle(border, rect.X, rect.Y, rect.Width, rect.Height);
            g.DrawString(text, f, txt, rect.X + 4, rect.Y + 2);
        }

        private void DrawTinyText(Graphics g, string text, float x, float y)
        {
            // The tick font is one point smaller than the control font, but never below 8 pt.
            var f = new Font(this.Font.FontFamily, Math.Max(8, this.Font.Size - 1), FontStyle.Regular);
            var brush = new SolidBrush(Color.FromArgb(160, 230, 230, 230));
            g.DrawString(text, f, brush, x, y);
        }

        /// <summary>
        /// Converte coordenadas do mundo (X à frente, Y à esquerda) em pixels:
        /// - X_world (vertical) cresce para cima -> invertendo o eixo vertical
        /// - Y_world (horizontal) cresce para a esquerda
        /// </summary>
        private PointF WorldToScreen(PointF originPx, float x_m, float y_m)
        {
            // Positive world Y is drawn to the left of the origin. With origin (400,582) at 120
            // px/m, x=2, y=1 maps to (280,342).
            float px = originPx.X - y_m * PixelsPerMeter; // Y_mundo -> eixo horizontal (para a esquerda)
            float py = originPx.Y - x_m * PixelsPerMeter; // X_mundo -> invertido (para cima)
            return new PointF(px, py);
        }
    }
}
