// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public struct TsQualtityAttribute
    {
        public TsQualtityAttribute(string name, string value, TeQualityAttributeType type = TeQualityAttributeType.Text)
        {
            Name = name;
            Value = value;
            Type = type;
        }

        public string Name { get; }
        public string Value { get; }
        public TeQualityAttributeType Type { get; }
    }

    // Base of the wrappers: attributes are read from and written to the wrapped host object.
    public abstract class TcModelerEntity : TiSerializable, Valdano.DradaRio.CoreComponents.Interface.Geometry.TiGeometry
    {
        protected TcModelerEntity(IDocObject docObject) { DocObject = docObject; }

        public IDocObject DocObject { get; }
        public bool IsDeleted() => DocObject == null || DocObject.IsDeleted;
        public TcSpaceClaimDocObject SCDocObject => new TcSpaceClaimDocObject(DocObject);
        public virtual Guid TypeGuid => GetType().GUID;
        public Guid InstanceGuid { get; set; } = Guid.NewGuid();
        private DocObject Attributed => DocObject as DocObject;
        public IDictionary<string, double> NumberAttributes => Attributed?.NumberAttributes ?? new Dictionary<string, double>();
        public IDictionary<string, string> TextAttributes => Attributed?.TextAttributes ?? new Dictionary<string, string>();

        public string GetMoniker() => DocObject?.Moniker?.ToString();
        public bool GetTextAttribute(string name, out string value) => TryGetTextAttribute(name, out value);

        public bool TryGetTextAttribute(string name, out string value)
        {
            value = null;
            return Attributed != null && Attributed.TryGetTextAttribute(name, out value);
        }

        public void SetTextAttribute(string name, string value) => Attributed?.SetTextAttribute(name, value);
        public void RemoveTextAttribute(string name) => Attributed?.RemoveTextAttribute(name);
        public void SetNumberAttribute(string name, double value) => Attributed?.SetNumberAttribute(name, value);
        public void RemoveNumberAttribute(string name) => Attributed?.RemoveNumberAttribute(name);

        public bool TryGetNumberAttribute(string name, out double value)
        {
            value = 0;
            return Attributed != null && Attributed.TryGetNumberAttribute(name, out value);
        }

        // Numbers (and instance-bound values, which are positions) become number attributes, everything else text.
        public void AddAttribute(IEnumerable<TsQualtityAttribute> attributes)
        {
            foreach (var attribute in attributes)
            {
                if (IsNumeric(attribute.Type) && (double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.CurrentCulture, out var number)
                    || double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)))
                {
                    SetNumberAttribute(attribute.Name, number);
                }
                else
                {
                    SetTextAttribute(attribute.Name, attribute.Value);
                }
            }
        }

        public void AddAttributeUsingID(IEnumerable<TsQualtityAttribute> attributes) => AddAttribute(attributes);

        // Propagated attributes stand apart from the entity's own ones of the same name: they are kept under the name with this prefix.
        public const string PropagatedPrefix = "Propagated.";

        public void AddPropagatedAttribute(TsQualtityAttribute attribute) =>
            AddAttribute(new[] { new TsQualtityAttribute(PropagatedPrefix + attribute.Name, attribute.Value, attribute.Type) });

        protected static bool IsNumeric(TeQualityAttributeType type) =>
            type == TeQualityAttributeType.Number || type == TeQualityAttributeType.Double || type == TeQualityAttributeType.PartInstanceBound;

        public virtual void TtngSerialize(TiSerializationContainer container) => container.AddValue("Moniker", GetMoniker());

        public override bool Equals(object obj) => obj is TcModelerEntity other && Equals(other.DocObject, DocObject);
        public override int GetHashCode() => DocObject?.GetHashCode() ?? 0;
    }

    public static class TcModelerEntityFactory
    {
        public static TcModelerEntity Create(IDocObject docObject, bool master = false)
        {
            var obj = master && docObject != null ? docObject.Master ?? docObject : docObject;
            switch (obj)
            {
                case null: return null;
                case Part part: return new TcModelerPart(part);
                case Component component: return new TcComponent(new TcSpaceClaimComponent(component));
                case DesignFace face: return new TcFace(face);
                case DesignEdge edge: return new TcEdge(new TcSpaceClaimEdge(edge));
                case DesignBody body: return new TcBody(body);
                case Bend bend: return new TcSheetMetalBend(new TcSpaceClaimSheetMetalBend(bend));
                case DatumPlane plane: return new TcDatumPlane(new TcSpaceClaimDatumPlane(plane));
                case DesignCurve curve when curve.Shape?.Geometry is Line: return new TcLineCurve(curve);
                case DesignCurve curve: return new TcWireCurve(new TcSpaceClaimWireCurve(curve));
                default: return new TcGenericEntity(obj);
            }
        }
    }

    public static class TcDirectionExtensions
    {
        public static bool IsInSameDirection(this Direction a, Direction b) => Vector.Dot(a.UnitVector, b.UnitVector) > 0 && a.IsParallel(b);
    }

    public class TcSpaceClaimDocObject
    {
        public TcSpaceClaimDocObject(IDocObject docObject) { DocObject = docObject; }
        public IDocObject DocObject { get; }
        public bool IsDeleted() => DocObject == null || DocObject.IsDeleted;
    }

    public class TcGenericEntity : TcModelerEntity
    {
        public TcGenericEntity(IDocObject docObject) : base(docObject) { }
    }

    // Geometric entities (faces, edges, curves, bodies); the static helpers compute boxes and separations from host geometry.
    public class TcGeometry : TcModelerEntity
    {
        public TcGeometry(IDocObject docObject) : base(docObject) { }

        public static Box GetBoundingBox(IEnumerable<ITrimmedCurve> curves) => curves.Aggregate(Box.Empty, (box, c) => box | CurveSegment.Create(c).GetBoundingBox(Matrix.Identity));
        public static Box GetBoundingBox(Face face, Matrix transform) => face.Edges.Aggregate(Box.Empty, (box, e) => box | e.GetBoundingBox(transform));

        // Closest points of two edge sets: each edge sampled, each sample projected on the other set's edges.
        public static Tuple<Point, Point> GetClosestPoints(IEnumerable<Edge> first, IEnumerable<Edge> second)
        {
            Tuple<Point, Point> best = null;
            double bestDistance = double.MaxValue;
            var targets = second.ToList();
            foreach (var point in first.SelectMany(Samples))
            {
                foreach (var target in targets)
                {
                    var projected = target.ProjectPoint(point).Point;
                    double distance = (projected - point).Magnitude;
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = Tuple.Create(point, projected);
                    }
                }
            }
            return best ?? Tuple.Create(Point.Origin, Point.Origin);
        }

        private static IEnumerable<Point> Samples(Edge edge) => Enumerable.Range(0, 17).Select(i => edge.Geometry.PointAt(edge.Bounds.Start + edge.Bounds.Span * i / 16.0));
    }

    public class TcFace : TcGeometry
    {
        public TcFace(DesignFace face) : base(face) { SCFace = new TcSpaceClaimFace(face); }

        public TcSpaceClaimFace SCFace { get; }
        public DesignFace DesignFace => SCFace.DesignFace;
        public TcBody Body => DesignFace.Parent == null ? null : new TcBody(DesignFace.Parent);
        public IEnumerable<TcEdge> GetEdges() => DesignFace.Edges.Select(e => new TcEdge(new TcSpaceClaimEdge(e)));
        public TcBoundingBox GetBoundingBox(TcTransform transform) => new TcBoundingBox(TcGeometry.GetBoundingBox(DesignFace.Shape, transform.Matrix));
        public Direction GetNormal() => TcSpaceClaimFaceUtils.GetFaceNormal(DesignFace).Direction;
        public IEnumerable<TcFace> GetAdjacentFaces() => DesignFace.AdjacentFaces.Select(f => new TcFace(f)).ToList();
        public TcPosition GetFaceMidPoint() => new TcPosition(TcGeometry.GetBoundingBox(DesignFace.Shape, Matrix.Identity).Center);

        public TcSeparation GetClosestSeparation(TcFace other)
        {
            var pair = TcGeometry.GetClosestPoints(DesignFace.Shape.Edges, other.DesignFace.Shape.Edges);
            return new TcSeparation(new TcPosition(pair.Item1), new TcPosition(pair.Item2));
        }
    }

    public class TcSpaceClaimFace
    {
        public TcSpaceClaimFace(DesignFace face) { DesignFace = face; }
        public DesignFace DesignFace { get; }
        public DesignFace Face => DesignFace;
    }

    public class TcBody : TcGeometry
    {
        public TcBody(DesignBody body) : base(body) { SCBody = new TcSpaceClaimBody(body); }
        public TcSpaceClaimBody SCBody { get; }
        public IEnumerable<TcFace> Faces => SCBody.DesignBody.Faces.Select(f => new TcFace(f));
        public IEnumerable<TcFace> GetFaces() => Faces;
        public void Delete() => SCBody.DesignBody.Delete();
    }

    public class TcSpaceClaimBody
    {
        public TcSpaceClaimBody(DesignBody body) { DesignBody = body; }
        public DesignBody DesignBody { get; }
        public bool IsDeleted() => DesignBody == null || DesignBody.IsDeleted;
    }

    public class TcEdge : TcGeometry
    {
        public TcEdge(TcSpaceClaimEdge edge) : base(edge.SCDesignEdge) { SCEdge = edge; }
        public TcSpaceClaimEdge SCEdge { get; }
        public DesignEdge GetDesignEdge() => SCEdge.SCDesignEdge;
        public double GetLength() => SCEdge.SCDesignEdge.Shape.Length;
        public TeCurveType GetCurveType() => SCEdge.SCDesignEdge.Shape.Geometry is Line ? TeCurveType.Line
            : SCEdge.SCDesignEdge.Shape.Geometry is Circle ? TeCurveType.Arc : TeCurveType.Spline;

        public void RemovePropagatedAttribute(string attrName, TeQualityAttributeType type)
        {
            if (IsNumeric(type))
            {
                RemoveNumberAttribute(PropagatedPrefix + attrName);
            }
            else
            {
                RemoveTextAttribute(PropagatedPrefix + attrName);
            }
        }
    }

    public class TcSpaceClaimEdge
    {
        public TcSpaceClaimEdge(DesignEdge edge) { SCDesignEdge = edge; }
        public DesignEdge SCDesignEdge { get; }
    }

    public class TcDatumPlane : TcModelerEntity
    {
        public TcDatumPlane(TcSpaceClaimDatumPlane plane) : base(plane.DatumPlane) { SCDatumPlane = plane; }
        public TcSpaceClaimDatumPlane SCDatumPlane { get; }
        public DatumPlane DatumPlane => SCDatumPlane.DatumPlane;
        public string Name => DatumPlane.Name;
    }

    public class TcSpaceClaimDatumPlane
    {
        public TcSpaceClaimDatumPlane(DatumPlane plane) { DatumPlane = plane; }
        public DatumPlane DatumPlane { get; }
    }

    public class TcWireCurve : TcGeometry
    {
        public TcWireCurve(TcSpaceClaimWireCurve curve) : base(curve.DesignCurve) { SCWireCurve = curve; }
        public new bool IsDeleted => DesignCurve == null ? SCWireCurve.TrimmedCurve == null : DesignCurve.IsDeleted;
        public TcSpaceClaimWireCurve SCWireCurve { get; }
        public DesignCurve DesignCurve => SCWireCurve.DesignCurve;
    }

    public class TcSpaceClaimWireCurve
    {
        public TcSpaceClaimWireCurve(DesignCurve curve) { DesignCurve = curve; }
        public TcSpaceClaimWireCurve(ITrimmedCurve curve) { TrimmedCurve = curve; }
        public DesignCurve DesignCurve { get; }
        public DesignCurve WireCurve => DesignCurve;
        public ITrimmedCurve TrimmedCurve { get; }
        public ITrimmedCurve Shape => DesignCurve?.Shape ?? TrimmedCurve;
        public IDocObject GetOccurrence() => DesignCurve;
    }

    public class TcLineCurve : TcWireCurve
    {
        public TcLineCurve(DesignCurve curve) : base(new TcSpaceClaimWireCurve(curve)) { }
        public Point StartPoint => DesignCurve.Shape.StartPoint;
        public Point EndPoint => DesignCurve.Shape.EndPoint;
        public double Length => DesignCurve.Shape.Length;
        public Point GetStartPoint() => StartPoint;
        public Point GetEndPoint() => EndPoint;
        public bool IsBendLine() => TryGetTextAttribute(BendLineAttribute, out _);
        public const string BendLineAttribute = "BEND_LINE";
    }

    // Reads and writes the host's bend: its radius, angle, allowance and attributes.
    public class TcSpaceClaimSheetMetalBend
    {
        public TcSpaceClaimSheetMetalBend(Bend bend) { Bend = bend; }
        public Bend Bend { get; }
        public bool IsDeleted => Bend == null || Bend.IsDeleted;
        public bool TryGetTextAttribute(string name, out string value) => Bend.TryGetTextAttribute(name, out value);
    }

    public class TcSheetMetalBend : TcModelerEntity
    {
        public TcSheetMetalBend(TcSpaceClaimSheetMetalBend bend) : base(bend.Bend) { SheetMetalBend = bend.Bend; }

        public Bend SheetMetalBend { get; }
        protected Bend Bend => SheetMetalBend;
        public double? BendAllowanceOverride => Bend.BendAllowanceOverride;
        // Supported: a bend of a bending type the host's bend kinds give; one marked with another bending type (its BEND_TYPE) is not.
        public bool IsSupportedBendType() => new[] { TeBendingType.radius_bend, TeBendingType.CONICAL, TeBendingType.hem, TeBendingType.jogging }.Contains(GetBendingType());
        public Valdano.DradaRio.ValdanoTechInfraInterface.TeWorkStep GetWorkStepForUnsupportedBends() => Valdano.DradaRio.ValdanoTechInfraInterface.TeWorkStep.Bending;
        public bool IsRadiusToolAssigned { get; set; }
        public IEnumerable<TcFace> BendFaces => Bend.Faces.Select(f => new TcFace(f));
        // The stand-in's bend lists its inner face first.
        public TcFace InnerBendFace => Bend.Faces.Count == 0 ? null : new TcFace(Bend.Faces[0]);
        public double AverageConicalRadius => Bend.InnerRadius;
        public int BendSteps
        {
            get => NumberAttributes.TryGetValue("BEND_STEPS", out var steps) ? (int)steps : 0;
            set => SetNumberAttribute("BEND_STEPS", value);
        }

        public double GetBendInnerRadius() => Bend.InnerRadius;
        public double GetBendAngle() => Bend.Angle;
        public double GetBendIncludedAngle() => Bend.Angle;
        public double GetJoggleHeight() => TryGetNumberAttribute("JOGGLE_HEIGHT", out var height) ? height : 0;
        public bool CheckForBendAngle() => TcAccuracy.CompareAngles(Bend.Angle, 0) > 0 && TcAccuracy.CompareAngles(Bend.Angle, Math.PI) <= 0;
        public bool IsSymmetricJoggleBend() => !GetTextAttribute("ASYMMETRIC_JOGGLE", out _);

        // A bend with an outer wall around it is a double wall, whatever type was stored on it before the wall was made.
        public TeBendingType GetBendingType()
        {
            if (GetOuterWall(Bend) != null)
            {
                return TeBendingType.DOUBLE_WALL;
            }
            if (GetTextAttribute("BEND_TYPE", out var text) && Enum.TryParse(text, out TeBendingType type))
            {
                return type;
            }
            switch (GetSpaceClaimBendingType())
            {
                case TeSpaceClaimBendType.ConicalBend: return TeBendingType.CONICAL;
                // A hem that leaves a gap (open, teardrop) is a hem; any other closes the sheet onto itself: a fold.
                case TeSpaceClaimBendType.HemsBend: return GetHemStyle() == TeHemStyle.open || GetHemStyle() == TeHemStyle.teardrop ? TeBendingType.hem : TeBendingType.FOLDING;
                case TeSpaceClaimBendType.Z_BEND: return TeBendingType.jogging;
                default: return TeBendingType.radius_bend;
            }
        }

        public TeSpaceClaimBendType GetSpaceClaimBendingType() =>
            Bend.Type == BendType.Hem ? TeSpaceClaimBendType.HemsBend : Bend.Type == BendType.Joggle ? TeSpaceClaimBendType.Z_BEND : Bend.Type == BendType.Conical ? TeSpaceClaimBendType.ConicalBend : TeSpaceClaimBendType.CylindricalBend;

        public TeHemStyle GetHemStyle() => GetTextAttribute("HEM_STYLE", out var text) && Enum.TryParse(text, out TeHemStyle style) ? style : TeHemStyle.None;

        // Direction A when the reference face lies on the bend's inner side (its inner face's plane side), else B.
        public TeBendDirection GetBendDirection(DesignFace referenceFace) =>
            Bend.Faces.Count > 0 && referenceFace != null && referenceFace.AdjacentFaces.Contains(Bend.Faces[0]) ? TeBendDirection.DirectionA : TeBendDirection.DirectionB;

        public double InnerRadius { get => Bend.InnerRadius; set => Bend.InnerRadius = value; }
        public double BendAngle { get => Bend.Angle; set => Bend.Angle = value; }
        public double BendAllowance => Bend.BendAllowanceOverride ?? Bend.Allowance;

        // Writes the allowance (neutral-fibre length) for a DIN 6935 compensation value v (negative for a bend):
        // allowance = outer legs + v, the legs measured as DIN 6935 does: 2 (r + s) for opening angles up to 90 degrees,
        // 2 (r + s) tan(bend angle / 2) above.
        public void SetBendAllowance(double compensation, double thickness, double innerRadius, double bendAngle)
        {
            double legs = TcAccuracy.CompareAngles(Math.PI - bendAngle, Math.PI / 2) > 0
                ? 2.0 * (innerRadius + thickness) * Math.Tan(bendAngle / 2.0)
                : 2.0 * (innerRadius + thickness);
            Bend.Allowance = legs + compensation;
            Bend.BendAllowanceOverride = Bend.Allowance;
        }

        // A bumped bend: the whole bend takes the large-angle deduction (thickness from the bend's part); the small-angle
        // deduction of each step and the step chord are kept beside it.
        public void SetBendAllowance(double bigAngleDeduction, double smallAngleDeduction, double stepDistance)
        {
            SetBendAllowance(bigAngleDeduction, Bend.Parent?.SheetMetal?.Thickness ?? 0, Bend.InnerRadius, Bend.Angle);
            SetNumberAttribute("SECOND_BEND_ALLOWANCE", smallAngleDeduction);
            SetNumberAttribute("STEP_DISTANCE", stepDistance);
        }

        public bool SetBendRadius(double radius, double thickness, bool isInnerRadius)
        {
            double inner = isInnerRadius ? radius : radius - thickness;
            if (TcAccuracy.CompareLengths(inner, 0) < 0)
            {
                return false;
            }
            Bend.InnerRadius = inner;
            return true;
        }

        public IEnumerable<TcSheetMetalBend> GetCoupledBends() => new[] { this };

        // The outer wall of a double-wall bend: another bend of the part at the same angle whose inner radius is this
        // bend's outer radius and whose faces lie a thickness off this bend's faces.
        internal static Bend GetOuterWall(Bend bend)
        {
            double thickness = bend.Parent?.SheetMetal?.Thickness ?? 0;
            return bend.Parent?.SheetMetal?.Bends.FirstOrDefault(other => other != bend && TcAccuracy.CompareAngles(other.Angle, bend.Angle) == 0 &&
                TcAccuracy.CompareLengths(other.InnerRadius, bend.InnerRadius + thickness) == 0 &&
                other.Faces.Any(f => bend.Faces.Any(g => f.Shape.GetClosestSeparation(g.Shape).Distance <= thickness + TcAccuracy.LengthTolerance)));
        }

        // The part's bends as the platform lists them: a double-wall bend holds its outer wall, which is not listed on its own.
        internal static IEnumerable<TcSheetMetalBend> Of(IEnumerable<Bend> bends)
        {
            var list = bends.ToList();
            var outerWalls = list.Select(GetOuterWall).Where(b => b != null).ToList();
            return list.Where(b => !outerWalls.Contains(b)).Select(b => GetOuterWall(b) is Bend outer
                ? new TcSheetMetalDoubleWallBend(new TcSpaceClaimSheetMetalBend(b), new[] { new TcSheetMetalBend(new TcSpaceClaimSheetMetalBend(outer)) })
                : new TcSheetMetalBend(new TcSpaceClaimSheetMetalBend(b))).ToList();
        }
    }

    public class TcSheetMetalDoubleWallBend : TcSheetMetalBend
    {
        public TcSheetMetalDoubleWallBend(TcSpaceClaimSheetMetalBend bend, IEnumerable<TcSheetMetalBend> secondaryBends) : base(bend)
        {
            SecondarySheetMetalBends = secondaryBends.ToList();
        }

        public IEnumerable<TcSheetMetalBend> SecondarySheetMetalBends { get; }
    }

    public static class TcSpaceClaimSheetMetalBendUtils
    {
        public static double CalCulateBendAngleForHems(Bend bend) => bend.Angle;
    }
}
