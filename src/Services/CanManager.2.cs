/*
 * Both CAN services are created once; each read of CanService returns the serial one while
 * UseCanSerial is true and the Waveshare one otherwise.
 */
using LanveVio.Models;
using LanveVio.Models.Enums;


namespace LanveVio.Services
{
    public class CanManager
    {
        public static bool UseCanSerial = true;

        static CanServiceWaveshare CanWaveshare = new CanServiceWaveshare();
        static CanServiceSerial CanSerial = new CanServiceSerial();

        public static ICanService CanService
        {
            get
            {
                if (UseCanSerial) return CanSerial;
                else return CanWaveshare;
            }
        }
    }
}
