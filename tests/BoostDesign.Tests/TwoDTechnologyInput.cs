/*
 * Builds a flat plate body by hand and opens it in a new window. The top face at z = Thickness has
 * an outer rectangle loop and one square hole loop per given x, and the bottom face at z = 0 has
 * the same loops. Each loop gets four side faces. The body is then wrapped as a sheet-metal design
 * body in a new part and document. Tests reach its faces and edges through Top, Loop and
 * HoleEdges, and simulate clicks with Ray.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

namespace BoostDesign.Tests
{
    /// <summary>Input made through the host stand-in: a flat sheet part with square holes (centred at the given x), shown in a new window.</summary>
    public sealed class TwoDTechnologyInput
    {
        /// <summary>
        /// Sizes in metres: a 100 × 60 mm plate, 2 mm thick, with 20 mm square holes.
        /// </summary>
        public const double Width = 0.1, Height = 0.06, Thickness = 0.002, Hole = 0.02;

        /// <summary>
        /// With no x given, a single hole at Width / 2 = 0.05 is used.
        /// </summary>
        public TwoDTechnologyInput(params double[] holes)
        {
            Document = Document.Create();
            Part = Part.Create(Document, "Plate");
            var body = new Body();
            var top = Plane.Create(Frame.Create(Point.Create(0, 0, Thickness), Direction.DirX, Direction.DirY));
            // DirX with -DirY gives this plane a downward normal, the opposite of the top plane.
            var bottom = Plane.Create(Frame.Create(Point.Origin, Direction.DirX, -Direction.DirY));
            var outer = Rectangle(0, 0, Width, Height);
            // Each hole is Hole wide, centred on x and vertically centred; for x = 0.05 it spans
            // (0.04, 0.02) to (0.06, 0.04).
            var hole = (holes.Length == 0 ? new[] { Width / 2 } : holes).Select(x => Rectangle(x - Hole / 2, (Height - Hole) / 2, Hole, Hole)).ToList();
            // Top and bottom loops are built from the same corner lists, so index i means the same
            // rectangle in both: 0 is the outer one, and i is hole i - 1.
            var topLoops = new[] { outer }.Concat(hole).Select(r => Edges(body, r, Thickness)).ToList();
            var bottomLoops = new[] { outer }.Concat(hole).Select(r => Edges(body, r, 0)).ToList();
            // Only the top face is kept; Loop(index) reads its loops by index and expects 0 to be
            // the outer rectangle added first here.
            TopFace = body.AddFace(top, topLoops);
            body.AddFace(bottom, bottomLoops);
            for (int i = 0; i < topLoops.Count; i++)
            {
                // Index 0 pairs with the outer rectangle, so hole rectangles are offset by one.
                Sides(body, i == 0 ? outer : hole[i - 1], topLoops[i], bottomLoops[i]);
            }

            DesignBody = DesignBody.Create(Part, "Plate", body);
            // The conversion comes after the design body exists; tests rely on
            // SheetMetal.GetOppositeFace to pair top and bottom faces.
            Part.ConvertToSheetMetal();
            Component.Create(Document.MainPart, Part);
            Window = Window.Create(Document);
            Window.SceneContext.SectionPlane = top;
        }

        public Document Document { get; }
        public Part Part { get; }
        public DesignBody DesignBody { get; }
        public Window Window { get; }
        public Face TopFace { get; }
        public DesignFace Top => DesignBody.GetDesignFace(TopFace);
        /// <summary>
        /// The edges of the first hole loop, i.e. Loop(1).
        /// </summary>
        public IList<DesignEdge> HoleEdges => Loop(1);

        // The edges of a loop of the top face: 0 the outer loop, then the holes.
        public IList<DesignEdge> Loop(int index) => TopFace.Loops[index].Edges.Select(DesignBody.GetDesignEdge).ToList();

        // The ray a user's click at (x, y) of the top face sends into the model.
        public static Line Ray(double x, double y) => Line.Create(Point.Create(x, y, 1), -Direction.DirZ);

        public void Close() => Document.Close();

        /// <summary>
        /// Corners run counter-clockwise at z = 0: (x, y), (x + w, y), (x + w, y + h), (x, y + h).
        /// </summary>
        private static Point[] Rectangle(double x, double y, double w, double h) =>
            new[] { Point.Create(x, y, 0), Point.Create(x + w, y, 0), Point.Create(x + w, y + h, 0), Point.Create(x, y + h, 0) };

        /// <summary>
        /// Edge i runs from corner i to corner i + 1, wrapping from 3 to 0, with both ends moved to
        /// height z.
        /// </summary>
        private static List<Edge> Edges(Body body, Point[] corners, double z) =>
            Enumerable.Range(0, 4).Select(i => body.AddEdge(CurveSegment.Create(Lift(corners[i], z), Lift(corners[(i + 1) % 4], z)))).ToList();

        private static void Sides(Body body, Point[] corners, List<Edge> top, List<Edge> bottom)
        {
            // Corners come from Rectangle at z = 0, so verticals[i] rises from corner i up to the
            // top face.
            var verticals = corners.Select(c => body.AddEdge(CurveSegment.Create(c, Lift(c, Thickness)))).ToList();
            for (int i = 0; i < 4; i++)
            {
                // The in-plane direction of side i is the XY step from corner i to the next
                // corner; with DirZ it spans the vertical side plane.
                var along = Direction.Create(corners[(i + 1) % 4].X - corners[i].X, corners[(i + 1) % 4].Y - corners[i].Y, 0);
                // Side i is closed by bottom edge i, the vertical at its far corner, top edge i
                // and the vertical at its own corner, reusing edges already on the top and bottom
                // faces.
                body.AddFace(Plane.Create(Frame.Create(corners[i], along, Direction.DirZ)), new[] { new List<Edge> { bottom[i], verticals[(i + 1) % 4], top[i], verticals[i] } });
            }
        }

        /// <summary>
        /// Keeps x and y and replaces z.
        /// </summary>
        private static Point Lift(Point p, double z) => Point.Create(p.X, p.Y, z);
    }
}
