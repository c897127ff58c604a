/*
 * Stores a full circle reported as a 2D import error, with its center, radius, orientation flag
 * and a transform, and turns it into a SpaceClaim curve segment. Instances are built either
 * directly by the factory or from a serialization container, and TtngSerialize writes the same
 * four keys that the container constructor reads back. CreateTrimmedCurve places the circle in a
 * frame at the center and applies the stored mapping matrix.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using System;
using Direction = SpaceClaim.Api.V16.Geometry.Direction;
using Frame = SpaceClaim.Api.V16.Geometry.Frame;
using Matrix = SpaceClaim.Api.V16.Geometry.Matrix;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using Vector = SpaceClaim.Api.V16.Geometry.Vector;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.Common.TtngSerializerInterface;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public class Tc2DImportErrorElementCircle : Ti2DImportErrorElement, TiSerializable
    {
        /// <summary>
        /// These key strings must match between TtngSerialize and the container constructor, or
        /// stored values will not be found when reading.
        /// </summary>
        private const string CENTER_POINT = "Center";
        private const string RADIUS = "Radius";
        private const string CLOCKWISE = "Clockwise";
        private const string MAPPING = "mapping";

        public TcPosition Center { get; private set; }
        public double Radius { get; private set; }

        /// <summary>
        /// Builds the same fixed identifier on every call, so all circle instances report one type
        /// id.
        /// </summary>
        public Guid TypeGuid { get { return new Guid("06EEC9B8-CA74-4594-8029-9351028E9388"); } }

        public Guid InstanceGuid { get; set; }
        public TcTransform Mapping { get; private set; }
        public bool Clockwise { get; private set; }

        public Tc2DImportErrorElementCircle(TcPosition centerPoint, double arcRadius, bool isArcOrientationClockwise, TcTransform mapping)
        {
            Center = centerPoint;
            Radius = arcRadius;
            Clockwise = isArcOrientationClockwise;
            Mapping = mapping;
        }

        public Tc2DImportErrorElementCircle(TiSerializationContainer container)
        {
            container.RegisterElement(this);
            Center = container.GetObject<TcPosition>(CENTER_POINT);
            Radius = container.GetDouble(RADIUS);
            Clockwise = container.GetBoolean(CLOCKWISE);
            Mapping = container.GetObject<TcTransform>(MAPPING);
        }

        public void TtngSerialize(TiSerializationContainer container)
        {
            container.AddValue(CENTER_POINT, Center);
            container.AddValue(RADIUS, Radius);
            container.AddValue(CLOCKWISE, Clockwise);
            container.AddValue(MAPPING, Mapping);
        }

        public ITrimmedCurve CreateTrimmedCurve()
        {
            // The frame uses the fixed X and Y directions, so before mapping the circle lies in a
            // plane parallel to XY through the center.
            Frame frame = Frame.Create(Center.Point, Direction.DirX, Direction.DirY);
            var interval = Interval.Create(0, 2 * Math.PI);
            // The matrix is applied to the frame rather than to the finished curve, and the
            // interval 0 to 2π makes the segment one full closed turn.
            return CurveSegment.Create(Circle.Create(Mapping.GetMatrix() * frame, Radius), interval);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Tc2DImportErrorElementCircle tcToCompare = obj as Tc2DImportErrorElementCircle;

            if (tcToCompare == null)
            {
                return false;
            }

            // Centers must match exactly, while radii are compared with the TcAccuracy length
            // tolerance, so two radii that differ only by rounding can still count as equal.
            return Center.Point == tcToCompare.Center.Point && TcAccuracy.EqualLengths(Radius, tcToCompare.Radius) && Clockwise == tcToCompare.Clockwise;
        }

        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
