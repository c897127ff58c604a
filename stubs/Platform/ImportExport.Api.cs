// Replacement for the maker's platform (Valdano.DradaRio.ImportExport.Api): a small working replacement holding only the members the add-in calls.
// Import and export read and write ONE plain text format of their own (not the maker's GEO format), so a file the add-in
// exports can be imported again. The format ("DRGEO"), one record a line, fields separated by blanks, numbers with '.':
//   DRGEO 1                           first line
//   UNIT mm | inch                    unit of all lengths that follow
//   THICKNESS <t>                     sheet thickness
//   MATERIAL <name>                   material name (rest of the line)
//   RAWMATERIAL <name>                raw material name (rest of the line)
//   CONTOUR OUTER | INNER | OPEN | MARK   starts a contour; the element lines below belong to it
//   LINE x1 y1 x2 y2 [color]          a line element
//   ARC cx cy x1 y1 x2 y2 CCW|CW [color]   an arc around (cx,cy) from (x1,y1) to (x2,y2)
//   CIRCLE cx cy r [color]            a full circle
//   ATTR <element attribute name> <value>  a text attribute of the element written just before
//   BEND x1 y1 x2 y2 <angle rad> <inner radius>   a bend line
//   MARKER x y                        a marker point
//   TEXT x y <height> <text>          a text (rest of the line)
//   '#' starts a comment line. In a .gmv template '$name' is replaced by the value of 'name=value' in the .var file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.ImportExport.Api
{
    public enum TeLengthUnit { Millimeter, Inch }

    public enum TeGeoThickenUpOptions { None, ThickenUp }

    public enum TeSmoothingMode { None, AllSplines }

    public enum TeAngleInterpretation { Magnitude, Signed }

    public enum TeIssueCategory { Error, Critical, Info, Warning }

    public enum TeIssueType { OpenContour, UnknownRecord }

    public class TcGeoDotNetInterfaceException : Exception
    {
        public TcGeoDotNetInterfaceException(string message) : base(message)
        {
        }
    }

    public class TcImportInput
    {
        public TcImportInput(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public virtual string ReadText() => File.ReadAllText(FilePath);
    }

    // A parametric template (.gmv) whose '$name' placeholders take the values of a variable file (.var, 'name=value' lines).
    public class TcGmvImportInput : TcImportInput
    {
        public TcGmvImportInput(string gmvFilePath, string varFilePath) : base(gmvFilePath)
        {
            VarFilePath = varFilePath;
        }

        public string VarFilePath { get; }

        public override string ReadText()
        {
            var variables = File.ReadAllLines(VarFilePath).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim());
            return variables.OrderByDescending(v => v.Key.Length).Aggregate(base.ReadText(), (text, v) => text.Replace("$" + v.Key, v.Value));
        }
    }

    public class TcImportApplicationSettings
    {
        public bool InteractiveMode { get; set; } = true;
        public bool IsAutomaticBendNotches { get; set; }
        public TeGeoThickenUpOptions GeoThickenUpOption { get; set; }
        public TeSmoothingMode SmoothingMode { get; set; }
        public TeAngleInterpretation AngleInterpretation { get; set; }
    }

    public class TcImportOptions
    {
        public bool InteractiveMode { get; set; }
        public bool IsAutomaticBendNotches { get; set; }
        public TeGeoThickenUpOptions GeoThickenUpOption { get; set; }
        public TeSmoothingMode SmoothingMode { get; set; }
        public TeAngleInterpretation AngleInterpretation { get; set; }

        public TcImportOptions Clone() => (TcImportOptions)MemberwiseClone();
    }

    public struct TsColoredTrimmedCurve
    {
        public TsColoredTrimmedCurve(ITrimmedCurve trimmedCurve, Color color)
        {
            TrimmedCurve = trimmedCurve;
            Color = color;
        }

        public ITrimmedCurve TrimmedCurve { get; }
        public Color Color { get; }
    }

    public struct Ts2DImportPreviewData
    {
        public Ts2DImportPreviewData(IEnumerable<TsColoredTrimmedCurve> trimmedCurves, IEnumerable<TcText> texts)
        {
            TrimmedCurves = trimmedCurves.ToList();
            Texts = texts.ToList();
        }

        public IEnumerable<TsColoredTrimmedCurve> TrimmedCurves { get; }
        public IEnumerable<TcText> Texts { get; }
    }

    // A problem found in 2D geometry: the curves or points it concerns, in host space and as file elements.
    public class Ts2DImportErrorInfo
    {
        public TeIssueCategory IssueCategory { get; set; }
        public TeIssueType IssueType { get; set; }
        public IEnumerable<ITrimmedCurve> TrimmedCurves { get; set; } = new List<ITrimmedCurve>();
        public IEnumerable<SpaceClaim.Api.V16.Geometry.Point> MarkerPoints { get; set; } = new List<SpaceClaim.Api.V16.Geometry.Point>();
        public IEnumerable<TiContourElement> TwoDContourElements { get; set; } = new List<TiContourElement>();
        public IEnumerable<TcMarker> MarkerElements { get; set; } = new List<TcMarker>();
        public Matrix Mapping { get; set; } = Matrix.Identity;
    }

    public struct TsGeoImportErrorData
    {
        public TsGeoImportErrorData(TeIssueCategory issueCategory, TeIssueType issueType, IEnumerable<Ti2DImportErrorElement> importErrorElements)
        {
            IssueCategory = issueCategory;
            IssueType = issueType;
            ImportErrorElements = importErrorElements.ToList();
        }

        public TeIssueCategory IssueCategory { get; }
        public TeIssueType IssueType { get; }
        public IEnumerable<Ti2DImportErrorElement> ImportErrorElements { get; }
    }

    public class Ts2DGeometryExportData
    {
        public Ts2DGeometryExportData(CurveSegment curve, IDictionary<string, string> textAttributes, IDictionary<string, double> numberAttributes, Color? curveColor, string moniker)
        {
            Curve = curve;
            TextAttributes = textAttributes ?? new Dictionary<string, string>();
            NumberAttributes = numberAttributes ?? new Dictionary<string, double>();
            CurveColor = curveColor;
            Moniker = moniker;
        }

        public CurveSegment Curve { get; }
        public IDictionary<string, string> TextAttributes { get; }
        public IDictionary<string, double> NumberAttributes { get; }
        public Color? CurveColor { get; private set; }
        public string Moniker { get; }
        public Moniker<IDesignEdge> EdgeObjMoniker => new Moniker<IDesignEdge>(Moniker);
        public Moniker<IDesignCurve> CurveObjMoniker => new Moniker<IDesignCurve>(Moniker);

        public void SetCurveColor(Color color) => CurveColor = color;
    }

    public class TcImport
    {
        private TcSheetMetalModel mModel;

        private TcImport(TcImportInput input, TcImportOptions options)
        {
            Input = input;
            ImportOptions = options;
        }

        // The model of the import created last; TcExport.ExportReset clears it.
        public static TcSheetMetalModel CurrentModel { get; internal set; }

        public TcImportInput Input { get; }
        public TcImportOptions ImportOptions { get; set; }
        public TcSheetMetalModel SheetMetalModel => mModel ?? (mModel = TcGeoFile.Read(Input.ReadText()));

        public static TcImportOptions CreateImportOptions(TcImportInput input) => CreateImportOptions(new TcImportApplicationSettings(), input);

        public static TcImportOptions CreateImportOptions(TcImportApplicationSettings settings, TcImportInput input) => new TcImportOptions
        {
            InteractiveMode = settings.InteractiveMode,
            IsAutomaticBendNotches = settings.IsAutomaticBendNotches,
            GeoThickenUpOption = settings.GeoThickenUpOption,
            SmoothingMode = settings.SmoothingMode,
            AngleInterpretation = settings.AngleInterpretation,
        };

        public static TcImport Create(TcImportInput input, TcImportOptions options)
        {
            var import = new TcImport(input, options);
            CurrentModel = import.SheetMetalModel;
            return import;
        }

        public static TcImport CreateWithoutLoading(TcImportInput input) => new TcImport(input, CreateImportOptions(input));

        // Reads the file and gives every contour element as a curve in its colour, with the texts.
        public Ts2DImportPreviewData ReadContourPreview(CancellationToken cancelToken)
        {
            if (!File.Exists(Input.FilePath))
            {
                throw new FileNotFoundException("The file to preview does not exist.", Input.FilePath);
            }
            var curves = new List<TsColoredTrimmedCurve>();
            foreach (var element in SheetMetalModel.AllContours.SelectMany(c => c.Elements))
            {
                cancelToken.ThrowIfCancellationRequested();
                curves.Add(new TsColoredTrimmedCurve(element.CreateTrimmedCurve(0), TsElementStyle.ConvertColor(element.Style.Color)));
            }
            return new Ts2DImportPreviewData(curves, SheetMetalModel.Texts);
        }

        // Creates a design curve in the part for every contour element and bend line (lengths in metres).
        public void CreateGeometry(Part part)
        {
            double scale = TcGeoFile.ToMeter(SheetMetalModel.LengthUnit);
            foreach (var element in SheetMetalModel.AllContours.SelectMany(c => c.Elements).OfType<TcContourElement>())
            {
                var curve = DesignCurve.Create(part, element.CreateTrimmedCurve(0, scale));
                foreach (var attribute in element.GetTextAttributes())
                {
                    curve.SetTextAttribute(attribute.Key, attribute.Value);
                }
            }
            foreach (var line in SheetMetalModel.Bends.SelectMany(b => b.GetBendData().Lines))
            {
                DesignCurve.Create(part, line.CreateTrimmedCurve(0, scale));
            }
        }
    }

    public static class TcExport
    {
        // Writes the part's flat pattern: its design curves and the edges of its bodies, measured in the frame of the part's anchor
        // face (the face's side up; the world's frame without an anchor face), the frame the flat pattern is laid back from.
        public static TsGeoServiceTransformations SaveFlatPattern(Part foldedPart, string path, object unitsSystem, bool isSalvageMode, double thickness,
            TiApplicationSettingsManager applicationSettings, TsReNotchSettings replacementOptions)
        {
            var anchorFace = TcSpaceClaimUtils.GetAnchorFace(foldedPart)?.Shape;
            var frame = anchorFace?.GetGeometry<Plane>()?.Frame;
            if (frame != null && anchorFace.IsReversed)
            {
                frame = Frame.Create(frame.Origin, frame.DirX, -frame.DirY);
            }
            var toFrame = frame == null ? Matrix.Identity : Matrix.CreateMapping(frame).Inverse;
            var curves = foldedPart.Curves.Select(c => c.Shape).Concat(foldedPart.Bodies.SelectMany(b => b.Shape.Edges).Cast<ITrimmedCurve>())
                .Select(c => (ITrimmedCurve)CurveSegment.Create(c).CreateTransformedCopy(toFrame));
            SaveCurves(curves, path, thickness, string.Empty, string.Empty);
            return TsGeoServiceTransformations.DefaultTransformations;
        }

        // Writes curves (host units, metres) in the section plane, measured from the reference point.
        public static void Write2DGeometry(Part foldedPart, IEnumerable<Ts2DGeometryExportData> geometryData, IEnumerable<IDocObject> notes, Plane sectionPlane,
            SpaceClaim.Api.V16.Geometry.Point referencePoint, string fileName)
        {
            Frame frame = Frame.Create(referencePoint, sectionPlane.Frame.DirX, sectionPlane.Frame.DirY);
            Matrix toPlane = Matrix.CreateMapping(frame).Inverse;
            var model = new TcSheetMetalModel();
            var contour = new TcContour { Kind = TeContourKind.Open };
            foreach (var data in geometryData)
            {
                var element = TcGeoFile.ToElement(data.Curve.CreateTransformedCopy(toPlane), 1000.0);
                if (element == null)
                {
                    continue;
                }
                element.Style = new TsElementStyle(data.CurveColor.HasValue ? TsElementStyle.ConvertColor(data.CurveColor.Value) : TeElementColor.Black);
                foreach (var attribute in data.TextAttributes)
                {
                    element.TextAttributes[attribute.Key] = attribute.Value;
                }
                contour.Elements.Add(element);
            }
            model.AllContours.Add(contour);
            foreach (var note in notes.OfType<Note>())
            {
                var p = toPlane * note.Location;
                model.Texts.Add(new TcText { Text = note.Text, Height = note.Height * 1000.0, Center = new System.Windows.Point(p.X * 1000.0, p.Y * 1000.0) });
            }
            TcGeoFile.Write(model, fileName);
        }

        // Writes curves (host units, metres) with the sheet data; the curves are put into the XY plane.
        public static void SaveCurves(IEnumerable<ITrimmedCurve> curves, string path, double thickness, string materialName, string rawMaterialName)
        {
            var model = new TcSheetMetalModel { Thickness = thickness * 1000.0, MaterialName = materialName ?? string.Empty, RawMaterialName = rawMaterialName ?? string.Empty };
            var contour = new TcContour { Kind = TeContourKind.Outer };
            contour.Elements.AddRange(curves.Select(c => (TiContourElement)TcGeoFile.ToElement(c, 1000.0)).Where(e => e != null));
            model.AllContours.Add(contour);
            TcGeoFile.Write(model, path);
        }

        public static void ExportReset() => TcImport.CurrentModel = null;
    }

    // Reads and writes the DRGEO text format described at the top of this file.
    public static class TcGeoFile
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static double ToMeter(TeLengthUnit unit) => unit == TeLengthUnit.Inch ? 0.0254 : 0.001;

        public static TcSheetMetalModel Read(string text)
        {
            var model = new TcSheetMetalModel();
            TcContour contour = null;
            TcContourElement last = null;
            var lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            if (lines.Length == 0 || !lines[0].StartsWith("DRGEO"))
            {
                throw new TcGeoDotNetInterfaceException("Not a DRGEO file.");
            }
            foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                string[] f = line.Trim().Split(' ');
                string rest = line.Trim().Length > f[0].Length ? line.Trim().Substring(f[0].Length + 1) : string.Empty;
                switch (f[0])
                {
                    case "UNIT": model.LengthUnit = f[1] == "inch" ? TeLengthUnit.Inch : TeLengthUnit.Millimeter; break;
                    case "THICKNESS": model.Thickness = N(f, 1); break;
                    case "MATERIAL": model.MaterialName = rest; break;
                    case "RAWMATERIAL": model.RawMaterialName = rest; break;
                    case "CONTOUR":
                        contour = new TcContour { Kind = (TeContourKind)Enum.Parse(typeof(TeContourKind), f[1], true) };
                        model.AllContours.Add(contour);
                        break;
                    case "LINE": last = Add(contour, new TcLineElement { Start = P(f, 1), End = P(f, 3) }, f, 5); break;
                    case "ARC": last = Add(contour, new TcArcElement { Center = P(f, 1), Start = P(f, 3), End = P(f, 5), Clockwise = f[7] == "CW" }, f, 8); break;
                    case "CIRCLE": last = Add(contour, new TcCircleElement { Center = P(f, 1), Radius = N(f, 3) }, f, 4); break;
                    case "ATTR": last?.TextAttributes.Add(f[1], string.Join(" ", f.Skip(2))); break;
                    case "BEND": model.Bends.Add(new TcSimpleBend(new TcLineElement { Start = P(f, 1), End = P(f, 3) }, N(f, 5), N(f, 6))); break;
                    case "MARKER": model.Markers.Add(new TcMarker { Center = P(f, 1) }); break;
                    case "TEXT":
                        model.Texts.Add(new TcText { Center = new System.Windows.Point(N(f, 1), N(f, 2)), Height = N(f, 3), Text = string.Join(" ", f.Skip(4)) });
                        break;
                    default: throw new TcGeoDotNetInterfaceException($"Unknown record '{f[0]}'.");
                }
            }
            return model;
        }

        public static void Write(TcSheetMetalModel model, string path)
        {
            var text = new StringBuilder("DRGEO 1\n");
            text.Append($"UNIT {(model.LengthUnit == TeLengthUnit.Inch ? "inch" : "mm")}\n");
            text.Append($"THICKNESS {S(model.Thickness)}\nMATERIAL {model.MaterialName}\nRAWMATERIAL {model.RawMaterialName}\n");
            foreach (var contour in model.AllContours)
            {
                text.Append($"CONTOUR {contour.Kind.ToString().ToUpperInvariant()}\n");
                foreach (var element in contour.Elements)
                {
                    string color = element.Style.Color == TeElementColor.Black ? string.Empty : " " + element.Style.Color;
                    if (element is TcLineElement l)
                    {
                        text.Append($"LINE {S(l.Start)} {S(l.End)}{color}\n");
                    }
                    else if (element is TcArcElement a)
                    {
                        text.Append($"ARC {S(a.Center)} {S(a.Start)} {S(a.End)} {(a.Clockwise ? "CW" : "CCW")}{color}\n");
                    }
                    else if (element is TcCircleElement c)
                    {
                        text.Append($"CIRCLE {S(c.Center)} {S(c.Radius)}{color}\n");
                    }
                    foreach (var attribute in element.GetTextAttributes())
                    {
                        text.Append($"ATTR {attribute.Key} {attribute.Value}\n");
                    }
                }
            }
            foreach (var bend in model.Bends.OfType<TcSimpleBend>())
            {
                text.Append($"BEND {S(bend.Line.Start)} {S(bend.Line.End)} {S(bend.Angle)} {S(bend.InnerRadius)}\n");
            }
            foreach (var marker in model.Markers)
            {
                text.Append($"MARKER {S(marker.Center)}\n");
            }
            foreach (var t in model.Texts)
            {
                text.Append($"TEXT {S(t.Center.X)} {S(t.Center.Y)} {S(t.Height)} {t.Text}\n");
            }
            File.WriteAllText(path, text.ToString());
        }

        // The file element of a line or circle curve (z is dropped), lengths multiplied by scale; other curves give null.
        public static TcContourElement ToElement(ITrimmedCurve curve, double scale)
        {
            TsGeoPoint G(SpaceClaim.Api.V16.Geometry.Point p) => new TsGeoPoint(p.X * scale, p.Y * scale);
            if (curve.Geometry is Line)
            {
                return new TcLineElement { Start = G(curve.StartPoint), End = G(curve.EndPoint) };
            }
            if (curve.Geometry is Circle circle)
            {
                bool clockwise = circle.Frame.DirZ.Z < 0;
                if (Math.Abs(Math.Abs(curve.Bounds.End - curve.Bounds.Start) - 2 * Math.PI) < 1e-9)
                {
                    return new TcCircleElement { Center = G(circle.Frame.Origin), Radius = circle.Radius * scale, Clockwise = clockwise };
                }
                return new TcArcElement { Center = G(circle.Frame.Origin), Start = G(curve.StartPoint), End = G(curve.EndPoint), Clockwise = clockwise };
            }
            return null;
        }

        private static TcContourElement Add(TcContour contour, TcContourElement element, string[] f, int colorIndex)
        {
            if (contour == null)
            {
                throw new TcGeoDotNetInterfaceException("An element stands before any CONTOUR record.");
            }
            element.Style = new TsElementStyle(f.Length > colorIndex ? (TeElementColor)Enum.Parse(typeof(TeElementColor), f[colorIndex], true) : TeElementColor.Black);
            contour.Elements.Add(element);
            return element;
        }

        private static double N(string[] f, int i) => double.Parse(f[i], Invariant);

        private static TsGeoPoint P(string[] f, int i) => new TsGeoPoint(N(f, i), N(f, i + 1));

        private static string S(double value) => value.ToString("R", Invariant);

        private static string S(TsGeoPoint p) => $"{S(p.X)} {S(p.Y)}";
    }
}
