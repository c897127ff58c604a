// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure): a small working replacement holding only the members the add-in calls.
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.Common.InfrastructureInterface.Settings;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.Common.Infrastructure
{
    /// <summary>Settings by section and key, answered from the add-in's application settings: the key "section.key".</summary>
    public class TcSettings : TiSettings
    {
        public bool TryGet(string section, string key, out string value)
        {
            value = null;
            var settings = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            return settings != null && settings.TryGetValue($"{section}.{key}", out value);
        }

        public string Get(string section, string key, string defaultValue) => TryGet(section, key, out var value) ? value : defaultValue;

        public string ReadAutoWorkAnnoucement() => Get("ServiceSettings", "AutoWorkAnnouncement", string.Empty);
    }
}
