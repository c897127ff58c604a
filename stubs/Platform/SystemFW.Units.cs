// Replacement for the maker's platform (Valdano.DradaRio.SystemFW.Units): a small working replacement holding only the members the add-in calls.
using System.Globalization;

namespace Valdano.DradaRio.SystemFW.Units
{
    /// <summary>A value in SI units; derived units format it for the user.</summary>
    public abstract class TcUnitBase
    {
        protected TcUnitBase(double value)
        {
            Value = value;
        }

        public double Value { get; set; }

        public virtual string FormatUserUnit() => Value.ToString(CultureInfo.CurrentCulture);

        // Units compare by value: two lengths (or two angles) of the same value are equal.
        public override bool Equals(object obj) => obj is TcUnitBase other && other.GetType() == GetType() && other.Value.Equals(Value);

        public override int GetHashCode() => Value.GetHashCode();

        public static bool operator ==(TcUnitBase a, TcUnitBase b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(TcUnitBase a, TcUnitBase b) => !(a == b);
    }
}
