/*
 * Plain data holder for one reading: a double timestamp and angulo, plus integer
 * distancia_esquerda and distancia_direita.
 */
using Newtonsoft.Json;

namespace LanveVio.Models
{
    public class CameraAnguloModel
    {
        public double timestamp { get; set; }
        public double angulo { get; set; }
        public int distancia_esquerda { get; set; }
        public int distancia_direita { get; set; }
    }
}
