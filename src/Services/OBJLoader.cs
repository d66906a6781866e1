/*
 * Parses an OBJ file line by line into a flat coordinate list, a list of polygon faces tagged with
 * the current material name, and the materials from any referenced MTL file. Load handles the v,
 * f, usemtl and mtllib keywords and skips every other line. CarregarMateriais keeps only each
 * material's diffuse colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace LanveVio.Services
{
    /// <summary>
    /// Leitor de modelos Wavefront OBJ com materiais MTL.
    /// </summary>
    public class OBJLoader
    {
        public class Face
        {
            public string MaterialName { get; set; }
            public List<int> Indices { get; set; } = new List<int>();
        }

        /// <summary>
        /// Three floats per vertex (x, y, z), already multiplied by scaleFactor.
        /// </summary>
        public List<float> Vertices { get; set; } = new List<float>();
        public List<Face> Faces { get; set; } = new List<Face>();
        public Dictionary<string, Material> Materials { get; set; } = new Dictionary<string, Material>();

        public void Load(string path, float scaleFactor = 1f)
        {
            string materialAtual = null;
            foreach (string linha in File.ReadLines(path))
            {
                string[] partes = linha.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (partes.Length == 0)
                    continue;

                switch (partes[0])
                {
                    case "v":
                        // A v line needs at least three coordinates; a fourth (w) is ignored.
                        for (int i = 1; i <= 3; i++)
                            Vertices.Add(float.Parse(partes[i], CultureInfo.InvariantCulture) * scaleFactor);
                        break;
                    case "f":
                        Face face = new Face { MaterialName = materialAtual };
                        // The count is taken at the face line, so a relative index refers only to
                        // vertices read so far: with 10 vertices, -1 becomes 9 and 1 becomes 0.
                        int totalVertices = Vertices.Count / 3;
                        for (int i = 1; i < partes.Length; i++)
                        {
                            // Formatos v, v/vt, v//vn e v/vt/vn; índices negativos contam a partir do fim
                            int indice = int.Parse(partes[i].Split('/')[0], CultureInfo.InvariantCulture);
                            face.Indices.Add(indice < 0 ? totalVertices + indice : indice - 1);
                        }
                        // A face keeps all of its indices, so quads and larger polygons are not
                        // split into triangles.
                        Faces.Add(face);
                        break;
                    case "usemtl":
                        // Substring(6) drops the keyword but keeps the rest of the line, so names
                        // with spaces survive; mtllib and newmtl use the same six-character cut.
                        materialAtual = linha.Trim().Substring(6).Trim();
                        break;
                    case "mtllib":
                        // The MTL path is resolved against the OBJ file's folder. A missing file
                        // is skipped, and faces then carry names that have no Material entry.
                        string arquivoMtl = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), linha.Trim().Substring(6).Trim());
                        if (File.Exists(arquivoMtl))
                            CarregarMateriais(arquivoMtl);
                        break;
                }
            }
        }

        private void CarregarMateriais(string path)
        {
            Material material = null;
            foreach (string linha in File.ReadLines(path))
            {
                string[] partes = linha.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (partes.Length == 0)
                    continue;

                if (partes[0] == "newmtl")
                {
                    material = new Material { Name = linha.Trim().Substring(6).Trim() };
                    // A repeated name replaces the earlier material, and Kd lines that come before
                    // any newmtl are ignored.
                    Materials[material.Name] = material;
                }
                else if (partes[0] == "Kd" && material != null && partes.Length >= 4)
                {
                    material.DiffuseColor = Color.FromArgb(
                        Canal(partes[1]), Canal(partes[2]), Canal(partes[3]));
                }
            }
        }

        private static int Canal(string valor)
        {
            // For example, Kd 0.5 gives round(127.5) = 128, and 1.2 is clamped to 255.
            return Material.Canal(float.Parse(valor, CultureInfo.InvariantCulture));
        }
    }
}
