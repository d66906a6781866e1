/*
 * Plain holder of eight numeric weight values, all defaulting to zero, with no validation or
 * behavior of its own.
 */
namespace LanveVio.Models
{
    public class MPCPesosModel
    {
        public double posicao { get; set; }
        public double orientacao { get; set; }
        public double suavidade_min { get; set; }
        public double suavidade_max { get; set; }
        public double fator_re { get; set; }
        public double ideal { get; set; }
        public double lateral_min { get; set; }
        public double lateral_max { get; set; }
    }
}
