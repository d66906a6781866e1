/*
 * Record of one electrical reading: a timestamp, four measured values, and two alarm flags that
 * start false.
 */
using System;

namespace LanveVio.Models
{
    public class PZEMModel
    {
        public DateTime DataHora { get; set; }
        public double Tensao { get; set; }
        public double Corrente { get; set; }
        public double Potencia { get; set; }
        public double Energia { get; set; }
        public bool AlarmeTensaoMax { get; set; } = false;
        public bool AlarmeTensaoMin { get; set; } = false;
    }
}
