// Replacement for the maker's platform (Valdano.DradaRio.SystemFW.Helper.Resources): a small working replacement holding only the members the add-in calls (texts of the platform's resources).
namespace Valdano.DradaRio.SystemFW.Helper.Resources
{
    public static class DesignErrorsResources
    {
        public static string M23311034 => "Select the two 2D geometries to compare";
    }
}
