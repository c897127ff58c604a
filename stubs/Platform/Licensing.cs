// Replacement for the maker's platform (Valdano.DradaRio.Licensing): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.Licensing
{
    // The licences this machine holds: no licence server or key is here, so it holds none and every question is refused.
    public static class TcLicenceStore
    {
        public static bool IsLicensed(string feature) => false;
    }
}
