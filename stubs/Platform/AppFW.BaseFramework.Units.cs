// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.Units): a small working replacement holding only the members the add-in calls.
using System;
using System.Globalization;
using System.Linq;
using Valdano.DradaRio.SystemFW.Units;

namespace Valdano.DradaRio.AppFW.BaseFramework.Units
{
    /// <summary>A length in metres, the host's model unit; the user unit is millimetres (or the unit written after the number).</summary>
    public class TcLength : TcUnitBase
    {
        private static readonly (string Symbol, double Metres)[] Units = { ("mm", 0.001), ("cm", 0.01), ("m", 1.0), ("in", 0.0254), ("\"", 0.0254), ("ft", 0.3048) };

        public TcLength(double value)
            : base(value)
        {
        }

        public double ValueMM => Value / 0.001;

        public string ConvertToUserUnit() => ValueMM.ToString("0.###", CultureInfo.CurrentCulture) + " mm";

        /// <summary>The short form: the number in the user unit without the unit.</summary>
        public override string FormatUserUnit() => ValueMM.ToString("0.##", CultureInfo.CurrentCulture);

        public override string ToString() => ConvertToUserUnit();

        public static bool TryParseLength(object text, out TcLength length)
        {
            length = null;
            var value = Convert.ToString(text, CultureInfo.CurrentCulture)?.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            var unit = Units.Where(u => value.EndsWith(u.Symbol, StringComparison.OrdinalIgnoreCase)).OrderByDescending(u => u.Symbol.Length).FirstOrDefault();
            var number = unit.Symbol == null ? value : value.Substring(0, value.Length - unit.Symbol.Length).Trim();
            if (!double.TryParse(number, NumberStyles.Float, CultureInfo.CurrentCulture, out var amount) &&
                !double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out amount))
            {
                return false;
            }

            length = new TcLength(amount * (unit.Symbol == null ? 0.001 : unit.Metres));
            return true;
        }
    }

    /// <summary>An angle in radians; the user unit is degrees.</summary>
    public class TcAngle : TcUnitBase
    {
        public TcAngle(double value)
            : base(value)
        {
        }

        public double ValueDegrees => Value * 180.0 / Math.PI;

        public string ConvertToUserUnit() => ValueDegrees.ToString("0.###", CultureInfo.CurrentCulture) + "°";

        public override string FormatUserUnit() => ValueDegrees.ToString("0.##", CultureInfo.CurrentCulture);

        public override string ToString() => ConvertToUserUnit();

        public static bool TryParseAngle(object text, out TcAngle angle)
        {
            angle = null;
            var value = Convert.ToString(text, CultureInfo.CurrentCulture)?.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            bool radians = value.EndsWith("rad", StringComparison.OrdinalIgnoreCase);
            var number = value.TrimEnd('°').Replace("deg", string.Empty).Replace("rad", string.Empty).Trim();
            if (!double.TryParse(number, NumberStyles.Float, CultureInfo.CurrentCulture, out var amount) &&
                !double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out amount))
            {
                return false;
            }

            angle = new TcAngle(radians ? amount : amount * Math.PI / 180.0);
            return true;
        }
    }

    /// <summary>A force in newtons; the user unit is kilonewtons.</summary>
    public class TcForce
    {
        public TcForce(double value) => Value = value;

        public double Value { get; }

        public string ConvertToUserUnit() => (Value / 1000.0).ToString("0.###", CultureInfo.CurrentCulture) + " kN";
    }
}
