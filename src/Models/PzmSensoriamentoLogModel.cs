/*
 * Plain property holder with no logic: the timestamps Momento, DataHora and
 * UltimoComandoRespondido, the Inicializado and alarm flags, and double values for Tensao,
 * Corrente, Potencia, Energia and the three Carga fields.
 */
using System;

namespace LanveVio.Models
{
    public class PzmSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public DateTime DataHora { get; set; }
        public bool Inicializado { get; set; }
        public double Tensao { get; set; }
        public double Corrente { get; set; }
        public double Potencia { get; set; }
        public double Energia { get; set; }
        public bool AlarmeTensaoMax { get; set; }
        public bool AlarmeTensaoMin { get; set; }
        public double CargaAtualAmp { get; set; }
        public double CargaConsumidaAmp { get; set; }
        public double CargaConsumidaPercentual { get; set; }
        public DateTime UltimoComandoRespondido { get; set; }
    }
}
