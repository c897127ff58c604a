// Replacement for the maker's platform (Valdano.DradaRio.Common.InfrastructureInterface): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.Common.InfrastructureInterface
{
    /// <summary>A component that the component registry initializes after registration and cleans up when the registry is cleaned up.</summary>
    public interface TiAppRegistry
    {
        void InitializeStartupComponent();

        void CleanupStartupComponent();
    }
}
