// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public enum TePartState { NoPart, SolidPart, SheetMetalPart, FeaturelessPart, Assembly, SIMPLIFIED }

    public enum TeGeoExportGeometryType { Standard, CAD_PARTGEO, DFM, DXFExportGeometry, EDXF, FABDataExportGeometry, INPUT_GEO_FILE, LASER_CUTTING, ModelInfo, StepExport, ThickenedGeometry }




    public enum TeToolInteractionContextMode { Face, Plane, Both, CadFace, CadPlane, SketchFace, SectionPlane, DesignPlane, EditMode, Contour2DPlane, Close2DPlaneProfileOn, Close3DPlaneProfileOn }

    public enum TeQualityAttributeType { Text, String, Number, Double, Point, Array, Internal, PartEntryBound, PartInstanceBound }

    public enum TeTwoDimensionalPartExtractionMode { None, Profile, ProfilesWithSameGeometryShape }

    // A node's state as the task parameters carry it (an index): the normal state is the first.
    public static class TeNodeState
    {
        public const int NodeNormal = 0;
    }

    public enum TeMessage { GeometryUtility_ImportPart, NotMergedComponent, RootComponent, RootComponentColliding, ThicknessAssignmentException }
}
