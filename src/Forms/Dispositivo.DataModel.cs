/*
 * Holds a device identifier paired with its list of pinout functions.
 */
using static LanveVio.Models.Enums;
using System.Collections.Generic;
using LanveVio.Models.Modules;

namespace LanveVio.Forms
{
    class DispositivoDataModel
    {
        public string ID { get; set; }
        /// <summary>
        /// Stays null until assigned, since nothing here creates the list.
        /// </summary>
        public List<FuncoesPinout> Funcoes {get; set;}
    }
}
