// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra._2DGeometryCompare): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.SpaceClaimInfra._2DGeometryCompare
{
}
