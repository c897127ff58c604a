/*
 * Computes upper and lower tool types for the bends of a CAD part, assigns bend allowance, and
 * writes the results back onto the bends. The public entry points first build a list of
 * TsCADBendFeatureToolTypeInfo. That list comes either from the task parameter's bends plus their
 * coupled features, or from the part's own computation. Next they assign bend allowance, through
 * AssignBendAllowance when a manufacturing part exists or through geometric compensation
 * otherwise. Then UpdateCadPartToNewToolType writes tool attributes inside a "SetAttributes"
 * command task, refreshes bending type and method, and updates the part, but only when the
 * allowance result succeeded. AssignUnfoldStrategy skips that update step and instead applies
 * unfold strategy and K-factor, then reports bends whose strategy did not change.
 */
using SpaceClaim.Api.V16;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Class for assign tool type to bend
    /// </summary>
    public static class TcToolTypeSetter
    {
        #region public methods

        /// <summary>
        /// Assigns tool types for all bends.
        /// </summary>
        /// <param name="paramToSet">The task additional data class instance.</param>
        /// <param name="cadPart">The cad part.</param>
        /// <param name="isMfgPartNotNull">if set to <c>true</c> [is mfg part not null].</param>
        /// <param name="toolTypeProvider">The technology provider to use to select the tool types.</param>
        public static void AssignBendToolTypes(TcCADToolTypesTaskParam paramToSet, TcCADPart cadPart, bool isMfgPartNotNull, TiBendTechnologyProvider toolTypeProvider)
        {
            // Only bend features from the parameter's list take part; other feature kinds are
            // dropped here.
            var bendCadFeatures = paramToSet.CADFeatureList.OfType<TcCADBendFeature>().ToList();
            var cadFeatureToolTypesInfo = new List<TsCADBendFeatureToolTypeInfo>();

            // Iterates the features returned by the coupled-feature helper for the selected bends
            // and this part, so coupled bends outside the parameter list are processed too.
            foreach (var bendCadFeature in TcCoupledFeatureHelper.GetCoupledFeatures(bendCadFeatures, cadPart))
            {
                var toolChangedCadFeature = bendCadFeature.GetCADFeatureWithToolTypes(toolTypeProvider, paramToSet);
                // FeatureIndex is the bend's index string from the assignment table helper, the
                // same string used to identify bends in status messages.
                toolChangedCadFeature.FeatureIndex = TcBendToolAssignmentTableHelper.GetBendIndex(cadPart, bendCadFeature);

                // A bend the user already changed keeps its own unfold strategy and is flagged as
                // user-modified, instead of taking the strategy the tool-type computation
                // produced.
                if (bendCadFeature.IsModifiedByUser())
                {
                    toolChangedCadFeature.IsUserModifiedUnfoldStrategy = true;
                    toolChangedCadFeature.UnfoldStrategy = bendCadFeature.UnfoldStrategyType;
                }

                cadFeatureToolTypesInfo.Add(toolChangedCadFeature);
            }

            // Starts as success because the geometric-compensation branch returns no result, so
            // the update step still runs on that path.
            var bendAllowanceAssignmentResult = new TsBendAllowanceAssignmentResult { IsSuccess = true };
            if (isMfgPartNotNull)
            {
                bendAllowanceAssignmentResult = cadPart.AssignBendAllowance(cadFeatureToolTypesInfo, toolTypeProvider);
            }
            else
            {
                // Without a manufacturing part, allowance comes from geometric compensation and
                // cannot block the following update.
                cadPart.SetBendAllowanceUsingGeomCompensation(cadFeatureToolTypesInfo, toolTypeProvider);
            }

            UpdateCadPartToNewToolType(cadPart, isMfgPartNotNull, cadFeatureToolTypesInfo, bendAllowanceAssignmentResult);
        }

        /// <summary>
        /// Assigns the tool types.
        /// </summary>
        /// <param name="cadPart">The cad part.</param>
        /// <param name="isMfgPartNotNull">if set to <c>true</c> [is MFG part not null].</param>
        /// <param name="toolTypeProvider">The technology provider to use to select the tool types.</param>
        /// <param name="addProblem">Delegate for adding problems.</param>
        /// <returns><c>true</c> if the bend allowance assignment succeeded.</returns>
        public static bool AssignToolTypes(TcCADPart cadPart, bool isMfgPartNotNull, TiBendTechnologyProvider toolTypeProvider, Action<TcProblem> addProblem)
        {
            // Here the part computes tool types for its own bends rather than for a caller-chosen
            // list; any problems found are passed to addProblem.
            var cadBendFeaturesToolTypes =
                cadPart.GetComputedToolTypesForBendFeatures(toolTypeProvider, addProblem);

            // Without a manufacturing part no allowance is assigned, so the result stays
            // successful, the update runs and the method returns true.
            var bendAllowanceAssignmentResult = new TsBendAllowanceAssignmentResult() { IsSuccess = true };

            if (isMfgPartNotNull)
            {
                bendAllowanceAssignmentResult = cadPart.AssignBendAllowance(cadBendFeaturesToolTypes, toolTypeProvider);
            }

            UpdateCadPartToNewToolType(cadPart, isMfgPartNotNull, cadBendFeaturesToolTypes, bendAllowanceAssignmentResult);
            return bendAllowanceAssignmentResult.IsSuccess;
        }

        /// <summary>
        ///  Assigns the unfold strategy.
        /// </summary>
        /// <param name="paramToSet">The task additional data class instance.</param>
        /// <param name="cadPart">The cad part.</param>
        /// <param name="toolTypeProvider">The technology provider to use to select the tool types.</param>
        public static void AssignUnfoldStrategy(TcCADToolTypesTaskParam paramToSet, TcCADPart cadPart, TiBendTechnologyProvider toolTypeProvider)
        {
            // Only bend features from the parameter list are used; the coupled set built from them
            // is materialised because it is walked twice, once to assign and once to report.
            var bendCadFeatures = paramToSet.CADFeatureList.OfType<TcCADBendFeature>().ToList();

            var cadFeatureTollTypesInfo = new List<TsCADBendFeatureToolTypeInfo>();

            var coupledFeatures = TcCoupledFeatureHelper.GetCoupledFeatures(bendCadFeatures, cadPart).ToList();

            foreach (var bendCadFeature in coupledFeatures)
            {
                var toolChangedCadFeature = bendCadFeature.GetCADFeatureWithToolTypes(toolTypeProvider, paramToSet);
                toolChangedCadFeature.FeatureIndex = TcBendToolAssignmentTableHelper.GetBendIndex(cadPart, bendCadFeature);
                // Every processed bend gets the strategy requested in the parameter, whatever it
                // had before.
                toolChangedCadFeature.UnfoldStrategy = paramToSet.UnfoldStrategy;
                // K-factor choice: the part's K-factor is used when both the requested and the
                // part's strategy are ReferedBendToFlange and the part's value is non-zero.
                // Otherwise the bend's own K-factor is used if non-zero, else the part's. Example:
                // with part 0.33, bend 0.4 and a different strategy requested, the result is 0.4;
                // with bend 0 it is 0.33.
                if (paramToSet.UnfoldStrategy == TeUnfoldStrategyType.ReferedBendToFlange && cadPart.UnfoldStrategy == TeUnfoldStrategyType.ReferedBendToFlange && TcAccuracy.CompareLengths(cadPart.KFactor, 0) != 0)
                {
                    toolChangedCadFeature.KFactor = cadPart.KFactor;
                }
                else
                {
                    toolChangedCadFeature.KFactor = TcAccuracy.CompareLengths(toolChangedCadFeature.CadBendFeature.KFactor, 0) != 0 ? toolChangedCadFeature.CadBendFeature.KFactor : cadPart.KFactor;
                }

                // Marked as user-modified so the chosen strategy counts as a user setting for the
                // allowance step.
                toolChangedCadFeature.IsUserModifiedUnfoldStrategy = true;

                cadFeatureTollTypesInfo.Add(toolChangedCadFeature);
            }

            // Only geometric compensation runs here; tool-type attributes are not rewritten and
            // the part is not updated by this method.
            cadPart.SetBendAllowanceUsingGeomCompensation(cadFeatureTollTypesInfo, toolTypeProvider);
            // After compensation, any bend whose UnfoldStrategyType still differs from the
            // requested one gets an informational status message with its index string and the
            // localized strategy name.
            coupledFeatures.ForEach(bf =>
            {
                if (bf.UnfoldStrategyType != paramToSet.UnfoldStrategy)
                {
                    var indexString = TcBendToolAssignmentTableHelper.GetBendIndex(cadPart, bf);
                    TcMessageUtility.ReportStatus(
                        string.Format(CultureInfo.CurrentCulture, CADViewModelResource.Unfold_Strategy_Not_Applied, indexString, paramToSet.UnfoldStrategy.ConvertToLocalizedString()),
                        TeMessageType.Information);
                }
            });
        }

        /// <summary>
        /// Assigns the tool types for gardner and abkant with specified tool strucutre.
        /// </summary>
        /// <param name="cadPart">The cad part.</param>
        /// <param name="toolTypeProvider">The technology provider to use to select the tool types.</param>
        /// <param name="isValidateUnfold">if set to <c>true</c> [is validate unfold].</param>
        /// <returns></returns>
        public static TsCADBendFeatureWithInvalidToolType AssignToolTypesGad(TcCADPart cadPart, TiBendTechnologyProvider toolTypeProvider, bool isValidateUnfold)
        {
            // The part computes tool types for its bends together with the list of invalid
            // tool-type entries returned to the caller.
            var invalidCadFeatureWithToolType = cadPart.GetComputedToolTypesForGadBendFeatures(toolTypeProvider);

            var cadFeatureToolTypesInfo = invalidCadFeatureWithToolType.CADBendFeatureToolTypeInfo;
            var bendAllowanceAssignmentResult = new TsBendAllowanceAssignmentResult() { IsSuccess = true, IsUnfoldProper = true };

            // The incoming isValidateUnfold value is overwritten, so unfold validation is always
            // requested from the compensation call.
            isValidateUnfold = true;
            bendAllowanceAssignmentResult = cadPart.AssignBendAllowanceUsingCompensation(cadFeatureToolTypesInfo, toolTypeProvider, isValidateUnfold);

            // Passes false for the manufacturing-part flag, so SetToolType writes tool types only
            // when auto-assignment is on or the user set them, and it also stores tool properties
            // and invalid tool-type info.
            UpdateCadPartToNewToolType(cadPart, false, cadFeatureToolTypesInfo, bendAllowanceAssignmentResult);

            // The allowance outcome, unfold check and part unfold state are copied into the
            // returned struct, which the caller reads even when the update was skipped.
            invalidCadFeatureWithToolType.BendAllowanceAssignmentResult = bendAllowanceAssignmentResult.IsSuccess;
            invalidCadFeatureWithToolType.IsUnfoldProper = bendAllowanceAssignmentResult.IsUnfoldProper;
            invalidCadFeatureWithToolType.CadPartUnfoldState = bendAllowanceAssignmentResult.PartUnfoldState;
            return invalidCadFeatureWithToolType;
        }

        /// <summary>
        /// Shared final step of the assignment methods. On a failed allowance result it returns at
        /// once, leaving attributes and the part untouched. Otherwise it writes tool attributes,
        /// then recomputes bending type and method, then updates the part.
        /// </summary>
        private static void UpdateCadPartToNewToolType(TcCADPart cadPart, bool isMfgPartNotNull, IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes, TsBendAllowanceAssignmentResult bendAllowanceAssignmentResult)
        {
            if (!bendAllowanceAssignmentResult.IsSuccess)
            {
                return;
            }

            cadBendFeaturesToolTypes.SetToolType(isMfgPartNotNull);
            UpdateBendingType(cadBendFeaturesToolTypes);
            cadPart.Update();
        }
        #endregion public methods

        #region private methods

        /// <summary>
        /// Sets the tool type.
        /// </summary>
        /// <param name="cadBendFeatureToolTypes">The cad bend feature tool types.</param>
        /// <param name="isMfgPartNotNull">if set to <c>true</c> [is MFG part not null].</param>
        private static void SetToolType(this IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeatureToolTypes, bool isMfgPartNotNull)
        {
            // The auto-assign setting is read once, before the command task runs, and is captured
            // by the task's lambda.
            var commandManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>();
            var settingsManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            bool isToAssignToolType = settingsManager.GetValue<bool>("SheetMetal.Design.AutoAssignToolTypes");
            commandManager.ExecuteTask("SetAttributes", new TdCommandTask(() =>
            {
                // Bends whose underlying sheet-metal bend is deleted are skipped.
                foreach (var cd in cadBendFeatureToolTypes.Where(cd => !cd.CadBendFeature.SheetMetalBend.SheetMetalBend.IsDeleted))
                {
                    var designBend = cd.CadBendFeature;
                    // Existing attribute values are read before writing so they can be compared
                    // with the computed types below.
                    designBend.SheetMetalBend.TryGetTextAttribute("UPPER_TOOL_TYPE", out var tempUpper);
                    designBend.SheetMetalBend.TryGetTextAttribute("LOWER_TOOL_TYPE", out var tempLower);
                    // A computed type is written when a manufacturing part exists, auto-assignment
                    // is on, or the user set it. Otherwise an existing attribute is removed only
                    // if it differs from the computed type. Example: with auto-assign off, no user
                    // setting and no manufacturing part, an existing "A" against a computed "B" is
                    // removed, while an existing "B" is kept.
                    if ((isToAssignToolType || cd.ToolTypeSetByUser) | isMfgPartNotNull)
                    {
                        designBend.SetUpperToolType(cd.UpperToolType);
                    }
                    else if (!string.IsNullOrEmpty(tempUpper) && !tempUpper.Equals(cd.UpperToolType))
                    {
                        designBend.SheetMetalBend.RemoveTextAttribute("UPPER_TOOL_TYPE");
                    }

                    // Same rule as for the upper tool, applied independently to the lower tool
                    // attribute.
                    if ((isToAssignToolType || cd.ToolTypeSetByUser) | isMfgPartNotNull)
                    {
                        designBend.SetLowerToolType(cd.LowerToolType);
                    }
                    else if (!string.IsNullOrEmpty(tempLower) && !tempLower.Equals(cd.LowerToolType))
                    {
                        designBend.SheetMetalBend.RemoveTextAttribute("LOWER_TOOL_TYPE");
                    }

                    // Tool categories and the radius-tool flag are written for every non-deleted
                    // bend, whatever the rule above decided.
                    designBend.SetUpperToolCategory(cd.UpperToolCategory);
                    designBend.SetLowerToolCategory(cd.LowerToolCategory);
                    designBend.SheetMetalBend.IsRadiusToolAssigned = cd.IsRadiusBendTool;
                    // Only without a manufacturing part are the lightweight tools' name, category
                    // and working height stored as bend tool properties.
                    if (!isMfgPartNotNull)
                    {
                        if (cd.UpperBendTool != null)
                        {
                            designBend.UpperBendToolProperties = new Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TsBendToolProperties(cd.UpperBendTool.Name)
                            {
                                ToolCategory = cd.UpperBendTool.ToolCategory.Name,
                                ToolHeight = cd.UpperBendTool.WorkingHeight,
                            };
                        }

                        if (cd.LowerBendTool != null)
                        {
                            designBend.LowerBendToolProperties = new Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TsBendToolProperties(cd.LowerBendTool.Name)
                            {
                                ToolCategory = cd.LowerBendTool.ToolCategory.Name,
                                ToolHeight = cd.LowerBendTool.WorkingHeight,
                            };
                        }

                        // Invalid tool-type info is written only when non-empty, so an earlier
                        // value on the bend is not cleared by an empty one.
                        if (!string.IsNullOrEmpty(cd.UpperToolTypeInfo))
                        {
                            designBend.SetInvalidUpperToolType(cd.UpperToolTypeInfo);
                        }

                        if (!string.IsNullOrEmpty(cd.LowerToolTypeInfo))
                        {
                            designBend.SetInvalidLowerToolType(cd.LowerToolTypeInfo);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// For each non-deleted bend, recomputes the bending type and stores it as the BEND_TYPE
        /// attribute. It keeps the current bend method when it is still among the methods the bend
        /// allows, and otherwise switches to the first allowed method.
        /// </summary>
        private static void UpdateBendingType(IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeatureToolTypes)
        {
            foreach (var cd in cadBendFeatureToolTypes.Where(cd => !cd.CadBendFeature.SheetMetalBend.SheetMetalBend.IsDeleted))
            {
                var bend = cd.CadBendFeature;
                // Sets the radius flag from the upper tool's actual type, independent of the
                // IsRadiusBendTool value written in SetToolType.
                bend.SheetMetalBend.IsRadiusToolAssigned = cd.UpperBendTool is TiLightWeightBendToolRadius;
                bend.BendingType = bend.SheetMetalBend.GetBendingType();
                bend.SheetMetalBend.SetTextAttribute("BEND_TYPE", bend.BendingType.ToString());
                var list = TcSheetMetalUtils.GetBendMethods(bend);
                if (list.Contains(bend.BendMethod))
                {
                    continue;
                }

                // If no method is allowed, FirstOrDefault yields the default value of the method
                // type, which is then stored and written as BENDING_METHOD.
                var firstMethod = list.FirstOrDefault();
                bend.BendMethod = firstMethod;
                bend.SheetMetalBend.SetTextAttribute("BENDING_METHOD", firstMethod.ToString());
            }
        }

        #endregion private methods
    }
}
