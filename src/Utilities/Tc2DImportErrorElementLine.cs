/*
 * Stores a straight line segment reported as a 2D import error, with start and end positions and a
 * transform, and rebuilds it as a SpaceClaim curve segment. The container constructor reads the
 * same three keys that TtngSerialize writes. Equality treats a segment and its reverse as the
 * same.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Curve = SpaceClaim.Api.V16.Geometry.Curve;
using Matrix = SpaceClaim.Api.V16.Geometry.Matrix;

using System;

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.Common.TtngSerializerInterface;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public class Tc2DImportErrorElementLine : Ti2DImportErrorElement, TiSerializable
    {
        private const string START_POINT = "Start";
        private const string END_POINT = "End";
        private const string MAPPING = "Mapping";

        public TcPosition Start { get; private set; }
        public TcPosition End { get; private set; }
        public TcTransform Mapping { get; private set; }

        public Guid TypeGuid { get { return new Guid("54C96BD0-E4F0-42BE-87CE-9B79B3E70771"); } }

        public Guid InstanceGuid { get; set; }

        public Tc2DImportErrorElementLine(TcPosition startPoint, TcPosition endPoint, TcTransform mapping)
        {
            Start = startPoint;
            End = endPoint;
            Mapping = mapping;
        }

        /// <summary>
        /// Each value is read under the key that TtngSerialize writes, so renaming a key constant
        /// affects both reading and writing.
        /// </summary>
        public Tc2DImportErrorElementLine(TiSerializationContainer container)
        {
            container.RegisterElement(this);
            Start = container.GetObject<TcPosition>(START_POINT);
            End = container.GetObject<TcPosition>(END_POINT);
            Mapping = container.GetObject<TcTransform>(MAPPING);
        }

        public void TtngSerialize(TiSerializationContainer container)
        {
            container.AddValue(START_POINT, Start);
            container.AddValue(END_POINT, End);
            container.AddValue(MAPPING, Mapping);
        }

        public ITrimmedCurve CreateTrimmedCurve()
        {
            // Both end points are mapped by the transform before the segment is built, so the
            // segment lies in mapped coordinates.
            return CurveSegment.Create((Mapping.GetMatrix() * Start.Point), (Mapping.GetMatrix() * End.Point));
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Tc2DImportErrorElementLine tcToCompare = obj as Tc2DImportErrorElementLine;

            if (tcToCompare == null)
            {
                return false;
            }

            // The test ignores direction: start (0,0,0) to end (1,0,0) equals start (1,0,0) to end
            // (0,0,0), and points must match exactly.
            return Start.Point == tcToCompare.Start.Point && End.Point == tcToCompare.End.Point ||
                   Start.Point == tcToCompare.End.Point && End.Point == tcToCompare.Start.Point;
        }

        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
