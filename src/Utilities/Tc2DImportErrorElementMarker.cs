/*
 * Stores a single marker point for a 2D import error together with its transform, and supports the
 * same serialization round trip as the line and circle elements.
 */
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

using System;

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.Common.TtngSerializerInterface;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public class Tc2DImportErrorElementMarker : Ti2DImportErrorElement, TiSerializable
    {
        /// <summary>
        /// These key strings are what TtngSerialize writes and what the container constructor reads
        /// back.
        /// </summary>
        private const string MARKER_POSITION = "MARKER_POSITION";
        private const string MAPPING = "mapping";

        public TcPosition MarkerPosition { get; private set; }

        public Guid TypeGuid { get { return new Guid("BB2D55C3-00A8-4604-A9CD-A06CFA58CFE0"); } }

        public Guid InstanceGuid { get; set; }

        public TcTransform Mapping { get; private set; }

        public Tc2DImportErrorElementMarker(TcPosition markerPosition, TcTransform mapping)
        {
            MarkerPosition = markerPosition;
            Mapping = mapping;
        }

        public Tc2DImportErrorElementMarker(TiSerializationContainer container)
        {
            container.RegisterElement(this);
            MarkerPosition = container.GetObject<TcPosition>(MARKER_POSITION);
            Mapping = container.GetObject<TcTransform>(MAPPING);
        }

        public void TtngSerialize(TiSerializationContainer container)
        {
            container.AddValue(MARKER_POSITION, MarkerPosition);
            container.AddValue(MAPPING, Mapping);
        }

        /// <summary>
        /// A marker has no curve, so this always returns null and callers must handle a null curve.
        /// </summary>
        public SpaceClaim.Api.V16.Geometry.ITrimmedCurve CreateTrimmedCurve()
        {
            return null;
        }
    }
}
