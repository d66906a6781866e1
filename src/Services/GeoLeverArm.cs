/*
 * Converts between geodetic degrees and a local flat east/north frame around a reference point,
 * and shifts a position by a body-frame offset rotated by heading. All conversions treat the Earth
 * as a sphere of radius R and scale longitude by the cosine of latitude. Offsets are given in
 * centimetres and kept in metres. The heading and lateral sign flags set in the constructor are
 * read only by FixLeverArmLatLon_Fast, which rotates and converts in one step.
 */
using System;

namespace LanveVio.Services
{
    public class GeoLeverArm
    {
        /// <summary>
        /// Used as a sphere radius; no flattening term enters any formula below.
        /// </summary>
        private const double R = 6378137;     // raio da Terra em metros (WGS84)
        private readonly double xB, yB;
        private readonly bool invertHeading = false;
        private readonly bool mirrorLateral = false;

        public GeoLeverArm(double _xbCm = 0, double _ybCm = 0, bool _invH = false, bool _mirrL = false)
        {
            xB = _xbCm / 100.0;   // metros
            yB = _ybCm / 100.0;   // metros
            invertHeading = _invH;
            mirrorLateral = _mirrL;
        }

        private double ToRad(double deg) => deg * Math.PI / 180.0;
        private double ToDeg(double rad) => rad * 180.0 / Math.PI;

        // ============================================================
        // — MÉTODO GEODÉSICO COM ENU (ortodoxo) —
        // ============================================================

        public (double x, double y) GeodeticToENU(double lat, double lon, double lat0, double lon0)
        {
            double φ1 = ToRad(lat), λ1 = ToRad(lon);
            double φ0 = ToRad(lat0), λ0 = ToRad(lon0);

            double dφ = φ1 - φ0;
            double dλ = λ1 - λ0;

            // Example: 0.001° of longitude at lat0 = 0 gives 1.745e-5 rad × 6378137 ≈ 111.3 m
            // east.
            double x = dλ * Math.Cos(φ0) * R;
            double y = dφ * R;

            return (x, y);
        }

        public (double lat, double lon) ENUToGeodetic(double x, double y, double lat0, double lon0)
        {
            double φ0 = ToRad(lat0);

            double dφ = y / R;
            // Uses the same cos(lat0) scale as GeodeticToENU, so a round trip through both returns
            // the input up to rounding.
            double dλ = x / (R * Math.Cos(φ0));

            double lat1 = lat0 + ToDeg(dφ);
            double lon1 = lon0 + ToDeg(dλ);

            return (lat1, lon1);
        }

        public (double x, double y) ApplyLeverArmENU(double xAnt, double yAnt, double thetaRad,
                                                     double lFwd, double lLeft)
        {
            // Note a transposta em relação ao vetor normal
            double sinTheta = Math.Sin(thetaRad);
            double cosTheta = Math.Cos(thetaRad);
            double R11 = sinTheta;
            double R12 = cosTheta; // Transposição cruzada do coeficiente

            double R21 = -cosTheta;
            double R22 = sinTheta; // Transposição cruzada do coeficiente

            // Trace: thetaRad = 0, lFwd = 1, lLeft = 0 gives dx = 0, dy = 1, so the result is
            // (xAnt, yAnt − 1).
            double dx = lFwd * R11 + lLeft * R21;
            double dy = lFwd * R12 + lLeft * R22;

            return (xAnt - dx, yAnt - dy);
        }

        // ---------------- versão rápida (plana local) ----------------
        public (double latAnt, double lonAnt) FixLeverArmLatLon_Fast(double latAnt_deg, double lonAnt_deg, double headingDeg)
        {
            // Lateral direto: positivo = direita | negativo = esquerda
            double lateral = mirrorLateral ? -yB : yB;

            double thRad = headingDeg * Math.PI / 180;
            if (invertHeading) thRad = -thRad;   // se “norte magnético”

            double ct = Math.Cos(thRad);
            double st = Math.Sin(thRad);

            // versão da antena
            double dx = xB * st + lateral * ct;           // leste (m)
            // Trace: heading 90°, xB = 1 m, lateral 0 gives dx = 1 (east), dy ≈ 0.
            double dy = xB * ct + lateral * -st;           // norte (m)

            double latRad = latAnt_deg * Math.PI / 180;

            // The offset is subtracted. Example: heading 0, xB = 1 m lowers latitude by 1/R rad ≈
            // 8.98e-6°.
            double latAnt = latAnt_deg - (dy / R) * 180 / Math.PI;
            double lonAnt = lonAnt_deg - (dx / (R * Math.Cos(latRad))) * 180 / Math.PI;

            return (latAnt, lonAnt);
        }
    }
}
