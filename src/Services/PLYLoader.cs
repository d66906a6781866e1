/*
 * Reads a PLY file in two passes over one stream. First the header, read byte by byte, gives the
 * format and the ordered list of elements and properties. Then the body is read element by
 * element, using a reader chosen for ascii or little-endian binary. Vertex elements fill Vertices
 * and, when colours are present, Colors; face elements fill Indices as triangles. Elements with
 * other names are still read but their values are dropped.
 */
using LanveVio.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace LanveVio.Services
{
    /// <summary>
    /// Leitor de modelos PLY (ascii e binary_little_endian). Faces com mais de três vértices são
    /// trianguladas em leque; as cores (red, green, blue) são por vértice.
    /// </summary>
    public class PLYLoader
    {
        public List<float> Vertices { get; set; } = new List<float>();
        public List<int> Indices { get; set; } = new List<int>();
        /// <summary>
        /// Holds one colour per vertex when the vertex element has red, green and blue properties,
        /// and stays empty otherwise.
        /// </summary>
        public List<Color> Colors { get; set; } = new List<Color>();

        private class Propriedade
        {
            public string Nome;
            public string Tipo;
            public string TipoContagem; // Preenchido apenas nas propriedades do tipo lista
        }

        private class Elemento
        {
            public string Nome;
            public int Quantidade;
            public List<Propriedade> Propriedades = new List<Propriedade>();
        }

        public void Load(string path)
        {
            using (FileStream arquivo = File.OpenRead(path))
            {
                List<Elemento> elementos = new List<Elemento>();
                string formato = null;
                string linha;
                while ((linha = LerLinha(arquivo)) != null && linha != "end_header")
                {
                    string[] partes = linha.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (partes.Length == 0)
                        continue;

                    // A property attaches to the last element declared before it, and one declared
                    // before any element is dropped. A list property reads as list, count type,
                    // item type, name.
                    if (partes[0] == "format")
                        formato = partes[1];
                    else if (partes[0] == "element")
                        elementos.Add(new Elemento { Nome = partes[1], Quantidade = int.Parse(partes[2], CultureInfo.InvariantCulture) });
                    else if (partes[0] == "property" && elementos.Any())
                        elementos.Last().Propriedades.Add(partes[1] == "list"
                            ? new Propriedade { TipoContagem = partes[2], Tipo = partes[3], Nome = partes[4] }
                            : new Propriedade { Tipo = partes[1], Nome = partes[2] });
                }

                // ler takes a PLY type name and returns the next value as a double, so the body
                // loop is the same for both formats.
                Func<string, double> ler;
                if (formato == "ascii")
                {
                    // The text reader wraps the same stream, which LerLinha left positioned right
                    // after the header.
                    StreamReader leitor = new StreamReader(arquivo, Encoding.ASCII);
                    Queue<string> valores = new Queue<string>();
                    // Values are taken token by token regardless of line breaks, and the type
                    // argument is not used because ascii values all parse the same way.
                    ler = tipo =>
                    {
                        while (valores.Count == 0)
                        {
                            string proxima = leitor.ReadLine() ?? throw new EndOfStreamException("Arquivo PLY incompleto.");
                            foreach (string valor in proxima.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                                valores.Enqueue(valor);
                        }
                        return double.Parse(valores.Dequeue(), CultureInfo.InvariantCulture);
                    };
                }
                else if (formato == "binary_little_endian")
                {
                    // BinaryReader reads little-endian values, matching the only binary format
                    // accepted; big-endian files and headers with no format line throw below.
                    BinaryReader leitor = new BinaryReader(arquivo);
                    ler = tipo => LerBinario(leitor, tipo);
                }
                else
                {
                    throw new NotSupportedException("Formato PLY não suportado: " + formato);
                }

                // Elements are read in header order because the body stores them in that order.
                foreach (Elemento elemento in elementos)
                    LerElemento(elemento, ler);
            }
        }

        private void LerElemento(Elemento elemento, Func<string, double> ler)
        {
            for (int n = 0; n < elemento.Quantidade; n++)
            {
                Dictionary<string, double> valores = new Dictionary<string, double>();
                List<int> lista = null;
                // Every property is read, even unused ones, so the next value lines up with the
                // next property.
                foreach (Propriedade propriedade in elemento.Propriedades)
                {
                    if (propriedade.TipoContagem == null)
                    {
                        valores[propriedade.Nome] = ler(propriedade.Tipo);
                        continue;
                    }

                    // A list is its count, read with TipoContagem, followed by that many items
                    // read with Tipo; for example, 4 0 1 2 3 yields [0, 1, 2, 3].
                    int quantidade = (int)ler(propriedade.TipoContagem);
                    List<int> itens = new List<int>();
                    for (int i = 0; i < quantidade; i++)
                        itens.Add((int)ler(propriedade.Tipo));
                    if (propriedade.Nome == "vertex_indices" || propriedade.Nome == "vertex_index")
                        lista = itens;
                }

                // A vertex element without x, y or z throws here, since the dictionary lookup has
                // no default.
                if (elemento.Nome == "vertex")
                {
                    Vertices.Add((float)valores["x"]);
                    Vertices.Add((float)valores["y"]);
                    Vertices.Add((float)valores["z"]);
                    if (valores.ContainsKey("red") && valores.ContainsKey("green") && valores.ContainsKey("blue"))
                    {
                        string tipo = elemento.Propriedades.First(x => x.Nome == "red").Tipo;
                        // float, float32, float64 and double hold channels from 0 to 1; every
                        // other type is taken as an integer from 0 to 255.
                        bool inteiro = !(tipo.StartsWith("float") || tipo == "double");
                        Colors.Add(Color.FromArgb(Canal(valores["red"], inteiro), Canal(valores["green"], inteiro), Canal(valores["blue"], inteiro)));
                    }
                }
                else if (elemento.Nome == "face" && lista != null)
                {
                    // Fan triangulation: [0, 1, 2, 3] becomes (0, 1, 2) and (0, 2, 3), and a list
                    // shorter than three adds nothing.
                    for (int i = 1; i < lista.Count - 1; i++)
                    {
                        Indices.Add(lista[0]);
                        Indices.Add(lista[i]);
                        Indices.Add(lista[i + 1]);
                    }
                }
            }
        }

        private static int Canal(double valor, bool inteiro)
        {
            // Integer channels are clamped to 0..255 and truncated, so 300 becomes 255; float
            // channels go through Material.Canal, so 0.5 becomes 128.
            return inteiro ? (int)FuncoesMatematicas.Clamp(valor, 0, 255) : Material.Canal(valor);
        }

        private static double LerBinario(BinaryReader leitor, string tipo)
        {
            switch (tipo)
            {
                case "char": case "int8": return leitor.ReadSByte();
                case "uchar": case "uint8": return leitor.ReadByte();
                case "short": case "int16": return leitor.ReadInt16();
                case "ushort": case "uint16": return leitor.ReadUInt16();
                case "int": case "int32": return leitor.ReadInt32();
                case "uint": case "uint32": return leitor.ReadUInt32();
                case "float": case "float32": return leitor.ReadSingle();
                case "double": case "float64": return leitor.ReadDouble();
                // An unknown type throws, since its byte size is unknown and the rest of the body
                // could not stay aligned.
                default: throw new NotSupportedException("Tipo PLY não suportado: " + tipo);
            }
        }

        /// <summary>
        /// Lê uma linha do cabeçalho byte a byte, para que os dados binários comecem logo após ele.
        /// </summary>
        private static string LerLinha(Stream arquivo)
        {
            StringBuilder linha = new StringBuilder();
            int b;
            while ((b = arquivo.ReadByte()) != -1 && b != '\n')
                linha.Append((char)b);
            // Null means end of file only when nothing was read, so a last line without a newline
            // is still returned; the trailing \r of CRLF headers is removed.
            return b == -1 && linha.Length == 0 ? null : linha.ToString().TrimEnd('\r');
        }
    }
}
