// Replacement for the maker's platform (Valdano.DradaRio.Common.InfrastructureInterface.Settings): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.Common.InfrastructureInterface.Settings
{
    /// <summary>Settings by section and key.</summary>
    public interface TiSettings
    {
        bool TryGet(string section, string key, out string value);

        string Get(string section, string key, string defaultValue);

        string ReadAutoWorkAnnoucement();
    }
}
