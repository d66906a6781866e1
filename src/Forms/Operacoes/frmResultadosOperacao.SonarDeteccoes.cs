/*
 * Draws an overlay on the sonar-detections panel, aligned to its background image, for the log
 * moment that idxMomentoAtual selects in LogsOperacao. The image's on-screen rectangle is worked
 * out first, and every later drawing step is positioned from it. On that rectangle go guide lines
 * splitting the confidence grid into thirds, a block line at the grid row whose distance best
 * matches the block reference distance, a hit box sized from the equipment width, and a status
 * label. When chbSonarDeteccoes is checked, detection boxes with labels are drawn as well.
 */
using LanveVio.Models;
using LanveVio.Models.Operadores;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        private void pnlSonarDeteccoes_Paint(object sender, PaintEventArgs e)
        {
            var pnl = (Panel)sender;
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The confidence grid comes from the selected moment. Nothing is drawn without it or
            // without a background image, because all positions derive from where that image sits.
            var vst = LogsOperacao[idxMomentoAtual].OperadorVisual.Analises.matriz_confianca;
            if (vst == null || pnl.BackgroundImage == null) return;

            int gx = vst.grid_w; // Máximo de colunas
            int gy = vst.grid_h; // Máximo de linhas
            if (gx <= 0 || gy <= 0) return;

            Rectangle clientRect = pnl.ClientRectangle;
            Size imgSize = pnl.BackgroundImage.Size;
            Rectangle destRect;

            // This rebuilds where WinForms places the background image, so the grid lines up with
            // it. Tile and any other layout fall through to the Zoom math. For example, a 400x200
            // client with a 640x480 image gives scaleW 0.625 and scaleH 0.4167, so the image is
            // drawn 266x200 at x=67.
            switch (pnl.BackgroundImageLayout)
            {
                case ImageLayout.Stretch:
                    destRect = clientRect;
                    break;
                case ImageLayout.Center:
                    // An image larger than the client gets negative offsets here, so the overlay
                    // may start outside the visible area.
                    destRect = new Rectangle(
                        clientRect.X + (clientRect.Width - imgSize.Width) / 2,
                        clientRect.Y + (clientRect.Height - imgSize.Height) / 2,
                        imgSize.Width, imgSize.Height);
                    break;
                case ImageLayout.None:
                    destRect = new Rectangle(clientRect.Location, imgSize);
                    break;
                case ImageLayout.Zoom:
                default:
                    float scaleW = (float)clientRect.Width / imgSize.Width;
                    float scaleH = (float)clientRect.Height / imgSize.Height;
                    float scale = Math.Min(scaleW, scaleH);
                    int imgW = (int)(imgSize.Width * scale);
                    int imgH = (int)(imgSize.Height * scale);
                    int imgX = clientRect.X + (clientRect.Width - imgW) / 2;
                    int imgY = clientRect.Y + (clientRect.Height - imgH) / 2;
                    destRect = new Rectangle(imgX, imgY, imgW, imgH);
                    break;
            }

            // These are pixel sizes of one grid cell inside the image rectangle, kept as floats so
            // the lines don't drift.
            float cellW = (float)destRect.Width / gx;
            float cellH = (float)destRect.Height / gy;

            // These are the column indices of the one-third and two-third boundaries. With gx=10,
            // lc=3 and rc=6.
            int lc = gx / 3;
            int rc = 2 * gx / 3;
            var blk = vst.block;

            int? blockLineRow = null;
            // A row is picked only when row_dist_m holds exactly one distance per grid row.
            if (blk != null && vst.row_dist_m != null && vst.row_dist_m.Count == gy)
            {
                // d_block_line_m is preferred, with d_obs_true_min_m as the fallback. A missing,
                // zero or negative reference leaves no block line.
                float? refD = blk.d_block_line_m ?? blk.d_obs_true_min_m;
                if (refD != null && refD.Value > 0f)
                {
                    float best = float.MaxValue;
                    int bestJ = -1;
                    // This is a linear search for the row whose distance is closest to the
                    // reference. The strict < keeps the first row on ties.
                    for (int j = 0; j < gy; j++)
                    {
                        float d = vst.row_dist_m[j];
                        float err = Math.Abs(d - refD.Value);
                        if (err < best) { best = err; bestJ = j; }
                    }
                    if (bestJ >= 0) blockLineRow = bestJ;
                }
            }

            var penGuide = new Pen(Color.FromArgb(160, 255, 255, 255), 1f);
            float leftLineX = destRect.X + lc * cellW;
            float rightLineX = destRect.X + rc * cellW;
            g.DrawLine(penGuide, leftLineX, destRect.Top, leftLineX, destRect.Bottom);
            g.DrawLine(penGuide, rightLineX, destRect.Top, rightLineX, destRect.Bottom);

            if (blockLineRow.HasValue)
            {
                int zi = Math.Max(0, Math.Min(gy - 1, blockLineRow.Value));
                // The line goes through the vertical centre of the chosen row. With zi=2 and
                // cellH=20, py is destRect.Y+50.
                float py = destRect.Y + (zi + 0.5f) * cellH;
                var penLine = new Pen((blk.blocked ? Color.Red : Color.Yellow), 2f);
                g.DrawLine(penLine, destRect.Left, py, destRect.Right, py);

                float bucketWidthM = (float)(VariaveisEquipamento.LarguraEquipamentoMm / 1000.0);
                // The bucket defaults to the middle-third width. It is replaced when a per-row
                // horizontal scale is available.
                int bucketCols = rc - lc;

                if (vst.row_scale_x_m != null && vst.row_scale_x_m.Count == gy)
                {
                    float scaleCamX = vst.row_scale_x_m[zi];
                    // The column count is ceil(width in metres / metres per column), clamped to
                    // 1..gx. For example, 1.2 m at 0.25 m per column gives ceil(4.8)=5.
                    if (scaleCamX > 1e-6f)
                        bucketCols = Math.Max(1, Math.Min(gx, (int)Math.Ceiling(bucketWidthM / scaleCamX)));
                }

                // The bucket is centred on the middle of the thirds, then shifted back if it would
                // pass the right edge. With gx=10, cc=4 and 5 columns, it spans columns 2 to 7.
                int cc = (lc + rc) / 2;
                int vis_i0 = Math.Max(0, cc - bucketCols / 2);
                int vis_i1 = Math.Min(gx, vis_i0 + bucketCols);
                vis_i0 = Math.Max(0, vis_i1 - bucketCols);
                float bx0 = destRect.X + vis_i0 * cellW;
                float bx1 = destRect.X + vis_i1 * cellW;

                // The hit box spans the bucket columns and extends 10 px above and below the block
                // line.
                Rectangle rectHit = Rectangle.FromLTRB((int)bx0, (int)(py - 10f), (int)bx1, (int)(py + 10f));
                var penHit = new Pen(Color.Lime, 2f);
                g.DrawRectangle(penHit, rectHit);
            }

            // When there is no block data, the label reads False with "none", in green.
            string info = $"BLOCKED: {blk?.blocked ?? false} ({blk?.reason ?? "none"})";
            var fontInfo = new Font("Consolas", 10f, FontStyle.Bold);
            Color colInfo = blk?.blocked == true ? Color.Red : Color.LimeGreen;
            var brInfo = new SolidBrush(colInfo);
            var brBack = new SolidBrush(Color.FromArgb(120, 0, 0, 0));
            var size = g.MeasureString(info, fontInfo);
            // The box sits at the top-right of the panel, 8 px from the top, and includes 4 px
            // text padding.
            var boxRect = new RectangleF(pnl.ClientSize.Width - size.Width - 12, 8, size.Width + 8, size.Height + 6);
            g.FillRectangle(brBack, boxRect);
            g.DrawString(info, fontInfo, brInfo, boxRect.X + 4, boxRect.Y + 3);

            if (chbSonarDeteccoes.Checked)
            {
                var dets = LogsOperacao[idxMomentoAtual].OperadorVisual.Analises.deteccao;
                if (dets != null && dets.Count > 0)
                {
                    int imgW = pnl.BackgroundImage.Width;
                    int imgH = pnl.BackgroundImage.Height;
                    // These factors map image pixels onto the on-screen image rectangle. Math.Max
                    // avoids dividing by zero.
                    float sxImg = (float)destRect.Width / Math.Max(1,imgW);
                    float syImg = (float)destRect.Height / Math.Max(1,imgH);

                    // The corners are ordered with min/max, so boxes given with swapped corners
                    // still produce a positive-size rectangle.
                    RectangleF ImgToScreen(double x0, double y0, double x1, double y1)
                    {
                        float left = destRect.X + (float)Math.Min(x0, x1) * sxImg;
                        float top = destRect.Y + (float)Math.Min(y0, y1) * syImg;
                        float right = destRect.X + (float)Math.Max(x0, x1) * sxImg;
                        float bottom = destRect.Y + (float)Math.Max(y0, y1) * syImg;
                        return RectangleF.FromLTRB(left, top, right, bottom);
                    }

                    var penBBox = new Pen(Color.Lime, 2f);
                    var brLabelBg = new SolidBrush(Color.FromArgb(180, 0, 0, 0));
                    var brLabelTx = new SolidBrush(Color.White);
                    var fontLabel = new Font("Consolas", 9f, FontStyle.Bold);

                    foreach (var det in dets)
                    {
                        double ix0, iy0, ix1, iy1;
                        // bbox_norm holds x0, y0, x1, y1 as fractions of the image size.
                        // Detections with fewer than four values are skipped.
                        if (det.bbox_norm != null && det.bbox_norm.Count >= 4)
                        {
                            ix0 = det.bbox_norm[0] * imgW;
                            iy0 = det.bbox_norm[1] * imgH;
                            ix1 = det.bbox_norm[2] * imgW;
                            iy1 = det.bbox_norm[3] * imgH;
                        }
                        else
                        {
                            continue;
                        }

                        // Boxes smaller than 2 image pixels on either side are dropped.
                        if (Math.Abs(ix1 - ix0) < 2 || Math.Abs(iy1 - iy0) < 2) continue;

                        RectangleF rScreen = ImgToScreen(ix0, iy0, ix1, iy1);
                        // Boxes are clipped to the image area. A box with no overlap becomes empty
                        // and fails the size check below.
                        RectangleF vis = RectangleF.Intersect(rScreen, destRect);
                        if (vis.Width < 2f || vis.Height < 2f) continue;

                        g.DrawRectangle(penBBox, vis.X, vis.Y, vis.Width, vis.Height);

                        // When the text label is missing, the numeric label id is shown instead.
                        string lab = string.IsNullOrEmpty(det.label) ? $"id:{det.label_id}" : det.label;
                        string txt = $"{lab} {det.conf:0.00}";
                        var size_ = g.MeasureString(txt, fontLabel);
                        float pad = 3f;
                        float bx = vis.X;
                        float by = vis.Y - size_.Height - 2f;
                        // The label normally sits just above the box. If that would cross the
                        // image's top edge, it moves inside the box under its top edge.
                        if (by < destRect.Top) by = vis.Y + 2f;
                        RectangleF rLab = new RectangleF(bx, by, size_.Width + 2 * pad, size_.Height + 2 * pad);
                        g.FillRectangle(brLabelBg, rLab);
                        g.DrawString(txt, fontLabel, brLabelTx, rLab.X + pad, rLab.Y + pad);
                    }
                }
            }
        }

        /// <summary>
        /// The designer component container is disposed only on an explicit dispose, before the
        /// base Form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
