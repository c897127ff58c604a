/*
 * Builds tooltip text for a grid row by loading the form parameters named by the row's template
 * and turning each one into display text. Each value is localized and then passed through a
 * per-key rule that shows it bare, shortens it, hides it or prints it as key=value. The surviving
 * texts are joined with commas, and conversion back always yields null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Controls;
using Valdano.DradaRio.AppFW.ViewManagement;
using System.Windows.Data;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Converts datagrid row of FormTemplate View to tool tip text to be shown for a template.
    /// </summary>
    public class TcFormTemplateDataToToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The empty string is returned when the value is not a DataGridRow, when its
            // DataContext is not the template view model, or when loading the parameters throws
            // FileNotFoundException.
            string returnValue = string.Empty;

            var dataGridRow = value as DataGridRow;
            if (dataGridRow != null)
            {
                try
                {
                    var templateViewModel = dataGridRow.DataContext as TcFormTemplateViewModel;
                    if (templateViewModel != null)
                    {
                        var displayParameters = new StringBuilder();
                        var formParameters = TcPunch3DFormHelper.GetFormParameters(templateViewModel.Name);
                        foreach (var propertyParameter in formParameters.PropertyParameters)
                        {
                            // The raw parameter value is used when the display value is null or
                            // empty, and the localized string is likewise used only when it is
                            // non-empty.
                            string originalValue = formParameters.GetDisplayValue(propertyParameter.Key);
                            if (string.IsNullOrEmpty(originalValue))
                            {
                                originalValue = propertyParameter.Value;
                            }
                            var localizedValue = TcPunchToolsLocalizationHelper.ConvertToLocalizedString(originalValue);
                            var displayValue = !string.IsNullOrEmpty(localizedValue) ? localizedValue : originalValue;
                            var displayText = GetDisplayableText(propertyParameter.Key, displayValue);
                            // Hidden keys return empty text and are skipped here, so they add no
                            // separator.
                            if (!String.IsNullOrEmpty(displayText))
                            {
                                displayParameters.Append(displayText);
                                displayParameters.Append(", ");
                            }
                        }
                        // TrimEnd strips every trailing comma and space character, so "Depth=3, "
                        // becomes "Depth=3".
                        returnValue = displayParameters.ToString().TrimEnd(new Char[] { ',', ' ' });
                    }
                }
                catch (FileNotFoundException)
                {
                }
            }

            return returnValue;
        }

        private static string GetDisplayableText(string key, string value)
        {
            if (key == "Description" || key == "AlternativeText")
            {
                return value;
            }
            if (key == "ToolId")
            {
                double toolId;
                // An id that cannot be parsed in the current culture is shown unchanged.
                if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out toolId))
                {
                    return value;
                }
                // An id within 0.000001 of zero is hidden, so "0" gives empty text while "12"
                // gives "12", with no key prefix.
                return !(Math.Abs(toolId) < 0.000001) ? value : String.Empty;
            }
            if (key == "FilePath")
            {
                // Only the file name part of the path is shown.
                return Path.GetFileName(value);
            }
            if (// Not interested ..
                key == "FormDirection" ||
                key == "CreateRounds" ||
                key == "Spacing" ||
                key == "alpha" ||
                key == "ToolName")
            {
                return string.Empty;
            }
            
            // Any other key is shown as, for example, "Depth=3".
            return key + "=" + value;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
