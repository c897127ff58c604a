// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    internal static class TcCurveMath
    {
        public static bool Touch(ITrimmedCurve a, ITrimmedCurve b) =>
            new[] { a.StartPoint, a.EndPoint }.Any(p => (p - b.StartPoint).Magnitude <= Accuracy.LinearResolution || (p - b.EndPoint).Magnitude <= Accuracy.LinearResolution);

        private static bool Near(Point a, Point b) => (a - b).Magnitude <= Accuracy.LinearResolution;

        // Same stretch of curve: same ends (either way round) and the same mid point.
        public static bool Same(ITrimmedCurve a, ITrimmedCurve b) =>
            (Near(a.StartPoint, b.StartPoint) && Near(a.EndPoint, b.EndPoint) || Near(a.StartPoint, b.EndPoint) && Near(a.EndPoint, b.StartPoint))
            && Near(CurveSegment.Create(a).MidPoint, CurveSegment.Create(b).MidPoint);

        // The curves reachable from the seeds through shared end points; a curve that is a seed over again is not added.
        public static List<T> Connected<T>(IEnumerable<T> seeds, IEnumerable<T> all, Func<T, ITrimmedCurve> shape)
        {
            var result = seeds.ToList();
            var rest = all.Where(c => !result.Any(r => Equals(r, c) || Same(shape(r), shape(c)))).ToList();
            for (int i = 0; i < result.Count; i++)
            {
                var touching = rest.Where(c => Touch(shape(result[i]), shape(c))).ToList();
                result.AddRange(touching);
                rest.RemoveAll(touching.Contains);
            }
            return result;
        }
    }

    public static class Tc2DProcessingUtility
    {
        // The faces of the anchor face's side of the sheet, reached over shared edges: a face touching the opposite face of
        // one already reached is a thickness face and is not entered. The anchor face is among them; bend (non-planar)
        // faces are walked through and given back only with includeBendFaces.
        public static IEnumerable<DesignFace> GetConnectedFaces(DesignFace anchorFace, bool includeBendFaces = true)
        {
            var aspect = anchorFace.Parent.Parent.SheetMetal;
            var result = new List<DesignFace> { anchorFace };
            for (int i = 0; i < result.Count; i++)
            {
                var opposites = result.Select(f => aspect?.GetOppositeFace(f)).Where(f => f != null).ToList();
                result.AddRange(result[i].AdjacentFaces.Where(f => !result.Contains(f) && !opposites.Contains(f) && !f.AdjacentFaces.Any(opposites.Contains)).ToList());
            }
            return includeBendFaces ? result : result.Where(f => f.Shape.GetGeometry<Plane>() != null).ToList();
        }

        public static IEnumerable<DesignCurve> GetAllCurvesInPart()
        {
            var part = Window.ActiveWindow?.Document?.MainPart;
            return part == null ? Enumerable.Empty<DesignCurve>() : part.Curves.Concat(part.Components.SelectMany(c => c.Template.Curves)).ToList();
        }

        public static IEnumerable<Point> GetCurveEndpoints(IEnumerable<ITrimmedCurve> curves) => curves.SelectMany(c => new[] { c.StartPoint, c.EndPoint });

        // Length-weighted mean of the curves' mid points.
        public static Point GetCentreOfGravity(IEnumerable<ITrimmedCurve> curves)
        {
            var segments = curves.Select(CurveSegment.Create).ToList();
            double length = segments.Sum(s => s.Length);
            if (length <= 0)
            {
                return Point.Origin;
            }
            var sum = segments.Aggregate(Vector.Create(0, 0, 0), (v, s) => v + s.MidPoint.Vector * s.Length);
            return Point.Origin + sum / length;
        }

        public static void DeleteDesignCurves(IEnumerable<IDocObject> curves, IEnumerable<ITrimmedCurve> connectedCurves)
        {
            var shapes = connectedCurves.ToList();
            foreach (var curve in curves.OfType<DesignCurve>().Where(c => shapes.Any(s => s.Equals(c.Shape) || (TcCurveMath.Touch(s, c.Shape) && (s.StartPoint - c.Shape.StartPoint).Magnitude + (s.EndPoint - c.Shape.EndPoint).Magnitude <= Accuracy.LinearResolution))).ToList())
            {
                curve.Delete();
            }
        }

        // A profile is a hole when its edges make an inner loop of the face.
        public static bool IsProfileAHole(IEnumerable<Edge> edges, DesignFace face, ISheetMetalAspect aspect)
        {
            var shapes = edges.ToList();
            return face.Shape.Loops.Any(l => !l.IsOuter && shapes.All(l.Edges.Contains));
        }

        // Open contours of the part's curves: the end points used by one curve only.
        public static IEnumerable<Ts2DImportErrorInfo> GetImportErrors(Part part) => GetImportErrors(part.Curves.Select(c => c.Shape));

        public static IEnumerable<Ts2DImportErrorInfo> GetImportErrors(IEnumerable<ITrimmedCurve> sketch)
        {
            var curves = sketch.ToList();
            var ends = curves.SelectMany(c => new[] { c.StartPoint, c.EndPoint }).ToList();
            var open = ends.Where(p => ends.Count(q => (q - p).Magnitude <= Accuracy.LinearResolution) == 1).ToList();
            return open.Any() ? new[] { new Ts2DImportErrorInfo { MarkerPoints = open, TrimmedCurves = curves.Where(c => open.Contains(c.StartPoint) || open.Contains(c.EndPoint)).ToList() } } : new Ts2DImportErrorInfo[0];
        }

        // Gives a 2D part its sheet: the closed profiles of its curves become a planar body of the given thickness, the widest
        // profile its outer loop and the others its inner loops (holes).
        public static bool ThickenUpPart(Part part, TsReNotchSettings notchSettings, string rawMaterialName, string rawMaterialValue, double thickness)
        {
            var curves = part.Curves.Select(c => c.Shape).ToList();
            if (!curves.Any() || GetImportErrors(part).Any())
            {
                return false;
            }
            var box = TcGeometry.GetBoundingBox(curves);
            var plane = Plane.Create(Frame.Create(Point.Create(0, 0, box.MinCorner.Z), Direction.DirX, Direction.DirY));
            var loops = new List<List<ITrimmedCurve>>();
            for (var rest = curves; rest.Any(); rest = rest.Except(loops.Last()).ToList())
            {
                loops.Add(TcCurveMath.Connected(new[] { rest[0] }, rest, c => c));
            }
            var body = new Body();
            body.AddFace(plane, loops.OrderByDescending(l => TcGeometry.GetBoundingBox(l).Size.Magnitude).Select(l => l.Select(body.AddEdge).ToList()).ToList());
            DesignBody.Create(part, part.Name, body);
            part.MakeSheetMetal(thickness);
            part.SetTextAttribute(TcModelerPart.RawMaterialAttribute, rawMaterialName);
            part.SetTextAttribute(TcModelerPart.MaterialAttribute, rawMaterialValue);
            return true;
        }
    }

    public static class Tc2DProcessingHelper
    {
        public static SheetMetalAspect SheetMetalAspect =>
            new TcActiveComponentHelper().GetActiveComponent()?.Template.SheetMetal ?? Window.ActiveWindow?.Document?.MainPart?.SheetMetal;

        public static IEnumerable<DesignCurve> GetConnectedCurves(IEnumerable<DesignCurve> seeds, IEnumerable<DesignCurve> curves) => TcCurveMath.Connected(seeds, curves, c => c.Shape);
        public static IEnumerable<ITrimmedCurve> GetConnectedCurves(IEnumerable<ITrimmedCurve> seeds, IEnumerable<ITrimmedCurve> curves) => TcCurveMath.Connected(seeds, curves, c => c);

        public static DesignEdge GetDesignEdge(Edge edge) => edge == null ? null : DesignBody.GetDesignBody(edge.Body)?.GetDesignEdge(edge);

        public static Loop GetConnectedEdgesLoop(DesignEdge edge, out bool isEdgeNotConnected)
        {
            var loop = edge.Shape.Faces.SelectMany(f => f.Loops).FirstOrDefault(l => l.Edges.Contains(edge.Shape));
            isEdgeNotConnected = loop == null;
            return loop;
        }

        public static Tuple<Point, Point> GetExtremeEndPointsOfLoop(Loop loop) => Tuple.Create(loop.Edges.First().StartPoint, loop.Edges.Last().EndPoint);

        // The sheet's planar faces that have an opposite face.
        public static IEnumerable<DesignFace> GetReferenceFaces(SheetMetalAspect aspect)
        {
            if (aspect == null)
            {
                throw new Exceptions.TcSheetPartGeometryException(Exceptions.TeSheetGeometryExceptionType.PartNotCompatibleWithSheetMetal);
            }
            return aspect.Owner.Bodies.SelectMany(b => b.Faces).Where(f => f.Shape.GetGeometry<Plane>() != null && aspect.GetOppositeFace(f) != null).ToList();
        }
    }



    public class TcCurveWrapper
    {
        public TcCurveWrapper(ITrimmedCurve curve) { TrimmedCurve = curve; }
        public ITrimmedCurve TrimmedCurve { get; }
    }

    public class TsCuttingGeometry
    {
        public IList<TcCurveWrapper> ValidTemplateGeometry { get; } = new List<TcCurveWrapper>();
        public IList<TcCurveWrapper> InvalidTemplateGeometry { get; } = new List<TcCurveWrapper>();
        public IList<TcCurveWrapper> DiscardedTemplateGeometry { get; } = new List<TcCurveWrapper>();
    }

    // Lays a template on a plane and combines it with the closed contour drawn there. Both are split where they cross, and
    // a piece is kept by whether its middle lies inside the other's region: a union keeps what lies outside the other, an
    // intersection what lies inside it, a complement (the drawn region less the template) the template inside the drawn
    // region and the drawn contour outside the template. An open template leaves the drawn contour as it is; the other
    // options lay the template as it is.
    public static class Tc2DTemplateCreator
    {
        private const int ChordsPerCurvedPiece = 64;

        public static IEnumerable<DesignCurve> Create2DTemplate(Te2DTemplateCreationOption option, IEnumerable<TsProfileContour> contours, IDatumPlane plane, bool isOpen)
        {
            var datum = plane?.Master as DatumPlane;
            if (datum == null)
            {
                return Enumerable.Empty<DesignCurve>();
            }
            var template = contours.SelectMany(c => c.ContourCurves).Select(c => (ITrimmedCurve)c.Curve).ToList();
            var drawn = datum.Curves.ToList();
            if (!TryGetKeptSides(option, isOpen, out bool templateInside, out bool? drawnInside))
            {
                return template.Select(c => DesignCurve.Create(datum, c)).ToList();
            }
            var drawnShapes = drawn.Select(c => c.Shape).ToList();
            var frame = datum.Shape.Geometry.Frame;
            if (drawnInside.HasValue)
            {
                var drawnPieces = Split(drawnShapes, template, drawnInside.Value, frame);
                for (int i = 0; i < drawn.Count; i++)
                {
                    if (drawnPieces[i].Any(p => !p.Item2))
                    {
                        drawn[i].Delete();
                        drawnPieces[i].Where(p => p.Item2).ToList().ForEach(p => DesignCurve.Create(datum, p.Item1));
                    }
                }
            }
            return Split(template, drawnShapes, templateInside, frame).SelectMany(p => p).Where(p => p.Item2).Select(p => DesignCurve.Create(datum, p.Item1)).ToList();
        }

        // Template pieces in the plane that the option keeps are valid, those it drops discarded, curves off the plane invalid.
        public static TsCuttingGeometry GetCuttingGeometryForRendering(Te2DTemplateCreationOption option, IEnumerable<ITrimmedCurve> curves, IDatumPlane plane, bool isOpen, out bool hasLimits)
        {
            var result = new TsCuttingGeometry();
            var datum = plane?.Master as DatumPlane;
            var geometry = datum?.Shape.Geometry;
            var inPlane = new List<ITrimmedCurve>();
            foreach (var curve in curves)
            {
                if (geometry == null || (geometry.ContainsPoint(curve.StartPoint) && geometry.ContainsPoint(curve.EndPoint)))
                {
                    inPlane.Add(curve);
                }
                else
                {
                    result.InvalidTemplateGeometry.Add(new TcCurveWrapper(curve));
                }
            }
            var drawn = datum?.Curves.Select(c => c.Shape).ToList() ?? new List<ITrimmedCurve>();
            bool combined = TryGetKeptSides(option, isOpen, out bool templateInside, out _);
            foreach (var piece in combined ? Split(inPlane, drawn, templateInside, geometry?.Frame ?? Frame.World).SelectMany(p => p) : inPlane.Select(c => Tuple.Create((ITrimmedCurve)c, true)))
            {
                (piece.Item2 ? result.ValidTemplateGeometry : result.DiscardedTemplateGeometry).Add(new TcCurveWrapper(piece.Item1));
            }
            hasLimits = curves.Any();
            return result;
        }

        // Which side of the other region the template's and the drawn contour's pieces are kept on (no drawn side: left alone).
        private static bool TryGetKeptSides(Te2DTemplateCreationOption option, bool isOpen, out bool templateInside, out bool? drawnInside)
        {
            switch (option)
            {
                case Te2DTemplateCreationOption.Dies:
                    templateInside = false;
                    drawnInside = false;
                    break;
                case Te2DTemplateCreationOption.HoleContour:
                case Te2DTemplateCreationOption.Intersection:
                case Te2DTemplateCreationOption.AddToSheetMetalPartWithIntersection:
                    templateInside = true;
                    drawnInside = true;
                    break;
                case Te2DTemplateCreationOption.Stamp:
                case Te2DTemplateCreationOption.Complement:
                case Te2DTemplateCreationOption.AddToSheetMetalPartWithComplement:
                    templateInside = true;
                    drawnInside = false;
                    break;
                default:
                    templateInside = false;
                    drawnInside = null;
                    return false;
            }
            if (isOpen)
            {
                drawnInside = null;
            }
            return true;
        }

        // Each curve split where it crosses the others, every piece marked whether it lies on the kept side of their region.
        private static List<List<Tuple<ITrimmedCurve, bool>>> Split(IList<ITrimmedCurve> curves, IList<ITrimmedCurve> others, bool keepInside, Frame frame)
        {
            var region = others.SelectMany(Chords).Select(e => Tuple.Create(Local(frame, e.Item1), Local(frame, e.Item2))).ToList();
            return curves.Select(curve =>
            {
                var cuts = Chords(curve).SelectMany(chord => region.Select(edge => Crossing(chord, edge, frame)).Where(s => s.HasValue)
                    .Select(s => chord.Item1 + (chord.Item2 - chord.Item1) * s.Value))
                    .Select(p => curve.Geometry.ParamOf(p))
                    .Where(t => t > curve.Bounds.Start + Accuracy.LinearResolution && t < curve.Bounds.End - Accuracy.LinearResolution)
                    .OrderBy(t => t);
                var ends = new[] { curve.Bounds.Start }.Concat(cuts).Concat(new[] { curve.Bounds.End }).ToList();
                return ends.Zip(ends.Skip(1), (a, b) => (ITrimmedCurve)CurveSegment.Create(curve.Geometry, Interval.Create(a, b)))
                    .Where(piece => piece.Length > Accuracy.LinearResolution).Select(piece => Tuple.Create(piece, Inside(Local(frame, ((CurveSegment)piece).MidPoint), region) == keepInside)).ToList();
            }).ToList();
        }

        internal static IEnumerable<Tuple<Point, Point>> Chords(ITrimmedCurve curve)
        {
            int count = curve.Geometry is Line ? 1 : ChordsPerCurvedPiece;
            var points = Enumerable.Range(0, count + 1).Select(i => curve.Geometry.PointAt(curve.Bounds.Parameter((double)i / count))).ToList();
            return points.Zip(points.Skip(1), Tuple.Create);
        }

        // A point in the plane's own x and y.
        private static PointUV Local(Frame frame, Point point) =>
            PointUV.Create(Vector.Dot(point - frame.Origin, frame.DirX.UnitVector), Vector.Dot(point - frame.Origin, frame.DirY.UnitVector));

        // How far along a chord it crosses an edge of the other region, if it does.
        private static double? Crossing(Tuple<Point, Point> chord, Tuple<PointUV, PointUV> edge, Frame frame)
        {
            PointUV a = Local(frame, chord.Item1), b = Local(frame, chord.Item2);
            double rx = b.U - a.U, ry = b.V - a.V, qx = edge.Item2.U - edge.Item1.U, qy = edge.Item2.V - edge.Item1.V;
            double wx = edge.Item1.U - a.U, wy = edge.Item1.V - a.V, denominator = rx * qy - ry * qx;
            if (Math.Abs(denominator) < 1e-18)
            {
                return null;
            }
            double s = (wx * qy - wy * qx) / denominator, u = (wx * ry - wy * rx) / denominator;
            return s >= 0 && s <= 1 && u >= 0 && u <= 1 ? s : (double?)null;
        }

        // Even-odd rule: a ray along +x from the point crosses the region's boundary an odd number of times.
        private static bool Inside(PointUV point, IEnumerable<Tuple<PointUV, PointUV>> region) =>
            region.Count(e => (e.Item1.V > point.V) != (e.Item2.V > point.V)
                && point.U < e.Item1.U + (point.V - e.Item1.V) * (e.Item2.U - e.Item1.U) / (e.Item2.V - e.Item1.V)) % 2 == 1;
    }
}

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    using SpaceClaim.Api.V16.Display;

    public static class TcFoilRemovalHelper
    {
        private static readonly string[] OptionCommands =
        {
            "FoilRemovalSetOrientationLabelCmd", "FoilRemovalSetOrientationCmd", "FoilRemovalSetQtyLabelCmd", "FoilRemovalSetQtyCmd",
            "FoilRemovalSetHeightLabelCmd", "FoilRemovalSetHeightCmd", "FoilRemovalSetAngleLabelCmd", "FoilRemovalSetAngleCmd",
            "FoilRemovalSetUpperRadiusLabelCmd", "FoilRemovalSetUpperRadiusCmd", "FoilRemovalSetLowerRadiusLabelCmd", "FoilRemovalSetLowerRadiusCmd",
            "FoilRemovalEnableIntersectionCmd"
        };

        public static void EnableAllOptionsCommands()
        {
            foreach (var name in OptionCommands)
            {
                var command = Command.GetCommand(name);
                if (command != null)
                {
                    command.IsVisible = true;
                    command.IsEnabled = true;
                }
            }
        }

        // The default placement mode is the checked tool guide.
        public static void SetToolGuidesCommandState()
        {
            foreach (var name in new[] { "FoilRemovalDefaultOptionCommand", "FoilRemovalDefinePatternCommand", "FoilRemovalJustAttributeCommand" })
            {
                var command = Command.GetCommand(name);
                if (command != null)
                {
                    command.IsChecked = name == "FoilRemovalDefaultOptionCommand";
                }
            }
        }

        // The profile crosses a curve where a piece of it meets the curve away from both ends: a profile that ends on the curve
        // or whose roots stand on it only touches it. Curved pieces are followed by chords.
        public static bool AreProfilesIntersecting(IEnumerable<CurveSegment> profile, IEnumerable<ITrimmedCurve> curves)
        {
            var others = curves.ToList();
            return profile.Any(piece => others.Any(curve =>
            {
                var ends = new[] { piece.StartPoint, piece.EndPoint, curve.StartPoint, curve.EndPoint };
                return Tc2DTemplateCreator.Chords(piece).Any(a => Tc2DTemplateCreator.Chords(curve).Any(b => Crossing(a, b) is Point p && ends.All(e => (e - p).Magnitude > Accuracy.LinearResolution)));
            }));
        }

        // Where two chords meet (their closest points coincide within both), if they do.
        private static Point? Crossing(Tuple<Point, Point> a, Tuple<Point, Point> b)
        {
            Vector r = a.Item2 - a.Item1, q = b.Item2 - b.Item1, w = b.Item1 - a.Item1;
            double rr = Vector.Dot(r, r), qq = Vector.Dot(q, q), rq = Vector.Dot(r, q), d = rr * qq - rq * rq;
            if (d <= 1e-12 * rr * qq)
            {
                return null;
            }
            double s = (Vector.Dot(w, r) * qq - Vector.Dot(w, q) * rq) / d, u = (Vector.Dot(w, r) * rq - Vector.Dot(w, q) * rr) / d;
            double sTolerance = Accuracy.LinearResolution / Math.Sqrt(rr), uTolerance = Accuracy.LinearResolution / Math.Sqrt(qq);
            Point p = a.Item1 + r * s;
            return s >= -sTolerance && s <= 1 + sTolerance && u >= -uTolerance && u <= 1 + uTolerance && (b.Item1 + q * u - p).Magnitude <= Accuracy.LinearResolution ? p : (Point?)null;
        }

        public static IEnumerable<Graphic> GetCurveGraphics(IEnumerable<CurveSegment> curves, GraphicStyle style) =>
            curves.Select(c => Graphic.Create(style, new Primitive[] { CurvePrimitive.Create(c) }));

        // Moves the profile's start onto the point of the selected curve nearest to the picked point.
        public static Vector GetTranslationVector(Point pickedPoint, IWireCurve selectedCurve, Point profileStart) =>
            selectedCurve == null ? pickedPoint - profileStart : CurveSegment.Create(selectedCurve.Shape).ProjectPoint(pickedPoint).Point - profileStart;

        public static Point GetReferencePointForReadout(IEnumerable<IDesignEdge> edges, IDesignFace face) =>
            edges.Select(e => e.Shape.StartPoint).DefaultIfEmpty(TcSpaceClaimFaceUtils.GetFaceCenterPoint(face)).First();

        public static Point GetReferencePointForReadout(IEnumerable<IDesignCurve> curves, Frame frame) =>
            curves.Select(c => c.Shape.StartPoint).DefaultIfEmpty(frame.Origin).First();

        private static IEnumerable<DesignFace> PlanarFaces(Component component) =>
            component?.Template.Bodies.SelectMany(b => b.Faces).Where(f => f.Shape.GetGeometry<Plane>() != null) ?? Enumerable.Empty<DesignFace>();

        // The planar face of the active part that contains the point, one in the section plane first (a point on the
        // sheet's edge is on a side face too).
        public static IDesignFace GetSketcherDesignFace(Point point, Plane sectionPlane)
        {
            var component = new TcActiveComponentHelper().GetActiveComponent();
            return PlanarFaces(component).Where(f => f.Shape.ContainsPoint(point))
                .OrderBy(f => sectionPlane != null && sectionPlane.IsCoincident(f.Shape.Geometry) ? 0 : 1).FirstOrDefault();
        }

        public static IDesignFace GetSketcherDesignFace(Component component, Plane sectionPlane) =>
            PlanarFaces(component).FirstOrDefault(f => sectionPlane == null || sectionPlane.IsCoincident(f.Shape.Geometry)) ?? PlanarFaces(component).FirstOrDefault();

        public static IDesignFace GetSketcherDesignFace(Component component, Plane sectionPlane, Point point) =>
            PlanarFaces(component).FirstOrDefault(f => f.Shape.ContainsPoint(point)) ?? GetSketcherDesignFace(component, sectionPlane);

        public static IDesignFace GetSketcherDesignFace(Component component, Plane sectionPlane, IEnumerable<ITrimmedCurve> curves) =>
            PlanarFaces(component).FirstOrDefault(f => curves.All(c => f.Shape.Geometry.ContainsPoint(c.StartPoint))) ?? GetSketcherDesignFace(component, sectionPlane);
    }
}
