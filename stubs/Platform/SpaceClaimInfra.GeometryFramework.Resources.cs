// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls (texts of the geometry framework's resources).
namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public static class GeometryResource
    {
        public static string ExportPlane2DName => "2D Export Plane";
    }
}
