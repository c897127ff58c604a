using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Hält die Daten des MarkBend-ToolViewModel.
    /// </summary>
    public class TcMarkBendToolViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts in marking mode, so edits only mark bends until this is switched off.
        /// </summary>
        private bool mMarkingMode = true;
        private const string MARK_BEND_NAME = "Biegungen markieren";
        private string mMarkOption;

        /// <summary>
        /// Initializes a new instance of the <see cref="TcMarkBendToolViewModel"/> class.
        /// </summary>
        public TcMarkBendToolViewModel()
        {
        }

        #region Properties

        /// <summary>
        /// Die möglichen Optionen zu markieren
        /// </summary>
        public static System.Collections.Generic.IEnumerable<string> MarkBendOptions => TcMetaInfoProvider.GetQualityAttributeInputData(MARK_BEND_NAME, false);

        /// <summary>
        /// Die lokalisierten möglichen Optionen zu markieren
        /// </summary>
        public static System.Collections.Generic.IEnumerable<string> LocalizedMarkBendOptions => TcMetaInfoProvider.GetQualityAttributeInputData(MARK_BEND_NAME, true);

        /// <summary>
        /// Im Markiermodus führen Modifikationsaufträge nur zu Markierungsaufträgen.
        /// </summary>
        public bool MarkingMode
        {
            get => mMarkingMode;
            set
            {
                mMarkingMode = value;
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt die vom Benutzer gewählten Markieroption zurück. Belässt es aber auch im Standardwert.
        /// </summary>
        public string MarkOption
        {
            get => mMarkOption;
            set
            {
                mMarkOption = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt die vom Benutzer gewählte Markierlänge zurück.
        /// </summary>
        public TcLength PartialMarkLength => GetPartialMarkLength();

        #endregion

        /// <summary>
        /// Setzt die Markieroption auf den Defaultwert aus den Einstellungen.
        /// </summary>
        public void SetDefaultMarkBendOption()
        {
            // Falls back to "Total mark" only if MarkBendOptions contains it; otherwise this is
            // null, and MarkOption stays null unless the setting picks another listed option.
            var markTotalOption = MarkBendOptions.FirstOrDefault(option => option == "Total mark");

            var appSettings = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            var defaultId = appSettings.GetValue<string>("SheetMetal.MarkBend.DefaultMarkingOption");
            // A missing or empty setting, or any id other than "NoMark" and "PartialMark", keeps
            // the "Total mark" fallback. The ids are compared case-sensitively.
            if (!string.IsNullOrEmpty(defaultId))
            {
                if (defaultId == "NoMark")
                {
                    var defaultOption = MarkBendOptions.FirstOrDefault(o => o == "No mark");
                    // A setting whose option is absent from MarkBendOptions also leaves the
                    // fallback in place.
                    if (!string.IsNullOrEmpty(defaultOption))
                    {
                        markTotalOption = defaultOption;
                    }
                }
                else if (defaultId == "PartialMark")
                {
                    var defaultOption = MarkBendOptions.FirstOrDefault(o => o == "Partial mark");
                    if (!string.IsNullOrEmpty(defaultOption))
                    {
                        markTotalOption = defaultOption;
                    }
                }
            }

            // Assigned through the property so that bound controls are notified.
            MarkOption = markTotalOption;
        }

        #region methods

        /// <summary>
        /// Es kommt zu Änderungen des ViewModel.
        /// </summary>
        /// <param name="propertyName"></param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Does nothing when there are no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region EventHandler
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Reads the setting on every access of PartialMarkLength, so a changed setting applies at
        /// once, but no PropertyChanged is raised for it.
        /// </summary>
        private TcLength GetPartialMarkLength()
        {
            var appSettings = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            var partialMarkLength = new TcLength(appSettings.GetValue<double>("SheetMetal.MarkBend.PartialBendLength"));
            return partialMarkLength;
        }
    }
}
