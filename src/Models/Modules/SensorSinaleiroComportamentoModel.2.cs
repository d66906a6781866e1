/*
 * Describes one LED behaviour: its status, blink count, on time and pause in milliseconds. Equals,
 * GetHashCode and the ==/!= operators all use these same four fields, so instances with equal
 * values compare and hash as equal.
 */
using LanveVio.Models.Enums;

namespace LanveVio.Models.Modules
{
    public class SensorSinaleiroComportamentoModel
    {
        public StatusLED statusLED { get; set; }
        public int QtdPiscadas { get; set; } = 0;
        public int TempoMs { get; set; } = 0;
        public int PausaMs { get; set; } = 0;
        public override bool Equals(object obj)
        {
            // Comparing exact runtime types rejects subclasses, so a.Equals(b) and b.Equals(a)
            // always give the same answer.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (SensorSinaleiroComportamentoModel)obj;
            return this.statusLED == other.statusLED &&
                   this.QtdPiscadas == other.QtdPiscadas &&
                   this.TempoMs == other.TempoMs &&
                   this.PausaMs == other.PausaMs;
        }
        public override int GetHashCode()
        {
            // Mixes the same four fields Equals checks, so equal instances hash equal; overflow
            // wraps in the default unchecked context.
            int hash = 17;
            hash = hash * 23 + statusLED.GetHashCode();
            hash = hash * 23 + QtdPiscadas.GetHashCode();
            hash = hash * 23 + TempoMs.GetHashCode();
            hash = hash * 23 + PausaMs.GetHashCode();
            return hash;
        }
        public static bool operator ==(SensorSinaleiroComportamentoModel left, SensorSinaleiroComportamentoModel right)
        {
            // Checked first so that null == null returns true before the null test below.
            if (ReferenceEquals(left, right)) return true;
            if (left is null || right is null) return false;
            return left.Equals(right);
        }
        public static bool operator !=(SensorSinaleiroComportamentoModel left, SensorSinaleiroComportamentoModel right)
        {
            return !(left == right);
        }
    }
}
