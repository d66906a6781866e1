using System.Collections.Generic;

namespace LanveVio.Models.Modules
{
    /// <summary>
    /// Pinout of one module as stored in its .pin file: the pin list and the state of the GPIO and
    /// ADS expanders.
    /// </summary>
    public class PinoutDataModel
    {
        public bool ExpansorGPIO { get; set; }
        public bool ExpansorADS { get; set; }
        public string EnderecoGPIO { get; set; }
        public List<PinoutModel> Pinos { get; set; } = new List<PinoutModel>();

        /// <summary>
        /// Shallow copy: the callers replace Pinos on the copy with a filtered list, so the
        /// original list is left as it was.
        /// </summary>
        public PinoutDataModel Clone()
        {
            return (PinoutDataModel)MemberwiseClone();
        }
    }
}
