// Replacement for the maker's platform (Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment
{
    public interface TiProductFolder
    {
        string GetConfigurationPath();

        string GetTempPath();

        string GetToolingPath();

        string GetDrawingsPath();

        string GetPunch3DFormsPath();

        string GetPunchToolDrawingsPath();
    }
}
