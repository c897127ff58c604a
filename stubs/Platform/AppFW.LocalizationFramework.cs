// Replacement for the maker's platform (Valdano.DradaRio.AppFW.LocalizationFramework): a small working replacement holding only the members the add-in calls.
using System.Globalization;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.AppFW.LocalizationFramework
{
    /// <summary>The localization settings in effect: the culture of the localization manager, else the thread's UI culture.</summary>
    public sealed class TcLocalizationSettings
    {
        public static TcLocalizationSettings Current { get; } = new TcLocalizationSettings();

        public CultureInfo CurrentCulture =>
            TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>()?.CurrentUICulture ?? CultureInfo.CurrentUICulture;
    }
}
