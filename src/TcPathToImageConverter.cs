/*
 * Turns a bound file path into a WPF image source, giving null when the path is empty or the file
 * does not exist.
 */
namespace Valdano.DradaRio.BoostDesign
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Converts the absolute path of a file to a BitmapImage type
    /// </summary>
    public class TcPathToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource myImageSource = null;

            // The value must be a string or null, because any other type makes this cast throw.
            string filePath = (string)value;
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                myImageSource = new BitmapImage(new Uri(filePath));
            }

            return myImageSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion works in one direction only, so a binding that writes back reaches this
            // exception.
            throw new NotImplementedException();
        }
    }
}
