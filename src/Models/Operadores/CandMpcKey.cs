using System.Globalization;

namespace LanveVio.Models.Operadores
{
    /// <summary>
    /// Chave de um candidato no debug de custos do MPC: o tipo de movimento seguido do ângulo em
    /// graus (ex.: "Dir_6.831"). Uma chave sem ângulo fica inteira em Tipo, com ângulo 0.
    /// </summary>
    public class CandMpcKey
    {
        public string Tipo { get; set; }
        public double AngDeg { get; set; }

        public static CandMpcKey ParseKey(string key)
        {
            int i = key.LastIndexOfAny(new[] { '_', ':', '|', ' ' });
            if (i > 0 && double.TryParse(key.Substring(i + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double ang))
                return new CandMpcKey { Tipo = key.Substring(0, i), AngDeg = ang };
            return new CandMpcKey { Tipo = key, AngDeg = 0 };
        }
    }
}
