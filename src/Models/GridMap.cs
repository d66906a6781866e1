/*
 * Deserializes a grid map of ground and upper cell subdivisions from JSON and paints it over an
 * image. Each cell picks its color from the gap between its mean depth and its calibration depth.
 * DrawGridOnBitmap fills every ground cell and then every upper cell with that color at alpha 100,
 * and outlines each in white on a copy of the input.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Drawing;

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

        /// <summary>
        /// Positive when the mean depth exceeds the calibration depth.
        /// </summary>
        public double dif_profundidade { get
            {
                return profundidade_media - profundidade_calibragem;
            }  }

        /// <summary>
        /// Threshold 200: below it gives Red, above it Gold, and exactly 200 gives Transparent.
        /// Example: mean 1500 and calibration 1250 give 250, so Gold; mean 1300 gives 50, so Red.
        /// </summary>
        public Color cor { get
            {
                double Umbral = 200; //Estipulado

                if (dif_profundidade < Umbral)
                {
                    return Color.Red;
                } 
                else if (dif_profundidade > Umbral)
                {
                    return Color.Gold;
                } 
                else
                {
                    return Color.Transparent;
                }
            } }
    }

    public class GridDrawer
    {
        public static GridMap LoadJson(string json)
        {
            // Json.NET returns null for the JSON text "null", which DrawGridOnBitmap cannot
            // accept.
            return JsonConvert.DeserializeObject<GridMap>(json);
        }

        /// <summary>
        /// The input image is left unchanged and the caller owns the returned copy. Both
        /// subdivisions and their celulas lists must be non-null. Upper cells are drawn after
        /// ground cells, so where they overlap the upper fill and outline end on top.
        /// </summary>
        public static Bitmap DrawGridOnBitmap(GridMap gridMap, Bitmap image)
        {
            Bitmap bitmap = new Bitmap(image);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                foreach (var celula in gridMap.subdivisoes_chao.celulas)
                {
                    // FromArgb(100, cor) keeps cor's RGB and replaces its alpha, so a Transparent
                    // cell, white with alpha 0, is filled with translucent white rather than left
                    // clear.
                    using (Brush transparentBrush = new SolidBrush(Color.FromArgb(100, celula.cor)))
                    {
                        g.FillRectangle(transparentBrush, celula.x, celula.y, celula.largura, celula.altura);
                    }

                    g.DrawRectangle(Pens.White, celula.x, celula.y, celula.largura, celula.altura);
                }
                foreach (var celula in gridMap.subdivisoes_cima.celulas)
                {
                    using (Brush transparentBrush = new SolidBrush(Color.FromArgb(100, celula.cor)))
                    {
                        g.FillRectangle(transparentBrush, celula.x, celula.y, celula.largura, celula.altura);
                    }

                    g.DrawRectangle(Pens.White, celula.x, celula.y, celula.largura, celula.altura);
                }
            }
            return bitmap;
        }
    }

}
