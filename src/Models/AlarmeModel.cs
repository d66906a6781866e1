/*
 * Plain data for one alarm entry: an S_Code type, a numeric value and four boolean flags.
 */
namespace LanveVio.Models
{
    public class AlarmeModel
    {
        public Enums.S_Code Tipo { get; set; }
        public double Valor { get; set; }
        public bool Minimo { get; set; }
        public bool Maximo { get; set; }
        public bool ParaMinimo { get; set; }
        public bool ParaMaximo { get; set; }
    }
}
