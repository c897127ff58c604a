// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimAppFwWrappers): a small working replacement holding only the members the add-in calls.
using System.Globalization;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.SpaceClaimAppFwWrappers
{
    // The platform's adapter over the host API; the add-in only names it.
    public static class TcSpaceClaimAPIAdapter
    {
    }

    /// <summary>Turns a readout's value into the text the host shows.</summary>
    public abstract class TcValueConverter : ValueConverter
    {
        protected TcValueConverter(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public abstract string Text { get; }
    }

    /// <summary>A length given in millimetres, shown with its unit.</summary>
    public class TcLengthValueConverter : TcValueConverter
    {
        public TcLengthValueConverter(string value)
            : base(value)
        {
        }

        public override string Text =>
            double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var millimetres) ? millimetres.ToString("0.###", CultureInfo.CurrentCulture) + " mm" : Value;
    }
}
