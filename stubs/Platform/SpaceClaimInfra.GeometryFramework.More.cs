// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.CustomObjects;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    // The bodies of a part, usable both as an enumerator (MoveNext tells whether there is one) and in foreach.
    public sealed class TcBodyEnumerator : IEnumerator<TcBody>, IEnumerable<TcBody>
    {
        private readonly List<TcBody> mBodies;
        private int mIndex = -1;

        public TcBodyEnumerator(IEnumerable<TcBody> bodies) { mBodies = bodies.ToList(); }
        public TcBody Current => mIndex >= 0 && mIndex < mBodies.Count ? mBodies[mIndex] : null;
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++mIndex < mBodies.Count;
        public void Reset() => mIndex = -1;
        public void Dispose() { }
        public IEnumerator<TcBody> GetEnumerator() => mBodies.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // A place where two bodies' edges meet: the shared piece (zero length where they only touch).
    public class TcBodyIntersection
    {
        public TcBodyIntersection(CurveSegment segment) { Segment = segment; }
        public CurveSegment Segment { get; }
    }

    // Geometry questions the add-in asks of host faces, edges, curves and parts.
    public static class TcSpaceClaimGeometryExtensions
    {
        public const string UnfoldPartSuffix = " (Unfold)";

        public static bool IsPlaneFace(this DesignFace face) => face?.Shape.GetGeometry<Plane>() != null;

        // The stand-in host knows only planes as analytic surfaces, so every non-planar face counts as a bend (cylinder/cone) face.
        public static bool IsCylinderOrConeFace(this DesignFace face) => face != null && face.Shape.GetGeometry<Plane>() == null;

        public static IEnumerable<DesignFace> GetConnectedFaces(this DesignFace face, bool includeBendFaces) => Tc2DProcessingUtility.GetConnectedFaces(face, includeBendFaces);

        // Two trimmed curves coincide when their carriers do and they cover the same stretch (same ends, either way round).
        public static bool IsCoincident(this ITrimmedCurve curve, ITrimmedCurve other) =>
            curve != null && other != null && curve.Geometry.IsCoincident(other.Geometry) &&
            (Same(curve.StartPoint, other.StartPoint) && Same(curve.EndPoint, other.EndPoint) || Same(curve.StartPoint, other.EndPoint) && Same(curve.EndPoint, other.StartPoint));

        private static bool Same(Point a, Point b) => (a - b).Magnitude <= Accuracy.LinearResolution;

        // All planar faces reachable from the face through planar neighbours (the straight flanges around it).
        public static IEnumerable<IDocObject> ComputeAllStraightConnectedFaces(this DesignFace face)
        {
            var found = new List<DesignFace>();
            var open = new Queue<DesignFace>();
            open.Enqueue(face);
            while (open.Count > 0)
            {
                var f = open.Dequeue();
                if (found.Contains(f) || !f.IsPlaneFace())
                    continue;
                found.Add(f);
                foreach (var n in f.AdjacentFaces)
                    open.Enqueue(n);
            }

            return found;
        }

        // The curve laid flat onto the plane: lines and arcs keep their kind, anything else becomes the chord of its projected ends.
        public static ITrimmedCurve ProjectToPlane(this ITrimmedCurve curve, Plane plane)
        {
            Point Project(Point p) => plane.ProjectPoint(p).Point;
            if (curve.Geometry is Circle circle && circle.Frame.DirZ.IsParallel(plane.Frame.DirZ))
            {
                var frame = Frame.Create(Project(circle.Frame.Origin), circle.Frame.DirX, circle.Frame.DirY);
                return CurveSegment.Create(Circle.Create(frame, circle.Radius), curve.Bounds, curve.IsReversed);
            }

            var start = Project(curve.StartPoint);
            var end = Project(curve.EndPoint);
            return (end - start).Magnitude > Accuracy.LinearResolution
                ? CurveSegment.Create(start, end)
                : CurveSegment.Create(Line.Create(start, plane.Frame.DirX), Interval.Create(0, 0));
        }

        public static IEnumerable<DesignCurve> GetConnectedCurves(this List<DesignCurve> seeds, IEnumerable<DesignCurve> curves) =>
            Tc2DProcessingHelper.GetConnectedCurves(seeds, curves);

        public static IEnumerable<ITrimmedCurve> GetConnectedCurves(this List<ITrimmedCurve> seeds, IEnumerable<ITrimmedCurve> curves) =>
            Tc2DProcessingHelper.GetConnectedCurves(seeds, curves);

        // The centre of the profile's boundary box.
        public static Point GetProfileCenter(this Profile profile)
        {
            var box = profile.Boundary.Aggregate(Box.Empty, (b, c) => b | CurveSegment.Create(c).GetBoundingBox(Matrix.Identity));
            return box.IsEmpty ? profile.Plane.Frame.Origin : box.Center;
        }

        // Whether the datum plane is one the add-in laid for 2D work: the 2D export plane or a plane lying in the section plane.
        public static bool IsAddOn2DPlane(this DatumPlane datumPlane, Plane sectionPlane)
        {
            if (datumPlane == null)
                return false;
            if (datumPlane.Name == TcSpaceClaimUtils.ExportPlaneName)
                return true;
            var plane = datumPlane.Shape.Geometry as Plane;
            return plane != null && sectionPlane != null && plane.Frame.DirZ.IsParallel(sectionPlane.Frame.DirZ) && sectionPlane.ContainsPoint(plane.Frame.Origin);
        }

        // The pieces where an edge of one body runs along or touches an edge of the other: one piece per run of touching samples.
        public static IEnumerable<TcBodyIntersection> GetIntersections(this Body body, Body other)
        {
            var result = new List<TcBodyIntersection>();
            foreach (var a in body.Edges)
            {
                foreach (var b in other.Edges)
                {
                    var runs = new List<List<Point>>();
                    var touching = false;
                    foreach (var p in Separation.Sample(a, 32))
                    {
                        var onB = (b.ProjectPoint(p).Point - p).Magnitude <= Accuracy.LinearResolution;
                        if (onB && !touching)
                            runs.Add(new List<Point>());
                        if (onB)
                            runs.Last().Add(p);
                        touching = onB;
                    }

                    foreach (var run in runs)
                    {
                        var start = run.First();
                        var end = run.Last();
                        result.Add(new TcBodyIntersection((end - start).Magnitude > Accuracy.LinearResolution
                            ? CurveSegment.Create(start, end)
                            : CurveSegment.Create(Line.Create(start, Direction.DirX), Interval.Create(0, 0))));
                    }
                }
            }

            return result;
        }

        // The bend face that touches the anchor face (the side the bend is measured from); else the first bend face.
        public static TcFace GetReferenceFace(this IEnumerable<TcFace> bendFaces, TcFace anchorFace)
        {
            var faces = bendFaces.ToList();
            var anchor = anchorFace?.SCFace.Face;
            return faces.FirstOrDefault(f => anchor != null && f.SCFace.Face.AdjacentFaces.Contains(anchor)) ?? faces.FirstOrDefault();
        }

        // The part's faces whose monikers are among the given ones.
        public static IEnumerable<DesignFace> ResolveFaceMonikers(this IEnumerable<string> monikers, TcModelerPart part)
        {
            var wanted = new HashSet<string>(monikers);
            return part.SCPart.Bodies.SelectMany(b => b.Faces).Where(f => wanted.Contains(f.Moniker.ToString())).ToList();
        }

        // Removes the flat pattern an earlier unfold left on the part.
        public static void DeleteUnfoldIfAlreadyPresent(this Part part)
        {
            if (part?.FlatPattern == null)
                return;
            part.FlatPattern.FlatPart.Delete();
            part.FlatPattern = null;
        }

        // Unfolds the sheet-metal part into a flat part kept as its flat pattern; false when there is nothing to unfold.
        public static bool GetIfUnfoldCreated(this Part part)
        {
            if (part?.SheetMetal == null || !part.Bodies.Any())
                return false;
            var unfold = new Valdano.Unfold.TcUnfoldBuilder(part, Valdano.Unfold.UNFOLD_OPTION.ACTUAL);
            if (unfold.UnfoldedBody == null)
                return false;
            var flatPart = Part.Create(part.Document, part.Name + UnfoldPartSuffix);
            DesignBody.Create(flatPart, part.Name, unfold.UnfoldedBody);
            part.FlatPattern = new FlatPattern(flatPart);
            return true;
        }
    }

    // Finds the one plane all given curves lie in.
    public class Tc2DSketchPlaneFinder
    {
        private readonly List<ITrimmedCurve> mCurves;

        public Tc2DSketchPlaneFinder(IEnumerable<ITrimmedCurve> curves) { mCurves = curves?.ToList() ?? new List<ITrimmedCurve>(); }

        public bool TryGetPlane(ref Plane plane)
        {
            var points = mCurves.SelectMany(c => Separation.Sample(c, c.Geometry is Line ? 1 : 8)).ToList();
            var circle = mCurves.Select(c => c.Geometry).OfType<Circle>().FirstOrDefault();
            Plane candidate = null;
            if (circle != null)
                candidate = Plane.Create(circle.Frame);
            else if (points.Count >= 3)
            {
                var origin = points[0];
                var dirA = points.Select(p => p - origin).FirstOrDefault(v => v.Magnitude > Accuracy.LinearResolution);
                if (dirA != null)
                {
                    var normal = points.Select(p => Vector.Cross(dirA, p - origin)).FirstOrDefault(v => v.Magnitude > Accuracy.LinearResolution);
                    if (normal != null)
                        candidate = Plane.Create(Frame.Create(origin, normal.Direction));
                }
            }

            if (candidate == null || !points.All(candidate.ContainsPoint))
                return false;
            plane = candidate;
            return true;
        }
    }

    // The standard view directions the add-in turns the window to.
    public static class ViewProjection
    {
        // Trimetric: turned 30 degrees about Z, then tilted 60 degrees about the new X axis.
        public static Matrix Trimetric =>
            Matrix.CreateRotation(Line.Create(Point.Origin, Direction.DirX), -Math.PI / 3) * Matrix.CreateRotation(Line.Create(Point.Origin, Direction.DirZ), Math.PI / 6);
    }

    // A corner relief of a sheet-metal part: the faces around the corner.
    public class TcSheetMetalCorner : TcGeometry
    {
        public TcSheetMetalCorner(IEnumerable<DesignFace> faces) : base(faces.FirstOrDefault()) { CornerFaces = faces.Select(f => new TcFace(f)).ToList(); }
        public IList<TcFace> CornerFaces { get; }
    }

    // Gives the thickness the data scope's material commits the part to.
    public interface TiCommitedMaterialInfoProvider
    {
        double GetAssignedThickenss(TiDataScope dataScope);
    }

    public class TcCommitedMaterialInfoProvider : TiCommitedMaterialInfoProvider
    {
        public double GetAssignedThickenss(TiDataScope dataScope) =>
            dataScope?.GetPDMObject<Valdano.DradaRio.TechnologyUtility.TcDesignedPart>()?.Thickness ?? 0;
    }

    // Makes custom objects: the handler is bound to a part under a name.
    public class TcCustomObjectFactory
    {
        public TiCustomObject Create(TcModelerPart part, string name, TcCustomObjectHandler handler) => new TcSpaceClaimCustomObject(part, name, handler);
    }

    // A custom object kept on a part; its geometry is the handler's.
    public class TcSpaceClaimCustomObject : TiCustomObject
    {
        public TcSpaceClaimCustomObject(TcModelerPart part, string name, TcCustomObjectHandler handler)
        {
            Part = part;
            Name = name;
            Handler = handler;
        }

        public TcModelerPart Part { get; }
        public string Name { get; }
        public TcCustomObjectHandler Handler { get; }
        public TiGeometry Geometry { get; private set; }
        public bool IsShown { get; private set; } = true;
        public System.Drawing.Color? HighlightColor { get; private set; }

        public Valdano.DradaRio.ProcessDataModel.TcPDMObject GetPDMObject() => Handler.GetPDMObject();

        public void InitGeometry()
        {
            Geometry = Handler.GetGeometry();
            Handler.SetMoniker(Part?.Name + "/" + Name);
        }

        public void RenderSelection() => HighlightColor = System.Drawing.Color.Orange;
        public void ShowComponent(bool show) => IsShown = show;
        public void Highlight(System.Drawing.Color color) => HighlightColor = color;
    }

    // What the package needs of an exploded panel: its raw material and the tools it may use.
    public struct TsExplodedComponentDataProvider
    {
        public TiRawMaterialInfo RawMaterialInfo { get; set; }
        public string ToolList { get; set; }
    }

    // Writes an exploded assembly's panels into the package folder: one .ttng description per panel.
    public class TcAssemblyPackageBuilder
    {
        private readonly string mPath;
        private readonly IDictionary<Component, TsExplodedComponentDataProvider> mData;
        private readonly double mThickness;
        private readonly TsReNotchSettings mSettings;

        public TcAssemblyPackageBuilder(string path, IDictionary<Component, TsExplodedComponentDataProvider> data, double thickness, TsReNotchSettings settings)
        {
            mPath = path;
            mData = data;
            mThickness = thickness;
            mSettings = settings;
        }

        public IList<string> Build()
        {
            Directory.CreateDirectory(mPath);
            var files = new List<string>();
            foreach (var entry in mData)
            {
                var name = entry.Key.Content.Master.Name;
                var file = Path.Combine(mPath, name + ".ttng");
                new XElement("Panel",
                    new XAttribute("Name", name),
                    new XAttribute("Thickness", entry.Key.Template.SheetMetal?.Thickness ?? mThickness),
                    new XAttribute("RawMaterial", entry.Value.RawMaterialInfo?.ToString() ?? string.Empty),
                    new XAttribute("ToolList", entry.Value.ToolList ?? string.Empty),
                    new XAttribute("Bodies", entry.Key.Template.Bodies.Count()),
                    new XAttribute("ReNotch", mSettings != null)).Save(file);
                files.Add(file);
            }

            return files;
        }
    }

    // Writes the assembly structure: the source part and its panels.
    public class TcAssemblyXmlWriter
    {
        private readonly Stream mStream;

        public TcAssemblyXmlWriter(Stream stream) { mStream = stream; }

        public void Write(Part sourcePart, IEnumerable<Part> parts) =>
            new XElement("Assembly", new XAttribute("Name", sourcePart?.Name ?? string.Empty),
                parts.Select(p => new XElement("Part", new XAttribute("Name", p.Name)))).Save(mStream);
    }

    public class TsAssemblyExplodeInfo
    {
        public bool IsExplodeSuccessful { get; set; }
        public IEnumerable<Component> ExplodedComponents { get; set; } = new List<Component>();
        public string Path { get; set; }
    }

    // Explodes an assembly part: every component holding geometry becomes a panel file <name>.scdoc in the folder, holding the part's
    // curves and edges with its sheet data in the import/export replacement's own format (DRGEO), so it reads back.
    public class TcAssemblyExploder
    {
        private readonly Part mPart;
        private readonly string mFolder;
        private readonly List<string> mWritten = new List<string>();

        public TcAssemblyExploder(Part part, string folder)
        {
            mPart = part;
            mFolder = folder;
        }

        public TsAssemblyExplodeInfo Explode()
        {
            var components = mPart?.Components.Where(c => !TcSpaceClaimComponentUtils.IsEmptyComponent(c)).ToList() ?? new List<Component>();
            if (components.Count == 0 || string.IsNullOrEmpty(mFolder))
                return new TsAssemblyExplodeInfo { IsExplodeSuccessful = false, Path = mFolder };
            Directory.CreateDirectory(mFolder);
            foreach (var c in components)
            {
                var file = System.IO.Path.Combine(mFolder, c.Content.Master.Name + ".scdoc");
                var part = c.Content.Master;
                ImportExport.Api.TcExport.SaveCurves(TcSpaceClaimUtils.PartCurves(part), file, part.SheetMetal?.Thickness ?? 0,
                    TcSpaceClaimUtils.Attribute(part, TcModelerPart.MaterialAttribute), TcSpaceClaimUtils.Attribute(part, TcModelerPart.RawMaterialAttribute));
                mWritten.Add(file);
            }

            return new TsAssemblyExplodeInfo { IsExplodeSuccessful = true, ExplodedComponents = components, Path = mFolder };
        }

        // Removes the panel files Explode wrote.
        public void Cleanup()
        {
            foreach (var file in mWritten.Where(File.Exists))
                File.Delete(file);
            mWritten.Clear();
        }
    }
}

namespace Valdano.DradaRio.SpaceClaimInfra._2DGeometryCompare
{
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

    // Compares the outlines of two selected planar faces: the edges of the second face (laid onto the first) that the first does not have.
    public class Tc2DCompareResult
    {
        public IEnumerable<ITrimmedCurve> Compare2DGeometry(IEnumerable<IDocObject> selection)
        {
            var faces = selection.OfType<DesignFace>().Where(f => f.IsPlaneFace()).ToList();
            if (faces.Count != 2)
                return Enumerable.Empty<ITrimmedCurve>();
            var first = faces[0].Shape;
            var second = faces[1].Shape;
            var map = Matrix.CreateMapping(first.GetGeometry<Plane>().Frame, second.GetGeometry<Plane>().Frame).Inverse;
            var reference = first.Edges.Select(e => (ITrimmedCurve)CurveSegment.Create(e)).ToList();
            var moved = second.Edges.Select(e => (ITrimmedCurve)CurveSegment.Create(e.Geometry.CreateTransformedCopy(map), e.Bounds)).ToList();
            bool Same(ITrimmedCurve a, ITrimmedCurve b) =>
                a.Geometry.IsCoincident(b.Geometry) && Accuracy.EqualLengths(CurveSegment.Create(a).Length, CurveSegment.Create(b).Length);
            return moved.Where(m => !reference.Any(r => Same(r, m)))
                .Concat(reference.Where(r => !moved.Any(m => Same(r, m)))).ToList();
        }
    }
}
