// Replacement for the maker's platform (Valdano.DradaRio.ValdanoTechInfraInterface): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.ValdanoTechInfraInterface
{
    public enum TeCADErrorType
    {
        Material,
        PartMaterial,
        PartGeometry,
        PartState,
        Normal,
        BendGraph,
        Catia,
        CADPart,
        GeometryError,
        PARTERROR,
        RAWMATERIALERROR,
        GEOMETRYERROR,
        PARTMANUFACTURABILITYWARNING,
        UNFOLDPROBLEM,
        InvalidOperation,
        // The unfold problems, asked for under this name too.
        CADError = UNFOLDPROBLEM
    }

    public enum TeCADPartState
    {
        Valid,
        CheckDisable,
        HasOverlapsInUnfold,
        NotUnfoldSuccessful,
        OverallMaterialCondition,
        BothMaterialAndThicknessNotAvailable,
        MaterialNotAvailable,
        MaterialThicknessNotAvailable,
        NeutralMaterialPart,
        NonNeutralMaterialPart,
        MaterialAssigned,
        MaterialNotFoundinDB,
        GeometryFailed,
        MissingBendLine,
        ThicknessMismatch,
        RawMaterialThicknessMismatch,
        SheetMetalPart,
        MaterialThicknessMismatch,
        Assembly,
        NoAssemblyBody,
        NoPart,
        PartThicknessUpdated,
        PartThicknessConfirmed,
        LibraryMismatch,
        Success,
        Warning,
        Created,
        EmptyGeometry,
        MissingThickness,
        SurfaceModelDouble,
        FileExportFailed,
        Sketch,
        InvalidPrimitiveCount,
        InvalidPrimitive,
        InvalidPrimitiveOrientation,
        FlangeAngle,
        Other,
        TubeToFlange,
        Unknown,
        NoStateInfo,
        NotValid,
        InvalidAfterLoad,
        UniqueMaterialThicknessNotSuppored,
        AnchorFaceNotDefined,
        UnfoldNotRequired,
        NoWallFound,
        NotUnfoldable,
        NOT_EXISTING,
        PART,
        ASSEMBLY,
        EMPTY_PART,
        ContainsUnsupportedForms,
        IsEmptyPart,
        NotSupportedBendingAngle,
        PartContainsFormWithOpenProfile,
        UnsupportedContour,
        UnsupportedFile,
        PDMLevelIOConvertedFileContainEmptyList,
        AsymmetricJoggleBendsNotAllowed,
        PartAwayFromGlobalOrigin,
        CADFeatureWithoutFlange,
        CADBendElementWithNoneFlangeElement,
        CADBendElementWithNoPlanarFlangeElement,
        CADBendElementSandwichedWithCutoutElements,
        CADBendFacesWithoutLinearCurveTypes,
        UnsupportedArcTypeFound,
        CADElementsWithDifferentThicknessFound,
        TcGeometryProblemFound,
        ModelingError,
        ErrorDuringUpdation,
        CornerOverlap,
        FlangeFlangeTouch,
        UnrecognizedEngravingForms,
        OverlappingFlanges,
        FoldFlatState,
        IncompatibleBends,
        MissingFlange,
        BendAllowanceProb,
        ConnectivityProblem,
        UnfoldError,
        NonPlanarUnfoldAnchorFace,
        NonPlanarFoldedAnchorFace,
        OppFaceNotFound,
        ImportedDXF,
        ThicknessChanged,
        MaterialMissing,
        MaterialInvalid,
        MATERIAL_NOT_EXISTING,
        MATERIAL_EMPTY,
        MATERIAL_NULL,
        MATERIAL_NOT_COMPATIBLE,
        THICKNESS_MISMATCH_WITH_RAW_MATERIAL,
        VALID_MATERIAL,
        THICKNESS_UPDATE_ERROR_IN_GEOMETRY,
        THICKNESS_UPDATED_SUCCESS,
        THICKNESS_NOT_ASSIGNED,
        THICKNESS_NOT_ASSIGNED_COMPATIBLE,
        ENGRAVING_FOLDED,
        UnfoldComplete,
        UnfoldIncomplete,
        UnfoldImpossible,
        UnfoldImpossibleByDesign,
        UnfoldFromPreviewShapingIncomplete,
        UnfoldFromPreviewShapingImpossible,
        UnfoldFromPreviewShapingImpossibleByDesign,
        TouchingBends,
        BendFacesTooSmallForBulging,
        BendFacesTooSmallForBending,
        BendTableNotSuitable,
        BendCollision,
        FailedBendsWhenInsertingBendLines,
        FlangeFlangeTouchCollision,
        PartConnectivityError
    }

    public enum TeToolType
    {
        Lower,
        Upper,
        UpperToolType,
        LowerToolType,
        UPPER,
        UPPERCATEGORY,
        LOWER,
        LOWERCATEGORY,
        LowerCategory
    }

    public enum TeToolTypeErrorState
    {
        Valid,
        NotFound,
        Manual,
        CategoryProblem,
        Warning,
        Error
    }

    public enum TeUnfoldState
    {
        IsAfterLoad,
        UniqueMaterialThicknessNotfound,
        AnchorFaceNotDefined,
        UnfoldNotRequired,
        WallsMissing,
        Success,
        Error
    }

    public enum TeUnfoldStrategyType
    {
        GeomCompenstation,
        Benddedction,
        nonApplicable,
        BendTableAllowance,
        BendDeductionKey,
        ReferedBendToFlange,
        KFactor,
        TwoPoint,
        Extended,
        Iceb,
        Constant,
        COST_OPTIMIZED_STRAIGHT,
        COST_OPTIMIZED_EDGE,
        PART_SPECIFIC_UNFOLD,
        UserDefined,
        Windows,
        WindowsCompensation,
        WindowsCompensationFeatureOutline,
        MidSurface,
        AcmMedialSurface,
        ParallelOffsetLowerFaceMiddleLines,
        ParallelOffsetUpperFaceMiddleLines,
        AcmMiddleSurface,
        EachSingleArea
    }

    public enum TeProcessStatus
    {
        PreProcess,
        Inactive,
        Active,
        CurrentProcess,
        PostProcess
    }

    public enum TeWorkStep
    {
        Bend,
        // The bending work step, asked for under these names too.
        Bending = Bend,
        BENDING = Bend,
        DieBending,
        Alignment,
        MANUAL,
        PanelBending,
        Automatic,
        Forcing,
        BendProcessing,
        DEEPDRAWING,
        FORM,
        AUTOMATIC,
        SEMIAUTOMATIC
    }

    public enum BendDirection
    {
    }

    public enum TeCADConfiguration
    {
        CADConfiguration
    }
}
