/*
 * Immutable record of one position fix: UTC time, latitude and longitude in degrees, ellipsoidal
 * altitude in metres and GPS correction type, all set once by the constructor.
 */
using System;

namespace LanveVio.Services
{
    public class GgaFix
    {
        public DateTime TsUtc { get; }
        public double LatDeg { get; }
        public double LonDeg { get; }
        public double AltElipsoidalM { get; }
        public Models.Enums.TiposCorrecaoGPS FixQuality { get; }

        public GgaFix(DateTime tsUtc, double latDeg, double lonDeg, double altElipsoidalM, Models.Enums.TiposCorrecaoGPS fixQuality)
        {
            TsUtc = tsUtc; LatDeg = latDeg; LonDeg = lonDeg; AltElipsoidalM = altElipsoidalM; FixQuality = fixQuality;
        }
    }
}
