// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16.Geometry;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public static class TcAccuracy
    {
        public const double LengthTolerance = Accuracy.LinearResolution;
        public const double AngleTolerance = Accuracy.AngularResolution;

        public static int CompareLengths(double a, double b) => Compare(a, b, LengthTolerance);
        public static int CompareAngles(double a, double b) => Compare(a, b, AngleTolerance);
        public static bool EqualLengths(double a, double b) => CompareLengths(a, b) == 0;
        public static bool EqualLengthsWithTolerence(double a, double b, double tolerance) => Compare(a, b, tolerance) == 0;
        public static bool IsLengthZero(double a) => CompareLengths(a, 0) == 0;
        public static bool AngleIsNegative(double angle) => CompareAngles(angle, 0) < 0;
        public static double ConvertDegreeToRadians(double degree) => degree * Math.PI / 180.0;
        public static double ConvertRadiansToDegrees(double radians) => radians * 180.0 / Math.PI;

        private static int Compare(double a, double b, double tolerance) => Math.Abs(a - b) <= tolerance ? 0 : (a < b ? -1 : 1);
    }

    public class TcPosition
    {
        public TcPosition(double x, double y, double z) { Point = Point.Create(x, y, z); }
        public TcPosition(Point point) { Point = point; }
        public static TcPosition Origin => new TcPosition(Point.Origin);
        public Point Point { get; }
        public double X => Point.X;
        public double Y => Point.Y;
        public double Z => Point.Z;
        public override bool Equals(object obj) => obj is TcPosition p && (p.Point - Point).Magnitude <= TcAccuracy.LengthTolerance;
        public override int GetHashCode() => 0;
    }

    public class TcTransform
    {
        public TcTransform(Matrix matrix) { Matrix = matrix; }
        public static TcTransform Identity => new TcTransform(Matrix.Identity);
        public Matrix Matrix { get; }
        public Matrix GetMatrix() => Matrix;
        public static TcPosition operator *(TcTransform transform, TcPosition position) => new TcPosition(transform.Matrix * position.Point);
    }

    public class TcBoundingBox
    {
        public TcBoundingBox(Box box) { Box = box; }
        public Box Box { get; }
        public TcPosition GetMinCorner() => new TcPosition(Box.MinCorner);
        public TcPosition GetMaxCorner() => new TcPosition(Box.MaxCorner);
        public TcPosition GetCenter() => new TcPosition(Box.Center);
    }

    public class TcSeparation
    {
        public TcSeparation(TcPosition pointA, TcPosition pointB) { PointA = pointA; PointB = pointB; }
        public TcPosition PointA { get; }
        public TcPosition PointB { get; }
        public double Distance => (PointA.Point - PointB.Point).Magnitude;
    }

    public class TdCommandTask
    {
        public TdCommandTask(Action action) { Action = action; }
        public Action Action { get; }
    }

    public static class TcKernel
    {
        public static void Execute(string commandSetting, TdCommandTask task) => Execute(commandSetting, task.Action);
        public static void Execute(string commandSetting, Action action) => SpaceClaim.Api.V16.WriteBlock.ExecuteTask(commandSetting, () => action());

        public static void ExecuteAndRollback(Action action) => action();
    }
}

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public class TcGeometryException : System.Exception
    {
        public TcGeometryException(string message) : base(message)
        {
        }

        public TcGeometryException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public class TcAffineFrame
    {
        public TcAffineFrame(SpaceClaim.Api.V16.Geometry.Frame frame) { Frame = frame; }
        public SpaceClaim.Api.V16.Geometry.Frame Frame { get; }

        // Without a frame the world axes stand.
        public Direction DirX => Frame?.DirX ?? Direction.DirX;
        public Direction DirY => Frame?.DirY ?? Direction.DirY;
    }
}
