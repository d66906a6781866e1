/*
 * Converts raw WT901C readings and holds parameters shared by every instance of the service.
 * Magnetometer values are scaled to and from µT by a range code, and degrees-and-minutes values
 * become decimal degrees.
 */
using LanveVio.Models;
using System;
using System.Collections.Generic;

namespace LanveVio.Services
{
    public partial class WT901CService
    {
        #region [ Estatico | Parâmetros do sensor ]

        /// <summary>
        /// reg72 selects the scale for codes 2 to 7, and any other code leaves the value unscaled.
        /// The result is rounded to 3 decimals, so code 2 with 100 gives 15.
        /// </summary>
        private static double GetMagToUt(short reg72, double regMag)
        {
            double magnetic = regMag;
            switch (reg72)
            {
                case 2:
                    magnetic *= 0.15;
                    break;
                case 3:
                    magnetic = magnetic * 13 / 1000.0;
                    break;
                case 4:
                    magnetic *= 0.058;
                    break;
                case 5:
                    magnetic *= 0.098;
                    break;
                case 6:
                    magnetic /= 120;
                    break;
                case 7:
                    magnetic = magnetic * 20 / 1000.0;
                    break;
            }
            return Math.Round(magnetic, 3);
        }

        /// <summary>
        /// Applies the inverse factor without rounding, so code 2 turns 15 back into 100, but a
        /// rounded µT value may not return the exact raw number.
        /// </summary>
        private static double GetUtToMag(short reg72, double reguTMag)
        {
            double num = reguTMag;
            switch (reg72)
            {
                case 2:
                    num /= 0.15;
                    break;
                case 3:
                    num = num * 1000 / 13.0;
                    break;
                case 4:
                    num /= 0.058;
                    break;
                case 5:
                    num /= 0.098;
                    break;
                case 6:
                    num *= 120.0;
                    break;
                case 7:
                    num = num * 1000 / 20.0;
                    break;
            }
            return num;
        }

        /// <summary>
        /// Splits a DDMM.mmmm value: 4530.5 gives 45 degrees and 30.5 minutes, so 45 + 30.5/60
        /// becomes 45.5083333 at 7 digits.
        /// </summary>
        private static double DmsToD(double value, int digits)
        {
            double graus = Math.Floor(value / 100.0);
            double minutos = (value / 100.0 - graus) * 100.0;
            graus += minutos / 60.0;
            return Math.Round(graus, digits);
        }
        private static double DmsToD(double value) => DmsToD(value, 7);

        //-------------------------------------------------------------------
        public static byte slaveAddress = 0x50;  // Endereço padrão do sensor

        /// <summary>
        /// The first byte is copied from slaveAddress at static initialization, so later changes to
        /// slaveAddress do not reach this array.
        /// </summary>
        public static byte[] ComandoAquisicao = new byte[] { slaveAddress, 0x03, 0x00, 0x30, 0x00, 0x30, 0x48, 0x50 };

        /// <summary>
        /// Static, so every service instance shares one reading object.
        /// </summary>
        public static LanveVio.Models.WT901CModel _DadosLeitura { get; set; } = new LanveVio.Models.WT901CModel();
        private static Dictionary<string, object> DadosSensor { get; } = new Dictionary<string, object>();
        private static byte[] RegistrosIniciais = {
                0x01, 0x02, 0x03, 0x04, 0x0E, 0x0F, 
                0x10, 0x11, 0x12, 0x16, 0x1A, 0x1F, 
                0x21, 0x23, 0x24, 0x2D, 0x61, 0x63, 
                0x63, 0x69, 0x6B, 0x6E, 0x6E, 0x6F, 
                0x6F, 0x75, 0x7F, 0x83, 0x84, 0x8F, 
                0x90, 0x91, 
        };

        #endregion
    }
}
