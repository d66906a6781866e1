using LanveVio.Models;
using System;
using System.Drawing;

namespace LanveVio.Services
{
    /// <summary>
    /// Material de um modelo 3D (arquivo MTL).
    /// </summary>
    public class Material
    {
        public string Name { get; set; }
        public Color DiffuseColor { get; set; } = Color.Gray;

        /// <summary>
        /// Canal de cor escrito de 0 a 1 (MTL, VRML, PLY em ponto flutuante) convertido para 0 a 255.
        /// </summary>
        public static int Canal(double valor) => (int)Math.Round(FuncoesMatematicas.Clamp(valor, 0, 1) * 255);
    }
}
