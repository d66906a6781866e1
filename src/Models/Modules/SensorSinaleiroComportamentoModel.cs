/*
 * Describes one LED blink behaviour as a value: status, blink count, on time and pause in
 * milliseconds. Equals, GetHashCode and both operators compare all four fields, so two separate
 * instances with equal fields count as equal and hash alike.
 */
namespace LanveVio.Models.Modules
{
    public class SensorSinaleiroComportamentoModel
    {
        public Enums.StatusLED statusLED { get; set; }
        public int QtdPiscadas { get; set; } = 0;
        public int TempoMs { get; set; } = 0;
        public int PausaMs { get; set; } = 0;

        public override bool Equals(object obj)
        {
            // Requires exactly the same runtime type, so an instance of a derived type never
            // equals a base instance even when the fields match.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            var other = (SensorSinaleiroComportamentoModel)obj;
            return statusLED == other.statusLED && 
                   QtdPiscadas == other.QtdPiscadas && 
                   TempoMs == other.TempoMs && 
                   PausaMs == other.PausaMs;
        }

        public override int GetHashCode()
        {
            // Folds the four fields in order with the 17/23 multiply-add scheme. It uses the same
            // fields as Equals, so equal objects always get equal hashes.
            int hash = 17;
            hash = hash * 23 + statusLED.GetHashCode();
            hash = hash * 23 + QtdPiscadas.GetHashCode();
            hash = hash * 23 + TempoMs.GetHashCode();
            hash = hash * 23 + PausaMs.GetHashCode();
            return hash;
        }

        public static bool operator ==(SensorSinaleiroComportamentoModel left, SensorSinaleiroComportamentoModel right)
        {
            // The reference check covers two nulls, which count as equal. If only one side is
            // null, the result is false without calling Equals.
            if (ReferenceEquals(left, right)) 
                return true;
            if (left is null || right is null) 
                return false;
            return left.Equals(right);
        }

        public static bool operator !=(SensorSinaleiroComportamentoModel left, SensorSinaleiroComportamentoModel right)
        {
            return !(left == right);
        }
    };
}
