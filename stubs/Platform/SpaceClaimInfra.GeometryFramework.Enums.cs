// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    public enum TePartState { NoPart, SolidPart, SheetMetalPart, FeaturelessPart, Assembly, SIMPLIFIED }

    public enum TeGeoExportGeometryType { Standard, CAD_PARTGEO, DFM, DXFExportGeometry, EDXF, FABDataExportGeometry, INPUT_GEO_FILE, LASER_CUTTING, ModelInfo, StepExport, ThickenedGeometry }




    // What lies under a tool's cursor: a face of the part (one value, several names) or a 2D datum plane (likewise); the default is the section plane alone.
    public enum TeToolInteractionContextMode
    {
        SectionPlane, EditMode, Face, Plane,
        Both = Face, CadFace = Face, SketchFace = Face, Close3DPlaneProfileOn = Face,
        CadPlane = Plane, DesignPlane = Plane, Contour2DPlane = Plane, Close2DPlaneProfileOn = Plane,
    }

    public enum TeQualityAttributeType { Text, String, Number, Double, Point, Array, Internal, PartEntryBound, PartInstanceBound }

    public enum TeTwoDimensionalPartExtractionMode { None, Profile, ProfilesWithSameGeometryShape }

    // A node's state as the task parameters carry it (an index): the normal state is the first.
    public static class TeNodeState
    {
        public const int NodeNormal = 0;
    }

    public enum TeMessage { GeometryUtility_ImportPart, NotMergedComponent, RootComponent, RootComponentColliding, ThicknessAssignmentException }
}
