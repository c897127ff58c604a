/*
 * Keeps tool-height and unfold-strategy problems on a CAD part in step with its current data.
 * Every method works on the part and PDM accessor handed to the base class and adds or removes
 * TcProblem entries through that accessor. UpdateInvalidToolHeightProblems toggles two part-level
 * problems by asking a tool-type validator whether upper and lower tool heights are consistent
 * across all bends. HandleProblemForUnfoldStrategy clears three bend-level problem kinds and then
 * re-adds them only for die-bending bends whose own unfold strategy conflicts with the part's
 * strategy.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Valdano.DradaRio.BoostDesign.CADValidator;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.ContentDefinitionSubSystem;
using Valdano.DradaRio.ContentDefinitionSubSystem.Interfaces;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.ReactorFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.Unfolding;
using Valdano.DradaRio.CoreComponents.ReactorFramework.DataScope;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.Reactors.DataScope;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;
using Valdano.DradaRio.Unfold;
using Valdano.DradaRio.Unfold.Iceb.Strategy;
using Valdano.DradaRio.CommonConstants;
using Valdano.DradaRio.TechnologySubSystem;
using Valdano.DradaRio.ContentDefinitionSubSystem.Enums;
using Valdano.DradaRio.CoreComponents.Interface;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.Unfold.CommonTool.Bending;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    public class TcToolsProblemHandler : TcCADProblemHandlerBase
    {
       

        /// <summary>
        /// Declares no state of its own; everything used below is reached through members the base
        /// class exposes.
        /// </summary>
        public TcToolsProblemHandler(TcCADPart cadPart, TiDataScope dataScope, TcPDMAccessor pdmAccessor) : base(cadPart, dataScope, pdmAccessor)
        {
        }

        /// <summary>
        /// Checks and updates tool height problems requried after
        /// updated tool filter information from post processing.
        /// </summary>
        internal void UpdateInvalidToolHeightProblems()
        {
            var toolProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(PDMAccessor);
            var validator = new TcToolTypeValidator(toolProvider);
            // The context wraps the whole part with an empty object list and -1 instead of a
            // feature position, so both tool-height problems attach to the part rather than to a
            // single bend.
            var features = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(),-1){PDMTiSerializableValue = CADPart};
            // The problem is built before the check so the same identifier and context serve both
            // branches, adding it when heights disagree and removing it when they agree.
            var invalidMaximalUpperTool = new TcProblem(TcCadProblemIdentifiers.InconsistentUpperToolHeightProblem, features);
            if (!validator.IsUpperToolHeightConsistent(CADPart.Bends))
            {
                PDMAccessor.AddProblemFor(CADPart, invalidMaximalUpperTool);
            }
            else
            {
                PDMAccessor.RemoveProblemFor(CADPart, invalidMaximalUpperTool);
            }

            // Lower tools follow the same add-or-remove pattern, independent of the upper-tool
            // result, so both problems can be present at once.
            var invalidMaximalLowerTool = new TcProblem(TcCadProblemIdentifiers.InconsistentLowerToolHeightProblem, features);
            if (!validator.IsLowerToolHeightConsistent(CADPart.Bends))
            {
                this.PDMAccessor.AddProblemFor(CADPart, invalidMaximalLowerTool);
            }
            else
            {
                this.PDMAccessor.RemoveProblemFor(CADPart, invalidMaximalLowerTool);
            }
        }

        public void HandleProblemForUnfoldStrategy()
        {
            // Counted once because bend contexts are numbered after all forms: a bend at feature
            // index 2 on a part with 3 forms gets position 2 + 1 + 3 = 6.
            int existingFormsCount = CADPart.Forms.Count();
            // All three kinds are cleared first so entries from an earlier run disappear; only
            // bends that still conflict get them back below.
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.BendFeatureDINAllowanceSetProblem);
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.BendFeatureDINK02Problem);
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.BendFeatureAllowanceUserEnteredValueProblem);
            var currentStrategy = CADPart.UnfoldStrategy;
            // With a null or empty bend map nothing is re-added, so the part ends up free of these
            // three problems.
            if (CADPart.PrimaryAndCoupledBends != null && CADPart.PrimaryAndCoupledBends.Any())
            {
                // Only the map's keys are checked, and only those in the die-bending work step;
                // bends in other work steps never raise these problems.
                foreach (var bend in CADPart.PrimaryAndCoupledBends.Keys.Where(b => b.WorkStep == TeWorkStep.DieBending))
                {
                    var feature_SUBoostCalc = bend.UnfoldStrategyType;
                    var isSUStrategy = feature_SUBoostCalc.Equals(TeUnfoldStrategyType.TwoPoint);
                    var isBoostCalculator = feature_SUBoostCalc.Equals(TeUnfoldStrategyType.Extended);
                    // Raised when the bend uses TwoPoint or Extended while the part uses neither.
                    // Bend TwoPoint with part Iceb gives the allowance problem; bend Extended with
                    // part Constant gives the K-factor problem; bend TwoPoint with part Extended
                    // raises nothing.
                    if ((isSUStrategy|| isBoostCalculator) &&
                        !(currentStrategy.Equals(TeUnfoldStrategyType.TwoPoint) || 
                        currentStrategy.Equals(TeUnfoldStrategyType.Extended)))
                    {
                        var index = CADPart.GetCADBendFeatureIndex(bend);
                        var featureNumber = TcBendToolAssignmentTableHelper.GetBendIndex(CADPart, bend);

                        // Adding 1 makes the position one-based before the form offset is applied;
                        // featureNumber is also shown to the user as the problem's first argument.
                        var context = new TcCADParam(new List<TcPDMObject>(), index + 1 + existingFormsCount, featureNumber);
                        if (isSUStrategy)
                        {
                            var bendDINAllowanceSetProblem = new TcProblem(
                                TcCadProblemIdentifiers.BendFeatureDINAllowanceSetProblem,
                                new List<string>()
                                {
                                    featureNumber.ToString(CultureInfo.CurrentCulture)
                                },
                                context);
                            PDMAccessor.AddProblemFor(CADPart, bendDINAllowanceSetProblem);
                        }
                        else
                        {
                            // For Extended bends the message carries the shared KFactorLimit,
                            // formatted with at most three decimals, so a limit of 0.5 appears as
                            // "0.5".
                            var bendDINK02Problem = new TcProblem(
                                TcCadProblemIdentifiers.BendFeatureDINK02Problem,
                                    new List<string>()
                                    {
                                    featureNumber.ToString(CultureInfo.CurrentCulture),
                                    TcBendFactorCalculator.KFactorLimit.ToString("0.###", CultureInfo.CurrentCulture)
                                    },
                                context);
                            PDMAccessor.AddProblemFor(CADPart, bendDINK02Problem);
                        }
                    }
                    else if (feature_SUBoostCalc.Equals(TeUnfoldStrategyType.Iceb) 
                        && !currentStrategy.Equals(feature_SUBoostCalc))
                    {
                        // Iceb bends are flagged whenever the part's strategy is anything other
                        // than Iceb, reporting only the feature number.
                        var index = CADPart.GetCADBendFeatureIndex(bend);
                        var featureNumber = TcBendToolAssignmentTableHelper.GetBendIndex(CADPart, bend);

                        var context = new TcCADParam(new List<TcPDMObject>(), index + 1 + existingFormsCount, featureNumber);
                        var bendIcebAllowanceEnteredProblem = new TcProblem(
                            TcCadProblemIdentifiers.BendFeatureAllowanceUserEnteredValueProblem,
                            new List<string>()
                            {
                                    featureNumber.ToString(CultureInfo.CurrentCulture)
                            },
                            context);

                        PDMAccessor.AddProblemFor(CADPart, bendIcebAllowanceEnteredProblem);
                    }
                    else if(feature_SUBoostCalc.Equals(TeUnfoldStrategyType.Constant)
                        && !currentStrategy.Equals(TeUnfoldStrategyType.Constant))
                    {
                        var index = CADPart.GetCADBendFeatureIndex(bend);
                        var featureNumber = TcBendToolAssignmentTableHelper.GetBendIndex(CADPart, bend);

                        var context = new TcCADParam(new List<TcPDMObject>(), index + 1 + existingFormsCount, featureNumber);
                        // Constant bends reuse the K-factor problem identifier but report the
                        // bend's own KFactor instead of the shared limit, formatted the same way.
                        var bendDINK02Problem = new TcProblem(
                            TcCadProblemIdentifiers.BendFeatureDINK02Problem,
                                new List<string>()
                                {
                                    featureNumber.ToString(CultureInfo.CurrentCulture),
                                    bend.KFactor.ToString("0.###", CultureInfo.CurrentCulture)
                                },
                            context);
                        PDMAccessor.AddProblemFor(CADPart, bendDINK02Problem);
                    }
                }
            }
        }
    }
}
