// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.Geometry): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.CoreComponents.Interface.Geometry
{
    public interface TiGeometry
    {
    }

    public interface TiModelerPart
    {
    }
}
