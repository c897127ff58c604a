/*
 * A WPF value converter that turns a numeric value into a length string in user units. It works
 * one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.SystemFW.Units;

namespace Valdano.DradaRio.BoostDesign
{
    public class TcLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is parsed with the invariant culture, and the culture argument is ignored.
            // For example, the string "12.5" becomes 12.5 under any UI culture.
            var length = new TcLength(System.Convert.ToDouble(value, CultureInfo.InvariantCulture));
            return length.FormatUserUnit();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}
