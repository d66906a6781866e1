/*
 * Holds one ultrasonic sensor's position, its optional lower and upper distance limits with
 * margins, and whether a trigger should cause avoidance or a stop, and tests the latest LeituraCm
 * against those limits.
 */
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class UltrasonicA05ConfiguracoesSensor
    {
        public int ID { get; set; }
        public PosicaoSensorUltrassonico Posicao { get; set; }
        public bool LimiteMinimo { get; set; }
        public double LimiteMinimoVal { get; set; }
        public double MargemMinimo { get; set; }
        public bool LimiteMaximo { get; set; }
        public double LimiteMaximoVal { get; set; }
        public double MargemMaximo { get; set; }
        public bool Desvio { get; set; }
        public bool Parada { get; set; }
        /// <summary>
        /// Midpoint when both limits are on, otherwise the one enabled limit, otherwise 0; limits
        /// of 25 and 45 give 35.
        /// </summary>
        public double DistanciaIdeal => LimiteMaximo && LimiteMinimo ? (LimiteMaximoVal + LimiteMinimoVal) / 2 : LimiteMinimo ? LimiteMinimoVal : LimiteMaximo ? LimiteMaximoVal : 0;
        public bool EmUso => LimiteMaximo || LimiteMinimo;
        public double LeituraCm { get; set; }
        public bool SensorAtuado
        {
            get
            {
                // Verifica se os limites estão dentro dos parâmetros de segurança
                if (LimiteMinimo && LimiteMaximo)
                {
                    // Margins widen the accepted band and both comparisons are strict: with limits
                    // of 25 and 45 and margins of 5, readings of 20 or 50 do not trigger, while
                    // 19.9 or 50.1 do.
                    return LeituraCm < LimiteMinimoVal - MargemMinimo || LeituraCm > LimiteMaximoVal + MargemMaximo;
                }
                else if (LimiteMinimo)
                {
                    return LeituraCm < LimiteMinimoVal - MargemMinimo;
                }
                else if (LimiteMaximo)
                {
                    return LeituraCm > LimiteMaximoVal + MargemMaximo;
                }

                return false; // Se nenhum limite estiver configurado, o sensor não é atuado
            }
        }
    }
}
