/*
 * Value types that carry per-bend tool-type results between computing tool types, assigning bend
 * allowance and writing attributes. TsCADBendFeatureToolTypeInfo holds one bend's tool types and
 * categories, lightweight tools, die and groove data, unfold strategy and K-factor.
 * TsCADBendFeatureWithInvalidToolType bundles a list of these with the allowance outcome, the
 * unfold state and the entries whose tool types are invalid.
 */
using SpaceClaim.Api.V16;
using System.Collections.Generic;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Assign BendAllowance Results of cad feature and specified tool
    /// </summary>
    /// <remarks>
    /// This struct is base structure to assign tooltype
    /// </remarks>
    public struct TsCADBendFeatureToolTypeInfo
    {
        internal string UpperToolType { get; set; }

        /// <summary>
        /// When true, SetToolType writes this bend's tool types even with automatic tool-type
        /// assignment switched off.
        /// </summary>
        internal bool ToolTypeSetByUser { get; set; }

        internal string LowerToolType { get; set; }

        internal string UpperToolCategory { get; set; }

        internal string LowerToolCategory { get; set; }

        /// <summary>
        /// The bend whose sheet-metal attributes and tool properties receive the values held here.
        /// </summary>
        internal TcCADBendFeature CadBendFeature { get; set; }

        internal double DieWidth { get; set; }

        internal double DieAngle { get; set; }

        /// <summary>
        /// Index string of the bend from the assignment table helper.
        /// </summary>
        internal string FeatureIndex { get; set; }

        internal double UpperToolRadius { get; set; }

        internal double LowerToolRadius { get; set; }

        public string AssignedToolTypeInfo { get; set; }

        /// <summary>
        /// When non-empty and no manufacturing part exists, written to the bend as its invalid
        /// upper tool type.
        /// </summary>
        public string UpperToolTypeInfo { get; set; }

        public string LowerToolTypeInfo { get; set; }

        /// <summary>
        /// Copied to the bend's IsRadiusToolAssigned flag by SetToolType.
        /// </summary>
        internal bool IsRadiusBendTool { get; set; }

        /// <summary>
        /// When set and no manufacturing part exists, its name, category and working height become
        /// the bend's upper tool properties.
        /// </summary>
        internal TiLightWeightBendTool UpperBendTool { get; set; }

        internal TiLightWeightBendTool LowerBendTool { get; set; }

        internal TeUnfoldStrategyType UnfoldStrategy { get; set; }

        internal bool IsUserModifiedUnfoldStrategy { get; set; }

        /// <summary>
        /// The K-factor chosen in AssignUnfoldStrategy, from either the part or the bend.
        /// </summary>
        internal double KFactor { get; set; }

        internal bool IsKFactorUserDefined { get; set; }

        internal double GrooveRadius { get; set; }

        internal double GrooveGroundWidth { get; set; }

        /// <summary>
        /// Copies another entry but attaches it to a different bend. ToolTypeSetByUser, KFactor and
        /// IsKFactorUserDefined are not copied and keep their default values of false, 0 and false.
        /// </summary>
        public TsCADBendFeatureToolTypeInfo(TsCADBendFeatureToolTypeInfo cadBendFeatureToolTypeInfo, TcCADBendFeature bendFeature)
        {
            // Assigning the default first initialises every auto-property, so the copied values
            // below overwrite zeros and nulls.
            this = default(TsCADBendFeatureToolTypeInfo);
            this.UpperToolType = cadBendFeatureToolTypeInfo.UpperToolType;
            this.LowerToolType = cadBendFeatureToolTypeInfo.LowerToolType;
            this.UpperToolCategory = cadBendFeatureToolTypeInfo.UpperToolCategory;
            this.LowerToolCategory = cadBendFeatureToolTypeInfo.LowerToolCategory;
            this.CadBendFeature = bendFeature;
            this.DieWidth = cadBendFeatureToolTypeInfo.DieWidth;
            this.DieAngle = cadBendFeatureToolTypeInfo.DieAngle;
            this.LowerToolRadius = cadBendFeatureToolTypeInfo.LowerToolRadius;
            this.GrooveRadius = cadBendFeatureToolTypeInfo.GrooveRadius;
            this.GrooveGroundWidth = cadBendFeatureToolTypeInfo.GrooveGroundWidth;
            this.FeatureIndex = cadBendFeatureToolTypeInfo.FeatureIndex;
            this.UpperToolRadius = cadBendFeatureToolTypeInfo.UpperToolRadius;
            this.AssignedToolTypeInfo = cadBendFeatureToolTypeInfo.AssignedToolTypeInfo;
            this.UpperToolTypeInfo = cadBendFeatureToolTypeInfo.UpperToolTypeInfo;
            this.LowerToolTypeInfo = cadBendFeatureToolTypeInfo.LowerToolTypeInfo;
            this.IsRadiusBendTool = cadBendFeatureToolTypeInfo.IsRadiusBendTool;
            this.UpperBendTool = cadBendFeatureToolTypeInfo.UpperBendTool;
            this.LowerBendTool = cadBendFeatureToolTypeInfo.LowerBendTool;
            this.UnfoldStrategy = cadBendFeatureToolTypeInfo.UnfoldStrategy;
            this.IsUserModifiedUnfoldStrategy = cadBendFeatureToolTypeInfo.IsUserModifiedUnfoldStrategy;
            this.GrooveRadius = cadBendFeatureToolTypeInfo.GrooveRadius;
            this.GrooveGroundWidth = cadBendFeatureToolTypeInfo.GrooveGroundWidth;
        }

    }

    /// <summary>
    /// Cad features with information about list of invalid tool types
    /// </summary>
    public struct TsCADBendFeatureWithInvalidToolType
    {
        /// <summary>
        /// Internal, so only this assembly reads the per-bend list; the assignment code hands it to
        /// the allowance step.
        /// </summary>
        internal IEnumerable<TsCADBendFeatureToolTypeInfo> CADBendFeatureToolTypeInfo { get; set; }

        public bool BendAllowanceAssignmentResult { get; set; }

        public bool IsUnfoldProper { get; set; }

        /// <summary>
        /// Bends whose computed tool types are invalid, as reported by the part's tool-type
        /// computation.
        /// </summary>
        public IEnumerable<TsAssignedToolTypeStateData> InvalidCADBendFeatures { get; set; }

        /// <summary>
        /// The part's unfold state taken from the bend allowance result.
        /// </summary>
        public TeCADPartState CadPartUnfoldState { get; set; }
    }
}
