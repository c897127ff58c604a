// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Constants): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.CoreComponents.Constants
{
    public enum TeViewProjection
    {
        XYMirrored,
        Top,
        FRONT_RIGHT_ISOMETRIC,
        Close,
        Front,
        Isometric
    }

    public enum TeTaskUserInputType
    {
    }
}
