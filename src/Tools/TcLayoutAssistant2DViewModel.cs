/*
 * Finds sketch curves that touch end to end in the active main part, copies chosen curves into a
 * new part, and deletes the source curves. When copying, curves that share one datum plane stay
 * together on a single copied plane. The neighbour search compares a curve's start and end points
 * with those of every curve directly in the main part and on its datum planes.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Layout assistant on sketch curves; curves are neighbours when an end of one meets an end of
    /// the other.
    /// </summary>
    public class TcLayoutAssistant2DViewModel : TcLayoutAssistantViewModelBase
    {
        /// <summary>
        /// Two ends closer than this distance count as meeting, so rounding noise in endpoints
        /// doesn't break a chain of curves.
        /// </summary>
        private const double Tolerance = 1e-8;

        protected override bool IsSupported(IDocObject docObject) => docObject?.Master is DesignCurve;

        protected override IEnumerable<IDocObject> GetNeighbours(IDocObject docObject)
        {
            var curve = (DesignCurve)docObject.Master;
            var ends = Ends(curve).ToList();
            // Checks all four start/end pairings, so curves meeting start-to-start or end-to-end
            // are neighbours too. The curve itself is excluded by reference.
            return AllCurves().Where(c => c != curve && Ends(c).Any(p => ends.Any(e => (p - e).Magnitude < Tolerance)));
        }

        /// <summary>Recreates the curves in the new part, on a copy of their datum plane if they have one.</summary>
        protected override void CopyInto(Part newPart, string name, IList<IDocObject> objects)
        {
            // Maps each source plane to its copy, so three curves on one plane, for example, land
            // on one new plane rather than three.
            var datumPlanes = new Dictionary<DatumPlane, DatumPlane>();
            foreach (var curve in objects.Select(o => (DesignCurve)o.Master))
            {
                var sourcePlane = curve.Parent as DatumPlane;
                // Curves without a datum plane as parent are recreated directly in the new part.
                if (sourcePlane == null)
                {
                    DesignCurve.Create(newPart, curve.Shape);
                    continue;
                }

                DatumPlane plane;
                if (!datumPlanes.TryGetValue(sourcePlane, out plane))
                {
                    plane = DatumPlane.Create(newPart, name, sourcePlane.Shape.GetGeometry<Plane>());
                    datumPlanes.Add(sourcePlane, plane);
                }

                DesignCurve.Create(plane, curve.Shape);
            }
        }

        protected override void DeleteSource(IList<IDocObject> objects)
        {
            foreach (var curve in objects.Select(o => (DesignCurve)o.Master))
            {
                curve.Delete();
            }
        }

        private static IEnumerable<Point> Ends(DesignCurve curve)
        {
            yield return curve.Shape.StartPoint;
            yield return curve.Shape.EndPoint;
        }

        private static IEnumerable<DesignCurve> AllCurves()
        {
            var part = Window.ActiveWindow?.Document?.MainPart;
            // Yields nothing when there is no active window, document or main part.
            return part == null ? Enumerable.Empty<DesignCurve>() : part.Curves.Concat(part.DatumPlanes.SelectMany(p => p.Curves));
        }
    }
}
