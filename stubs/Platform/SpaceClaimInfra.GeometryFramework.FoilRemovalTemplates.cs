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
        // in the frame's XY plane turned by Orientation.
        public static IEnumerable<CurveSegment> GetFoilRemovalProfile(TsFoilRemovalProfileData data, TcAffineFrame frame)
        {
            if (data.Quantity < 1 || data.Height <= 0 || data.Angle <= 0 || data.Angle >= Math.PI / 2)
            {
                throw new TcFoilRemovalException("Foil removal profile needs a positive height, a quantity of at least one and an angle between 0 and 90 degrees.");
            }
            double flank = data.Height * Math.Tan(data.Angle);
            var points = new List<Point> { Point.Origin, Point.Create(flank, data.Height, 0), Point.Create(2 * flank, 0, 0) };
            var place = Matrix.CreateMapping(frame.Frame ?? Frame.World) * Matrix.CreateRotation(Frame.World.AxisZ, data.Orientation);
            return points.Zip(points.Skip(1), (a, b) => CurveSegment.Create(place * a, place * b)).ToList();
        }

        public static void ImprintCurves(IEnumerable<ITrimmedCurve> connectedCurves, IEnumerable<DesignFace> faces, Te2DProcessType processType)
        {
            foreach (var part in faces.Where(f => f != null).Select(f => f.Parent.Parent).Distinct())
            {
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
