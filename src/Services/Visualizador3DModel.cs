/*
 * Computes the centre of the axis-aligned bounding box of a flat x, y, z vertex list, such as the
 * Vertices filled by the loaders.
 */
using System.Collections.Generic;

namespace LanveVio.Services
{
    public class Visualizador3DModel
    {
        /// <summary>
        /// Centro da caixa envolvente dos vértices (x, y, z intercalados). Lista vazia dá (0, 0, 0).
        /// </summary>
        public static (float x, float y, float z) CalculateCenter(List<float> vertices)
        {
            if (vertices == null || vertices.Count < 3)
                return (0, 0, 0);

            float[] min = { vertices[0], vertices[1], vertices[2] };
            float[] max = { vertices[0], vertices[1], vertices[2] };
            // Only whole triples are read, and a trailing incomplete triple is ignored. For
            // example, (0,0,0) and (2,4,6) give (1,2,3).
            for (int i = 0; i + 2 < vertices.Count; i += 3)
            {
                for (int eixo = 0; eixo < 3; eixo++)
                {
                    if (vertices[i + eixo] < min[eixo]) min[eixo] = vertices[i + eixo];
                    if (vertices[i + eixo] > max[eixo]) max[eixo] = vertices[i + eixo];
                }
            }

            return ((min[0] + max[0]) / 2, (min[1] + max[1]) / 2, (min[2] + max[2]) / 2);
        }
    }
}
