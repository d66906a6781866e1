/*
 * Models the analysis message from the visual worker: anomaly and shadow boxes, a soil line with
 * its depth profile, corridor profiles and semantic segmentation. The nested types supply Clone
 * methods, which the parent uses to copy a message. PlotarAnalise draws the anomaly boxes, the
 * soil line and the profile onto a camera frame image.
 */
namespace LanveVio.Models.Operadores;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static LanveVio.Models.Enums;

public class VisualWorkerMessageAnaliseModel
{
    public DateTime timestamp { get; set; }
    public List<VisualWorkerMessageAnaliseBBoxModel> anomalias { get; set; }
    public List<VisualWorkerMessageAnaliseBBoxModel> sombras { get; set; }
    public VisualWorkerMessageAnaliseSoloModel solo { get; set; }
    public List<VisualWorkerMessageRadar2DPerfilModel> corredor_prof { get; set; }
    public List<VisualWorkerMessageRadar2DPerfilModel> corredor_seg { get; set; }
    public VisualWorkerMessageSegmentacaoSemanticaModel segmentacao { get; set; }

    /// <summary>
    /// Null anomaly, shadow and corridor lists become empty lists, and a null segmentacao becomes a
    /// new empty instance, but a null solo stays null. The lists are new, but their box and profile
    /// items are the same objects as in the source.
    /// </summary>
    public VisualWorkerMessageAnaliseModel Clone()
    {
        return new VisualWorkerMessageAnaliseModel
        {
            timestamp = this.timestamp,
            anomalias = new List<VisualWorkerMessageAnaliseBBoxModel>(this.anomalias ?? new List<VisualWorkerMessageAnaliseBBoxModel>()),
            sombras = new List<VisualWorkerMessageAnaliseBBoxModel>(this.sombras ?? new List<VisualWorkerMessageAnaliseBBoxModel>()),
            solo = this.solo?.Clone(),
            corredor_prof = new List<VisualWorkerMessageRadar2DPerfilModel>(this.corredor_prof ?? new List<VisualWorkerMessageRadar2DPerfilModel>()),
            corredor_seg = new List<VisualWorkerMessageRadar2DPerfilModel>(this.corredor_seg ?? new List<VisualWorkerMessageRadar2DPerfilModel>()),
            segmentacao = this.segmentacao?.Clone() ?? new VisualWorkerMessageSegmentacaoSemanticaModel()
        };
    }

    /// <summary>
    /// Draws straight onto the bitmap that frame.image() returns and returns that same object, or
    /// null if the frame or its image is null.
    /// </summary>
    public Bitmap PlotarAnalise(OAKCameraFrameModel frame)
    {
        if (frame == null) return null;
        var bmp = (Bitmap)frame.image();
        if (bmp == null) return null;
        using (var g = Graphics.FromImage(bmp))
        {
            // These pens, brushes and the font are created on every call and are disposed when
            // the call ends.
            using Pen penAnomaly = new Pen(Color.Red, 2);
            using Pen penErosion = new Pen(Color.Blue, 2);
            using Pen penLombada = new Pen(Color.Orange, 2);
            using Pen penSolo = new Pen(Color.Black, 2);
            using Pen penPerfil = new Pen(Color.DarkGreen, 2);
            using Font font = new Font("Arial", 8);
            // Brushes.Black is a shared system brush, so it is left out of the using statements
            // that dispose the other drawing objects.
            Brush textBrush = Brushes.Black;
            using Brush fillBrush = new SolidBrush(Color.FromArgb(60, Color.Red));
            using Brush fillBrushErode = new SolidBrush(Color.FromArgb(60, Color.Blue));
            using Brush fillBrushLomb = new SolidBrush(Color.FromArgb(60, Color.Orange));
            int w = bmp.Width, h = bmp.Height;
            // Plot anomalias
            var allItems = new List<VisualWorkerMessageAnaliseBBoxModel>();
            if (anomalias != null)
                allItems.AddRange(anomalias);
            // Only the anomalias list is drawn here; sombras and the corridor lists are not
            // plotted.
            foreach (var bbox in allItems)
            {
                Pen pen = penAnomaly;
                Brush fill = fillBrush;
                // The box type picks the colour: "erosao" is blue, "lombada" is orange, and any
                // other type keeps the red default.
                if (bbox.tipo == "erosao")
                {
                    pen = penErosion;
                    fill = fillBrushErode;
                }
                if (bbox.tipo == "lombada")
                {
                    pen = penLombada;
                    fill = fillBrushLomb;
                }
                // Converte bbox normalizado para pixel
                int x = (int)(bbox.bbox[0] * w);
                // The bbox values are read as normalized x, y, width and height, so the list needs
                // at least four entries; with a 640 px wide image, an x of 0.25 gives pixel 160.
                int y = (int)(bbox.bbox[1] * h);
                int bw = (int)(bbox.bbox[2] * w);
                int bh = (int)(bbox.bbox[3] * h);
                Rectangle rect = new Rectangle(x, y, bw, bh);
                g.FillRectangle(fill, rect);
                g.DrawRectangle(pen, rect);
                // Legenda
                string label = $"{bbox.tipo} {bbox.distancia_m}m Δ{bbox.variacao}mm";
                // The label sits 12 px above the box; a null distancia_m or variacao prints as
                // empty text.
                g.DrawString(label, font, textBrush, rect.X, rect.Y - 12);
            }
            // Plot pontos de referência do solo
            if (solo != null)
            {
                // percent_y is measured up from the bottom edge: with h = 480 and percent_y =
                // 0.25, the line is drawn at y = 480 - 120 = 360.
                int soloY = h - (int)(solo.percent_y * h);
                g.DrawLine(penSolo, 0, soloY, w, soloY);
            }

            if (solo?.perfil != null && solo.perfil.Count > 1)
            {
                var perfil = solo.perfil;
                var amt = solo.perfil.Count;
                var my = h - (int)(solo.percent_y * h);
                // Height of the band under the soil line where the profile is drawn, in whole
                // pixels: 480 px with 10 points gives 48.
                var rect = h / solo.perfil.Count;
                var max = perfil.Max();
                var min = perfil.Min();
                // When every value is equal, max - min would be zero; raising max avoids dividing
                // by zero, and all points then lie at the bottom of the band.
                if (max == min)
                    max++;

                for (int i = 0; i < perfil.Count - 1; i++)
                {
                    // Each point sits at the centre of its slot across the width: with w = 640 and
                    // 10 points, slots are 64 px wide and point 0 falls at x = 32.
                    float x1 = (float)((i * w / amt) + (w / (2.0 * amt)));
                    float x2 = (float)(((i + 1) * w / amt) + (w / (2.0 * amt)));

                    // The maximum value maps to the soil line (my) and the minimum to my + rect,
                    // so larger values are drawn higher.
                    float y1 = (float)(my + rect - (perfil[i] - min) / (max - min) * rect);
                    float y2 = (float)(my + rect - (perfil[i + 1] - min) / (max - min) * rect);

                    g.DrawLine(penPerfil, x1, y1, x2, y2);
                    g.FillEllipse(Brushes.DarkGreen, x1 - 3, y1 - 3, 6, 6);
                }

                // The loop only marks the start point of each segment, so the last point's dot is
                // drawn here.
                float xLast = (float)(((perfil.Count - 1) * w / amt) + (w / (2.0 * amt)));
                float yLast = (float)(my + rect - (perfil.Last() - min) / (max - min) * rect);
                g.FillEllipse(Brushes.DarkGreen, xLast - 3, yLast - 3, 6, 6);
            }

        }

        return bmp;
    }
}

public class VisualWorkerMessageAnaliseSoloModel
{
    public List<double> perfil { get; set; }
    public double percent_y { get; set; }
    public double inclinacao { get; set; }

    /// <summary>
    /// A null perfil stays null in the copy.
    /// </summary>
    public VisualWorkerMessageAnaliseSoloModel Clone()
    {
        return new VisualWorkerMessageAnaliseSoloModel()
        {
            inclinacao = inclinacao,
            perfil = perfil == null ? null : new List<double>(perfil),
            percent_y = percent_y,
        };
    }
}
public class VisualWorkerMessageAnaliseBBoxModel
{
    public string tipo { get; set; }
    public List<double> bbox { get; set; }
    public List<double> centro_percentual { get; set; }
    public double? distancia_m { get; set; }
    public double? largura_m { get; set; }
    public double? altura_m { get; set; }
    public List<double> profundidades { get; set; }
    public double? variacao { get; set; }
}
