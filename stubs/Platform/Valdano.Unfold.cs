// Replacement for the maker's platform (Valdano.Unfold): a small working replacement holding only the members the add-in calls.
// The unfolding kernel is not here: the flat pattern is the folded part's body laid into the XY plane about a planar face,
// and the unfold's verdict comes from a plain flat layout of the flanges about the bends (TcFlatLayout).
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

namespace Valdano.Unfold
{
    public enum UNFOLD_OPTION { ACTUAL, BendLine }

    public class TcFlatPattern
    {
        public TcFlatPattern(IDictionary<Face, Face> faceMap) { FaceMap = faceMap; }
        public IDictionary<Face, Face> FaceMap { get; }
    }

    public class TcUnfoldBuilder
    {
        private readonly Part mPart;

        public TcUnfoldBuilder(Part foldedPart, UNFOLD_OPTION option, object settings = null)
        {
            mPart = foldedPart;
            Option = option;
            var body = foldedPart?.Bodies.FirstOrDefault();
            if (body != null)
            {
                var anchor = GetSkinFaces().FirstOrDefault(f => f.Shape.GetGeometry<Plane>() != null);
                var mapping = anchor == null ? Matrix.Identity : GetUnfoldMapping(anchor);
                UnfoldedBody = body.Shape.CreateTransformedCopy(mapping);
                FlatPattern = new TcFlatPattern(body.Shape.Faces.Zip(UnfoldedBody.Faces, (a, b) => new { a, b }).ToDictionary(p => p.a, p => p.b));
            }
        }

        public UNFOLD_OPTION Option { get; }
        public Body UnfoldedBody { get; }
        public TcFlatPattern FlatPattern { get; }

        public IEnumerable<DesignFace> GetSkinFaces() => mPart?.Bodies.SelectMany(b => b.Faces) ?? Enumerable.Empty<DesignFace>();

        // Maps the face's plane onto the world XY plane.
        public Matrix GetUnfoldMapping(DesignFace face)
        {
            var plane = face?.Shape.GetGeometry<Plane>();
            return plane == null ? Matrix.Identity : Matrix.CreateMapping(plane.Frame, Frame.World);
        }
    }

    // A plain flat layout of a sheet-metal part, not an unfolding kernel. A flange is a planar face that meets a bend face
    // along its bend line (FlangeEdge); the sheet's side faces meet it across its ends. From the first flange of each group
    // of joined flanges, each flange across a bend is turned flat about the edge it shares with the bend and set off by
    // the bend's allowance. A bend fails when it cannot be laid out: its angle is not in (0, 180] degrees, its flanges do
    // not join it along parallel straight edges, or a flange reached over it lands elsewhere than over another bend.
    // Flanges overlap when a boundary point of one lies inside another.
    internal class TcFlatLayout
    {
        private const double Tolerance = 1e-6;
        private readonly Dictionary<DesignFace, Func<Point, Point>> mFlat = new Dictionary<DesignFace, Func<Point, Point>>();
        private readonly Dictionary<DesignFace, DesignFace> mGroup = new Dictionary<DesignFace, DesignFace>();

        public TcFlatLayout(Part part)
        {
            var bends = part?.SheetMetal?.Bends.ToList() ?? new List<Bend>();
            var bendFaces = new HashSet<DesignFace>(bends.SelectMany(b => b.Faces));
            var joins = bends.ToDictionary(b => b, b => b.Faces.SelectMany(f => f.AdjacentFaces
                .Where(a => !bendFaces.Contains(a) && a.Shape.GetGeometry<Plane>() != null && FlangeEdge(f, a) != null)
                .Select(a => new Join(a, FlangeEdge(f, a)))).ToList());
            foreach (var first in joins.Values.SelectMany(j => j).Select(j => j.Flange).Distinct().ToList())
            {
                if (mFlat.ContainsKey(first))
                {
                    continue;
                }
                var frame = first.Shape.GetGeometry<Plane>().Frame;
                Lay(first, first, p => Point.Create(Vector.Dot(p - frame.Origin, frame.DirX.UnitVector), Vector.Dot(p - frame.Origin, frame.DirY.UnitVector), 0));
                var queue = new Queue<DesignFace>(new[] { first });
                while (queue.Count > 0)
                {
                    var flange = queue.Dequeue();
                    foreach (var bend in bends.Where(b => !FailedBends.Contains(b) && joins[b].Any(j => j.Flange == flange)))
                    {
                        var from = joins[bend].First(j => j.Flange == flange);
                        foreach (var to in joins[bend].Where(j => j.Flange != flange))
                        {
                            var flat = Turn(bend, from, to);
                            if (flat != null && !mFlat.ContainsKey(to.Flange))
                            {
                                Lay(to.Flange, first, flat);
                                queue.Enqueue(to.Flange);
                            }
                            else if (flat == null || Boundary(to.Flange).Any(p => (flat(p) - mFlat[to.Flange](p)).Magnitude > Tolerance))
                            {
                                FailedBends.Add(bend);
                                break;
                            }
                        }
                    }
                }
            }

            foreach (var a in mFlat.Keys)
            {
                foreach (var b in mFlat.Keys.Where(b => b != a && mGroup[b] == mGroup[a]))
                {
                    var polygon = Boundary(b).Select(mFlat[b]).ToList();
                    var inside = Boundary(a).Select(mFlat[a]).Where(p => IsInside(p, polygon)).ToList();
                    OverlapPoints.AddRange(inside);
                    if (inside.Any())
                    {
                        OverlapGraphics.AddRange(polygon.Select((p, i) => (Primitive)LinePrimitive.Create(p, polygon[(i + 1) % polygon.Count])));
                    }
                }
            }
        }

        public List<Bend> FailedBends { get; } = new List<Bend>();
        // In flat coordinates (the first flange's plane frame).
        public List<Point> OverlapPoints { get; } = new List<Point>();
        public List<Primitive> OverlapGraphics { get; } = new List<Primitive>();

        private void Lay(DesignFace flange, DesignFace group, Func<Point, Point> flat)
        {
            mFlat[flange] = flat;
            mGroup[flange] = group;
        }

        // The flat of the flange `to` across the bend from the laid-out flange `from`: a point keeps its place along the
        // bend's axis and lies the allowance plus its distance from the bend edge beyond the edge `from` shares.
        private Func<Point, Point> Turn(Bend bend, Join from, Join to)
        {
            if (bend.Angle <= 0 || bend.Angle > Math.PI + Tolerance || !(from.Edge.Geometry is Line) || !(to.Edge.Geometry is Line))
            {
                return null;
            }
            var axis = (from.Edge.EndPoint - from.Edge.StartPoint).Direction.UnitVector;
            var away = Centre(to.Flange) - to.Edge.StartPoint;
            away = away - Vector.Dot(away, axis) * axis;
            if (Vector.Cross((to.Edge.EndPoint - to.Edge.StartPoint).Direction.UnitVector, axis).Magnitude > Tolerance || away.Magnitude < Tolerance)
            {
                return null;
            }
            away = away.Direction.UnitVector;
            var flatFrom = mFlat[from.Flange];
            Point start = flatFrom(from.Edge.StartPoint);
            var along = (flatFrom(from.Edge.EndPoint) - start).Direction.UnitVector;
            var beyond = Vector.Create(-along.Y, along.X, 0);
            if (Vector.Dot(flatFrom(Centre(from.Flange)) - start, beyond) > 0)
            {
                beyond = -beyond;
            }
            double allowance = bend.BendAllowanceOverride ?? bend.Allowance;
            return p => start + Vector.Dot(p - from.Edge.StartPoint, axis) * along + (allowance + Vector.Dot(p - to.Edge.StartPoint, away)) * beyond;
        }

        // The edge the face shares with the bend face along its bend line (the bend face's longest edge, as for parallel
        // bends), or none when the face meets it only across its ends.
        internal static Edge FlangeEdge(DesignFace bendFace, DesignFace face)
        {
            var line = bendFace.Shape.Edges.OrderByDescending(e => e.Length).First();
            return bendFace.Shape.Edges.Intersect(face.Shape.Edges).FirstOrDefault(e => (e.EndPoint - e.StartPoint).Direction.IsParallel((line.EndPoint - line.StartPoint).Direction));
        }

        private static Point Centre(DesignFace face)
        {
            var points = Boundary(face).ToList();
            return points.Aggregate(Point.Origin, (sum, p) => sum + p) / points.Count;
        }

        // The points of the face's outer loop in the loop's order, each edge run from the end the previous one reached.
        private static IEnumerable<Point> Boundary(DesignFace face)
        {
            var edges = face.Shape.Loops.First().Edges;
            var points = new List<Point>();
            Point? reached = null;
            for (int e = 0; e < edges.Count; e++)
            {
                var edge = edges[e];
                int n = edge.Geometry is Line ? 1 : 8;
                var samples = Enumerable.Range(0, n + 1).Select(i => edge.Geometry.PointAt(edge.Bounds.Parameter((double)i / n))).ToList();
                var next = edges[(e + 1) % edges.Count];
                double Gap(Point p) => reached.HasValue ? (p - reached.Value).Magnitude : Math.Min((p - next.StartPoint).Magnitude, (p - next.EndPoint).Magnitude);
                if (reached.HasValue ? Gap(samples.Last()) < Gap(samples[0]) : Gap(samples[0]) < Gap(samples.Last()))
                {
                    samples.Reverse();
                }
                points.AddRange(samples.Take(n));
                reached = samples.Last();
            }
            return points;
        }

        // Strictly inside: within the polygon (ray crossing) and off its boundary.
        private static bool IsInside(Point p, IList<Point> polygon)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                Point a = polygon[i], b = polygon[j];
                var ab = b - a;
                double t = ab.MagnitudeSquared == 0 ? 0 : Math.Max(0, Math.Min(1, Vector.Dot(p - a, ab) / ab.MagnitudeSquared));
                if ((p - (a + t * ab)).Magnitude <= Tolerance)
                {
                    return false;
                }
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < a.X + (p.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        private struct Join
        {
            public Join(DesignFace flange, Edge edge)
            {
                Flange = flange;
                Edge = edge;
            }

            public DesignFace Flange { get; }
            public Edge Edge { get; }
        }
    }
}
