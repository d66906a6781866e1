/*
 * Reads an STL file into flat lists. Load picks the binary or the ASCII reader from the file size,
 * and both pass every triangle corner to AdicionarVertice. AdicionarVertice appends the scaled x,
 * y, z to Vertices and a fresh index to Indices, so no vertex is shared and each three indices
 * form one triangle. Colors gets one entry per triangle. ScaleFactor is applied as vertices are
 * read, so it must be set before Load. None of the lists is cleared, so a second Load appends its
 * model after the first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace LanveVio.Services
{
    /// <summary>
    /// Leitor de modelos STL (ASCII e binário). Cada triângulo recebe uma cor: a do atributo
    /// binário (RGB 5 bits, bit 15 ligado) ou cinza.
    /// </summary>
    public class STLLoader
    {
        public float ScaleFactor { get; set; } = 1f;
        public List<float> Vertices { get; set; } = new List<float>();
        public List<int> Indices { get; set; } = new List<int>();
        public List<Color> Colors { get; set; } = new List<Color>();

        public void Load(string path)
        {
            // The binary test needs an exact size of 84 + 50 × count, where count is the number
            // stored at offset 80. For example, 2 triangles need exactly 184 bytes. Any other size
            // is parsed as ASCII text split on '\n'.
            byte[] dados = File.ReadAllBytes(path);

            // Binário: cabeçalho de 80 bytes, contagem de triângulos e 50 bytes por triângulo
            if (dados.Length >= 84 && 84 + 50L * BitConverter.ToUInt32(dados, 80) == dados.Length)
                CarregarBinario(dados);
            else
                CarregarAscii(Encoding.ASCII.GetString(dados).Split('\n'));
        }

        private void CarregarBinario(byte[] dados)
        {
            uint triangulos = BitConverter.ToUInt32(dados, 80);
            for (int t = 0; t < triangulos; t++)
            {
                // Each 50-byte record holds a 12-byte normal, three 12-byte vertices at offsets
                // 12, 24 and 36, and the 2-byte attribute at 48. For example, triangle 1 starts at
                // byte 134.
                int inicio = 84 + t * 50;
                // Pula a normal (12 bytes) e lê os três vértices
                for (int v = 0; v < 3; v++)
                {
                    AdicionarVertice(
                        BitConverter.ToSingle(dados, inicio + 12 + v * 12),
                        BitConverter.ToSingle(dados, inicio + 16 + v * 12),
                        BitConverter.ToSingle(dados, inicio + 20 + v * 12));
                }

                ushort atributo = BitConverter.ToUInt16(dados, inicio + 48);
                // Red comes from bits 10–14, green from bits 5–9 and blue from bits 0–4. Each
                // 5-bit value is scaled by 255/31, so 31 gives 255 and 16 gives 131.
                Colors.Add((atributo & 0x8000) != 0
                    ? Color.FromArgb(((atributo >> 10) & 0x1F) * 255 / 31, ((atributo >> 5) & 0x1F) * 255 / 31, (atributo & 0x1F) * 255 / 31)
                    : Color.Gray);
            }
        }

        private void CarregarAscii(string[] linhas)
        {
            int verticesFaceta = 0;
            foreach (string linha in linhas)
            {
                string[] partes = linha.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (partes.Length >= 4 && partes[0] == "vertex")
                {
                    AdicionarVertice(
                        float.Parse(partes[1], CultureInfo.InvariantCulture),
                        float.Parse(partes[2], CultureInfo.InvariantCulture),
                        float.Parse(partes[3], CultureInfo.InvariantCulture));

                    // Vertex lines are counted across the whole file and facet keywords are not
                    // checked, so every third vertex closes a triangle and adds one gray.
                    if (++verticesFaceta % 3 == 0)
                        Colors.Add(Color.Gray);
                }
            }
        }

        private void AdicionarVertice(float x, float y, float z)
        {
            // The index is the vertex's position before it is appended, so indices run 0, 1, 2… in
            // file order.
            Indices.Add(Vertices.Count / 3);
            Vertices.Add(x * ScaleFactor);
            Vertices.Add(y * ScaleFactor);
            Vertices.Add(z * ScaleFactor);
        }
    }
}
