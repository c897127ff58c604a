// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework._2DCompare;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    // How a sketch frame is oriented on its face: along the plane's normal (the value the punch tool passes for it).
    public static class SketcherPlaneOption
    {
        public const int PlaneNormalDirection = 1;
    }

    public static class TcSpaceClaimCurveUtils
    {
        public static Point GetMidPoint(ITrimmedCurve curve) => CurveSegment.Create(curve).MidPoint;
    }

    public static class TcSpaceClaimVisibilityUtils
    {
        public static void SetVisible(IDocObject part, bool visible) => (part?.Master as DocObject)?.SetVisibility(null, visible);
    }

    public static class Tc2DCoPlanarityChecker
    {
        public static bool IsCoPlanar(IEnumerable<CurveSegment> curves, Plane plane) =>
            plane != null && curves.All(c => plane.ContainsPoint(c.StartPoint) && plane.ContainsPoint(c.EndPoint) && plane.ContainsPoint(c.MidPoint));
    }

    // Reads the drawings (GEO files) form templates and processing templates are kept in.
    public static class TcSpaceClaim2DFormatConverter
    {
        public static TcSheetMetalModel Read2DFormProfileTemplate(string path) => TcGeoFile.Read(File.ReadAllText(path));

        // A parametric template's text names its parameters; each is replaced by its value before reading.
        public static TcSheetMetalModel Read2DFormProfileTemplate(string path, IDictionary<string, string> parameters)
        {
            var text = File.ReadAllText(path);
            foreach (var p in parameters ?? new Dictionary<string, string>())
            {
                text = text.Replace("{" + p.Key + "}", p.Value);
            }
            return TcGeoFile.Read(text);
        }

        public static string Read2DProcessingTemplate(string path) => File.ReadAllText(path);

        // A cut tool's outline from its type and sizes (millimetres): round or of one size (diameter), square (side), oblong or
        // rectangle (length x width).
        public static TcSheetMetalModel GetCutToolContour(int toolType, double value1, double value2, double value3, double value4, double value5, double value6, double angle, double offset)
        {
            var model = new TcSheetMetalModel();
            var contour = new TcContour { Kind = TeContourKind.Outer };
            var type = (TeCutToolType)toolType;
            double l = value1, w = value2;
            if (type == TeCutToolType.eRoundPunch || (w <= 0 && l > 0))
            {
                contour.Elements.Add(new TcCircleElement { Center = new TsGeoPoint(0, 0), Radius = l / 2 });
            }
            else if (type == TeCutToolType.eOblongPunch || type == TeCutToolType.Oblong)
            {
                double r = Math.Min(l, w) / 2, h = Math.Max(l, w) / 2 - r;
                contour.Elements.Add(new TcLineElement { Start = new TsGeoPoint(-h, -r), End = new TsGeoPoint(h, -r) });
                contour.Elements.Add(new TcArcElement { Start = new TsGeoPoint(h, -r), End = new TsGeoPoint(h, r), Center = new TsGeoPoint(h, 0) });
                contour.Elements.Add(new TcLineElement { Start = new TsGeoPoint(h, r), End = new TsGeoPoint(-h, r) });
                contour.Elements.Add(new TcArcElement { Start = new TsGeoPoint(-h, r), End = new TsGeoPoint(-h, -r), Center = new TsGeoPoint(-h, 0) });
            }
            else if (l > 0)
            {
                double a = l / 2, b = (type == TeCutToolType.eSquarePunch ? l : w) / 2;
                var corners = new[] { new TsGeoPoint(-a, -b), new TsGeoPoint(a, -b), new TsGeoPoint(a, b), new TsGeoPoint(-a, b) };
                contour.Elements.AddRange(corners.Select((p, i) => (TiContourElement)new TcLineElement { Start = p, End = corners[(i + 1) % 4] }));
            }
            if (contour.Elements.Any())
            {
                model.AllContours.Add(contour);
            }
            return model;
        }
    }

    // A SpaceClaim script cannot be run by the host stand-in: no profile is read and the script is reported as not run.
    public static class TcSpaceClaimProfileReader
    {
        public static IEnumerable<TcCurveElement> ReadProfile(string path, TeFormTemplateFileType fileType, out bool isScriptRun)
        {
            isScriptRun = false;
            return Enumerable.Empty<TcCurveElement>();
        }
    }

    // The host stand-in reads no document files: a template document must already be open (found by its path).
    public static class TcSpaceClaimInternalDocLoader
    {
        public static Document Load(string path) =>
            Document.AllDocuments.FirstOrDefault(d => string.Equals(d.Path, path, StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException("The document is not open in the CAD host: " + path);
    }

    public static class TcSpaceClaimFormUtils
    {
        public const string CrossSectionAttribute = "FORM_CROSS_SECTION";

        public static TeFormingProfile GetFormProfile(SheetMetalForm form) =>
            form?.Profile == null ? TeFormingProfile.UNKNOWN : TcSpaceClaimUtils.TryGetFormingProfile(form.Profile.Boundary, form.Profile.Plane.Frame);

        public static IEnumerable<DesignCurve> CreateProfileCrossSection(TeFormCrossSection crossSection, IEnumerable<ITrimmedCurve> boundary, Part part, bool keep)
        {
            var curves = boundary.Select(c => DesignCurve.Create(part, c)).ToList();
            curves.ForEach(c => c.SetTextAttribute(CrossSectionAttribute, crossSection.ToString()));
            return curves;
        }

        // The form cut by the vertical planes through the plane's origin along its X (depth) and Y (width), described as the base
        // section is; kept, the sections are drawn into the form's part.
        public static Tuple<IEnumerable<TiFourierDescriptorData>, IEnumerable<TiFourierDescriptorData>> GetFormVerticalCrossSectionDescriptors(SheetMetalForm form, Plane plane, bool keep) =>
            Tuple.Create(DescribeSection(form, plane, plane.Frame.DirX, TeFormCrossSection.Depth, keep), DescribeSection(form, plane, plane.Frame.DirY, TeFormCrossSection.Width, keep));

        // Where the edges of the form's faces and its profile cross the cutting plane, joined in turn around their centre.
        private static IEnumerable<TiFourierDescriptorData> DescribeSection(SheetMetalForm form, Plane plane, Direction along, TeFormCrossSection crossSection, bool keep)
        {
            var cut = Plane.Create(Frame.Create(plane.Frame.Origin, along, plane.Frame.DirZ));
            var points = form.Faces.SelectMany(f => f.Shape.Edges).Cast<ITrimmedCurve>().Concat(form.Profile.Boundary)
                .SelectMany(c => Crossings(c, cut)).Select(p => cut.ProjectPoint(p).Param).Distinct().ToList();
            if (points.Count < 3)
            {
                return Enumerable.Empty<TiFourierDescriptorData>();
            }
            double u = points.Average(p => p.U), v = points.Average(p => p.V);
            points = points.OrderBy(p => Math.Atan2(p.V - v, p.U - u)).ToList();
            var sides = points.Select((p, i) => Tuple.Create(p, points[(i + 1) % points.Count])).ToList();
            if (keep)
            {
                CreateProfileCrossSection(crossSection, sides.Select(e => (ITrimmedCurve)CurveSegment.Create(cut.Evaluate(e.Item1).Point, cut.Evaluate(e.Item2).Point)), form.Parent, true);
            }
            return Tc2DExport.GetFourierDescriptors(sides.Select(e => (ITrimmedCurve)CurveSegment.Create(Point.Create(e.Item1.U, e.Item1.V, 0), Point.Create(e.Item2.U, e.Item2.V, 0))));
        }

        // Where the curve crosses the plane: between samples on opposite sides, narrowed down.
        private static IEnumerable<Point> Crossings(ITrimmedCurve curve, Plane plane)
        {
            const int samples = 64;
            double Side(double t) => plane.SignedDistance(curve.Geometry.PointAt(t));
            for (int i = 0; i < samples; i++)
            {
                double a = curve.Bounds.Parameter((double)i / samples), b = curve.Bounds.Parameter((double)(i + 1) / samples);
                if (Side(a) * Side(b) > 0)
                {
                    continue;
                }
                for (int k = 0; k < 50; k++)
                {
                    double m = (a + b) / 2;
                    if (Side(a) * Side(m) <= 0) b = m; else a = m;
                }
                yield return curve.Geometry.PointAt(a);
            }
        }
    }

    public static class Tc2DFormFeatureExtensions
    {
        // The template's contours become curves on the plane, tagged as one 2D form profile named by the tool.
        public static IEnumerable<DesignCurve> CreateForm(Te2DTemplateCreationOption option, IEnumerable<TsProfileContour> contours, IDatumPlane plane, TsSheetMetalFormData formData)
        {
            var curves = Tc2DTemplateCreator.Create2DTemplate(option, contours, plane, false).ToList();
            var descriptor = string.IsNullOrEmpty(formData?.DatabaseToolId) ? Guid.NewGuid().ToString("N") : formData.DatabaseToolId;
            curves.ForEach(c => c.SetTextAttribute(TcModelerPart.FormProfileAttribute, descriptor));
            return curves;
        }
    }

    public static class TcModelerWrapper
    {
        // Draws the model's contours (file units) on the plane, placed by the transform.
        public static IEnumerable<DesignCurve> Create2DGeometryOnGivenPlane(DatumPlane plane, TcSheetMetalModel model, Matrix transform)
        {
            double scale = TcGeoFile.ToMeter(model.LengthUnit);
            return model.AllContours.SelectMany(c => c.Elements)
                .Select(e => DesignCurve.Create(plane, Scale(CurveSegment.Create(e.CreateTrimmedCurve(0)), scale).CreateTransformedCopy(transform))).ToList();
        }

        private static CurveSegment Scale(CurveSegment curve, double scale)
        {
            Point S(Point p) => Point.Origin + p.Vector * scale;
            return curve.Geometry is Circle circle
                ? CurveSegment.Create(Circle.Create(Frame.Create(S(circle.Frame.Origin), circle.Frame.DirX, circle.Frame.DirY), circle.Radius * scale), curve.Bounds)
                : CurveSegment.Create(S(curve.StartPoint), S(curve.EndPoint));
        }
    }
}

namespace Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface
{
    public enum TeBendMethod { Coining, VAirbend }
}

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles
{
    // The editor type registered for a line tool's quality attributes.
    public static class TcCustomQualityAttruteDialogs
    {
        public static Type MRegisteredLineToolsEditor { get; set; }
    }
}
