// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.StartupComponent): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.SpaceClaimInfra.StartupComponent
{
    // Minimal declaration added by h2a (TcApplication.OnSetDefaultTool); the owner extends it.
    // Whether the host's running operation was cancelled: set when a cancel is asked for, reset when the operation ends.
    public static class TcSpaceClaimOperationStatus
    {
        private static volatile bool sCanceled;

        public static bool IsOperationCanceled() => sCanceled;

        public static void SetOperationCanceled(bool canceled) => sCanceled = canceled;
    }
}
