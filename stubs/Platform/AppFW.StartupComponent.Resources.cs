// Replacement for the maker's platform (Valdano.DradaRio.AppFW.StartupComponent.Resources): a small working replacement holding only the members the add-in calls (texts of the platform's resources).
namespace Valdano.DradaRio.AppFW.StartupComponent.Resources
{
    public static class PlugInResources
    {
        public static string DradaRio => "DradaRio";
        public static string DradaRio_LoadingCompleted => "DradaRio add-in loading completed";
    }
}
