/*
 * Holds one air-quality module's state through the IFirmwareSensorBase members plus five double
 * readings: TVOC, ECO2, AQI, temperature and humidity.
 */
using System;

namespace LanveVio.Models.Modules
{
    public class FirmwareSensorQualidadeAr : LanveVio.Services.IFirmwareSensorBase
    {
        public DateTime Momento { get; set; }
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public bool Iniciado { get; set; }
        /// <summary>
        /// Each reading has a separate CanCommandFreqModel created at construction, so one channel
        /// can be updated without touching the others.
        /// </summary>
        public Services.CanCommandFreqModel<double> TVOC { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> ECO2 { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> AQI { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> Temperatura { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> Umidade { get; set; } = new Services.CanCommandFreqModel<double>();
    };
}
