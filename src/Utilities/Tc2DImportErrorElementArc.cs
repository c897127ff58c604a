/*
 * Holds a 2D arc as start, end and center positions, a radius, an orientation flag and a mapping
 * transform, and rebuilds it as a trimmed circular curve. A serialization container can store and
 * restore all six values under fixed keys. CreateTrimmedCurve turns the start and end positions
 * into angles around the center, builds a circle in a frame at the center with the mapping
 * applied, and trims it to the interval between those angles.
 */
using System;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Frame = SpaceClaim.Api.V16.Geometry.Frame;
using Direction = SpaceClaim.Api.V16.Geometry.Direction;
using Circle = SpaceClaim.Api.V16.Geometry.Circle;
using Interval = SpaceClaim.Api.V16.Geometry.Interval;
using CurveSegment = SpaceClaim.Api.V16.Geometry.CurveSegment;
using ITrimmedCurve = SpaceClaim.Api.V16.Geometry.ITrimmedCurve;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public class Tc2DImportErrorElementArc : Ti2DImportErrorElement, TiSerializable
    {
        #region TiSerializable
        /// <summary>
        /// These keys are shared by the container constructor and TtngSerialize, so renaming one
        /// breaks reading values stored under the old name.
        /// </summary>
        private const string START_POINT = "Start";
        private const string END_POINT = "End";
        private const string CENTER_POINT = "Center";
        private const string RADIUS = "Radius";
        private const string CLOCKWISE = "Clockwise";
        private const string MAPPING = "mapping";

        public Tc2DImportErrorElementArc(TcPosition startPoint, TcPosition endPoint, TcPosition centerPoint, double arcRadius, bool isArcOrientationClockwise, TcTransform mapping)
        {
            Start = startPoint;
            End = endPoint;
            Center = centerPoint;
            Radius = arcRadius;
            Clockwise = isArcOrientationClockwise;
            Mapping = mapping;
        }

        /// <summary>
        /// Restores the arc by reading each value back under the same key TtngSerialize used to
        /// write it, after registering this instance with the container.
        /// </summary>
        public Tc2DImportErrorElementArc(TiSerializationContainer container)
        {
            container.RegisterElement(this);
            Start = container.GetObject<TcPosition>(START_POINT);
            End = container.GetObject<TcPosition>(END_POINT);
            Center = container.GetObject<TcPosition>(CENTER_POINT);
            Radius = container.GetDouble(RADIUS);
            Clockwise = container.GetBoolean(CLOCKWISE);
            Mapping = container.GetObject<TcTransform>(MAPPING);
        }

        public void TtngSerialize(TiSerializationContainer container)
        {
            container.AddValue(START_POINT, Start);
            container.AddValue(END_POINT, End);
            container.AddValue(CENTER_POINT, Center);
            container.AddValue(RADIUS, Radius);
            container.AddValue(CLOCKWISE, Clockwise);
            container.AddValue(MAPPING, Mapping);
        }

        public TcPosition Start { get; private set; }
        public TcPosition End { get; private set; }
        public TcPosition Center { get; private set; }
        public double Radius { get; private set; }
        public TcTransform Mapping { get; private set; }
        /// <summary>
        /// A fixed identifier, the same for every instance, unlike InstanceGuid, which is settable
        /// per instance.
        /// </summary>
        public Guid TypeGuid { get { return new Guid("9F0C7943-D8C1-49E3-9FE7-F9F24C0EB942"); } }
        public Guid InstanceGuid { get; set; }
        #endregion

        /// <summary>
        /// Atan2 gives an angle in (-π, π], which is shifted into [0, 2π); for example, a start
        /// point straight below the center gives -π/2, which becomes 3π/2.
        /// </summary>
        public double GetStartAngle()
        {
            double startAngle = Math.Atan2(Start.Y - Center.Y, Start.X - Center.X);
            if (startAngle < 0.0)
                startAngle += 2 * Math.PI;
            return startAngle;
        }

        public double GetEndAngle()
        {
            double endAngle = Math.Atan2(End.Y - Center.Y, End.X - Center.X);
            if (endAngle < 0.0)
                endAngle += 2 * Math.PI;
            return endAngle;
        }

        public bool Clockwise { get; private set; }
        public SpaceClaim.Api.V16.Geometry.ITrimmedCurve CreateTrimmedCurve()
        {
            // The frame's axes are the global X and Y, so angle 0 points along +X from the center
            // before the mapping moves the frame.
            var spaceClaimFrame = Frame.Create(Center.Point, Direction.DirX, Direction.DirY);
            Interval interval;
            CurveSegment item = null;
            if (Clockwise == true)
            {
                // The interval is always laid out from the lower to the higher angle, so for a
                // clockwise arc the end angle leads; with start 0 and end π/2, the interval is
                // [π/2, 2π], a sweep of 3π/2.
                double spanStart = GetEndAngle();
                double spanEnd = GetStartAngle();
                if (spanEnd < spanStart)
                    spanEnd += 2 * Math.PI;
                interval = SpaceClaim.Api.V16.Geometry.Interval.Create(spanStart, spanEnd);
                // Both branches apply the mapping transform to the frame.
                item = CurveSegment.Create(Circle.Create(Mapping.GetMatrix() * spaceClaimFrame, Radius), interval, true);
            }
            else
            {
                // Counterclockwise arcs run from start to end, and the end is raised by 2π when
                // the arc crosses angle 0.
                double spanStart = GetStartAngle();
                double spanEnd = GetEndAngle();
                if (spanEnd < spanStart)
                    spanEnd += 2 * Math.PI;
                interval = Interval.Create(spanStart, spanEnd);
                item = CurveSegment.Create(Circle.Create(Mapping.GetMatrix() * spaceClaimFrame, Radius), interval, false);
            }
            return item;
        }

        /// <summary>
        /// Radii match within TcAccuracy's length tolerance, while start and end points must match
        /// exactly; Center and Mapping are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            Tc2DImportErrorElementArc errorElementArc = obj as Tc2DImportErrorElementArc;
            if (errorElementArc == null)
                return false;

            return TcAccuracy.EqualLengths(Radius, errorElementArc.Radius)
                && Start.Point == errorElementArc.Start.Point
                && End.Point == errorElementArc.End.Point
                && Clockwise == errorElementArc.Clockwise;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
