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
    }
}
