// Replacement for the maker's platform (Valdano.DradaRio.TechnologyUtility): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.DesignMetadata;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.TechnologyUtility
{
    // The provider is limited to the design tool list of the part in the given scope.
    public static class TcBendTechnologyProviderFactory
    {
        public static TiBendTechnologyProvider GetBendToolProvider(string designToolList) => new TcBendTechnologyProvider(designToolList);
        public static TiBendTechnologyProvider GetBendToolProvider(TcPDMAccessor accessor) => GetBendToolProvider(accessor?.GetPDMObject<TcCADPart>()?.DesignToolList);
        public static TiBendTechnologyProvider GetBendToolProvider(TiDataScope dataScope) => GetBendToolProvider(dataScope?.GetPDMObject<TcCADPart>()?.DesignToolList);
    }

    // Task type names the property panel queues; each equals the [TcTaskTypeIdentification] of the add-in's executor.
    public static class CADTaskNames
    {
        public const string BendMethodChangeTask = "C0BDFA6F-CD1B-4764-8E60-3B408A5D0C5F";
        public const string ProcessStatusChangeTask = "F6BDA48C-37E5-4A89-9EA0-D3D610E239BD";
        public const string PartThicknessChangeProblem = "C84011CE-E239-44D1-989F-AD30ACA9DAA7";
        public const string SolutionOfMaterialNotAssigned = "SheetMetal_AssignMaterial";
        public const string KFactorChangeTask = "KFactor_Change";
        public const string FormAlternativeTextPropertyChangeTask = "Form_Alternative_Text_Property_Change";
        public const string FormToolIdPropertyChangeTask = "Form_ToolId_Property_Change";
        public const string FormToolTypePropertyChangeTask = "Form_ToolType_Property_Change";
        public const string PartGeometryChangedTask = "Part_Geometry_Changed";
        public const string SolutionForLowerToolGroupNotAssigned = "DDFBECF5-65A1-40DA-9357-86AD423CB142";
        public const string SolutionForUpperToolGroupNotAssigned = "F593BD6C-6FC4-460D-917A-D32B70DA319A";
    }

    public class TcAssemblyAspect
    {
        public List<SpaceClaim.Api.V16.Component> ExplodedComponents { get; } = new List<SpaceClaim.Api.V16.Component>();
        public List<SpaceClaim.Api.V16.Component> NotExplodedComponents { get; } = new List<SpaceClaim.Api.V16.Component>();
    }

    // The designed part as the design reactor keeps it: material, thickness and import data of a part.
    public class TcDesignedPart : TcPDMObject
    {
        public string MaterialName { get; private set; }
        public string RawMaterialName { get; private set; }
        public long RawMaterialId { get; private set; }
        public double Thickness { get; private set; }
        public double ImportedPartThickness { get; private set; }
        public bool IsNonNeutralMaterialAssigned { get; private set; }
        public double KFactor { get; private set; }
        public string DesignToolList { get; private set; }
        public TeUnfoldStrategyType UnfoldStrategy { get; private set; }
        public TeDesignedPartState DesignedPartState { get; private set; }
        public bool IsValid { get; private set; }
        public bool MaterialValidity { get; private set; } = true;
        public string ImportPartName { get; set; }
        public TcAssemblyAspect AssemblyAspect { get; set; }
        public List<TcModelerEntity> AutoConvertErrors { get; } = new List<TcModelerEntity>();
        public List<TsGeoImportErrorData> ErrorData { get; } = new List<TsGeoImportErrorData>();
        public List<Ts2DImportErrorInfo> ErrorInfos { get; } = new List<Ts2DImportErrorInfo>();
        public List<TcBendInfo> BendMetadata { get; } = new List<TcBendInfo>();

        public void Update(string materialName, string rawMaterialName, long rawMaterialId, double thickness, double importedPartThickness = 0, bool isNonNeutralMaterialAssigned = false)
        {
            MaterialName = materialName;
            RawMaterialName = rawMaterialName;
            RawMaterialId = rawMaterialId;
            Thickness = thickness;
            ImportedPartThickness = importedPartThickness;
            IsNonNeutralMaterialAssigned = isNonNeutralMaterialAssigned;
        }

        public void UpdateKFactor(double kFactor) => KFactor = kFactor;
        public void UpdateDesignToolList(string designToolList) => DesignToolList = designToolList;
        public void UpdateUnfoldStrategy(TeUnfoldStrategyType unfoldStrategy) => UnfoldStrategy = unfoldStrategy;
        public void UpdateDesignedPartState(TeDesignedPartState state) => DesignedPartState = state;
        public void SetValidity(bool isValid) => IsValid = isValid;
        public void SetMaterialValidity(bool isValid) => MaterialValidity = isValid;
        public bool IsMaterialValid() => MaterialValidity && !string.IsNullOrEmpty(MaterialName);
    }

    public class TcMfgPart : TcPDMObject
    {
        public string DefaultToolList { get; set; }
    }

    public class TcMfgAlternative : TcPDMObject
    {
        public bool IsValid { get; set; }
    }
}
