// Replacement for a third-party mesh library (DigitalRune.Geometry.Meshes) that NuGet does not serve; it holds only the members the add-in calls.
using System.Collections.Generic;
using DigitalRune.Geometry.Shapes;

namespace DigitalRune.Geometry.Meshes
{
    public class TriangleMesh
    {
        private readonly List<Triangle> mTriangles = new List<Triangle>();

        public int NumberOfTriangles => mTriangles.Count;

        public void Add(Triangle triangle) => mTriangles.Add(triangle);

        public Triangle GetTriangle(int index) => mTriangles[index];
    }
}
