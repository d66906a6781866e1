/*
 * Holds one simulated step's position and orientation as mutable doubles, each defaulting to zero.
 */
namespace LanveVio.Models
{
    public class MPCSimulacaoModel
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
        public double orientacao { get; set; }
    }
}
