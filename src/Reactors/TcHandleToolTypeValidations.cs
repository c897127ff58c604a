/*
 * Assigns and validates bend tool types and tool categories on a sheet-metal CAD part, in a
 * general path and GAM and GAD variants. The assignment methods first check the part with
 * VerifyPartBendsAndForms, pass the work to TcToolTypeSetter, and mark the part invalid when
 * assignment fails. The validation methods collect the bend features that the bend technology
 * provider reports as unassigned, add one TcProblem per bend through the PDM accessor, and return
 * false only when an error-level problem was added. The "SheetMetal.Design.AutoAssignToolTypes"
 * setting decides whether tool types or tool categories are checked. The cost-optimized and
 * part-specific unfold strategies turn errors into warnings.
 */
using System;
using System.Collections.Generic;
using Valdano.MathLib;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.MVVMLib.Validation;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.BoostDesign.Interfaces;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using System.Globalization;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Holds the reactor core and PDM accessor supplied at construction; the public validation
    /// methods hand PDMAccessor to the static Verify helpers, which record their problems through
    /// it.
    /// </summary>
    public class TcHandleToolTypeValidations
    {
        /// <summary>
        /// Constructor for <see cref="TcHandleToolTypeValidations"/>. 
        /// </summary>
        public TcHandleToolTypeValidations(TcReactorCore reactorCore, TcPDMAccessor pdmAccessor)
        {
            ReactorCore = reactorCore;
            PDMAccessor = pdmAccessor;
        }

        /// <summary>
        /// Gets or sets an instance of <see cref="TcReactorCore"/>.
        /// </summary>
        protected TcReactorCore ReactorCore { get; private set; }

        /// <summary>
        /// Access to read and write parts.
        /// </summary>
        protected TcPDMAccessor PDMAccessor { get; private set; }
        #region GAM

        /// <summary>
        /// Assigns the tool category to <see cref="TcCADPart"/> for GAM.
        /// </summary>
        /// <param name="cadPart"><see cref="TcCADPart"/></param>
        /// <param name="bendToolProvider">AvailableToolSchema for CadPart</param>
        /// <returns>Success of Assigning Tool Type</returns>
        public bool AssignToolTypesForGam(TcCADPart cadPart, Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider bendToolProvider, bool isMfgMode, Action<TcProblem> addProblem)
        {
            // Verify that Part has a Bend and is not a Form Data
            if (!cadPart.VerifyPartBendsAndForms(bendToolProvider))
                return false;

            // The caller's addProblem callback is passed through, so problems found during
            // assignment are reported by the caller rather than written here.
            var result = TcToolTypeSetter.AssignToolTypes(cadPart, isMfgMode, bendToolProvider, addProblem);
            // A failed assignment marks the part invalid, but success does not set IsValid back to
            // true; it keeps whatever value it had.
            if (!result)
                cadPart.IsValid = false;
            return result;
        }
        #endregion

        #region GAD

        /// <summary>
        /// Assigns the tool category to <see cref="TcCADPart"/> for GAD.
        /// </summary>
        /// <param name="cadPart"><see cref="TcCADPart"/></param>
        /// <param name="bendToolProvider">AvailableToolSchema for CadPart</param>
        /// <returns>Result containing All GAD BendPrimary and Coupled features details</returns>
        public TsCADBendFeatureWithInvalidToolType AssignToolTypesGad(TcCADPart cadPart, Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider bendToolProvider, bool isValidateUnfold)
        {
            // When the part fails VerifyPartBendsAndForms, this freshly constructed result is
            // returned unchanged and the part's IsValid is not touched.
            TsCADBendFeatureWithInvalidToolType result = new TsCADBendFeatureWithInvalidToolType();
            // Verify that Part has a Bend and is not a Form Data
            if (cadPart.VerifyPartBendsAndForms(bendToolProvider))
            {
                result = TcToolTypeSetter.AssignToolTypesGad(cadPart, bendToolProvider, isValidateUnfold);

                // Only BendAllowanceAssignmentResult decides invalidity; any other contents of the
                // result do not affect IsValid here.
                if (!result.BendAllowanceAssignmentResult)
                    cadPart.IsValid = false;
            }
            return result;
        }
        #endregion

        #region Validation

        /// <summary>
        /// Validates tool category for <see cref="TcCADPart"/>.
        /// </summary>
        /// <param name="cadPart"><see cref="TcCADPart"/></param>
        /// <param name="bendToolProvider><see cref="Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider.AvailableToolSchemaFor"/>
        /// <returns>Success of validation of Tool type Existence</returns>
        public bool ValidateToolCategory(TcCADPart cadPart, Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider bendToolProvider)
        {
            // Existing problems on the part are not cleared first, unlike ValidateToolCategoryGam,
            // so problems from an earlier call are still present when new ones are added.
            return VerifyToolCategoryAssignment(cadPart, PDMAccessor, bendToolProvider);
        }

        /// <summary>
		/// Validates tool category for <see cref="TcCADPart"/> for GAM.
		/// </summary>
		/// <param name="cadPart"><see cref="TcCADPart"/></param>
		/// <param name="bendToolProvider><see cref="Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider.AvailableToolSchemaFor"/>
        /// <returns>Success of validation of Tool type Existence</returns>
        public bool ValidateToolCategoryGam(TcCADPart cadPart, bool isMfgPartNotNull, Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider bendToolProvider)
        {
            try
            {
                // Clearing both problem kinds before verifying keeps repeated validation runs from
                // stacking copies of the same ToolTypeNotAssignedProblem on bends that are still
                // unassigned.
                PDMAccessor.ClearAllProblemsFor(cadPart, TcCadProblemIdentifiers.ToolTypeNotAssignedProblem);
                PDMAccessor.ClearAllProblemsFor(cadPart, TcCadProblemIdentifiers.ToolCategoryNotAssignedProblem);
                return VerifyToolCategoryAssignmentGam(cadPart, isMfgPartNotNull, PDMAccessor, bendToolProvider);
            }
            catch (TcGeometryException)
            {
                // A geometry failure in clearing or verifying reports failure without adding a
                // problem, and problems already cleared stay cleared.
                return false;
            }
        }

        /// <summary>
        /// Validates tool category for <see cref="TcCADPart"/> for GAD.
        /// </summary>
        /// <param name="cadPart"><see cref="TcCADPart"/></param>
        /// <param name="bendToolProvider><see cref="Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider.AvailableToolSchemaFor"/>
        /// <returns>Success of validation of Tool type Existence</returns>
        public bool ValidateToolCategoryGad(TcCADPart cadPart, bool isMfgPartNotNull, Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider bendToolProvider)
        {
            // Expands the primary bends, taken from the keys of PrimaryAndCoupledBends, into those
            // bends plus their coupled features; only the GAD verifier's non-manufacturing branch
            // uses this set.
            var primaryBendFeaturesWithCouples =
                TcCoupledFeatureHelper.GetCoupledFeatures(cadPart.PrimaryAndCoupledBends.Keys, cadPart);
            // No problems are cleared before this call, so the caller must remove stale tool-type
            // and tool-category problems if they should not persist.
            return VerifyToolCategoryAssignmentGad(cadPart, primaryBendFeaturesWithCouples, isMfgPartNotNull, PDMAccessor, bendToolProvider);
            #endregion
        }
        /// <summary>
        /// Verify ToolCategory Assignment
        /// </summary>
        /// <param name="cadPart"><see cref="TcCADPart"/></param>
        /// <param name="pdmAccessor"><see cref="TcPDMAccessor"/></param>
        /// <param name="bendToolProvider"></param>
        /// <returns>Success of validation of Tool type Existence</returns>
        private static bool VerifyToolCategoryAssignment(TcCADPart cadPart, TcPDMAccessor pdmAccessor, Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider bendToolProvider)
        {
            // Starts true and is set false only on the error branches, so a part that only gets
            // warnings, or has no unassigned bends, still validates.
            var result = true;
            var unAssignedBendFeatures = cadPart.GetUnAssignedCadBendFeatures(bendToolProvider);

            var unfoldType = cadPart.UnfoldStrategy;
            // Read once per call, this setting decides which properties are checked: tool types
            // alone when true, or tool categories first when false.
            var areBendToolCategoriesAutoAssigned = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("SheetMetal.Design.AutoAssignToolTypes");
            foreach (var bendFeature in unAssignedBendFeatures)
            {
                // Two indexes are kept: bendIndexNumber is the feature's position passed to the
                // task parameter, and bendIndex from the assignment table is the problem's message
                // argument and TaskDisplayParameter.
                var bendIndexNumber = cadPart.GetCADBendFeatureIndex(bendFeature);
                var bendIndex = TcBendToolAssignmentTableHelper.GetBendIndex(cadPart, bendFeature);

                var bendFeatures = new List<TcCADBendFeature>() { bendFeature };
                // Each problem gets its own parameter holding a one-element feature list and the
                // bend's current upper and lower tool types, so the task tied to the problem works
                // on this bend alone.
                var param = new TcCADToolTypesTaskParam(new List<TcPDMObject>(), bendIndexNumber, bendFeatures, bendFeature.UpperToolType, bendFeature.LowerToolType) { ToolListFilterName = bendToolProvider.ToolListFilterName, TaskDisplayParameter = bendIndex };

                if (areBendToolCategoriesAutoAssigned)
                {
                    // With auto-assignment on, categories are ignored and a bend needs only both
                    // tool types; a null or empty upper or lower type counts as missing.
                    if (string.IsNullOrEmpty(bendFeature.UpperToolType) || string.IsNullOrEmpty(bendFeature.LowerToolType)) // Missing ToolType
                    {
                        // Under these three unfold strategies a missing type is only a warning.
                        // For example, a bend with an empty UpperToolType under
                        // COST_OPTIMIZED_EDGE gets ToolTypeNotAssignedAsWarning and result stays
                        // true; under any other strategy it gets ToolTypeNotAssignedProblem and
                        // result becomes false.
                        if (unfoldType == TeUnfoldStrategyType.COST_OPTIMIZED_STRAIGHT || unfoldType == TeUnfoldStrategyType.COST_OPTIMIZED_EDGE || unfoldType == TeUnfoldStrategyType.PART_SPECIFIC_UNFOLD)
                        {
                            var problem = new TcProblem(TcCadProblemIdentifiers.ToolTypeNotAssignedAsWarning, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                            pdmAccessor.AddProblemFor(cadPart, problem);
                        }
                        else
                        {
                            result = false;
                            var problem = new TcProblem(TcCadProblemIdentifiers.ToolTypeNotAssignedProblem, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                            pdmAccessor.AddProblemFor(cadPart, problem);
                        }
                    }
                }
                else
                {
                    // With auto-assignment off, a missing upper or lower category is checked first
                    // and wins over a missing tool type, so a bend gets at most one problem per
                    // call.
                    if (string.IsNullOrEmpty(bendFeature.UpperToolCategory) || string.IsNullOrEmpty(bendFeature.LowerToolCategory))
                    {
                        if (unfoldType == TeUnfoldStrategyType.COST_OPTIMIZED_STRAIGHT || unfoldType == TeUnfoldStrategyType.COST_OPTIMIZED_EDGE || unfoldType == TeUnfoldStrategyType.PART_SPECIFIC_UNFOLD)
                        {
                            var problem = new TcProblem(TcCadProblemIdentifiers.ToolCategoryNotAssignedWarningProblem, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                            pdmAccessor.AddProblemFor(cadPart, problem);
                        }
                        else
                        {
                            result = false;
                            var problem = new TcProblem(TcCadProblemIdentifiers.ToolCategoryNotAssignedErrorProblem, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                            pdmAccessor.AddProblemFor(cadPart, problem);
                        }
                    }
                    else if (string.IsNullOrEmpty(bendFeature.UpperToolType) || string.IsNullOrEmpty(bendFeature.LowerToolType)) // Missing ToolType
                    {
                        // Categories are present but a tool type is missing: this is always a
                        // warning, whatever the unfold strategy, and does not change result.
                        var problem = new TcProblem(TcCadProblemIdentifiers.ToolTypeNotAssignedAsWarning, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                        pdmAccessor.AddProblemFor(cadPart, problem);
                    }
                }
            }
            // True unless at least one bend produced an error-level problem.
            return result;
        }

        /// <summary>
        /// Verify ToolCategory Assignment
        /// </summary>
        /// <param name="cadPart"><see cref="TcCADPart"/></param>
        /// <param name="pdmAccessor"><see cref="TcPDMAccessor"/></param>
        /// <param name="bendToolProvider"></param>
        /// <returns>Success of validation of Tool type Existence</returns>
        private static bool VerifyToolCategoryAssignmentGam(TcCADPart cadPart, bool isMfgPartNotNull, TcPDMAccessor pdmAccessor, Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider bendToolProvider)
        {
            var result = true;
            // Only the set of unassigned bend features comes from the provider; the setting and
            // the unfold strategy play no part in GAM validation.
            var unAssignedBendFeatures = cadPart.GetUnAssignedCadBendFeatures(bendToolProvider);
            foreach (var bendFeature in unAssignedBendFeatures)
            {
                var bendIndexNumber = cadPart.GetCADBendFeatureIndex(bendFeature);
                var bendIndex = TcBendToolAssignmentTableHelper.GetBendIndex(cadPart, bendFeature);

                var bendFeatures = new List<TcCADBendFeature>() { bendFeature };
                var param = new TcCADToolTypesTaskParam(new List<TcPDMObject>(), bendIndexNumber, bendFeatures, bendFeature.UpperToolType, bendFeature.LowerToolType)
                {
                    ToolListFilterName = bendToolProvider.ToolListFilterName,
                    TaskDisplayParameter = bendIndex,
                };
                // Every unassigned bend becomes an error only when isMfgPartNotNull is false. When
                // it is true, no problem is added and the method returns true even if bends are
                // unassigned.
                if (!isMfgPartNotNull)
                {
                    result = false;
                    var problem = new TcProblem(TcCadProblemIdentifiers.ToolTypeNotAssignedProblem, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                    pdmAccessor.AddProblemFor(cadPart, problem);
                }
            }
            return result;
        }

        /// <summary>
        /// Verify ToolCategory Assignment
        /// </summary>
        /// <param name="cadPart"><see cref="TcCADPart"/></param>
        /// <param name="cadBendFeaturesToValidate">CadBendFeaturesToValidate</param>
        /// <param name="pdmAccessor"><see cref="TcPDMAccessor"/></param>
        /// <param name="bendToolProvider"></param>
        /// <returns>Success of validation of Tool type Existence</returns>
		private static bool VerifyToolCategoryAssignmentGad(TcCADPart cadPart, IEnumerable<TcCADBendFeature> cadBendFeaturesToValidate, bool isMfgPartNotNull, TcPDMAccessor pdmAccessor, Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.TiBendTechnologyProvider bendToolProvider)
        {
            var result = true;
            // When isMfgPartNotNull is true, every unassigned bend on the part is checked and
            // cadBendFeaturesToValidate is ignored. Otherwise only the passed primary and coupled
            // features are considered.
            var unAssignedBendFeatures = isMfgPartNotNull
                                      ? cadPart.GetUnAssignedCadBendFeatures(bendToolProvider)
                                      : cadPart.GetUnAssignedCadBendFeaturesGad(cadBendFeaturesToValidate, bendToolProvider);

            var unfoldType = cadPart.UnfoldStrategy;
            // Same per-call setting read as in the general verifier, with the same meaning for
            // which properties are checked.
            var areBendToolCategoriesAutoAssigned = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("SheetMetal.Design.AutoAssignToolTypes");
            foreach (var bendFeature in unAssignedBendFeatures)
            {
                var bendIndexNumber = cadPart.GetCADBendFeatureIndex(bendFeature);
                var bendIndex = TcBendToolAssignmentTableHelper.GetBendIndex(cadPart, bendFeature);

                var bendFeatures = new List<TcCADBendFeature>() { bendFeature };
                // Unlike the general verifier, this parameter also carries the bend's upper and
                // lower tool categories along with its tool types.
                var param = new TcCADToolTypesTaskParam(new List<TcPDMObject>(), bendIndexNumber, bendFeatures, bendFeature.UpperToolType, bendFeature.LowerToolType)
                {
                    ToolListFilterName = bendToolProvider.ToolListFilterName,
                    TaskDisplayParameter = bendIndex,
                    UpperToolCategory = bendFeature.UpperToolCategory,
                    LowerToolCategory = bendFeature.LowerToolCategory,
                };

                if (areBendToolCategoriesAutoAssigned)
                {
                    if (string.IsNullOrEmpty(bendFeature.UpperToolType) || string.IsNullOrEmpty(bendFeature.LowerToolType)) // Missing ToolType
                    {
                        if (unfoldType == TeUnfoldStrategyType.COST_OPTIMIZED_STRAIGHT || unfoldType == TeUnfoldStrategyType.COST_OPTIMIZED_EDGE || unfoldType == TeUnfoldStrategyType.PART_SPECIFIC_UNFOLD)
                        {
                            var problem = new TcProblem(TcCadProblemIdentifiers.ToolTypeNotAssignedAsWarning, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                            pdmAccessor.AddProblemFor(cadPart, problem);
                        }
                        else
                        {
                            result = false;
                            var problem = new TcProblem(TcCadProblemIdentifiers.ToolTypeNotAssignedProblem, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                            pdmAccessor.AddProblemFor(cadPart, problem);
                        }
                    }
                }
                else
                {
                    // In manual mode only the categories are checked here; when both categories
                    // are set, a missing tool type adds no warning, unlike the general verifier.
                    if (string.IsNullOrEmpty(bendFeature.UpperToolCategory) || string.IsNullOrEmpty(bendFeature.LowerToolCategory))
                    {
                        if (unfoldType == TeUnfoldStrategyType.COST_OPTIMIZED_STRAIGHT || unfoldType == TeUnfoldStrategyType.COST_OPTIMIZED_EDGE || unfoldType == TeUnfoldStrategyType.PART_SPECIFIC_UNFOLD)
                        {
                            var problem = new TcProblem(TcCadProblemIdentifiers.ToolCategoryNotAssignedWarningProblem, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                            pdmAccessor.AddProblemFor(cadPart, problem);
                        }
                        else
                        {
                            result = false;
                            var problem = new TcProblem(TcCadProblemIdentifiers.ToolCategoryNotAssignedErrorProblem, new List<string> { bendIndex.ToString(CultureInfo.CurrentCulture) }, param);
                            pdmAccessor.AddProblemFor(cadPart, problem);
                        }
                    }
                }
            }
            // True unless an error-level problem was added; warnings under the three
            // cost-optimized and part-specific strategies leave it true.
            return result;
        }
    }
}
