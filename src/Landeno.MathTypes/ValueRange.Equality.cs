/*
 * Gives value equality over the three stored fields, so ranges built from the same minimum,
 * maximum and factor compare equal and hash alike.
 */
namespace Landeno.MathTypes
{
    public partial class ValueRange
    {
        protected bool Equals(ValueRange other)
        {
            // double.Equals treats two NaN values as equal, unlike ==, so fields left unset as NaN
            // match each other here.
            return _min.Equals(other._min) && _max.Equals(other._max) && _factor.Equals(other._factor);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = _min.GetHashCode();
                hashCode = (hashCode * 397) ^ _max.GetHashCode();
                hashCode = (hashCode * 397) ^ _factor.GetHashCode();
                return hashCode;
            }
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ValueRange)obj);
        }
    }
}
