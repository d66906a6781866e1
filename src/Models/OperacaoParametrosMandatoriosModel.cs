/*
 * Pairs one ParametrosOperacao value with two flags, Mandatorio and Utilizar.
 */
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class OperacaoParametrosMandatoriosModel
    {
        public ParametrosOperacao Parametro { get; set; }
        public bool Mandatorio { get; set; }
        public bool Utilizar { get; set; }
    }
}
