/*
 * Holds the state of one path camera: its service, latest segmentation and depth reading, WebView2
 * display controls, message timing and derived angles and points. DesligarCamera tears the camera
 * down in a fixed order. It marks the camera stopped, removes its topic from the MQTT service's
 * topic collection, detaches the RGB browser, starts an unsubscribe without waiting, and kills the
 * python process under the service's process lock. DefinirPontosExtremos reduces a point set to
 * six reference points. GenerateHeatmapBitmap renders the reading's depth matrix through a
 * jet-style colormap.
 */
using LanveVio.Services;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using static LanveVio.Models.Enums;
using static LanveVio.Models.CameraDeepLabV3PlusModel;
using Point = System.Drawing.Point;

namespace LanveVio.Models
{
    public class CameraCaminhoModel
    {
        public string ID { get; set; }
        public string Nome { get; set; }
        public int Posicao { get; set; }
        public bool Iniciada { get; set; } = false;
        /// <summary>
        /// Has no default instance, so it must be assigned before DesligarCamera runs, because that
        /// method reads camera._mqttTopico and camera.processLock.
        /// </summary>
        public CameraService camera { get; set; }
        /// <summary>
        /// DesligarCamera unsubscribes and removes camera._mqttTopico, not this property.
        /// </summary>
        public string MqttTopico { get; set; } = "street_detector";
        /// <summary>
        /// Starts as an empty reading, so GenerateHeatmapBitmap finds zero depth rows and returns
        /// null until a real reading is assigned.
        /// </summary>
        public CameraDeepLabV3PlusModel Leitura { get; set; } = new CameraDeepLabV3PlusModel();
        public WebView2 browserRgb { get; set; }
        public System.Windows.Forms.Panel panelRgb { get; set; }
        public WebView2 browserHeatmap { get; set; }
        public System.Windows.Forms.Panel panelHeatmap { get; set; }
        public ComboBox combo { get; set; }
        public string ArquivoLeitura { get; set; }
        public int MaxLeituras { get; set; }
        public string VideoPorta { get; set; }
        public string VideoRgbUrl { get; set; }
        public string VideoHeatmapUrl { get; set; }
        public string DeviceID { get; set; }
        public DateTime UltimaMensagemRecebida { get; set; } = DateTime.MinValue;
        public DateTime UltimaMensagemProcessada { get; set; } = DateTime.MinValue;
        public List<Point> PontosExtremos { get; set; } = new List<Point>();
        public double Angulo { get; set; }
        public double AnguloEsquerdo { get; set; }
        public double AnguloDireito { get; set; }
        public SonarCamModel Sonar { get; set; } = new SonarCamModel();


        /// <summary>
        /// Fixed color for each class name; lookups use the default case-sensitive string comparer.
        /// </summary>
        public Dictionary<string, Color> ClassMap = new Dictionary<string, Color>(){
                        {"background", Color.Black},
                        {"rua",  Color.DarkRed},
                        {"cana", Color.DarkGreen}, 
                        {"ceu",  Color.Gold}
        };

        /// <summary>
        /// Started on a pool thread by DesligarCamera, which does not wait for it, so the
        /// unsubscribe can finish after DesligarCamera has returned.
        /// </summary>
        private async Task DesinscreverTopicoAsync()
        {
            await Variaveis.MqttService.UnsubscribeAsync(this.camera._mqttTopico);

        }

        /// <summary>
        /// Any exception is written to the console and the steps after the one that threw are
        /// skipped. For example, with camera null, Iniciada is already false, the topic removal
        /// throws, and the browser and process are left as they were.
        /// </summary>
        public void DesligarCamera()
        {
            try
            {
                this.Iniciada = false;

                Variaveis.MqttService.Topicos.Remove(this.camera._mqttTopico);

                if (panelRgb is not null)
                {
                    panelRgb.Controls.Remove(browserRgb);
                }

                // The reference is dropped whether or not panelRgb was set; the heatmap browser
                // and panel are left untouched.
                browserRgb = null;

                Task.Run(() => DesinscreverTopicoAsync());

                // Taking processLock keeps the null check, Kill and clearing of pythonProcess
                // together against other code holding the same lock.
                lock (this.camera.processLock)
                {
                    if (this.camera.pythonProcess != null)
                    {
                        this.camera.pythonProcess.Kill();
                        this.camera.pythonProcess = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Returns six points, or an empty list for empty input. Index 0 is the leftmost column and
        /// index 5 the rightmost, each at its largest Y. Indexes 1 and 4 are the next distinct
        /// columns inward, also at their largest Y. Indexes 2 and 3 are the leftmost and rightmost
        /// points on the smallest-Y row. The 9999 and -1 sentinels assume coordinates in 0..9998.
        /// Example: (1,5),(1,8),(3,2),(4,7),(6,2),(6,9) gives (1,8),(3,2),(3,2),(6,2),(4,7),(6,9).
        /// </summary>
        public static List<Point> DefinirPontosExtremos(List<Point> PontosCamera)
        {
            if (!PontosCamera.Any())
                return new List<Point>();

            List<Point> Pontos = [
                    new Point(9999, -1),
                    new Point(9999, -1),
                    new Point(9999, 9999),
                    new Point(-1, 9999),
                    new Point(-1, -1),
                    new Point(-1, -1)
                    ];

            foreach (Point Ponto in PontosCamera)
            {
                if (Ponto.X < Pontos[0].X) { Pontos[0] = new Point(Ponto.X, Ponto.Y); };
                if (Ponto.X > Pontos[5].X) { Pontos[5] = new Point(Ponto.X, Ponto.Y); };
            }

            // OrderByDescending is stable, so among points tied on the largest Y in that column
            // the first one in input order is taken.
            Point Extremo1 = PontosCamera.Where(Ponto => Ponto.X == Pontos[0].X).OrderByDescending((Ponto) => Ponto.Y).First();
            Pontos[0] = Extremo1;

            Point Extremo3 = PontosCamera.Where(Ponto => Ponto.X == Pontos[5].X).OrderByDescending((Ponto) => Ponto.Y).First();
            Pontos[5] = Extremo3;

            foreach (Point Ponto in PontosCamera)
            {
                // Index 1 takes the next column strictly right of the leftmost; if only one
                // distinct X exists, it stays at the sentinel and the lookup below falls back to
                // the extreme point of that side.
                if (Ponto.X < Pontos[1].X && Ponto.X > Extremo1.X) { Pontos[1] = new Point(Ponto.X, Ponto.Y); };
                if (Ponto.X > Pontos[4].X && Ponto.X < Extremo3.X) { Pontos[4] = new Point(Ponto.X, Ponto.Y); };
            }

            Point Extremo2 = PontosCamera.Where(Ponto => Ponto.X == Pontos[1].X).OrderByDescending((Ponto) => Ponto.Y).DefaultIfEmpty(Extremo1).First();
            Pontos[1] = Extremo2;

            Point Extremo4 = PontosCamera.Where(Ponto => Ponto.X == Pontos[4].X).OrderByDescending((Ponto) => Ponto.Y).DefaultIfEmpty(Extremo3).First();
            Pontos[4] = Extremo4;

            // When only one point has the smallest Y, both index 2 and index 3 become that point.
            Int32 Y_min = PontosCamera.OrderBy((Ponto) => Ponto.Y).First().Y;
            foreach (Point Ponto in PontosCamera.Where((x) => x.Y == Y_min))
            {
                if (Ponto.X < Pontos[2].X) { Pontos[2] = new Point(Ponto.X, Ponto.Y); }
                if (Ponto.X > Pontos[3].X) { Pontos[3] = new Point(Ponto.X, Ponto.Y); }
            }

            return Pontos;
        }

        /// <summary>
        /// Returns null when depth_data is null or has no rows. Width comes from the first row, so
        /// every row needs at least that many entries. The returned bitmap is new and owned by the
        /// caller.
        /// </summary>
        public Bitmap GenerateHeatmapBitmap()
        {
            // Depth that maps to index 0; every value at or above it gets the same lowest colormap
            // color.
            double max = 10000;

            List<List<int>> pixel_matrix = Leitura.depth_data;

            if (pixel_matrix is null || pixel_matrix.Count == 0)
                return null;

            int num_lin = pixel_matrix.Count;
            int num_col = pixel_matrix[0].Count;

            Bitmap bitmap = new Bitmap(num_col, num_lin);

            for (int linha = 0; linha < num_lin; linha++)
            {
                for (int coluna = 0; coluna < num_col; coluna++)
                {
                    int value = pixel_matrix[linha][coluna];
                    // Inverts and scales depth to 0..255. Value 0 gives 255, value 5000 gives
                    // 127.5, truncated to 127, and 10000 or more gives 0; negative values clamp to
                    // 255.
                    int normalized_value = (int)FuncoesMatematicas.Clamp(255 - value * 255 / max, 0, 255);

                    Color color = ApplyJetColormap(normalized_value);
                    // SetPixel takes (x, y), so the column index is passed first and the row index
                    // second.
                    bitmap.SetPixel(coluna, linha, color);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Each channel is a triangular ramp over v = value/255, clipped to 0..1 and peaking at v
        /// 0.25 for blue, 0.5 for green and 0.75 for red. Value 0 gives (0,127,255) and value 255
        /// gives (255,127,0), so small depths, which map to high values, show red-orange and large
        /// depths show blue.
        /// </summary>
        private Color ApplyJetColormap(int value)
        {
            double v = value / 255.0;
            int r = (int)FuncoesMatematicas.Clamp( (255 * Math.Max(0, Math.Min(1, 1.5 - Math.Abs((v * 2) - 1.5)))), 0, 255);
            int g = (int)FuncoesMatematicas.Clamp( (255 * Math.Max(0, Math.Min(1, 1.5 - Math.Abs((v * 2) - 1)))), 0, 255);
            int b = (int)FuncoesMatematicas.Clamp( (255 * Math.Max(0, Math.Min(1, 1.5 - Math.Abs((v * 2) - 0.5)))), 0, 255);
            return Color.FromArgb(r, g, b);
        }

        public Bitmap bitmapSegmentado;

    }
}
