// Replacement for the maker's platform (JRE.Interfaces.RenderPipeline): a small working replacement holding only the members the add-in calls.
using System;
using System.Drawing;
using System.Linq;
using DigitalRune.Mathematics.Algebra;
using JRE.Interfaces.Scene;

namespace JRE.Interfaces.RenderPipeline
{
    public interface IRenderPipeline
    {
        void ProcessScene(IScene scene);

        Bitmap GetResult();
    }

    /// <summary>
    /// Draws a scene's triangles through its orthographic camera, farthest first, each filled with its object's colour
    /// shaded by the ambient light plus the diffuse spot lights.
    /// </summary>
    public class TcDefaultRenderPipeline : IRenderPipeline
    {
        private Bitmap mResult;

        public Bitmap GetResult() => mResult;

        public void ProcessScene(IScene scene)
        {
            var camera = scene.Camera;
            var forward = Normalize(Sub(camera.Target, camera.Position));
            var right = Normalize(Cross(forward, Math.Abs(forward.Z) > 0.99f ? new Vector3F(0, 1, 0) : new Vector3F(0, 0, 1)));
            var up = Cross(right, forward);
            var fit = camera.FitObjects.SelectMany(o => o.Triangles).SelectMany(t => t).ToList();
            float minX = fit.Count == 0 ? -1 : fit.Min(p => Dot(p, right)), maxX = fit.Count == 0 ? 1 : fit.Max(p => Dot(p, right));
            float minY = fit.Count == 0 ? -1 : fit.Min(p => Dot(p, up)), maxY = fit.Count == 0 ? 1 : fit.Max(p => Dot(p, up));
            var scale = Math.Min(camera.Width / Math.Max(maxX - minX, 1e-6f), camera.Height / Math.Max(maxY - minY, 1e-6f));
            PointF ToPixel(Vector3F p) => new PointF(
                camera.Width / 2f + (Dot(p, right) - (minX + maxX) / 2) * scale,
                camera.Height / 2f - (Dot(p, up) - (minY + maxY) / 2) * scale);

            var triangles = scene.RenderObjects.SelectMany(o => o.Triangles.Select(t => new { Object = o, Vertices = t }))
                .OrderByDescending(t => t.Vertices.Sum(v => Dot(Sub(v, camera.Position), forward)));
            mResult = new Bitmap(camera.Width, camera.Height);
            using (var graphics = Graphics.FromImage(mResult))
            {
                graphics.Clear(Color.Transparent);
                foreach (var triangle in triangles)
                {
                    var v = triangle.Vertices;
                    var normal = Normalize(Cross(Sub(v[1], v[0]), Sub(v[2], v[0])));
                    var center = new Vector3F((v[0].X + v[1].X + v[2].X) / 3, (v[0].Y + v[1].Y + v[2].Y) / 3, (v[0].Z + v[1].Z + v[2].Z) / 3);
                    var intensity = (scene.AmbientLight?.Intensity ?? 0) + scene.SpotLights.Where(l => l.Position.HasValue)
                        .Sum(l => l.Intensity * Math.Abs(Dot(normal, Normalize(Sub(l.Position.Value, center)))));
                    var shade = Math.Min(1.0, intensity);
                    var c = triangle.Object.Color;
                    using (var brush = new SolidBrush(Color.FromArgb(c.A, (int)(c.R * shade), (int)(c.G * shade), (int)(c.B * shade))))
                    {
                        graphics.FillPolygon(brush, v.Select(ToPixel).ToArray());
                    }
                }
            }
        }

        private static Vector3F Sub(Vector3F a, Vector3F b) => new Vector3F(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        private static float Dot(Vector3F a, Vector3F b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        private static Vector3F Cross(Vector3F a, Vector3F b) => new Vector3F(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        private static Vector3F Normalize(Vector3F a)
        {
            var length = (float)Math.Sqrt(Dot(a, a));
            return length > 0 ? new Vector3F(a.X / length, a.Y / length, a.Z / length) : a;
        }
    }
}
