using LanveVio.Models;
using static LanveVio.Models.Enums;

namespace LanveVio.Services
{
    /// <summary>
    /// Chooses between the serial and Waveshare CAN services through one static switch.
    /// </summary>
    public class CanManager
    {
        // Identifica se é para utilizar a CAN Profissional em RS485 ou a placa Waveshare
        public static bool UseCanSerial = true;

        private static CanServiceWaveshare CanWaveshare = new CanServiceWaveshare();
        private static CanServiceSerial CanSerial = new CanServiceSerial();

        /// <summary>
        /// Read on every access, so changing UseCanSerial redirects later callers; both services
        /// stay alive.
        /// </summary>
        public static ICanService CanService
        {
            get
            {
                if (UseCanSerial)
                {
                    return CanSerial;
                }
                else return CanWaveshare;
            }
        }

    }
}
