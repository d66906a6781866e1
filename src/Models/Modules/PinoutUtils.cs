/*
 * Shared pinout values: a byte marking an invalid pin, and the pin functions counted as secondary.
 */
using static LanveVio.Models.Enums;
using System.Collections.Generic;

namespace LanveVio.Models.Modules
{
    public static class PinoutUtils
    {
        /// <summary>
        /// 255 is the largest byte value.
        /// </summary>
        public static byte PINO_INVALIDO = 255;
        public static List<FuncoesPinout> PinosSecundarios = new List<FuncoesPinout>()
        { 
                FuncoesPinout.SCK, FuncoesPinout.Trigger
        };
    }
}
