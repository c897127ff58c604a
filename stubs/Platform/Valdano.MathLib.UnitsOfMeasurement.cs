// Replacement for the maker's platform (Valdano.MathLib.UnitsOfMeasurement): a small working replacement holding only the members the add-in calls.
using System;
using System.Globalization;

namespace Valdano.MathLib.UnitsOfMeasurement
{
    // A unit of a quantity: its name and how many base units (metre, radian) one of it is.
    public class Unit<TQuantity>
    {
        public Unit(string symbol, double toBase)
        {
            Symbol = symbol;
            ToBase = toBase;
        }

        public string Symbol { get; }
        public double ToBase { get; }
    }

    public sealed class Angle
    {
        public static Unit<Angle> Radian { get; } = new Unit<Angle>("rad", 1.0);
        public static Unit<Angle> Degree { get; } = new Unit<Angle>("°", Math.PI / 180.0);
    }

    public sealed class Length
    {
        public static Unit<Length> Meter { get; } = new Unit<Length>("m", 1.0);
        public static Unit<Length> Millimeter { get; } = new Unit<Length>("mm", 0.001);
    }

    public struct Measurement<TQuantity>
    {
        public Measurement(double value, Unit<TQuantity> unit)
        {
            Value = value;
            Unit = unit;
        }

        public double Value { get; }
        public Unit<TQuantity> Unit { get; }
        public double BaseValue => Value * Unit.ToBase;
        public double In(Unit<TQuantity> unit) => BaseValue / unit.ToBase;
    }

    // Measurements shown in the user's units: angles in degrees, lengths in millimetres.
    public static class TcMeasureTool
    {
        public static string ToUserUnitString(Measurement<Angle> angle, int decimals) =>
            Math.Round(angle.In(Angle.Degree), decimals).ToString(CultureInfo.CurrentCulture) + Angle.Degree.Symbol;

        public static string ToUserUnitString(Measurement<Length> length, int decimals) =>
            Math.Round(length.In(Length.Millimeter), decimals).ToString(CultureInfo.CurrentCulture) + " " + Length.Millimeter.Symbol;
    }
}
