/*
 * Assigns bend tools and bend allowances to the bend features of a sheet-metal CAD part. The
 * tool-lookup methods walk the part's primary bends whose work step is Bend. They compute flange
 * lengths and bend-zone length, query the bend technology provider for candidate tools, and return
 * one TsCADBendFeatureToolTypeInfo per primary bend, each followed by copies for its coupled
 * bends. The allowance methods reset the unfolded part and open one undo transaction. They apply
 * either the DIN path (per-feature allowance through SetBendAllowanceForBendFeatures) or geometric
 * compensation, then validate the unfold. On failure they call RollBackAndResetUndoManager, which
 * rolls back and immediately starts a new transaction so that the final StopTransaction still has
 * one to close. The height-optimization helpers rely on PrimaryAndCoupledBends listing its keys in
 * the same order every time it is enumerated.
 */
using SpaceClaim.Api.V16;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valdano.Geometry.Agm;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.UndoRedo;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Units;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter;
using Bend = SpaceClaim.Api.V16.Bend;
using BendDeductionProvider = Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Stateless extension methods; everything they change lives on the part, its bend features,
    /// the registered undo manager or the settings read through the component registry.
    /// </summary>
    internal static class TcCADPartToolTypeAssignmentExtensions
    {
        /// <summary>
        /// Returns the DIN result when the setting "Bend.Solution.AutoAssignRadii" reads true and
        /// that path succeeds; in every other case it returns the geometric-compensation outcome,
        /// with UnfoldStrategyType forced to GeomCompenstation whether or not that fallback
        /// succeeded.
        /// </summary>
        internal static TsBendAllowanceAssignmentResult AssignBendAllowance(this TcCADPart cadPart, IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes, TiBendTechnologyProvider toolTypeProvider)
        {
            TsBendAllowanceAssignmentResult bendAllowanceAssignmentResult = new TsBendAllowanceAssignmentResult();
            // Runs before StartTransaction, so the reset lies outside the transaction that the
            // rollbacks below undo.
            cadPart.ResetUnfoledPart();
            TiSpaceClaimUndoManager undoManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimUndoManager>();
            undoManager.StartTransaction();
            // Captures each feature's bend moniker as a string now, before any compensation edits
            // the model, so a bend deleted and recreated by a failed attempt can later be matched
            // back to its feature. ToDictionary throws ArgumentException if the same
            // CadBendFeature appears twice in the input.
            var cadFeaturesWitToolTypes = cadBendFeaturesToolTypes.ToDictionary(
              (TsCADBendFeatureToolTypeInfo tsCadBendFeatureToolTypeInfo) => tsCadBendFeatureToolTypeInfo.CadBendFeature, (TsCADBendFeatureToolTypeInfo tsCadBendFeatureToolTypeInfo) => tsCadBendFeatureToolTypeInfo.CadBendFeature.SheetMetalBend.GetMoniker());
            bool considerInnerContours = false;
            // Only a true value read from this setting sends the work through the DIN path first;
            // otherwise the freshly constructed result is what the next check sees.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue<bool>("Bend.Solution.AutoAssignRadii", out considerInnerContours);
            if (considerInnerContours)
            {
                // On any failure this call has already rolled the model back and restarted the
                // transaction, so the geometric attempt below starts from the pre-edit state
                // inside a live transaction.
                bendAllowanceAssignmentResult = TryApplyBendAllowanceUsingDINCompensation(undoManager, cadPart, cadBendFeaturesToolTypes, toolTypeProvider);
            }
            // Reached when the DIN path was skipped or failed; the geometric attempt overwrites
            // IsSuccess, while other fields such as PartUnfoldState keep whatever the DIN attempt
            // left in them.
            if (!bendAllowanceAssignmentResult.IsSuccess)
            {

                //in case of failure , check there might be few bend features that updated species by former de structive operation 
                if (cadPart.Bends.Any(cadFeat => cadFeat.SheetMetalBend.SheetMetalBend.IsDeleted))
                {
                    // Bends are matched by moniker text against the map built at the start, so a
                    // recreated bend is recognized only if it carries the same moniker as before.
                    foreach (Bend bend in cadPart.Component.GetBends())
                    {
                        // When no recorded moniker matches, FirstOrDefault yields a default pair
                        // whose Key is null, and that bend is skipped.
                        var cadFeature = cadFeaturesWitToolTypes.FirstOrDefault(val => val.Value.Equals(bend.Moniker.ToString())).Key;
                        // Only wrappers whose old bend is deleted are replaced; features whose
                        // bend is still live keep their existing wrapper.
                        if (cadFeature != null && cadFeature.SheetMetalBend.SheetMetalBend.IsDeleted)
                            cadFeature.SheetMetalBend = new TcSheetMetalBend(new TcSpaceClaimSheetMetalBend(bend));
                    }
                }

                // Any rollback and tool-type cleanup for an invalid unfold happens inside
                // TryApplyBendAllowanceUsingGeomCompensation, still within the transaction opened
                // above.
                bendAllowanceAssignmentResult.IsSuccess = TryApplyBendAllowanceUsingGeomCompensation(undoManager, cadPart, cadBendFeaturesToolTypes, toolTypeProvider);
                bendAllowanceAssignmentResult.UnfoldStrategyType = TeUnfoldStrategyType.GeomCompenstation;
            }

            // Closes either the original transaction or the one restarted by the last
            // RollBackAndResetUndoManager call, so any edits made after a rollback are kept.
            undoManager.StopTransaction();
            return bendAllowanceAssignmentResult;
        }

        /// <summary>
        /// Applies geometric compensation only, then on success updates reliefs and, if asked,
        /// validates the unfold. When the unfold is bad and the setting
        /// "SheetMetal.Design.IsToUnAssignToolTypes" is true, it undoes the whole assignment and
        /// strips tool-type attributes. Passing isValidateUnfold as false marks the state
        /// CheckDisable and skips both the check and the undo.
        /// </summary>
        internal static TsBendAllowanceAssignmentResult AssignBendAllowanceUsingCompensation(this TcCADPart cadPart, IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes, TiBendTechnologyProvider toolTypeProvider, bool isValidateUnfold)
        {
            TsBendAllowanceAssignmentResult bendAllowanceAssignmentResult = new TsBendAllowanceAssignmentResult();

            cadPart.ResetUnfoledPart();
            TiSpaceClaimUndoManager undoManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimUndoManager>();
            undoManager.StartTransaction();
            // Unlike the variant used by AssignBendAllowance, this call neither checks the unfold
            // nor rolls back; both decisions are made in this method.
            bendAllowanceAssignmentResult.IsSuccess = TryApplyBendAllowanceUsingGeomCompensationForGAD(cadPart, cadBendFeaturesToolTypes, toolTypeProvider);
            if (bendAllowanceAssignmentResult.IsSuccess)
            {
                // Reliefs are refreshed only after a successful compensation, inside the same undo
                // transaction, so a rollback below undoes them together with the allowance edits.
                TcKernel.Execute("UpdateReliefs", new TdCommandTask(() =>
                {
                    CADValidator.TcCADValidator.UpdateReliefs(cadPart);
                }));
                if (isValidateUnfold)
                {
                    // Example: a part that unfolds but overlaps while the setting
                    // "SheetMetal.Design.ValidateUnfold" is on yields HasOverlapsInUnfold, so
                    // IsUnfoldProper becomes false and the block below runs.
                    var dPartState = CheckIfPartCorrupted(cadPart);
                    bendAllowanceAssignmentResult.PartUnfoldState = dPartState;
                    bendAllowanceAssignmentResult.IsUnfoldProper = dPartState == TeCADPartState.Valid;
                }
                else
                {
                    // CheckDisable is the value that keeps the rollback block below from running,
                    // even though IsUnfoldProper is never set on this branch.
                    bendAllowanceAssignmentResult.PartUnfoldState = TeCADPartState.CheckDisable;
                }
            }
            // When compensation failed, neither PartUnfoldState nor IsUnfoldProper was written
            // above, so whether this block runs then depends on the values the result starts with.
            if (!bendAllowanceAssignmentResult.IsUnfoldProper && bendAllowanceAssignmentResult.PartUnfoldState != TeCADPartState.CheckDisable)
            {
                bool unAssignToolType = false;
                TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue<bool>("SheetMetal.Design.IsToUnAssignToolTypes", out unAssignToolType);
                if (unAssignToolType)
                {
                    // The rollback removes the compensation and the relief update; the result then
                    // reports IsSuccess false with IsUnfoldProper true, since the bad unfold no
                    // longer exists in the model.
                    RollBackAndResetUndoManager(undoManager);
                    bendAllowanceAssignmentResult.IsUnfoldProper = true;
                    bendAllowanceAssignmentResult.IsSuccess = false;
                    TcMessageUtility.ReportStatus(23311075, TeMessageType.Warning, new string[] {  });
                    // Attribute removal runs after the rollback, inside the new transaction, so
                    // the removal is kept when the transaction stops.
                    foreach (TsCADBendFeatureToolTypeInfo celement in cadBendFeaturesToolTypes)
                    {
                        Utilities.TcSheetMetalUtils.RemoveToolTypeAttribute(celement.CadBendFeature);
                    }
                }
            }

            undoManager.StopTransaction();
            return bendAllowanceAssignmentResult;
        }

        /// <summary>
        /// Yields NotUnfoldSuccessful when the part has no valid unfold, HasOverlapsInUnfold when
        /// it unfolds but the validation setting is on and overlaps are found, and Valid otherwise.
        /// Because of the short-circuit, HasOverlaps runs only when the setting reads true.
        /// GetValue is used here rather than TryGetValue, so the lookup's behavior on a missing
        /// setting applies.
        /// </summary>
        internal static TeCADPartState CheckIfPartCorrupted(TcCADPart cadPart)
        {
            TeCADPartState partState = TeCADPartState.Valid;
            if (cadPart.HasValidUnfold())
            {
                if (TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("SheetMetal.Design.ValidateUnfold") && cadPart.HasOverlaps())
                {
                    partState = TeCADPartState.HasOverlapsInUnfold;
                }
            }
            else
            {
                partState = TeCADPartState.NotUnfoldSuccessful;
            }
            return partState;
        }

        /// <summary>
        /// For each primary bend whose work step is Bend, picks a tool pair through
        /// GetToolTypesForBendFeature, optionally replaces its lower tool with the narrowest die
        /// found across the part, and emits the primary's info followed by one info per coupled
        /// bend. The problem callback is passed through untouched to the per-feature lookup.
        /// </summary>
        internal static IEnumerable<TsCADBendFeatureToolTypeInfo> GetComputedToolTypesForBendFeatures(this TcCADPart cadPart, TiBendTechnologyProvider toolTypeProvider, Action<TcProblem> addProblem)
        {
            List<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes = new List<TsCADBendFeatureToolTypeInfo>();

            Dictionary<TcCADBendFeature, TsToolTypePair> toolTypePairPerBendFeature = new Dictionary<TcCADBendFeature, TsToolTypePair>();
            foreach (var cadFeature in cadPart.PrimaryAndCoupledBends.Keys.Where(key => key.WorkStep == TeWorkStep.Bend))
            {
                var flangeLengths = (cadPart.CalculateFlangeLengthsForBendFeature(cadFeature)).ToList();
               
                double bendRadius = cadFeature.BendRadius.Value;
                double thickness = cadPart.GetThickness().Value;
                double includedAngle = cadFeature.SheetMetalBend.GetBendIncludedAngle();
                // The sum covers only the outer flange lengths, because the inner-contour lengths
                // are appended afterwards. Example: flanges 20 and 30, radius 2, thickness 1 and
                // an included-angle value of 1.5 give 50 + (2 + 1) * 1.5 = 54.5.
                double lengthOfbendZoneAndFlanges = flangeLengths.Sum() + (bendRadius + thickness) * includedAngle;
                bool considerInnerContours = false;
                List<double> flangeLengthsWithInnerFlange  =( cadPart.CalculateFlangeLengthsForBendFeatureWithInnerContours(cadFeature)).ToList();

                // Uses the absolute value, so a negative inner length such as -3 turns the flag on
                // even though the filter below drops it.
                if (flangeLengthsWithInnerFlange.Any(t => Math.Abs(t) > 1e-6))
                {
                    considerInnerContours = true;
                }


                // Except removes every value at or below 1e-6 and also removes duplicates.
                // Example: inner lengths [0, 5, 5, 12] add only 5 and 12.
                flangeLengths.AddRange(flangeLengthsWithInnerFlange
                  .Except(flangeLengthsWithInnerFlange.Where((t => t <= 1e-6))));

                double minFlangeLength = 0;
                // With no lengths at all, the minimum stays 0 and is passed on as the flange
                // length for the tool query.
                if (flangeLengths.Any())
                {
                    // tool length optimization will be done later, return min flange length of the bend so that with least length tool is fetched
                    minFlangeLength = flangeLengths.Min();
                }

                var toolTypePair = TcCADBendFeatureExtensionForToolType.GetToolTypesForBendFeature(cadFeature, toolTypeProvider, cadPart.Material, minFlangeLength, lengthOfbendZoneAndFlanges, considerInnerContours, addProblem);
                toolTypePairPerBendFeature.Add(cadFeature, toolTypePair);
            }
            // OfType drops null lower tools and any lower entry that is not a
            // TiLightWeightBendToolLower, so only real dies compete for the narrowest width.
            var lowerBendTools = toolTypePairPerBendFeature.Select(entry => entry.Value.LowerToolType).OfType<TiLightWeightBendToolLower>().ToList();


            TiLightWeightBendTool lowerBendToolWithMinimumDieWidth = null;
            if (lowerBendTools.Any())
            {
                // OrderBy is stable, so among dies of equal ToolWidth the one met first in the
                // dictionary's enumeration wins.
                lowerBendToolWithMinimumDieWidth = lowerBendTools.OrderBy(t => t.ToolWidth).First();
            }

            bool considerInnerBendRadius = false;
            // When this setting reads true, the narrowest-die override below never applies.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue<bool>("Bend_ConsiderInnerBendRadius", out considerInnerBendRadius);

            foreach (var entry in toolTypePairPerBendFeature)
            {
                string upperToolName = null;
                string lowerToolName = null;

                if (entry.Value.LowerToolType != null)
                {
                    lowerToolName = entry.Value.LowerToolType.Name;
                    // The override applies only to air bending with bending type Painting, when
                    // the feature has no lower tool type of its own, a narrowest die exists and
                    // inner bend radius is not considered; that feature then takes the narrowest
                    // die of the whole part instead of its own candidate.
                    if (entry.Key.BendingMethod == "AIR_BENDING" && entry.Key.BendingType == TeBendingType.Painting
                        && string.IsNullOrEmpty(entry.Key.LowerToolType)
                        && lowerBendToolWithMinimumDieWidth != null && !considerInnerBendRadius)
                    {
                        //The feature has been assigned the smallest die width from inventory for the given material or should be smaller: refer incident  50009507
                        lowerToolName = lowerBendToolWithMinimumDieWidth.Name;
                    }
                }

                if (entry.Value.UpperToolType != null)
                {
                    upperToolName = entry.Value.UpperToolType.Name;
                }

                // The provider-based overload builds the info from the chosen tool names; null
                // names are passed on when the pair has no tool on that side.
                TsCADBendFeatureToolTypeInfo cadFeatureWithToolTypes = entry.Key.GetCadBendFeatureToolTypeInfo(toolTypeProvider, upperToolName, lowerToolName);
                // A feature whose strategy the user changed keeps it; every other feature takes
                // the part's unfold strategy.
                if (!cadFeatureWithToolTypes.IsUserModifiedUnfoldStrategy)
                {
                    cadFeatureWithToolTypes.UnfoldStrategy = cadPart.UnfoldStrategy;
                }
                // The index comes from the tool assignment table helper rather than from this
                // loop, so it does not depend on dictionary order.
                cadFeatureWithToolTypes.FeatureIndex = Utilities.TcBendToolAssignmentTableHelper.GetBendIndex(cadPart, entry.Key);

                if (entry.Value.UpperToolType != null)
                {
                    // Set only when an upper tool exists; otherwise IsRadiusBendTool keeps
                    // whatever GetCadBendFeatureToolTypeInfo put there.
                    cadFeatureWithToolTypes.IsRadiusBendTool = entry.Value.UpperToolType is TiLightWeightBendToolRadius;
                }

                cadBendFeaturesToolTypes.Add(cadFeatureWithToolTypes);
                // Each coupled bend receives an info built from the primary's info, so coupled
                // bends share the primary's tools and strategy and always follow their primary in
                // the output.
                var coupledBends = cadPart.PrimaryAndCoupledBends[entry.Key].ToList().Select(cf => new TsCADBendFeatureToolTypeInfo(cadFeatureWithToolTypes, cf));
                cadBendFeaturesToolTypes.AddRange(coupledBends);
            }
            return cadBendFeaturesToolTypes;
        }

        /// <summary>
        /// Same flow as GetComputedToolTypesForBendFeatures, but honors tool types or categories
        /// already set on the features and the raw material's preferred tool groups. It records
        /// features whose assigned tool type name no longer resolves, and optimizes tool heights
        /// before building the infos. Returns both the infos and the list of invalid features.
        /// </summary>
        internal static TsCADBendFeatureWithInvalidToolType GetComputedToolTypesForGadBendFeatures(this TcCADPart cadPart, TiBendTechnologyProvider toolTypeProvider)
        {
            TiRawMaterialInfo rawmaterialInfo = new TcMaterialProviderFactory().GetMaterialProvider().GetRawMaterialById(cadPart.RawMaterial.RawMaterialId);
            List<string> preferredLowerToolGrps = null;
            List<string> preferredUpperToolGrps = null;
            // With no raw material info, both preferred-group lists stay null, and the state
            // helpers then treat the material as having no preferred group.
            if (rawmaterialInfo != null)
            {
                preferredLowerToolGrps = rawmaterialInfo.PreferredLowerToolGroups.ToList();
                preferredUpperToolGrps = rawmaterialInfo.PreferredUpperToolGroups.ToList();
            }
            
            List<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes = new List<TsCADBendFeatureToolTypeInfo>();
            List<TsAssignedToolTypeStateData> invalidCADBendFeaturErrorTypes = new List<TsAssignedToolTypeStateData>();

            Dictionary<TcCADBendFeature, TsToolTypePair> toolTypePairPerBendFeature = new Dictionary<TcCADBendFeature, TsToolTypePair>();
            foreach (var cadBendFeature in cadPart.PrimaryAndCoupledBends.Keys.Where(key => key.WorkStep == TeWorkStep.Bend))
            {
                // Fresh per bend; the same pair is passed by ref to both helpers, the upper helper
                // filling its upper fields and the lower helper its lower fields.
                TsAssignedToolTypeStateData invalidStateData = default(TsAssignedToolTypeStateData);
                TsToolTypePair lowerToolTypeData = default(TsToolTypePair);
                bool considerInnerContours = false;
                // Unlike GetComputedToolTypesForBendFeatures, the list here already holds the
                // inner-contour lengths, so both the minimum and the sum below include them.
                // Example: outer [20, 30] and inner [0, 5] give a minimum of 5 and a sum of 55.
                var flangeLengths = GetFlangeLength(cadPart, cadBendFeature, out considerInnerContours).ToList();
                double minFlangeLength = flangeLengths.Any() ? flangeLengths.Min() : 0;
                double includedAngle = cadBendFeature.SheetMetalBend.GetBendIncludedAngle();
                double bendRadius = cadBendFeature.BendRadius.Value;
                double thickness = cadPart.GetThickness().Value;
                double lengthOfbendZoneAndFlanges = flangeLengths.Sum() + ((((bendRadius + thickness) * includedAngle)));

                // Valid features thus carry empty strings rather than null names in their state
                // data.
                invalidStateData.UpperToolTypName = String.Empty;
                invalidStateData.LowerToolTypName = String.Empty;

                // The upper lookup is always given a flange length of 0, whatever the bend's
                // actual flanges are.
                bool isNoToolsFoundForUpperTechnology = GetUpperToolTypeAssignmentState(toolTypeProvider, cadPart, 
                    cadBendFeature, 0, considerInnerContours, preferredUpperToolGrps, ref invalidStateData, ref lowerToolTypeData);

                bool isNoToolsFoundForLowerTechnology = GetLowerToolTypeAssignmentState(toolTypeProvider, cadPart,
                    cadBendFeature, minFlangeLength, considerInnerContours, lengthOfbendZoneAndFlanges, preferredLowerToolGrps, ref invalidStateData, ref lowerToolTypeData);

                // A feature is recorded once even if both sides are invalid; its state data then
                // holds both error states and both names.
                if (isNoToolsFoundForUpperTechnology || isNoToolsFoundForLowerTechnology)
                {
                    invalidStateData.InvalidCADBendFeature = cadBendFeature;
                    invalidCADBendFeaturErrorTypes.Add(invalidStateData);
                }

                // Keys come from the part's dictionary keys, so Add never meets a duplicate here.
                toolTypePairPerBendFeature.Add(cadBendFeature, lowerToolTypeData);
            }

            //optimize the tool height for each of the flavors of materials with same material name and thickness
            OptimizeUpperToolHeights(cadPart, toolTypePairPerBendFeature, toolTypeProvider);
            // Upper and lower optimization edit separate fields of each pair, so their order does
            // not change the result.
            OptimizeLowerToolHeights(cadPart, toolTypePairPerBendFeature, toolTypeProvider);

            // The narrowest die is chosen after height optimization, so it reflects the optimized
            // first candidates.
            var lowerBendTools = toolTypePairPerBendFeature.Select(entry => entry.Value.LowerToolType).OfType<TiLightWeightBendToolLower>().ToList();
            TiLightWeightBendTool lowerBendToolWithMinimumDieWidth = null;
            if (lowerBendTools.Any())
            {
                lowerBendToolWithMinimumDieWidth = lowerBendTools.OrderBy(t => t.ToolWidth).First();
            }

            // The infos list is filled inside the callee and returned together with the
            // invalid-feature list.
            return GetCADBendFeatureWithInvalidToolType(cadPart, invalidCADBendFeaturErrorTypes, toolTypePairPerBendFeature,
                lowerBendToolWithMinimumDieWidth, cadBendFeaturesToolTypes, lowerBendTools);
        }

        /// <summary>
        /// Features whose assigned lower tool type or category still resolves keep their first
        /// candidate untouched. All other features are sent together to TcToolFilter with their
        /// position among Bend-step primaries. Each optimized list is then written back to the
        /// feature found again at that position. Precondition: the filtered key order must not
        /// change between the two passes, and the optimizer must return each BendingIndex
        /// unchanged.
        /// </summary>
        private static void OptimizeLowerToolHeights(TcCADPart cadPart, Dictionary<TcCADBendFeature, TsToolTypePair> toolTypePairPerBendFeature, TiBendTechnologyProvider bendTechnologyProvider)
        {
            //Will return in the same order as elements are added to the collection
            List<TsSelectedTools> lowerTsSelectedToolsList = new List<TsSelectedTools>();
            // Counts every Bend-step primary, including those kept as assigned, so the index
            // matches ElementAt over the same filter later. Example: bends A, B, C with B assigned
            // queue only A as 0 and C as 2, and index 2 maps back to C.
            int featureIndex = 0;
            foreach (var cadBendFeature in cadPart.PrimaryAndCoupledBends.Keys.Where(key => key.WorkStep == TeWorkStep.Bend))
            {
                bool isToolTypeAssigned = !string.IsNullOrEmpty(cadBendFeature.LowerToolType);
                bool isToolCategoryAssigned = !string.IsNullOrEmpty(cadBendFeature.LowerToolCategory);

                // Tool type takes precedence over category; the lookup here only decides whether
                // the assignment still resolves, while the candidates themselves come from the
                // pair built earlier.
                if (isToolTypeAssigned && CheckLowerToolType(bendTechnologyProvider, cadBendFeature.LowerToolType).Any())
                {
                    // The entry is read, edited and stored back through the indexer, which is what
                    // makes the edit stick if the pair is a value type.
                    var toolTypePairDataEdited = toolTypePairPerBendFeature[cadBendFeature];
                    toolTypePairDataEdited.LowerToolType = toolTypePairPerBendFeature[cadBendFeature].LowerToolTypes.FirstOrDefault();
                    toolTypePairDataEdited.LowerToolTypes = toolTypePairPerBendFeature[cadBendFeature].LowerToolTypes;
                    // This branch sets LowerToolTypeName, while the category branch sets
                    // LowerToolCategoryName instead and leaves the type name as it was.
                    toolTypePairDataEdited.LowerToolTypeName = toolTypePairDataEdited.LowerToolType != null ? toolTypePairDataEdited.LowerToolType.Name : string.Empty;
                    toolTypePairPerBendFeature[cadBendFeature] = toolTypePairDataEdited;
                }
                else if (isToolCategoryAssigned && CheckLowerToolTypeFromToolCategory(bendTechnologyProvider, cadBendFeature.LowerToolCategory).Any())
                {
                    var toolTypePairDataEdited = toolTypePairPerBendFeature[cadBendFeature];
                    toolTypePairDataEdited.LowerToolType = toolTypePairPerBendFeature[cadBendFeature].LowerToolTypes.FirstOrDefault();
                    toolTypePairDataEdited.LowerToolTypes = toolTypePairPerBendFeature[cadBendFeature].LowerToolTypes;
                    // Dereferences ToolCategory on the first candidate, so that candidate must
                    // carry a category.
                    toolTypePairDataEdited.LowerToolCategoryName = toolTypePairDataEdited.LowerToolType != null ? toolTypePairDataEdited.LowerToolType.ToolCategory.Name : string.Empty;
                    toolTypePairPerBendFeature[cadBendFeature] = toolTypePairDataEdited;
                }
                else
                {
                    // Bending type, inner radius and the current candidate list are what the
                    // optimizer works from.
                    TsSelectedTools tsToolsForOptimization = new TsSelectedTools
                    {
                        BendingIndex = featureIndex,
                        BendingType = cadBendFeature.StrBendingType,
                        SelectedToolsForBend = toolTypePairPerBendFeature[cadBendFeature].LowerToolTypes,
                        BendInnerRadius = cadBendFeature.BendRadius.Value
                    };

                    lowerTsSelectedToolsList.Add(tsToolsForOptimization);
                }
                featureIndex++;
            }

            // When every feature was kept as assigned, the optimizer is not called at all.
            if (lowerTsSelectedToolsList.Any())
            {
                var optimizatedToolTypes = TcToolFilter.OptimizeToolHeightsForSelectedTools(TcDataProviderFactory.GetProvider<TiToolUtilityFacade>(), lowerTsSelectedToolsList);
                foreach (var selectedTool in optimizatedToolTypes)
                {
                    // ElementAt re-enumerates the filtered keys for each result, costing a scan
                    // per optimized bend.
                    var cadFeature = cadPart.PrimaryAndCoupledBends.Keys.Where(key => key.WorkStep == TeWorkStep.Bend).ElementAt(selectedTool.BendingIndex);
                    var toolTypePairDataEdited = toolTypePairPerBendFeature[cadFeature];
                    // The first tool of the optimized list becomes the chosen lower tool; an empty
                    // list leaves it null and its name empty.
                    toolTypePairDataEdited.LowerToolType = selectedTool.SelectedToolsForBend.FirstOrDefault();
                    toolTypePairDataEdited.LowerToolTypes = selectedTool.SelectedToolsForBend;
                    toolTypePairDataEdited.LowerToolTypeName = toolTypePairDataEdited.LowerToolType != null ? toolTypePairDataEdited.LowerToolType.Name : string.Empty;
                    toolTypePairPerBendFeature[cadFeature] = toolTypePairDataEdited;
                }
            }
        }

        /// <summary>
        /// Mirror of OptimizeLowerToolHeights for the upper side, under the same ordering
        /// precondition.
        /// </summary>
        private static void OptimizeUpperToolHeights(TcCADPart cadPart, Dictionary<TcCADBendFeature, TsToolTypePair> toolTypePairPerBendFeature, TiBendTechnologyProvider bendTechnologyProvider)
        {
            //Will return in the same order as elements are added to the collection
            List<TsSelectedTools> upperTsSelectedToolsList = new List<TsSelectedTools>();

            // Same position counter as in the lower pass, so upper and lower optimizations index
            // bends identically.
            int featureIndex = 0;
            foreach (var cadBendFeature in cadPart.PrimaryAndCoupledBends.Keys.Where(key => key.WorkStep == TeWorkStep.Bend))
            {
                bool isToolTypeAssigned = !string.IsNullOrEmpty(cadBendFeature.UpperToolType);
                bool isToolCategoryAssigned = !string.IsNullOrEmpty(cadBendFeature.UpperToolCategory);

                // An upper tool type that still resolves after GetValidUpperTools filtering keeps
                // the feature's existing first candidate.
                if (isToolTypeAssigned && CheckUpperToolType(bendTechnologyProvider, cadBendFeature.UpperToolType).Any())
                {
                    var toolTypePairDataEdited = toolTypePairPerBendFeature[cadBendFeature];
                    toolTypePairDataEdited.UpperToolType = toolTypePairPerBendFeature[cadBendFeature].UpperToolTypes.FirstOrDefault();
                    toolTypePairDataEdited.UpperToolTypes = toolTypePairPerBendFeature[cadBendFeature].UpperToolTypes;
                    toolTypePairDataEdited.UpperToolTypeName = toolTypePairDataEdited.UpperToolType != null ? toolTypePairDataEdited.UpperToolType.Name : string.Empty;
                    toolTypePairPerBendFeature[cadBendFeature] = toolTypePairDataEdited;
                }
                else if (isToolCategoryAssigned && CheckUpperToolTypeFromToolCategory(bendTechnologyProvider, cadBendFeature.UpperToolCategory).Any())
                {
                    var toolTypePairDataEdited = toolTypePairPerBendFeature[cadBendFeature];
                    toolTypePairDataEdited.UpperToolType = toolTypePairPerBendFeature[cadBendFeature].UpperToolTypes.FirstOrDefault();
                    toolTypePairDataEdited.UpperToolTypes = toolTypePairPerBendFeature[cadBendFeature].UpperToolTypes;
                    toolTypePairDataEdited.UpperToolTypeName = toolTypePairDataEdited.UpperToolType != null ? toolTypePairDataEdited.UpperToolType.Name : string.Empty;
                    toolTypePairDataEdited.UpperToolCategoryName = toolTypePairDataEdited.UpperToolType != null ? toolTypePairDataEdited.UpperToolType.ToolCategory.Name : string.Empty;
                    toolTypePairPerBendFeature[cadBendFeature] = toolTypePairDataEdited;
                }
                else
                {
                    TsSelectedTools tsToolsForOptimization = new TsSelectedTools
                    {
                        BendingIndex = featureIndex,
                        BendingType = cadBendFeature.StrBendingType,
                        SelectedToolsForBend = toolTypePairPerBendFeature[cadBendFeature].UpperToolTypes,
                        BendInnerRadius = cadBendFeature.BendRadius.Value
                    };
                    upperTsSelectedToolsList.Add(tsToolsForOptimization);
                }
                featureIndex++;
            }

            if (upperTsSelectedToolsList.Any())
            {
                // Results come back with the BendingIndex values that were sent, which are
                // resolved against the same filtered key order.
                var optimizatedToolTypes = TcToolFilter.OptimizeToolHeightsForSelectedTools(TcDataProviderFactory.GetProvider<TiToolUtilityFacade>(), upperTsSelectedToolsList);
                foreach (var selectedTool in optimizatedToolTypes)
                {
                    var cadFeature = cadPart.PrimaryAndCoupledBends.Keys.Where(key => key.WorkStep == TeWorkStep.Bend).ElementAt(selectedTool.BendingIndex);
                    var toolTypePairDataEdited = toolTypePairPerBendFeature[cadFeature];
                    toolTypePairDataEdited.UpperToolType = selectedTool.SelectedToolsForBend.FirstOrDefault();
                    toolTypePairDataEdited.UpperToolTypes = selectedTool.SelectedToolsForBend;
                    toolTypePairDataEdited.UpperToolTypeName = toolTypePairDataEdited.UpperToolType != null ? toolTypePairDataEdited.UpperToolType.Name : string.Empty;
                    toolTypePairPerBendFeature[cadFeature] = toolTypePairDataEdited;
                }
            }
        }

        /// <summary>
        /// Gets lower tool type assignment state.
        /// </summary>
        /// <param name="toolTypeProvider">Bend technology provider object.</param>
        /// <param name="cadPart">Cad part.</param>
        /// <param name="cadBendFeature">Cad bend feature.</param>
        /// <param name="flangeLength">Flange length.</param>
        /// <param name="considerInnerContours">If truw: consider inner contours as well.</param>
        /// <param name="lengthOfbendZoneAndFlanges">Length of Bend Zone and Flanges.</param>
        /// <param name="preferredLowerToolGrps">Preferred Lower Tool Gruops.</param>
        /// <param name="invalidStateData">Assigned tool type state data.</param>
        /// <param name="lowerToolTypeData">Lower tool type data.</param>
        /// <returns>Returns true if the assigned lower tool type is invalid.</returns>
        private static bool GetLowerToolTypeAssignmentState(TiBendTechnologyProvider toolTypeProvider, TcCADPart cadPart, TcCADBendFeature cadBendFeature,
            double flangeLength, bool considerInnerContours, double lengthOfbendZoneAndFlanges, List<string> preferredLowerToolGrps, ref TsAssignedToolTypeStateData invalidStateData,
            ref TsToolTypePair lowerToolTypeData)
        {
            // True whenever the feature carries a lower tool type name, whether or not that name
            // resolves.
            bool isLowerToolTypeInvalid = !string.IsNullOrEmpty(cadBendFeature.LowerToolType);
            bool isLowerToolCategoryInvalid = !string.IsNullOrEmpty(cadBendFeature.LowerToolCategory);
            bool isNoToolsFound = false;
            IEnumerable<TiLightWeightBendTool> lowerTools = new List<TiLightWeightBendTool>();
            var bendToolProvider = toolTypeProvider; //Bend Tool Provider

            // A tool type name takes precedence; the category is consulted only when no type name
            // is set.
            if (isLowerToolTypeInvalid)
            {
                lowerTools = CheckLowerToolType(toolTypeProvider, cadBendFeature.LowerToolType).ToList();
            }
            else if (isLowerToolCategoryInvalid)
            {
                // for invalid tool category
                lowerTools = CheckLowerToolTypeFromToolCategory(toolTypeProvider, cadBendFeature.LowerToolCategory).ToList();
            }

            // Reached when nothing was assigned or when the assignment resolved to no tools.
            if (!lowerTools.Any())
            {
                try
                {
                    // Only the first preferred group is used; null or empty lists yield an empty
                    // group name, which skips the preferred-group path.
                    string toolGroup = preferredLowerToolGrps != null && preferredLowerToolGrps.Any() ? preferredLowerToolGrps.FirstOrDefault() : string.Empty;
                    // The preferred group is tried only for Painting or BottomBending bends, and
                    // its tools are kept only when their default bend method name equals the
                    // feature's bending method; an empty match falls back to the general
                    // lower-tool query.
                    if (!string.IsNullOrEmpty(toolGroup) && (cadBendFeature.BendingType == TeBendingType.Painting || cadBendFeature.BendingType == TeBendingType.BottomBending))
                    {
                        //Only fore Lower Tools since Only Air Bending case are handled
                        var lowerToolsBasedOnPreferredToolGroups = toolTypeProvider.GetLowerToolsByToolCategoryName(toolGroup).
                            Where<TiLightWeightBendTool>(tl => tl.DefaultBendMethod.Name == cadBendFeature.BendingMethod).ToList();
                        lowerTools = lowerToolsBasedOnPreferredToolGroups.Any() ? lowerToolsBasedOnPreferredToolGroups : TcCADBendFeatureExtensionForToolType.GetLowerToolType(cadBendFeature, toolTypeProvider, cadPart.Material, flangeLength, considerInnerContours, lengthOfbendZoneAndFlanges).ToList();
                    }
                    else
                    {
                        lowerTools = TcCADBendFeatureExtensionForToolType.GetLowerToolType(cadBendFeature, toolTypeProvider, cadPart.Material, flangeLength, considerInnerContours, lengthOfbendZoneAndFlanges).ToList();
                    }
                    // Set whenever the fallback ran, even if it found tools, so an assigned type
                    // name that resolved to nothing is always reported as not found below.
                    isNoToolsFound = true;
                }
                catch (InvalidOperationException)
                {
                    // An InvalidOperationException from the lookups is absorbed; lowerTools then
                    // keeps the empty list it held before the failed assignment.
                    isNoToolsFound = true;
                }
            }

            invalidStateData.LowerToolErrorState = TeToolTypeErrorState.Valid;
            bool isInvalid = false;
            // Only an unresolved tool type name marks the feature invalid; an unresolved category
            // silently falls back to computed tools.
            if (isLowerToolTypeInvalid)
            {
                if (isNoToolsFound)
                {
                    invalidStateData.LowerToolErrorState = TeToolTypeErrorState.NotFound;
                    invalidStateData.LowerToolTypName = cadBendFeature.LowerToolType;
                    isInvalid = true;
                }
            }

            // The pair itself is always marked Valid; the error state is carried only by
            // invalidStateData.
            lowerToolTypeData.LowerToolErrorState = TeToolTypeErrorState.Valid;
            lowerToolTypeData.LowerToolTypeProvider = bendToolProvider;
            lowerToolTypeData.LowerToolTypes = lowerTools;

            return isInvalid;
        }

        /// <summary>
        /// Gets upper tool type assignment state.
        /// </summary>
        /// <param name="toolTypeProvider">Bend technology provider object.</param>
        /// <param name="cadPart">Cad part.</param>
        /// <param name="cadBendFeature">Cad bend feature.</param>
        /// <param name="flangeLength">Flange length.</param>
        /// <param name="considerInnerContours">If truw: consider inner contours as well.</param>
        /// <param name="preferredUpperToolGrps">Preferred Upper Tool Gruops.</param>
        /// <param name="invalidStateData">Assigned tool type state data.</param>
        /// <param name="upperToolTypeData">Upper tool type data.</param>
        /// <returns>Returns true if the assigned upper tool type is invalid.</returns>
        private static bool GetUpperToolTypeAssignmentState(TiBendTechnologyProvider toolTypeProvider, TcCADPart cadPart, 
            TcCADBendFeature cadBendFeature, double flangeLength, bool considerInnerContours, List<string> preferredUpperToolGrps, ref TsAssignedToolTypeStateData invalidStateData, ref TsToolTypePair upperToolTypeData)
        {
            // True whenever the feature carries an upper tool type name, whether or not that name
            // resolves.
            bool isUpperToolTypeInvalid = !string.IsNullOrEmpty(cadBendFeature.UpperToolType);
            bool isUpperToolcategoryInvalid = !string.IsNullOrEmpty(cadBendFeature.UpperToolCategory);
            bool isNoToolsFound = false;
            IEnumerable<TiLightWeightBendTool> upperTools = new List<TiLightWeightBendTool>();
            // Resolution goes through CheckUpperToolType, so punches whose description is filtered
            // out by GetValidUpperTools count as unresolved.
            if (isUpperToolTypeInvalid)
            {
                upperTools = CheckUpperToolType(toolTypeProvider, cadBendFeature.UpperToolType).ToList();
            }
            else if (isUpperToolcategoryInvalid)  // for invalid tool category
            {
                upperTools = CheckUpperToolTypeFromToolCategory(toolTypeProvider, cadBendFeature.UpperToolCategory).ToList(); ;
            }

            // Reached when nothing was assigned or the assignment resolved to no usable upper
            // tools.
            if (!upperTools.Any())
            {
                try
                {
                    string toolGroup = preferredUpperToolGrps != null && preferredUpperToolGrps.Any() ? preferredUpperToolGrps.FirstOrDefault() : string.Empty;
                    // Same preferred-group rule as the lower side: first group only, Painting or
                    // BottomBending bends only, filtered by default bend method name.
                    if (!string.IsNullOrEmpty(toolGroup) && (cadBendFeature.BendingType == TeBendingType.Painting || cadBendFeature.BendingType == TeBendingType.BottomBending))
                    {
                        //Only fore Upper Tools since Only Air Bending case are handled
                        var upperToolsBasedOnPreferredToolGroups = toolTypeProvider.GetUpperToolsByToolCategoryName(toolGroup).ToList().
                            Where<TiLightWeightBendTool>(tl => tl.DefaultBendMethod.Name == cadBendFeature.BendingMethod).ToList();
                        upperTools = upperToolsBasedOnPreferredToolGroups.Any() ? upperToolsBasedOnPreferredToolGroups : TcCADBendFeatureExtensionForToolType.GetUpperToolType(cadBendFeature, toolTypeProvider, cadPart.Material, flangeLength, considerInnerContours).ToList();
                    }
                    else
                    {
                        upperTools = TcCADBendFeatureExtensionForToolType.GetUpperToolType(cadBendFeature, toolTypeProvider, cadPart.Material, flangeLength, considerInnerContours).ToList();
                    }
                    // Set whenever the fallback ran, so an assigned upper type name that resolved
                    // to nothing is reported NotFound below.
                    isNoToolsFound = true;
                }
                catch (InvalidOperationException)
                {
                    isNoToolsFound = true;
                }
            }

            invalidStateData.UpperToolErrorState = TeToolTypeErrorState.Valid;
            bool isInvalid = false;
            // As on the lower side, an unresolved upper category never marks the feature invalid.
            if (isUpperToolTypeInvalid)
            {
                if (isNoToolsFound)
                {
                    invalidStateData.UpperToolErrorState = TeToolTypeErrorState.NotFound;
                    invalidStateData.UpperToolTypName = cadBendFeature.UpperToolType;
                    isInvalid = true;
                }
            }

            // The upper fields of the shared pair are written here and the lower helper later
            // fills the lower fields of the same pair.
            upperToolTypeData.UpperToolErrorState = TeToolTypeErrorState.Valid;
            upperToolTypeData.UpperToolTypeProvider = toolTypeProvider;
            upperToolTypeData.UpperToolTypes = upperTools;

            return isInvalid;
        }

        /// <summary>
        /// Builds the infos for the GAD lookup, like the tail of
        /// GetComputedToolTypesForBendFeatures, with three differences. The narrowest-die override
        /// also requires an empty lower category and a bend radius below 0.01. Names fall back to
        /// the stored names when no tool object was chosen. The K-factor is filled in. Appends into
        /// the caller's list and returns it together with the invalid features.
        /// </summary>
        private static TsCADBendFeatureWithInvalidToolType GetCADBendFeatureWithInvalidToolType(TcCADPart cadPart, IEnumerable<TsAssignedToolTypeStateData> invalidCADBendFeaturErrorTypes, 
            Dictionary<TcCADBendFeature, TsToolTypePair> toolTypePairPerBendFeature, TiLightWeightBendTool lowerBendToolWithMinimumDieWidth, 
            List<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes, IEnumerable<TiLightWeightBendToolLower> lowerTools)
        {
            bool considerInnerBendRadius = false;
            TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue<bool>("Bend_ConsiderInnerBendRadius", out considerInnerBendRadius);

            foreach (var entry in toolTypePairPerBendFeature)
            {
                string upperToolName = null;
                string lowerToolName = null;

                TsToolTypePair tsToolTypePair;

                if (entry.Value.LowerToolType != null)
                {
                    lowerToolName = entry.Value.LowerToolType.Name;
                    // Example: an air-bent Painting feature with radius 0.005, no lower category,
                    // a narrowest die present and inner bend radius not considered takes that
                    // die's name; the same feature with radius 0.5 keeps its own.
                    if (entry.Key.BendingMethod == "AIR_BENDING" && entry.Key.BendingType == TeBendingType.Painting
                        && string.IsNullOrEmpty(entry.Key.LowerToolCategory) && entry.Key.BendRadius.Value < 0.01
                        && lowerBendToolWithMinimumDieWidth != null && !considerInnerBendRadius)
                    {
                        //The feature has been assigned the smallest die width from inventory for the given material or should be smaller: refer incident  50009507
                        lowerToolName = lowerBendToolWithMinimumDieWidth.Name;
                    }
                }
                else if(!string.IsNullOrEmpty(entry.Value.LowerToolTypeName))
                {
                    lowerToolName = entry.Value.LowerToolTypeName;
                }

                if (entry.Value.UpperToolType != null)
                {
                    upperToolName = entry.Value.UpperToolType.Name;
                }
                else if (!string.IsNullOrEmpty(entry.Value.UpperToolTypeName))
                {
                    upperToolName = entry.Value.UpperToolTypeName;
                }

                tsToolTypePair = entry.Value;

                // This overload receives the whole pair and the part's lower tools, rather than
                // the provider used by GetComputedToolTypesForBendFeatures.
                TsCADBendFeatureToolTypeInfo cadFeatureWithToolTypes = entry.Key.GetCadBendFeatureToolTypeInfo(upperToolName, lowerToolName, tsToolTypePair, lowerTools);

                cadFeatureWithToolTypes.FeatureIndex = Utilities.TcBendToolAssignmentTableHelper.GetBendIndex(cadPart, entry.Key);

                // K-factor choice: a feature not modified by the user takes the part's strategy
                // and K-factor; a modified feature whose strategy and the part's are both
                // Benddedction takes the part's K-factor; any other modified feature keeps its own
                // K-factor.
                if (!cadFeatureWithToolTypes.IsUserModifiedUnfoldStrategy)
                {
                    cadFeatureWithToolTypes.UnfoldStrategy = cadPart.UnfoldStrategy;
                    cadFeatureWithToolTypes.KFactor = cadPart.KFactor;
                }
                else if (cadFeatureWithToolTypes.CadBendFeature.UnfoldStrategyType == TeUnfoldStrategyType.Benddedction && cadPart.UnfoldStrategy == TeUnfoldStrategyType.Benddedction)
                {
                    cadFeatureWithToolTypes.KFactor = cadPart.KFactor;
                }
                else
                {
                    cadFeatureWithToolTypes.KFactor = cadFeatureWithToolTypes.CadBendFeature.KFactor;
                }
                
                cadBendFeaturesToolTypes.Add(cadFeatureWithToolTypes);

                // Coupled bends follow their primary and inherit its info, including the K-factor
                // set just above.
                var coupledBends = cadPart.PrimaryAndCoupledBends[entry.Key].ToList().Select(cf => new TsCADBendFeatureToolTypeInfo(cadFeatureWithToolTypes, cf));
                cadBendFeaturesToolTypes.AddRange(coupledBends);
            }
            return new TsCADBendFeatureWithInvalidToolType() { CADBendFeatureToolTypeInfo = cadBendFeaturesToolTypes, InvalidCADBendFeatures = invalidCADBendFeaturErrorTypes };
        }

        /// <summary>
        /// Returns the outer flange lengths followed by the distinct inner-contour lengths above
        /// 1e-6. The out flag is set when any inner length has an absolute value above 1e-6, so a
        /// negative inner length sets the flag even though it is not returned.
        /// </summary>
        private static IEnumerable<double> GetFlangeLength(TcCADPart cadPart, TcCADBendFeature cadBendFeature, out bool considerInnerContours)
        {
            var flangeLengths = cadPart.CalculateFlangeLengthsForBendFeature(cadBendFeature).ToList();
            considerInnerContours = false;
            List<double> flangeLengthsWithInnerFlange = cadPart.CalculateFlangeLengthsForBendFeatureWithInnerContours(cadBendFeature).ToList();
            
            if (flangeLengthsWithInnerFlange.Any(t => Math.Abs(t) > 1e-6))
            {
                considerInnerContours = true;
            }

            flangeLengths.AddRange(flangeLengthsWithInnerFlange
              .Except(flangeLengthsWithInnerFlange.Where((t => t <= 1e-6))));

            return flangeLengths;
        }

        /// <summary>
        /// Looks the string up as a tool type name first, and only when that yields null or nothing
        /// asks for lower tool types by the same string; the second result is returned as is.
        /// </summary>
        internal static IEnumerable<TiLightWeightBendTool> CheckLowerToolType(TiBendTechnologyProvider toolTypeProvider, string lowerToolType)
        {
            var lowerTools = toolTypeProvider.GetToolsByToolTypename(lowerToolType);
            if (lowerTools == null || !lowerTools.Any())
            {
                lowerTools = toolTypeProvider.GetLowerToolTypes(lowerToolType);
            }
            return lowerTools;
        }

        /// <summary>
        /// Same two-step lookup as CheckLowerToolType, with the result passed through
        /// GetValidUpperTools so excluded punch descriptions never reach callers.
        /// </summary>
        internal static IEnumerable<TiLightWeightBendTool> CheckUpperToolType(TiBendTechnologyProvider toolTypeProvider, string upperToolType)
        {
            var upperTools = toolTypeProvider.GetToolsByToolTypename(upperToolType);
            if (upperTools == null || !upperTools.Any())
            {
                upperTools = toolTypeProvider.GetUpperToolTypes(upperToolType);
            }
            return GetValidUpperTools(upperTools);
        }

        /// <summary>
        /// Category lookup with no second attempt; a null result from the provider passes through
        /// GetValidUpperTools as null.
        /// </summary>
        internal static IEnumerable<TiLightWeightBendTool> CheckUpperToolTypeFromToolCategory(TiBendTechnologyProvider toolTypeProvider, string upperToolCategory)
        {
            IEnumerable<TiLightWeightBendTool> upperTools;
            upperTools = toolTypeProvider.GetUpperToolsByToolCategoryName(upperToolCategory);
            return GetValidUpperTools(upperTools);
        }

        /// <summary>
        /// Tries the string as a lower tool category first and, when that yields null or nothing,
        /// as a lower tool type.
        /// </summary>
        internal static IEnumerable<TiLightWeightBendTool> CheckLowerToolTypeFromToolCategory(TiBendTechnologyProvider toolTypeProvider, string lowerToolCategory)
        {
            var lowerTools = toolTypeProvider.GetLowerToolsByToolCategoryName(lowerToolCategory);
            if (lowerTools == null || !lowerTools.Any())
            {
                lowerTools = toolTypeProvider.GetLowerToolTypes(lowerToolCategory);
            }
            return lowerTools;
        }

        // As we have Mapped PB15 to HFB1201 due to existing reference mulitiple upper tools will be returned for a PB15 because of which its is appended and count is increased
        // In order to stop over writing of tool as Cstm 2 , Since also we dont have the Seach Criteria control
        // Restricting such 
        private static IEnumerable<TiLightWeightBendTool> GetValidUpperTools(IEnumerable<TiLightWeightBendTool> upperBendTools)
        {
            // A null input gives a null result; callers that call Any or ToList on the result need
            // a non-null input.
            IEnumerable<TiLightWeightBendTool> validUpperTools = null;
            if (upperBendTools != null)
            {
                // Deferred Where: the exclusion of rounding elements, segment rounds and custom
                // tools is re-evaluated each time the result is enumerated.
                validUpperTools = upperBendTools.Where(bendTool => !bendTool.BendDescription.Equals(TeBendDescription.UpperRoundingElement) &&
                                                            !bendTool.BendDescription.Equals(TeBendDescription.UpperSegmentRound) &&
                                                            !bendTool.BendDescription.Equals(TeBendDescription.CustomTool));
            }
            return validUpperTools;
        }

        /// <summary>
        /// Starting a new transaction right after the rollback keeps the caller's later
        /// StopTransaction balanced and records any edits made after the rollback.
        /// </summary>
        private static void RollBackAndResetUndoManager(TiSpaceClaimUndoManager undoManager)
        {
            // Undoes everything since the last StartTransaction, including kernel commands
            // executed inside it.
            undoManager.RollbackTransaction();
            undoManager.StartTransaction();
        }

        /// <summary>
        /// Returns the fresh result untouched for a null feature. The allowance and radius
        /// calculation runs only when both upper and lower tool categories are set, and its failure
        /// is returned before any attribute is written. Otherwise text attributes and the unfold
        /// strategy are written, and IsSuccess is forced true. When the calculation is skipped, the
        /// strategy written is that of the freshly constructed result.
        /// </summary>
        private static TsBendAllowanceAssignmentResult SetBendAllowanceForBendFeature(this TcCADBendFeature cadBendFeature, double materialThickness,
            TsCADBendFeatureToolTypeInfo cadBendFeatureToolType, TiBendTechnologyProvider provider, TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo)
        {
            TsBendAllowanceAssignmentResult ret = new TsBendAllowanceAssignmentResult();
            if (cadBendFeature != null)
            {
                if (!string.IsNullOrEmpty(cadBendFeatureToolType.UpperToolCategory) && !string.IsNullOrEmpty(cadBendFeatureToolType.LowerToolCategory))
                {
                    ret = BendAllowanceCalculator.TcBendAllowanceHelper.SetBendAllowanceAndBendRadius(cadBendFeature, materialThickness, cadBendFeatureToolType, provider, rawMaterialInfo, materialInfo);
                    if (!ret.IsSuccess)
                    {
                        return ret;
                    }
                }
                cadBendFeature.SetTextAttributesOnCadFeature();

                cadBendFeature.SetUnfoldStrategyType(ret.UnfoldStrategyType.ToString());

                ret.IsSuccess = true;
            }
            return ret;
        }

        /// <summary>
        /// Applies allowances feature by feature and stops at the first failure. Any null, unbound
        /// or deleted bend fails the whole set at once. Ends with RectifyFailedBends, which can
        /// turn a success into a failure. The returned result is the one from the last feature
        /// processed, with IsSuccess possibly cleared afterwards.
        /// </summary>
        private static TsBendAllowanceAssignmentResult SetBendAllowanceForBendFeatures(TcCADPart cadPart, IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeatureToolTypes, TiBendTechnologyProvider provider)
        {
            TsBendAllowanceAssignmentResult ret = new TsBendAllowanceAssignmentResult();
            // Raw material and material are looked up by name once and shared by every feature in
            // the loop.
            TiMaterialProvider materialProvider = new TcMaterialProviderFactory().GetMaterialProvider();
            TiRawMaterialInfo rawMatInfo = materialProvider.GetRawMaterialByRawMaterialName(cadPart.RawMaterial.RawMaterialName);
            TiMaterialInfo matInfo = materialProvider.GetMaterialByName(cadPart.MaterialName);

            foreach (var cadBendFeatureToolType in cadBendFeatureToolTypes)
            {
                var cadBendFeature = cadBendFeatureToolType.CadBendFeature;
                if (cadBendFeature == null || cadBendFeature.SheetMetalBend == null || cadBendFeature.SheetMetalBend.SheetMetalBend.IsDeleted)
                {
                    ret.IsSuccess = false;
                    return ret;
                }

                // Features whose strategy is nonApplicable skip the calculation and attribute
                // writing and count as successes.
                if (cadBendFeature.UnfoldStrategyType == TeUnfoldStrategyType.nonApplicable)
                {
                    ret.IsSuccess = true;
                    ret.UnfoldStrategyType = TeUnfoldStrategyType.nonApplicable;
                }
                else
                {
                    // Thickness comes from the part's material, not from GetThickness as in the
                    // tool lookups.
                    ret = cadBendFeature.SetBendAllowanceForBendFeature(cadPart.Material.Thickness.Value, cadBendFeatureToolType, provider, rawMatInfo, matInfo);
                }
              
                if (!ret.IsSuccess)
                {
                    break;
                }
            }

            // Second pass over every entry, including those the first pass never reached after a
            // break, so a bend deleted during the edits fails the whole set.
            foreach (var cadBendFeatureToolType in cadBendFeatureToolTypes)
            {
                var cadBendFeature = cadBendFeatureToolType.CadBendFeature;
                if (cadBendFeature == null || cadBendFeature.SheetMetalBend == null || cadBendFeature.SheetMetalBend.SheetMetalBend.IsDeleted)
                {
                    ret.IsSuccess = false;
                    return ret;
                }
            }

            // Runs even when the loop already failed, and can only clear IsSuccess, never set it.
            if (!cadPart.RectifyFailedBends())
            {
                ret.IsSuccess = false;
            }

            return ret;
        }

        /// <summary>
        /// Applies geometric compensation bend by bend and copies the resulting strategy and
        /// attributes to coupled bends. The return value is false if any bend that produced a
        /// result failed.
        /// </summary>
        internal static bool SetBendAllowanceUsingGeomCompensation(this TcCADPart cadPart, IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes, TiBendTechnologyProvider provider)
        {
            // Holds the last feature's outcome only; anyFailed carries failures of earlier
            // features.
            bool status = false;
            bool anyFailed = false;

            //Kept simple on purpose do not overload functions simply for ease of passing same data instead of invoke expensive vatiants
            string rawMatName = cadPart.Component.ModelerPart.RawMaterialName;
            string matName = cadPart.Component.ModelerPart.MaterialName;
            // Material data is looked up by the modeler part's names once for all bends.
            TiMaterialProvider materialProvider = new TcMaterialProviderFactory().GetMaterialProvider();
            TiRawMaterialInfo rawMatInfo = materialProvider.GetRawMaterialByRawMaterialName(rawMatName);
            TiMaterialInfo matInfo = materialProvider.GetMaterialByName(matName);
            //Provided infrastructure as of of only processes primary bends but user can still select individual instances to assign different 
            //type so we need to handle that situation as well
            foreach (var cadFeature in cadPart.PrimaryAndCoupledBends.Keys.Where(key => key.WorkStep == TeWorkStep.Bend))
            {
                //Cannot assume the collections match length and index 
                var cadBendFeatureToolType = cadBendFeaturesToolTypes.FirstOrDefault(s => s.CadBendFeature.Equals(cadFeature));
                //Since we are using a collection of items defined by UI might be a few invalid or no longer valid  bend features which we can ignore
                if (cadBendFeatureToolType.CadBendFeature != null)
                {
                    // Starts as a fresh object so the nonApplicable branch can fill it; the helper
                    // replaces it otherwise and may return null.
                    var assignmentResult = new BendDeductionProvider.TcBendDeductionRadiusCorrection();

                    // A nonApplicable strategy counts as success without running the compensation
                    // helper.
                    if (cadBendFeatureToolType.UnfoldStrategy.Equals(TeUnfoldStrategyType.nonApplicable))
                    {
                        assignmentResult.IsAssignmentSuccessful = true;
                        assignmentResult.UnfoldStrategyType = TeUnfoldStrategyType.nonApplicable;
                    }
                    else
                    {
                        assignmentResult = BendAllowanceCalculator.TcBendAllowanceHelper.SetBendAllowanceUsingGeomCompensation(cadPart, cadBendFeatureToolType, provider, rawMatInfo, matInfo);
                    }

                    // A null result leaves status, the feature's strategy and the coupled bends'
                    // strategy unchanged, though text attributes are still written below.
                    if (assignmentResult != null)
                    {
                        // An earlier failure is remembered so a later success cannot hide it.
                        status = assignmentResult.IsAssignmentSuccessful;
                        if (!status)
                            anyFailed = true;
                        cadBendFeatureToolType.CadBendFeature.SetUnfoldStrategyType(assignmentResult.UnfoldStrategyType.ToString());
                        // For user-modified features the modified mark is kept only while the
                        // feature's strategy differs from the part's; matching the part's strategy
                        // clears it.
                        if (cadBendFeatureToolType.IsUserModifiedUnfoldStrategy)
                        {
                            if (!cadBendFeatureToolType.UnfoldStrategy.Equals(cadPart.UnfoldStrategy))
                            {
                                cadBendFeatureToolType.CadBendFeature.SetIsModifiedByUser();
                            }
                            else
                            {
                                cadBendFeatureToolType.CadBendFeature.RemoveIsModifiedByUser();
                            }
                        }
                    }

                    cadBendFeatureToolType.CadBendFeature.SetTextAttributesOnCadFeature();
                    var coupledBends = cadPart.PrimaryAndCoupledBends[cadFeature].ToList();
                    if (coupledBends.Any())
                    {
                        // All coupled bends of one primary are updated in a single kernel command;
                        // the closure captures this iteration's result.
                        TcKernel.Execute("SetBendAttributes", new TdCommandTask(() =>
                        {
                            foreach (var coupled in coupledBends)
                            {
                                coupled.SetTextAttributesOnCadFeature();
                                if (assignmentResult != null)
                                {
                                    coupled.SetUnfoldStrategyType(assignmentResult.UnfoldStrategyType.ToString());
                                }
                            }
                        }));
                    }
                }
            }
            // True only if at least one bend produced a result and none failed. Example: results
            // true, false, true give status true and anyFailed true, so false; no results at all
            // also give false.
            return status && !anyFailed;
        }

        /// <summary>
        /// Runs SetBendAllowanceForBendFeatures inside a kernel command, then applies three gates
        /// in order: the assignment itself, a valid unfold and a single sheet-metal body. The first
        /// failing gate rolls back once and ends the checks, since each later gate runs only while
        /// IsSuccess is true.
        /// </summary>
        private static TsBendAllowanceAssignmentResult TryApplyBendAllowanceUsingDINCompensation(TiSpaceClaimUndoManager undoManager, TcCADPart cadPart, IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes, TiBendTechnologyProvider provider)
        {
            TsBendAllowanceAssignmentResult bendAllowanceAssignmentResult = new TsBendAllowanceAssignmentResult();

            TcKernel.Execute("UpdateBendRadiusAndAllowanceCmd", new TdCommandTask(() =>
            {
                // The command assigns to the captured local result, which is why the checks below
                // read the variable after Execute rather than a return value.
                bendAllowanceAssignmentResult = SetBendAllowanceForBendFeatures(cadPart, cadBendFeaturesToolTypes, provider);
            }));

            if (!bendAllowanceAssignmentResult.IsSuccess)
            {
                // The result keeps IsSuccess false and no PartUnfoldState is set on this branch.
                RollBackAndResetUndoManager(undoManager);
            }
            else
            {
                var dPartState = CheckIfPartCorrupted(cadPart);
                bendAllowanceAssignmentResult.PartUnfoldState = dPartState;
                // PartUnfoldState is filled on this path, so callers can see why a DIN attempt
                // failed validation.
                bendAllowanceAssignmentResult.IsSuccess = dPartState == TeCADPartState.Valid;
                if (!bendAllowanceAssignmentResult.IsSuccess)
                {
                    RollBackAndResetUndoManager(undoManager);
                }

                if (bendAllowanceAssignmentResult.IsSuccess)
                {
                    // Checked only after a valid unfold; a part split into more than one
                    // sheet-metal body triggers a warning and a rollback.
                    bendAllowanceAssignmentResult.IsSuccess = CADValidator.TcCADValidator.IsOneSheetMetalBody(cadPart);
                    if (!bendAllowanceAssignmentResult.IsSuccess)
                    {
                        TcMessageUtility.ReportStatus(23311076, TeMessageType.Warning, new string[] {  });
                        RollBackAndResetUndoManager(undoManager);
                    }
                }

            }
            return bendAllowanceAssignmentResult;
        }

        /// <summary>
        /// No unfold check, message or rollback here; AssignBendAllowanceUsingCompensation makes
        /// those decisions itself.
        /// </summary>
        private static bool TryApplyBendAllowanceUsingGeomCompensationForGAD(TcCADPart cadPart, IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes, TiBendTechnologyProvider provider)
        {
            var result = cadPart.SetBendAllowanceUsingGeomCompensation(cadBendFeaturesToolTypes, provider);

            return result;
        }

        /// <summary>
        /// Validates the unfold only after a successful compensation. An invalid unfold rolls back,
        /// warns and strips tool-type attributes in the new transaction, while a valid one posts a
        /// different status message. A failed compensation returns false with no rollback or
        /// message, leaving its edits in the caller's open transaction.
        /// </summary>
        private static bool TryApplyBendAllowanceUsingGeomCompensation(TiSpaceClaimUndoManager undoManager, TcCADPart cadPart, IEnumerable<TsCADBendFeatureToolTypeInfo> cadBendFeaturesToolTypes, TiBendTechnologyProvider provider)
        {
            var result = cadPart.SetBendAllowanceUsingGeomCompensation(cadBendFeaturesToolTypes, provider);
            if (result)
            {
                result = CheckIfPartCorrupted(cadPart) == TeCADPartState.Valid;
                if (!result)
                {
                    RollBackAndResetUndoManager(undoManager);
                    TcMessageUtility.ReportStatus(23311075, TeMessageType.Warning, new string[] {  });
                    // Removal follows the rollback, so it is recorded in the restarted transaction
                    // and survives the caller's StopTransaction.
                    foreach (TsCADBendFeatureToolTypeInfo celement in cadBendFeaturesToolTypes)
                    {
                        Utilities.TcSheetMetalUtils.RemoveToolTypeAttribute(celement.CadBendFeature);
                    }
                }
                else
                {
                    TcMessageUtility.ReportStatus(23311077, TeMessageType.Warning, new string[] {  });
                }
            }
            return result;
        }
    }
}
