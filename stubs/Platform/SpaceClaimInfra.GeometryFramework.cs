// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
// The namespace's types are in SpaceClaimInfra.GeometryFramework.<Group>.cs beside this file.
namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public interface Ti2DImportErrorElement
    {
    }
}
