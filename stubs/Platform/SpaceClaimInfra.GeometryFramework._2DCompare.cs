// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework._2DCompare): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.Common.ServiceFacadeUtility;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework._2DCompare
{
    public interface TiFourierDescriptorData
    {
        int Harmonic { get; }
        double Magnitude { get; }
    }

    public struct TsFourierDescriptorData : TiFourierDescriptorData
    {
        public TsFourierDescriptorData(int harmonic, double magnitude)
        {
            Harmonic = harmonic;
            Magnitude = magnitude;
        }

        public int Harmonic { get; }
        public double Magnitude { get; }
    }

    public interface TiFourierDataProvider
    {
        Tuple<string, string> GetFormToolIdentifier(Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>> descriptors);
    }

    // Holds the descriptors of known form tools: the active forms of the punch library (registered on the first question, by
    // their ident number and text, with the base outline their parameters give) and those registered. Names the one nearest to
    // a measured form (sum of squared magnitude differences) when that lies within the tolerance; an empty pair where none does.
    public class TcFourierDataProvider : TiFourierDataProvider
    {
        private const double Tolerance = 1e-4;
        private readonly List<Tuple<string, string, Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>>>> mTools =
            new List<Tuple<string, string, Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>>>>();
        private bool mLibraryRegistered;

        public void Register(string toolId, string toolType, Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>> descriptors) =>
            mTools.Add(Tuple.Create(toolId, toolType, descriptors));

        public Tuple<string, string> GetFormToolIdentifier(Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>> descriptors)
        {
            RegisterLibraryForms();
            var best = mTools.Select(t => new { t, d = Distance(t.Item3, descriptors) }).Where(x => x.d <= Tolerance).OrderBy(x => x.d).FirstOrDefault();
            return best == null ? Tuple.Create(string.Empty, string.Empty) : Tuple.Create(best.t.Item1, best.t.Item2);
        }

        private void RegisterLibraryForms()
        {
            if (mLibraryRegistered)
            {
                return;
            }

            mLibraryRegistered = true;
            foreach (var form in new TcCutToolUtilityFacade().AllPunch3DForms().Where(f => f.IsActive && f.PunchTool != null))
            {
                var sizes = Sizes(form.Parameters);
                double d = sizes.TryGetValue("D", out double diameter) ? diameter : 0;
                double l = d > 0 ? d : sizes.TryGetValue("L1", out double l1) ? l1 : sizes.TryGetValue("L", out double side) ? side : 0;
                double w = d > 0 ? d : sizes.TryGetValue("L2", out double l2) ? l2 : sizes.ContainsKey("L1") ? 0 : l;
                if (l <= 0 || w <= 0)
                {
                    continue;
                }

                var descriptors = new Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>>
                {
                    { TeFormCrossSection.Base, Tc2DExport.GetFourierDescriptors(d > 0 ? new List<ITrimmedCurve> { CurveSegment.Create(Circle.Create(Frame.World, d / 2)) } : Rectangle(l, w)) }
                };
                if (sizes.TryGetValue("H", out double h) && h > 0)
                {
                    descriptors[TeFormCrossSection.Depth] = Tc2DExport.GetFourierDescriptors(Rectangle(l, h));
                    descriptors[TeFormCrossSection.Width] = Tc2DExport.GetFourierDescriptors(Rectangle(w, h));
                }
                Register(form.PunchTool.IdentNumber, form.Text, descriptors);
            }
        }

        // A library form's sizes from its parameters (in their unit, millimetres if none): its base is a circle of diameter
        // D, a rectangle L1 x L2 or a square of side L; its vertical sections along and across it are rectangles of its height H.
        private static Dictionary<string, double> Sizes(string parameters)
        {
            var sizes = new Dictionary<string, double>();
            foreach (var p in string.IsNullOrEmpty(parameters) ? Enumerable.Empty<XElement>() : XDocument.Parse(parameters).Descendants("P"))
            {
                string unit = (string)p.Element("Unit");
                double scale = unit == "m" ? 1 : unit == "inch" ? 0.0254 : 0.001;
                if (double.TryParse((string)p.Element("Value"), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                {
                    sizes[(string)p.Element("Name")] = value * scale;
                }
            }
            return sizes;
        }

        // A rectangle l x w, counter-clockwise about its centre.
        private static List<ITrimmedCurve> Rectangle(double l, double w)
        {
            var corners = new[] { Point.Create(-l / 2, -w / 2, 0), Point.Create(l / 2, -w / 2, 0), Point.Create(l / 2, w / 2, 0), Point.Create(-l / 2, w / 2, 0) };
            return Enumerable.Range(0, 4).Select(i => (ITrimmedCurve)CurveSegment.Create(corners[i], corners[(i + 1) % 4])).ToList();
        }

        private static double Distance(Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>> a, Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>> b)
        {
            var shared = a.Keys.Intersect(b.Keys).ToList();
            return !shared.Any() ? double.PositiveInfinity
                : shared.Sum(k => a[k].Zip(b[k], (x, y) => (x.Magnitude - y.Magnitude) * (x.Magnitude - y.Magnitude)).Sum());
        }
    }

    public static class Tc2DExport
    {
        public const int Harmonics = 16;
        private const int Samples = 128;
        private static TcSheetMetalModel sModel;

        // Fourier descriptors of a closed profile: the boundary sampled evenly along its length, taken about its centre, the
        // harmonic magnitudes divided by the first one (so position, turn and size do not count).
        public static IEnumerable<TiFourierDescriptorData> GetFourierDescrptors(Profile profile, TeFormCrossSection crossSection) =>
            GetFourierDescriptors(profile.Boundary);

        public static IEnumerable<TiFourierDescriptorData> GetFourierDescriptors(IEnumerable<ITrimmedCurve> boundary)
        {
            var segments = boundary.Select(CurveSegment.Create).Where(s => s.Length > 0).ToList();
            double total = segments.Sum(s => s.Length);
            if (total <= 0)
            {
                return Enumerable.Empty<TiFourierDescriptorData>();
            }
            var points = Enumerable.Range(0, Samples).Select(i => PointAt(segments, total * i / Samples)).ToList();
            double cx = points.Average(p => p.X), cy = points.Average(p => p.Y);
            var magnitudes = Enumerable.Range(1, Harmonics).Select(k =>
            {
                double re = 0, im = 0;
                for (int n = 0; n < Samples; n++)
                {
                    double phi = -2 * Math.PI * k * n / Samples;
                    double x = points[n].X - cx, y = points[n].Y - cy;
                    re += x * Math.Cos(phi) - y * Math.Sin(phi);
                    im += x * Math.Sin(phi) + y * Math.Cos(phi);
                }
                return Math.Sqrt(re * re + im * im) / Samples;
            }).ToList();
            double first = magnitudes[0] > 0 ? magnitudes[0] : 1;
            return magnitudes.Select((m, i) => (TiFourierDescriptorData)new TsFourierDescriptorData(i + 1, m / first)).ToList();
        }

        private static Point PointAt(List<CurveSegment> segments, double distance)
        {
            foreach (var s in segments)
            {
                if (distance <= s.Length)
                {
                    return s.Geometry.PointAt(s.Bounds.Start + s.Bounds.Span * distance / s.Length);
                }
                distance -= s.Length;
            }
            return segments.Last().EndPoint;
        }

        // Takes over the model the last import read, to be written again.
        public static void TransferModel() => sModel = TcImport.CurrentModel;

        public static void ExportToFile(string path, int version, int option, bool overwrite)
        {
            if (sModel != null && (overwrite || !System.IO.File.Exists(path)))
            {
                TcGeoFile.Write(sModel, path);
            }
        }
    }
}
