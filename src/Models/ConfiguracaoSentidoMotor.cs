/*
 * Maps each movement direction to the rotation sense a motor should use; unset directions also
 * read as Sentido.Parado, the enum's zero value.
 */
using System.Management;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class ConfiguracaoSentidoMotor
    {
        public Sentido Parado { get; set; } = Sentido.Parado;
        public Sentido Frente { get; set; }
        public Sentido Tras { get; set; }
        public Sentido Esquerda { get; set; }
        public Sentido Direita { get; set; }
    }
}
