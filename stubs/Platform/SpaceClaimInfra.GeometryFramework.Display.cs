// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public class TcPadding
    {
        private TcPadding(int all) { Padding = new TextPadding(all); }
        public TextPadding Padding { get; }
        public static TcPadding Create(int all) => new TcPadding(all);
    }

    public class TcGraphicStyle
    {
        private TcGraphicStyle(GraphicStyle style) { Style = style; }
        public GraphicStyle Style { get; }

        public static TcGraphicStyle Create(Color lineColor, Color fillColor) => Create(lineColor, fillColor, lineColor);

        public static TcGraphicStyle Create(Color lineColor, Color fillColor, Color textColor) =>
            new TcGraphicStyle(new GraphicStyle { LineColor = lineColor, FillColor = fillColor, TextColor = textColor });
    }

    public class TcPrimitive
    {
        public TcPrimitive(Primitive primitive) { Primitive = primitive; }
        public Primitive Primitive { get; }

        public static TcPrimitive Create(string text, TeTextAnchorEnum anchor, TcPosition position, double offsetX, double offsetY, TcPadding padding) =>
            new TcPrimitive(TextPrimitive.Create(text, LocationPoint.Center, position.Point, offsetX, offsetY, padding.Padding));
    }

    public class TcGraphic
    {
        public TcGraphic(Graphic graphic) { Graphic = graphic; }
        public Graphic Graphic { get; set; }

        public static TcGraphic Create(TcGraphicStyle style, IEnumerable<TcPrimitive> primitives, IEnumerable<TcGraphic> graphics = null) =>
            new TcGraphic(Graphic.Create(style.Style, primitives.Select(p => p.Primitive), graphics?.Where(g => g != null).Select(g => g.Graphic)));
    }

    public static class TcDisplayPrimitivesHelper
    {
        private static TcGraphic FaceGraphic(IEnumerable<IDesignFace> faces, Color fill) =>
            TcGraphic.Create(TcGraphicStyle.Create(Color.Black, fill), TcSpaceClaimUtils.CreatePrimitives(faces));

        public static TcGraphic CreateFaceGraphic(IEnumerable<TcFace> faces) => FaceGraphic(faces.Select(f => f.DesignFace), Color.Red);
        public static TcGraphic CreateBendFaceGraphic(IEnumerable<TcSheetMetalBend> bends) => FaceGraphic(bends.SelectMany(b => b.BendFaces).Select(f => f.DesignFace), Color.Red);
        public static TcGraphic CreateSideFaceGraphic(IEnumerable<TcSheetMetalBend> bends) => FaceGraphic(bends.SelectMany(b => b.BendFaces).SelectMany(f => f.DesignFace.AdjacentFaces), Color.Orange);
        public static TcGraphic CreateFormFaceGraphic(IEnumerable<TcSheetMetalForm> forms) => FaceGraphic(forms.SelectMany(f => f.FormFaces).Select(f => f.DesignFace), Color.Red);
        // The side faces of bends: planar faces beside a bend face whose normal runs along the bend's axis (its longest straight edge).
        public static IEnumerable<TcFace> GetFacesPerpendicularToBend(IEnumerable<Bend> bends) =>
            bends.SelectMany(b => b.Faces.SelectMany(f =>
            {
                var axisEdge = f.Shape.Edges.Where(e => e.Geometry is Line).OrderByDescending(e => e.Length).FirstOrDefault();
                if (axisEdge == null)
                {
                    return Enumerable.Empty<DesignFace>();
                }
                var axis = (axisEdge.EndPoint - axisEdge.StartPoint).Direction;
                return f.AdjacentFaces.Where(n => !b.Faces.Contains(n) && n.Shape.GetGeometry<Plane>() is Plane p && p.Frame.DirZ.IsParallel(axis));
            })).Distinct().Select(f => new TcFace(f)).ToList();

        public static TcGraphic CreatePartBodyGraphic(TcBody body) => FaceGraphic(body.SCBody.DesignBody.Faces, Color.Red);

        public static TcGraphic CreateTextPrimitiveGraphic(IEnumerable<TcSheetMetalBend> bends, string text) =>
            TextGraphic(bends.Select(b => b.InnerBendFace).Where(f => f != null), text);

        public static TcGraphic CreateTextPrimitiveGraphic(IEnumerable<TcSheetMetalForm> forms, string text) =>
            TextGraphic(forms.SelectMany(f => f.FormFaces.Take(1)), text);

        private static TcGraphic TextGraphic(IEnumerable<TcFace> faces, string text) =>
            TcGraphic.Create(TcGraphicStyle.Create(Color.Black, Color.Empty), faces.Select(f => TcPrimitive.Create(text, TeTextAnchorEnum.MIDDLE_CENTER, f.GetFaceMidPoint(), 0, 0, TcPadding.Create(3))));
    }

    public static partial class TcSpaceClaimUtils
    {
        public const string ExportPlaneName = "2D Export Plane";

        // Master geometry is drawn where the active component sits.
        public static Matrix ComponentPlacement => new TcActiveComponentHelper().GetActiveComponent()?.Placement ?? Matrix.Identity;

        // A face is drawn as the mesh of its tessellation.
        public static IEnumerable<TcPrimitive> CreatePrimitives(IEnumerable<IDesignFace> faces)
        {
            foreach (var face in faces.Where(f => f != null && !f.IsDeleted))
            {
                var shape = face.Shape;
                var tessellation = shape.Body.GetTessellation(new[] { shape }, new TessellationOptions(Accuracy.LinearResolution, Accuracy.AngularResolution));
                if (tessellation.TryGetValue(shape, out var mesh))
                {
                    yield return new TcPrimitive(MeshPrimitive.CreateFacets(mesh.Vertices.Select(v => v.PositionNormal).ToList(), mesh.Facets));
                }
            }
        }

        public static TcGraphic GetGraphicPrimitives(IEnumerable<TcFace> faces) => TcDisplayPrimitivesHelper.CreateFaceGraphic(faces);
        public static TcGraphic GetGraphicPrimitives(IEnumerable<TcSheetMetalBend> bends) => TcDisplayPrimitivesHelper.CreateBendFaceGraphic(bends);

        public static string Get2DExportPlaneName() => ExportPlaneName;
        public static DatumPlane Get2DExportPlane(TcModelerPart part) => part.SCPart.DatumPlanes.FirstOrDefault(d => d.Name == ExportPlaneName);
        public static bool Has2DExportPlane(TcModelerPart part) => Get2DExportPlane(part) != null;

        // The active document holds 2D sketches when its main part has sketch curves.
        public static bool Is2DSketches() => Window.ActiveWindow?.Document?.MainPart?.Has2DSketches() ?? false;

        public static DesignFace GetAnchorFace(Part part) => part.Bodies.SelectMany(b => b.Faces).FirstOrDefault(TcSpaceClaimFaceUtils.IsAnchorFaceAttributeDefined);

        public static IEnumerable<TcFace> FindCoincidentFaces(Part part, Surface surface) =>
            part.Bodies.SelectMany(b => b.Faces).Where(f => f.Shape.Geometry.IsCoincident(surface)).Select(f => new TcFace(f)).ToList();

        public static IEnumerable<Note> GetNotesEnclosedByBody(Profile profile, IEnumerable<Note> notes)
        {
            var box = TcGeometry.GetBoundingBox(profile.Boundary);
            return notes.Where(n => n.Location.X >= box.MinCorner.X && n.Location.X <= box.MaxCorner.X && n.Location.Y >= box.MinCorner.Y && n.Location.Y <= box.MaxCorner.Y);
        }
    }
}

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    using Valdano.DradaRio.ImportExport.Api;
    using Valdano.DradaRio.ImportExport.Api.SheetMetal;
    using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

    public static partial class TcSpaceClaimUtils
    {
        public const string FailedBendAngleAttribute = "BEND_ANGLE";
        public const string FailedBendRadiusAttribute = "BEND_RADIUS";

        // Edges an import could not turn into bends carry the bend's angle and radius.
        public static IEnumerable<DesignEdge> GetFailedBendEdges(TcComponent component) =>
            component.Template.Bodies.SelectMany(b => b.Edges).Where(e => !e.IsDeleted && e.TryGetNumberAttribute(FailedBendAngleAttribute, out _)).ToList();

        public static bool IsImportContainsFailedBends(TcComponent component) => GetFailedBendEdges(component).Any();

        public static void DeleteFailedBendEdges(TcComponent component)
        {
            foreach (var edge in GetFailedBendEdges(component))
            {
                edge.Delete();
            }
        }

        // Each failed-bend edge becomes a cylindrical bend over the faces beside it.
        public static void CreateBends(TcComponent component)
        {
            var part = component.Template;
            foreach (var edge in GetFailedBendEdges(component))
            {
                edge.TryGetNumberAttribute(FailedBendAngleAttribute, out var angle);
                edge.TryGetNumberAttribute(FailedBendRadiusAttribute, out var radius);
                var bend = new CylindricalBend(part, radius, angle, edge.Faces);
                part.SheetMetal?.AddBend(bend);
                edge.RemoveNumberAttribute(FailedBendAngleAttribute);
                edge.RemoveNumberAttribute(FailedBendRadiusAttribute);
            }
        }

        public static IEnumerable<Ts2DImportErrorInfo> GetExportErrors(Part foldedPart, TsGeoServiceTransformations transformations) =>
            Tc2DProcessingUtility.GetImportErrors(foldedPart);

        // The part's curves and the edges of its bodies, each stretch of the XY plane (where a GEO file lays them) once: a body made
        // of the part's curves, flanges sharing an edge and the two sides of a sheet do not give an element twice.
        internal static IEnumerable<ITrimmedCurve> PartCurves(Part part)
        {
            Point Flat(Point p) => Point.Create(p.X, p.Y, 0);
            bool Same(ITrimmedCurve a, ITrimmedCurve b) =>
                (Flat(a.StartPoint) == Flat(b.StartPoint) && Flat(a.EndPoint) == Flat(b.EndPoint) || Flat(a.StartPoint) == Flat(b.EndPoint) && Flat(a.EndPoint) == Flat(b.StartPoint))
                && Flat(CurveSegment.Create(a).MidPoint) == Flat(CurveSegment.Create(b).MidPoint);
            var curves = new List<ITrimmedCurve>();
            foreach (var curve in part.Curves.Select(c => c.Shape).Concat(part.Bodies.SelectMany(b => b.Edges).Where(e => !e.IsDeleted).Select(e => (ITrimmedCurve)e.Shape)))
            {
                if (!curves.Any(c => Same(c, curve)))
                {
                    curves.Add(curve);
                }
            }
            return curves;
        }

        // Writes the component's curves and edges as the replacement's GEO file, with the material of the document's CAD part (a 2D part
        // thickened up carries its own) and its thickness where none is given.
        public static void GeoExport(string path, Component component, double thickness, TsReNotchSettings notchSettings)
        {
            var document = SystemFW.TcComponentRegistry.Instance.GetRegisteredComponent<AppFW.DocumentManagement.TiDocumentManager>()?.GetDocument(component.Document);
            var cadPart = document == null ? null : SystemFW.TcComponentRegistry.Instance.GetRegisteredComponent<AppFW.MVVM.ViewModel.TiDataSessionManager>()?
                .GetDataSession(document.Uri)?.DataScope.GetPDMObject<ValdanoTechnologyInfra.ProcessDataModel.TcCADPart>();
            TcExport.SaveCurves(PartCurves(component.Template), path, thickness > 0 ? thickness : cadPart?.GetThickness().Value ?? 0,
                cadPart?.Material?.Name ?? Attribute(component.Template, TcModelerPart.MaterialAttribute),
                cadPart?.RawMaterial?.RawMaterialName ?? Attribute(component.Template, TcModelerPart.RawMaterialAttribute));
        }

        public static void GeoExport(string path, TcComponent component, double thickness, TsReNotchSettings notchSettings) => GeoExport(path, component.Component, thickness, notchSettings);

        // Writes the part's 2D sketch (the 2D export plane's curves when asked and present, else the part's own curves and edges).
        public static void Export2DSketches(TcModelerPart part, string path, bool isSalvageMode, IEnumerable<IDocObject> notes, bool exportTexts, double thickness,
            string materialName, string rawMaterialName, TsReNotchSettings notchSettings, bool use2DExportPlane)
        {
            var plane = use2DExportPlane ? Get2DExportPlane(part) : null;
            var curves = plane != null ? plane.Curves.Select(c => c.Shape).ToList()
                : PartCurves(part.SCPart).Concat(part.SCPart.Components.SelectMany(c => PartCurves(c.Template))).ToList();
            TcExport.SaveCurves(curves, path, thickness, materialName, rawMaterialName);
        }

        // The kind of closed profile the curves make: one circle, four lines at right angles, or two lines and two half circles.
        public static TeFormingProfile TryGetFormingProfile(IEnumerable<ITrimmedCurve> curves, Frame referenceFrame)
        {
            var list = curves.ToList();
            var lines = list.Where(c => c.Geometry is Line).ToList();
            var arcs = list.Where(c => c.Geometry is Circle).ToList();
            if (list.Count == 1 && arcs.Count == 1)
            {
                return TeFormingProfile.Circle;
            }
            if (list.Count == 4 && lines.Count == 4)
            {
                var lengths = lines.Select(l => CurveSegment.Create(l).Length).ToList();
                return TcAccuracy.EqualLengths(lengths.Min(), lengths.Max()) ? TeFormingProfile.Square : TeFormingProfile.Rectangular;
            }
            return list.Count == 4 && lines.Count == 2 && arcs.Count == 2 ? TeFormingProfile.Oblong : TeFormingProfile.UNKNOWN;
        }

        internal static string Attribute(Part part, string name) => part.TryGetTextAttribute(name, out var value) ? value : string.Empty;
    }
}
