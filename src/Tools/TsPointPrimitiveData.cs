/*
 * Groups an optional color, a placement point and a radius describing a point primitive.
 */
namespace Valdano.DradaRio.BoostDesign.Tools
{
    using System.Drawing;
    using SpaceClaim.Api.V16.Geometry;

    public struct TsPointPrimitiveData
    {
        public Color? PrimitiveColor { get; set; }

        public SpaceClaim.Api.V16.Geometry.Point PlacementPoint { get; set; }

        public double Radius { get; set; }
    }
}
