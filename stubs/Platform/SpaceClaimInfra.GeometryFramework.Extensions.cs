// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions
{
    public static class TcDesignFaceExtensions
    {
        // The face across the sheet: the one the part's sheet-metal aspect pairs with it.
        public static DesignFace GetOppositeFace(this DesignFace face) => face?.Parent?.Parent?.SheetMetal?.GetOppositeFace(face);
    }

    public static class TcEdgeExtensions
    {
        public static DesignEdge GetDesignEdge(this Edge edge) => Tc2DProcessingHelper.GetDesignEdge(edge);

        public static Loop GetConnectedEdgesLoop(this DesignEdge edge, out bool isOuterLoop)
        {
            var loop = Tc2DProcessingHelper.GetConnectedEdgesLoop(edge, out _);
            isOuterLoop = loop != null && loop.IsOuter;
            return loop;
        }

        // The edge of the opposite face that lies nearest to this edge's middle.
        public static DesignEdge GetOppositeEdge(this DesignEdge edge)
        {
            var opposite = edge.Faces.Select(f => f.GetOppositeFace()).FirstOrDefault(f => f != null);
            var middle = edge.Shape.Geometry.PointAt(edge.Shape.Bounds.Middle);
            return opposite?.Edges.OrderBy(e => (e.Shape.ProjectPoint(middle).Point - middle).Magnitude).FirstOrDefault();
        }
    }

    public static class TcLoopExtensions
    {
        // A loop is closed when each edge ends where the next one starts.
        public static bool IsClosedLoop(this Loop loop) =>
            loop != null && loop.Edges.Any() && loop.Edges.Select((e, i) => new { e, next = loop.Edges[(i + 1) % loop.Edges.Count] })
                .All(p => Touch(p.e, p.next));

        public static Tuple<Point, Point> GetExtremeEndPointsOfLoop(this Loop loop) => loop == null || !loop.Edges.Any() ? null : Tc2DProcessingHelper.GetExtremeEndPointsOfLoop(loop);

        private static bool Touch(Edge a, Edge b) =>
            new[] { a.StartPoint, a.EndPoint }.Any(p => new[] { b.StartPoint, b.EndPoint }.Any(q => (p - q).Magnitude <= Accuracy.LinearResolution));
    }
}
