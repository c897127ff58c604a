// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates
{
    public class TsFoilRemovalProfileData
    {
        public TsFoilRemovalProfileData()
        {
        }

        public TsFoilRemovalProfileData(double height, double angle, double upperRadius, double lowerRadius, int quantity, double orientation)
        {
            Height = height;
            Angle = angle;
            UpperRadius = upperRadius;
            LowerRadius = lowerRadius;
            Quantity = quantity;
            Orientation = orientation;
        }

        public double Height { get; set; }
        public double Angle { get; set; }
        public double UpperRadius { get; set; }
        public double LowerRadius { get; set; }
        public int Quantity { get; set; }
        public double Orientation { get; set; }
    }

    public class TcFoilRemovalException : Exception
    {
        public TcFoilRemovalException(string message) : base(message)
        {
        }
    }


    public static class TcCreateFoilRemovalProfile
    {
        public const string ProcessTypeAttribute = "PROCESS_TYPE";

        // One period of the profile (the tool chains Quantity copies): a tooth of the given height whose flanks lean by Angle,
        // its apex rounded by UpperRadius and its roots by LowerRadius (half a root at each end, so that chained copies meet
        // at the bottom of the root), in the frame's XY plane turned by Orientation. The height runs from the bottom of the
        // roots to the top of the apex.
        public static IEnumerable<CurveSegment> GetFoilRemovalProfile(TsFoilRemovalProfileData data, TcAffineFrame frame)
        {
            if (data.Quantity < 1 || data.Height <= 0 || data.Angle <= 0 || data.Angle >= Math.PI / 2)
            {
                throw new TcFoilRemovalException("Foil removal profile needs a positive height, a quantity of at least one and an angle between 0 and 90 degrees.");
            }
            double sin = Math.Sin(data.Angle), cos = Math.Cos(data.Angle), lower = data.LowerRadius, upper = data.UpperRadius;
            // Each rounding takes (1 - sin) of its radius from the height; the flanks need what is left.
            double flankHeight = data.Height - (lower + upper) * (1 - sin);
            if (lower < 0 || upper < 0 || flankHeight < 0)
            {
                throw new TcFoilRemovalException("The upper and lower radius of the foil removal profile do not fit its height.");
            }
            double apex = (lower + upper) * cos + flankHeight * Math.Tan(data.Angle);
            var rootStart = Point.Create(lower * cos, lower * (1 - sin), 0);
            var apexStart = Point.Create(apex - upper * cos, data.Height - upper * (1 - sin), 0);
            var pieces = new List<CurveSegment>();
            if (lower > 0)
            {
                pieces.Add(CurveSegment.Create(Circle.Create(Frame.Create(Point.Create(0, lower, 0), Direction.DirX, Direction.DirY), lower), Interval.Create(1.5 * Math.PI, 2 * Math.PI - data.Angle)));
            }
            if (flankHeight > Accuracy.LinearResolution)
            {
                pieces.Add(CurveSegment.Create(rootStart, apexStart));
            }
            if (upper > 0)
            {
                pieces.Add(CurveSegment.Create(Circle.Create(Frame.Create(Point.Create(apex, data.Height - upper, 0), Direction.DirX, Direction.DirY), upper), Interval.Create(data.Angle, Math.PI - data.Angle), true));
            }
            if (flankHeight > Accuracy.LinearResolution)
            {
                pieces.Add(CurveSegment.Create(Point.Create(2 * apex - apexStart.X, apexStart.Y, 0), Point.Create(2 * apex - rootStart.X, rootStart.Y, 0)));
            }
            if (lower > 0)
            {
                pieces.Add(CurveSegment.Create(Circle.Create(Frame.Create(Point.Create(2 * apex, lower, 0), Direction.DirX, Direction.DirY), lower), Interval.Create(Math.PI + data.Angle, 1.5 * Math.PI)));
            }
            var place = Matrix.CreateMapping(frame.Frame ?? Frame.World) * Matrix.CreateRotation(Frame.World.AxisZ, data.Orientation);
            return pieces.Select(c => c.CreateTransformedCopy(place)).ToList();
        }

        // Imprinting replaces the part's curves that the imprinted ones lie on.
        public static void ImprintCurves(IEnumerable<ITrimmedCurve> connectedCurves, IEnumerable<DesignFace> faces, Te2DProcessType processType)
        {
            foreach (var part in faces.Where(f => f != null).Select(f => f.Parent.Parent).Distinct())
            {
                foreach (var replaced in part.Curves.Where(c => connectedCurves.Any(s => TcCurveMath.Same(s, c.Shape))).ToList())
                {
                    replaced.Delete();
                }
                foreach (var curve in connectedCurves)
                {
                    DesignCurve.Create(part, curve).SetTextAttribute(ProcessTypeAttribute, processType.ToString());
                }
            }
        }

        public static void ImprintCurves(IEnumerable<ITrimmedCurve> connectedCurves, IEnumerable<CurveSegment> profile, IEnumerable<DesignFace> faces) =>
            ImprintCurves(connectedCurves.Concat(profile.Cast<ITrimmedCurve>()).ToList(), faces, Te2DProcessType.Foil_Removal);
    }
}
