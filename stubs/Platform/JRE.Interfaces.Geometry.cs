// Replacement for the maker's platform (JRE.Interfaces.Geometry): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Drawing;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;

namespace JRE.Interfaces.Geometry
{
    /// <summary>Something put into a scene: triangles in world coordinates with one colour.</summary>
    public interface IRenderObject
    {
        Color Color { get; }

        IList<Vector3F[]> Triangles { get; }

        Aabb GetBoundingBox();
    }
}
