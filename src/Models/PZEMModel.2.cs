/*
 * One timestamped reading of voltage, current, power and energy, plus two voltage alarm flags. It
 * holds data only.
 */
using System;

namespace LanveVio.Models
{
    public class PZEMModel
    {
        public DateTime DataHora { get; set; }

        public double Tensao { get; set; } // V
        public double Corrente { get; set; } // A
        public double Potencia { get; set; } // W
        public double Energia { get; set; } // Wh
        public bool AlarmeTensaoMax { get; set; } = false;
        public bool AlarmeTensaoMin { get; set; } = false;
    }
}
