// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces
{
    public enum TeBendTechnologyType
    {
        Mashines,
        Virtual
    }

    // The sub-type of a CAD error its exceptions carry.
    public enum TeCADErrorSubTypeInfo
    {
        None, ImportPartFailed, BendCreationFailed, BendLengthLesserThanLinearResolution, BendRadiusLesserThanLinearResolution, CircleContourMultipleElements,
        GapsInBearingFaceContour, InvalidNonNeutralMaterial, MismatchInBendCreation, MultipleOuterContours, NegativeBendAllowance, NegativeThickness, NoOuterContour,
        NonNeutralRawMaterialAssignment, OpenContourFound, SheetMetalBodySplit, UnsupportedElementType, ZeroThickness
    }
}
