/*
 * Holds the latest relay module state: read time, identifiers, started flag, and an Estado reading
 * held in a CanCommandFreqModel created at construction.
 */
using System;
using LanveVio.Services;

namespace LanveVio.Models.Modules
{
    public class FirmwareRele : LanveVio.Services.IFirmwareSensorBase
    {
        public DateTime Momento { get; set; }
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public bool Iniciado { get; set; }
        public Services.CanCommandFreqModel<Enums.Estado> Leitura { get; set; } = new Services.CanCommandFreqModel<Enums.Estado>();
    };
}
