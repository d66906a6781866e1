/*
 * Holds one sensor module's state: read time, identifiers, started flag, and a double Lux reading
 * whose CanCommandFreqModel is created at construction.
 */
using System;

namespace LanveVio.Models.Modules
{
    public class FirmwareSensorLuminosidade : LanveVio.Services.IFirmwareSensorBase
    {
        public DateTime Momento { get; set; }
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public bool Iniciado { get; set; }
        public Services.CanCommandFreqModel<double> Lux { get; set; } = new Services.CanCommandFreqModel<double>();
    };
}
