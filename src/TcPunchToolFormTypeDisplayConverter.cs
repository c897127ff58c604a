/*
 * Builds a one-way display label for a punch 3D form in WPF bindings. The label starts with the
 * form type's value string, localized where a translation exists. Selected form parameters follow
 * in parentheses, or the whole label becomes a file name when a FilePath parameter is present.
 * Parameters come from a form info provider that the constructor fetches once from the component
 * registry.
 */
#region Using Directives

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.SystemFW;

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Data;

#endregion

namespace Valdano.DradaRio.BoostDesign
{
    #region Class TcPunchToolFormTypeDisplayConverter

    /// <summary>
    /// Converts a <see cref="TiPunch3DForm"/> into a <see cref="string"/>.
    /// </summary>
    public sealed class TcPunchToolFormTypeDisplayConverter : TcPunchToolConverterBase, IValueConverter
    {
        #region Member Variables

        private readonly TiPunch3DFormInfoProvider mPunch3DFormInfoProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public TcPunchToolFormTypeDisplayConverter()
        {
            // Convert calls this provider for every form, so the component must be registered
            // before the converter is constructed.
            mPunch3DFormInfoProvider =
                TcComponentRegistry.Instance.GetRegisteredComponent<TiPunch3DFormInfoProvider>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts from the inital value to final representation.
        /// </summary>
        /// <param name="value"> The binding value passed to us. </param>
        /// <param name="targetType"> The target type to convert the binding to. </param>
        /// <param name="parameter"> Parameter for the converter/databinding. </param>
        /// <param name="culture"> The culture that is processing the request. </param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var form = value as TiPunch3DForm;
            // Null or any non-form value yields null, so the bound target shows nothing.
            if (form is null)
            {
                return null;
            }

            string aValueString = GetValueString(form.Punch3DFormType);

            // Without a type string no label is produced, even if the form has parameters.
            if (string.IsNullOrEmpty(aValueString))
            {
                return null;
            }

            var builder = new StringBuilder();
            string toolTypeString = TcPunchToolsLocalizationHelper.ConvertToLocalizedString(aValueString);
            // Localization returning null or empty falls back to the raw type string.
            aValueString = !string.IsNullOrEmpty(toolTypeString) ? toolTypeString : aValueString;
            builder.Append(aValueString);

            var formParameters = mPunch3DFormInfoProvider.GetFormToolParametersByForm(form) as TcFormParameters;
            // Excluded keys are filtered out, and each kept value is the provider's display value
            // rather than the raw dictionary value. If the provider's result is not
            // TcFormParameters, parameters stays null, the count is 0 and only the type name is
            // returned.
            var parameters = formParameters?.PropertyParameters
                .Where(p => IsStringToAdd(p.Key))
                .ToDictionary(pair => pair.Key, pair => formParameters.GetDisplayValue(pair.Key));

            int propertyCount = parameters?.Count ?? 0;
            if (propertyCount > 0)
            {
                // File-based forms show only the file name and discard the type name built so far;
                // for example, a value of "C:\tools\a.dxf" becomes "a.dxf".
                if (parameters.ContainsKey("FilePath"))
                {
                    var keyValuePair = parameters.FirstOrDefault(p => p.Key == "FilePath");
                    string filePath = TcPunchToolsLocalizationHelper.ConvertToLocalizedString(keyValuePair.Value);
                    string displayValue = Path.GetFileName(!string.IsNullOrEmpty(filePath) ? filePath : keyValuePair.Value);

                    builder.Clear();
                    builder.Append(displayValue);
                }
                else
                {
                    // For example, parameters Width "10" and Length "5" after a type string
                    // "Round" give "Round (Width=10, Length=5)".
                    builder.Append(" (");
                    for (int i = 0; i < propertyCount; i++)
                    {
                        var keyValuePair = parameters.ElementAt(i);

                        // Each parameter value is localized too, falling back to the raw value.
                        string toolParameterString = TcPunchToolsLocalizationHelper.ConvertToLocalizedString(keyValuePair.Value);
                        string displayValue = !string.IsNullOrEmpty(toolParameterString) ? toolParameterString : keyValuePair.Value;

                        var displayText = GetDisplayableText(keyValuePair.Key, displayValue);
                        if (!string.IsNullOrEmpty(displayText))
                        {
                            builder.Append(displayText);

                            if (i != propertyCount - 1)
                            {
                                builder.Append(", ");
                            }
                        }
                    }
                    builder.Append(")");
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Converts from the final representation to initial value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The label cannot be turned back into a form, so only one-way bindings work.
            throw new NotSupportedException();
        }

        #endregion

        #region Member Functions

        /// <summary>
        /// AlternativeText and ToolId values appear without their key, and every other key is shown
        /// as key=value.
        /// </summary>
        private static string GetDisplayableText(string key, string value)
        {
            if (key == "AlternativeText")
            {
                return value;
            }

            if (key == "ToolId")
            {
                // Uses the current culture: "0" parses as zero and is hidden, "12.5" is shown, and
                // a non-numeric value such as "abc" is shown because parsing fails.
                bool displayDiameter = !double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double toolId) || !(Math.Abs(toolId) < 1e-06);
                return displayDiameter? value: string.Empty;
            }

            return key + "=" + value;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Alpha" would still be shown.
        /// </summary>
        private static bool IsStringToAdd(string key)
        {
            return key != "ToolName" &&
                    key != "FormDirection" &&
                    key != "CreateRounds" &&
                    key != "Spacing" &&
                    key != "alpha" &&
                    key != "Description";
        }

        #endregion
    }

    #endregion
}
