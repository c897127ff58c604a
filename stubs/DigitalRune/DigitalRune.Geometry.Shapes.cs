// Replacement for a third-party mesh library (DigitalRune.Geometry.Shapes) that NuGet does not serve; it holds only the members the add-in calls.
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Shapes
{
    public struct Triangle
    {
        public Triangle(Vector3F vertex0, Vector3F vertex1, Vector3F vertex2)
        {
            Vertex0 = vertex0;
            Vertex1 = vertex1;
            Vertex2 = vertex2;
        }

        public Vector3F Vertex0 { get; set; }

        public Vector3F Vertex1 { get; set; }

        public Vector3F Vertex2 { get; set; }
    }

    /// <summary>An axis-aligned bounding box.</summary>
    public struct Aabb
    {
        public Aabb(Vector3F minimum, Vector3F maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public Vector3F Minimum { get; set; }

        public Vector3F Maximum { get; set; }

        public Vector3F Center => new Vector3F((Minimum.X + Maximum.X) / 2, (Minimum.Y + Maximum.Y) / 2, (Minimum.Z + Maximum.Z) / 2);

        public Vector3F Extent => new Vector3F(Maximum.X - Minimum.X, Maximum.Y - Minimum.Y, Maximum.Z - Minimum.Z);

        public void Grow(Aabb other)
        {
            Minimum = new Vector3F(System.Math.Min(Minimum.X, other.Minimum.X), System.Math.Min(Minimum.Y, other.Minimum.Y), System.Math.Min(Minimum.Z, other.Minimum.Z));
            Maximum = new Vector3F(System.Math.Max(Maximum.X, other.Maximum.X), System.Math.Max(Maximum.Y, other.Maximum.Y), System.Math.Max(Maximum.Z, other.Maximum.Z));
        }
    }
}
