/*
 * Parses VRML text into the same flat Vertices, Indices and Colors lists the STL reader fills.
 * Tokenizar splits the text into words, braces, brackets and quoted strings. Load walks these
 * tokens with a stack of open nodes and keeps the latest point, coordIndex, color and colorIndex
 * arrays. Each closing brace of an IndexedFaceSet hands them to AdicionarFaces, which appends that
 * set's points and fan-triangulates its faces with one color per face. Points read inside a
 * DEF-named node can be reused later with USE.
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
    /// Leitor de modelos VRML (.wrl): lê os IndexedFaceSet (coord/point, coordIndex, color,
    /// colorIndex, colorPerVertex) e o diffuseColor do material. Gera uma cor por triângulo.
    /// </summary>
    public class WRLLoader
    {
        public List<float> Vertices { get; set; } = new List<float>();
        public List<int> Indices { get; set; } = new List<int>();
        public List<Color> Colors { get; set; } = new List<Color>();

        public void Load(string path)
        {
            List<string> tokens = Tokenizar(File.ReadAllText(path));
            // Each '{' pushes the token before it as the node type, along with any pending DEF
            // name. Popping on '}' tells whether a face set has just closed.
            Stack<(string No, string Def)> escopo = new Stack<(string No, string Def)>();
            // Maps a DEF name to its point list; it is filled only when a point array is read
            // directly inside a node that carries that DEF.
            Dictionary<string, List<float>> definidos = new Dictionary<string, List<float>>();

            // These arrays persist across nodes. Opening a face set does not reset pontos, so a
            // set without its own points uses the last ones read or taken via USE.
            List<float> pontos = null, cores = null;
            List<int> coordIndex = null, colorIndex = null;
            bool colorPerVertex = true;
            Color? difusa = null;
            string defPendente = null;

            for (int i = 0; i < tokens.Count; i++)
            {
                string token = tokens[i];
                string proximo = i + 1 < tokens.Count ? tokens[i + 1] : "";

                if (token == "{")
                {
                    // The node name is the previous token. In "DEF C Coordinate {" it is
                    // Coordinate, and the pending name C is stored with it.
                    string no = i > 0 ? tokens[i - 1] : "";
                    escopo.Push((no, defPendente));
                    defPendente = null;
                    // Opening a Shape clears the material color. Opening a face set clears its
                    // index and color arrays and restores colorPerVertex to TRUE.
                    if (no == "Shape")
                        difusa = null;
                    else if (no == "IndexedFaceSet")
                    {
                        coordIndex = colorIndex = null;
                        cores = null;
                        colorPerVertex = true;
                    }
                }
                else if (token == "}" && escopo.Count > 0)
                {
                    // Faces are emitted only when both points and coordIndex exist; without a
                    // diffuseColor they fall back to gray.
                    if (escopo.Pop().No == "IndexedFaceSet" && pontos != null && coordIndex != null)
                        AdicionarFaces(pontos, coordIndex, cores, colorIndex, colorPerVertex, difusa ?? Color.Gray);
                }
                else if (token == "DEF")
                    defPendente = proximo;
                else if (token == "USE" && definidos.ContainsKey(proximo))
                    pontos = definidos[proximo];
                else if (token == "point" && proximo == "[")
                {
                    // LerNumeros leaves i on the ']', so scanning resumes after the array.
                    pontos = LerNumeros(tokens, ref i);
                    if (escopo.Count > 0 && escopo.Peek().Def != null)
                        definidos[escopo.Peek().Def] = pontos;
                }
                else if (token == "coordIndex" && proximo == "[")
                    coordIndex = LerNumeros(tokens, ref i).ConvertAll(x => (int)x);
                else if (token == "colorIndex" && proximo == "[")
                    colorIndex = LerNumeros(tokens, ref i).ConvertAll(x => (int)x);
                else if (token == "color" && proximo == "[")
                    cores = LerNumeros(tokens, ref i);
                else if (token == "colorPerVertex")
                    colorPerVertex = proximo != "FALSE";
                else if (token == "diffuseColor")
                {
                    // Three bare numbers usually follow the field name. A bracketed list is also
                    // accepted, and only its first three values are used.
                    List<float> valores = proximo == "[" ? LerNumeros(tokens, ref i) : new List<float>
                    {
                        Numero(tokens[i + 1]), Numero(tokens[i + 2]), Numero(tokens[i + 3])
                    };
                    if (valores.Count >= 3)
                        difusa = Cor(valores, 0);
                }
            }
        }

        private void AdicionarFaces(List<float> pontos, List<int> coordIndex, List<float> cores, List<int> colorIndex, bool colorPerVertex, Color difusa)
        {
            // Shifts this set's indices past the vertices of earlier sets. For example, after a
            // first set of 4 points, index 0 of the second set becomes 4.
            int baseIndice = Vertices.Count / 3;
            Vertices.AddRange(pontos);

            int inicio = 0, face = 0;
            // p runs one past the end so that a last face without a trailing -1 still closes. Each
            // face spans from inicio to p - 1.
            for (int p = 0; p <= coordIndex.Count; p++)
            {
                // Cada face termina em -1 (ou no fim da lista)
                if (p < coordIndex.Count && coordIndex[p] >= 0)
                    continue;

                // Faces with fewer than 3 indices, including the empty ones between consecutive -1
                // values, add nothing but still advance the face counter.
                int n = p - inicio;
                if (n >= 3)
                {
                    Color cor = difusa;
                    if (cores != null && cores.Count >= 3)
                    {
                        // With per-vertex colors, the face takes the color of its first corner,
                        // through colorIndex at the same position or else the coordinate index.
                        // Per-face colors use colorIndex[face] or the face number. For example,
                        // with colorPerVertex FALSE and no colorIndex, the third face reads
                        // cores[6..8].
                        int c = colorPerVertex
                            ? (colorIndex != null && colorIndex.Count > inicio ? colorIndex[inicio] : coordIndex[inicio])
                            : (colorIndex != null && colorIndex.Count > face ? colorIndex[face] : face);
                        // A color index outside the color array keeps the material color.
                        if (c >= 0 && c * 3 + 2 < cores.Count)
                            cor = Cor(cores, c * 3);
                    }

                    // Triangulação em leque
                    for (int k = 1; k < n - 1; k++)
                    {
                        // A face of n corners gives n - 2 triangles that share its first corner. A
                        // quad a b c d becomes (a,b,c) and (a,c,d), both with the face color.
                        Indices.Add(baseIndice + coordIndex[inicio]);
                        Indices.Add(baseIndice + coordIndex[inicio + k]);
                        Indices.Add(baseIndice + coordIndex[inicio + k + 1]);
                        Colors.Add(cor);
                    }
                }

                // Steps past the -1 so the next face starts after it.
                inicio = p + 1;
                face++;
            }
        }

        private static List<float> LerNumeros(List<string> tokens, ref int i)
        {
            // Every token up to ']' is parsed as a float, and a non-numeric token throws
            // FormatException. Commas never reach here because Tokenizar drops them.
            List<float> valores = new List<float>();
            // tokens[i] é o campo e tokens[i + 1] o '['
            for (i += 2; i < tokens.Count && tokens[i] != "]"; i++)
                valores.Add(Numero(tokens[i]));
            return valores;
        }

        private static float Numero(string valor) => float.Parse(valor, NumberStyles.Float, CultureInfo.InvariantCulture);

        private static Color Cor(List<float> valores, int indice)
        {
            return Color.FromArgb(Material.Canal(valores[indice]), Material.Canal(valores[indice + 1]), Material.Canal(valores[indice + 2]));
        }

        /// <summary>
        /// Separa chaves, colchetes, textos entre aspas e palavras; vírgulas e comentários (#) são ignorados.
        /// </summary>
        private static List<string> Tokenizar(string texto)
        {
            List<string> tokens = new List<string>();
            StringBuilder atual = new StringBuilder();
            // Flushes the word being built, if any. It runs before every delimiter so words never
            // merge with braces or brackets.
            Action fechar = () => { if (atual.Length > 0) { tokens.Add(atual.ToString()); atual.Clear(); } };

            for (int i = 0; i < texto.Length; i++)
            {
                char c = texto[i];
                if (c == '#')
                {
                    fechar();
                    // Stops on the line break itself, which the loop's i++ then steps over.
                    while (i < texto.Length && texto[i] != '\n' && texto[i] != '\r')
                        i++;
                }
                else if (c == '"')
                {
                    fechar();
                    // A quoted string becomes one token, quotes included. A backslash skips the
                    // next character so an escaped quote does not end the string. An unclosed
                    // string runs to the end of the text.
                    int fim = i + 1;
                    while (fim < texto.Length && texto[fim] != '"')
                        fim += texto[fim] == '\\' ? 2 : 1;
                    tokens.Add(texto.Substring(i, Math.Min(fim + 1, texto.Length) - i));
                    i = fim;
                }
                else if (c == '{' || c == '}' || c == '[' || c == ']')
                {
                    fechar();
                    tokens.Add(c.ToString());
                }
                else if (char.IsWhiteSpace(c) || c == ',')
                    fechar();
                else
                    atual.Append(c);
            }
            // Flushes a word that runs to the end of the text.
            fechar();
            return tokens;
        }
    }
}
