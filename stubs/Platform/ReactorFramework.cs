// Replacement for the maker's platform (Valdano.DradaRio.ReactorFramework): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.ReactorFramework
{
    public enum TeReactorState
    {
        Idle,
        Running
    }

    public interface TiTrackable
    {
    }
}
