/*
 * Loads a grid description from JSON and paints it over an image. GridMap holds two Subdivisoes,
 * subdivisoes_chao and subdivisoes_cima, each a list of Celula rectangles. Each cell's colour
 * comes from the gap between its mean depth and its calibration depth. DrawGridOnBitmap works on a
 * copy of the image, filling every cell translucently and outlining it in white.
 */
using AForge.Video.DirectShow;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Drawing;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace LanveVio.Models
{
    public class GridMap
    {
        public int x_max { get; set; }

        public int y_max { get; set; }

        public Subdivisoes subdivisoes_cima { get; set; }

        public Subdivisoes subdivisoes_chao { get; set; }
    }

    public class Subdivisoes
    {
        public int num_linhas { get; set; }

        public int num_colunas { get; set; }

        public List<Celula> celulas { get; set; }
    }

    public class Celula
    {
        public int linha { get; set; }

        public int coluna { get; set; }

        public int x { get; set; }

        public int y { get; set; }

        public int largura { get; set; }

        public int altura { get; set; }

        public double profundidade_calibragem { get; set; }

        public double profundidade_media { get; set; }

        public double dif_profundidade => profundidade_media - profundidade_calibragem;

        /// <summary>
        /// Compares dif_profundidade with 200. A mean of 1250 against a calibration of 1200 gives
        /// 50, which is Red, and so is any negative difference. A gap of 1500 − 1200 = 300 gives
        /// Gold, and exactly 200 gives Transparent.
        /// </summary>
        public Color cor
        {
            get
            {
                double limite = 200;
                if (dif_profundidade < limite)
                    return Color.Red;
                else if (dif_profundidade > limite)
                    return Color.Gold;
                else
                    return Color.Transparent;
            }
        }
    }

    public class GridDrawer
    {
        /// <summary>
        /// Newtonsoft matches JSON keys to these property names; keys that are missing leave
        /// properties at their defaults, such as null lists.
        /// </summary>
        public static GridMap LoadJson(string json)
        {
            return JsonConvert.DeserializeObject<GridMap>(json);
        }

        public static Bitmap DrawGridOnBitmap(GridMap gridMap, Bitmap image)
        {
            Bitmap result = new Bitmap(image);

            // Criando o objeto Graphics diretamente a partir do bitmap
            using (Graphics g = Graphics.FromImage(result))
            {
                // Both Subdivisoes and their celulas must be non-null, because the loops
                // dereference them directly. Cima cells are painted after chao cells, so they
                // cover any overlap.
                foreach (var sub in gridMap.subdivisoes_chao.celulas)
                {
                    // Alpha 100 replaces the colour's own alpha, so a Transparent cell, whose RGB
                    // is white, gets a translucent white fill rather than staying clear.
                    using (Brush b = new SolidBrush(Color.FromArgb(100, sub.cor)))
                    {
                        g.FillRectangle(b, sub.x, sub.y, sub.largura, sub.altura);
                    }

                    g.DrawRectangle(Pens.White, sub.x, sub.y, sub.largura, sub.altura);
                }

                foreach (var sub in gridMap.subdivisoes_cima.celulas)
                {
                    using (Brush b = new SolidBrush(Color.FromArgb(100, sub.cor)))
                    {
                        g.FillRectangle(b, sub.x, sub.y, sub.largura, sub.altura);
                    }

                    g.DrawRectangle(Pens.White, sub.x, sub.y, sub.largura, sub.altura);
                }
            }

            return result;
        }
    }
}
