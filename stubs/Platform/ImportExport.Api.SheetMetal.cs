// Replacement for the maker's platform (Valdano.DradaRio.ImportExport.Api.SheetMetal): a small working replacement holding only the members the add-in calls.
// The sheet-metal model that the replacement's GEO reader (ImportExport.Api.TcGeoFile) builds from a file and its writer saves.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16.Geometry;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.ImportExport.Api.SheetMetal
{
    public enum TeElementColor
    {
        Black,
        Red,
        Green,
        Blue,
        Yellow,
        Cyan,
        Magenta,
    }

    public struct TsElementStyle
    {
        public TsElementStyle(TeElementColor color)
        {
            Color = color;
        }

        public TeElementColor Color { get; }

        public static Color ConvertColor(TeElementColor color) => System.Drawing.Color.FromName(color.ToString());

        public static TeElementColor ConvertColor(Color color) =>
            Enum.GetValues(typeof(TeElementColor)).Cast<TeElementColor>().FirstOrDefault(c => ConvertColor(c).ToArgb() == color.ToArgb());
    }

    public struct TsGeoPoint
    {
        public TsGeoPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }

        public Point ToPoint(double z, double scale = 1.0) => Point.Create(X * scale, Y * scale, z);
    }

    public interface TiContourElement
    {
        TsElementStyle Style { get; }
        IDictionary<string, string> GetTextAttributes();
        IDictionary<string, double> GetNumberAttributes();
        ITrimmedCurve CreateTrimmedCurve(double z);
    }

    public abstract class TcContourElement : TiContourElement
    {
        public TsElementStyle Style { get; set; }
        public Dictionary<string, string> TextAttributes { get; } = new Dictionary<string, string>();
        public Dictionary<string, double> NumberAttributes { get; } = new Dictionary<string, double>();

        public IDictionary<string, string> GetTextAttributes() => TextAttributes;

        public IDictionary<string, double> GetNumberAttributes() => NumberAttributes;

        public ITrimmedCurve CreateTrimmedCurve(double z) => CreateTrimmedCurve(z, 1.0);

        // The element as a host curve at height z, its coordinates multiplied by scale.
        public abstract ITrimmedCurve CreateTrimmedCurve(double z, double scale);
    }

    public class TcLineElement : TcContourElement
    {
        public TsGeoPoint Start { get; set; }
        public TsGeoPoint End { get; set; }

        public override ITrimmedCurve CreateTrimmedCurve(double z, double scale) => CurveSegment.Create(Start.ToPoint(z, scale), End.ToPoint(z, scale));
    }

    // A full circle; Clockwise only tells the direction it was drawn in.
    public class TcCircleElement : TcContourElement
    {
        public TsGeoPoint Center { get; set; }
        public double Radius { get; set; }
        public bool Clockwise { get; set; }

        public override ITrimmedCurve CreateTrimmedCurve(double z, double scale) =>
            CurveSegment.Create(Circle.Create(Frame.Create(Center.ToPoint(z, scale), Direction.DirX, Direction.DirY), Radius * scale));
    }

    // An arc from Start to End around Center; counter-clockwise unless Clockwise.
    public class TcArcElement : TcContourElement
    {
        public TsGeoPoint Start { get; set; }
        public TsGeoPoint End { get; set; }
        public TsGeoPoint Center { get; set; }
        public bool Clockwise { get; set; }
        public double Radius => Math.Sqrt(Math.Pow(Start.X - Center.X, 2) + Math.Pow(Start.Y - Center.Y, 2));
        public double StartAngle => Angle(Clockwise ? End : Start);
        public double EndAngle
        {
            get
            {
                double end = Angle(Clockwise ? Start : End);
                return end <= StartAngle ? end + 2 * Math.PI : end;
            }
        }

        public override ITrimmedCurve CreateTrimmedCurve(double z, double scale) =>
            CurveSegment.Create(Circle.Create(Frame.Create(Center.ToPoint(z, scale), Direction.DirX, Direction.DirY), Radius * scale), Interval.Create(StartAngle, EndAngle));

        private double Angle(TsGeoPoint p)
        {
            double a = Math.Atan2(p.Y - Center.Y, p.X - Center.X);
            return a < 0 ? a + 2 * Math.PI : a;
        }
    }

    // A text of the drawing: its centre (file units), letter height and the text.
    public class TcText
    {
        public string Text { get; set; }
        public System.Windows.Point Center { get; set; }
        public double Height { get; set; }
        public double Angle { get; set; }
        public LocationPoint Orientation { get; set; } = LocationPoint.Center;

        // Texts are kept by their centre, which is where they are placed whatever their anchor.
        public System.Windows.Point GetPositionForLocation() => Center;
    }

    public class TcMarker
    {
        public TsGeoPoint Center { get; set; }
    }

    public enum TeContourKind
    {
        Outer,
        Inner,
        Open,
        Mark,
    }

    public class TcContour
    {
        public TeContourKind Kind { get; set; }
        public bool IsOuter => Kind == TeContourKind.Outer;
        public bool IsOpen => Kind == TeContourKind.Open;
        public List<TiContourElement> Elements { get; } = new List<TiContourElement>();

        // The area centroid of the polygon through the elements' points (arcs sampled); a single circle gives its centre,
        // a contour without area the mean of its points.
        public TsGeoPoint ContourCenterOfGravity
        {
            get
            {
                if (Elements.Count == 1 && Elements[0] is TcCircleElement circle)
                {
                    return circle.Center;
                }

                var points = new List<TsGeoPoint>();
                foreach (var element in Elements)
                {
                    if (element is TcLineElement line)
                    {
                        points.Add(line.Start);
                    }
                    else if (element is TcArcElement arc)
                    {
                        double start = arc.Clockwise ? arc.EndAngle : arc.StartAngle, sweep = arc.EndAngle - arc.StartAngle;
                        for (int i = 0; i < 8; i++)
                        {
                            double a = arc.Clockwise ? start - sweep * i / 8 : start + sweep * i / 8;
                            points.Add(new TsGeoPoint(arc.Center.X + arc.Radius * Math.Cos(a), arc.Center.Y + arc.Radius * Math.Sin(a)));
                        }
                    }
                    else if (element is TcCircleElement c)
                    {
                        points.Add(c.Center);
                    }
                }

                if (points.Count == 0)
                {
                    return new TsGeoPoint(0, 0);
                }

                double area = 0, cx = 0, cy = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    var p = points[i];
                    var q = points[(i + 1) % points.Count];
                    double cross = p.X * q.Y - q.X * p.Y;
                    area += cross;
                    cx += (p.X + q.X) * cross;
                    cy += (p.Y + q.Y) * cross;
                }

                return Math.Abs(area) < 1e-12
                    ? new TsGeoPoint(points.Average(p => p.X), points.Average(p => p.Y))
                    : new TsGeoPoint(cx / (3 * area), cy / (3 * area));
            }
        }
    }

    public struct TsBendData
    {
        public TsBendData(IEnumerable<TcLineElement> lines, double angle, double innerRadius)
        {
            Lines = lines.ToList();
            Angle = angle;
            InnerRadius = innerRadius;
        }

        public IEnumerable<TcLineElement> Lines { get; }
        public double Angle { get; }
        public double BendingAngle => Angle;
        public double InnerRadius { get; }
    }

    public abstract class TcBend
    {
        public abstract TsBendData GetBendData();
    }

    // A straight bend: its bend line, bend angle (radians) and inner radius.
    public class TcSimpleBend : TcBend
    {
        public TcSimpleBend(TcLineElement line, double angle, double innerRadius)
        {
            Line = line;
            Angle = angle;
            InnerRadius = innerRadius;
        }

        public TcLineElement Line { get; }
        public double Angle { get; }
        public double InnerRadius { get; }

        public override TsBendData GetBendData() => new TsBendData(new[] { Line }, Angle, InnerRadius);
    }

    public class TcSheetMetalModel
    {
        public TeLengthUnit LengthUnit { get; set; } = TeLengthUnit.Millimeter;
        public double Thickness { get; set; }
        public string MaterialName { get; set; } = string.Empty;
        public string RawMaterialName { get; set; } = string.Empty;
        public List<TcContour> AllContours { get; } = new List<TcContour>();
        public IEnumerable<TcContour> Contours => AllContours.Where(c => c.Kind == TeContourKind.Outer || c.Kind == TeContourKind.Inner);
        public IEnumerable<TcContour> OpenContours => AllContours.Where(c => c.Kind == TeContourKind.Open);
        public IEnumerable<TcContour> MarkContours => AllContours.Where(c => c.Kind == TeContourKind.Mark);
        public List<TcBend> Bends { get; } = new List<TcBend>();
        public List<TcText> Texts { get; } = new List<TcText>();
        public List<TcMarker> Markers { get; } = new List<TcMarker>();
    }

    // How notches are replaced on export; the sizes (metres) are those the part sets.
    public class TsReNotchSettings
    {
        public TsReNotchSettings(TeNotchReplacementType replacementType, TeNotchReplacementOption replacementOption, IEnumerable<double> sizes)
        {
            ReplacementType = replacementType;
            ReplacementOption = replacementOption;
            Sizes = sizes?.ToList() ?? new List<double>();
        }

        public TeNotchReplacementType ReplacementType { get; }
        public TeNotchReplacementOption ReplacementOption { get; }
        public IList<double> Sizes { get; }

        public static TsReNotchSettings DefaultSettings =>
            new TsReNotchSettings(default(TeNotchReplacementType), TeNotchReplacementOption.NotchDefaultSettings, null);
    }

    // The placement of a flat pattern in the written file: rotation about the origin, then translation.
    public struct TsGeoServiceTransformations
    {
        public TsGeoServiceTransformations(double orientationAngle, double xTranslation, double yTranslation)
        {
            OrientationAngle = orientationAngle;
            XTranslation = xTranslation;
            YTranslation = yTranslation;
        }

        public double OrientationAngle { get; }
        public double XTranslation { get; }
        public double YTranslation { get; }

        public static TsGeoServiceTransformations DefaultTransformations => new TsGeoServiceTransformations(0, 0, 0);
    }
}
