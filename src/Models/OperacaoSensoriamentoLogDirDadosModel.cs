/*
 * Carries one record's values as public settable properties, with no validation or logic; the
 * three direction properties use the Sentido type that this static using imports from Enums.
 */
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class OperacaoSensoriamentoLogDirDadosModel
    {
        public string ID { get; set; }
        public bool Iniciado { get; set; }
        public double Angulo { get; set; }
        public double Angulo_SP { get; set; }
        public Sentido Sentido { get; set; }
        public Sentido SentidoReal { get; set; }
        public Sentido SentidoSP { get; set; }
        public double FolgaMecanica { get; set; }
    }
}
