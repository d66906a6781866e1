/*
 * Holds one angle reading with its timestamp and integer left and right distances.
 */
namespace LanveVio.Models
{
    public class CameraAnguloModel
    {
        public double timestamp { get; set; }
        public double angulo { get; set; }
        public int distancia_esquerda { get; set; }
        public int distancia_direita { get; set;}
    }
}
