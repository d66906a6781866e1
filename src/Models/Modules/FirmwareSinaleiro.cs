/*
 * Holds one LED module's state through the IFirmwareSensorBase members plus two StatusLED
 * channels.
 */
using System;
using LanveVio.Services;

namespace LanveVio.Models.Modules
{
    public class FirmwareSinaleiro : LanveVio.Services.IFirmwareSensorBase
    {
        public DateTime Momento { get; set; }
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public bool Iniciado { get; set; }

        /// <summary>
        /// Leitura and Comando are separate instances created at construction, so the reported
        /// state and the commanded state can differ and be compared.
        /// </summary>
        public Services.CanCommandFreqModel<Enums.StatusLED> Leitura { get; set; } = new Services.CanCommandFreqModel<Enums.StatusLED>();
        public Services.CanCommandFreqModel<Enums.StatusLED> Comando { get; set; } = new Services.CanCommandFreqModel<Enums.StatusLED>();
    };
}
