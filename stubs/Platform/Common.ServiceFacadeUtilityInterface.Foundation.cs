// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;

namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation
{
    // Reads the small plain data files (Data/*.csv beside the Stubs assembly) that stand in for the
    // library servers: ';'-separated, first line the column names, '#' starts a comment line.
    public static class TcLibraryData
    {
        public static string DataFolder { get; set; } =
            Path.Combine(Path.GetDirectoryName(typeof(TcLibraryData).Assembly.Location) ?? ".", "Data");

        public static IEnumerable<TsDataRow> Read(string fileName)
        {
            string path = Path.Combine(DataFolder, fileName);
            if (!File.Exists(path))
            {
                throw new TcServiceFacadeUtilityException($"Library data file not found: {path}");
            }
            var lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")).ToList();
            string[] header = lines.FirstOrDefault()?.Split(';').Select(h => h.Trim()).ToArray() ?? new string[0];
            return lines.Skip(1).Select(l => new TsDataRow(header, l.Split(';'))).ToList();
        }
    }

    public struct TsDataRow
    {
        private readonly Dictionary<string, string> mValues;

        public TsDataRow(string[] header, string[] values)
        {
            mValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < header.Length; i++)
            {
                mValues[header[i]] = i < values.Length ? values[i].Trim() : string.Empty;
            }
        }

        public string Text(string column) => mValues.TryGetValue(column, out var value) ? value : string.Empty;

        public double Number(string column) =>
            double.TryParse(Text(column), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;

        public long Integer(string column) => long.TryParse(Text(column), out var value) ? value : 0;

        public bool Flag(string column) => bool.TryParse(Text(column), out var value) && value;

        public T Enum<T>(string column) where T : struct => System.Enum.TryParse(Text(column), true, out T value) ? value : default(T);
    }

    // A physical value held in SI units; the subclasses give the conversions the callers read.
    public abstract class TcQuantity : IComparable
    {
        protected TcQuantity(double siValue)
        {
            SiValue = siValue;
        }

        public double SiValue { get; }

        public int CompareTo(object obj) => SiValue.CompareTo((obj as TcQuantity)?.SiValue ?? double.MinValue);

        public override bool Equals(object obj) => obj is TcQuantity other && other.GetType() == GetType() && other.SiValue.Equals(SiValue);

        public override int GetHashCode() => SiValue.GetHashCode();

        public static bool operator ==(TcQuantity a, TcQuantity b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(TcQuantity a, TcQuantity b) => !(a == b);
    }

    public class TcLengthQuantity : TcQuantity, UnitLibrary.TiLength
    {
        public TcLengthQuantity(double meter) : base(meter)
        {
        }

        public static TcLengthQuantity FromMilliMeter(double value) => new TcLengthQuantity(value / 1000.0);

        public double ToMeter() => SiValue;

        public double ToMilliMeter() => SiValue * 1000.0;
    }

    public class TcAngleQuantity : TcQuantity
    {
        public TcAngleQuantity(double radian) : base(radian)
        {
        }

        public static TcAngleQuantity FromDegree(double value) => new TcAngleQuantity(value * Math.PI / 180.0);

        public double ToRadian() => SiValue;

        public double ToDegree() => SiValue * 180.0 / Math.PI;
    }

    public class TcStressQuantity : TcQuantity
    {
        public TcStressQuantity(double pascal) : base(pascal)
        {
        }

        public static TcStressQuantity FromNewtonPerSqareMilliMeter(double value) => new TcStressQuantity(value * 1.0e6);

        public double ToNewtonPerSqareMilliMeter() => SiValue / 1.0e6;
    }

    public class TcDensityQuantity : TcQuantity
    {
        public TcDensityQuantity(double kilogramPerCubicMeter) : base(kilogramPerCubicMeter)
        {
        }

        public static TcDensityQuantity FromGramPerCubicCentiMeter(double value) => new TcDensityQuantity(value * 1000.0);

        public double ToGramPerCubicCentiMeter() => SiValue / 1000.0;
    }

    public class TcForceQuantity : TcQuantity
    {
        public TcForceQuantity(double newton) : base(newton)
        {
        }

        public static TcForceQuantity FromKiloNewton(double value) => new TcForceQuantity(value * 1000.0);

        public double ToKiloNewton() => SiValue / 1000.0;
    }
}
