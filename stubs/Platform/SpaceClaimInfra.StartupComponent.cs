// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.StartupComponent): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.SpaceClaimInfra.StartupComponent
{
    // Whether the host's running operation was cancelled: the host stand-in runs no operation a user can cancel.
    public static class TcSpaceClaimOperationStatus
    {
        public static bool IsOperationCanceled() => false;
    }
}
