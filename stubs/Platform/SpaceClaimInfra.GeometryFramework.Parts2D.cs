// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.ImportExport.Api;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    // A laser sequence element: its number and the edges of its contour.
    public struct TsSequenceElementData
    {
        public TsSequenceElementData(int sequenceNo, IEnumerable<DesignEdge> designEdges)
        {
            SequenceNumber = sequenceNo;
            ContourEdges = designEdges?.ToList() ?? new List<DesignEdge>();
            var edges = ContourEdges.ToList();
            StartPt = edges.Any() ? edges.First().Shape.StartPoint : (Point?)null;
            EndPt = edges.Any() ? edges.Last().Shape.EndPoint : (Point?)null;
            ClickedPoint = null;
            ConnectionPoint = null;
            ConnectElements = !(StartPt.HasValue && EndPt.HasValue && (StartPt.Value - EndPt.Value).Magnitude <= Accuracy.LinearResolution);
        }

        public TsSequenceElementData(int sequenceNo, Point? clickedPoint, Point? connectionPoint, bool connectElements) : this(sequenceNo, null)
        {
            ClickedPoint = clickedPoint;
            ConnectionPoint = connectionPoint;
            ConnectElements = connectElements;
            StartPt = clickedPoint;
            EndPt = connectionPoint;
        }

        public int SequenceNumber { get; }
        public Point? ClickedPoint { get; }
        public Point? ConnectionPoint { get; }
        public bool ConnectElements { get; }
        public Point? StartPt { get; }
        public Point? EndPt { get; }
        // Connected at its end point: an open contour (the add-in passes connectElements = !IsClosedLoop()).
        public bool IsOpenContour => ConnectElements;
        public IEnumerable<DesignEdge> ContourEdges { get; }
        public bool IsOuterLoop => IsOuter(ContourEdges.ToList());

        private static bool IsOuter(List<DesignEdge> edges) =>
            edges.Any() && edges[0].Shape.Faces.SelectMany(f => f.Loops).Any(l => l.IsOuter && edges.All(e => l.Edges.Contains(e.Shape)));
    }

    // A part found on a plane: its closed profile, where its centre of gravity lies and how it lies against its master.
    public class TsProfileDataContainer
    {
        public Profile PartProfile { get; set; }
        public Point CentreOfGravity { get; set; }
        public bool IsMaster { get; set; }
        public bool IsMirroed { get; set; }
        public double RotationAngle { get; set; }
        public double InvertedRotationAngle { get; set; }
    }

    public class TcProfileCustomObject
    {
        public TcProfileCustomObject(TsProfileDataContainer profile, string actualPartName)
        {
            ProfileCustomObject = profile;
            ActualPartName = actualPartName;
        }

        public TsProfileDataContainer ProfileCustomObject { get; }
        public string ActualPartName { get; }
        public bool IsSelected { get; set; }
    }

    public static class TcPartIdentificationHelper
    {
        // Groups the plane's curves into connected contours; each closed contour is a part. Parts whose
        // contours have the same length and size are occurrences of one part (the first is the master).
        public static Tuple<List<List<TsProfileDataContainer>>, List<List<ITrimmedCurve>>> IdentifyParts(DatumPlane plane, TeTwoDimensionalPartExtractionMode mode)
        {
            var curves = plane?.Curves.Select(c => c.Shape).ToList() ?? new List<ITrimmedCurve>();
            var groups = new List<List<ITrimmedCurve>>();
            while (curves.Any())
            {
                var group = TcCurveMath.Connected(new[] { curves[0] }, curves, c => c);
                groups.Add(group);
                curves.RemoveAll(group.Contains);
            }
            var parts = groups.Where(IsClosed).Select(g => new TsProfileDataContainer
            {
                PartProfile = new Profile(plane.Shape.Geometry, g),
                CentreOfGravity = Tc2DProcessingUtility.GetCentreOfGravity(g)
            }).ToList();
            var occurrences = mode == TeTwoDimensionalPartExtractionMode.ProfilesWithSameGeometryShape
                ? parts.GroupBy(p => Math.Round(p.PartProfile.Boundary.Sum(c => CurveSegment.Create(c).Length) / Accuracy.LinearResolution / 1000)).Select(g => g.ToList()).ToList()
                : parts.Select(p => new List<TsProfileDataContainer> { p }).ToList();
            foreach (var occurrence in occurrences)
            {
                occurrence[0].IsMaster = true;
            }
            return Tuple.Create(occurrences, groups.Where(g => !IsClosed(g)).ToList());
        }

        private static bool IsClosed(List<ITrimmedCurve> group)
        {
            var ends = group.SelectMany(c => new[] { c.StartPoint, c.EndPoint }).ToList();
            return ends.All(p => ends.Count(q => (q - p).Magnitude <= Accuracy.LinearResolution) % 2 == 0);
        }
    }

    // A part handed to the structure save: its file name, its file's bytes and the component it came from.
    public class TcPartInfo
    {
        public TcPartInfo(string fileName, byte[] data, string materialName, Component template)
        {
            FileName = fileName;
            Data = data;
            MaterialName = materialName;
            Template = template;
        }

        public string FileName { get; }
        public byte[] Data { get; }
        public string MaterialName { get; }
        public Component Template { get; }
    }

    // Writes each component's curves (its sketch planes' too) and edges, mirrored when asked, as the replacement's GEO file and keeps the bytes.
    public static class TcPartInfoCreator
    {
        public static IEnumerable<TcPartInfo> CreatePartInfo(IEnumerable<Component> components, string extension, double thickness = 0,
            string materialName = null, string rawMaterialName = null, bool mirroring = false, string suffix = "")
        {
            if (Directory.Exists(extension))
            {
                // Given the folder the components were exploded into, each part info carries the component's file from there.
                foreach (var component in components)
                {
                    foreach (var file in Directory.GetFiles(extension, component.Template.Name + ".*"))
                    {
                        yield return new TcPartInfo(Path.GetFileName(file), File.ReadAllBytes(file), materialName, component);
                    }
                }
                yield break;
            }

            var ext = extension.StartsWith(".", StringComparison.Ordinal) ? extension : "." + extension;
            foreach (var component in components)
            {
                var template = component.Template;
                var curves = template.Curves.Concat(template.DatumPlanes.SelectMany(d => d.Curves)).Select(c => c.Shape)
                    .Concat(template.Bodies.SelectMany(b => b.Edges).Select(e => (ITrimmedCurve)e.Shape)).ToList();
                if (mirroring)
                {
                    // Mirrored as the add-in turns a mirrored occurrence over: 180 degrees about the Y axis through the part's centre.
                    var centre = curves.Aggregate(Box.Empty, (box, c) => box | c.GetBoundingBox(Matrix.Identity)).Center;
                    var mirror = Matrix.CreateRotation(Line.Create(centre, Direction.DirY), Math.PI);
                    curves = curves.Select(c => (ITrimmedCurve)CurveSegment.Create(c).CreateTransformedCopy(mirror)).ToList();
                }
                var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
                TcExport.SaveCurves(curves, path, thickness > 0 ? thickness : template.SheetMetal?.Thickness ?? 0, materialName, rawMaterialName);
                var data = File.ReadAllBytes(path);
                File.Delete(path);
                yield return new TcPartInfo(template.Name + suffix + ext, data, materialName, component);
            }
        }
    }

    public class TcObjectExporter
    {
        public IList<TcPartInfo> SavedParts { get; } = new List<TcPartInfo>();

        // Saves each part's file beside the active document.
        public void SaveIdentifiedParts(IEnumerable<TcPartInfo> parts)
        {
            var folder = Path.GetDirectoryName(Window.ActiveWindow?.Document?.Path ?? string.Empty);
            foreach (var part in parts)
            {
                if (!string.IsNullOrEmpty(folder))
                {
                    File.WriteAllBytes(Path.Combine(folder, part.FileName), part.Data);
                }
                SavedParts.Add(part);
            }
        }
    }

    public interface TiSpaceClaimUndoManager
    {
        void StartTransaction();
        void StopTransaction();
        void RollbackTransaction();
    }

    // Keeps the nesting of the transactions the add-in opens; the host stand-in has no undo history to roll back.
    public class TcSpaceClaimUndoManager : TiSpaceClaimUndoManager
    {
        public int Depth { get; private set; }
        public void StartTransaction() => Depth++;
        public void StopTransaction() => Depth = Math.Max(0, Depth - 1);
        public void RollbackTransaction() => Depth = Math.Max(0, Depth - 1);
    }
}
