// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles
{
    public class TcCurveElement
    {
        public CurveSegment Curve { get; set; }
        public bool IsOuter { get; set; }
        public Color CurveColor { get; set; }
        public Dictionary<string, string> TextAttributes { get; } = new Dictionary<string, string>();
        public Dictionary<string, double> NumberAttributes { get; } = new Dictionary<string, double>();

        public void AddTextAttributes(IEnumerable<KeyValuePair<string, string>> attributes)
        {
            foreach (var a in attributes ?? Enumerable.Empty<KeyValuePair<string, string>>())
            {
                TextAttributes[a.Key] = a.Value;
            }
        }

        public void AddNumberAttributes(IEnumerable<KeyValuePair<string, double>> attributes)
        {
            foreach (var a in attributes ?? Enumerable.Empty<KeyValuePair<string, double>>())
            {
                NumberAttributes[a.Key] = a.Value;
            }
        }

        public TcCurveElement Transformed(Matrix matrix)
        {
            var copy = new TcCurveElement { Curve = Curve.CreateTransformedCopy(matrix), IsOuter = IsOuter, CurveColor = CurveColor };
            copy.AddTextAttributes(TextAttributes);
            copy.AddNumberAttributes(NumberAttributes);
            return copy;
        }
    }

    public struct TsProfileContour
    {
        public TsProfileContour(IEnumerable<TcCurveElement> curves, bool isOuter, bool isOpen)
        {
            ContourCurves = curves.ToList();
            IsOuter = isOuter;
            IsOpen = isOpen;
        }

        public IEnumerable<TcCurveElement> ContourCurves { get; }
        public bool IsOuter { get; }
        public bool IsOpen { get; }
        public IEnumerable<TcCurveElement> GetTramformedCurveElements(Matrix matrix) => ContourCurves.Select(c => c.Transformed(matrix)).ToList();
    }

    public struct TsToolInteractionContextMode
    {
        public TeToolInteractionContextMode ToolInteractionContextMode { get; set; }
        public IDatumPlane SketcherPlane { get; set; }
        public IDesignFace SketcherFace { get; set; }
    }

    public struct Ts2DTemplateData
    {
        public Ts2DTemplateData(IEnumerable<TcText> texts, IEnumerable<TsProfileContour> contours, Point templateReferencePoint)
        {
            Texts = texts?.ToList() ?? new List<TcText>();
            Contours = contours?.ToList() ?? new List<TsProfileContour>();
            TemplateReferencePoint = templateReferencePoint;
        }

        public IEnumerable<TcText> Texts { get; }
        public IEnumerable<TsProfileContour> Contours { get; }
        public Point TemplateReferencePoint { get; }
    }

    // What a form tool's profile is made from: its shape name and sizes, or the contours of a template.
    public class TsFormProfileData
    {
        public TsFormProfileData(double length, double width, double radius, string profile)
        {
            Length = length;
            Width = width;
            Radius = radius;
            Profile = profile;
        }

        public double Length { get; }
        public double Width { get; }
        public double Radius { get; }
        public string Profile { get; }
        public double Spacing { get; set; }
        public Frame ReferenceFrame { get; set; }
        public IEnumerable<TsProfileContour> Contours { get; set; } = new List<TsProfileContour>();
        public TeFormTemplateFileType FomrTemplateFileType { get; set; }
        public Point FormProfileReferencePoint { get; set; }
        public bool IsProcessingTemplate { get; set; }
        public bool IsScriptRun { get; set; }
        public string ProcessingTemplateText { get; set; }
        public SheetMetalForm SheetMetalForm { get; set; }
        public IEnumerable<TcText> Texts { get; set; } = new List<TcText>();
        public Dictionary<TcBend, List<CurveSegment>> BendLineDict { get; private set; } = new Dictionary<TcBend, List<CurveSegment>>();
        public void SetBendLineDict(Dictionary<TcBend, List<CurveSegment>> bendLines) => BendLineDict = bendLines ?? new Dictionary<TcBend, List<CurveSegment>>();
    }

    // A value: its default (no profile generated yet) has no contours, curves or bend lines (null).
    public struct TsFormProfile
    {
        private readonly List<TsProfileContour> mContours;

        public TsFormProfile(TsFormProfileData data, IEnumerable<TsProfileContour> contours, TeFormingProfile formProfile)
        {
            mContours = contours.ToList();
            FormProfile = formProfile;
            FormTemplateFileType = data.FomrTemplateFileType;
            ProfileReferencePoint = data.FormProfileReferencePoint;
            ProcessingTemplateText = data.ProcessingTemplateText;
            BendLineDict = data.BendLineDict;
            SectionPlane = data.ReferenceFrame == null ? null : Plane.Create(data.ReferenceFrame);
        }

        public TeFormingProfile FormProfile { get; }
        public TeFormTemplateFileType FormTemplateFileType { get; set; }
        public Point ProfileReferencePoint { get; set; }
        public string ProcessingTemplateText { get; }
        public Plane SectionPlane { get; set; }
        public Dictionary<TcBend, List<CurveSegment>> BendLineDict { get; }
        public IEnumerable<TsProfileContour> ProfileContours => mContours;
        public IEnumerable<TsProfileContour> ProcessingContours => mContours?.Where(c => !c.IsOpen);
        public IEnumerable<TcCurveElement> ProfileCurves => mContours?.SelectMany(c => c.ContourCurves);
        public IEnumerable<TsProfileContour> Get2DPrfofileContours() => mContours;
        public void ClearContours() => mContours?.Clear();
    }

    // Makes a profile's curves: a circle of the radius, a rectangle L1 x L2 (two of them, spaced, for a double rectangle),
    // or the template's own contours (none for an empty template); all in the XY plane about the reference point.
    public class TcFormToolProfileGenerator
    {
        private readonly TsFormProfileData mData;

        public TcFormToolProfileGenerator(TsFormProfileData data) { mData = data; }

        public TsFormProfile Generate()
        {
            var center = mData.FormProfileReferencePoint;
            var contours = mData.Contours?.ToList() ?? new List<TsProfileContour>();
            var kind = TeFormingProfile.UNKNOWN;
            if (!contours.Any())
            {
                switch (mData.Profile)
                {
                    case "TemplateProfile":
                        // A template gives its own contours only: a drawing that is missing or empty gives none.
                        break;
                    case "Circle":
                        kind = TeFormingProfile.Circle;
                        contours.Add(Contour(CurveSegment.Create(Circle.Create(Frame.Create(center, Direction.DirX, Direction.DirY), mData.Radius))));
                        break;
                    case "DoubleRectangle":
                        kind = TeFormingProfile.DoubleRectangular;
                        double shift = (mData.Width + mData.Spacing) / 2;
                        contours.Add(Contour(Rectangle(center + Vector.Create(0, -shift, 0), mData.Length, mData.Width)));
                        contours.Add(Contour(Rectangle(center + Vector.Create(0, shift, 0), mData.Length, mData.Width)));
                        break;
                    default:
                        kind = TeFormingProfile.Rectangular;
                        contours.Add(Contour(Rectangle(center, mData.Length, mData.Width)));
                        break;
                }
            }
            return new TsFormProfile(mData, contours, kind);
        }

        private static TsProfileContour Contour(params CurveSegment[] curves) => new TsProfileContour(curves.Select(c => new TcCurveElement { Curve = c, IsOuter = true, CurveColor = Color.Black }), true, false);

        private static CurveSegment[] Rectangle(Point center, double length, double width)
        {
            var p = new[] { Vector.Create(-length / 2, -width / 2, 0), Vector.Create(length / 2, -width / 2, 0), Vector.Create(length / 2, width / 2, 0), Vector.Create(-length / 2, width / 2, 0) }.Select(v => center + v).ToArray();
            return Enumerable.Range(0, 4).Select(i => CurveSegment.Create(p[i], p[(i + 1) % 4])).ToArray();
        }
    }
}
