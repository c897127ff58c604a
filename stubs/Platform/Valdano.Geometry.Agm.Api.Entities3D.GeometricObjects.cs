// Replacement for the maker's platform (Valdano.Geometry.Agm.Api.Entities3D.GeometricObjects): a small working replacement holding only the members the add-in calls.
using SpaceClaim.Api.V16.Geometry;

namespace Valdano.Geometry.Agm.Api.Entities3D.GeometricObjects
{
    // An axis-aligned box.
    public interface TiAabb
    {
        Point Minimum { get; }
        Point Maximum { get; }
        Point Center { get; }
    }

    public class TcAabb : TiAabb
    {
        public TcAabb(Point minimum, Point maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public Point Minimum { get; }
        public Point Maximum { get; }
        public Point Center => Point.Create((Minimum.X + Maximum.X) / 2, (Minimum.Y + Maximum.Y) / 2, (Minimum.Z + Maximum.Z) / 2);
    }
}
