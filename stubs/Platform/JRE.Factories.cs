// Replacement for the maker's platform (JRE.Factories): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using JRE.Interfaces.Geometry;
using JRE.Interfaces.RenderPipeline;
using JRE.Interfaces.Scene;

namespace JRE.Factories
{
    public class JREFactory
    {
        public TcGeometryFactory GeometryFactory { get; } = new TcGeometryFactory();

        public TcCameraFactory CameraFactory { get; } = new TcCameraFactory();

        public TcSceneFactory SceneFactory { get; } = new TcSceneFactory();

        public TcLightFactory LightFactory { get; } = new TcLightFactory();

        public TcRenderPipelineFactory RenderPipelineFactory { get; } = new TcRenderPipelineFactory();
    }

    public class TcGeometryFactory
    {
        /// <summary>The mesh's triangles moved by the transform, in one colour.</summary>
        public IRenderObject CreateRenderMeshFromRuneMesh(TriangleMesh mesh, Color color, Matrix44F transform)
        {
            var triangles = Enumerable.Range(0, mesh.NumberOfTriangles).Select(mesh.GetTriangle)
                .Select(t => new[] { transform.TransformPosition(t.Vertex0), transform.TransformPosition(t.Vertex1), transform.TransformPosition(t.Vertex2) })
                .ToList();
            return new TcRenderMesh(color, triangles);
        }

        private sealed class TcRenderMesh : IRenderObject
        {
            public TcRenderMesh(Color color, IList<Vector3F[]> triangles)
            {
                Color = color;
                Triangles = triangles;
            }

            public Color Color { get; }

            public IList<Vector3F[]> Triangles { get; }

            public Aabb GetBoundingBox()
            {
                var points = Triangles.SelectMany(t => t).DefaultIfEmpty(new Vector3F(0, 0, 0)).ToList();
                return new Aabb(new Vector3F(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)), new Vector3F(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)));
            }
        }
    }

    public class TcCameraFactory
    {
        public TcOrthographicCamera CreateOrthographicCamera(Vector3F position, Vector3F target, int width, int height, IEnumerable<IRenderObject> fitObjects) =>
            new TcOrthographicCamera(position, target, width, height, fitObjects);
    }

    public class TcSceneFactory
    {
        public IScene CreateScene(TcOrthographicCamera camera) => new TcScene(camera);
    }

    public class TcLightFactory
    {
        public TcLight CreateAmbientLightWithIntensity(double intensity) => new TcLight(intensity);

        /// <summary>A diffuse spot light of full intensity at the position.</summary>
        public TcLight CreateDiffuseSpotLight(Vector3F position) => new TcLight(1, position);
    }

    public class TcRenderPipelineFactory
    {
        public IRenderPipeline CreateDefaultRenderPipeline() => new TcDefaultRenderPipeline();
    }
}
