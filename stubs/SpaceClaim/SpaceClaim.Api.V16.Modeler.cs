// Stand-in for the CAD host's API (SpaceClaim.Api.V16.Modeler): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16.Geometry;

namespace SpaceClaim.Api.V16.Modeler
{
    // A body holds the faces and edges it was made of; nothing is computed beyond what its inputs give.
    public class Body
    {
        private readonly List<Face> faces = new List<Face>();
        private readonly List<Edge> edges = new List<Edge>();

        public IEnumerable<Face> Faces => faces;
        public IEnumerable<Edge> Edges => edges;
        // Closed (a solid) when each of its edges is shared by two of its faces.
        public bool IsClosed => faces.Any() && edges.All(e => e.Faces.Count() == 2);
        public Box GetBoundingBox(Matrix trans) => edges.Aggregate(Box.Empty, (box, e) => box | e.GetBoundingBox(trans));
        internal IEnumerable<Point> SamplePoints() => edges.SelectMany(e => Separation.Sample(e));
        public Separation GetClosestSeparation(ITrimmedCurve curve) => Separation.Closest(SamplePoints(), Separation.Sample(curve));
        public Separation GetClosestSeparation(Body other) => Separation.Closest(SamplePoints(), other.SamplePoints());

        public Face AddFace(Surface geometry, IEnumerable<IEnumerable<Edge>> loops)
        {
            var face = new Face(this, geometry);
            foreach (var loopEdges in loops)
            {
                var loop = new Loop(face, loopEdges, face.Loops.Count == 0);
                face.AddLoop(loop);
                foreach (var edge in loop.Edges)
                {
                    if (!edges.Contains(edge))
                    {
                        edges.Add(edge);
                    }

                    edge.AddFace(face);
                }
            }

            faces.Add(face);
            return face;
        }

        public Edge AddEdge(ITrimmedCurve curve)
        {
            var edge = new Edge(this, curve.Geometry, curve.Bounds);
            edges.Add(edge);
            return edge;
        }

        public static Body CreatePlanarBody(Plane plane, IEnumerable<ITrimmedCurve> boundary)
        {
            if (!Profile.IsClosed(boundary.ToList()))
            {
                throw new ArgumentException("The boundary of a planar body must be closed.");
            }

            var body = new Body();
            var loopEdges = boundary.Select(c => new Edge(body, c.Geometry, c.Bounds)).ToList();
            body.AddFace(plane, new[] { loopEdges });
            return body;
        }

        public static Body CreateWireBody(params ITrimmedCurve[] curves) => CreateWireBody((IEnumerable<ITrimmedCurve>)curves);

        public static Body CreateWireBody(IEnumerable<ITrimmedCurve> curves)
        {
            var body = new Body();
            foreach (var curve in curves)
            {
                body.AddEdge(curve);
            }

            return body;
        }

        // A new body made of copies of the given faces, edges shared between them stay shared.
        public Body CopyFaces(ICollection<Face> selected)
        {
            var copy = new Body();
            var map = new Dictionary<Edge, Edge>();
            foreach (var face in selected)
            {
                copy.AddFace(face.Geometry, face.Loops.Select(l => l.Edges.Select(e => map.TryGetValue(e, out Edge c) ? c : map[e] = new Edge(copy, e.Geometry, e.Bounds)).ToList()));
            }

            return copy;
        }

        public Body CreateTransformedCopy(Matrix trans)
        {
            var copy = new Body();
            var map = edges.ToDictionary(e => e, e => new Edge(copy, e.Geometry.CreateTransformedCopy(trans), e.Bounds));
            foreach (var face in faces)
            {
                copy.AddFace(face.Geometry.CreateTransformedCopy(trans), face.Loops.Select(l => l.Edges.Select(e => map[e]).ToList()));
            }

            foreach (var edge in edges.Where(e => !e.Faces.Any()))
            {
                copy.edges.Add(map[edge]);
            }

            return copy;
        }

        // Each face as a fan of triangles over the points of its outer loop.
        public IDictionary<Face, FaceTessellation> GetTessellation(IEnumerable<Face> selectedFaces, TessellationOptions options)
        {
            // The options are ignored here: each face becomes a fan of triangles over the sample
            // points of its outer loop, with one normal for all its vertices, unlike SpaceClaim,
            // which tessellates each face within the given surface and angle deviations.
            var result = new Dictionary<Face, FaceTessellation>();
            foreach (var face in selectedFaces ?? faces)
            {
                result[face] = face.Tessellate();
            }

            return result;
        }
    }

    public class Face
    {
        private readonly List<Loop> loops = new List<Loop>();

        internal Face(Body body, Surface geometry)
        {
            Body = body;
            Geometry = geometry;
        }

        public Body Body { get; }
        public Surface Geometry { get; }
        public bool IsReversed { get; set; }
        public IList<Loop> Loops => loops;
        public IEnumerable<Edge> Edges => loops.SelectMany(l => l.Edges).Distinct();
        public IEnumerable<Face> AdjacentFaces => Edges.SelectMany(e => e.Faces).Where(f => f != this).Distinct();
        internal void AddLoop(Loop loop) => loops.Add(loop);
        public double Perimeter => Edges.Sum(e => e.Length);
        public T GetGeometry<T>() where T : Surface => Geometry as T;
        public Box GetBoundingBox(Matrix trans, bool tight = false) => Edges.Aggregate(Box.Empty, (box, e) => box | e.GetBoundingBox(trans));
        public Separation GetClosestSeparation(Face other) => Separation.Closest(Edges.SelectMany(e => Separation.Sample(e)), other.Edges.SelectMany(e => Separation.Sample(e)));

        /// <summary>
        /// A face whose surface is not a plane gives 0 here, unlike SpaceClaim, which gives the
        /// area of any face; a planar area is that of the polygons through the loops' sample
        /// points, so curved edges only approximate it.
        /// </summary>
        public double Area
        {
            get
            {
                var outer = loops.FirstOrDefault();
                if (outer == null || !(Geometry is Plane plane))
                {
                    return 0;
                }

                double area = 0;
                foreach (var loop in loops)
                {
                    var pts = loop.SamplePoints().Select(p => plane.ProjectPoint(p).Param).ToList();
                    double a = 0;
                    for (int i = 0; i < pts.Count; i++)
                    {
                        var p = pts[i];
                        var q = pts[(i + 1) % pts.Count];
                        a += p.U * q.V - q.U * p.V;
                    }

                    area += loop.IsOuter ? Math.Abs(a) / 2 : -Math.Abs(a) / 2;
                }

                return area;
            }
        }

        // A face holds the points of its surface inside its outer loop and outside its inner loops, its boundary
        // included; a face without loops holds its whole surface.
        public bool ContainsPoint(Point point) => Geometry.ContainsPoint(point) && IsWithinLoops(Geometry.ProjectPoint(point).Point);

        // A point the face holds projects onto its surface, any other point onto the nearest point of its boundary.
        public SurfaceEvaluation ProjectPoint(Point point)
        {
            var evaluation = Geometry.ProjectPoint(point);
            if (IsWithinLoops(evaluation.Point))
            {
                return evaluation;
            }

            var nearest = Edges.Select(e => NearestPoint(e, evaluation.Point)).OrderBy(p => (p - evaluation.Point).Magnitude).First();
            return Geometry.ProjectPoint(nearest);
        }

        // Even-odd count of the boundary crossings of a ray from the surface point along the plane. A ray that meets an end
        // of an edge (or of a straight piece of it) is turned and cast again.
        private bool IsWithinLoops(Point point)
        {
            var plane = Geometry as Plane;
            // On a surface that is not a plane the loops are not checked, so any point the surface
            // holds counts as inside, unlike SpaceClaim, where the face's boundary trims its
            // surface.
            if (plane == null || loops.Count == 0 || Edges.Any(e => (NearestPoint(e, point) - point).Magnitude < Accuracy.LinearResolution))
            {
                return true;
            }

            int? crossings = null;
            for (int turn = 0; crossings == null && turn < 8; turn++)
            {
                double angle = 0.3 + 1.1 * turn;
                var ray = plane.Frame.DirX.UnitVector * Math.Cos(angle) + plane.Frame.DirY.UnitVector * Math.Sin(angle);
                crossings = 0;
                foreach (var edge in Edges)
                {
                    crossings += Crossings(edge, point, ray, plane.Frame.DirZ.UnitVector);
                }
            }

            return crossings % 2 == 1;
        }

        // The crossings of the ray origin + s ray (s > 0) with the edge; null where the ray meets an end.
        private static int? Crossings(Edge edge, Point origin, Vector ray, Vector normal)
        {
            bool AtEnd(Point hit, Point a, Point b) => (hit - a).Magnitude < Accuracy.LinearResolution || (hit - b).Magnitude < Accuracy.LinearResolution;
            int count = 0;
            var circle = edge.Geometry as Circle;
            var ellipse = edge.Geometry as Ellipse;
            if (circle != null || ellipse != null)
            {
                // In the conic's frame scaled by its radii the conic is the unit circle.
                var frame = circle?.Frame ?? ellipse.Frame;
                double a = circle?.Radius ?? ellipse.MajorRadius, b = circle?.Radius ?? ellipse.MinorRadius;
                Vector x = frame.DirX.UnitVector, y = frame.DirY.UnitVector, w = origin - frame.Origin;
                double px = Vector.Dot(w, x) / a, py = Vector.Dot(w, y) / b, dx = Vector.Dot(ray, x) / a, dy = Vector.Dot(ray, y) / b;
                double qa = dx * dx + dy * dy, qb = 2 * (px * dx + py * dy), qc = px * px + py * py - 1, disc = qb * qb - 4 * qa * qc;
                if (disc < 0)
                {
                    return 0;
                }

                foreach (double s in new[] { (-qb - Math.Sqrt(disc)) / (2 * qa), (-qb + Math.Sqrt(disc)) / (2 * qa) }.Where(s => s > 0))
                {
                    if (AtEnd(origin + ray * s, edge.StartPoint, edge.EndPoint))
                    {
                        return null;
                    }

                    double angle = Math.Atan2(py + s * dy, px + s * dx);
                    angle += 2 * Math.PI * Math.Ceiling((edge.Bounds.Start - angle) / (2 * Math.PI));
                    count += angle <= edge.Bounds.End ? 1 : 0;
                }

                return count;
            }

            var points = Polyline(edge);
            for (int i = 1; i < points.Count; i++)
            {
                Vector side = points[i] - points[i - 1], w = points[i - 1] - origin;
                double denom = Vector.Dot(Vector.Cross(ray, side), normal);
                if (Math.Abs(denom) < 1e-15)
                {
                    continue;
                }

                double s = Vector.Dot(Vector.Cross(w, side), normal) / denom, t = Vector.Dot(Vector.Cross(w, ray), normal) / denom;
                if (s <= 0)
                {
                    continue;
                }

                if (AtEnd(points[i - 1] + side * t, points[i - 1], points[i]))
                {
                    return null;
                }

                count += t > 0 && t < 1 ? 1 : 0;
            }

            return count;
        }

        // The edge as straight pieces: a line as itself, a polyline curve by its points within the edge, any other curve sampled.
        private static List<Point> Polyline(Edge edge)
        {
            if (edge.Geometry is Line)
            {
                return new List<Point> { edge.StartPoint, edge.EndPoint };
            }

            if (edge.Geometry is NurbsCurve nurbs)
            {
                var points = new List<Point> { edge.StartPoint };
                double along = 0;
                for (int i = 1; i + 1 < nurbs.Points.Count; i++)
                {
                    along += (nurbs.Points[i] - nurbs.Points[i - 1]).Magnitude;
                    if (along > edge.Bounds.Start && along < edge.Bounds.End)
                    {
                        points.Add(nurbs.Points[i]);
                    }
                }

                points.Add(edge.EndPoint);
                return points;
            }

            return Separation.Sample(edge, 64).ToList();
        }

        // The nearest point of the edge: the curve's own projection where it falls within the edge, else the nearest sample.
        private static Point NearestPoint(Edge edge, Point point)
        {
            double param = edge.Geometry.ParamOf(point);
            var candidates = new[] { param, param - 2 * Math.PI, param + 2 * Math.PI }.Where(t => edge.Bounds.Contains(t)).Select(t => edge.Geometry.PointAt(t));
            return candidates.Concat(Separation.Sample(edge, 64)).OrderBy(p => (p - point).Magnitude).First();
        }

        internal FaceTessellation Tessellate()
        {
            var outer = loops.FirstOrDefault();
            var points = outer?.SamplePoints().ToList() ?? new List<Point>();
            Direction normal = Geometry is Plane plane ? plane.Frame.DirZ : Direction.DirZ;
            var vertices = points.Select(p => new FacetVertex(p, normal)).ToList();
            var facets = new List<Facet>();
            for (int i = 1; i + 1 < points.Count; i++)
            {
                facets.Add(new Facet(0, i, i + 1));
            }

            return new FaceTessellation(vertices, facets);
        }
    }

    public class Loop
    {
        internal Loop(Face face, IEnumerable<Edge> edges, bool isOuter)
        {
            Face = face;
            Edges = edges.ToList();
            IsOuter = isOuter;
        }

        public Face Face { get; }
        public IList<Edge> Edges { get; }
        public bool IsOuter { get; }
        public bool IsDeleted { get; internal set; }

        // The loop's points head to tail, whatever the order and run of its edges: from the first edge's end, each time the edge
        // that meets the point reached, taken reversed when it is its end that meets it.
        internal IEnumerable<Point> SamplePoints()
        {
            var rest = Edges.ToList();
            Point? reached = null;
            while (rest.Any())
            {
                var edge = reached.HasValue ? rest.OrderBy(e => Gap(reached.Value, e)).First() : rest[0];
                rest.Remove(edge);
                bool reversed = reached.HasValue && (edge.EndPoint - reached.Value).Magnitude < (edge.StartPoint - reached.Value).Magnitude;
                int n = edge.Geometry is Line ? 1 : 8;
                for (int i = 0; i < n; i++)
                {
                    yield return edge.Geometry.PointAt(edge.Bounds.Parameter(reversed ? 1 - (double)i / n : (double)i / n));
                }

                reached = reversed ? edge.StartPoint : edge.EndPoint;
            }
        }

        private static double Gap(Point point, Edge edge) => Math.Min((point - edge.StartPoint).Magnitude, (point - edge.EndPoint).Magnitude);
    }

    public class Edge : ITrimmedCurve
    {
        private readonly List<Face> faces = new List<Face>();

        internal Edge(Body body, Curve geometry, Interval bounds)
        {
            Body = body;
            Geometry = geometry;
            Bounds = bounds;
        }

        public Body Body { get; }
        public Curve Geometry { get; }
        public Interval Bounds { get; }
        public bool IsReversed => false;
        public T GetGeometry<T>() where T : Curve => Geometry as T;
        public Separation GetClosestSeparation(ITrimmedCurve other) => Separation.Closest(Separation.Sample(this), Separation.Sample(other));
        public IEnumerable<Face> Faces => faces;

        // Concave when the second planar face rises to the outer side of the first one (an inside corner).
        public bool IsConcave
        {
            get
            {
                var planar = faces.Where(f => f.GetGeometry<Plane>() != null).ToList();
                if (planar.Count < 2)
                    return false;
                var normal = planar[0].GetGeometry<Plane>().Frame.DirZ.UnitVector * (planar[0].IsReversed ? -1 : 1);
                var middle = Geometry.PointAt(Bounds.Middle);
                return Vector.Dot(normal, planar[1].GetBoundingBox(Matrix.Identity).Center - middle) > Accuracy.LinearResolution;
            }
        }

        public Point StartPoint => Geometry.PointAt(Bounds.Start);
        public Point EndPoint => Geometry.PointAt(Bounds.End);
        public double Length => CurveSegment.Create(Geometry, Bounds).Length;
        internal void AddFace(Face face) => faces.Add(face);
        public CurveEvaluation ProjectPoint(Point point) => CurveSegment.Create(Geometry, Bounds).ProjectPoint(point);
        public Box GetBoundingBox(Matrix trans) => CurveSegment.Create(Geometry, Bounds).GetBoundingBox(trans);
    }

    public class TessellationOptions
    {
        public TessellationOptions(double surfaceDeviation, double angleDeviation)
        {
            SurfaceDeviation = surfaceDeviation;
            AngleDeviation = angleDeviation;
        }

        public double SurfaceDeviation { get; }
        public double AngleDeviation { get; }
    }

    public struct FacetVertex
    {
        public FacetVertex(Point position, Direction normal)
        {
            Position = position;
            Normal = normal;
        }

        public Point Position { get; }
        public Direction Normal { get; }
        public PositionNormal PositionNormal => new PositionNormal(Position, Normal);
    }

    public struct PositionNormal
    {
        public PositionNormal(Point position, Direction normal)
        {
            Position = position;
            Normal = normal;
        }

        public Point Position { get; }
        public Direction Normal { get; }
    }

    public struct Facet
    {
        public Facet(int vertex0, int vertex1, int vertex2)
        {
            Vertex0 = vertex0;
            Vertex1 = vertex1;
            Vertex2 = vertex2;
        }

        public int Vertex0 { get; }
        public int Vertex1 { get; }
        public int Vertex2 { get; }
    }

    public class FaceTessellation
    {
        public FaceTessellation(IList<FacetVertex> vertices, IList<Facet> facets)
        {
            Vertices = vertices;
            Facets = facets;
        }

        public IList<FacetVertex> Vertices { get; }
        public IList<Facet> Facets { get; }
    }
}
