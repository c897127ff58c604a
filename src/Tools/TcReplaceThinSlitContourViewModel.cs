/*
 * Holds the settings of the replace thin slit contour tool as bindable properties: a maximum width
 * and flags for rectangular, oblong and highlight-all contours. The constructor seeds the width
 * and the two contour-type flags from the application settings manager, which it gets from the
 * component registry, and leaves the highlight flag false. Each setter ignores a value equal to
 * the current one and otherwise raises PropertyChanged with the property's name, so bound views
 * refresh only on real changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.Tools {

    /// <summary>
    /// ViewModel for the replace thin slit contour tool.
    /// </summary>
    public sealed class TcReplaceThinSlitContourViewModel : TcBaseViewModel, INotifyPropertyChanged
    {
        private double mMaxWidth;
        private bool mEnableRectangularContours;
        private bool mEnableOblongContours;
        private bool mHighlightAllContours;

        /// <summary>
        /// Creates a new model
        /// </summary>
        public TcReplaceThinSlitContourViewModel()
        {
            // The default is read from the settings store on each construction, so every new model
            // starts from the stored value.
            double defaultMaxWidth = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().
                GetValue<double>("SheetMetal.ReplaceThinSlitContour.DefaultMaxWidth");
            // Assigned through the property rather than the field; no handler can be attached yet,
            // so nothing is raised here.
            MaxWidth = defaultMaxWidth;
            SetDefaultThinSlitType();
        }

        /// <summary>
        /// Raised when a property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Maximum width of the thin slit contours
        /// </summary>
        public double MaxWidth
        {
            get { return mMaxWidth; }
            set
            {
                // double.Equals treats NaN as equal to NaN, unlike ==, so assigning NaN again
                // raises no second notification.
                if (value.Equals(mMaxWidth))
                {
                    return;
                }

                mMaxWidth = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replace rectangular contours
        /// </summary>
        public bool EnableRectangularContours
        {
            get { return mEnableRectangularContours; }
            set
            {
                if (value == mEnableRectangularContours)
                {
                    return;
                }

                mEnableRectangularContours = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replace oblong contours
        /// </summary>
        public bool EnableOblongContours
        {
            get { return mEnableOblongContours; }
            set
            {
                if (value == mEnableOblongContours)
                {
                    return;
                }

                mEnableOblongContours = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Highlight all contours that are detected by the current settings.
        /// </summary>
        public bool HighlightAllContours
        {
            get { return mHighlightAllContours; }
            set
            {
                if (value == mHighlightAllContours)
                {
                    return;
                }

                mHighlightAllContours = value;
                OnPropertyChanged();
            }
        }

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call covers the case of no subscribers, as during construction.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Set the default thin slit type based on the settings at startup
        /// </summary>
        private void SetDefaultThinSlitType()
        {
            string defaultThinSlitType = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().
                GetValue<string>("SheetMetal.ReplaceThinSlitContour.ThinSlitType");

            // The comparison is ordinal and case-sensitive, so "rectangle" falls to the last
            // branch; "Oblong" instead gives oblong true and rectangular false.
            if (defaultThinSlitType == "Rectangle")
            {
                EnableRectangularContours = true;
                EnableOblongContours = false;
            }
            else if (defaultThinSlitType == "Oblong")
            {
                EnableOblongContours = true;
                EnableRectangularContours = false;
            }
            else
            {
                // Any other stored value, including null or an empty string, enables both contour
                // types.
                EnableOblongContours = true;
                EnableRectangularContours = true;
            }
        }
    }
}
