// Stand-in for the CAD host's API (SpaceClaim.Api.V16.Geometry): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpaceClaim.Api.V16.Geometry
{
    public static class Accuracy
    {
        public const double LinearResolution = 1e-8;
        public const double AngularResolution = 1e-6;
        public static bool LengthIsZero(double length) => Math.Abs(length) < LinearResolution;
        public static bool LengthIsPositive(double length) => length >= LinearResolution;
        public static bool EqualLengths(double a, double b) => LengthIsZero(a - b);
        public static bool EqualAreas(double a, double b) => Math.Abs(a - b) < LinearResolution * LinearResolution;
        public static int CompareLengths(double a, double b) => EqualLengths(a, b) ? 0 : a.CompareTo(b);
    }

    public struct Point : IEquatable<Point>
    {
        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point Origin => new Point(0, 0, 0);
        public Vector Vector => Vector.Create(X, Y, Z);
        public static Point Create(double x, double y, double z) => new Point(x, y, z);
        public static Vector operator -(Point a, Point b) => Vector.Create(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point operator +(Point a, Vector v) => new Point(a.X + v.X, a.Y + v.Y, a.Z + v.Z);
        public static Point operator -(Point a, Vector v) => new Point(a.X - v.X, a.Y - v.Y, a.Z - v.Z);
        public static Point operator +(Point a, Point b) => new Point(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point operator *(Point a, double s) => new Point(a.X * s, a.Y * s, a.Z * s);
        public static Point operator *(double s, Point a) => a * s;
        public static Point operator /(Point a, double s) => new Point(a.X / s, a.Y / s, a.Z / s);
        public static bool operator ==(Point a, Point b) => a.Equals(b);
        public static bool operator !=(Point a, Point b) => !a.Equals(b);
        public bool Equals(Point other) => (this - other).Magnitude < Accuracy.LinearResolution;
        public override bool Equals(object obj) => obj is Point p && Equals(p);
        public override int GetHashCode() => 0;
        public override string ToString() => $"({X}, {Y}, {Z})";
    }

    public struct PointUV : IEquatable<PointUV>
    {
        public PointUV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }
        public double V { get; }
        public static PointUV Origin => new PointUV(0, 0);
        public static PointUV Create(double u, double v) => new PointUV(u, v);
        public static bool operator ==(PointUV a, PointUV b) => a.Equals(b);
        public static bool operator !=(PointUV a, PointUV b) => !a.Equals(b);
        public bool Equals(PointUV other) => Accuracy.EqualLengths(U, other.U) && Accuracy.EqualLengths(V, other.V);
        public override bool Equals(object obj) => obj is PointUV p && Equals(p);
        public override int GetHashCode() => 0;
        public override string ToString() => $"({U}, {V})";
    }

    public struct Vector : IEquatable<Vector>
    {
        public Vector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector Zero => new Vector(0, 0, 0);
        public double Magnitude => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double MagnitudeSquared => X * X + Y * Y + Z * Z;
        public Direction Direction => Direction.Create(X, Y, Z);
        public static Vector Create(double x, double y, double z) => new Vector(x, y, z);
        public static double Dot(Vector a, Vector b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Vector Cross(Vector a, Vector b) => new Vector(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        public static double Angle(Vector a, Vector b) => Math.Atan2(Cross(a, b).Magnitude, Dot(a, b));
        public static Vector operator +(Vector a, Vector b) => new Vector(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector operator -(Vector a, Vector b) => new Vector(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector operator -(Vector a) => new Vector(-a.X, -a.Y, -a.Z);
        public static Vector operator *(Vector a, double s) => new Vector(a.X * s, a.Y * s, a.Z * s);
        public static Vector operator *(double s, Vector a) => a * s;
        public static Vector operator /(Vector a, double s) => new Vector(a.X / s, a.Y / s, a.Z / s);
        public static double operator %(Vector a, Vector b) => Dot(a, b);
        public static bool operator ==(Vector a, Vector b) => a.Equals(b);
        public static bool operator !=(Vector a, Vector b) => !a.Equals(b);
        public bool Equals(Vector other) => (this - other).Magnitude < Accuracy.LinearResolution;
        public override bool Equals(object obj) => obj is Vector v && Equals(v);
        public override int GetHashCode() => 0;
        public override string ToString() => $"<{X}, {Y}, {Z}>";
    }

    public struct Direction : IEquatable<Direction>
    {
        private Direction(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Direction DirX => new Direction(1, 0, 0);
        public static Direction DirY => new Direction(0, 1, 0);
        public static Direction DirZ => new Direction(0, 0, 1);
        public Vector UnitVector => Vector.Create(X, Y, Z);

        public Direction ArbitraryPerpendicular
        {
            get
            {
                Vector u = UnitVector;
                Vector other = Math.Abs(X) < 0.9 ? Vector.Create(1, 0, 0) : Vector.Create(0, 1, 0);
                return Vector.Cross(u, other).Direction;
            }
        }

        public static Direction Create(double x, double y, double z)
        {
            double m = Math.Sqrt(x * x + y * y + z * z);
            return m > 0 ? new Direction(x / m, y / m, z / m) : new Direction(0, 0, 0);
        }

        public static Direction Create(Vector v) => Create(v.X, v.Y, v.Z);
        public static double Dot(Direction a, Direction b) => Vector.Dot(a.UnitVector, b.UnitVector);
        public static Vector Cross(Direction a, Direction b) => Vector.Cross(a.UnitVector, b.UnitVector);
        public static double Angle(Direction a, Direction b) => Vector.Angle(a.UnitVector, b.UnitVector);
        public bool IsParallel(Direction other) => Cross(this, other).Magnitude < Accuracy.AngularResolution;
        public bool IsPerpendicular(Direction other) => Math.Abs(Dot(this, other)) < Accuracy.AngularResolution;
        public static Direction operator -(Direction d) => new Direction(-d.X, -d.Y, -d.Z);
        public static Vector operator *(Direction d, double s) => d.UnitVector * s;
        public static Vector operator *(double s, Direction d) => d.UnitVector * s;
        public static Vector operator +(Direction a, Direction b) => a.UnitVector + b.UnitVector;
        public static Vector operator -(Direction a, Direction b) => a.UnitVector - b.UnitVector;
        public static bool operator ==(Direction a, Direction b) => a.Equals(b);
        public static bool operator !=(Direction a, Direction b) => !a.Equals(b);
        public static implicit operator Vector(Direction d) => d.UnitVector;
        public bool Equals(Direction other) => (UnitVector - other.UnitVector).Magnitude < Accuracy.AngularResolution;
        public override bool Equals(object obj) => obj is Direction d && Equals(d);
        public override int GetHashCode() => 0;
        public override string ToString() => $"<{X}, {Y}, {Z}>";
    }

    // Affine map: rows of the 3x3 part (M) and the translation (T); p' = M p + T.
    public struct Matrix : IEquatable<Matrix>
    {
        private readonly double[] m;

        private Matrix(double[] values)
        {
            m = values;
        }

        private double[] Values => m ?? new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
        public static Matrix Identity => new Matrix(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 });
        public Vector Translation => Vector.Create(Values[9], Values[10], Values[11]);
        public bool IsIdentity => Equals(Identity);
        public double this[int row, int column] => row < 3 && column < 3 ? Values[row * 3 + column] : row < 3 ? Values[9 + row] : column < 3 ? 0 : 1;

        public double Scale
        {
            get
            {
                var v = Values;
                return Vector.Create(v[0], v[3], v[6]).Magnitude;
            }
        }

        public static Matrix CreateTranslation(Vector t) => new Matrix(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, t.X, t.Y, t.Z });

        public static Matrix CreateRotation(Line axis, double angle)
        {
            Direction d = axis.Direction;
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c, x = d.X, y = d.Y, z = d.Z;
            var r = new Matrix(new double[]
            {
                t * x * x + c, t * x * y - s * z, t * x * z + s * y,
                t * x * y + s * z, t * y * y + c, t * y * z - s * x,
                t * x * z - s * y, t * y * z + s * x, t * z * z + c,
                0, 0, 0
            });
            Vector o = axis.Origin.Vector;
            return CreateTranslation(o) * r * CreateTranslation(-o);
        }

        public static Matrix CreateRotation(Frame frame, double angle) => CreateRotation(Line.Create(frame.Origin, frame.DirZ), angle);

        // Maps the world frame onto the given frame.
        public static Matrix CreateMapping(Frame frame)
        {
            Direction x = frame.DirX, y = frame.DirY, z = frame.DirZ;
            Point o = frame.Origin;
            return new Matrix(new double[] { x.X, y.X, z.X, x.Y, y.Y, z.Y, x.Z, y.Z, z.Z, o.X, o.Y, o.Z });
        }

        public static Matrix CreateMapping(Frame from, Frame to) => CreateMapping(to) * CreateMapping(from).Inverse;

        public Matrix Inverse
        {
            get
            {
                var a = Values;
                double det = a[0] * (a[4] * a[8] - a[5] * a[7]) - a[1] * (a[3] * a[8] - a[5] * a[6]) + a[2] * (a[3] * a[7] - a[4] * a[6]);
                if (det == 0)
                {
                    return Identity;
                }

                var i = new double[12];
                i[0] = (a[4] * a[8] - a[5] * a[7]) / det;
                i[1] = (a[2] * a[7] - a[1] * a[8]) / det;
                i[2] = (a[1] * a[5] - a[2] * a[4]) / det;
                i[3] = (a[5] * a[6] - a[3] * a[8]) / det;
                i[4] = (a[0] * a[8] - a[2] * a[6]) / det;
                i[5] = (a[2] * a[3] - a[0] * a[5]) / det;
                i[6] = (a[3] * a[7] - a[4] * a[6]) / det;
                i[7] = (a[1] * a[6] - a[0] * a[7]) / det;
                i[8] = (a[0] * a[4] - a[1] * a[3]) / det;
                i[9] = -(i[0] * a[9] + i[1] * a[10] + i[2] * a[11]);
                i[10] = -(i[3] * a[9] + i[4] * a[10] + i[5] * a[11]);
                i[11] = -(i[6] * a[9] + i[7] * a[10] + i[8] * a[11]);
                return new Matrix(i);
            }
        }

        public static Matrix operator *(Matrix p, Matrix q)
        {
            var a = p.Values;
            var b = q.Values;
            var r = new double[12];
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    r[row * 3 + col] = a[row * 3] * b[col] + a[row * 3 + 1] * b[3 + col] + a[row * 3 + 2] * b[6 + col];
                }

                r[9 + row] = a[row * 3] * b[9] + a[row * 3 + 1] * b[10] + a[row * 3 + 2] * b[11] + a[9 + row];
            }

            return new Matrix(r);
        }

        private Vector Rotate(double x, double y, double z)
        {
            var a = Values;
            return Vector.Create(a[0] * x + a[1] * y + a[2] * z, a[3] * x + a[4] * y + a[5] * z, a[6] * x + a[7] * y + a[8] * z);
        }

        public static Point operator *(Matrix m, Point p) => Point.Origin + m.Rotate(p.X, p.Y, p.Z) + m.Translation;
        public static Vector operator *(Matrix m, Vector v) => m.Rotate(v.X, v.Y, v.Z);
        public static Direction operator *(Matrix m, Direction d) => m.Rotate(d.X, d.Y, d.Z).Direction;
        public static Frame operator *(Matrix m, Frame f) => Frame.Create(m * f.Origin, m * f.DirX, m * f.DirY);
        public static bool operator ==(Matrix a, Matrix b) => a.Equals(b);
        public static bool operator !=(Matrix a, Matrix b) => !a.Equals(b);
        public bool Equals(Matrix other) => Values.Zip(other.Values, (x, y) => Math.Abs(x - y)).All(d => d < Accuracy.LinearResolution);
        public override bool Equals(object obj) => obj is Matrix o && Equals(o);
        public override int GetHashCode() => 0;
    }

    public sealed class Frame : IEquatable<Frame>
    {
        private Frame(Point origin, Direction dirX, Direction dirY, Direction dirZ)
        {
            Origin = origin;
            DirX = dirX;
            DirY = dirY;
            DirZ = dirZ;
        }

        public Point Origin { get; }
        public Direction DirX { get; }
        public Direction DirY { get; }
        public Direction DirZ { get; }
        public static Frame World => new Frame(Point.Origin, Direction.DirX, Direction.DirY, Direction.DirZ);

        // A frame used as a placement is the mapping from world axes onto it.
        public static implicit operator Matrix(Frame frame) => Matrix.CreateMapping(frame);
        public Line AxisX => Line.Create(Origin, DirX);
        public Line AxisY => Line.Create(Origin, DirY);
        public Line AxisZ => Line.Create(Origin, DirZ);

        public static Frame Create(Point origin, Direction dirX, Direction dirY)
        {
            Direction z = Direction.Cross(dirX, dirY).Direction;
            return new Frame(origin, dirX, Direction.Cross(z, dirX).Direction, z);
        }

        public static Frame Create(Point origin, Direction dirZ)
        {
            Direction x = dirZ.ArbitraryPerpendicular;
            return new Frame(origin, x, Direction.Cross(dirZ, x).Direction, dirZ);
        }

        public bool Equals(Frame other) => other != null && Origin == other.Origin && DirX == other.DirX && DirY == other.DirY;
        public override bool Equals(object obj) => Equals(obj as Frame);
        public override int GetHashCode() => 0;
    }

    public struct Interval : IEquatable<Interval>
    {
        public Interval(double start, double end)
        {
            Start = start;
            End = end;
        }

        public double Start { get; }
        public double End { get; }
        public double Span => End - Start;
        public double Middle => (Start + End) / 2;
        public bool IsEmpty => End < Start;
        public static Interval Create(double start, double end) => new Interval(start, end);
        public bool Contains(double value) => value >= Start - Accuracy.LinearResolution && value <= End + Accuracy.LinearResolution;
        public double Parameter(double proportion) => Start + proportion * Span;
        public static bool operator ==(Interval a, Interval b) => a.Equals(b);
        public static bool operator !=(Interval a, Interval b) => !a.Equals(b);
        public bool Equals(Interval other) => Accuracy.EqualLengths(Start, other.Start) && Accuracy.EqualLengths(End, other.End);
        public override bool Equals(object obj) => obj is Interval i && Equals(i);
        public override int GetHashCode() => 0;
    }

    public struct Box
    {
        private Box(Point min, Point max, bool isEmpty)
        {
            MinCorner = min;
            MaxCorner = max;
            mHasCorners = !isEmpty;
        }

        // Kept the other way round so that a default box is empty, as the host's is.
        private readonly bool mHasCorners;

        public Point MinCorner { get; }
        public Point MaxCorner { get; }
        public bool IsEmpty => !mHasCorners;
        public static Box Empty => new Box(Point.Origin, Point.Origin, true);
        public Point Center => Point.Origin + (MinCorner.Vector + MaxCorner.Vector) / 2;
        public Vector Size => MaxCorner - MinCorner;

        public static Box Create(Point a, Point b) => new Box(
            Point.Create(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z)),
            Point.Create(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z)), false);

        public static Box Create(params Point[] points) => Create((IEnumerable<Point>)points);

        public static Box Create(IEnumerable<Point> points)
        {
            var list = points.ToList();
            if (list.Count == 0)
            {
                return Empty;
            }

            return new Box(
                Point.Create(list.Min(p => p.X), list.Min(p => p.Y), list.Min(p => p.Z)),
                Point.Create(list.Max(p => p.X), list.Max(p => p.Y), list.Max(p => p.Z)), false);
        }

        public bool Contains(Point p) => ContainsPoint(p);

        public bool ContainsPoint(Point p) => !IsEmpty && p.X >= MinCorner.X - Accuracy.LinearResolution && p.Y >= MinCorner.Y - Accuracy.LinearResolution && p.Z >= MinCorner.Z - Accuracy.LinearResolution
            && p.X <= MaxCorner.X + Accuracy.LinearResolution && p.Y <= MaxCorner.Y + Accuracy.LinearResolution && p.Z <= MaxCorner.Z + Accuracy.LinearResolution;

        private Point[] Corners => new[]
        {
            MinCorner, Point.Create(MaxCorner.X, MinCorner.Y, MinCorner.Z), Point.Create(MaxCorner.X, MaxCorner.Y, MinCorner.Z), Point.Create(MinCorner.X, MaxCorner.Y, MinCorner.Z),
            Point.Create(MinCorner.X, MinCorner.Y, MaxCorner.Z), Point.Create(MaxCorner.X, MinCorner.Y, MaxCorner.Z), MaxCorner, Point.Create(MinCorner.X, MaxCorner.Y, MaxCorner.Z)
        };

        public static Box operator &(Box a, Box b)
        {
            if (a.IsEmpty || b.IsEmpty)
            {
                return Empty;
            }

            Point min = Point.Create(Math.Max(a.MinCorner.X, b.MinCorner.X), Math.Max(a.MinCorner.Y, b.MinCorner.Y), Math.Max(a.MinCorner.Z, b.MinCorner.Z));
            Point max = Point.Create(Math.Min(a.MaxCorner.X, b.MaxCorner.X), Math.Min(a.MaxCorner.Y, b.MaxCorner.Y), Math.Min(a.MaxCorner.Z, b.MaxCorner.Z));
            return min.X > max.X || min.Y > max.Y || min.Z > max.Z ? Empty : new Box(min, max, false);
        }

        public static Box operator |(Box a, Box b) => a.IsEmpty ? b : b.IsEmpty ? a : Create(a.MinCorner, a.MaxCorner, b.MinCorner, b.MaxCorner);
        public static Box operator |(Box a, Point p) => a.IsEmpty ? Create(p, p) : Create(a.MinCorner, a.MaxCorner, p);
        public static Box operator *(Matrix m, Box b) => b.IsEmpty ? b : Create(b.Corners.Select(c => m * c));
    }

    public class CurveEvaluation
    {
        public CurveEvaluation(Curve curve, double param)
        {
            Curve = curve;
            Param = param;
        }

        public Curve Curve { get; }
        public double Param { get; }
        public Point Point => Curve.PointAt(Param);
    }

    public class SurfaceEvaluation
    {
        public SurfaceEvaluation(Surface surface, PointUV param, Point point, Direction normal)
        {
            Surface = surface;
            Param = param;
            Point = point;
            Normal = normal;
        }

        public Surface Surface { get; }
        public PointUV Param { get; }
        public Point Point { get; }
        public Direction Normal { get; }
    }

    public abstract class Geometry
    {
        public Geometry CreateTransformedCopy(Matrix trans) => Transformed(trans);
        protected abstract Geometry Transformed(Matrix trans);
    }

    public class Separation
    {
        public Separation(Point pointA, Point pointB)
        {
            PointA = pointA;
            PointB = pointB;
        }

        public Point PointA { get; }
        public Point PointB { get; }
        public double Distance => (PointB - PointA).Magnitude;

        // Closest pair between two sampled point sets.
        public static Separation Closest(IEnumerable<Point> a, IEnumerable<Point> b)
        {
            var listB = b.ToList();
            Separation best = null;
            foreach (var p in a)
            {
                foreach (var q in listB)
                {
                    if (best == null || (q - p).Magnitude < best.Distance)
                    {
                        best = new Separation(p, q);
                    }
                }
            }

            return best ?? new Separation(Point.Origin, Point.Origin);
        }

        public static IEnumerable<Point> Sample(ITrimmedCurve curve, int count = 16) =>
            Enumerable.Range(0, count + 1).Select(i => curve.Geometry.PointAt(curve.Bounds.Parameter((double)i / count)));
    }

    public abstract class Curve : Geometry
    {
        public abstract Point PointAt(double param);
        public abstract double ParamOf(Point point);
        public CurveEvaluation Evaluate(double param) => new CurveEvaluation(this, param);
        public CurveEvaluation ProjectPoint(Point point) => new CurveEvaluation(this, ParamOf(point));
        public bool ContainsPoint(Point point) => (ProjectPoint(point).Point - point).Magnitude < Accuracy.LinearResolution;
        public virtual bool IsCoincident(Curve other) => other != null && other.GetType() == GetType() && Equals(other);
        public new Curve CreateTransformedCopy(Matrix trans) => (Curve)Transformed(trans);
    }

    public sealed class Line : Curve
    {
        private Line(Point origin, Direction direction)
        {
            Origin = origin;
            Direction = direction;
        }

        public Point Origin { get; }
        public Direction Direction { get; }
        public static Line Create(Point origin, Direction direction) => new Line(origin, direction);
        public static Line CreateThroughPoints(Point a, Point b) => new Line(a, (b - a).Direction);
        public override Point PointAt(double param) => Origin + Direction * param;
        public override double ParamOf(Point point) => Vector.Dot(point - Origin, Direction.UnitVector);
        protected override Geometry Transformed(Matrix trans) => new Line(trans * Origin, trans * Direction);
        public new Line CreateTransformedCopy(Matrix trans) => new Line(trans * Origin, trans * Direction);
        public override bool IsCoincident(Curve other) => other is Line l && l.Direction.IsParallel(Direction) && ContainsPoint(l.Origin);
        public override bool Equals(object obj) => obj is Line l && l.Origin == Origin && l.Direction == Direction;
        public override int GetHashCode() => 0;
    }

    public sealed class Circle : Curve
    {
        private Circle(Frame frame, double radius)
        {
            Frame = frame;
            Radius = radius;
        }

        public Frame Frame { get; }
        public double Radius { get; }
        public Line Axis => Line.Create(Frame.Origin, Frame.DirZ);
        public double Diameter => 2 * Radius;
        public static Circle Create(Frame frame, double radius) => new Circle(frame, radius);
        public override Point PointAt(double param) => Frame.Origin + Frame.DirX * (Radius * Math.Cos(param)) + Frame.DirY * (Radius * Math.Sin(param));

        public override double ParamOf(Point point)
        {
            Vector v = point - Frame.Origin;
            double a = Math.Atan2(Vector.Dot(v, Frame.DirY.UnitVector), Vector.Dot(v, Frame.DirX.UnitVector));
            return a < 0 ? a + 2 * Math.PI : a;
        }

        protected override Geometry Transformed(Matrix trans) => new Circle(trans * Frame, Radius * trans.Scale);
        public new Circle CreateTransformedCopy(Matrix trans) => new Circle(trans * Frame, Radius * trans.Scale);
        public override bool IsCoincident(Curve other) => other is Circle c && c.Frame.Origin == Frame.Origin && c.Frame.DirZ.IsParallel(Frame.DirZ) && Accuracy.EqualLengths(c.Radius, Radius);
        public override bool Equals(object obj) => obj is Circle c && c.Frame.Equals(Frame) && c.Radius == Radius;
        public override int GetHashCode() => 0;
    }

    // A degree-1 NURBS curve through its control points, parameterised by length along them.
    public sealed class NurbsCurve : Curve
    {
        private NurbsCurve(IEnumerable<Point> points)
        {
            Points = points.ToList();
        }

        public IList<Point> Points { get; }

        public override Point PointAt(double param)
        {
            double rest = param;
            for (int i = 1; i < Points.Count; i++)
            {
                double len = (Points[i] - Points[i - 1]).Magnitude;
                if (rest <= len || i == Points.Count - 1)
                {
                    return len == 0 ? Points[i - 1] : Points[i - 1] + (Points[i] - Points[i - 1]) * (rest / len);
                }

                rest -= len;
            }

            return Points.FirstOrDefault();
        }

        public override double ParamOf(Point point)
        {
            double best = double.MaxValue, param = 0, start = 0;
            for (int i = 1; i < Points.Count; i++)
            {
                Vector seg = Points[i] - Points[i - 1];
                double len = seg.Magnitude;
                double t = len == 0 ? 0 : Math.Max(0, Math.Min(len, Vector.Dot(point - Points[i - 1], seg / len)));
                double d = (PointAt(start + t) - point).Magnitude;
                if (d < best)
                {
                    best = d;
                    param = start + t;
                }

                start += len;
            }

            return param;
        }

        protected override Geometry Transformed(Matrix trans) => new NurbsCurve(Points.Select(p => trans * p));
        public static NurbsCurve CreateThroughPoints(IEnumerable<Point> points) => new NurbsCurve(points);
    }

    public sealed class Ellipse : Curve
    {
        private Ellipse(Frame frame, double majorRadius, double minorRadius)
        {
            Frame = frame;
            MajorRadius = majorRadius;
            MinorRadius = minorRadius;
        }

        public Frame Frame { get; }
        public double MajorRadius { get; }
        public double MinorRadius { get; }
        public static Ellipse Create(Frame frame, double majorRadius, double minorRadius) => new Ellipse(frame, majorRadius, minorRadius);
        public override Point PointAt(double param) => Frame.Origin + Frame.DirX * (MajorRadius * Math.Cos(param)) + Frame.DirY * (MinorRadius * Math.Sin(param));

        public override double ParamOf(Point point)
        {
            Vector v = point - Frame.Origin;
            double a = Math.Atan2(Vector.Dot(v, Frame.DirY.UnitVector) / MinorRadius, Vector.Dot(v, Frame.DirX.UnitVector) / MajorRadius);
            return a < 0 ? a + 2 * Math.PI : a;
        }

        protected override Geometry Transformed(Matrix trans) => new Ellipse(trans * Frame, MajorRadius * trans.Scale, MinorRadius * trans.Scale);
    }

    public sealed class PointCurve : Curve
    {
        private PointCurve(Point point)
        {
            Point = point;
        }

        public Point Point { get; }
        public static PointCurve Create(Point point) => new PointCurve(point);
        public override Point PointAt(double param) => Point;
        public override double ParamOf(Point point) => 0;
        protected override Geometry Transformed(Matrix trans) => new PointCurve(trans * Point);
    }

    public abstract class Surface : Geometry
    {
        public abstract SurfaceEvaluation ProjectPoint(Point point);
        public SurfaceEvaluation Evaluate(PointUV param) => EvaluateAt(param);
        protected abstract SurfaceEvaluation EvaluateAt(PointUV param);
        public bool ContainsPoint(Point point) => (ProjectPoint(point).Point - point).Magnitude < Accuracy.LinearResolution;
        public virtual bool IsCoincident(Surface other) => other != null && Equals(other);
        public new Surface CreateTransformedCopy(Matrix trans) => (Surface)Transformed(trans);
    }

    public sealed class Plane : Surface
    {
        private Plane(Frame frame)
        {
            Frame = frame;
        }

        public Frame Frame { get; }
        public static Plane PlaneXY => new Plane(Frame.World);
        public static Plane PlaneYZ => new Plane(Frame.Create(Point.Origin, Direction.DirY, Direction.DirZ));
        public static Plane PlaneZX => new Plane(Frame.Create(Point.Origin, Direction.DirZ, Direction.DirX));
        public static Plane Create(Frame frame) => new Plane(frame);

        public override SurfaceEvaluation ProjectPoint(Point point)
        {
            Vector v = point - Frame.Origin;
            double u = Vector.Dot(v, Frame.DirX.UnitVector), w = Vector.Dot(v, Frame.DirY.UnitVector);
            return new SurfaceEvaluation(this, PointUV.Create(u, w), Frame.Origin + Frame.DirX * u + Frame.DirY * w, Frame.DirZ);
        }

        protected override SurfaceEvaluation EvaluateAt(PointUV param) =>
            new SurfaceEvaluation(this, param, Frame.Origin + Frame.DirX * param.U + Frame.DirY * param.V, Frame.DirZ);

        public double SignedDistance(Point point) => Vector.Dot(point - Frame.Origin, Frame.DirZ.UnitVector);
        protected override Geometry Transformed(Matrix trans) => new Plane(trans * Frame);
        public new Plane CreateTransformedCopy(Matrix trans) => new Plane(trans * Frame);

        public bool TryIntersectLine(Line line, out Point point)
        {
            double denom = Vector.Dot(line.Direction.UnitVector, Frame.DirZ.UnitVector);
            point = Point.Origin;
            if (Math.Abs(denom) < Accuracy.AngularResolution)
            {
                return false;
            }

            // The hit is put onto the plane, so it lies in it exactly.
            point = ProjectPoint(line.PointAt(-SignedDistance(line.Origin) / denom)).Point;
            return true;
        }
        public override bool IsCoincident(Surface other) => other is Plane p && p.Frame.DirZ.IsParallel(Frame.DirZ) && Accuracy.LengthIsZero(SignedDistance(p.Frame.Origin));
        public override bool Equals(object obj) => obj is Plane p && p.Frame.Equals(Frame);
        public override int GetHashCode() => 0;
    }

    public interface ITrimmedCurve
    {
        Box GetBoundingBox(Matrix trans);
        Curve Geometry { get; }
        Interval Bounds { get; }
        Point StartPoint { get; }
        Point EndPoint { get; }
        double Length { get; }
        bool IsReversed { get; }
        CurveEvaluation ProjectPoint(Point point);
        T GetGeometry<T>() where T : Curve;
        Separation GetClosestSeparation(ITrimmedCurve other);
    }

    public class CurveSegment : ITrimmedCurve
    {
        protected CurveSegment(Curve geometry, Interval bounds, bool isReversed = false)
        {
            Geometry = geometry;
            Bounds = bounds;
            IsReversed = isReversed;
        }

        public Curve Geometry { get; }
        public Interval Bounds { get; }
        public bool IsReversed { get; }
        public T GetGeometry<T>() where T : Curve => Geometry as T;
        /// <summary>
        /// This stub samples each curve at 17 evenly spaced parameters and keeps the closest of the
        /// 289 sample pairs, so the separation is only approximate. The host instead finds the true
        /// closest points between the two curves.
        /// </summary>
        public Separation GetClosestSeparation(ITrimmedCurve other) => Separation.Closest(Separation.Sample(this), Separation.Sample(other));
        public Point StartPoint => Geometry.PointAt(IsReversed ? Bounds.End : Bounds.Start);
        public Point EndPoint => Geometry.PointAt(IsReversed ? Bounds.Start : Bounds.End);
        /// <summary>
        /// For a curve that is not a circle or a line, this stub returns the straight distance
        /// between the end points. The host returns the length measured along the curve.
        /// </summary>
        public double Length => Geometry is Circle c ? Math.Abs(Bounds.Span) * c.Radius : Geometry is Line ? Math.Abs(Bounds.Span) : (EndPoint - StartPoint).Magnitude;
        public Point MidPoint => Geometry.PointAt(Bounds.Middle);
        public static CurveSegment Create(Curve geometry, Interval bounds) => new CurveSegment(geometry, bounds);
        public static CurveSegment Create(Curve geometry, Interval bounds, bool isReversed) => new CurveSegment(geometry, bounds, isReversed);
        public static CurveSegment Create(Point start, Point end) => new CurveSegment(Line.CreateThroughPoints(start, end), Interval.Create(0, (end - start).Magnitude));
        public static CurveSegment Create(Circle circle) => new CurveSegment(circle, Interval.Create(0, 2 * Math.PI));

        public static CurveSegment Create(ITrimmedCurve curve) => new CurveSegment(curve.Geometry, curve.Bounds, curve.IsReversed);

        // An arc's parameter is taken a turn either way too, so arcs whose bounds pass the zero angle project right.
        public CurveEvaluation ProjectPoint(Point point)
        {
            double t = Geometry.ParamOf(point);
            var turns = Geometry is Circle ? new[] { t, t - 2 * Math.PI, t + 2 * Math.PI } : new[] { t };
            return turns.Select(p => new CurveEvaluation(Geometry, Math.Max(Bounds.Start, Math.Min(Bounds.End, p))))
                .OrderBy(e => (e.Point - point).Magnitude).First();
        }

        public CurveSegment CreateTransformedCopy(Matrix trans) => new CurveSegment(Geometry.CreateTransformedCopy(trans), Bounds, IsReversed);

        /// <summary>
        /// This stub builds the box from just 9 sampled points, so part of an arc that bulges
        /// between two samples can fall outside the box. The host's bounding box encloses the whole
        /// trimmed curve.
        /// </summary>
        public Box GetBoundingBox(Matrix trans)
        {
            var points = Enumerable.Range(0, 9).Select(i => trans * Geometry.PointAt(Bounds.Parameter(i / 8.0)));
            return Box.Create(points);
        }
    }

    public class Profile
    {
        public Profile(Plane plane, IEnumerable<ITrimmedCurve> boundary)
        {
            Plane = plane;
            Boundary = boundary.ToList();
            if (!IsClosed(Boundary))
            {
                throw new ArgumentException("The boundary of a profile must be closed.");
            }
        }

        // The host refuses an open boundary: each end point of its curves meets another end.
        internal static bool IsClosed(ICollection<ITrimmedCurve> boundary)
        {
            var ends = boundary.SelectMany(c => new[] { c.StartPoint, c.EndPoint }).ToList();
            return ends.All(p => ends.Count(q => (q - p).Magnitude <= Accuracy.LinearResolution) > 1);
        }

        public Plane Plane { get; }
        public IList<ITrimmedCurve> Boundary { get; }

        public static Profile operator *(Matrix m, Profile p) =>
            new Profile(p.Plane?.CreateTransformedCopy(m), p.Boundary.Select(c => (ITrimmedCurve)CurveSegment.Create(c).CreateTransformedCopy(m)));
    }

    // A rectangle of the given width (along the plane's U) and height, centred at a plane point and turned by an angle.
    public class RectangleProfile : Profile
    {
        public RectangleProfile(Plane plane, double width, double height, PointUV center, double angle)
            : base(plane, Sides(plane, width, height, center, angle))
        {
        }

        private static IEnumerable<ITrimmedCurve> Sides(Plane plane, double width, double height, PointUV center, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            var p = new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) }
                .Select(k => plane.Evaluate(PointUV.Create(center.U + (k.Item1 * width / 2) * c - (k.Item2 * height / 2) * s, center.V + (k.Item1 * width / 2) * s + (k.Item2 * height / 2) * c)).Point)
                .ToArray();
            return Enumerable.Range(0, 4).Select(i => (ITrimmedCurve)CurveSegment.Create(p[i], p[(i + 1) % 4]));
        }
    }

    public struct LineSegment
    {
        public LineSegment(Point start, Point end)
        {
            Start = start;
            End = end;
        }

        public Point Start { get; }
        public Point End { get; }
    }

    public class PolylineOptions
    {
    }

    public class HatchBoundary
    {
        private HatchBoundary(IEnumerable<Profile> profiles)
        {
            Profiles = profiles.ToList();
        }

        public IList<Profile> Profiles { get; }
        public static HatchBoundary Create(IEnumerable<Profile> profiles, PolylineOptions options) => new HatchBoundary(profiles);

        // Parallel lines at the angle, spaced apart, through the start point, clipped to the boundary
        // polygons (even-odd rule); one list of segments per line.
        public IEnumerable<IEnumerable<LineSegment>> HatchParallel(PointUV start, double angle, double spacing)
        {
            var result = new List<IEnumerable<LineSegment>>();
            if (Profiles.Count == 0 || spacing <= 0)
            {
                return result;
            }

            Plane plane = Profiles[0].Plane;
            var edges = Profiles.SelectMany(p => p.Boundary).SelectMany(c =>
            {
                var pts = Separation.Sample(c, c.Geometry is Line ? 1 : 16).Select(pt => plane.ProjectPoint(pt).Param).ToList();
                return pts.Zip(pts.Skip(1), (a, b) => Tuple.Create(a, b));
            }).ToList();
            double du = Math.Cos(angle), dv = Math.Sin(angle), nu = -dv, nv = du;
            var offsets = edges.SelectMany(e => new[] { e.Item1, e.Item2 }).Select(p => (p.U - start.U) * nu + (p.V - start.V) * nv).ToList();
            int first = (int)Math.Ceiling(offsets.Min() / spacing), last = (int)Math.Floor(offsets.Max() / spacing);
            for (int k = first; k <= last; k++)
            {
                double d = k * spacing;
                var hits = new List<double>();
                foreach (var e in edges)
                {
                    double o1 = (e.Item1.U - start.U) * nu + (e.Item1.V - start.V) * nv - d, o2 = (e.Item2.U - start.U) * nu + (e.Item2.V - start.V) * nv - d;
                    if ((o1 < 0) != (o2 < 0))
                    {
                        double t = o1 / (o1 - o2);
                        double u = e.Item1.U + t * (e.Item2.U - e.Item1.U), v = e.Item1.V + t * (e.Item2.V - e.Item1.V);
                        hits.Add((u - start.U) * du + (v - start.V) * dv);
                    }
                }

                hits.Sort();
                var segments = new List<LineSegment>();
                for (int i = 0; i + 1 < hits.Count; i += 2)
                {
                    Func<double, Point> at = t => plane.Evaluate(PointUV.Create(start.U + t * du + d * nu, start.V + t * dv + d * nv)).Point;
                    segments.Add(new LineSegment(at(hits[i]), at(hits[i + 1])));
                }

                if (segments.Count > 0)
                {
                    result.Add(segments);
                }
            }

            return result;
        }
    }

    public enum LocationPoint
    {
        TopLeft,
        Center,
        LeftCenter,
        RightCenter,
        MidCenter,
        UC,
        BottomCenter,
        TopCenter,
        MiddleRight
    }

    public class DatumGeom
    {
        public DatumGeom(Plane geometry)
        {
            Geometry = geometry;
        }

        public Plane Geometry { get; }
        public T GetGeometry<T>() where T : Surface => Geometry as T;
    }
}
