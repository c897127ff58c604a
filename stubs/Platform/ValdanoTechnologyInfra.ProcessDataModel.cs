// Replacement for the maker's platform (Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.CustomObjects;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Forms;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel
{
    public class TcCADFeature : TcPDMObject
    {
        public TeBendingMethod BendMethod { get; set; }
        public string StrBendingMethod { get; set; }
        private readonly Dictionary<string, string> mToolAttributes = new Dictionary<string, string>();
        public string UpperToolType { get => GetToolAttribute("UPPER_TOOL_TYPE"); set => mToolAttributes["UPPER_TOOL_TYPE"] = value; }
        public string LowerToolType { get => GetToolAttribute("LOWER_TOOL_TYPE"); set => mToolAttributes["LOWER_TOOL_TYPE"] = value; }
        public string UpperToolCategory { get => GetToolAttribute("UPPER_TOOL_GROUP"); set => mToolAttributes["UPPER_TOOL_GROUP"] = value; }
        public string LowerToolCategory { get => GetToolAttribute("LOWER_TOOL_GROUP"); set => mToolAttributes["LOWER_TOOL_GROUP"] = value; }
        protected virtual string GetToolAttribute(string name) => mToolAttributes.TryGetValue(name, out var value) ? value : null;
    }

    // A value (Ts): a bend without assigned tools has empty properties, not none.
    public struct TsBendToolProperties
    {
        public TsBendToolProperties(string toolTypeName) => ToolTypeName = toolTypeName;
        public string ToolTypeName { get; }
        public string ToolCategory { get; set; }
        public TcLengthQuantity ToolHeight { get; set; }
    }

    public class TcCADBendFeature : TcCADFeature
    {
        private TcLength mManufacturingRadius;
        private TcAngle mPreBendAngle;
        private TcLength mLength;

        // The tool types and groups of a bend are the text attributes the add-in writes on the bend.
        protected override string GetToolAttribute(string name) =>
            SheetMetalBend != null && SheetMetalBend.TryGetTextAttribute(name, out var value) && !string.IsNullOrEmpty(value) ? value : base.GetToolAttribute(name);

        public TcCADBendFeature(TcSheetMetalBend bend, TeBendingMethod bendingMethod, TeBendingType bendingType, TcLength thickness, TeWorkStep workStep)
        {
            SheetMetalBend = bend;
            BendMethod = bendingMethod;
            StrBendingMethod = bendingMethod.ToString();
            BendingType = bendingType;
            StrBendingType = bendingType.ToString();
            Thickness = thickness;
            WorkStep = workStep;
        }

        public string StrBendingType { get; set; }
        public TcSheetMetalBend SheetMetalBend { get; set; }
        public string BendingMethod => StrBendingMethod;
        public TeBendingType BendingType { get; set; }
        public TcLength Thickness { get; set; }
        public double KFactor { get; set; }
        public TeWorkStep WorkStep { get; set; }
        // The unfold strategy is the bend's BEND_ALLOWANCE_TYPE attribute, which the add-in writes (SetUnfoldStrategyType).
        public TeUnfoldStrategyType UnfoldStrategyType =>
            SheetMetalBend != null && SheetMetalBend.TryGetTextAttribute("BEND_ALLOWANCE_TYPE", out var text) && Enum.TryParse(text, out TeUnfoldStrategyType type) ? type : default(TeUnfoldStrategyType);

        // The steps are those of the host's bend.
        public int BendSteps { get => SheetMetalBend.BendSteps; set => SheetMetalBend.BendSteps = value; }

        // The allowance is the host bend's; one set becomes the bend's own allowance there.
        public TcLength BendAllowance
        {
            get => new TcLength(SheetMetalBend?.BendAllowance ?? 0);
            set
            {
                SheetMetalBend.SheetMetalBend.Allowance = value.Value;
                SheetMetalBend.SheetMetalBend.BendAllowanceOverride = value.Value;
            }
        }

        // Unless set, the manufacturing radius and pre-bend angle are those of the bend itself.
        public TcAngle BendAngle => new TcAngle(SheetMetalBend.GetBendAngle());
        // The deduction the bend's allowance gives (ToDeduction is its own inverse).
        public TcLength BendDeduction => new TcLength(Bend.ToDeduction(BendAllowance.Value, SheetMetalBend.GetBendInnerRadius(), Thickness?.Value ?? 0, SheetMetalBend.GetBendAngle()));
        public TcAngle PreBendAngle { get => mPreBendAngle ?? new TcAngle(0); set => mPreBendAngle = value; }
        public TcLength BendRadius => new TcLength(SheetMetalBend.GetBendInnerRadius());
        // Unless set, the manufacturing radius stored on the bend (TcSheetMetalUtils.SetManufacturingRadiusDeduction), else the
        // one the bend technology gives for the bend with its upper tool (from the tool library).
        public TcLength ManufacturingRadius
        {
            get => mManufacturingRadius ?? (SheetMetalBend != null && SheetMetalBend.TryGetNumberAttribute("MANUFACTURING_BEND_RADIUS", out var radius) ? new TcLength(radius) : TechnologyRadius());
            set => mManufacturingRadius = value;
        }

        private TcLength TechnologyRadius()
        {
            var tools = new TcBendTechnologyProvider(null);
            var bendFactorParams = ResourceInfoProviders.BendDeductionProvider.TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(Thickness?.Value ?? 0, LowerToolCategory, tools.GetToolCategoryByToolTypeName(UpperToolType),
                BendingMethod, BendRadius.Value, Math.PI - SheetMetalBend.GetBendAngle(), 0, tools.GetToolRadiusByToolType(UpperToolType).ToMeter(), 0, 0, 0, 0);
            return new TcLength(ResourceInfoProviders.BendDeductionProvider.TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
                new ResourceInfoProviders.BendDeductionProvider.TsBendFactorParamsProvider { BendFactorParams = bendFactorParams }, null, null, null, default).BendRadiusCorrection);
        }

        // Unless set, the bend length is the inner bend face's area over its arc length r * angle.
        public TcLength Length
        {
            get => mLength ?? new TcLength(TcCADPart.GetBendLength(SheetMetalBend?.SheetMetalBend));
            set => mLength = value;
        }
        public string AssignedUpperToolTypeState { get; set; }
        public string AssignedLowerToolTypeState { get; set; }
        public TsBendToolProperties UpperBendToolProperties { get; set; }
        public TsBendToolProperties LowerBendToolProperties { get; set; }
        public IEnumerable<TeBendingMethod> GetBendMethods() => Enum.GetValues(typeof(TeBendingMethod)).Cast<TeBendingMethod>();
        public bool IsBendStepsSupported() => BendingType == TeBendingType.Bead || BendingType == TeBendingType.StaticSegmentBend || BendingType == TeBendingType.CONICAL;
        public bool IsPreBendAngleSupported() => BendingType == TeBendingType.Hem;

        public bool SetBendRadius(double radius, double thickness) => SheetMetalBend.SetBendRadius(radius, thickness, true);

        public bool SetBendAngle(double angle, TcFace referenceFace)
        {
            SheetMetalBend.BendAngle = angle;
            return true;
        }

        // A deduction d gives the allowance 2 * setback - d, which the host's ToDeduction computes (it is its own inverse).
        public void SetBendDeduction(double deduction, double thickness)
        {
            BendAllowance = new TcLength(Bend.ToDeduction(deduction, SheetMetalBend.GetBendInnerRadius(), thickness, SheetMetalBend.GetBendAngle()));
        }
    }

    public class TcCADFormFeature : TcCADFeature
    {
        public TcCADFormFeature(TcSheetMetalForm form, TeFormingType formingType)
        {
            SheetMetalForm = form;
            FormingType = formingType;
        }

        public TcSheetMetalForm SheetMetalForm { get; set; }
        public TeFormingType FormingType { get; set; }
        public TeProcessStatus FeatureProcessStatus { get; set; }
        public string FormToolType { get; set; }
        public string FormToolId { get; set; }
        public string FormAlternativeText { get; set; }
        public bool IsDeleted { get; set; }
        public TeFormingProfile FormOutline { get; set; }
        // The form's tool and alternative text are also kept on the form, where the part builder reads them back.
        public void UpdateFormToolId(string formToolId)
        {
            FormToolId = formToolId;
            SheetMetalForm?.SetTextAttribute("FORM_TOOL_ID", formToolId);
        }

        public void UpdateFormAlternativeText(string text)
        {
            FormAlternativeText = text;
            SheetMetalForm?.SetTextAttribute("AlternativeText", text);
        }

        public void UpdateFormToolType(string formToolId, string toolType)
        {
            UpdateFormToolId(formToolId);
            FormToolType = toolType;
            SheetMetalForm?.SetTextAttribute("FORM_TOOL_TYPE", toolType);
        }
    }

    public struct Ts2DFormProfile
    {
        public Ts2DFormProfile(string descriptor, IEnumerable<TcWireCurve> wireCurves)
        {
            Descriptor = descriptor;
            WireCurves = wireCurves.ToList();
        }

        public string Descriptor { get; }
        public List<TcWireCurve> WireCurves { get; }
        public bool IsDeleted => WireCurves == null || WireCurves.Count == 0 || WireCurves.Any(c => c.IsDeleted);
    }

    public class Tc2DFormFeature : TcCADFeature
    {
        public Tc2DFormFeature(Ts2DFormProfile profile) => Profile = profile;
        public Ts2DFormProfile Profile { get; }
        public IEnumerable<TcWireCurve> ProfileCurves => Profile.WireCurves ?? new List<TcWireCurve>();

        public TcTransform AppliedTransform { get; private set; }
        public bool IsTransformFinal { get; private set; }

        public void Transform(TcTransform transform, bool isFinalTransformation)
        {
            AppliedTransform = transform;
            IsTransformFinal = isFinalTransformation;
        }
    }

    public class TcCADPart : TcPDMObject
    {
        private readonly List<TcCADBendFeature> mBends;
        private readonly List<TcCADFormFeature> mForms;
        private readonly List<Tc2DFormFeature> mTwoDFormFeatures;
        private bool mIsValid;

        public TcCADPart(TcCADPartGeometry geometry, IEnumerable<TcCADBendFeature> bends, IEnumerable<TcCADFormFeature> forms, IEnumerable<Tc2DFormFeature> twoDFormFeatures)
        {
            mBends = new List<TcCADBendFeature>();
            mForms = new List<TcCADFormFeature>();
            mTwoDFormFeatures = new List<Tc2DFormFeature>();
            Update(geometry, bends, forms, twoDFormFeatures);
        }

        public TcCADPartGeometry CadPartGeometry { get; private set; }
        public TcComponent Component => CadPartGeometry?.Component;
        public IEnumerable<TcCADBendFeature> Bends => mBends;
        public IEnumerable<TcCADFormFeature> Forms => mForms;
        public IEnumerable<Tc2DFormFeature> TwoDFormFeatures => mTwoDFormFeatures;
        public Dictionary<TcCADBendFeature, IEnumerable<TcCADBendFeature>> PrimaryAndCoupledBends { get; } = new Dictionary<TcCADBendFeature, IEnumerable<TcCADBendFeature>>();
        public TcMaterial Material { get; set; }
        public TcRawMaterial RawMaterial { get; set; }
        public string MaterialName => Material?.Name;
        // The sheet the property panel shows and offers under this name.
        public string RawMaterialName => RawMaterial?.RawMaterialName;
        // The thickness the property panel shows and edits under this name.
        public TcLength MaterialThickness => GetThickness();
        // The sheet-metal thickness of the part's geometry; zero without sheet-metal geometry (a 2D part, an open body).
        public TcLength GeometryThickness => new TcLength(Component?.Template?.SheetMetal?.Thickness ?? 0);
        public double ImportedPartThickness { get; set; }
        public string DesignToolList { get; set; }
        public string OriginalFile { get; set; }
        public TeUnfoldStrategyType UnfoldStrategy { get; set; }
        public TeGeoExportGeometryType ExportGeometryType { get; set; }
        public TeFlatPatternFormState DefaultFormState { get; set; }
        public TeNotchReplacementOption NotchReplacementOption { get; set; }
        public TeNotchReplacementType NotchReplacementType { get; set; }
        public TcDatumPlane ActiveDatum { get; set; }
        public double KFactor { get; set; }
        // An edit or a geometry change marks the part dirty (and invalid) until it is rebuilt and validated: a part marked
        // valid again is clean.
        public bool IsValid
        {
            get => mIsValid;
            set
            {
                mIsValid = value;
                if (value)
                {
                    IsDirty = false;
                }
            }
        }

        public bool IsDirty { get; set; }
        public bool HasImportGeometry { get; set; }
        public bool IsImportGeometryValidated { get; set; }
        public bool Use2DExportPlaneGeometry { get; set; }
        public bool HasGeometry => CadPartGeometry != null;
        public bool IsSheetMetal => CadPartGeometry != null && CadPartGeometry.IsSheetMetalPart;
        public bool IsDeleted { get; private set; }
        public int Revision { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public Color Color { get; private set; }

        public void Update(TcCADPartGeometry geometry, IEnumerable<TcCADBendFeature> bends, IEnumerable<TcCADFormFeature> forms, IEnumerable<Tc2DFormFeature> twoDFormFeatures)
        {
            CadPartGeometry = geometry;
            mBends.Clear();
            mBends.AddRange(bends ?? Enumerable.Empty<TcCADBendFeature>());
            mForms.Clear();
            mForms.AddRange(forms ?? Enumerable.Empty<TcCADFormFeature>());
            mTwoDFormFeatures.Clear();
            mTwoDFormFeatures.AddRange(twoDFormFeatures ?? Enumerable.Empty<Tc2DFormFeature>());
            PrimaryAndCoupledBends.Clear();
            foreach (var bend in mBends)
            {
                PrimaryAndCoupledBends[bend] = new List<TcCADBendFeature>();
            }
        }

        public void Update() => Update(CadPartGeometry, mBends.ToList(), mForms.ToList(), mTwoDFormFeatures.ToList());
        public void Add2DFormFeature(Tc2DFormFeature feature) => mTwoDFormFeatures.Add(feature);
        // The part's 2D form features become those given (the add-in's extension of the same name hands on to this).
        public void Update2DFormFeatures(IEnumerable<Tc2DFormFeature> features)
        {
            mTwoDFormFeatures.Clear();
            mTwoDFormFeatures.AddRange(features ?? Enumerable.Empty<Tc2DFormFeature>());
        }
        public int GetCADBendFeatureIndex(TcCADBendFeature bend) => mBends.IndexOf(bend);
        public void UpdateRevision() => Revision++;
        public void Delete() => IsDeleted = true;
        public void SetVisible(bool visible) => IsVisible = visible;
        public void SetColor(Color color) => Color = color;
        // The raw material's thickness first, then the material's, the part's sheet-metal thickness, the imported one.
        public TcLength GetThickness() =>
            RawMaterial?.RawMaterialThickness ?? (Material?.Thickness != null && Material.Thickness.Value > 0 ? Material.Thickness : null)
            ?? new TcLength(Component?.Template?.SheetMetal?.Thickness ?? ImportedPartThickness);
        public void ApplyMaterial(TcRawMaterial rawMaterial) => AssignMaterial(rawMaterial, rawMaterial?.Material);
        public void ApplyMaterial(TcMaterial material) => Material = material;

        public void AssignMaterial(TcRawMaterial rawMaterial, TcMaterial material)
        {
            RawMaterial = rawMaterial;
            Material = material ?? rawMaterial?.Material ?? Material;
        }

        public IEnumerable<TcCADBendFeature> IsCoupledBend(TcCADBendFeature bend) =>
            PrimaryAndCoupledBends.Where(pair => pair.Key == bend || pair.Value.Contains(bend)).SelectMany(pair => pair.Value.Concat(new[] { pair.Key })).Where(b => b != bend).Distinct();

        public IEnumerable<double> CalculateFlangeLengthsForBendFeature(TcCADBendFeature bend) => TcFlangeLengthCalculator.CalculateFlangeLengthsForBendFeature(this, bend);
        public IEnumerable<double> CalculateFlangeLengthsForBendFeatureWithInnerContours(TcCADBendFeature bend) => TcFlangeLengthCalculator.CalculateFlangeLengthsForBendFeatureWithInnerContours(this, bend);
        public double GetBendLenth(Bend bend) => mBends.FirstOrDefault(b => b.SheetMetalBend?.SheetMetalBend == bend)?.Length?.Value ?? GetBendLength(bend);

        public static double GetBendLength(Bend bend)
        {
            double arc = bend == null ? 0 : bend.InnerRadius * Math.Abs(bend.Angle);
            return arc > 0 && bend.Faces.Count > 0 ? bend.Faces.Min(f => f.Area) / arc : 0.0;
        }
        public bool IsValidSheetMetalPart() => IsValid && IsSheetMetal;
        public bool IsPartAnAssembly() => Component != null && Component.IsAssembly;
        public bool CheckIfPartCorrupted() => CadPartGeometry == null;
        // The unfold's verdict comes from the part as it is when asked: a plain flat layout of its flanges about its bends
        // (Valdano.Unfold.TcFlatLayout), its failed bends and overlapping flanges. The layout finds no incompatible,
        // unrecognized or missing features, fused edges, overlapping corners or connectivity errors.
        private Valdano.Unfold.TcFlatLayout Unfold() => new Valdano.Unfold.TcFlatLayout(Component?.Template);
        public bool HasValidUnfold() => !HasFailedBends() && !HasOverlaps() && !HasConnectivityProblem();
        // Nothing is kept between unfolds: the next question lays the part out again.
        public void ResetUnfoledPart()
        {
        }

        public bool RectifyFailedBends() => !HasFailedBends();
        public IEnumerable<string> GetFailedBendMonikers() => Unfold().FailedBends.SelectMany(b => b.Faces).Select(f => f.Moniker.ToString()).ToList();
        public IEnumerable<string> GetIncompatibleBendMonikers() => Enumerable.Empty<string>();
        public IEnumerable<string> GetUnRecognizedBendMonikers() => Enumerable.Empty<string>();
        public IEnumerable<string> GetUnrecognizedFormMonikers() => Enumerable.Empty<string>();
        public IEnumerable<string> GetUnrecognizedEngarvingFormMonikers() => Enumerable.Empty<string>();
        public IEnumerable<Edge> GetFusedEdges() => Enumerable.Empty<Edge>();
        public IEnumerable<Edge> GetPartConnectivityErrorInfo() => Enumerable.Empty<Edge>();
        public IEnumerable<Primitive> GetOverlapGraphics() => Unfold().OverlapGraphics;
        public IEnumerable<Point> GetOverlapPoints() => Unfold().OverlapPoints;
        public bool HasFailedBends() => Unfold().FailedBends.Any();
        public bool HasIncompatibleBends() => false;
        public bool HasUnknownBends() => false;
        public bool HasUnrecognizedForms() => false;
        public bool HasUnrecognizedEngravingForms() => false;
        public bool HasFusedEdges() => false;
        public bool HasConnectivityProblem() => false;
        public bool HasOverlaps() => Unfold().OverlapPoints.Any();
        public bool HasMissingFlange() => false;
        public bool HasOverlappingCorners() => false;
        public bool HasOnlySurfaces() => Component != null && Component.Bodies.Any() && Component.Bodies.All(b => !b.SCBody.DesignBody.Shape.IsClosed);
        public bool HasBendsWithNegativeAllowance() => mBends.Any(b => b.BendAllowance != null && b.BendAllowance.Value < 0);
    }

    public class TcMaterial : TcPDMObject
    {
        public TcMaterial(long id, string name, double thickness, bool isThicknessInInch, double eModulus, double yieldPointStress,
            double tensileStrengthMax, double tensileStrengthMedium, double tensileStrengthMin, double specificWeight, string matDin)
        {
            Id = id;
            Name = name;
            Thickness = new TcLength(thickness);
            IsThicknessInInch = isThicknessInInch;
            EModulus = eModulus;
            YieldPointStress = yieldPointStress;
            TensileStrengthMax = tensileStrengthMax;
            TensileStrengthMedium = tensileStrengthMedium;
            TensileStrengthMin = tensileStrengthMin;
            SpecificWeight = specificWeight;
            MatDin = matDin;
        }

        public long Id { get; }
        public string Name { get; }
        public TcLength Thickness { get; set; }
        public bool IsThicknessInInch { get; }
        public double EModulus { get; }
        public double YieldPointStress { get; }
        public double TensileStrengthMax { get; }
        public double TensileStrengthMedium { get; }
        public double TensileStrengthMin { get; }
        public double SpecificWeight { get; }
        public string MatDin { get; }
    }

    public class TcRawMaterial : TcPDMObject
    {
        public TcRawMaterial(long rawMaterialId, string rawMaterialName, TcLength thickness, TcMaterial material)
        {
            RawMaterialId = rawMaterialId;
            RawMaterialName = rawMaterialName;
            RawMaterialThickness = thickness;
            Material = material;
        }

        public TcRawMaterial(long rawMaterialId, string rawMaterialName, double thickness, TcMaterial material)
            : this(rawMaterialId, rawMaterialName, new TcLength(thickness), material)
        {
        }

        public long RawMaterialId { get; }
        public string RawMaterialName { get; }
        public TcLength RawMaterialThickness { get; }
        public TcMaterial Material { get; }
    }

    // Custom-object handlers that tie a part, a bend or form feature, or a 2D form feature to its geometry.
    public abstract class TcPDMObjectCustomObject : TcCustomObjectHandler
    {
        private readonly TcPDMObject mPdmObject;

        protected TcPDMObjectCustomObject(TcPDMObject pdmObject) => mPdmObject = pdmObject;
        public string Moniker { get; private set; }
        public override TcPDMObject GetPDMObject() => mPdmObject;
        public override TeSelectionFilterType GetSelectionFilterType() => TeSelectionFilterType.Solid;
        public override void SetMoniker(string moniker) => Moniker = moniker;
    }

    public class TcCADPartCustomObject : TcPDMObjectCustomObject
    {
        private readonly TcCADPart mPart;

        public TcCADPartCustomObject(TcCADPart part) : base(part) => mPart = part;
        public override TiGeometry GetGeometry() => mPart.Component;
    }

    public class TcCADBendFeatureCustomObject : TcPDMObjectCustomObject
    {
        private readonly TcCADFeature mFeature;

        public TcCADBendFeatureCustomObject(TcCADFeature feature) : base(feature) => mFeature = feature;
        public override TiGeometry GetGeometry() => (mFeature as TcCADBendFeature)?.SheetMetalBend ?? (TiGeometry)(mFeature as TcCADFormFeature)?.SheetMetalForm;
    }

    public class Tc2DFormFeatureCustomObject : TcPDMObjectCustomObject
    {
        private readonly Tc2DFormFeature mFeature;

        public Tc2DFormFeatureCustomObject(Tc2DFormFeature feature) : base(feature) => mFeature = feature;
        public override TiGeometry GetGeometry() => mFeature.ProfileCurves.FirstOrDefault();
    }

    public class TcOrderInfo : TcPDMObject
    {
        public Uri OrderId { get; set; }
    }

    public class TcPartialBendState
    {
    }

    public interface TiMaterialProvider
    {
        IEnumerable<string> GetMaterialNames();
        IEnumerable<string> GetMaterialExternalNames();
        string GetMaterialExternalName(string materialName);
        string GetMatDINNotation(string materialName);
        TiMaterialInfo GetMaterialByName(string materialName);
        IEnumerable<TiRawMaterialInfo> GetRawMaterials();
        IEnumerable<TiRawMaterialInfo> GetRawMaterials(string materialName);
        TiRawMaterialInfo GetRawMaterialById(long id);
        TiRawMaterialInfo GetRawMaterialByName(string rawMaterialName);
        TiRawMaterialInfo GetRawMaterialByRawMaterialName(string rawMaterialName);
        IEnumerable<double> GetMaterialThickness(string materialName);
        IEnumerable<double> GetMaterialThickness(string materialName, bool useFilter);
        IEnumerable<double> GetFilteredMaterialThickness(string materialName, TeUnitSystem unitSystem);
    }

    public interface TiMaterialProviderFactory
    {
        TiMaterialProvider GetMaterialProvider();
    }

    public static class TcRawMaterialInfoExtensions
    {
        public static IEnumerable<TiRawMaterialInfo> ByThickness(this IEnumerable<TiRawMaterialInfo> rawMaterials, double thickness) =>
            rawMaterials.Where(r => r.Thickness != null && TcAccuracy.CompareLengths(r.Thickness.ToMeter(), thickness) == 0);

        public static IEnumerable<TiRawMaterialInfo> ById(this IEnumerable<TiRawMaterialInfo> rawMaterials, long id) =>
            rawMaterials.Where(r => r.Id == id);

        public static IEnumerable<TiRawMaterialInfo> ByUnitSystem(this IEnumerable<TiRawMaterialInfo> rawMaterials, TeUnitSystem unitSystem) =>
            rawMaterials.Where(r => r.ThicknessUnit == unitSystem);

        public static IEnumerable<TiRawMaterialInfo> IncludeNonNeutral(this IEnumerable<TiRawMaterialInfo> rawMaterials, bool includeNonNeutral) =>
            rawMaterials.Where(r => includeNonNeutral || r.IsNeutral);
    }

    public enum TeFlatPatternFormState
    {
    }

    public enum TeNotchReplacementOption
    {
        SquareNotch,
        RoundNotch,
        NotchCurrentSetting,
        NotchDefaultSettings,
        NoNotching,
        NotchViaPLricadDesign,
        ViaKillLine,
        ViaKillArea
    }

    public enum TeNotchReplacementType
    {
        Rectangular,
        Bow,
        Circular,
        Cloverleaf,
        Loop,
        Tangential
    }

    public static class TcFlangeLengthCalculator
    {
        // The lengths of the flanges beside the bend, measured on the part's geometry (TcCADPartGeometry.GetFlangeLengths).
        public static IEnumerable<double> CalculateFlangeLengthsForBendFeature(TcCADPart cadPart, TcCADBendFeature bend) =>
            cadPart.CadPartGeometry.GetFlangeLengths(bend.SheetMetalBend.SheetMetalBend, false).ToList();
        public static IEnumerable<double> CalculateFlangeLengthsForBendFeatureWithInnerContours(TcCADPart cadPart, TcCADBendFeature bend) =>
            cadPart.CadPartGeometry.GetFlangeLengths(bend.SheetMetalBend.SheetMetalBend, true).ToList();
    }

    public enum TeBendingMethod
    {
        AirBending,
        Coining,
        HemWithoutGap,
        HemWithGap,
        AirBendingAdaptive,
        MachineryInherent,
        Undefined,
        HemmingWithBending,
        HemmingWithoutBending,
        DropHemming,
        RollHemming
    }

    public enum TeBendingType
    {
        Painting,
        BottomBending,
        Joggle,
        LargeRadius,
        IroningBend,
        SmallRadius,
        Bead,
        Hem,
        BendingZ,
        Dummy,
        Rounded,
        StaticSegmentBend,
        BendAngleLimited,
        Angle,
        Frangible,
        Wedged,
        sharp_corner,
        radius_bend,
        curve,
        jogging,
        hem,
        flanging,
        post_bent_operation,
        AirBendingMinusAngle,
        LeftHand,
        CONICAL,
        Jog,
        ZBend,
        DOUBLE_WALL,
        FOLDING
    }

    public enum TeProblemStatus
    {
        Created,
        Disabled,
        NonConfigurable
    }
}
