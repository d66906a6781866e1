/*
 * Holds one current-measuring module's state through the IFirmwareSensorBase members plus six
 * double readings: bus and shunt voltage, current, power, energy and temperature.
 */
using System;

namespace LanveVio.Models.Modules
{
    public class FirmwareSensorCorrente : LanveVio.Services.IFirmwareSensorBase
    {
        public DateTime Momento { get; set; }
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public bool Iniciado { get; set; }
        /// <summary>
        /// Each reading has its own CanCommandFreqModel created at construction, so a new instance
        /// can be read before any value has arrived.
        /// </summary>
        public Services.CanCommandFreqModel<double> BusVoltage { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> ShuntVoltage { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> Current { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> Power { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> Energy { get; set; } = new Services.CanCommandFreqModel<double>();
        public Services.CanCommandFreqModel<double> Temperature { get; set; } = new Services.CanCommandFreqModel<double>();
    };
}
