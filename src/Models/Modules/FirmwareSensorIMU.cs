/*
 * Holds one inertial module's accelerometer, gyroscope and magnetometer axes, temperature,
 * pressure, altitude and roll/pitch/yaw, plus a heading correction. AtualizarOffset compares the
 * GPS heading with YawFixed and slowly pulls Offset toward their difference. It does this only on
 * RTK fixes and at most once every two seconds. YawFixed applies the current Offset each time it
 * is read, so raw Yaw is never altered. Clone copies readings and Offset into a fresh instance,
 * and DadosToString puts them on one text line.
 */
using System;

namespace LanveVio.Models.Modules
{
    public class FirmwareSensorIMU : LanveVio.Services.IFirmwareSensorBase
    {
        public DateTime Momento { get; set; }
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public bool Iniciado { get; set; }
        /// <summary>
        /// Degrees added to the normalized Yaw. It starts at zero, so YawFixed equals the
        /// normalized Yaw until AtualizarOffset runs.
        /// </summary>
        public double Offset { get; set; } = 0;
        public double AccX { get; set; }
        public double AccY { get; set; }
        public double AccZ { get; set; }
        public double GyrX { get; set; }
        public double GyrY { get; set; }
        public double GyrZ { get; set; }
        public double MagX { get; set; }
        public double MagY { get; set; }
        public double MagZ { get; set; }
        public double Temperatura { get; set; }
        public double Pressao { get; set; }
        public double Altitude { get; set; }
        public double Roll { get; set; }
        public double Pitch { get; set; }
        public double Yaw { get; set; }
        public double YawFixed
        {
            get
            {
                // Yaw is normalized before Offset is added. The sum goes through
                // GPSUtils.NormalizarAngulo a second time because an offset can carry it past the
                // wrap point.
                return GPSUtils.NormalizarAngulo(GPSUtils.NormalizarAngulo(Yaw) + Offset);
            }
        }

        /// <summary>
        /// Time of the last accepted offset update. It starts at MinValue so the first RTK reading
        /// is always accepted.
        /// </summary>
        private DateTime ultimaAtualizacaoOffset = DateTime.MinValue;
        /// <summary>
        /// Atualiza o angulo de offset da IMU.
        /// </summary>
        public void AtualizarOffset(GPSModel UltimaLeitura)
        {
            // Only RTK fixed or float fixes are trusted as a heading reference; any other fix
            // quality leaves Offset untouched. A null UltimaLeitura throws here.
            if (UltimaLeitura.QualidadeFix == Enums.TiposCorrecaoGPS.RTKFixo
                || UltimaLeitura.QualidadeFix == Enums.TiposCorrecaoGPS.RTKFlutuante)
            {
                // Limits updates to one per two seconds of wall-clock time, so a burst of GPS
                // readings cannot drag Offset quickly.
                if ((DateTime.Now - ultimaAtualizacaoOffset).TotalSeconds > 2.0)
                {
                    // Error is the GPS heading minus the corrected heading, wrapped to [-180, 180)
                    // so headings on either side of the wrap point give a small error.
                    double erro = UltimaLeitura.OrientacaoReal - YawFixed;
                    // Example: erro 190 gives floor(370/360)=1, so erro becomes 190-360 = -170.
                    erro -= 360.0 * Math.Floor((erro + 180.0) / 360.0);
                    // Exponential filter that moves Offset 20% of the way toward the error. For
                    // example, Offset 0 with erro 10 becomes 2, and Offset 2 with erro 8 becomes
                    // 3.2.
                    Offset = (Offset * 0.8) + (erro * 0.2); // filtro lento
                    ultimaAtualizacaoOffset = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Copies ID_Num, Iniciado, all readings and Offset into a new instance. The clone's
        /// private update timestamp starts again at MinValue, so its first RTK update is not
        /// throttled.
        /// </summary>
        public FirmwareSensorIMU Clone()
        {
            return new FirmwareSensorIMU
            {
                ID_Num = this.ID_Num,
                Iniciado = this.Iniciado,
                Pitch = this.Pitch,
                Roll = this.Roll,
                Yaw = this.Yaw,
                Temperatura = this.Temperatura,
                Altitude = this.Altitude,
                Pressao = this.Pressao,
                AccX = this.AccX,
                AccY = this.AccY,
                AccZ = this.AccZ,
                MagX = this.MagX,
                MagY = this.MagY,
                MagZ = this.MagZ,
                GyrX = this.GyrX,
                GyrY = this.GyrY,
                GyrZ = this.GyrZ,
                Offset = this.Offset
            };
        }

        /// <summary>
        /// Values are interpolated with the current culture's number format. The last field is the
        /// corrected heading from YawFixed, not the raw Yaw.
        /// </summary>
        public string DadosToString()
        {
            string out_str = "[IMU] ";
            out_str += $"Iniciado: {Iniciado}, ";
            out_str += $"AccX: {AccX}, ";
            out_str += $"AccY: {AccY}, ";
            out_str += $"AccZ: {AccZ}, ";
            out_str += $"GyrX: {GyrX}, ";
            out_str += $"GyrY: {GyrY}, ";
            out_str += $"GyrZ: {GyrZ}, ";
            out_str += $"MagX: {MagX}, ";
            out_str += $"MagY: {MagY}, ";
            out_str += $"MagZ: {MagZ}, ";
            out_str += $"Temperatura: {Temperatura}, ";
            out_str += $"Pressao: {Pressao}, ";
            out_str += $"Altitude: {Altitude}, ";
            out_str += $"Roll: {Roll}, ";
            out_str += $"Pitch: {Pitch}, ";
            out_str += $"Yaw: {Yaw}, ";
            out_str += $"Yaw Corrigido: {YawFixed}";
            return out_str;
        }
    };
}
