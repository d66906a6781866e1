/*
 * Data shapes for a CameraDeepLabV3PlusModel reading: timestamp, device data, frame size, a depth
 * matrix, per-class contour arrays, and a grid of cells with mean and calibration depth. Each
 * level's Clone copies its own lists into new lists but keeps the same elements. The copy can
 * therefore gain or lose items on its own, while rows, classes and cells stay shared objects.
 */
using MQTTnet.Protocol;
using System.Collections.Generic;

namespace LanveVio.Models
{
    public class CameraDeepLabV3PlusModel
    {
        public double timestamp { get; set; }
        public OAKCameraModel device_data { get; set; }
        public double x_max { get; set; }
        public double y_max { get; set; }
        public List<List<int>> depth_data { get; set; } = new List<List<int>>();
        public List<CameraDeepLabV3PlusClasseModel> Classes { get; set; } = new List<CameraDeepLabV3PlusClasseModel>();
        public OAKDLiteSubdivisoesModel subdivisoes { get; set; }
        
        /// <summary>
        /// depth_data gets a new outer list but the same inner row lists, so changing a depth value
        /// through the copy also changes the original. A null depth_data or Classes makes the List
        /// constructor throw ArgumentNullException.
        /// </summary>
        public CameraDeepLabV3PlusModel Clone()
        {
            return new CameraDeepLabV3PlusModel
            {
                timestamp = this.timestamp,
                device_data = this.device_data?.Clone(),
                x_max = this.x_max,
                y_max = this.y_max,
                depth_data = new List<List<int>>(this.depth_data),
                Classes = new List<CameraDeepLabV3PlusClasseModel>(this.Classes),
                subdivisoes = this.subdivisoes?.Clone()
            };
        }
    }

    public class OAKDLiteSubdivisoesModel
    {
        public int x_max { get; set; }

        public int y_max { get; set; }

        public SubdivisaoModel subdivisoes_cima { get; set; }

        public SubdivisaoModel subdivisoes_chao { get; set; }

        public OAKDLiteSubdivisoesModel Clone()
        {
            return new OAKDLiteSubdivisoesModel
            {
                x_max = this.x_max,
                y_max = this.y_max,
                subdivisoes_chao = this.subdivisoes_chao?.Clone(),
                subdivisoes_cima = this.subdivisoes_cima?.Clone()
            };
        }
    }

    public class SubdivisaoModel
    {
        public int num_linhas { get; set; }

        public int num_colunas { get; set; }

        public List<CelulaModel> celulas { get; set; }

        public SubdivisaoModel Clone()
        {
            // Throws ArgumentNullException when celulas is null; the CelulaModel objects
            // themselves stay shared with the original.
            return new SubdivisaoModel
            {
                num_linhas = this.num_linhas,
                num_colunas = this.num_colunas,
                celulas = new List<CelulaModel>(this.celulas) // cópia superficial da lista
            };
        }
    }

    /// <summary>
    /// Has the same fields as Celula in Grid.cs but lacks its derived difference and colour.
    /// </summary>
    public class CelulaModel
    {
        public int linha { get; set; }

        public int coluna { get; set; }

        public int x { get; set; }

        public int y { get; set; }

        public int largura { get; set; }

        public int altura { get; set; }

        public double profundidade_media { get; set; }

        public double profundidade_calibragem { get; set; }
    }

    public class CameraDeepLabV3PlusClasseModel
    {
        public string Classe { get; set; }
        public int[][] Contornos { get; set; }
    }

}
