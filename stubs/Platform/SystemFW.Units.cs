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
    }
}
