/*
 * Draws a front-facing view of boxes inside a WinForms control. Each box's cy is the horizontal
 * axis, its cz is the vertical axis, and its cx depth sets the drawing order and, optionally, the
 * opacity. SetBboxes replaces the shared box list and requests a repaint. OnPaint then draws, in
 * order, the optional grid, a fixed-size robot marker and every visible box with a centre dot and
 * an optional label. All world-to-pixel conversions measure from an origin at the bottom centre of
 * the control, raised by PaddingPx, and use the same PixelsPerMeter scale on both axes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace LanveVio.Models
{
    /// <summary>
    /// Visão FRONTAL (olhando para +X): mostra o plano (Y à esquerda/direita, Z cima)
    /// e usa a profundidade X para ordenar as caixas.
    /// Opcionalmente aplica desvanecimento de alpha conforme a distância em X.
    /// </summary>
    public class FrontalBboxView : Control
    {
        /// <summary>
        /// Owned by the control and replaced wholesale by SetBboxes; OnPaint only reads it.
        /// </summary>
        private readonly List<LivoxBboxModel> _boxes = new List<LivoxBboxModel>();

        /// <summary>
        /// One scale for both screen axes and for the grid spacing: at 120, a 0.5 m wide box is 60
        /// px wide.
        /// </summary>
        [Category("Layout"), Description("Pixels por metro (horizontal e vertical).")]
        public float PixelsPerMeter { get; set; } = 120f;

        /// <summary>
        /// Only lifts the origin above the bottom edge; no margin is applied on the left, right or
        /// top.
        /// </summary>
        [Category("Layout"), Description("Margem interna em pixels.")]
        public int PaddingPx { get; set; } = 18;

        [Category("Aparência"), Description("Desenhar grade 1 m.")]
        public bool ShowGrid { get; set; } = true;

        [Category("Aparência"), Description("Desenhar rótulos sobre as bboxes.")]
        public bool ShowLabels { get; set; } = true;

        [Category("Aparência"), Description("Cor base das bboxes.")]
        public Color BboxColor { get; set; } = Color.Orange;

        [Category("Aparência"), Description("Cor da grade.")]
        public Color GridColor { get; set; } = Color.FromArgb(60, 200, 200, 200);

        [Category("Aparência"), Description("Cor do fundo.")]
        public Color BackColorAlt { get; set; } = Color.Black;

        /// <summary>
        /// Sets only the width of the grid; boxes beyond it are still drawn if they land inside the
        /// control.
        /// </summary>
        [Category("Layout"), Description("Alcance lateral (m) para cada lado (±Y).")]
        public float RangeSideMeters { get; set; } = 4f;

        [Category("Layout"), Description("Altura máxima (m) para cima (Z+).")]
        public float RangeUpMeters { get; set; } = 3f;

        /// <summary>
        /// Affects only how many horizontal grid lines start below Z=0; vertical grid lines always
        /// start at Z=0.
        /// </summary>
        [Category("Layout"), Description("Altura para baixo (m) (Z-).")]
        public float RangeDownMeters { get; set; } = 0.5f;

        [Category("Profundidade"), Description("Aplicar desvanecimento pela distância X (cx).")]
        public bool DepthFade { get; set; } = true;

        [Category("Profundidade"), Description("Distância mínima (m) para alpha máximo no fade.")]
        public float FadeNearX { get; set; } = 0.5f;

        [Category("Profundidade"), Description("Distância máxima (m) para alpha mínimo no fade.")]
        public float FadeFarX { get; set; } = 12f;

        public FrontalBboxView()
        {
            // ResizeRedraw makes a resize repaint everything, so the origin, which depends on
            // Width and Height, is recomputed.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Font = new Font("Segoe UI", 9f, FontStyle.Regular);
        }

        public void SetBboxes(IEnumerable<LivoxBboxModel> boxes)
        {
            _boxes.Clear();
            // A null argument simply leaves the view empty.
            if (boxes != null) _boxes.AddRange(boxes);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackColorAlt);

            int w = Width, h = Height;
            int pad = PaddingPx;
            // For example, an 800×600 control with the default 18 px padding puts the origin at
            // (400, 582).
            var origin = new PointF(w / 2f, h - pad); // base no centro-inferior (Z=0)

            if (ShowGrid) DrawGrid(g, origin);
            DrawRobotFootprint(g, origin);

            // Ascending cx draws the nearest boxes first, so farther boxes are painted over them.
            foreach (var b in _boxes.OrderBy(bb => bb.cx).ToList()) // ordenadas por distância X crescente
            {
                // plano frontal = (Y à direita, Z para cima). X representa profundidade e define a cor/alpha
                float xmin = (float)(b.cy - b.w / 2.0); // y
                float xmax = (float)(b.cy + b.w / 2.0);
                float ymin = (float)(b.cz - b.h / 2.0); // z
                float ymax = (float)(b.cz + b.h / 2.0);

                // Screen Y is inverted, so p1 is the bottom-left corner; the Min and Abs steps
                // below rebuild top-left, width and height.
                var p1 = WorldToScreenFront(origin, xmin, ymin);
                var p2 = WorldToScreenFront(origin, xmax, ymax);

                float left = Math.Min(p1.X, p2.X);
                float top = Math.Min(p1.Y, p2.Y);
                float rw = Math.Abs(p2.X - p1.X);
                float rh = Math.Abs(p2.Y - p1.Y);

                // Only boxes lying wholly outside the control are skipped; partly visible ones are
                // drawn and clipped.
                if (left > w || left + rw < 0 || top > h || top + rh < 0)
                    continue;

                Color color = BboxColor;
                if (DepthFade)
                {
                    // Alpha decresce com a distância em X
                    byte a = AlphaByDepth((float)b.cx);
                    // Keeps the RGB of BboxColor and replaces only its alpha; the centre dot uses
                    // the same faded colour.
                    color = Color.FromArgb(a, color);
                }

                var pen = new Pen(color, 2f);
                var brush = new SolidBrush(color);
                g.DrawRectangle(pen, left, top, rw, rh);

                var centerPx = WorldToScreenFront(origin, (float)b.cy, (float)b.cz);
                g.FillEllipse(brush, centerPx.X - 2, centerPx.Y - 2, 4, 4);

                if (ShowLabels)
                {
                    string label = $"W×H = {b.w:0.00}×{b.h:0.00} m   X={b.cx:0.00} m";
                    // The label sits 18 px above the box's top edge, independent of the box size.
                    DrawLabel(g, label, left, top - 18);
                }
            }
        }

        private void DrawGrid(Graphics g, PointF originPx)
        {
            float stepPx = PixelsPerMeter;
            float hSide = RangeSideMeters * stepPx;
            float vUp = RangeUpMeters * stepPx;
            float vDown = RangeDownMeters * stepPx;

            var penMinor = new Pen(GridColor, 1f);
            var penMajor = new Pen(Color.FromArgb(100, 220, 220, 220), 1.8f);
            var penAxis = new Pen(Color.FromArgb(160, 180, 180, 255), 2f);

            // horizontais (alturas em Z)
            int low = (int)Math.Floor(-RangeDownMeters);
            // With the defaults 3 and 0.5, zm runs from -1 to 3, giving five lines; only zm=0 is a
            // multiple of 5, so it alone is major and labelled.
            int high = (int)Math.Ceiling(RangeUpMeters);
            for (int zm = low; zm <= high; zm++)
            {
                // Uses the same vertical formula as WorldToScreenFront, so grid lines line up with
                // the boxes.
                float y = originPx.Y - zm * stepPx;
                var pen = (zm % 5 == 0) ? penMajor : penMinor;
                g.DrawLine(pen, originPx.X - hSide, y, originPx.X + hSide, y);
                if (zm % 5 == 0)
                    DrawTinyText(g, $"{zm} m", originPx.X + hSide - 32, y - 10);
            }

            // verticais (distâncias laterais em Y)
            int left = (int)Math.Floor(-RangeSideMeters);
            int right = (int)Math.Ceiling(RangeSideMeters);
            // With the default range of 4, ym runs from -4 to 4, so nine lines are drawn and none
            // gets a label (0 is excluded).
            for (int ym = left; ym <= right; ym++)
            {
                float x = originPx.X + ym * stepPx;
                var pen = (ym % 5 == 0) ? penMajor : penMinor;
                g.DrawLine(pen, x, originPx.Y + 0, x, originPx.Y - vUp);
                if (ym % 5 == 0 && ym != 0)
                    DrawTinyText(g, $"{ym} m", x + 4, originPx.Y - vUp + 6);
            }

            // eixos do robô (Y=0, Z=0)
            g.DrawLine(penAxis, originPx.X - hSide, originPx.Y, originPx.X + hSide, originPx.Y);
            g.DrawLine(penAxis, originPx.X, originPx.Y, originPx.X, originPx.Y - vUp);
        }

        private void DrawRobotFootprint(Graphics g, PointF originPx)
        {
            // Retângulo simples na base com seta
            var penRobot = new Pen(Color.Cyan, 3);
            var brushRobot = new SolidBrush(Color.FromArgb(60, Color.Cyan));

            float footW = 20f; // largura em px
            float footH = 10f; // altura em px

            // The footprint is a fixed 20×10 px just above the origin and does not follow
            // PixelsPerMeter.
            var rect = new RectangleF(originPx.X - footW / 2, originPx.Y - footH, footW, footH);
            g.FillRectangle(brushRobot, rect);
            g.DrawRectangle(penRobot, rect.X, rect.Y, rect.Width, rect.Height);

            // setinha de indicação frontal (não representa +X no plano; apenas visual)
            PointF tip = new PointF(originPx.X, originPx.Y - footH - 10);
            PointF left = new PointF(originPx.X - 6, originPx.Y - footH + 6);
            PointF right = new PointF(originPx.X + 6, originPx.Y - footH + 6);
            var brushNose = new SolidBrush(Color.Cyan);
            g.FillPolygon(brushNose, new[] { tip, left, right });
        }

        private void DrawLabel(Graphics g, string text, float x, float y)
        {
            var f = this.Font;
            var size = g.MeasureString(text, f);
            // Padding of 8 px in width and 4 px in height around the measured text, matching the
            // 4,2 text offset below.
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
            // One point smaller than the control font but never below 8, so the default 9 pt gives
            // 8 pt.
            var f = new Font(this.Font.FontFamily, Math.Max(8, this.Font.Size - 1), FontStyle.Regular);
            var brush = new SolidBrush(Color.FromArgb(160, 230, 230, 230));
            g.DrawString(text, f, brush, x, y);
        }

        /// <summary>Plano frontal: Y → horizontal no pixel; Z (up) → vertical invertido.</summary>
        private PointF WorldToScreenFront(PointF originPx, float y_m, float z_m)
        {
            // With origin (400, 582) at 120 px/m, y=1 and z=0.5 map to (520, 522).
            float px = originPx.X + y_m * PixelsPerMeter;
            float py = originPx.Y - z_m * PixelsPerMeter;
            return new PointF(px, py);
        }

        /// <summary>Calcula alpha pela distância X (cx). Mais perto → mais opaco.</summary>
        private byte AlphaByDepth(float cx)
        {
            // alpha1 = 1.0 em FadeNearX; alpha2 = 0.25 em FadeFarX; interpolação linear entre:
            float a = 1f;
            // Any cx at or below FadeNearX, including negative values, is fully opaque.
            if (cx <= FadeNearX) a = 1f;
            else if (cx >= FadeFarX) a = 0.25f;
            else
            {
                // With the defaults 0.5 and 12, cx=6.25 gives t=0.5, a=0.625 and alpha
                // round(159.375)=159.
                float t = (cx - FadeNearX) / (FadeFarX - FadeNearX);
                a = 1f - (0.75f * t); // de 1.0 até 0.25
            }
            // limitando 32..255
            int ai = (int)Math.Round(255f * a);
            // For the a values produced above, the result stays between 64 (0.25×255 rounded) and
            // 255.
            if (ai < 32) ai = 32; if (ai > 255) ai = 255;
            return (byte)ai;
        }
    }
}
