/*
 * Holds the state of a CameraCaminhoModel camera: the latest CameraDeepLabV3PlusModel reading,
 * WebView2 browsers and panels for RGB and heatmap video, class colours, angles and a set of
 * extreme points. DesligarCamera stops it the same way CameraSoloModel does. DefinirPontosExtremos
 * reduces a point list to six boundary points, and GenerateHeatmapBitmap turns Leitura.depth_data
 * into a coloured bitmap through ApplyJetColormap.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using LanveVio.Services;
using Microsoft.Web.WebView2.Core;

namespace LanveVio.Models
{
    public class CameraCaminhoModel
    {

        public string ID { get; set; }
        public string Nome { get; set; }
        public int Posicao { get; set; }
        public bool Iniciada { get; set; } = false;
        public CameraService? camera { get; set; }

        public string MqttTopico { get; set; } = "street_detector";

        public System.Windows.Forms.ComboBox combo { get; set; }

        public CameraDeepLabV3PlusModel Leitura { get; set; } = new CameraDeepLabV3PlusModel();
        public string ArquivoLeitura { get; set; }
        public int MaxLeituras { get; set; }

        public string VideoPorta { get; set; }
        public string VideoRgbUrl { get; set; }
        public string VideoHeatmapUrl { get; set; }

        public string DeviceID { get; set; }

        /// <summary>
        /// Public field mapping label strings to colours; no member of this class reads it.
        /// </summary>
        public Dictionary<string, Color> ClassMap = new()
        {
            {"background", Color.Black },
            {"rua", Color.DarkRed },
            {"cana", Color.DarkGreen },
            {"ceu", Color.Gold },
        };

        public Bitmap bitmapSegmentado;

        public double Angulo { get; set; }
        public double AnguloEsquerdo { get; set; }
        public double AnguloDireito { get; set; }

        public Microsoft.Web.WebView2.WinForms.WebView2 browserRgb { get; set; }
        public System.Windows.Forms.Panel panelRgb { get; set; }
        public Microsoft.Web.WebView2.WinForms.WebView2 browserHeatmap { get; set; }
        public System.Windows.Forms.Panel panelHeatmap { get; set; }


        public List<Point> PontosExtremos { get; set; } = new List<Point>();

        public DateTime UltimaMensagemRecebida { get; set; } = DateTime.MinValue;
        public DateTime UltimaMensagemProcessada { get; set; } = DateTime.MinValue;

        public void DesligarCamera()
        {
            try
            {
                this.Iniciada = false;
                // If camera is null, this line throws NullReferenceException after Iniciada is
                // already false; the catch prints it and the remaining steps are skipped.
                Variaveis.MqttServiceLocal.Topicos.Remove(this.camera._mqttTopico);
                if (panelRgb != null)
                {
                    this.panelRgb.Controls.Remove(this.browserRgb);

                }
                this.browserRgb = null;
                // Not awaited, so DesligarCamera returns before the unsubscribe ends, and its
                // errors never reach the catch.
                Task.Run(async () =>
                {
                    await Variaveis.MqttServiceLocal.UnsubscribeAsync(this.camera._mqttTopico);
                });

                lock (this.camera.processLock)
                {
                    if (this.camera.pythonProcess != null)
                    {
                        this.camera.pythonProcess.Kill();
                        this.camera.pythonProcess = null;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public SonarCamModel Sonar { get; set; } = new SonarCamModel();

        /// <summary>
        /// Reduces a point list to six points. Slots 0 and 5 are the lowest- and highest-X points,
        /// and slots 1 and 4 the next X inward on each side, each taking the largest Y at its X.
        /// Slots 2 and 3 are the leftmost and rightmost points with the smallest Y. For example,
        /// (0,5),(0,8),(2,3),(4,1),(6,1),(8,4),(10,7),(10,2) gives
        /// (0,8),(2,3),(4,1),(6,1),(8,4),(10,7). An empty list gives an empty list, not six points.
        /// </summary>
        public static List<Point> DefinirPontosExtremos(List<Point> PontosCamera)
        {
            if (!PontosCamera.Any()) return new List<Point>();

            // The sentinels 9999 and -1 only serve as starting bounds when coordinates lie between
            // 0 and 9998.
            var Pontos = new List<Point>
	        {
		        new Point(9999, -1),
		        new Point(9999, -1),
		        new Point(9999, 9999),
		        new Point(-1, 9999),
		        new Point(-1, -1),
		        new Point(-1, -1)
	        };

            // Primeiro ponteiro encontra os pontos com menor e maior X
            foreach (var ponto in PontosCamera)
            {
                if (ponto.X < Pontos[0].X)
                {
                    // Only the X found here is kept; the lines after the loop replace it with the
                    // point of largest Y at that X.
                    Pontos[0] = new Point(ponto.X, ponto.Y);
                }

                if (ponto.X > Pontos[5].X)
                {
                    Pontos[5] = new Point(ponto.X, ponto.Y);
                }
            }

            // Encontrar o ponto com maior Y para o X mínimo e máximo
            Point maiorY1 = PontosCamera.Where(Ponto => Ponto.X == Pontos[0].X).OrderByDescending(Ponto => Ponto.Y).First();
            Pontos[0] = maiorY1;
            Point maiorY2 = PontosCamera.Where(Ponto => Ponto.X == Pontos[5].X).OrderByDescending(Ponto => Ponto.Y).First();
            Pontos[5] = maiorY2;

            foreach (var ponto in PontosCamera)
            {
                // The bounds are strict, so a contour with only one distinct X leaves slot 1 at
                // its sentinel. The lookup below then falls back to the extreme point of that
                // side, because no point has X == 9999.
                if (ponto.X < Pontos[1].X && ponto.X > maiorY1.X)
                {
                    Pontos[1] = new Point(ponto.X, ponto.Y);
                }
                if (ponto.X > Pontos[4].X && ponto.X < maiorY2.X)
                {
                    Pontos[4] = new Point(ponto.X, ponto.Y);
                }
            }

            // As with slots 0 and 5, the largest Y at that X is taken. Slot 4 falls back to
            // maiorY2 when no point has X == -1, mirroring slot 1.
            Point menorY1 = PontosCamera.Where(Ponto => Ponto.X == Pontos[1].X).OrderByDescending(Ponto => Ponto.Y).DefaultIfEmpty(maiorY1).First();
            Pontos[1] = menorY1;
            Point menorY2 = PontosCamera.Where(Ponto => Ponto.X == Pontos[4].X).OrderByDescending(Ponto => Ponto.Y).DefaultIfEmpty(maiorY2).First();
            Pontos[4] = menorY2;

            var minimoY = PontosCamera.OrderBy(Ponto => Ponto.Y).First();
            int Y_min = minimoY.Y;
            foreach (var ponto in PontosCamera.Where(x => x.Y == Y_min))
            {
                if (ponto.X < Pontos[2].X)
                {
                    Pontos[2] = new Point(ponto.X, ponto.Y);
                }

                if (ponto.X > Pontos[3].X)
                {
                    Pontos[3] = new Point(ponto.X, ponto.Y);
                }
            }

            return Pontos;
        }

        /// <summary>
        /// Maps each depth cell to one pixel, taking the width from the first row. A value v
        /// becomes 255 − v × 255 / 10000, bounded to 0–255 by Clamp, so 0 → 255, 5000 → 127, and
        /// anything from 10000 up → 0. Returns null for a null or empty matrix. Rows shorter than
        /// the first throw ArgumentOutOfRangeException, and an empty first row makes the Bitmap
        /// constructor throw.
        /// </summary>
        public Bitmap GenerateHeatmapBitmap()
        {
            double maxVal = 10000;

            var matrix = Leitura.depth_data;

            if(matrix == null || matrix.Count == 0) return null;

            int height = matrix.Count;
            int width = matrix[0].Count;

            var bmp = new Bitmap(width, height);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int value = (int)matrix[y][x];
                    int normalized = (int)FuncoesMatematicas.Clamp(255 - (value * 255 / maxVal), 0, 255);

                    // Cores estilo “jet” simples
                    Color color = ApplyJetColormap(normalized);
                    bmp.SetPixel(x, y, color);
                }
            }

            return bmp;
        }

        /// <summary>
        /// Each channel is 255 times a tent-shaped curve clipped to 0–1, with red, green and blue
        /// peaking at different inputs. Input 255 gives (255, 127, 0) and 0 gives (0, 127, 255), so
        /// depth 0 comes out orange and depth 10000 or more blue. Mid inputs come out close to
        /// white.
        /// </summary>
        private Color ApplyJetColormap(int value)
        {
            double v = value / 255.0;
            int r = (int)FuncoesMatematicas.Clamp(255 * Math.Max(0.0, Math.Min(1.0, 1.5 - Math.Abs(v * 2 - 1.5))), 0, 255);
            int g = (int)FuncoesMatematicas.Clamp(255 * Math.Max(0.0, Math.Min(1.0, 1.5 - Math.Abs(v * 2 - 1.0))), 0, 255);
            int b = (int)FuncoesMatematicas.Clamp(255 * Math.Max(0.0, Math.Min(1.0, 1.5 - Math.Abs(v * 2 - 0.5))), 0, 255);
            return Color.FromArgb(r, g, b);
        }
    }

    internal class CameraModel
    {
    }
}
