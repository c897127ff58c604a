// Replacement for the maker's platform (JRE.Interfaces.Scene): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using DigitalRune.Mathematics.Algebra;
using JRE.Interfaces.Geometry;

namespace JRE.Interfaces.Scene
{
    /// <summary>An orthographic camera looking from Position at Target onto the given objects, with an image of Width x Height pixels.</summary>
    public class TcOrthographicCamera
    {
        public TcOrthographicCamera(Vector3F position, Vector3F target, int width, int height, IEnumerable<IRenderObject> fitObjects)
        {
            Position = position;
            Target = target;
            Width = width;
            Height = height;
            FitObjects = new List<IRenderObject>(fitObjects);
        }

        public Vector3F Position { get; }

        public Vector3F Target { get; }

        public int Width { get; }

        public int Height { get; }

        public IList<IRenderObject> FitObjects { get; }
    }

    /// <summary>A light: ambient when it has no position, else a diffuse spot light at Position.</summary>
    public class TcLight
    {
        public TcLight(double intensity, Vector3F? position = null)
        {
            Intensity = intensity;
            Position = position;
        }

        public double Intensity { get; }

        public Vector3F? Position { get; }
    }

    public interface IScene
    {
        TcOrthographicCamera Camera { get; }

        IEnumerable<IRenderObject> RenderObjects { get; set; }

        TcLight AmbientLight { get; set; }

        IList<TcLight> SpotLights { get; }

        void AddDiffuseSpotLight(TcLight light);
    }

    public class TcScene : IScene
    {
        public TcScene(TcOrthographicCamera camera)
        {
            Camera = camera;
        }

        public TcOrthographicCamera Camera { get; }

        public IEnumerable<IRenderObject> RenderObjects { get; set; } = new List<IRenderObject>();

        public TcLight AmbientLight { get; set; }

        public IList<TcLight> SpotLights { get; } = new List<TcLight>();

        public void AddDiffuseSpotLight(TcLight light) => SpotLights.Add(light);
    }
}
