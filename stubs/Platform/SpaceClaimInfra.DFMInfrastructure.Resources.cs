// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure): a small working replacement holding only the members the add-in calls (texts of the DfM rules' resources).
namespace Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure
{
    public static class DFMResource
    {
        public static string BendInnerRadiusFailureMsg => "Bend inner radius {0} differs from the allowed radius {1}";
        public static string BendToBendClosestSeparationFailureMsg => "Distance {0} between two bends is below the minimum {1}";
        public static string BendToFormClosestSeparationFailureMsg => "Distance {0} between a bend and a form is below the minimum {1}";
        public static string DFM_RULE_DISPLAYTEXT_BENDLENGTH => "Bend length";
        public static string DFM_RULE_DISPLAYTEXT_DISTANCE => "Distance";
        public static string DFM_RULE_DISPLAYTEXT_FLANGE_LENGTH => "Flange length";
        public static string DFM_RULE_DISPLAYTEXT_RADIUS => "Radius";
        public static string DFM_RULE_DISPLAYTEXT_THICKNESS => "Thickness";
        public static string DifferentFormDirectionFailureMessage => "Forms are made in different directions";
        public static string FlangeLengthRuleFailureMsg => "Flange length {0} is below the minimum {1}";
        public static string MaximumBendLengthFailureMsg => "Bend length {0} exceeds the maximum {1}";
        public static string MinimumBendInnerRadiusFailureMsg => "Bend inner radius {0} is below the minimum {1}";
        public static string PartThicknessFailureMsg => "Press force {0} needed for thickness {1} exceeds the maximum {2}";
        public static string PartUnfoldFailureMsg => "The part cannot be unfolded";
    }

    public static class Resource
    {
        public static string NoBendToolslFound => "No bend tools found";
        public static string UnSupportedGeometryExceptionMsg => "The geometry is not supported";
    }
}
