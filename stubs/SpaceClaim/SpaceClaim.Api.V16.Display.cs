// Stand-in for the CAD host's API (SpaceClaim.Api.V16.Display): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16.Geometry;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace SpaceClaim.Api.V16.Display
{
    public enum MeshEdgeDisplay
    {
        None,
        All
    }

    public class GraphicStyle
    {
        public Color LineColor { get; set; }
        public Color FillColor { get; set; }
        public Color TextColor { get; set; }
        public double LineWidth { get; set; }
        public bool EnableDepthBuffer { get; set; }
        public bool EnableCulling { get; set; }
        public bool IsSelectable { get; set; }
    }

    // A display tree: a style, primitives and child graphics, placed by a transform.
    public class Graphic
    {
        private Graphic(GraphicStyle style, IEnumerable<Primitive> primitives, IEnumerable<Graphic> graphics, Matrix transform, MeshEdgeDisplay meshEdgeDisplay)
        {
            Style = style;
            Primitives = primitives?.ToList() ?? new List<Primitive>();
            Graphics = graphics?.Where(g => g != null).ToList() ?? new List<Graphic>();
            Transform = transform;
            MeshEdgeDisplay = meshEdgeDisplay;
        }

        public GraphicStyle Style { get; }
        public IList<Primitive> Primitives { get; }
        public IList<Graphic> Graphics { get; }
        public Matrix Transform { get; set; }
        public MeshEdgeDisplay MeshEdgeDisplay { get; }

        public static Graphic Create(GraphicStyle style, IEnumerable<Primitive> primitives, Graphic child) => new Graphic(style, primitives, new[] { child }, default(Matrix), MeshEdgeDisplay.None);

        public static Graphic Create(GraphicStyle style, Primitive primitive) => new Graphic(style, new[] { primitive }, null, default(Matrix), MeshEdgeDisplay.None);

        public static Graphic Create(GraphicStyle style, IEnumerable<Primitive> primitives = null, IEnumerable<Graphic> graphics = null, Matrix transform = default(Matrix), MeshEdgeDisplay meshEdgeDisplay = MeshEdgeDisplay.None) =>
            new Graphic(style, primitives, graphics, transform, meshEdgeDisplay);
    }

    public abstract class Primitive
    {
    }

    public class CurvePrimitive : Primitive
    {
        private CurvePrimitive(ITrimmedCurve curve)
        {
            Curve = curve;
        }

        public ITrimmedCurve Curve { get; }
        public static CurvePrimitive Create(ITrimmedCurve curve) => new CurvePrimitive(curve);
    }

    public class PointPrimitive : Primitive
    {
        private PointPrimitive(Point point, float size)
        {
            Point = point;
            Size = size;
        }

        public Point Point { get; }
        public float Size { get; }
        public static PointPrimitive Create(Point point, float size) => new PointPrimitive(point, size);
    }

    public class LinePrimitive : Primitive
    {
        private LinePrimitive(Point start, Point end)
            : this(new[] { new LineSegment(start, end) })
        {
        }

        private LinePrimitive(IEnumerable<LineSegment> segments)
        {
            Segments = segments.ToList();
        }

        public IList<LineSegment> Segments { get; }
        public static LinePrimitive Create(Point start, Point end) => new LinePrimitive(start, end);
        public static LinePrimitive Create(IEnumerable<LineSegment> segments) => new LinePrimitive(segments);
    }

    public class TextPadding
    {
        public TextPadding(int all)
        {
            All = all;
        }

        public static TextPadding Empty => new TextPadding(0);

        public int All { get; }
    }

    public class TextPrimitive : Primitive
    {
        private TextPrimitive(string text, LocationPoint anchor, object position, double offsetX, double offsetY, TextPadding padding)
        {
            Text = text;
            Anchor = anchor;
            Position = position;
            OffsetX = offsetX;
            OffsetY = offsetY;
            Padding = padding;
        }

        public string Text { get; }
        public LocationPoint Anchor { get; }
        public object Position { get; }
        public double OffsetX { get; }
        public double OffsetY { get; }
        public TextPadding Padding { get; }

        public static TextPrimitive Create(string text, LocationPoint anchor, System.Drawing.Point position, double offsetX, double offsetY, TextPadding padding) =>
            new TextPrimitive(text, anchor, position, offsetX, offsetY, padding);

        public static TextPrimitive Create(string text, LocationPoint anchor, Point position, double offsetX, double offsetY, TextPadding padding) =>
            new TextPrimitive(text, anchor, position, offsetX, offsetY, padding);
    }

    public class Spacing
    {
        public Spacing(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    public class NotePrimitive : Primitive
    {
        private NotePrimitive(string text, string fontName, double height, LocationPoint anchor, Matrix placement, Spacing spacing)
        {
            Text = text;
            FontName = fontName;
            Height = height;
            Anchor = anchor;
            Placement = placement;
            Spacing = spacing;
        }

        public string Text { get; }
        public string FontName { get; }
        public double Height { get; }
        public LocationPoint Anchor { get; }
        public Matrix Placement { get; }
        public Spacing Spacing { get; }

        public static NotePrimitive Create(string text, string fontName, double height, LocationPoint anchor, Matrix placement, Spacing spacing) =>
            new NotePrimitive(text, fontName, height, anchor, placement, spacing);
    }

    public class MeshPrimitive : Primitive
    {
        private MeshPrimitive(IList<Point> points, IList<Modeler.Facet> facets)
        {
            Points = points;
            Facets = facets;
        }

        public IList<Point> Points { get; }
        public IList<Modeler.Facet> Facets { get; }

        // The profile's boundary points as one fan of triangles.
        public static MeshPrimitive CreatePlanar(Profile profile)
        {
            // Only each boundary curve's start point is kept, so curved edges become straight
            // chords. Four boundary curves, for example, give points 0 to 3 and facets (0,1,2) and
            // (0,2,3). The host tessellates the profile's actual region.
            var points = profile.Boundary.Select(c => c.StartPoint).ToList();
            var facets = Enumerable.Range(1, System.Math.Max(0, points.Count - 2)).Select(i => new Modeler.Facet(0, i, i + 1)).ToList();
            return new MeshPrimitive(points, facets);
        }

        public static MeshPrimitive CreateFacets(IList<Modeler.PositionNormal> vertices, IList<Modeler.Facet> facets) =>
            new MeshPrimitive(vertices.Select(v => v.Position).ToList(), facets);
    }
}
