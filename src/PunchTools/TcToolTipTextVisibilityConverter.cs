/*
 * Converter for a DataGridRow: it returns Collapsed only when the row's data is a punch tool whose
 * cut tool drawing is not usable. Any other value or data context gives Visible.
 */
namespace Valdano.DradaRio.BoostDesign.PunchTools
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    public class TcToolTipTextVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DataGridRow dataGridRow && dataGridRow.DataContext != null)
            {
                if (dataGridRow.DataContext is TcSinglePunchToolViewModel productionTool &&
                    productionTool.CutTool.IsDrawingUsable == false)
                {
                    return Visibility.Collapsed;
                }
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Only one-way binding is supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
