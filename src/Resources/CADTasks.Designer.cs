namespace Valdano.DradaRio.BoostDesign.Resources {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class CADTasks {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CADTasks() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valdano.DradaRio.BoostDesign.Resources.CADTasks", typeof(CADTasks).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flange associated to the selected bend is not planar..
        /// </summary>
        internal static string Adjacent_Flange_Not_Planer {
            get {
                return ResourceManager.GetString("Adjacent_Flange_Not_Planer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flange associated to the selected bend is not planar..
        /// </summary>
        internal static string Adjacent_Flange_Not_Planer_Description {
            get {
                return ResourceManager.GetString("Adjacent_Flange_Not_Planer_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Re-position the sheet metal part in the relevant position based on TruBEND feasibility rules..
        /// </summary>
        internal static string Adjust_Part_Position_Solution_Description {
            get {
                return ResourceManager.GetString("Adjust_Part_Position_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position part to start bending.
        /// </summary>
        internal static string Adjust_Part_Position_Solution_DisplayName {
            get {
                return ResourceManager.GetString("Adjust_Part_Position_Solution_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select all the components together and use the command &apos;dissolve assembly&apos; to remove the intersecting components..
        /// </summary>
        internal static string Assembly_Has_Undissolved_Components_Description {
            get {
                return ResourceManager.GetString("Assembly_Has_Undissolved_Components_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assembly contains components which are intersecting..
        /// </summary>
        internal static string Assembly_Has_Undissolved_Components_DisplayName {
            get {
                return ResourceManager.GetString("Assembly_Has_Undissolved_Components_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign lower tool type.
        /// </summary>
        internal static string Assign_lower_tool_type {
            get {
                return ResourceManager.GetString("Assign_lower_tool_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign material.
        /// </summary>
        internal static string Assign_material {
            get {
                return ResourceManager.GetString("Assign_material", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select the Material, Material Grade, Surface Finish and follow with a double-click on a material..
        /// </summary>
        internal static string Assign_material_Description {
            get {
                return ResourceManager.GetString("Assign_material_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign thickness.
        /// </summary>
        internal static string Assign_Thickness {
            get {
                return ResourceManager.GetString("Assign_Thickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign thickness automatically or manually..
        /// </summary>
        internal static string Assign_Thickness_Description {
            get {
                return ResourceManager.GetString("Assign_Thickness_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign upper tool type.
        /// </summary>
        internal static string Assign_upper_tool_type {
            get {
                return ResourceManager.GetString("Assign_upper_tool_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign upper tool type.
        /// </summary>
        internal static string Assign_upper_tool_type_Description {
            get {
                return ResourceManager.GetString("Assign_upper_tool_type_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Joggle geometry does not appear to be symmetric..
        /// </summary>
        internal static string Asymmetric_JoggleBend_Problem_Description {
            get {
                return ResourceManager.GetString("Asymmetric_JoggleBend_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asymmetric Joggle Bends encountered..
        /// </summary>
        internal static string Asymmetric_JoggleBend_Problem_DisplayName {
            get {
                return ResourceManager.GetString("Asymmetric_JoggleBend_Problem_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more Axis-Plane reference feature errors were auto-fixed..
        /// </summary>
        internal static string AutoConvertErrors_Description {
            get {
                return ResourceManager.GetString("AutoConvertErrors_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference feature errors.
        /// </summary>
        internal static string AutoConvertErrors_DisplayName {
            get {
                return ResourceManager.GetString("AutoConvertErrors_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend angle exceeds 180 degree..
        /// </summary>
        internal static string Bend_Angle_Exceeds_180_Degrees_Description {
            get {
                return ResourceManager.GetString("Bend_Angle_Exceeds_180_Degrees_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend angle exceeds 180 degree..
        /// </summary>
        internal static string Bend_Angle_Exceeds_180_Degrees_DisplayName {
            get {
                return ResourceManager.GetString("Bend_Angle_Exceeds_180_Degrees_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend angle less than minimum supported for the default angle machine for selected process option. Bend angle less than {0} could lead to review bend..
        /// </summary>
        internal static string Bend_Angle_Not_Supported {
            get {
                return ResourceManager.GetString("Bend_Angle_Not_Supported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend angle less than minimun supported angle.
        /// </summary>
        internal static string Bend_Angle_Not_Supported_Description {
            get {
                return ResourceManager.GetString("Bend_Angle_Not_Supported_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Closest Bend To Bend/Form Separation Rule Failed..
        /// </summary>
        internal static string Bend_Closest_Separation_Rule_Failed {
            get {
                return ResourceManager.GetString("Bend_Closest_Separation_Rule_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The distance between the bend and the closest bend or form feature is too small. For optimal part and process quality, do not deviate from the specified tolerances..
        /// </summary>
        internal static string Bend_Closest_Separation_Rule_Failed_Description {
            get {
                return ResourceManager.GetString("Bend_Closest_Separation_Rule_Failed_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to error during bend creation.
        /// </summary>
        internal static string BEND_CREATION_FAILED_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("BEND_CREATION_FAILED_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend faces have non-linear edges which can&apos;t be bent..
        /// </summary>
        internal static string Bend_Face_Edges_NonLinear {
            get {
                return ResourceManager.GetString("Bend_Face_Edges_NonLinear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend has non-linear edges which can&apos;t be bent..
        /// </summary>
        internal static string Bend_Face_Edges_NonLinear_Description {
            get {
                return ResourceManager.GetString("Bend_Face_Edges_NonLinear_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bending allowance was limited through the K-factor limitations..
        /// </summary>
        internal static string Bend_Feature_Allowance_KFactor_Limited_Description {
            get {
                return ResourceManager.GetString("Bend_Feature_Allowance_KFactor_Limited_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bending allowance was limited through the K-factor limitations..
        /// </summary>
        internal static string Bend_Feature_Allowance_KFactor_Limited_Name {
            get {
                return ResourceManager.GetString("Bend_Feature_Allowance_KFactor_Limited_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bending allowance was set with typical DIN lengths from the DIN standard definition..
        /// </summary>
        internal static string Bend_Feature_Allowance_Set_With_DIN_Description {
            get {
                return ResourceManager.GetString("Bend_Feature_Allowance_Set_With_DIN_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bending allowance was set with typical DIN lengths from the DIN standard definition..
        /// </summary>
        internal static string Bend_Feature_Allowance_Set_With_DIN_Name {
            get {
                return ResourceManager.GetString("Bend_Feature_Allowance_Set_With_DIN_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bending allowance was set by the user..
        /// </summary>
        internal static string Bend_Feature_Allowance_User_Entered_Description {
            get {
                return ResourceManager.GetString("Bend_Feature_Allowance_User_Entered_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bending allowance was set by the user..
        /// </summary>
        internal static string Bend_Feature_Allowance_User_Entered_Name {
            get {
                return ResourceManager.GetString("Bend_Feature_Allowance_User_Entered_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Closest Bend To Bend/Form Separation Rule Failed..
        /// </summary>
        internal static string Bend_Form_Closest_Separation_Rule_Failed {
            get {
                return ResourceManager.GetString("Bend_Form_Closest_Separation_Rule_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The distance between the form and the closest bend is too small. For optimal part and process quality, do not deviate from the specified tolerances..
        /// </summary>
        internal static string Bend_Form_Closest_Separation_Rule_Failed_Description {
            get {
                return ResourceManager.GetString("Bend_Form_Closest_Separation_Rule_Failed_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend Inner Radius Rule Failed..
        /// </summary>
        internal static string Bend_Inner_Radius_Rule_Failed {
            get {
                return ResourceManager.GetString("Bend_Inner_Radius_Rule_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend radius is outside the thickness based allowable bend radius range. For optimal part and process quality, do not deviate from the specified tolerances..
        /// </summary>
        internal static string Bend_Inner_Radius_Rule_Failed_Description {
            get {
                return ResourceManager.GetString("Bend_Inner_Radius_Rule_Failed_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bending involves bend lines with conflicting lengths...
        /// </summary>
        internal static string Bend_Length_Access_Problem_Description {
            get {
                return ResourceManager.GetString("Bend_Length_Access_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incompatible bend length.
        /// </summary>
        internal static string Bend_Length_Access_Problem_Name {
            get {
                return ResourceManager.GetString("Bend_Length_Access_Problem_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to bend length is less than 2 X linear resolution.
        /// </summary>
        internal static string BEND_LENGTH_LESS_THAN_LINEAR_RESOLUTION_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("BEND_LENGTH_LESS_THAN_LINEAR_RESOLUTION_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to bend method change.
        /// </summary>
        internal static string Bend_Method_Change_Task {
            get {
                return ResourceManager.GetString("Bend_Method_Change_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend Minimum Inner Radius Rule Failed..
        /// </summary>
        internal static string Bend_Minimum_Inner_Radius_Rule_Failed {
            get {
                return ResourceManager.GetString("Bend_Minimum_Inner_Radius_Rule_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum possible bend radius is closest to maximum allowable bend radius. For optimal part and process quality, do not deviate from the specified tolerances..
        /// </summary>
        internal static string Bend_Minimum_Inner_Radius_Rule_Failed_Description {
            get {
                return ResourceManager.GetString("Bend_Minimum_Inner_Radius_Rule_Failed_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to bend radius is less than 3 X linear resolution.
        /// </summary>
        internal static string BEND_RADIUS_LESS_THAN_LINEAR_RESOLUTION_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("BEND_RADIUS_LESS_THAN_LINEAR_RESOLUTION_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend without adjacent flange..
        /// </summary>
        internal static string Bend_Without_Adjacent_Flange {
            get {
                return ResourceManager.GetString("Bend_Without_Adjacent_Flange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend without adjacent flange..
        /// </summary>
        internal static string Bend_Without_Adjacent_Flange_Description {
            get {
                return ResourceManager.GetString("Bend_Without_Adjacent_Flange_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flange with cut-out or intended for bumping..
        /// </summary>
        internal static string Bumping_With_Cutout {
            get {
                return ResourceManager.GetString("Bumping_With_Cutout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flange with cut-out or intended for bumping..
        /// </summary>
        internal static string Bumping_With_Cutout_Description {
            get {
                return ResourceManager.GetString("Bumping_With_Cutout_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part could not be unfolded..
        /// </summary>
        internal static string Can_Not_Create_Unfold {
            get {
                return ResourceManager.GetString("Can_Not_Create_Unfold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not create unfold for sheet metal part..
        /// </summary>
        internal static string Can_Not_Create_Unfold_Description {
            get {
                return ResourceManager.GetString("Can_Not_Create_Unfold_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change active tool list.
        /// </summary>
        internal static string Change_Active_Tool_List {
            get {
                return ResourceManager.GetString("Change_Active_Tool_List", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple tools of different types are found in Tool list picker and thereby creates combos. Select the tool types manually..
        /// </summary>
        internal static string Change_Active_Tool_List_Description {
            get {
                return ResourceManager.GetString("Change_Active_Tool_List_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more geometry feature(s) compiled as over-bend. Re-compile as bump for proper geometry processing..
        /// </summary>
        internal static string Change_Bending_Type_To_Bumping_Solution_Description {
            get {
                return ResourceManager.GetString("Change_Bending_Type_To_Bumping_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process the geometry features as a Bump..
        /// </summary>
        internal static string Change_Bending_Type_To_Bumping_Solution_Display_Param {
            get {
                return ResourceManager.GetString("Change_Bending_Type_To_Bumping_Solution_Display_Param", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check for unidentified features..
        /// </summary>
        internal static string Check_Unidentified_Features_Task {
            get {
                return ResourceManager.GetString("Check_Unidentified_Features_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task to set the unidentified features as an option.
        /// </summary>
        internal static string Check_Unidentified_Features_Task_Description {
            get {
                return ResourceManager.GetString("Check_Unidentified_Features_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to error while processing the taper outer structure: multiple paths between edge pairs.
        /// </summary>
        internal static string CIRCLE_CONTOUR_MULTIPLE_ELEMENTS_PARAM {
            get {
                return ResourceManager.GetString("CIRCLE_CONTOUR_MULTIPLE_ELEMENTS_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select alternative.
        /// </summary>
        internal static string Compute_Alternative {
            get {
                return ResourceManager.GetString("Compute_Alternative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Alternative exist for this problem. Please select a problem to view the alternative ..
        /// </summary>
        internal static string Compute_Alternative_Description {
            get {
                return ResourceManager.GetString("Compute_Alternative_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No alternative exist for this problem..
        /// </summary>
        internal static string Compute_Empty_Alternative {
            get {
                return ResourceManager.GetString("Compute_Empty_Alternative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select suitable alternative and confirm selected alternative. Bad selection might cause invalid geometry..
        /// </summary>
        internal static string Compute_Suitable_Alternative {
            get {
                return ResourceManager.GetString("Compute_Suitable_Alternative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error computing alternative.
        /// </summary>
        internal static string Compute_Suitable_Alternative_Description {
            get {
                return ResourceManager.GetString("Compute_Suitable_Alternative_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Correct bend Inner radius
        ///.
        /// </summary>
        internal static string Correct_Bend_Inner_Radius {
            get {
                return ResourceManager.GetString("Correct_Bend_Inner_Radius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum possible bend radius is higher than maximum allowable bend radius. For optimal part and process quality, do not deviate from the specified tolerances..
        /// </summary>
        internal static string Correct_Bend_Inner_Radius_Description {
            get {
                return ResourceManager.GetString("Correct_Bend_Inner_Radius_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Correct bend Minimum Inner radius
        ///.
        /// </summary>
        internal static string Correct_Bend_Minimum_Inner_Radius {
            get {
                return ResourceManager.GetString("Correct_Bend_Minimum_Inner_Radius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum possible bend radius is lower than minimum allowable bend radius. For optimal part and process quality, do not deviate from the specified tolerances..
        /// </summary>
        internal static string Correct_Bend_Minimum_Inner_Radius_Description {
            get {
                return ResourceManager.GetString("Correct_Bend_Minimum_Inner_Radius_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Correct part thickness.
        /// </summary>
        internal static string Correct_Part_Thickness {
            get {
                return ResourceManager.GetString("Correct_Part_Thickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part thickness is outside the allowable bend radius range. For optimal part and process quality, do not deviate from the specified tolerances..
        /// </summary>
        internal static string Correct_Part_Thickness_Description {
            get {
                return ResourceManager.GetString("Correct_Part_Thickness_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create 2D form feature.
        /// </summary>
        internal static string Create_2DForm_Feature_Task_Description {
            get {
                return ResourceManager.GetString("Create_2DForm_Feature_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create 2D form feature..
        /// </summary>
        internal static string Create_2DForm_Feature_Task_Name {
            get {
                return ResourceManager.GetString("Create_2DForm_Feature_Task_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create and validate new geometry.
        /// </summary>
        internal static string Create_And_Validate_New_Geometry_Solution_Description {
            get {
                return ResourceManager.GetString("Create_And_Validate_New_Geometry_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create and validate new geometry.
        /// </summary>
        internal static string Create_And_Validate_New_Geometry_Solution_Display_Name {
            get {
                return ResourceManager.GetString("Create_And_Validate_New_Geometry_Solution_Display_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Bend From Edges.
        /// </summary>
        internal static string Create_Bend_From_Edges_For_Failed_Bends_Task {
            get {
                return ResourceManager.GetString("Create_Bend_From_Edges_For_Failed_Bends_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend is not created, show as line to select edges for possible bending..
        /// </summary>
        internal static string Create_Bend_From_Edges_For_Failed_Bends_Task_Description {
            get {
                return ResourceManager.GetString("Create_Bend_From_Edges_For_Failed_Bends_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create new geometry.
        /// </summary>
        internal static string Create_New_Geometry {
            get {
                return ResourceManager.GetString("Create_New_Geometry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geometry could not be created..
        /// </summary>
        internal static string Create_New_Geometry_Description {
            get {
                return ResourceManager.GetString("Create_New_Geometry_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create new geometry failed.
        /// </summary>
        internal static string Create_New_Geometry_Failed {
            get {
                return ResourceManager.GetString("Create_New_Geometry_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to create new geometry because of the selected settings..
        /// </summary>
        internal static string Create_New_Geometry_Failed_Description {
            get {
                return ResourceManager.GetString("Create_New_Geometry_Failed_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete edges for failed bends.
        /// </summary>
        internal static string Delete_Edges_For_Failed_Bends__Task_Description {
            get {
                return ResourceManager.GetString("Delete_Edges_For_Failed_Bends__Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edges for failed bends are deleted..
        /// </summary>
        internal static string Delete_Edges_For_Failed_Bends_Task {
            get {
                return ResourceManager.GetString("Delete_Edges_For_Failed_Bends_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part has no notch..
        /// </summary>
        internal static string DFM_Check_Missing_Notch_Problem {
            get {
                return ResourceManager.GetString("DFM_Check_Missing_Notch_Problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define notch at a specified bend in the part..
        /// </summary>
        internal static string DFM_Check_Missing_Notch_Problem_Description {
            get {
                return ResourceManager.GetString("DFM_Check_Missing_Notch_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply notch to the specified bend..
        /// </summary>
        internal static string DFM_Check_Missing_Notch_Solution {
            get {
                return ResourceManager.GetString("DFM_Check_Missing_Notch_Solution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define notch at the specified bend..
        /// </summary>
        internal static string DFM_Check_Missing_Notch_Solution_Description {
            get {
                return ResourceManager.GetString("DFM_Check_Missing_Notch_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part name contains empty spaces, which have been removed..
        /// </summary>
        internal static string DFM_Check_PartName_Problem {
            get {
                return ResourceManager.GetString("DFM_Check_PartName_Problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part name contains &apos;empty space&apos; which has been removed..
        /// </summary>
        internal static string DFM_Check_PartName_Problem_Description {
            get {
                return ResourceManager.GetString("DFM_Check_PartName_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No tool type assigned..
        /// </summary>
        internal static string DFM_Check_ToolType_Assignment_Problem {
            get {
                return ResourceManager.GetString("DFM_Check_ToolType_Assignment_Problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign tool type matching the bend angle..
        /// </summary>
        internal static string DFM_Check_ToolType_Assignment_Problem_Description {
            get {
                return ResourceManager.GetString("DFM_Check_ToolType_Assignment_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply generic tool..
        /// </summary>
        internal static string DFM_Check_ToolType_Assignment_Solution {
            get {
                return ResourceManager.GetString("DFM_Check_ToolType_Assignment_Solution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A generic tool is applied for the bend..
        /// </summary>
        internal static string DFM_Check_ToolType_Assignment_Solution_Description {
            get {
                return ResourceManager.GetString("DFM_Check_ToolType_Assignment_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear all problems.
        /// </summary>
        internal static string DFM_Clear_All_Problems_Task {
            get {
                return ResourceManager.GetString("DFM_Clear_All_Problems_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to flanges connected to bend have different normal direction. Sheet metal part could not be processed..
        /// </summary>
        internal static string DFM_Form_Different_Direction_Problem {
            get {
                return ResourceManager.GetString("DFM_Form_Different_Direction_Problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flanges screwed by bend in different forms can not be processed..
        /// </summary>
        internal static string DFM_Form_Different_Direction_Problem_Description {
            get {
                return ResourceManager.GetString("DFM_Form_Different_Direction_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flipping may help resolve the issue..
        /// </summary>
        internal static string DFM_Form_Different_Direction_Solution {
            get {
                return ResourceManager.GetString("DFM_Form_Different_Direction_Solution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flange may be flipped..
        /// </summary>
        internal static string DFM_Form_Different_Direction_Solution_Description {
            get {
                return ResourceManager.GetString("DFM_Form_Different_Direction_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flange(s) is too small.
        /// </summary>
        internal static string DFM_Minimum_Flange_Length_Problem {
            get {
                return ResourceManager.GetString("DFM_Minimum_Flange_Length_Problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required flange length is increased based on part thickness and the tooling to be used for bending..
        /// </summary>
        internal static string DFM_Minimum_Flange_Length_Problem_Description {
            get {
                return ResourceManager.GetString("DFM_Minimum_Flange_Length_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increase flange length and/or select a suitable tool..
        /// </summary>
        internal static string DFM_Minimum_Flange_Length_Solution {
            get {
                return ResourceManager.GetString("DFM_Minimum_Flange_Length_Solution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flange length is increased..
        /// </summary>
        internal static string DFM_Minimum_Flange_Length_Solution_Description {
            get {
                return ResourceManager.GetString("DFM_Minimum_Flange_Length_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Technology data not in compliance with template..
        /// </summary>
        internal static string DFM_Technology_Template_Problem {
            get {
                return ResourceManager.GetString("DFM_Technology_Template_Problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple technology settings have been detected like multiple material, thickness or bend radius..
        /// </summary>
        internal static string DFM_Technology_Template_Problem_Description {
            get {
                return ResourceManager.GetString("DFM_Technology_Template_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Technology data not in compliance with template..
        /// </summary>
        internal static string DFM_Technology_Template_Problem_With_Solution {
            get {
                return ResourceManager.GetString("DFM_Technology_Template_Problem_With_Solution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple technology settings have been detected, like multiple material, thickness or bend radius and tooling available. Bend radius have been changed over one level..
        /// </summary>
        internal static string DFM_Technology_Template_Problem_With_Solution_Description {
            get {
                return ResourceManager.GetString("DFM_Technology_Template_Problem_With_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose tool types that support the creation of the current plate contour.Without going to the side menu, Confirm the tool selection with the button displayed in the tool assignment section..
        /// </summary>
        internal static string DFM_Technology_Template_Solution {
            get {
                return ResourceManager.GetString("DFM_Technology_Template_Solution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No tool assignment..
        /// </summary>
        internal static string DFM_Technology_Template_Solution_Description {
            get {
                return ResourceManager.GetString("DFM_Technology_Template_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Tool Filtering.
        /// </summary>
        internal static string Disable_Tool_Filtering {
            get {
                return ResourceManager.GetString("Disable_Tool_Filtering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tool Filtering Disabled. Select Tool List manually..
        /// </summary>
        internal static string Disable_Tool_Filtering_Description {
            get {
                return ResourceManager.GetString("Disable_Tool_Filtering_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assembly includes components which are not grouped..
        /// </summary>
        internal static string Dissolve_Assembly_Description {
            get {
                return ResourceManager.GetString("Dissolve_Assembly_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assembly has non-grouped components..
        /// </summary>
        internal static string Dissolve_Assembly_DisplayName {
            get {
                return ResourceManager.GetString("Dissolve_Assembly_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Draw a new part.
        /// </summary>
        internal static string Draw_New_Part {
            get {
                return ResourceManager.GetString("Draw_New_Part", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend production problem: failed to generate unfold because of overlapping corners between bends, the sheet geometry could not be processed..
        /// </summary>
        internal static string ERROR_CORNER_OVERLAP {
            get {
                return ResourceManager.GetString("ERROR_CORNER_OVERLAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to generate unfold because of inconsistent bend lengths in overlapping sheet metal part. The sheet geometry could not be processed..
        /// </summary>
        internal static string ERROR_UNFOLD_INCOMPACTIBLE_BENDS {
            get {
                return ResourceManager.GetString("ERROR_UNFOLD_INCOMPACTIBLE_BENDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flanges overlapping: error during bend creation of sheet metal part..
        /// </summary>
        internal static string ERROR_UNFOLD_PART_CONNECTIVITY_PROBLEM {
            get {
                return ResourceManager.GetString("ERROR_UNFOLD_PART_CONNECTIVITY_PROBLEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outer contour of the sheet metal part is overlapping itself..
        /// </summary>
        internal static string Fab_Geo_Data_Used_Warning {
            get {
                return ResourceManager.GetString("Fab_Geo_Data_Used_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outer contour from Fab model is used. This might happen due to overlapping of outer contour of sheet metal component..
        /// </summary>
        internal static string Fab_Geo_Data_Used_Warning_Description {
            get {
                return ResourceManager.GetString("Fab_Geo_Data_Used_Warning_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show edges for failed bends.
        /// </summary>
        internal static string Failed_Bends_As_Edges {
            get {
                return ResourceManager.GetString("Failed_Bends_As_Edges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show the bends faces which are not cut as Edges..
        /// </summary>
        internal static string Failed_Bends_As_Edges_Description {
            get {
                return ResourceManager.GetString("Failed_Bends_As_Edges_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to error during bend creation: failed bends.
        /// </summary>
        internal static string FAILED_BENDS_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("FAILED_BENDS_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to failed to set bend state.
        /// </summary>
        internal static string FAILED_TO_SET_BEND_STATE_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("FAILED_TO_SET_BEND_STATE_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to flange touch.
        /// </summary>
        internal static string FLANGE_FLANGE_TOUCH_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("FLANGE_FLANGE_TOUCH_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change alternative text property.
        /// </summary>
        internal static string Form_Alternative_Text_Property_Change_Description {
            get {
                return ResourceManager.GetString("Form_Alternative_Text_Property_Change_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change alternative text property..
        /// </summary>
        internal static string Form_Alternative_Text_Property_Change_DisplayName {
            get {
                return ResourceManager.GetString("Form_Alternative_Text_Property_Change_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geometry contains one or more open profiles..
        /// </summary>
        internal static string Form_Contains_Open_Profiles_Problem_Description {
            get {
                return ResourceManager.GetString("Form_Contains_Open_Profiles_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open profiles detected in two dimensional forming geometry..
        /// </summary>
        internal static string Form_Contains_Open_Profiles_Problem_DisplayName {
            get {
                return ResourceManager.GetString("Form_Contains_Open_Profiles_Problem_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Form tool id property change.
        /// </summary>
        internal static string Form_ToolId_Property_Change_Task {
            get {
                return ResourceManager.GetString("Form_ToolId_Property_Change_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Form tool id property change is processed..
        /// </summary>
        internal static string Form_ToolId_Property_Change_Task_Description {
            get {
                return ResourceManager.GetString("Form_ToolId_Property_Change_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Form tool type property change.
        /// </summary>
        internal static string Form_ToolType_Property_Change_Task {
            get {
                return ResourceManager.GetString("Form_ToolType_Property_Change_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to gaps in contour.
        /// </summary>
        internal static string GAPS_IN_CONTOUR_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("GAPS_IN_CONTOUR_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to automatically generate an alternative. To generate an alternative, select the feature to be modified and perform the required changes..
        /// </summary>
        internal static string Generate_All_Alternatives_Problem_Description {
            get {
                return ResourceManager.GetString("Generate_All_Alternatives_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No alternatives present..
        /// </summary>
        internal static string Generate_All_Alternatives_Problem_DisplayName {
            get {
                return ResourceManager.GetString("Generate_All_Alternatives_Problem_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate alternatives.
        /// </summary>
        internal static string Generate_Alternatives_Description {
            get {
                return ResourceManager.GetString("Generate_Alternatives_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate alternatives for the selected problem.
        /// </summary>
        internal static string Generate_Alternatives_DisplayName {
            get {
                return ResourceManager.GetString("Generate_Alternatives_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate default solutions.
        /// </summary>
        internal static string Generate_Default_Solution_Description {
            get {
                return ResourceManager.GetString("Generate_Default_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate default solution.
        /// </summary>
        internal static string Generate_Default_Solution_DisplayName {
            get {
                return ResourceManager.GetString("Generate_Default_Solution_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geometry used for import has thickness discrepancy with geometry..
        /// </summary>
        internal static string Geo_Import_Failed_Problem {
            get {
                return ResourceManager.GetString("Geo_Import_Failed_Problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geometry used for import has thickness discrepancy with geometry. This might cause Non-planar upper and/or lower contour..
        /// </summary>
        internal static string Geo_Import_Failed_Problem_Description {
            get {
                return ResourceManager.GetString("Geo_Import_Failed_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not go to design space mode since at least one component is not a sheet metal part..
        /// </summary>
        internal static string Identify_Sheetmetal_Components_Description {
            get {
                return ResourceManager.GetString("Identify_Sheetmetal_Components_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unidentified components.
        /// </summary>
        internal static string Identify_Sheetmetal_Components_DisplayName {
            get {
                return ResourceManager.GetString("Identify_Sheetmetal_Components_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing of part failed in production system..
        /// </summary>
        internal static string Import_Failed_Problem {
            get {
                return ResourceManager.GetString("Import_Failed_Problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part using this geometry might have production problems. There was a thickness confusion..
        /// </summary>
        internal static string Import_Failed_Problem_Description {
            get {
                return ResourceManager.GetString("Import_Failed_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import geometry.
        /// </summary>
        internal static string Import_Geometry {
            get {
                return ResourceManager.GetString("Import_Geometry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing 2D geometry failed..
        /// </summary>
        internal static string Import_Part_Failed_Description {
            get {
                return ResourceManager.GetString("Import_Part_Failed_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update all imported 2D geometries in work..
        /// </summary>
        internal static string Import_Part_Failed_DisplayName {
            get {
                return ResourceManager.GetString("Import_Part_Failed_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing red changed 2D geometry into work..
        /// </summary>
        internal static string Import_Part_In_Work {
            get {
                return ResourceManager.GetString("Import_Part_In_Work", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to form feature is not applicable in 3D.
        /// </summary>
        internal static string Inappropriate_Feature {
            get {
                return ResourceManager.GetString("Inappropriate_Feature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to form feature is not applicable in 3D. It&apos;s listed as problem for informative purpose..
        /// </summary>
        internal static string Inappropriate_Feature_Description {
            get {
                return ResourceManager.GetString("Inappropriate_Feature_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increase The Distance Between The Bend And The Form Feature.
        /// </summary>
        internal static string Increase_Distance_Between_Bend_And_Form {
            get {
                return ResourceManager.GetString("Increase_Distance_Between_Bend_And_Form", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to After changing the bend radius manually The Distance Between The Bend And Form Feature is less than Half Of Bend Radius..
        /// </summary>
        internal static string Increase_Distance_Between_Bend_And_Form_Description {
            get {
                return ResourceManager.GetString("Increase_Distance_Between_Bend_And_Form_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increase Distance Between Bends.
        /// </summary>
        internal static string Increase_Distance_Between_Bends {
            get {
                return ResourceManager.GetString("Increase_Distance_Between_Bends", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to After changing the bend radius manually The Distance Between The Bends Is Less Than Half Of The Bend Radius..
        /// </summary>
        internal static string Increase_Distance_Between_Bends_Description {
            get {
                return ResourceManager.GetString("Increase_Distance_Between_Bends_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assembly structure is not consistent with the DradaRio Boost requirement..
        /// </summary>
        internal static string Invalid_Assembly_Structure {
            get {
                return ResourceManager.GetString("Invalid_Assembly_Structure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assembly structure is not consistent with the DradaRio Boost requirement..
        /// </summary>
        internal static string Invalid_Assembly_Structure_Description {
            get {
                return ResourceManager.GetString("Invalid_Assembly_Structure_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Structure the Components as described in Catalogue..
        /// </summary>
        internal static string Invalid_Assembly_Structure_Solution {
            get {
                return ResourceManager.GetString("Invalid_Assembly_Structure_Solution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Structure the Components as described in Catalogue..
        /// </summary>
        internal static string Invalid_Assembly_Structure_Solution_Description {
            get {
                return ResourceManager.GetString("Invalid_Assembly_Structure_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid sheet metal geometry.
        /// </summary>
        internal static string Invalid_CAD_Model {
            get {
                return ResourceManager.GetString("Invalid_CAD_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lower tool type assigned is invalid.
        /// </summary>
        internal static string Invalid_Lower_Tooltype_assigned {
            get {
                return ResourceManager.GetString("Invalid_Lower_Tooltype_assigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lower tool type assigned is invalid for this sheet metal geometry..
        /// </summary>
        internal static string Invalid_Lower_Tooltype_assigned_Description {
            get {
                return ResourceManager.GetString("Invalid_Lower_Tooltype_assigned_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This geometry cannot be processed..
        /// </summary>
        internal static string Invalid_SheetMetal_Geometry_Description {
            get {
                return ResourceManager.GetString("Invalid_SheetMetal_Geometry_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid sheet metal geometry.
        /// </summary>
        internal static string Invalid_SheetMetal_Geometry_DisplayName {
            get {
                return ResourceManager.GetString("Invalid_SheetMetal_Geometry_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upper tool type assigned is invalid.
        /// </summary>
        internal static string Invalid_Upper_Tooltype_assigned {
            get {
                return ResourceManager.GetString("Invalid_Upper_Tooltype_assigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upper tool type assigned is invalid for this sheet metal geometry..
        /// </summary>
        internal static string Invalid_Upper_Tooltype_assigned_Description {
            get {
                return ResourceManager.GetString("Invalid_Upper_Tooltype_assigned_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to K factor change.
        /// </summary>
        internal static string KFactor_Change_For_Part_Task {
            get {
                return ResourceManager.GetString("KFactor_Change_For_Part_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to kFactor change task.
        /// </summary>
        internal static string KFactor_Change_Task {
            get {
                return ResourceManager.GetString("KFactor_Change_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load DradaRio Data.
        /// </summary>
        internal static string Load_DradaRio_Data {
            get {
                return ResourceManager.GetString("Load_DradaRio_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Raw Material and 3D model appears to have mismatch.There is a chance that the bending solution differs from expected..
        /// </summary>
        internal static string Material_Mismatch {
            get {
                return ResourceManager.GetString("Material_Mismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material is not applicable for bend processing.
        /// </summary>
        internal static string Material_Not_Applicable_For_Bend_Procesing {
            get {
                return ResourceManager.GetString("Material_Not_Applicable_For_Bend_Procesing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material is not applicable for bend processing. Please change the material before optimizing.
        /// </summary>
        internal static string Material_Not_Applicable_For_Bend_Procesing_Description {
            get {
                return ResourceManager.GetString("Material_Not_Applicable_For_Bend_Procesing_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material not assigned.
        /// </summary>
        internal static string Material_not_assigned {
            get {
                return ResourceManager.GetString("Material_not_assigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material not assigned..
        /// </summary>
        internal static string Material_not_assigned_Description {
            get {
                return ResourceManager.GetString("Material_not_assigned_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Bend length Rule Failed..
        /// </summary>
        internal static string Maximum_BendLength_Rule_Failed {
            get {
                return ResourceManager.GetString("Maximum_BendLength_Rule_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend length exceeds max supported length of distance between roller supports in bending machine..
        /// </summary>
        internal static string Maximum_BendLength_Rule_Failed_Description {
            get {
                return ResourceManager.GetString("Maximum_BendLength_Rule_Failed_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mismatch during bend creation.
        /// </summary>
        internal static string MISMATCH_BEND_CREATION {
            get {
                return ResourceManager.GetString("MISMATCH_BEND_CREATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to multiple outer contours.
        /// </summary>
        internal static string MULTIPLE_OUTER_CONTOURS_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("MULTIPLE_OUTER_CONTOURS_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bending allowance is negative, check geometry for production process.
        /// </summary>
        internal static string Negative_Allowance_Part_Unfold {
            get {
                return ResourceManager.GetString("Negative_Allowance_Part_Unfold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Awareness of situation where Bending allowance is negative.
        /// </summary>
        internal static string Negative_Allowance_Part_Unfold_Task_Description {
            get {
                return ResourceManager.GetString("Negative_Allowance_Part_Unfold_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to negative bend allowance due to bend factor and sheet thickness.
        /// </summary>
        internal static string NEGATIVE_BEND_ALLOWANCE_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("NEGATIVE_BEND_ALLOWANCE_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to negatoive bend allowance.
        /// </summary>
        internal static string NEGATIVE_BEND_ALLOWANCE_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("NEGATIVE_BEND_ALLOWANCE_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to negative thickness defined.
        /// </summary>
        internal static string NEGATIVE_THICKNESS_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("NEGATIVE_THICKNESS_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3D Model is missing in 2D Sheet. It is recommended to re-import the 2D Sheet..
        /// </summary>
        internal static string No_Geometry_Warning_Description {
            get {
                return ResourceManager.GetString("No_Geometry_Warning_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parts with no geometry.
        /// </summary>
        internal static string No_Geometry_Warning_DisplayName {
            get {
                return ResourceManager.GetString("No_Geometry_Warning_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to outer contour not found.
        /// </summary>
        internal static string NO_OUTER_CONTOUR_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("NO_OUTER_CONTOUR_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No suitable machine is found. Process planning may not be possible..
        /// </summary>
        internal static string No_Suitable_Machine {
            get {
                return ResourceManager.GetString("No_Suitable_Machine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No suitable machine is found. Process planning may not be possible..
        /// </summary>
        internal static string No_Suitable_Machine_Description {
            get {
                return ResourceManager.GetString("No_Suitable_Machine_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to non-planar folded anchor face.
        /// </summary>
        internal static string NON_PLANAR_FOLDED_ANCHOR_FACE_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("NON_PLANAR_FOLDED_ANCHOR_FACE_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to non-planar unfold anchor.
        /// </summary>
        internal static string NON_PLANAR_UNFOLD_ANCHOR_FACE_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("NON_PLANAR_UNFOLD_ANCHOR_FACE_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non neutral Raw Material may lead to unintended results. Please change the raw material to &apos;Neutral&apos;..
        /// </summary>
        internal static string NonNeutral_RawMaterial_Assignment_Description {
            get {
                return ResourceManager.GetString("NonNeutral_RawMaterial_Assignment_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non neutral Raw Material.
        /// </summary>
        internal static string NonNeutral_RawMaterial_Assignment_DisplayName {
            get {
                return ResourceManager.GetString("NonNeutral_RawMaterial_Assignment_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notch Option Change..
        /// </summary>
        internal static string Notch_Replacement_Option_Change_Task_Description {
            get {
                return ResourceManager.GetString("Notch_Replacement_Option_Change_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notch Option Change.
        /// </summary>
        internal static string Notch_Replacement_Option_Change_Task_Name {
            get {
                return ResourceManager.GetString("Notch_Replacement_Option_Change_Task_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notch Type Change..
        /// </summary>
        internal static string Notch_Replacement_Type_Change_Task_Description {
            get {
                return ResourceManager.GetString("Notch_Replacement_Type_Change_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notch Type Change.
        /// </summary>
        internal static string Notch_Replacement_Type_Change_Task_Name {
            get {
                return ResourceManager.GetString("Notch_Replacement_Type_Change_Task_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to error while thickening: open or non-manifold contour.
        /// </summary>
        internal static string OPEN_CONTOUR_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("OPEN_CONTOUR_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to opposite face not found.
        /// </summary>
        internal static string OPPOSITE_FACE_NOT_FOUND_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("OPPOSITE_FACE_NOT_FOUND_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to overlapping flanges.
        /// </summary>
        internal static string OVERLAPPING_FLANGES_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("OVERLAPPING_FLANGES_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anchor face of the part has been updated..
        /// </summary>
        internal static string Part_AnchorFace_Updated_Description {
            get {
                return ResourceManager.GetString("Part_AnchorFace_Updated_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anchor face update.
        /// </summary>
        internal static string Part_AnchorFace_Updated_DisplayName {
            get {
                return ResourceManager.GetString("Part_AnchorFace_Updated_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part is away from global origin..
        /// </summary>
        internal static string Part_Away_From_Global_Origin_Description {
            get {
                return ResourceManager.GetString("Part_Away_From_Global_Origin_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High distance part problem occurred..
        /// </summary>
        internal static string Part_Away_From_Global_Origin_DisplayName {
            get {
                return ResourceManager.GetString("Part_Away_From_Global_Origin_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part geometry updated changed..
        /// </summary>
        internal static string Part_Geometry_Changed_DisplayName {
            get {
                return ResourceManager.GetString("Part_Geometry_Changed_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part is assembly..
        /// </summary>
        internal static string Part_Is_An_Assembly_Problem_Description {
            get {
                return ResourceManager.GetString("Part_Is_An_Assembly_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part is assembly.
        /// </summary>
        internal static string Part_Is_An_Assembly_Problem_Name {
            get {
                return ResourceManager.GetString("Part_Is_An_Assembly_Problem_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part has failed bends. Part can not be processed further..
        /// </summary>
        internal static string Part_Not_Completly_Unfold_Problem_Description {
            get {
                return ResourceManager.GetString("Part_Not_Completly_Unfold_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part is not completely processed..
        /// </summary>
        internal static string Part_Not_Completly_Unfold_Problem_Name {
            get {
                return ResourceManager.GetString("Part_Not_Completly_Unfold_Problem_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part has failed bends..
        /// </summary>
        internal static string Part_Not_Completly_Unfold_Warning_Description {
            get {
                return ResourceManager.GetString("Part_Not_Completly_Unfold_Warning_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part is not completely processed..
        /// </summary>
        internal static string Part_Not_Completly_Unfold_Warning_Name {
            get {
                return ResourceManager.GetString("Part_Not_Completly_Unfold_Warning_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part not unfolded.
        /// </summary>
        internal static string Part_not_unfolded {
            get {
                return ResourceManager.GetString("Part_not_unfolded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make the Sheet Metal part un-foldable..
        /// </summary>
        internal static string Part_not_unfolded_Description {
            get {
                return ResourceManager.GetString("Part_not_unfolded_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material/Raw material and thickness dependent tools do not match..
        /// </summary>
        internal static string Part_Thickness_Change_problem {
            get {
                return ResourceManager.GetString("Part_Thickness_Change_problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part thickness mismatch due to rounding off. Part might not get processed with allocated tools..
        /// </summary>
        internal static string Part_Thickness_Not_Updated_Warning_Description {
            get {
                return ResourceManager.GetString("Part_Thickness_Not_Updated_Warning_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part thickness not updated properly. 
        ///Check in settings page..
        /// </summary>
        internal static string Part_Thickness_Not_Updated_Warning_DisplayName {
            get {
                return ResourceManager.GetString("Part_Thickness_Not_Updated_Warning_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thickness based allowable bend radius range could not be calculated. For optimal part and bend quality, change the material accordingly..
        /// </summary>
        internal static string Part_Thickness_Rule_Failed {
            get {
                return ResourceManager.GetString("Part_Thickness_Rule_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend Thickness Rule Failed..
        /// </summary>
        internal static string Part_Thickness_Rule_Failed_Description {
            get {
                return ResourceManager.GetString("Part_Thickness_Rule_Failed_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sheet Metal Part Cannot Be Unfolded Rule Failed..
        /// </summary>
        internal static string Part_Unfold_Check_Rule_Failed {
            get {
                return ResourceManager.GetString("Part_Unfold_Check_Rule_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more geometry faces were not identified as bends. During bending operation, If the bending machine encounters the face which is not bent, the bending operation is stopped. To avoid this scenario, set the un-identified faces as Edges..
        /// </summary>
        internal static string Part_Unfold_Check_Rule_Failed_Description {
            get {
                return ResourceManager.GetString("Part_Unfold_Check_Rule_Failed_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edges lying at top of bends..
        /// </summary>
        internal static string PresenceOfSurfacesInPart_Warning {
            get {
                return ResourceManager.GetString("PresenceOfSurfacesInPart_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It is recommended to remove edges lying at the top of bends..
        /// </summary>
        internal static string PresenceOfSurfacesInPart_Warning_Description {
            get {
                return ResourceManager.GetString("PresenceOfSurfacesInPart_Warning_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process status change.
        /// </summary>
        internal static string Process_Status_Change_Task {
            get {
                return ResourceManager.GetString("Process_Status_Change_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide lower category for tools.
        /// </summary>
        internal static string Provide_Lower_Tool_Categories_Task_Name {
            get {
                return ResourceManager.GetString("Provide_Lower_Tool_Categories_Task_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide upper category for tools.
        /// </summary>
        internal static string Provide_Upper_Tool_Categories_Task_Name {
            get {
                return ResourceManager.GetString("Provide_Upper_Tool_Categories_Task_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rectify the part geometry for unfold/flat pattern creation..
        /// </summary>
        internal static string Rectify_Part_For_Unfold {
            get {
                return ResourceManager.GetString("Rectify_Part_For_Unfold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rectify the part geometry due to gap/overlap, bend rollout or bending problems..
        /// </summary>
        internal static string Rectify_Part_For_Unfold_Description {
            get {
                return ResourceManager.GetString("Rectify_Part_For_Unfold_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reducing Bend length.
        /// </summary>
        internal static string Reduce_BendLength {
            get {
                return ResourceManager.GetString("Reduce_BendLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reduce the Bend length to the supported Bend length..
        /// </summary>
        internal static string Reduce_BendLength_Description {
            get {
                return ResourceManager.GetString("Reduce_BendLength_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thickness is outside the supported range..
        /// </summary>
        internal static string Remove_Unsupported_Thickness_Problem_Description {
            get {
                return ResourceManager.GetString("Remove_Unsupported_Thickness_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported thickness.
        /// </summary>
        internal static string Remove_Unsupported_Thickness_Problem_Task_Name {
            get {
                return ResourceManager.GetString("Remove_Unsupported_Thickness_Problem_Task_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace Alternative Contents.
        /// </summary>
        internal static string Replace_Alternative_Contents {
            get {
                return ResourceManager.GetString("Replace_Alternative_Contents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report errors which are occurred while importing 2D drawing in 3D.
        /// </summary>
        internal static string Report_Import_Errors_Task_Description {
            get {
                return ResourceManager.GetString("Report_Import_Errors_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report import errors.
        /// </summary>
        internal static string Report_Import_Errors_Task_Name {
            get {
                return ResourceManager.GetString("Report_Import_Errors_Task_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set alternative name.
        /// </summary>
        internal static string Set_Alternative_Name {
            get {
                return ResourceManager.GetString("Set_Alternative_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set design toollist name.
        /// </summary>
        internal static string Set_Design_ToolList_Name_Description {
            get {
                return ResourceManager.GetString("Set_Design_ToolList_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set design toollist name.
        /// </summary>
        internal static string Set_Design_ToolList_Name_DisplayName {
            get {
                return ResourceManager.GetString("Set_Design_ToolList_Name_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set machine.
        /// </summary>
        internal static string Set_Machine {
            get {
                return ResourceManager.GetString("Set_Machine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set part name.
        /// </summary>
        internal static string Set_Part_Name {
            get {
                return ResourceManager.GetString("Set_Part_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process the geometry features as an over-bend.
        /// </summary>
        internal static string Set_Processing_Type_Solution_Description {
            get {
                return ResourceManager.GetString("Set_Processing_Type_Solution_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process the geometry features as an over-bend.
        /// </summary>
        internal static string Set_Processing_Type_Solution_Display_Param {
            get {
                return ResourceManager.GetString("Set_Processing_Type_Solution_Display_Param", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Raw Material.
        /// </summary>
        internal static string Set_RawMaterial {
            get {
                return ResourceManager.GetString("Set_RawMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set ToolList.
        /// </summary>
        internal static string Set_ToolList {
            get {
                return ResourceManager.GetString("Set_ToolList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to sheet metal body cannot be split.
        /// </summary>
        internal static string SHEETMETAL_BODY_SPLIT_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("SHEETMETAL_BODY_SPLIT_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change bend allowance task.
        /// </summary>
        internal static string SheetMetal_Change_Bend_Allowance_Task_DisplayName {
            get {
                return ResourceManager.GetString("SheetMetal_Change_Bend_Allowance_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Bend Angle.
        /// </summary>
        internal static string SheetMetal_Change_Bend_Angle_Task_DisplayName {
            get {
                return ResourceManager.GetString("SheetMetal_Change_Bend_Angle_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Bend Deduction Task.
        /// </summary>
        internal static string SheetMetal_Change_Bend_Deduction_Task_DisplayName {
            get {
                return ResourceManager.GetString("SheetMetal_Change_Bend_Deduction_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change bend radius task.
        /// </summary>
        internal static string SheetMetal_Change_Bend_Radius_Task_DisplayName {
            get {
                return ResourceManager.GetString("SheetMetal_Change_Bend_Radius_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change bend steps.
        /// </summary>
        internal static string SheetMetal_Change_Bend_Steps_Task_DisplayName {
            get {
                return ResourceManager.GetString("SheetMetal_Change_Bend_Steps_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change pre-bend angle.
        /// </summary>
        internal static string SheetMetal_Change_Pre_Bend_Angle_Task_DisplayName {
            get {
                return ResourceManager.GetString("SheetMetal_Change_Pre_Bend_Angle_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Found inconsistency between height of assigned lower tool and expected height..
        /// </summary>
        internal static string SheetMetal_Inconsistent_LowerToolHeight_Problem_Name {
            get {
                return ResourceManager.GetString("SheetMetal_Inconsistent_LowerToolHeight_Problem_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contour is non-planar..
        /// </summary>
        internal static string SheetMetal_Inconsistent_ToolHeight_Problem_Description {
            get {
                return ResourceManager.GetString("SheetMetal_Inconsistent_ToolHeight_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Found inconsistency between height of assigned upper tool and expected height..
        /// </summary>
        internal static string SheetMetal_Inconsistent_UpperToolHeight_Problem_Name {
            get {
                return ResourceManager.GetString("SheetMetal_Inconsistent_UpperToolHeight_Problem_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bend radius reduced to create disconnected faces between the speed up and slow down ramps..
        /// </summary>
        internal static string Split_Bend_Hint {
            get {
                return ResourceManager.GetString("Split_Bend_Hint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When the distance between successive bends is less than the bend radius of each bend.
        /// </summary>
        internal static string Split_Bend_Hint_Description {
            get {
                return ResourceManager.GetString("Split_Bend_Hint_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thickness Mismatch.
        /// </summary>
        internal static string Thickness_Mismatch {
            get {
                return ResourceManager.GetString("Thickness_Mismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The geometry thickness and selected thickness in settings page are not equal..
        /// </summary>
        internal static string Thickness_Mismatch_With_Geometry_Description {
            get {
                return ResourceManager.GetString("Thickness_Mismatch_With_Geometry_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mismatch with geometry thickness.
        /// </summary>
        internal static string Thickness_Mismatch_With_Geometry_DisplayName {
            get {
                return ResourceManager.GetString("Thickness_Mismatch_With_Geometry_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The geometry thickness and raw material thickness are not equal..
        /// </summary>
        internal static string Thickness_Mismatch_With_RawMaterial_Description {
            get {
                return ResourceManager.GetString("Thickness_Mismatch_With_RawMaterial_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mismatch with raw material thickness.
        /// </summary>
        internal static string Thickness_Mismatch_With_RawMaterial_DisplayName {
            get {
                return ResourceManager.GetString("Thickness_Mismatch_With_RawMaterial_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thickness not assigned.
        /// </summary>
        internal static string Thickness_not_assigned {
            get {
                return ResourceManager.GetString("Thickness_not_assigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thickness not assigned..
        /// </summary>
        internal static string Thickness_not_assigned_Description {
            get {
                return ResourceManager.GetString("Thickness_not_assigned_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No tool category assigned used for fine-adjust..
        /// </summary>
        internal static string Tool_category_not_assigned_error {
            get {
                return ResourceManager.GetString("Tool_category_not_assigned_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ToolCategory not assigned for selected Angle.
        /// </summary>
        internal static string Tool_category_not_assigned_error_Description {
            get {
                return ResourceManager.GetString("Tool_category_not_assigned_error_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tool not assigned Please select the tool type from the tool selection list page..
        /// </summary>
        internal static string Tool_not_assigned_Description {
            get {
                return ResourceManager.GetString("Tool_not_assigned_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Select Suitable Tools From Tool List..
        /// </summary>
        internal static string Tool_Not_Found_In_Too_lList_Description {
            get {
                return ResourceManager.GetString("Tool_Not_Found_In_Too_lList_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected Tool Cannot Be Found In Selected Toollist.
        /// </summary>
        internal static string Tool_Not_Found_In_Tool_List {
            get {
                return ResourceManager.GetString("Tool_Not_Found_In_Tool_List", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tool type not assigned.
        /// </summary>
        internal static string Tool_type_not_assigned {
            get {
                return ResourceManager.GetString("Tool_type_not_assigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No suitable tool found for bend operation..
        /// </summary>
        internal static string Tool_type_not_assigned_Description {
            get {
                return ResourceManager.GetString("Tool_type_not_assigned_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toollist does not support the selected Category..
        /// </summary>
        internal static string Toollist_Category_Not_Available {
            get {
                return ResourceManager.GetString("Toollist_Category_Not_Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ToollistCategoryNotFound.
        /// </summary>
        internal static string Toollist_Category_Not_Available_Description {
            get {
                return ResourceManager.GetString("Toollist_Category_Not_Available_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toollist does not support the selected Coining level..
        /// </summary>
        internal static string Toollist_Coining_Tools_Not_Available {
            get {
                return ResourceManager.GetString("Toollist_Coining_Tools_Not_Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ToollistCoiningToolNotFound.
        /// </summary>
        internal static string Toollist_Coining_Tools_Not_Available_Description {
            get {
                return ResourceManager.GetString("Toollist_Coining_Tools_Not_Available_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Suitable Tools Available In ToolList.
        /// </summary>
        internal static string Toollist_No_Suitable_Tools_Available {
            get {
                return ResourceManager.GetString("Toollist_No_Suitable_Tools_Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Suitable Tools Available In Below ToolList.
        /// </summary>
        internal static string Toollist_No_Suitable_Tools_Available_Description {
            get {
                return ResourceManager.GetString("Toollist_No_Suitable_Tools_Available_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contour lines in 1:1 scale used for import process. This might lead to non planar contour..
        /// </summary>
        internal static string TwoD_Export_Plane_Data_Used_Warning {
            get {
                return ResourceManager.GetString("TwoD_Export_Plane_Data_Used_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contour lines in 1:1 scale used for import process.  This might lead to non planar contour..
        /// </summary>
        internal static string TwoD_Export_Plane_Data_Used_Warning_Description {
            get {
                return ResourceManager.GetString("TwoD_Export_Plane_Data_Used_Warning_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while creation of 3D model from 2D drawing..
        /// </summary>
        internal static string TwoDImportErrors_Error {
            get {
                return ResourceManager.GetString("TwoDImportErrors_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contour not planar.
        ///Corner sharpness not met..
        /// </summary>
        internal static string TwoDImportErrors_Error_Description {
            get {
                return ResourceManager.GetString("TwoDImportErrors_Error_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning while import of 2D geometry..
        /// </summary>
        internal static string TwoDImportErrors_Warning {
            get {
                return ResourceManager.GetString("TwoDImportErrors_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contour not planar.
        ///Corner corrected to 1 mm..
        /// </summary>
        internal static string TwoDImportErrors_Warning_Description {
            get {
                return ResourceManager.GetString("TwoDImportErrors_Warning_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part successfully imported in work..
        /// </summary>
        internal static string Unfold_part {
            get {
                return ResourceManager.GetString("Unfold_part", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to part is unfolded successfully..
        /// </summary>
        internal static string Unfold_part_Description {
            get {
                return ResourceManager.GetString("Unfold_part_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Either all -0r atleast one face is seen as open profile. Unfold could not be generated successfully..
        /// </summary>
        internal static string Unfold_PartNotUnfolded_Warning_Description {
            get {
                return ResourceManager.GetString("Unfold_PartNotUnfolded_Warning_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Couldn&apos;t unfold the part..
        /// </summary>
        internal static string Unfold_PartNotUnfolded_Warning_Name {
            get {
                return ResourceManager.GetString("Unfold_PartNotUnfolded_Warning_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unfold strategy change.
        /// </summary>
        internal static string Unfold_Strategy_Change_Cad_Feature_Task_Description {
            get {
                return ResourceManager.GetString("Unfold_Strategy_Change_Cad_Feature_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unfold strategy change.
        /// </summary>
        internal static string Unfold_Strategy_Change_Cad_Feature_Task_DisplayName {
            get {
                return ResourceManager.GetString("Unfold_Strategy_Change_Cad_Feature_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported to supported bend.
        /// </summary>
        internal static string Unfold_Strategy_Change_Description {
            get {
                return ResourceManager.GetString("Unfold_Strategy_Change_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unfold strategy change.
        /// </summary>
        internal static string Unfold_Strategy_Change_Task_DisplayName {
            get {
                return ResourceManager.GetString("Unfold_Strategy_Change_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to unsupported element type.
        /// </summary>
        internal static string UNSUPPORTED_ELEMENT_TYPE_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("UNSUPPORTED_ELEMENT_TYPE_DISPLAY_PARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Raw Material not available in the raw material pool.PLease change the raw material appropriately..
        /// </summary>
        internal static string Unsupported_RawMaterial_Description {
            get {
                return ResourceManager.GetString("Unsupported_RawMaterial_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported Raw Material.
        /// </summary>
        internal static string Unsupported_RawMaterial_DisplayName {
            get {
                return ResourceManager.GetString("Unsupported_RawMaterial_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open profile Detected .
        /// </summary>
        internal static string Unsupported_Sheet_Geometry_Problem {
            get {
                return ResourceManager.GetString("Unsupported_Sheet_Geometry_Problem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drawing Contains Open Profile Detected. This Might Cause Non Planar Upper And/ Or Lower Contour..
        /// </summary>
        internal static string Unsupported_Sheet_Geometry_Problem_Description {
            get {
                return ResourceManager.GetString("Unsupported_Sheet_Geometry_Problem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported sheet metal geometry..
        /// </summary>
        internal static string Unsupported_Sheet_Metal_Geometry {
            get {
                return ResourceManager.GetString("Unsupported_Sheet_Metal_Geometry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported sheet metal geometry..
        /// </summary>
        internal static string Unsupported_Sheet_Metal_Geometry_Description {
            get {
                return ResourceManager.GetString("Unsupported_Sheet_Metal_Geometry_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thickness is outside the supported range..
        /// </summary>
        internal static string Unsupported_Thickness {
            get {
                return ResourceManager.GetString("Unsupported_Thickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update part material thickness.
        /// </summary>
        internal static string Update_Material_Thickenss_Task_Description {
            get {
                return ResourceManager.GetString("Update_Material_Thickenss_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Part Material Thickness.
        /// </summary>
        internal static string Update_Material_Thickenss_Task_DisplayName {
            get {
                return ResourceManager.GetString("Update_Material_Thickenss_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Part SheetMetal Details.
        /// </summary>
        internal static string Update_Part_SheetMetal_Task_Description {
            get {
                return ResourceManager.GetString("Update_Part_SheetMetal_Task_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Part SheetMetal Details.
        /// </summary>
        internal static string Update_Part_SheetMetal_Task_DisplayName {
            get {
                return ResourceManager.GetString("Update_Part_SheetMetal_Task_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work step change.
        /// </summary>
        internal static string WorkStep_Change_Task {
            get {
                return ResourceManager.GetString("WorkStep_Change_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to no thickness defined.
        /// </summary>
        internal static string ZERO_THICKNESS_DEFINED_TASK_DISPLAY_PARAM {
            get {
                return ResourceManager.GetString("ZERO_THICKNESS_DEFINED_TASK_DISPLAY_PARAM", resourceCulture);
            }
        }
    }
}
