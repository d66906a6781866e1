/*
 * Holds one sensor module's state through the IFirmwareSensorBase members plus separate double
 * Temperatura and Umidade readings. Each reading has its own CanCommandFreqModel created at
 * construction.
 */
using System;

namespace LanveVio.Models.Modules
{
    public class FirmwareSensorTemperaturaSHT : LanveVio.Services.IFirmwareSensorBase
    {
        public DateTime Momento { get; set; }
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public bool Iniciado { get; set; }
        public Services.CanCommandFreqModel<double> Temperatura { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> Umidade { get; set; } = new Services.CanCommandFreqModel<double>();
    };
}
