namespace Valdano.DradaRio.BoostDesign.Tasks
{
    using CoreComponents.Interface.TaskFramework;

    /// <summary>
    /// <see cref="TcCadProblemIdentifiers"/>.
    /// </summary>
    public static class TcCadProblemIdentifiers
    {
        /// <summary>
        /// The assembly has undissolved components problem identifier.
        /// </summary>
        public const string ASSEMBLY_HAS_UNDISSOLVED_COMPONENTS = "Assembly_Has_Undissolved_Components";

        /// <summary>
        /// The geometry import failed problem identifier.
        /// </summary>
        public const string GEO_IMPORT_FAILED = "Geo_Import_Failed_Problem";

        /// <summary>
        /// The import failed token.
        /// </summary>
        public const string IMPORT_FAILED = "Import_Failed_Problem";

        /// <summary>
        /// The bend angle not supported problem identifier.
        /// </summary>
        public const string BEND_ANGLE_NOT_SUPPORTED = "Bend_Angle_Not_Supported";

        /// <summary>
        /// The bend feature DIN allowance set problem identifier.
        /// </summary>
        public const string BEND_FEATURE_ALLOWANCE_SET_WITH_DIN_CALCULATION = "Bend_Feature_Allowance_Set_With_DIN_Problem";

        /// <summary>
        /// The bend feature allowance set with user value problem identifier.
        /// </summary>
        public const string BEND_FEATURE_ALLOWANCE_SET_WITH_USER_VALUE = "Bend_Feature_Allowance_User_Entered_Value_Problem";

        /// <summary>
        /// The bend feature allowance KFactor limited problem identifier.
        /// </summary>
        public const string BEND_FEATURE_ALLOWANCE_KFACTOR_LIMITED = "Bend_Feature_Allowance_KFactor_Limited_Problem";

        /// <summary>
        /// The adjacent flange not planar problem identifier.
        /// </summary>
        public const string ADJACENT_FLANGE_NOT_PLANER = "Adjacent_Flange_Not_Planer";

        /// <summary>
        /// The bend face edges nonlinear problem identifier.
        /// </summary>
        public const string BEND_FACE_EDGES_NONLINEAR = "Bend_Face_Edges_NonLinear";

        /// <summary>
        /// The bend length access problem identifier.
        /// </summary>
        public const string BEND_LENGTH_ACCESS_PROBLEM = "Bend_Length_Access_Problem";

        /// <summary>
        /// The bend without adjacent flange problem identifier.
        /// </summary>
        public const string BEND_WITHOUT_ADJACENT_FLANGE = "Bend_Without_Adjacent_Flange";

        /// <summary>
        /// The bumping with cutout problem identifier
        /// </summary>
        public const string BUMPING_WITH_CUTOUT = "Bumping_With_Cutout";

        /// <summary>
        /// The material not assigned problem identifier.
        /// </summary>
        public const string MATERIAL_NOT_ASSIGNED = "SheetMetal_MaterialNotAssigned";

        /// <summary>
        /// The tool category not assigned problem identifier.
        /// </summary>
        public const string TOOL_CATEGORY_NOT_ASSIGNED = "SheetMetal_NoToolCategoryAssigned";

        /// <summary>
        /// The tool category not assigned error problem identifier.
        /// </summary>
        public const string TOOL_CATEGORY_NOT_ASSIGNED_ERROR = "SheetMetal_NoToolCategoryAssigned_Error";

        /// <summary>
        /// The tool category not assigned warning problem identifier.
        /// </summary>
        public const string TOOL_CATEGORY_NOT_ASSIGNED_WARNING = "SheetMetal_NoToolCategoryAssigned_Warning";

        /// <summary>
        /// The invalid upper tool type assigned warning
        /// </summary>
        public const string INVALID_UPPERTOOLTYPE_ASSIGNED_WARNING = "SheetMetal_Invalid_UpperToolType_Assigned_Warning";

        /// <summary>
        /// The invalid lower tool type assigned warning
        /// </summary>
        public const string INVALID_LOWERTOOLTYPE_ASSIGNED_WARNING = "SheetMetal_Invalid_LowerToolType_Assigned_Warning";

        /// <summary>
        /// The unfold part not unfolded problem identifier.
        /// </summary>
        public const string PART_NOT_UNFOLDED = "Unfold_PartNotUnfolded";

        /// <summary>
        /// The fold unfold warning
        /// </summary>
        public const string FOLD_UNFOLD_WARNING = "Unfold_PartNotUnfolded_Warning";

        /// <summary>
        /// The cannot create unfold part problem identifier.
        /// </summary>
        public const string CANNOT_CREATE_UNFOLD_PART = "Can_Not_Create_Unfold_Part";

        /// <summary>
        /// The create new geometry problem identifier.
        /// </summary>
        public const string CREATE_NEW_GEOMETRY = "Create_New_Geometry_Problem";

        /// <summary>
        /// The thickness mismatch with raw material problem identifier.
        /// </summary>
        public const string IMPORT_THICKNESS_MISMATCH = "Thickness_Mismatch_With_RawMaterial";

        /// <summary>
        /// The generate all solutions problem identifier.
        /// </summary>
        public const string GENERATE_ALL_SOLUTIONS = "Generate_All_Alternatives_Problem";

        /// <summary>
        /// The inappropriate feature problem identifier.
        /// </summary>
        public const string INAPPROPRIATE_FEATURE = "Inappropriate_Feature";

        /// <summary>
        /// The part is an assembly problem identifier.
        /// </summary>
        public const string PART_IS_AN_ASSEMBLY = "Part_Is_An_Assembly_Problem";

        /// <summary>
        /// The part not completely unfolded problem identifier.
        /// </summary>
        public const string PART_NOT_COMPLETELY_UNFOLDED = "Part_Not_Completly_Unfold_Problem";

        /// <summary>
        /// The inconsistent lower tool height problem identifier.
        /// </summary>
        public const string INCONSISTENT_LOWER_TOOL_HEIGHT = "SheetMetal_Inconsistent_LowerToolHeight_Problem";

        /// <summary>
        /// The inconsistent upper tool height problem identifier.
        /// </summary>
        public const string INCONSISTENT_UPPER_TOOL_HEIGHT = "SheetMetal_Inconsistent_UpperToolHeight_Problem";

        /// <summary>
        /// The tool type not assigned problem identifier.
        /// </summary>
        public const string TOOL_TYPE_NOT_ASSIGNED = "SheetMetal_NoToolTypeAssigned";
        
        /// <summary>
        /// The tool type not assigned warning problem identifier.
        /// </summary>
        public const string TOOL_TYPE_NOT_ASSIGNED_WARNING = "SheetMetal_NoToolTypeAssigned_Warning";

        /// <summary>
        /// The thickness not assigned problem identifier.
        /// </summary>
        public const string THICKNESS_NOT_ASSIGNED = "SheetMetal_ThicknessNotAssigned";

        /// <summary>
        /// The unsupported sheet geometry problem identifier.
        /// </summary>
        public const string UNSUPPORTED_SHEET_GEOMETRY = "Unsupported_Sheet_Geometry_Problem";

        /// <summary>
        /// The failed bends as edges problem identifier
        /// </summary>
        public const string FAILED_BENDS_AS_EDGES = "Failed_Bends_As_Edges_Problem";

        /// <summary>
        /// The invalid assembly structure problem identifier
        /// </summary>
        public const string INVALID_PART_ASSEMBLY_STRUCTURE = "Invalid_Assembly_Structure_Problem";

        /// <summary>
        /// The material non valid for bend processing problem identifier.
        /// </summary>
        public const string ASSIGNED_MATERIAL_NOT_APPLICABLE_BENDING = "Material_Not_Applicable_For_Bend_Procesing";

        /// <summary>
        /// The two_2D export plane data used
        /// </summary>
        public const string TWO_2D_EXPORT_PLANE_DATA_USED = "TwoD_Export_Plane_Data_Used_Warning";

        /// <summary>
        /// The FAB geo data used
        /// </summary>
        public const string FAB_GEO_DATA_USED = "Fab_Geo_Data_Used_Warning";

        /// <summary>
        /// The assign not neutral raw material warning
        /// </summary>
        public const string NON_NEUTRAL_RAW_MATERIAL_ASSIGNMENT = "NonNeutral_RawMaterial_Assignment";

        /// <summary>
        /// The thickness mismatch with geometry problem identifier.
        /// </summary>
        public const string GEOMETRY_THICKNESS_MISMATCH = "Thickness_Mismatch_With_Geometry";

        /// <summary>
        /// The two_2D import errors warning
        /// </summary>
        public const string TWO_2D_IMPORT_ERRORS_WARNING = "TwoDImportErrors_Warning";

        /// <summary>
        /// The two_2D import errors
        /// </summary>
        public const string TWO_2D_IMPORT_ERRORS = "TwoDImportErrors_Error";

        /// <summary>
        /// Warning for presence of surfaces in given file.
        /// </summary>
        public const string PRESENCE_OF_SURFACES_IN_PART = "PresenceOfSurfacesInPart_Warning";

        /// <summary>
        /// The bend angle exceeds 180 degree problem identifier.
        /// </summary>
        public const string BEND_ANGLE_EXCEEDS_180_DEGREES = "Bend_Angle_Exceeds_180_Degrees";

        /// <summary>
        /// Warning identifier for tool not found in tool list
        /// </summary>
        public const string TOOL_NOT_FOUND_IN_TOOL_LIST = "Tool_Not_Found_In_Tool_List";

        /// <summary>
        /// Gets the "assembly has undissolved components" problem type.
        /// </summary>
        /// <value>
        /// The assembly has undissolved components.
        /// </value>
        public static TcTaskTypeIdentification AssemblyHasUndissolvedComponents
        {
            // Every getter in this class follows the same pattern and holds no cached state, so
            // callers may change the returned object without affecting later reads.
            get
            {
                // Each read builds a new TcTaskTypeIdentification from the constant, so two reads
                // of this property never return the same object reference. Compare the identifier
                // string, or rely on whatever equality the type defines, rather than reference
                // identity.
                return new TcTaskTypeIdentification(ASSEMBLY_HAS_UNDISSOLVED_COMPONENTS);
            }
        }

        /// <summary>
        /// Warning identifier for no appropriate Z-Tool was found in tool list.
        /// </summary>
        public const string NO_APPROPRIATE_Z_TOOL_FOUND_IN_TOOL_LIST = "No_Appropriate_Z_Tool_Found_In_Tool_List";

        /// <summary>
        /// The asymmetric joggle bends problem identifier.
        /// </summary>
        public const string ASYMMETRIC_JOGGLE_BENDS = "Asymmetric_JoggleBend_Problem";

        /// <summary>
        /// The form with open profiles problem identifier.
        /// </summary>
        public const string FORM_WITH_OPEN_PROFILES = "Form_Contains_Open_Profiles_Problem";

        /// <summary>
        /// The part thickness not updated warning identifier.
        /// </summary>
        public const string PART_THICKNESS_NOT_UPDATED_WARNING = "Part_Thickness_Not_Updated_Warning";

        /// <summary>
        /// Gets the two_2D export plane data used warning.
        /// </summary>
        public static TcTaskTypeIdentification TwoDExportPlaneDataUsedWarning
        {
            get
            {
                // The string passed here is the whole identity of the task type. These strings are
                // public constants, and C# copies const values into the assemblies that use them,
                // so renaming one needs those assemblies rebuilt or they keep the old text.
                return new TcTaskTypeIdentification(TWO_2D_EXPORT_PLANE_DATA_USED);
            }
        }

        /// <summary>
        /// Gets the FAB geo data used warning.
        /// </summary>
        public static TcTaskTypeIdentification FabGeoDataDataUsedWarning
        {
            get
            {
                // This wraps FAB_GEO_DATA_USED. The property name repeats "Data", and callers must
                // use that spelling as written.
                return new TcTaskTypeIdentification(FAB_GEO_DATA_USED);
            }
        }

        /// <summary>
        /// Gets the two_2D import errors warning.
        /// </summary>
        public static TcTaskTypeIdentification TwoDImportErrorsWarning
        {
            get
            {
                // This warning and TwoDImportErrors below use different strings ("_Warning" and
                // "_Error"), so the same import issue can be raised at either severity as two
                // separate task types.
                return new TcTaskTypeIdentification(TWO_2D_IMPORT_ERRORS_WARNING);
            }
        }

        /// <summary>
        /// Gets the two_2D import errors.
        /// </summary>
        public static TcTaskTypeIdentification TwoDImportErrors
        {
            get
            {
                // This is the error-level counterpart of TwoDImportErrorsWarning and is kept apart
                // from it only by the string suffix.
                return new TcTaskTypeIdentification(TWO_2D_IMPORT_ERRORS);
            }
        }

        /// <summary>
        /// Gets the auto convert errors message.
        /// </summary>
        public static TcTaskTypeIdentification AutoConvertErrors
        {
            get
            {
                // AUTOCONVERT_ERRORS is declared further down the class. C# constants can be
                // referenced before their declaration, so moving it changes nothing.
                return new TcTaskTypeIdentification(AUTOCONVERT_ERRORS);
            }
        }

        /// <summary>
        /// Gets the part contains surfaces warning.
        /// </summary>
        public static TcTaskTypeIdentification PresenceOfSurfacesInPartWarning
        {
            get
            {
                return new TcTaskTypeIdentification(PRESENCE_OF_SURFACES_IN_PART);
            }
        }
        
        /// <summary>
        /// Gets the "Geo import failed" problem type.
        /// </summary>
        /// <value>
        /// The geo import failed.
        /// </value>
        public static TcTaskTypeIdentification GeoImportFailed
        {
            get
            {
                // This is kept separate from ImportFailed: GEO_IMPORT_FAILED and IMPORT_FAILED are
                // different strings, so the two never match each other.
                return new TcTaskTypeIdentification(GEO_IMPORT_FAILED);
            }
        }

        /// <summary>
        /// Gets the "import failed" problem type.
        /// </summary>
        /// <value>
        /// The import failed.
        /// </value>
        public static TcTaskTypeIdentification ImportFailed
        {
            get
            {
                // This uses IMPORT_FAILED, whose text ends in "_Problem" like the geometry
                // variant, but the prefix tells them apart.
                return new TcTaskTypeIdentification(IMPORT_FAILED);
            }
        }

        /// <summary>
        /// Gets the bend feature allowance set with din.
        /// </summary>
        /// <value>
        /// The bend feature din allowance set problem.
        /// </value>
        public static TcTaskTypeIdentification BendFeatureDINAllowanceSetProblem
        {
            get
            {
                // This maps to the DIN allowance string. BendFeatureDINK02Problem further down
                // uses the K-factor string, which is a separate identifier.
                return new TcTaskTypeIdentification(BEND_FEATURE_ALLOWANCE_SET_WITH_DIN_CALCULATION);
            }
        }

        /// <summary>
        /// Gets the bend feature allowance user entered value problem.
        /// </summary>
        /// <value>
        /// The bend feature allowance user entered value problem.
        /// </value>
        public static TcTaskTypeIdentification BendFeatureAllowanceUserEnteredValueProblem
        {
            get
            {
                // This uses the user-entered allowance string, whose text
                // "Allowance_User_Entered_Value" differs from the constant name's wording. Lookups
                // use the text, not the name.
                return new TcTaskTypeIdentification(BEND_FEATURE_ALLOWANCE_SET_WITH_USER_VALUE);
            }
        }


        /// <summary>
        /// Gets the adjacent flange is not planer problem.
        /// </summary>
        /// <value>
        /// The adjacent flange not planer problem.
        /// </value>
        public static TcTaskTypeIdentification AdjacentFlangeNotPlanerProblem
        {
            get
            {
                // The property and constant names both spell "Planer", and so does the stored
                // string. Changing the spelling changes the identifier.
                return new TcTaskTypeIdentification(ADJACENT_FLANGE_NOT_PLANER);
            }
        }

        /// <summary>
        /// Gets the bend face edges are nonlinear problem.
        /// </summary>
        /// <value>
        /// The bend face edges nonlinear problem.
        /// </value>
        public static TcTaskTypeIdentification BendFaceEdgesNonLinearProblem
        {
            get
            {
                // The identifier text mixes case ("NonLinear"). String matches that are
                // case-sensitive must use it exactly.
                return new TcTaskTypeIdentification(BEND_FACE_EDGES_NONLINEAR);
            }
        }

        /// <summary>
        /// Gets the problem of not being able to access the bend length of a bend line.
        /// </summary>
        /// <value>
        /// The bend length access problem.
        /// </value>
        public static TcTaskTypeIdentification BendLengthAccessProblem
        {
            get
            {
                // This is raised when the bend length of a bend line cannot be read, as the
                // summary states. The value itself is just the constant.
                return new TcTaskTypeIdentification(BEND_LENGTH_ACCESS_PROBLEM);
            }
        }

        /// <summary>
        /// Gets the problem of bend without adjacent flange.
        /// </summary>
        /// <value>
        /// The bend without adjacent flange problem.
        /// </value>
        public static TcTaskTypeIdentification BendWithoutAdjacentFlangeProblem
        {
            get
            {
                // Each bend-geometry problem has its own string, so this one and the planar-flange
                // one can be reported for the same bend without merging.
                return new TcTaskTypeIdentification(BEND_WITHOUT_ADJACENT_FLANGE);
            }
        }

        /// <summary>
        /// Gets the problem of bend angle not supported.
        /// </summary>
        /// <value>
        /// The bend angle not supported problem.
        /// </value>
        public static TcTaskTypeIdentification BendAngleNotSupportedProblem
        {
            get
            {
                // This is separate from BendAngleExceedsPiProblem, which uses
                // "Bend_Angle_Exceeds_180_Degrees". The two angle checks do not share an
                // identifier.
                return new TcTaskTypeIdentification(BEND_ANGLE_NOT_SUPPORTED);
            }
        }

        /// <summary>
        /// Gets the problem of bumping with cutout.
        /// </summary>
        /// <value>
        /// The bumping with cut-out problem.
        /// </value>
        public static TcTaskTypeIdentification BumpingWithCutoutProblem
        {
            get
            {
                // The string has no "_Problem" suffix. The suffix is not a reliable marker of
                // severity across this class.
                return new TcTaskTypeIdentification(BUMPING_WITH_CUTOUT);
            }
        }
        
        /// <summary>
        /// Gets the "create new part" problem type.
        /// </summary>
        /// <value>
        /// The create new geometry problem.
        /// </value>
        public static TcTaskTypeIdentification CreateNewPartProblem
        {
            get
            {
                // The property is named "CreateNewPart", but it wraps CREATE_NEW_GEOMETRY, so the
                // stored text says "Geometry".
                return new TcTaskTypeIdentification(CREATE_NEW_GEOMETRY);
            }
        }

        /// <summary>
        /// Gets the "part is not unfolded" problem type.
        /// </summary>
        /// <value>
        /// The fold unfold problem.
        /// </value>
        public static TcTaskTypeIdentification FoldUnfoldProblem
        {
            get
            {
                // FoldUnfoldProblem wraps PART_NOT_UNFOLDED. Its warning twin FoldUnfoldWarning
                // uses the same text with "_Warning" appended.
                return new TcTaskTypeIdentification(PART_NOT_UNFOLDED);
            }
        }


        /// <summary>
        /// Gets the fold unfold warning.
        /// </summary>
        /// <value>
        /// The fold unfold warning.
        /// </value>
        public static TcTaskTypeIdentification FoldUnfoldWarning
        {
            get
            {
                // This shares the prefix "Unfold_PartNotUnfolded" with FoldUnfoldProblem. Code
                // that matches by prefix would catch both.
                return new TcTaskTypeIdentification(FOLD_UNFOLD_WARNING);
            }
        }

        /// <summary>
        /// Gets the problem identifying that the part contains inappropriate geometry.
        /// </summary>
        /// <value>
        /// The generate alternatives problem.
        /// </value>
        public static TcTaskTypeIdentification GenerateAlternativesProblem
        {
            get
            {
                // This property is named GenerateAlternatives, while the constant is
                // GENERATE_ALL_SOLUTIONS. The stored text uses "Alternatives".
                return new TcTaskTypeIdentification(GENERATE_ALL_SOLUTIONS);
            }
        }

        /// <summary>
        /// Gets the problem identifying the inappropriate feature in part.
        /// </summary>
        /// <value>
        /// The inappropriate feature problem.
        /// </value>
        public static TcTaskTypeIdentification InappropriateFeatureProblem
        {
            get
            {
                // This uses "Inappropriate_Feature" with no suffix.
                return new TcTaskTypeIdentification(INAPPROPRIATE_FEATURE);
            }
        }
        
        /// <summary>
        /// Gets the problem of the cad file inconsisent lower tool height.
        /// </summary>
        /// <value>
        /// The inconsistent lower tool height problem.
        /// </value>
        public static TcTaskTypeIdentification InconsistentLowerToolHeightProblem
        {
            get
            {
                // The lower and upper tool height checks use separate strings, so both can be
                // present on one part.
                return new TcTaskTypeIdentification(INCONSISTENT_LOWER_TOOL_HEIGHT);
            }
        }

        /// <summary>
        /// Gets the problem of the cad file inconsisent upper tool height.
        /// </summary>
        /// <value>
        /// The inconsistent upper tool height problem.
        /// </value>
        public static TcTaskTypeIdentification InconsistentUpperToolHeightProblem
        {
            get
            {
                // This is the upper-tool counterpart of the lower-tool height identifier above.
                return new TcTaskTypeIdentification(INCONSISTENT_UPPER_TOOL_HEIGHT);
            }
        }

        /// <summary>
        /// Gets the problem of the cad file not having a material.
        /// </summary>
        /// <value>
        /// The material not assigned problem.
        /// </value>
        public static TcTaskTypeIdentification MaterialNotAssignedProblem
        {
            get
            {
                // The "SheetMetal_" prefix groups material and tooling identifiers. It is part of
                // the string, not something added at run time.
                return new TcTaskTypeIdentification(MATERIAL_NOT_ASSIGNED);
            }
        }

        /// <summary>
        /// Gets the problem of the cad file containing an assembly instead of a single part.
        /// </summary>
        /// <value>
        /// The part is an assembly problem.
        /// </value>
        public static TcTaskTypeIdentification PartIsAnAssemblyProblem
        {
            get
            {
                // This is separate from AssemblyHasUndissolvedComponents and
                // InvalidPartAssemblyStructure. The three assembly-related identifiers are
                // distinct strings.
                return new TcTaskTypeIdentification(PART_IS_AN_ASSEMBLY);
            }
        }

        /// <summary>
        /// Gets the problem of the cad file containing an unfolded part.
        /// </summary>
        /// <value>
        /// The part not completly unfold problem.
        /// </value>
        public static TcTaskTypeIdentification PartNotCompletlyUnfoldProblem
        {
            get
            {
                // This shares the "Part_Not_Completly_Unfold" stem with
                // PartNotCompletlyUnfoldWarning, which differs only in its "_Problem" or
                // "_Warning" ending.
                return new TcTaskTypeIdentification(PART_NOT_COMPLETELY_UNFOLDED);
            }
        }

        /// <summary>
        /// Gets the problem of not being able to read thickness from the current cad file.
        /// </summary>
        /// <value>
        /// The thickness not assigned problem.
        /// </value>
        public static TcTaskTypeIdentification ThicknessNotAssignedProblem
        {
            get
            {
                // This is raised when no thickness can be read. It is separate from the two
                // mismatch identifiers, which cover a thickness that exists but differs.
                return new TcTaskTypeIdentification(THICKNESS_NOT_ASSIGNED);
            }
        }

        /// <summary>
        /// Gets the problem thickness mismatch of the raw material with the part data.
        /// </summary>
        /// <value>
        /// The thickness mismatch with raw material problem.
        /// </value>
        public static TcTaskTypeIdentification ThicknessMismatchWithRawMaterialProblem
        {
            get
            {
                // This covers a mismatch with raw material. GeometryThicknessMismatchProblem
                // covers a mismatch with geometry, and the two strings differ only in their last
                // word.
                return new TcTaskTypeIdentification(IMPORT_THICKNESS_MISMATCH);
            }
        }

        /// <summary>
        /// Gets the problem of not being able to read the tool category assigned for material from the current cad file.
        /// </summary>
        /// <value>
        /// The tool category not assigned problem.
        /// </value>
        public static TcTaskTypeIdentification ToolCategoryNotAssignedProblem
        {
            get
            {
                // Tool category has three variants: plain, "_Error" and "_Warning". Each is a
                // separate identifier, and this one carries no severity suffix.
                return new TcTaskTypeIdentification(TOOL_CATEGORY_NOT_ASSIGNED);
            }
        }

        /// <summary>
        /// Gets the invalid upper tool type problem.
        /// </summary>
        /// <value>
        /// The invalid upper tool type problem.
        /// </value>
        public static TcTaskTypeIdentification InvalidUpperToolTypeProblem
        {
            get
            {
                // The property says "Problem", but the stored string ends in "_Warning". Severity
                // cannot be inferred from the property name.
                return new TcTaskTypeIdentification(INVALID_UPPERTOOLTYPE_ASSIGNED_WARNING);
            }
        }

        /// <summary>
        /// Gets the invalid lower tool type problem.
        /// </summary>
        /// <value>
        /// The invalid lower tool type problem.
        /// </value>
        public static TcTaskTypeIdentification InvalidLowerToolTypeProblem
        {
            get
            {
                // Like the upper-tool variant, the text ends in "_Warning" even though the
                // property is named as a problem.
                return new TcTaskTypeIdentification(INVALID_LOWERTOOLTYPE_ASSIGNED_WARNING);
            }
        }

        /// <summary>
        /// Gets the error problem of not being able to read the tool category assigned for material from the current cad file.
        /// </summary>
        /// <value>
        /// The tool category not assigned error problem.
        /// </value>
        public static TcTaskTypeIdentification ToolCategoryNotAssignedErrorProblem
        {
            get
            {
                // This is the error-severity form of the tool-category identifier.
                return new TcTaskTypeIdentification(TOOL_CATEGORY_NOT_ASSIGNED_ERROR);
            }
        }

        /// <summary>
        /// Gets the warning problem of not being able to read the tool category assigned for material from the current cad file.
        /// </summary>
        /// <value>
        /// The tool category not assigned warning problem.
        /// </value>
        public static TcTaskTypeIdentification ToolCategoryNotAssignedWarningProblem
        {
            get
            {
                // This is the warning-severity form of the tool-category identifier.
                return new TcTaskTypeIdentification(TOOL_CATEGORY_NOT_ASSIGNED_WARNING);
            }
        }
        /// <summary>
        /// Gets the problem of the cad file not having the tool type.
        /// </summary>
        /// <value>
        /// The tool type not assigned problem.
        /// </value>
        public static TcTaskTypeIdentification ToolTypeNotAssignedProblem
        {
            get
            {
                // Tool type has a plain form and a "_Warning" form, with no separate error string.
                return new TcTaskTypeIdentification(TOOL_TYPE_NOT_ASSIGNED);
            }
        }
        
        /// <summary>
        /// Gets the problem of the cad file not having the tool type as warning.
        /// </summary>
        /// <value>
        /// The tool type not assigned as warning.
        /// </value>
        public static TcTaskTypeIdentification ToolTypeNotAssignedAsWarning
        {
            get
            {
                // This returns the "_Warning" form of the tool-type identifier.
                return new TcTaskTypeIdentification(TOOL_TYPE_NOT_ASSIGNED_WARNING);
            }
        }


        /// <summary>
        /// Gets the "create unfold part" problem type.
        /// </summary>
        /// <value>
        /// The unfold not created problem.
        /// </value>
        public static TcTaskTypeIdentification UnfoldNotCreatedProblem
        {
            get
            {
                // The text is "Can_Not_Create_Unfold_Part". It is separate from the not-unfolded
                // and not-completely-unfolded identifiers.
                return new TcTaskTypeIdentification(CANNOT_CREATE_UNFOLD_PART);
            }
        }

        /// <summary>
        /// Gets the "unsupported sheet geometry" problem type.
        /// </summary>
        /// <value>
        /// The unsupported sheet geometry problem.
        /// </value>
        public static TcTaskTypeIdentification UnsupportedSheetGeometryProblem
        {
            get
            {
                // This is raised for sheet geometry that is not supported.
                // InvalidSheetmetalGeometryWarning uses a different string.
                return new TcTaskTypeIdentification(UNSUPPORTED_SHEET_GEOMETRY);
            }
        }

        /// <summary>
        /// Gets the "failed bends as edges" problem type
        /// </summary>
        /// <value>
        /// The failed bends as edges problem.
        /// </value>
        public static TcTaskTypeIdentification FailedBendsAsEdges
        {
            get
            {
                // This uses "Failed_Bends_As_Edges_Problem".
                return new TcTaskTypeIdentification(FAILED_BENDS_AS_EDGES);
            }
        }


        /// <summary>
        /// Gets the "Invalid assembly structure" problem type.
        /// </summary>
        /// <value>
        /// The invalid part assembly structure.
        /// </value>
        public static TcTaskTypeIdentification InvalidPartAssemblyStructure
        {
            get
            {
                // The property name says "PartAssembly", but the stored string is
                // "Invalid_Assembly_Structure_Problem".
                return new TcTaskTypeIdentification(INVALID_PART_ASSEMBLY_STRUCTURE);
            }
        }

        /// <summary>
        /// Gets the "Material non valid for bend processing" problem type.
        /// </summary>
        /// <value>
        /// The material non valid for bend processing problem.
        /// </value>
        public static TcTaskTypeIdentification MaterialNonValidForBendProcessingProblem
        {
            get
            {
                // The stored text spells "Procesing". Matching must use it exactly as written.
                return new TcTaskTypeIdentification(ASSIGNED_MATERIAL_NOT_APPLICABLE_BENDING);
            }
        }

        /// <summary>
        /// Gets the warning problem of assigning not neutral raw material.
        /// </summary>
        /// <value>
        /// The assign not neutral raw material warning.
        /// </value>
        public static TcTaskTypeIdentification NonNeutralRawMaterialAssignementProblem
        {
            get
            {
                // The property name spells "Assignement", while the constant and string use
                // "Assignment". Callers use each as written.
                return new TcTaskTypeIdentification(NON_NEUTRAL_RAW_MATERIAL_ASSIGNMENT);
            }
        }

        /// <summary>
        /// Gets the problem of thickness mismatch of the geometry assigned to the part.
        /// </summary>
        /// <value>
        /// The thickness mismatch with geometry problem.
        /// </value>
        public static TcTaskTypeIdentification GeometryThicknessMismatchProblem
        {
            get
            {
                // This is the geometry counterpart of ThicknessMismatchWithRawMaterialProblem.
                return new TcTaskTypeIdentification(GEOMETRY_THICKNESS_MISMATCH);
            }
        }

        /// <summary>
        /// Gets the problem of bend angle exceeding 180 degree.
        /// </summary>
        /// <value>
        /// The bend angle exceeds pi problem.
        /// </value>
        public static TcTaskTypeIdentification BendAngleExceedsPiProblem
        {
            get
            {
                // The property says "Pi" and the string says "180_Degrees". Both name the same
                // limit, since pi radians equals 180 degrees.
                return new TcTaskTypeIdentification(BEND_ANGLE_EXCEEDS_180_DEGREES);
            }
        }

        /// <summary>
        /// Gets the bend feature KFactor is limited problem.
        /// </summary>
        /// <value>
        /// The bend feature K factor is limited problem.
        /// </value>
        public static TcTaskTypeIdentification BendFeatureDINK02Problem
        {
            get
            {
                // The property name contains "DINK02", but it wraps the K-factor-limited constant.
                // It is not tied to the DIN allowance string.
                return new TcTaskTypeIdentification(BEND_FEATURE_ALLOWANCE_KFACTOR_LIMITED);
            }
        }
        /// <summary>
        /// Gets "Tool not found in tool list" warning problem
        /// </summary>
        /// <value>
        /// The Tool not found in tool list warning.
        /// </value>
        public static TcTaskTypeIdentification ToolNotFoundInToolListProblem
        {
            get
            {
                // This uses "Tool_Not_Found_In_Tool_List". It is distinct from the Z-tool
                // identifier, which is more specific.
                return new TcTaskTypeIdentification(TOOL_NOT_FOUND_IN_TOOL_LIST);
            }
        }

        /// <summary>
        /// Gets "No appropriate Z-Tool found in tool list" warning problem.
        /// </summary>
        /// <value>
        /// The no appropriate Z tool found in tool list warning.
        /// </value>
        public static TcTaskTypeIdentification NoAppropriateZToolFoundInToolListProblem
        {
            get
            {
                // This is separate from ToolNotFoundInToolListProblem, so both can be reported.
                return new TcTaskTypeIdentification(NO_APPROPRIATE_Z_TOOL_FOUND_IN_TOOL_LIST);
            }
        }

        /// <summary>
        /// The problem of detecting asymmetric joggle bends.
        /// </summary>
        public static TcTaskTypeIdentification AsymmetricJoggleBends
        {
            get
            {
                // The string ends in "_Problem", although the name AsymmetricJoggleBends has no
                // suffix.
                return new TcTaskTypeIdentification(ASYMMETRIC_JOGGLE_BENDS);
            }
        }

        /// <summary>
        /// The geometry with form with open profile problem id
        /// </summary>
        public static TcTaskTypeIdentification PartContainsFormWithOpenProfile
        {
            get
            {
                // The property name says "OpenProfile", singular, while the stored text says
                // "Open_Profiles".
                return new TcTaskTypeIdentification(FORM_WITH_OPEN_PROFILES);
            }
        }

        /// <summary>
        /// The problem of part thickness not updated.
        /// </summary>
        public static TcTaskTypeIdentification PartThicknessNotUpdated
        {
            get
            {
                // The string carries the "_Warning" suffix.
                return new TcTaskTypeIdentification(PART_THICKNESS_NOT_UPDATED_WARNING);
            }
        }

        /// <summary>
        /// The problem of invalid sheetmetal geometry.
        /// </summary>        
        public static TcTaskTypeIdentification InvalidSheetmetalGeometryWarning
        {
            get
            {
                // INVALID_SHEETMETAL_GEOMETRY_WARNING is declared after this getter, which is
                // valid for constants. Its text has no "_Warning" suffix.
                return new TcTaskTypeIdentification(INVALID_SHEETMETAL_GEOMETRY_WARNING);
            }
        }

        /// <summary>
        /// The problem of auto conversion error.
        /// </summary>        
        public const string AUTOCONVERT_ERRORS = "AutoConvertErrors";

        /// <summary>
        /// The invalid sheetmetal geometry warning
        /// </summary>        
        public const string INVALID_SHEETMETAL_GEOMETRY_WARNING = "Invalid_SheetMetal_Geometry";

        /// <summary>
        /// The problem of geometry not found.
        /// </summary>        
        public const string NO_GEOMETRY_WARNING = "No_Geometry_Warning";

        /// <summary>
        /// The problem identifying there is no geometry.
        /// </summary>        
        public static TcTaskTypeIdentification NoGeometryWarning
        {
            get
            {
                // This uses "No_Geometry_Warning". It is raised as a warning, separate from the
                // import-failed identifiers.
                return new TcTaskTypeIdentification(NO_GEOMETRY_WARNING);
            }
        }

        /// <summary>
        /// The problem identifying part is away from global origin.
        /// </summary>
        public static TcTaskTypeIdentification PartAwayFromGlobalOrigin
        {
            get
            {
                // PART_AWAY_FROM_GLOBAL_ORIGIN is declared just below. The order of declarations
                // does not matter for constants.
                return new TcTaskTypeIdentification(PART_AWAY_FROM_GLOBAL_ORIGIN);
            }
        }

        /// <summary>
        /// The part away from global origin
        /// </summary>
        public const string PART_AWAY_FROM_GLOBAL_ORIGIN = "Part_Away_From_Global_Origin";

        /// <summary>
        /// The part not completly unfold warning
        /// </summary>
        public const string PART_NOT_COMPLETELY_UNFOLDED_WARNING = "Part_Not_Completly_Unfold_Warning";

        /// <summary>
        /// The problem of part not completly unfolded warning.
        /// </summary>
        public static TcTaskTypeIdentification PartNotCompletlyUnfoldWarning
        {
            get
            {
                // This is the warning form of the not-completely-unfolded identifier. Its string
                // differs from PartNotCompletlyUnfoldProblem's only by the "_Warning" ending.
                return new TcTaskTypeIdentification(PART_NOT_COMPLETELY_UNFOLDED_WARNING);
            }
        }
    }
}
