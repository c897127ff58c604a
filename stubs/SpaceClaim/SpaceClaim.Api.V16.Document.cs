// Stand-in for the CAD host's API (SpaceClaim.Api.V16): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace SpaceClaim.Api.V16
{
    public interface IDocObject
    {
        IDocObject Parent { get; }
        IDocObject Root { get; }
        Document Document { get; }
        DocObject Master { get; }
        bool IsDeleted { get; }
        string Moniker { get; }
        IDictionary<string, string> TextAttributes { get; }
        IDictionary<string, double> NumberAttributes { get; }
        IEnumerable<T> GetChildren<T>() where T : class, IDocObject;
        T GetAncestor<T>() where T : class, IDocObject;
        void Delete();
        void SetTextAttribute(string name, string value);
        bool TryGetTextAttribute(string name, out string value);
        void RemoveTextAttribute(string name);
        void SetNumberAttribute(string name, double value);
        bool TryGetNumberAttribute(string name, out double value);
        void RemoveNumberAttribute(string name);
        Color? GetColor(object context = null);
    }

    public interface IHasUnits
    {
        Units Units { get; }
    }

    public enum UnitSystem
    {
        Metric,
        Imperial
    }

    public class Units
    {
        public UnitSystem ActiveUnitsSystem { get; set; }
    }

    // Changes whenever the object or anything under it changes.
    public struct UpdateState : IEquatable<UpdateState>
    {
        private readonly string moniker;
        private readonly int version;

        internal UpdateState(string moniker, int version)
        {
            this.moniker = moniker;
            this.version = version;
        }

        public static UpdateState Empty => default(UpdateState);
        public bool Equals(UpdateState other) => moniker == other.moniker && version == other.version;
        public override bool Equals(object obj) => obj is UpdateState s && Equals(s);
        public override int GetHashCode() => (moniker?.GetHashCode() ?? 0) ^ version;
        public static bool operator ==(UpdateState a, UpdateState b) => a.Equals(b);
        public static bool operator !=(UpdateState a, UpdateState b) => !a.Equals(b);
    }

    // Every document object: a parent, children, attributes, a colour. Occurrences are not modelled:
    // each object is its own master.
    public abstract class DocObject : IDocObject
    {
        private static int nextId;
        private readonly List<DocObject> children = new List<DocObject>();
        private int version;

        protected DocObject(DocObject parent)
        {
            Moniker = $"{GetType().Name}#{++nextId}";
            parent?.AddChild(this);
        }

        public DocObject Parent { get; private set; }
        IDocObject IDocObject.Parent => Parent;
        // Parts are the roots of the object hierarchy: the document that holds them is not one of its objects.
        public IDocObject Root => Parent == null || Parent is Document ? this : Parent.Root;
        public Document Document => GetDocument();
        public DocObject Master => this;
        public bool IsDeleted { get; private set; }
        public string Moniker { get; }
        public IDictionary<string, string> TextAttributes { get; } = new Dictionary<string, string>();
        public IDictionary<string, double> NumberAttributes { get; } = new Dictionary<string, double>();
        public UpdateState UpdateState => new UpdateState(Moniker, version);
        protected IEnumerable<DocObject> Children => children.Where(c => !c.IsDeleted);
        protected virtual Document GetDocument() => Parent?.Document;

        protected void AddChild(DocObject child)
        {
            child.Parent?.children.Remove(child);
            child.Parent = this;
            children.Add(child);
            Touch();
        }

        protected void Touch()
        {
            for (DocObject o = this; o != null; o = o.Parent)
            {
                o.version++;
            }
        }

        public IEnumerable<T> GetChildren<T>() where T : class, IDocObject => Children.OfType<T>();
        // This object (when of the type) and all under it; a component's content (its template part) is under the component.
        public IEnumerable<T> GetDescendants<T>() where T : class, IDocObject =>
            (this is T self ? new[] { self } : new T[0]).Concat(Children.Concat(this is Component c && c.Template != null ? new DocObject[] { c.Template } : new DocObject[0]).SelectMany(o => o.GetDescendants<T>()));

        public T GetAncestor<T>() where T : class, IDocObject
        {
            for (DocObject o = Parent; o != null; o = o.Parent)
            {
                if (o is T t)
                {
                    return t;
                }
            }

            return null;
        }

        public virtual void Delete()
        {
            if (IsDeleted)
            {
                return;
            }

            IsDeleted = true;
            foreach (var child in children.ToList())
            {
                child.Delete();
            }

            Parent?.Touch();
        }

        // The host tells of each attribute set on or removed from an object: the object, with the attribute's name.
        public static event EventHandler<SubjectEventArgs<string>> AttributeChanged;

        public void SetTextAttribute(string name, string value)
        {
            TextAttributes[name] = value;
            Touch();
            AttributeChanged?.Invoke(this, new SubjectEventArgs<string>(name));
        }

        public bool TryGetTextAttribute(string attrName, out string textValue) => TextAttributes.TryGetValue(attrName, out textValue);

        public void RemoveTextAttribute(string name)
        {
            TextAttributes.Remove(name);
            Touch();
            AttributeChanged?.Invoke(this, new SubjectEventArgs<string>(name));
        }

        public void SetNumberAttribute(string name, double value)
        {
            NumberAttributes[name] = value;
            Touch();
        }

        public bool TryGetNumberAttribute(string attrName, out double numValue) => NumberAttributes.TryGetValue(attrName, out numValue);

        public void RemoveNumberAttribute(string name)
        {
            NumberAttributes.Remove(name);
            Touch();
        }

        public Color? Color { get; set; }
        public bool? IsVisible { get; set; }
        public Color? GetColor(object context = null) => Color;
        public void SetColor(object context, Color? color) => Color = color;
        public void SetVisibility(object context, bool? visible) => IsVisible = visible;
        public override string ToString() => Moniker;
    }

    // A kept reference to a document object: resolves to the live object of that moniker in a document, or null.
    public class Moniker<T> where T : class, IDocObject
    {
        public Moniker(string id)
        {
            Id = id;
        }

        public string Id { get; }
        public static Moniker<T> FromString(string id) => new Moniker<T>(id);
        public T Resolve(Document document) => document?.GetDescendants<T>().FirstOrDefault(o => o.Moniker == Id);
        public override string ToString() => Id;
    }

    public class Document : DocObject, IHasUnits
    {
        private static readonly List<Document> documents = new List<Document>();

        private Document()
            : base(null)
        {
            documents.Add(this);
        }

        public static IEnumerable<Document> AllDocuments => documents;
        public string Path { get; set; }
        public Part MainPart { get; set; }
        public IList<Part> Parts => GetChildren<Part>().ToList();
        public IList<DrawingSheet> DrawingSheets => GetChildren<DrawingSheet>().ToList();
        public Units Units { get; } = new Units();
        public bool IsModified { get; set; }
        protected override Document GetDocument() => this;

        public static Document Create()
        {
            var document = new Document();
            document.MainPart = Part.Create(document, "Design1");
            return document;
        }

        internal void Adopt(DocObject child) => AddChild(child);

        /// <summary>
        /// Here Save writes nothing and only clears IsModified, unlike the host, which writes the
        /// document to its file.
        /// </summary>
        public void Save() => IsModified = false;

        public void Close()
        {
            documents.Remove(this);
            foreach (var window in Window.AllWindows.Where(w => w.Document == this).ToList())
            {
                window.Close();
            }
        }
    }

    public class DocumentMaterial
    {
        public DocumentMaterial(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public abstract class Instance : DocObject
    {
        protected Instance(DocObject parent)
            : base(parent)
        {
        }
    }

    public interface IDesignCurveParent : IDocObject
    {
        IList<DesignCurve> Curves { get; }
    }

    public interface IPart : IDocObject
    {
        new Part Master { get; }
        string Name { get; }
        Instance Instance { get; }
        IEnumerable<IDesignBody> Bodies { get; }
        IEnumerable<IComponent> Components { get; }
        IEnumerable<IDatumPlane> DatumPlanes { get; }
        IEnumerable<IDesignCurve> Curves { get; }
        SheetMetalAspect SheetMetal { get; }
    }

    public class Part : DocObject, IPart, IDesignCurveParent
    {
        private Part(Document document, string name)
            : base(null)
        {
            Name = name;
            document.Adopt(this);
        }

        public string Name { get; set; }
        public string DisplayName => Name;
        public new Part Master => this;
        public Instance Instance => null;
        public IList<DesignBody> Bodies => GetChildren<DesignBody>().ToList();
        IEnumerable<IDesignBody> IPart.Bodies => Bodies;
        public IList<Component> Components => GetChildren<Component>().ToList();
        IEnumerable<IComponent> IPart.Components => Components;
        public IList<DatumPlane> DatumPlanes => GetChildren<DatumPlane>().ToList();
        IEnumerable<IDatumPlane> IPart.DatumPlanes => DatumPlanes;
        public IList<DesignCurve> Curves => GetChildren<DesignCurve>().ToList();
        IEnumerable<IDesignCurve> IPart.Curves => Curves;
        public SheetMetalAspect SheetMetal { get; set; }
        public FlatPattern FlatPattern { get; set; }
        public DocumentMaterial Material { get; set; }
        public bool IsEmpty => !Children.Any();
        public static Part Create(Document document, string name) => new Part(document, name);
        public void MakeSheetMetal(double thickness) => SheetMetal = new SheetMetalAspect(this, thickness);

        // Makes the part sheet metal: the thickness is the smallest gap between parallel planar faces
        // of its bodies (a part without bodies, or an open surface of any number of faces: zero, the caller sets it), and
        // the faces at that gap become each other's opposites. A closed body without two such faces (a wedge) is refused.
        public void ConvertToSheetMetal()
        {
            var planar = Bodies.SelectMany(b => b.Faces).Where(f => f.Shape.Geometry is Plane).ToList();
            var pairs = new List<Tuple<DesignFace, DesignFace, double>>();
            for (int i = 0; i < planar.Count; i++)
            {
                for (int j = i + 1; j < planar.Count; j++)
                {
                    var a = (Plane)planar[i].Shape.Geometry;
                    var b = (Plane)planar[j].Shape.Geometry;
                    double gap = Math.Abs(a.SignedDistance(b.Frame.Origin));
                    if (a.Frame.DirZ.IsParallel(b.Frame.DirZ) && Accuracy.LengthIsPositive(gap))
                    {
                        pairs.Add(Tuple.Create(planar[i], planar[j], gap));
                    }
                }
            }

            if (pairs.Count == 0 && Bodies.Any(b => b.Shape.IsClosed))
            {
                throw new InvalidOperationException("Unable to convert the part to sheet metal: no two parallel faces at a thickness apart.");
            }

            double thickness = pairs.Count == 0 ? 0 : pairs.Min(t => t.Item3);
            SheetMetal = new SheetMetalAspect(this, thickness);
            foreach (var pair in pairs.Where(t => Accuracy.EqualLengths(t.Item3, thickness)))
            {
                SheetMetal.SetOppositeFaces(pair.Item1, pair.Item2);
            }
        }
        public override string ToString() => Name;
    }

    public interface IComponent : IDocObject
    {
        new Component Master { get; }
        new IPart Parent { get; }
        Part Template { get; }
        IPart Content { get; }
        Matrix Placement { get; }
    }

    public class Component : Instance, IComponent
    {
        private Component(Part parent, Part template)
            : base(parent)
        {
            Template = template;
        }

        public Part Template { get; }
        public IPart Content => new PartOccurrence(this);
        public Matrix Placement { get; set; } = Matrix.Identity;
        private string name;

        public string Name
        {
            get => name ?? Template.Name;
            set => name = value;
        }

        public new Part Parent => (Part)base.Parent;
        IPart IComponent.Parent => Parent;
        public new Component Master => this;
        public bool IsEmpty => Template.IsEmpty;
        public new UpdateState UpdateState => Template.UpdateState;
        public static Component Create(Part parent, Part template) => new Component(parent, template);
        public void Transform(Matrix trans) => Placement = trans * Placement;
    }

    // The template as it occurs under a component: its content is the template's, its parent the component and its
    // root the root part that holds the component, as the host's occurrences are.
    public sealed class PartOccurrence : IPart
    {
        private readonly Component component;

        internal PartOccurrence(Component component) => this.component = component;

        public Part Master => component.Template;
        DocObject IDocObject.Master => Master;
        public IDocObject Parent => component;
        public IDocObject Root => component.Root;
        public Document Document => Master.Document;
        public bool IsDeleted => Master.IsDeleted;
        public string Moniker => Master.Moniker;
        public string Name => Master.Name;
        public Instance Instance => Master.Instance;
        public IEnumerable<IDesignBody> Bodies => Master.Bodies;
        public IEnumerable<IComponent> Components => Master.Components;
        public IEnumerable<IDatumPlane> DatumPlanes => Master.DatumPlanes;
        public IEnumerable<IDesignCurve> Curves => Master.Curves;
        public SheetMetalAspect SheetMetal => Master.SheetMetal;
        public IDictionary<string, string> TextAttributes => Master.TextAttributes;
        public IDictionary<string, double> NumberAttributes => Master.NumberAttributes;
        public IEnumerable<T> GetChildren<T>() where T : class, IDocObject => Master.GetChildren<T>();
        public T GetAncestor<T>() where T : class, IDocObject => component.GetAncestor<T>();
        public void Delete() => Master.Delete();
        public void SetTextAttribute(string name, string value) => Master.SetTextAttribute(name, value);
        public bool TryGetTextAttribute(string name, out string value) => Master.TryGetTextAttribute(name, out value);
        public void RemoveTextAttribute(string name) => Master.RemoveTextAttribute(name);
        public void SetNumberAttribute(string name, double value) => Master.SetNumberAttribute(name, value);
        public bool TryGetNumberAttribute(string name, out double value) => Master.TryGetNumberAttribute(name, out value);
        public void RemoveNumberAttribute(string name) => Master.RemoveNumberAttribute(name);
        public System.Drawing.Color? GetColor(object context = null) => Master.GetColor(context);
        public override bool Equals(object obj) => obj is PartOccurrence other && other.component == component;
        public override int GetHashCode() => component.GetHashCode();
    }

    public interface IDesignBody : IDocObject
    {
        new DesignBody Master { get; }
        new IPart Parent { get; }
        Body Shape { get; }
        IEnumerable<IDesignFace> Faces { get; }
        IEnumerable<IDesignEdge> Edges { get; }
    }

    public class MassProperties
    {
        private readonly Body body;

        internal MassProperties(Body body)
        {
            this.body = body;
        }

        // Principal axes of the body's points, at their centre; not a mass integration.
        public Frame PrincipleAxes
        {
            get
            {
                var points = body.Edges.SelectMany(e => new[] { e.StartPoint, e.EndPoint }).ToList();
                if (points.Count == 0)
                {
                    return Frame.World;
                }

                Point center = Point.Origin + points.Aggregate(Vector.Zero, (v, p) => v + p.Vector) / points.Count;
                // The frame here always takes the world X and Y directions, unlike the host, which
                // orients it along the body's principal axes of inertia. Its origin is the mean of
                // every edge's two end points, so a vertex shared by three edges counts three
                // times.
                return Frame.Create(center, Direction.DirX, Direction.DirY);
            }
        }

        // Second moment of the body's points about the axis.
        public double GetMoment(Line axis)
        {
            // Each edge end point counts with weight one, so a shared vertex counts once per edge
            // end, and no volume is integrated. The host instead gives the body's moment of
            // inertia about the axis.
            return body.Edges.SelectMany(e => new[] { e.StartPoint, e.EndPoint }).Sum(p =>
            {
                Vector v = p - axis.Origin;
                Vector along = axis.Direction * Vector.Dot(v, axis.Direction.UnitVector);
                return (v - along).MagnitudeSquared;
            });
        }
    }

    public class DesignBody : DocObject, IDesignBody
    {
        private readonly Dictionary<Face, DesignFace> faces = new Dictionary<Face, DesignFace>();
        private readonly Dictionary<Edge, DesignEdge> edges = new Dictionary<Edge, DesignEdge>();

        private DesignBody(Part parent, string name, Body shape)
            : base(parent)
        {
            Name = name;
            Shape = shape;
            foreach (var face in shape.Faces)
            {
                faces[face] = new DesignFace(this, face);
            }

            foreach (var edge in shape.Edges)
            {
                edges[edge] = new DesignEdge(this, edge);
            }
        }

        public string Name { get; set; }
        public Body Shape { get; }
        public new Part Parent => (Part)base.Parent;
        IPart IDesignBody.Parent => Parent;
        public new DesignBody Master => this;
        public ICollection<DesignFace> Faces => faces.Values.Where(f => !f.IsDeleted).ToList();
        IEnumerable<IDesignFace> IDesignBody.Faces => Faces;
        public ICollection<DesignEdge> Edges => edges.Values.Where(e => !e.IsDeleted).ToList();
        IEnumerable<IDesignEdge> IDesignBody.Edges => Edges;
        public MassProperties MassProperties => new MassProperties(Shape);
        public static DesignBody Create(Part parent, string name, Body shape) => new DesignBody(parent, name, shape);
        public static DesignBody GetDesignBody(Body body) => Document.AllDocuments.SelectMany(d => d.Parts).SelectMany(p => p.Bodies).FirstOrDefault(b => b.Shape == body);
        public DesignFace GetDesignFace(Face face) => face != null && faces.TryGetValue(face, out DesignFace f) ? f : null;
        public DesignEdge GetDesignEdge(Edge edge) => edge != null && edges.TryGetValue(edge, out DesignEdge e) ? e : null;

        public IDictionary<Face, FaceTessellation> GetTessellation(IEnumerable<Face> selected) => Shape.GetTessellation(selected, null);
    }

    public interface IDesignFace : IDocObject
    {
        new DesignFace Master { get; }
        new IDesignBody Parent { get; }
        Face Shape { get; }
        ICollection<IDesignEdge> Edges { get; }
    }

    public class DesignFace : DocObject, IDesignFace
    {
        internal DesignFace(DesignBody parent, Face shape)
            : base(parent)
        {
            Shape = shape;
        }

        public Face Shape { get; }
        public new DesignBody Parent => (DesignBody)base.Parent;
        IDesignBody IDesignFace.Parent => Parent;
        public new DesignFace Master => this;
        public ICollection<DesignEdge> Edges => Shape.Edges.Select(e => Parent.GetDesignEdge(e)).Where(e => e != null).ToList();
        ICollection<IDesignEdge> IDesignFace.Edges => Edges.ToList<IDesignEdge>();
        public IEnumerable<DesignFace> AdjacentFaces => Shape.AdjacentFaces.Select(f => Parent.GetDesignFace(f)).Where(f => f != null);
        public double Area => Shape.Area;
        public double Perimeter => Shape.Perimeter;
    }

    public interface IDesignEdge : IDocObject
    {
        new DesignEdge Master { get; }
        new IDesignBody Parent { get; }
        Edge Shape { get; }
        ICollection<IDesignFace> Faces { get; }
    }

    public class DesignEdge : DocObject, IDesignEdge
    {
        internal DesignEdge(DesignBody parent, Edge shape)
            : base(parent)
        {
            Shape = shape;
        }

        public Edge Shape { get; }
        public new DesignBody Parent => (DesignBody)base.Parent;
        IDesignBody IDesignEdge.Parent => Parent;
        public new DesignEdge Master => this;
        public ICollection<DesignFace> Faces => Shape.Faces.Select(f => Parent.GetDesignFace(f)).Where(f => f != null).ToList();
        ICollection<IDesignFace> IDesignEdge.Faces => Faces.ToList<IDesignFace>();
    }

    public enum LineStyle
    {
        Solid,
        Dashed,
        Dotted
    }

    public interface IWireCurve : IDocObject
    {
        ITrimmedCurve Shape { get; }
    }

    public interface IDesignCurve : IWireCurve
    {
        new DesignCurve Master { get; }
    }

    public interface ISectionCurve : IWireCurve
    {
    }

    // A curve where a section plane cuts the model.
    public class SectionCurve : DocObject, ISectionCurve
    {
        public SectionCurve(DocObject parent, ITrimmedCurve shape)
            : base(parent)
        {
            Shape = shape;
        }

        public ITrimmedCurve Shape { get; }
    }

    public interface ICurvePoint : IDocObject
    {
        Point Position { get; }
    }

    public class CurvePoint : DocObject, ICurvePoint
    {
        public CurvePoint(DocObject parent, Point position)
            : base(parent)
        {
            Position = position;
        }

        public Point Position { get; }
    }

    // An add-in's object in the document; Type names the add-in class that owns it.
    public class CustomObject : DocObject
    {
        public CustomObject(DocObject parent, string type)
            : base(parent)
        {
            Type = type;
        }

        public string Type { get; }
    }

    public class DesignCurve : DocObject, IDesignCurve
    {
        private DesignCurve(DocObject parent, ITrimmedCurve shape)
            : base(parent)
        {
            Shape = shape;
        }

        public ITrimmedCurve Shape { get; set; }
        public string Name { get; set; }
        public new IDesignCurveParent Parent => (IDesignCurveParent)base.Parent;
        public bool IsConstruction { get; set; }
        public LineStyle LineStyle { get; set; }
        public new DesignCurve Master => this;
        public LineStyle GetLineStyle(object context = null) => LineStyle;
        /// <summary>
        /// Returns this same curve for any path, unlike the host, which gives the curve's
        /// occurrence under that instance path.
        /// </summary>
        public DesignCurve GetOccurrence(IList<Instance> path) => this;
        public static DesignCurve Create(Part parent, ITrimmedCurve shape) => new DesignCurve(parent, shape);
        public static DesignCurve Create(DatumPlane parent, ITrimmedCurve shape) => new DesignCurve(parent, shape);
    }

    public interface IDatumPlane : IDocObject
    {
        new DatumPlane Master { get; }
        new IPart Parent { get; }
        DatumGeom Shape { get; }
        IEnumerable<IDesignCurve> Curves { get; }
    }

    public class DatumPlane : DocObject, IDatumPlane, IAnnotationParent, IDesignCurveParent
    {
        private DatumPlane(Part parent, string name, Plane plane)
            : base(parent)
        {
            Name = name;
            Shape = new DatumGeom(plane);
        }

        public string Name { get; set; }
        public DatumGeom Shape { get; private set; }
        public Plane AnnotationPlane => Shape.Geometry;
        public new Part Parent => (Part)base.Parent;
        IPart IDatumPlane.Parent => Parent;
        public new DatumPlane Master => this;
        public IList<DesignCurve> Curves => GetChildren<DesignCurve>().ToList();
        IEnumerable<IDesignCurve> IDatumPlane.Curves => Curves;
        public IList<Note> Notes => GetChildren<Note>().ToList();
        public IList<Barcode> Barcodes => GetChildren<Barcode>().ToList();
        public IList<Table> Tables => GetChildren<Table>().ToList();
        public static DatumPlane Create(IPart parent, string name, Plane plane) => new DatumPlane(parent.Master, name, plane);
        /// <summary>
        /// Both overloads return this same plane whatever the component or path, unlike the host,
        /// which gives the plane's occurrence in that context.
        /// </summary>
        public DatumPlane GetOccurrence(IComponent component) => this;
        public DatumPlane GetOccurrence(IList<Instance> path) => this;
        public void Transform(Matrix trans) => Shape = new DatumGeom((Plane)Shape.Geometry.CreateTransformedCopy(trans));
    }

    public class FlatPattern
    {
        public FlatPattern(Part flatPart)
        {
            FlatPart = flatPart;
        }

        public Part FlatPart { get; }
        public IDictionary<Face, Face> FaceMap { get; } = new Dictionary<Face, Face>();
    }
}
