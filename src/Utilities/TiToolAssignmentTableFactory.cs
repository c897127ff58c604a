using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    /// <summary>
    /// Creates the bend tool assignment table; registered as a component of the add-in.
    /// </summary>
    public interface TiToolAssignmentTableFactory
    {
        Table CreateToolAssignmentTable(bool isBrief, Plane plane, PointUV location);
    }
}
