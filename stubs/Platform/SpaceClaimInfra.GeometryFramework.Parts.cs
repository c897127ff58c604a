// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    // Wraps a host part: its components, bodies, sheet-metal bends and sheet data come from the host stand-in.
    public class TcModelerPart : TcModelerEntity
    {
        public const string MaterialAttribute = "MaterialName";
        public const string RawMaterialAttribute = "RawMaterialName";

        public TcModelerPart(Part part) : base(part) { SCPart = part; }

        public Part SCPart { get; }
        public string Name => SCPart.Name;
        public IEnumerable<TcComponent> Components => SCPart.Components.Select(c => new TcComponent(new TcSpaceClaimComponent(c)));
        public TcBodyEnumerator Bodies => new TcBodyEnumerator(SCPart.Bodies.Select(b => new TcBody(b)));
        public IEnumerable<DatumPlane> DatumPlanes => SCPart.DatumPlanes;
        public bool IsSheetMetalPart => SCPart.SheetMetal != null;
        public double Thickness => SCPart.SheetMetal?.Thickness ?? 0;
        public string MaterialName
        {
            get => TryGetTextAttribute(MaterialAttribute, out var name) ? name : null;
            set => SetTextAttribute(MaterialAttribute, value);
        }

        public string RawMaterialName
        {
            get => TryGetTextAttribute(RawMaterialAttribute, out var name) ? name : null;
            set => SetTextAttribute(RawMaterialAttribute, value);
        }
        public bool IsUnfoldPart => IsSheetMetalPart && !SCPart.SheetMetal.Bends.Any();
        public bool IsPartUnfoldable => IsSheetMetalPart;
        public TcModelerPart FoldedPart => this;
        public TcComponent UnfoldComponet => Components.FirstOrDefault(c => c.IsFlatPatternValid());

        // A form profile is a group of the part's curves tagged with the same form descriptor.
        public IEnumerable<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.Ts2DFormProfile> Get2DFormProfile() =>
            SCPart.Curves.Where(c => c.TryGetTextAttribute(FormProfileAttribute, out _))
                .GroupBy(c => { c.TryGetTextAttribute(FormProfileAttribute, out var d); return d; })
                .Select(g => new Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.Ts2DFormProfile(g.Key, g.Select(c => new TcWireCurve(new TcSpaceClaimWireCurve(c))).ToList()))
                .ToList();

        public const string FormProfileAttribute = "FORM_PROFILE_2D";

        public Part GetFoldedSpaceClaimPart() => SCPart;
        public TcSpaceClaimPart GetPart() => new TcSpaceClaimPart(SCPart);
        public IEnumerable<TcSheetMetalBend> GetSheetMetalBends() => TcSheetMetalBend.Of(SCPart.SheetMetal?.Bends ?? Enumerable.Empty<Bend>());
        // A form's faces are the part's faces lying over its profile's box.
        public IEnumerable<TcSheetMetalForm> GetSheetMetalForms() =>
            (SCPart.SheetMetal?.Forms ?? Enumerable.Empty<SheetMetalForm>()).Select(f => CreateForm(f, FormFaces(f).ToList()));

        // A form whose faces stand off its profile's plane has a height: the largest distance of a face centre from that plane.
        private static TcSheetMetalForm CreateForm(SheetMetalForm form, List<DesignFace> faces)
        {
            double height = form.Profile?.Plane == null ? 0 : faces.Select(f => Math.Abs(form.Profile.Plane.SignedDistance(TcSpaceClaimFaceUtils.GetFaceCenterPoint(f)))).DefaultIfEmpty(0).Max();
            return Accuracy.LengthIsPositive(height) ? new Forms.TcHeightForm(form, faces, height) : new TcSheetMetalForm(form, faces);
        }

        private IEnumerable<DesignFace> FormFaces(SheetMetalForm form)
        {
            if (form.Profile == null)
            {
                return Enumerable.Empty<DesignFace>();
            }
            var box = TcGeometry.GetBoundingBox(form.Profile.Boundary);
            return SCPart.Bodies.SelectMany(b => b.Faces).Where(f => TcGeometry.GetBoundingBox(f.Shape, Matrix.Identity).Center is var c
                && c.X >= box.MinCorner.X && c.X <= box.MaxCorner.X && c.Y >= box.MinCorner.Y && c.Y <= box.MaxCorner.Y).ToList();
        }

        public IEnumerable<TcSheetMetalBend> GetValidSheetMetalBends() => GetSheetMetalBends().Where(b => !b.SheetMetalBend.IsDeleted);

        public bool Has2DExportPlane() => TcSpaceClaimUtils.Has2DExportPlane(this);
        public DatumPlane Get2DExportPlane() => TcSpaceClaimUtils.Get2DExportPlane(this);

        // A part holding just one component and no bodies of its own is simplified (its content is that component's part).
        public TePartState GetPartState() =>
            SCPart.Components.Count() > 1 ? TePartState.Assembly
            : SCPart.Components.Count() == 1 && !SCPart.Bodies.Any() ? TePartState.SIMPLIFIED
            : IsSheetMetalPart ? TePartState.SheetMetalPart
            : SCPart.Bodies.Any() ? TePartState.SolidPart
            : TePartState.NoPart;

        public TcFace GetOppositeFace(TcFace face) => SCPart.SheetMetal?.GetOppositeFace(face.DesignFace) is DesignFace opposite ? new TcFace(opposite) : null;
    }

    // The host part a CAD part geometry was built from.
    public class TcSpaceClaimCADPart : TcModelerEntity
    {
        public TcSpaceClaimCADPart(Part part) : base(part) { Part = part; }
        public Part Part { get; }
        public IEnumerable<TcSpaceClaimComponent> Components => Part.Components.Select(c => new TcSpaceClaimComponent(c));
        public Part GetFoldedPart() => Part;
        public TcSheetMetalBendGraph SheetMetalBendGraph => Part.SheetMetal == null ? null : TcSheetMetalGraphFactory.Create(Part.SheetMetal);

        // The bends coupled with a bend: the listed bends (not the bend itself) the graph joins to it through a shared flange with the same angle.
        public static IEnumerable<Bend> IsCoupledBend(Bend bend, IEnumerable<Bend> bends, TcSheetMetalBendGraph graph) =>
            bends.Where(b => graph != null && graph.AreNeighbours(b, bend) && TcAccuracy.CompareAngles(b.Angle, bend.Angle) == 0);
    }

    public class TcSpaceClaimPart : TcSpaceClaimCADPart
    {
        public TcSpaceClaimPart(Part part) : base(part) { }
        public string Name => Part.Name;
        public bool IsPartUnfoldable => Part.SheetMetal != null;
        public double Thickness => Part.SheetMetal?.Thickness ?? 0;
        public IEnumerable<Bend> GetAllBends() => Part.SheetMetal?.Bends ?? Enumerable.Empty<Bend>();

        public double KFactor
        {
            get => TryGetNumberAttribute("KFactor", out var k) ? k : 0;
            set => SetNumberAttribute("KFactor", value);
        }

        // The host's conversion; false when the part has no body or the host refuses its bodies.
        public bool ConvertToSheetMetal()
        {
            if (Part.SheetMetal != null)
            {
                return true;
            }
            if (!Part.Bodies.Any())
            {
                return false;
            }
            try
            {
                Part.ConvertToSheetMetal();
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public void DeleteSheetMetal() => Part.SheetMetal = null;

        // Stale anchor markings go: every face but the part's anchor face (the one GetFlodedPartAnchorFace gives) loses the attribute.
        public void RemoveAnchorFaceAttributeFromFaces()
        {
            var anchor = GetFlodedPartAnchorFace()?.DesignFace;
            foreach (var face in Part.Bodies.SelectMany(b => b.Faces).Where(f => f != anchor))
            {
                face.RemoveTextAttribute(TcSpaceClaimFaceUtils.AnchorFaceAttribute);
            }
        }

        public TcFace GetFlodedPartAnchorFace() => Part.Bodies.SelectMany(b => b.Faces).Where(TcSpaceClaimFaceUtils.IsAnchorFaceAttributeDefined).Select(f => new TcFace(f)).FirstOrDefault();
    }

    public abstract class TcModelerComponent : TcModelerEntity
    {
        protected TcModelerComponent(IDocObject component) : base(component) { }
    }

    public class TcComponent : TcModelerComponent
    {
        public TcComponent(TcSpaceClaimComponent component) : base(component.Component) { SpaceClaimComponent = component; }

        public new bool IsDeleted => Component == null || Component.IsDeleted;
        public IEnumerable<DesignBody> SurfaceBodies => GetOpenBodies();
        public bool Has2DExportPlane() => ModelerPart.Has2DExportPlane();

        // Components of the stand-in always live in the document of their parent, so there is nothing to pull in.
        public void InternalizeComponent(TcModelerPart rootPart, bool keepSourceLink)
        {
        }

        public TcSpaceClaimComponent SpaceClaimComponent { get; }
        public Component Component => SpaceClaimComponent.Component;
        public Part Template => Component.Template;
        public TcModelerPart ModelerPart => new TcModelerPart(Component.Template);
        public IEnumerable<TcBody> Bodies => Component.Template.Bodies.Select(b => new TcBody(b));
        public bool IsAssembly => Component.Template.Components.Any();
        public bool HasOnly2DGeometry => !Component.Template.Bodies.Any() && Component.Template.Curves.Any();
        public bool IsPartThicknessValid => TcAccuracy.CompareLengths(Component.Template.SheetMetal?.Thickness ?? 0, 0) > 0;
        public IEnumerable<TcDatumPlane> DatumPlanes => Component.Template.DatumPlanes.Select(d => new TcDatumPlane(new TcSpaceClaimDatumPlane(d)));
        public SheetMetalAspect GetSheetMetalAspect() => Component.Template.SheetMetal;
        public IEnumerable<Bend> GetBends() => Component.Template.SheetMetal?.Bends ?? Enumerable.Empty<Bend>();
        public IEnumerable<DesignBody> GetOpenBodies() => Component.Template.Bodies.Where(b => !b.Shape.IsClosed);
        public bool IsFlatPatternValid() => ModelerPart.IsUnfoldPart;

        public IEnumerable<TcSheetMetalBend> GetAsymmetricJoggleBends() =>
            GetBends().Where(b => b.Type == BendType.Joggle).Select(b => new TcSheetMetalBend(new TcSpaceClaimSheetMetalBend(b))).Where(b => !b.IsSymmetricJoggleBend()).ToList();
    }

    public class TcSpaceClaimComponent
    {
        public TcSpaceClaimComponent(Component component) { Component = component; }
        public Component Component { get; }
        public bool IsDeleted => Component.IsDeleted;
        public IEnumerable<DesignBody> Bodies => Component.Template.Bodies;
        public TcSpaceClaimPart SpaceClaimPart => new TcSpaceClaimPart(Component.Template);
    }

    public static class TcPartExtensions
    {
        public static DesignFace GetAnchorFace(this Part part) => TcSpaceClaimUtils.GetAnchorFace(part);

        // A part holds 2D sketches when it or its components' parts have sketch curves (free or on datum planes), bodies or not.
        public static bool Has2DSketches(this Part part)
        {
            var parts = new[] { part }.Concat(part.Components.Select(c => c.Template)).ToList();
            return parts.Any(p => p.Curves.Any() || p.DatumPlanes.Any(d => d.Curves.Any()));
        }

        public const string ImportErrorAttribute = "IMPORT_ERROR";

        // Curves drawn to show import errors carry the import-error mark.
        public static void DeleteImportErrorCurves(this Part part)
        {
            foreach (var curve in part.Curves.Concat(part.DatumPlanes.SelectMany(d => d.Curves)).Where(c => c.TryGetTextAttribute(ImportErrorAttribute, out _)).ToList())
            {
                curve.Delete();
            }
        }

        // Open contours of the part's sketch (or of its 2D export plane) are the errors an export would meet.
        public static IEnumerable<Valdano.DradaRio.ImportExport.Api.Ts2DImportErrorInfo> ValidateExportErrors(this Part part, bool use2DExportPlane,
            Valdano.DradaRio.ImportExport.Api.SheetMetal.TsReNotchSettings notchSettings)
        {
            var plane = use2DExportPlane ? part.DatumPlanes.FirstOrDefault(d => d.Name == TcSpaceClaimUtils.Get2DExportPlaneName()) : null;
            return plane == null ? Tc2DProcessingUtility.GetImportErrors(part) : Tc2DProcessingUtility.GetImportErrors(plane.Curves.Select(c => c.Shape));
        }

        public static bool HasOnly2DGeometry(this Component component) => !component.Template.Bodies.Any() && component.Template.Curves.Any();
    }

    public static class TcSpaceClaimComponentUtils
    {
        public static bool IsEmptyComponent(Component component) => component == null || (!component.Template.Bodies.Any() && !component.Template.Curves.Any() && !component.Template.DatumPlanes.Any(d => d.Curves.Any()) && !component.Template.Components.Any());
        public static bool IsEmptyComponent(TcComponent component) => component == null || IsEmptyComponent(component.Component);
        public static bool IsAssembly(TcComponent component) => component.IsAssembly;
        public static bool IsAssembly(TcComponent component, bool includeEmpty) => component.Component.Template.Components.Any(c => includeEmpty || !IsEmptyComponent(c));
    }

    public interface TiActiveComponentHelper
    {
        TcComponent GetActiveComponent(IEnumerable<TcComponent> components);
        Component GetActiveComponent();
    }

    // The active component is the first non-empty component of the active window's main part.
    public class TcActiveComponentHelper : TiActiveComponentHelper
    {
        public TcComponent GetActiveComponent(IEnumerable<TcComponent> components) =>
            components?.FirstOrDefault(c => !c.IsDeleted && !TcSpaceClaimComponentUtils.IsEmptyComponent(c)) ?? components?.FirstOrDefault();

        public Component GetActiveComponent() =>
            Window.ActiveWindow?.Document?.MainPart?.Components.FirstOrDefault(c => !TcSpaceClaimComponentUtils.IsEmptyComponent(c));
    }

    public static class TcSpaceClaimFaceUtils
    {
        // An inlay face is sunk into the sheet: its outer edges all lie on an inner loop of a neighbouring face.
        public static bool IsInlayFace(DesignFace face, ISheetMetalAspect aspect)
        {
            var outer = face.Shape.Loops.FirstOrDefault(l => l.IsOuter);
            return outer != null && face.AdjacentFaces.Any(n => n.Shape.Loops.Any(l => !l.IsOuter && outer.Edges.All(l.Edges.Contains)));
        }

        public const string AnchorFaceAttribute = "AnchorFace";

        public static bool IsAnchorFaceAttributeDefined(DesignFace face) => face != null && face.TryGetTextAttribute(AnchorFaceAttribute, out _);
        public static Point GetFaceCenterPoint(IDesignFace face) => TcGeometry.GetBoundingBox(face.Shape, Matrix.Identity).Center;

        public static Vector GetFaceNormal(IDesignFace face)
        {
            var normal = face.Shape.ProjectPoint(GetFaceCenterPoint(face)).Normal.UnitVector;
            return face.Shape.IsReversed ? -normal : normal;
        }

        public static IEnumerable<DesignFace> ResolveFaceMonikers(IEnumerable<string> monikers, TcModelerPart part)
        {
            var wanted = new HashSet<string>(monikers ?? Enumerable.Empty<string>());
            return part.SCPart.Bodies.SelectMany(b => b.Faces).Where(f => wanted.Contains(f.Moniker.ToString()));
        }
    }
}

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    // Bends are neighbours when a face touches the faces of both.
    public class TcSheetMetalBendGraph
    {
        public TcSheetMetalBendGraph(ISheetMetalAspect aspect)
        {
            SheetMetal = aspect;
            Bends = aspect?.Bends.ToList() ?? new List<Bend>();
        }

        public ISheetMetalAspect SheetMetal { get; }
        public IList<Bend> Bends { get; }

        // The graph's vertices are the flanges: the faces beside the bends that are not bend faces themselves.
        public IEnumerable<DesignFace> Vertices => Bends.SelectMany(b => b.Faces.SelectMany(f => f.AdjacentFaces)).Where(f => !Bends.Any(b => b.Faces.Contains(f))).Distinct().ToList();

        public bool AreNeighbours(Bend a, Bend b) =>
            a != b && a.Faces.SelectMany(f => f.AdjacentFaces).Intersect(b.Faces.SelectMany(f => f.AdjacentFaces)).Any();
    }

    public static class TcSheetMetalGraphFactory
    {
        public static TcSheetMetalBendGraph Create(ISheetMetalAspect aspect) => new TcSheetMetalBendGraph(aspect);
    }

    // The geometry of a CAD part: its host part, bodies and the flanges beside each bend.
    public class TcCADPartGeometry
    {
        private TcCADPartGeometry(TcComponent component, TcSheetMetalBendGraph bendGraph)
        {
            Component = component;
            SpaceClaimCADPart = new TcSpaceClaimPart(component.Template);
            BendGraph = bendGraph;
        }

        public TcComponent Component { get; }
        public TcSpaceClaimCADPart SpaceClaimCADPart { get; }
        public TcSheetMetalBendGraph BendGraph { get; }
        public TcBodyEnumerator Bodies => new TcBodyEnumerator(Component.Bodies);
        public TcModelerPart FoldedPart => Component.ModelerPart;
        public TcComponent PartComponent => Component;
        public bool IsEmptyPart() => !Component.Template.Bodies.Any() && !Component.Template.Curves.Any();
        public bool HasValidImportGeometry() => Component.Template.Bodies.Any() && !Tc2DProcessingUtility.GetImportErrors(Component.Template).Any();
        public bool IsDeleted() => Component.IsDeleted;
        public void SetTextAttribute(string name, string value) => Component.Template.SetTextAttribute(name, value);
        public bool IsSheetMetalPart => Component.Template.SheetMetal != null;

        public static TcCADPartGeometry CreateCADPartGeometry(TcComponent component, bool createBendGraph) =>
            component == null ? null : new TcCADPartGeometry(component, createBendGraph ? TcSheetMetalGraphFactory.Create(component.Template.SheetMetal) : null);

        // For each bend, the length of each flange beside it (GetFlangeLengths).
        public IDictionary<TcSheetMetalBend, IEnumerable<double>> GetMapOfCornerBendAndFlangeLengths()
        {
            var map = new Dictionary<TcSheetMetalBend, IEnumerable<double>>();
            var bends = Component.Template.SheetMetal?.Bends ?? Enumerable.Empty<Bend>();
            foreach (var bend in bends)
            {
                var lengths = GetFlangeLengths(bend, false).ToList();
                if (lengths.Any())
                {
                    map[new TcSheetMetalBend(new TcSpaceClaimSheetMetalBend(bend))] = lengths;
                }
            }
            return map;
        }

        // For each flange beside the bend (a face that meets a bend face along its bend line, not the sheet's side face across
        // its end) its length: the farthest distance of its edges from the line it shares with the bend; or, to its inner
        // contours, the nearest distance of its holes' edges.
        internal IEnumerable<double> GetFlangeLengths(Bend bend, bool toInnerContours)
        {
            foreach (var bendFace in bend.Faces)
            {
                foreach (var flange in bendFace.AdjacentFaces.Where(f => !bend.Faces.Contains(f)))
                {
                    var shared = Valdano.Unfold.TcFlatLayout.FlangeEdge(bendFace, flange);
                    if (shared == null)
                    {
                        continue;
                    }
                    var axis = (shared.EndPoint - shared.StartPoint).Direction;
                    Func<IEnumerable<Edge>, IEnumerable<double>> distances = edges => edges
                        .SelectMany(e => Enumerable.Range(0, 9).Select(i => e.Geometry.PointAt(e.Bounds.Parameter(i / 8.0))))
                        .Select(p => Vector.Cross(p - shared.StartPoint, axis.UnitVector).Magnitude);
                    var holes = flange.Shape.Loops.Where(l => !l.IsOuter).SelectMany(l => l.Edges).ToList();
                    if (!toInnerContours)
                    {
                        yield return distances(flange.Shape.Edges).Max();
                    }
                    else if (holes.Any())
                    {
                        yield return distances(holes).Min();
                    }
                }
            }
        }
    }
}

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.CustomObjects;

    // A named object kept with a part, naming the objects it depends on (Determinants).
    public abstract class TcCustomObject
    {
        protected TcCustomObject(TcModelerPart part, string name, TcCustomObjectHandler handler)
        {
            Part = part;
            Name = name;
            Handler = handler;
        }

        public TcModelerPart Part { get; }
        public string Name { get; }
        public TcCustomObjectHandler Handler { get; }
        public IDocObject Subject => Part?.SCPart;
        protected virtual ICollection<IDocObject> Determinants => new List<IDocObject>();
        protected abstract bool Update();
        public bool IsInitialized { get; private set; }

        // Takes the first look at the determinants.
        protected void Initialize() => IsInitialized = Determinants != null;
    }

    public interface TiCADPartTracker
    {
        bool Activate { get; set; }
        void CleanUpPartTracker();
    }

    public interface TiCadPartTrackerRepo
    {
        void Deactivate(string partName);

        void Remove(Valdano.DradaRio.AppFW.DocumentManagement.TiDocument document);
    }
}
