// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public static class TcModeler
    {
        // A drawing's elements are in millimetres (file units); the model is in metres.
        public static ITrimmedCurve CreateTrimmedCurve(TiContourElement element, double z) =>
            element is TcContourElement e ? e.CreateTrimmedCurve(z, Valdano.DradaRio.ImportExport.Api.TcGeoFile.ToMeter(Valdano.DradaRio.ImportExport.Api.TeLengthUnit.Millimeter)) : element.CreateTrimmedCurve(z);

        // Texts of a drawing carry no font: the system's default font is used.
        public static string GetFontName(TcText text) => System.Drawing.SystemFonts.DefaultFont.Name;

        // A text's orientation is its anchor: a location point itself, or its index among the location points.
        public static LocationPoint GetNoteOrientation(object orientation) =>
            orientation is LocationPoint point ? point
            : orientation is int index && Enum.IsDefined(typeof(LocationPoint), index) ? (LocationPoint)index
            : LocationPoint.Center;
    }

    // The data a placed form tool is created from.
    public class TsSheetMetalFormData
    {
        public TsSheetMetalFormData(TeFormingType formingType, IEnumerable<TsProfileContour> contours, double height, IDesignFace sketcherFace,
            TeFormingProfile formingProfileType, double rotationAngle = 0, double scale = 1)
        {
            FormingType = formingType;
            Contours = contours?.ToList() ?? new List<TsProfileContour>();
            Height = height;
            SketcherFace = sketcherFace;
            FormingProfileType = formingProfileType;
            RotationAngle = rotationAngle;
            Scale = scale;
        }

        public TeFormingType FormingType { get; }
        public IEnumerable<TsProfileContour> Contours { get; }
        public double Height { get; }
        public IDesignFace SketcherFace { get; set; }
        public TeFormingProfile FormingProfileType { get; }
        public double RotationAngle { get; }
        public double Scale { get; }
        public Point StartPoint { get; set; }
        public string DatabaseToolId { get; set; }
        public string DatabaseToolName { get; set; }
        public string AlternativeText { get; set; }
        public string TemplateFilePath { get; set; }
        public double FormLength { get; set; }
        public double FormWidth { get; set; }
        public Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary.TeFormingDirection FormDirection { get; set; }
        public Dictionary<TcBend, List<CurveSegment>> BendLineDict { get; private set; } = new Dictionary<TcBend, List<CurveSegment>>();
        public void SetBendLineDict(Dictionary<TcBend, List<CurveSegment>> bendLines) => BendLineDict = bendLines ?? new Dictionary<TcBend, List<CurveSegment>>();
    }

    // Places a form tool: its contours become curves of the part the sketcher face belongs to, and the
    // outer contour becomes a sheet-metal form on that part.
    public static class TcFormFactory
    {
        public static IEnumerable<IDocObject> CreateForms(TsSheetMetalFormData formData)
        {
            var part = (formData.SketcherFace as DesignFace)?.Parent?.Parent;
            if (part == null)
            {
                return Enumerable.Empty<IDocObject>();
            }
            var created = new List<IDocObject>();
            foreach (var contour in formData.Contours)
            {
                var curves = contour.ContourCurves.Select(c => c.Curve).ToList();
                created.AddRange(curves.Select(c => DesignCurve.Create(part, c)));
                if (contour.IsOuter && !contour.IsOpen && curves.Any())
                {
                    var plane = Plane.Create(Frame.Create(formData.StartPoint, Direction.DirX, Direction.DirY));
                    var form = new SheetMetalForm(part, new Profile(plane, curves.Cast<ITrimmedCurve>()));
                    part.SheetMetal?.AddForm(form);
                    created.Add(form);
                }
            }
            return created;
        }

        public static IEnumerable<IDocObject> ImprintProfile(IDesignFace face, IEnumerable<TsProfileContour> contours)
        {
            var part = (face as DesignFace)?.Parent?.Parent;
            return part == null
                ? Enumerable.Empty<IDocObject>()
                : contours.SelectMany(c => c.ContourCurves).Select(c => (IDocObject)DesignCurve.Create(part, c.Curve)).ToList();
        }
    }

    public static class TcQualityAttributeSetter
    {
        public static void AddConnectedAttribute(TsQualtityAttribute attribute, IEnumerable<DocObject> objects)
        {
            foreach (var obj in objects)
            {
                obj.SetTextAttribute(attribute.Name, attribute.Value);
            }
        }
    }
}

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    using Valdano.DradaRio.ImportExport.Api;

    public static class TcSpaceClaimNoteUtils
    {
        // The drawing's texts (file units, millimetres) become notes on the plane, placed about the point and turned by the angle.
        public static IEnumerable<Note> CreateNotes(Point point, IDocObject plane, IEnumerable<TcText> texts, double rotationAngle, bool isTemplate)
        {
            var parent = plane?.Master as IAnnotationParent;
            if (parent == null || texts == null)
            {
                return Enumerable.Empty<Note>();
            }
            double scale = TcGeoFile.ToMeter(TeLengthUnit.Millimeter);
            var turn = Matrix.CreateRotation(Line.Create(point, Direction.DirZ), rotationAngle);
            return texts.Select(t => Note.Create(parent, turn * (point + Vector.Create(t.Center.X * scale, t.Center.Y * scale, 0)), LocationPoint.Center, t.Height * scale, t.Text)).ToList();
        }

        // Copies a note into a part: onto the part's datum plane that holds the note's plane, made when missing.
        public static Note CreateNote(Part part, Note note, Matrix? transform)
        {
            var plane = note.Plane;
            var datum = part.DatumPlanes.FirstOrDefault(d => d.Shape.Geometry.IsCoincident(plane)) ?? DatumPlane.Create(part, "AnnotationPlane", plane);
            var location = transform.HasValue ? transform.Value * note.Location : note.Location;
            return Note.Create(datum, location, note.AnchorPoint, note.Height, note.Text);
        }
    }
}
