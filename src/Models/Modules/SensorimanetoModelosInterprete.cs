/*
 * Holds chart data points and the configuration parameters that a sensor sends.
 * InterpretarParametro turns a parameter's text value into the one or two big-endian bytes that
 * SensorModel.ProtocoloConfiguracao appends.
 */
using System;

namespace LanveVio.Models.Modules
{
    public class SenSensorimanetoGrafico
    {
        public DateTime Momento { get; set; }
        public string ComponenteID { get; set; }
        public Enums.S_Code Componente { get; set; }

        /// <summary>
        /// Up to four values per point, with flags for the maximum and minimum alarms.
        /// </summary>
        public double Leitura1 { get; set; }
        public double Leitura2 { get; set; }
        public double Leitura3 { get; set; }
        public double Leitura4 { get; set; }
        public bool AlarmeMaxima { get; set; }
        public bool AlarmeMinima { get; set; }
    };

    public class SensorParametroModel
    {
        public string Descricao { get; set; }
        public string Valor { get; set; }
        public int QtdBytes { get; set; }
        public bool Escalar { get; set; }
        public bool Enviar { get; set; }

        public byte[] InterpretarParametro()
        {
            // A comma decimal separator is replaced with a dot, so "1,5" and "1.5" parse the same
            // way under the invariant culture.
            var tmpVal = Valor.Replace(",", ".").Trim();
            if (tmpVal.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                // Convert.ToByte with base 16 accepts the "0x" prefix. Values above 0xFF throw
                // OverflowException. With QtdBytes 2, a leading zero byte is added; any other
                // count gives one byte.
                byte hexValue = Convert.ToByte(tmpVal, 16);
                return QtdBytes == 2 ? new byte[] { 0x00, hexValue } : new byte[] { hexValue };
            }

            var ValorConvertido = float.Parse(tmpVal, System.Globalization.CultureInfo.InvariantCulture);
            // With Escalar set, the value is multiplied by 100 and the fraction is truncated by
            // the cast. For example, "1,5" becomes 150, which is 0x96.
            ushort ValorEscalar = (ushort)(Escalar ? ValorConvertido * 100 : ValorConvertido);

            // QtdBytes 1 keeps only the low byte. Any other count sends high byte first, so 150
            // becomes 0x00, 0x96.
            return QtdBytes == 1
                ? new byte[] { (byte)(ValorEscalar & 0xFF) }
                : new byte[] { (byte)(ValorEscalar >> 8), (byte)(ValorEscalar & 0xFF) };
        }
    };
}
