/*
 * Assigns upper and lower bend tool types to the sheet-metal bend features named in a task. It has
 * one entry point for design tasks and one for manufacturing tasks. Both paths get a bend
 * technology provider from the PDM accessor, assign tool types through TcToolTypeSetter, update
 * the part, unfold it, validate the result and end with ValidateAndCommit. The design path also
 * does more: it first clears stale tool-type and tool-category problems, and it honours an
 * auto-validate setting. It can reopen a single-feature task when validation fails, and when tool
 * filtering is off it switches bend methods between Coining and VAirbend. Whether a bend can be
 * coined is decided by CheckToolTypesForCoining together with CheckForCoiningCriteria, which
 * compare tool profile angles with the bend angle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.LocalizationFramework;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtility;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.CoreComponents.Infra.QueryAndDispatchCommand;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ProcessDataModel.CustomTypes;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SpaceClaimInfra.UIFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.DocumentManagement.InterfaceExtensions.Utility;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// The executor is registered under each of these four identifiers. The interface through which
    /// a task reaches it, design or manufacturing, decides which Execute implementation runs.
    /// </summary>
    [TcTaskTypeIdentification("DDFBECF5-65A1-40DA-9357-86AD423CB142")]
    [TcTaskTypeIdentification("F593BD6C-6FC4-460D-917A-D32B70DA319A")]
    [TcTaskTypeIdentification("Provide_Upper_Tool_Categories_Task")]
    [TcTaskTypeIdentification("Provide_Lower_Tool_Categories_Task")]
    internal sealed class TcSetToolTypeTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        /// <summary>
        /// The PDM manager is kept only so that both flows can pass it to UnfoldPart; the other
        /// dependencies go to the base class.
        /// </summary>
        [ImportingConstructor]
        public TcSetToolTypeTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager)  
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        #region Message

        /// <summary>
        /// Read in SetToolCategoryGam and SetToolCategoryGad, where it is handed to UnfoldPart.
        /// </summary>
        [UsedImplicitly]
        private TiPDMManager PDMManager { get; set; }

        #endregion

        /// <summary>
        /// Design node data is initialized before the design flow runs, because that flow works on
        /// CadPart and checks MfgPart.
        /// </summary>
        void TiDesignCadTask.Execute(TiTask task)
        {
            InitializeDesignNodeData();
            SetToolCategoryGad(task);
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            // The as cast gives null when AdditionalParam is of another type, and that value is
            // passed on unchanged to SetToolCategoryGam.
            var cadParams = task.AdditionalParam as TcCADToolTypesTaskParam;
            InitializeMfgNodeData();
            SetToolCategoryGam(cadParams);
        }



        /// <summary>
        /// Manufacturing flow: assign, update, unfold, validate, then commit. Unlike the design
        /// flow, it does not clear earlier problems, read settings or change bend methods.
        /// </summary>
        private void SetToolCategoryGam(TcCADToolTypesTaskParam cadParams)
        {
            TiBendTechnologyProvider bendToolProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(PDMAccessor);

            // A geometry exception is logged and marks the part invalid, but the flow continues.
            // IsValid is then overwritten further down by the outcome of unfolding and validation.
            try
            {
                // The third argument is true when a manufacturing part is present.
                TcToolTypeSetter.AssignBendToolTypes(cadParams, CadPart, MfgPart != null, bendToolProvider);
            }
            catch (TcSheetPartGeometryException sheetPartGeometryExceptionException)
            {
                TcLogger.LogMessage(sheetPartGeometryExceptionException);
                CadPart.IsValid = false;
            }

            // The part is updated after the assignment and before it is unfolded.
            CadPart.Update();

            // Unfold
            var unfoldingIsSuccessful = UnfoldPart(PDMManager);

            // Validate tool type assignment
            unfoldingIsSuccessful = unfoldingIsSuccessful && ValidateToolTypesGam(bendToolProvider);


            // Because of the short-circuit &&, ValidateToolTypesGam only runs when unfolding
            // succeeded, so IsValid is true only when both succeed.
            CadPart.IsValid = unfoldingIsSuccessful;

            ValidateAndCommit();
        }

        /// <summary>
        /// Design flow. Problems are cleared before assignment so that the unfold and validation
        /// steps can report a fresh set.
        /// </summary>
        private void SetToolCategoryGad(TiTask task)
        {
            var cadParams = task.AdditionalParam as TcCADToolTypesTaskParam;
            TiBendTechnologyProvider bendToolProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(PDMAccessor);

            // This must come before AssignBendToolTypes: the clear methods read each feature's
            // assigned state and tool types as they were before the new assignment.
            RemoveToolTypeProblems(cadParams, bendToolProvider);

            try
            {
                TcToolTypeSetter.AssignBendToolTypes(cadParams, CadPart, MfgPart != null, bendToolProvider);
            }
            catch (TcSheetPartGeometryException sheetPartGeometryExceptionException)
            {
                TcLogger.LogMessage(sheetPartGeometryExceptionException);
                CadPart.IsValid = false;
            }

            CadPart.Update();

            bool autoValidate;

            // When the setting cannot be read, auto-validation defaults to on.
            if (TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("SheetMetal.Design.AutoValidateOnToolChange", out autoValidate) == false)
            {
                autoValidate = true;
            }

            // Unfold
            var unfoldingIsSuccessful = true;
            // With auto-validate off, unfolding is skipped and counts as successful, so
            // ValidateToolTypesGad still runs.
            if (autoValidate)
            {
                unfoldingIsSuccessful = UnfoldPart(PDMManager);
            }


            // Validate tool type assignment
            unfoldingIsSuccessful = unfoldingIsSuccessful && ValidateToolTypesGad(bendToolProvider);

            // Either unfolding or validation failed, so the part is marked invalid and no bend
            // methods are changed.
            if (unfoldingIsSuccessful == false)
            {
                // Only a task for exactly one feature is reopened, with its completion
                // notification suppressed. A task listing several features just leaves the part
                // invalid.
                if (cadParams.CADFeatureList.Count() == 1)
                {
                    task.TaskInfo.NotifyOnExecutionCompletion = false;
                    task.MarkStatusAsReopened();
                }
                CadPart.IsValid = false;

                // Validation or unfolding not successful - no need for custom tooling plan calculation.
            }
            else
            {
                CadPart.IsValid = true;

                // TryGetValue writes its out parameter, so the false initializer only matters for
                // the compiler. The coining and air-bend adjustment below runs only when the
                // resulting value is false.
                bool enableToolFiltering = false;
                TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("Bend.ToolingPlan.EnableToolFiltering", out enableToolFiltering);

                if (!enableToolFiltering)
                {
                    var inputFeatures = cadParams.CADFeatureList.OfType<TcCADBendFeature>();
                    // Collects the bends that qualify for Coining, including every Dummy bend,
                    // which is added without any check.
                    var modifiedFeaturesForCheckingCoining = CheckToolTypesForCoining(inputFeatures, bendToolProvider);

                    var tempCadFeatureListToModify = new List<TcCADFeature>();

                    // Example: A is Coining and qualifies, B is Coining and does not qualify, C is
                    // VAirbend and does not qualify. A goes into the coining list, B into the list
                    // that is set to VAirbend, and C is left alone.
                    foreach (var feature in inputFeatures)
                    {
                        //If the bend has been assigned a Coining bend method, automatically change it back to the previous bend method
                        if (feature.BendMethod == TeBendingMethod.Coining && !modifiedFeaturesForCheckingCoining.Contains(feature))
                        {
                            tempCadFeatureListToModify.Add(feature);
                        }
                    }

                    if (modifiedFeaturesForCheckingCoining.Any())
                    {
                        // Every qualifying bend, Dummy bends included, is set to Coining. The
                        // method is given as the enum name in PDMPropertyStringValue.
                        var taskParameter = new TcCADParam(null, modifiedFeaturesForCheckingCoining) { PDMPropertyStringValue = TeBendMethod.Coining.ToString() };
                        CadPart.ChangeBendMethod(taskParameter);
                    }

                    if (tempCadFeatureListToModify.Any())
                    {
                        // Bends already set to Coining that no longer qualify are set to VAirbend.
                        var taskParameter = new TcCADParam(null, tempCadFeatureListToModify) { PDMPropertyStringValue = TeBendMethod.VAirbend.ToString() };
                        CadPart.ChangeBendMethod(taskParameter);
                    }
                }
            }

            // Create new table content
            TcBendToolAssignmentTableHelper.UpdateToolAssignmentTable(CadPart);
            // The tool assignment table is rebuilt and the revision raised before
            // ValidateAndCommit commits the part.
            CadPart.UpdateRevision();
            ValidateAndCommit();
        }

        /// <summary>
        /// Dummy bends are returned without checks, and Rounded bends are skipped. Any other bend
        /// qualifies only when its upper and its lower tool type each resolve to at least one tool
        /// whose default bend method is Coining, and CheckForCoiningCriteria accepts the angles.
        /// </summary>
        private IEnumerable<TcCADFeature> CheckToolTypesForCoining(IEnumerable<TcCADBendFeature> inputFeatures, TiBendTechnologyProvider toolTypeProvider)
        {
            var featureList = new List<TcCADBendFeature>();
            foreach (var cadFeature in inputFeatures)
            {
                if (cadFeature.BendingType == TeBendingType.Dummy)
                {
                    featureList.Add(cadFeature);
                }
                else
                {
                    //If the bend type is rounded, skip all tool category definition
                    if (cadFeature.BendingType != TeBendingType.Rounded)
                    {
                        var upperToolTypeFound = false;
                        var lowerToolTypeFound = false;

                        var assignedUpperTools = toolTypeProvider.GetToolsByToolTypename(cadFeature.UpperToolType);
                        // The tools are materialized once so that the Any checks do not enumerate
                        // the provider result again.
                        var assignedUpperToolsList = assignedUpperTools as IList<TiLightWeightBendTool> ?? assignedUpperTools.ToList();
                        if (assignedUpperTools != null && assignedUpperToolsList.Any())
                        {
                            upperToolTypeFound = assignedUpperToolsList.Any(ut => ut.DefaultBendMethod.EnumName.Equals(TeBendMethod.Coining));
                        }

                        var assignedLowerTools = toolTypeProvider.GetToolsByToolTypename(cadFeature.LowerToolType);
                        var assignedLowerToolsList = assignedLowerTools as IList<TiLightWeightBendTool> ?? assignedLowerTools.ToList();
                        if (assignedLowerTools != null && assignedLowerToolsList.Any())
                        {
                            lowerToolTypeFound = assignedLowerToolsList.Any(ut => ut.DefaultBendMethod.EnumName.Equals(TeBendMethod.Coining));
                        }

                        if (upperToolTypeFound && lowerToolTypeFound)
                        {
                            // The full tool lists are passed on. CheckForCoiningCriteria then
                            // takes the first upper and first lower tool by type, which need not
                            // be the tool whose default method is Coining.
                            if (CheckForCoiningCriteria(assignedUpperTools, assignedLowerTools, cadFeature))
                            {
                                featureList.Add(cadFeature);
                            }
                        }
                    }
                }
            }
            return featureList;
        }

        /// <summary>
        /// Remove problem if tool-type is assigned after update
        /// </summary>
        /// <param name="cadParam"> tool types which choosen in TP</param>
        /// <param name="bendToolProvider"></param>
        private void RemoveToolTypeProblems(TcCADToolTypesTaskParam cadParam, TiBendTechnologyProvider bendToolProvider)
        {
            // The four flags record which fields of the request carry a value. Each flag enables
            // one of the clear calls per feature.
            var cadBendFeatures = cadParam.CADFeatureList.OfType<TcCADBendFeature>();
            bool referenseUpperToolPassed = false;
            bool referenseLowerToolPassed = false;
            bool referenseLowerToolCategoryPassed = false;
            bool referenseUpperToolCategoryPassed = false;
            //If it is done within Tooling Plan we need to remove problems relevant for set tool categories task
            if (!string.IsNullOrEmpty(cadParam.UpperToolType))
            {
                referenseUpperToolPassed = true;
            }

            if (!string.IsNullOrEmpty(cadParam.LowerToolType))
            {
                referenseLowerToolPassed = true;
            }

            if (!string.IsNullOrEmpty(cadParam.LowerToolCategory))
            {
                referenseLowerToolCategoryPassed = true;
            }

            if (!string.IsNullOrEmpty(cadParam.UpperToolCategory))
            {
                referenseUpperToolCategoryPassed = true;
            }

            // The loop runs over the coupled features returned by the helper, not directly over
            // the bend features in the request.
            var coupledFeatures = TcCoupledFeatureHelper.GetCoupledFeatures(cadBendFeatures, CadPart);

            //clear all tool type and tool category problems of the part
            PDMAccessor.ClearAllProblemsFor(CadPart, TcCadProblemIdentifiers.ToolTypeNotAssignedProblem);
            // The four part-wide clears always run, whichever flags are set. The per-feature
            // removals below then target the invalid-tool-type and category-error problems.
            PDMAccessor.ClearAllProblemsFor(CadPart, TcCadProblemIdentifiers.ToolTypeNotAssignedAsWarning);
            PDMAccessor.ClearAllProblemsFor(CadPart, TcCadProblemIdentifiers.ToolCategoryNotAssignedErrorProblem);
            PDMAccessor.ClearAllProblemsFor(CadPart, TcCadProblemIdentifiers.ToolCategoryNotAssignedWarningProblem);
            foreach (var cadBendFeature in coupledFeatures)
            {
                //calculate indexes
                int featureIndex = CadPart.GetCADBendFeatureIndex(cadBendFeature);
                // The display index string becomes the second problem argument. The integer index
                // goes into the task parameter.
                string featureIndexToDisplay = TcBendToolAssignmentTableHelper.GetBendIndex(CadPart, cadBendFeature);


                var paraCADFeatures = new List<TcCADBendFeature>() { cadBendFeature };
                // Each feature gets its own parameter: an empty PDM object list, its index, a
                // one-element feature list, its current upper and lower tool types, and the
                // provider's tool list filter name.
                var toolParameter = new TcCADToolTypesTaskParam(new List<TcPDMObject>(), featureIndex, paraCADFeatures, cadBendFeature.UpperToolType, cadBendFeature.LowerToolType) { ToolListFilterName = bendToolProvider.ToolListFilterName};

                if (referenseUpperToolPassed)
                {
                    ClearUpperToolWarningProblem(cadBendFeature, featureIndexToDisplay, toolParameter);
                }

                if (referenseLowerToolPassed)
                {
                    ClearLowerToolWarningProblem(cadBendFeature, featureIndexToDisplay, toolParameter);
                }

                if (referenseUpperToolCategoryPassed)
                {
                    ClearUpperToolCategoryProblem(cadBendFeature, featureIndexToDisplay, toolParameter);
                }

                if (referenseLowerToolCategoryPassed)
                {
                    ClearLowerToolCategoryProblem(cadBendFeature, featureIndexToDisplay, toolParameter);
                }
            }
        }

        /// <summary>
        /// A problem is rebuilt from the identifier, the upper tool type and the display index, and
        /// it is removed only when the assigned state is Valid and a tool type is set.
        /// </summary>
        private void ClearUpperToolWarningProblem(TcCADBendFeature cadBendFeature, string featureIndexToDisplay, TcTaskParam cadParam)
        {
            if (cadBendFeature.AssignedUpperToolTypeState != null)
            {
                if (cadBendFeature.AssignedUpperToolTypeState.Equals(TeToolTypeErrorState.Valid.ToString()) && !string.IsNullOrEmpty(cadBendFeature.UpperToolType))
                {
                    var upperToolTypeForDisplayInProblem = cadBendFeature.UpperToolType;
                    var upperToolTypeErrorWarning = new TcProblem(TcCadProblemIdentifiers.InvalidUpperToolTypeProblem, new List<string>() { upperToolTypeForDisplayInProblem, featureIndexToDisplay.ToString(CultureInfo.CurrentCulture) }, cadParam);
                    PDMAccessor.RemoveProblemFor(CadPart, upperToolTypeErrorWarning);
                }
            }
        }

        /// <summary>
        /// Rebuilds a category error problem from the feature's upper tool category and display
        /// index, and removes it when that category text equals the CategoryProblem state name.
        /// </summary>
        private void ClearUpperToolCategoryProblem(TcCADBendFeature cadBendFeature, string featureIndexToDisplay, TcTaskParam cadParam)
        {
            if (cadBendFeature.UpperToolCategory != null)
            {
                if (cadBendFeature.UpperToolCategory.Equals(TeToolTypeErrorState.CategoryProblem.ToString()) && !string.IsNullOrEmpty(cadBendFeature.UpperToolCategory))
                {
                    var upperToolCategoryForDisplayInProblem = cadBendFeature.UpperToolCategory;
                    var upperToolCategoryErrorWarning = new TcProblem(TcCadProblemIdentifiers.ToolCategoryNotAssignedErrorProblem, new List<string>() { upperToolCategoryForDisplayInProblem, featureIndexToDisplay.ToString(CultureInfo.CurrentCulture) }, cadParam);
                    PDMAccessor.RemoveProblemFor(CadPart, upperToolCategoryErrorWarning);
                }
            }
        }

        /// <summary>
        /// The condition and the displayed category text both come from the feature's upper-tool
        /// state and upper category fields. The problem identifier is the same category error as in
        /// ClearUpperToolCategoryProblem.
        /// </summary>
        private void ClearLowerToolCategoryProblem(TcCADBendFeature cadBendFeature, string featureIndexToDisplay, TcTaskParam cadParam)
        {
            if (cadBendFeature.AssignedUpperToolTypeState != null)
            {
                if (cadBendFeature.AssignedUpperToolTypeState.Equals(TeToolTypeErrorState.CategoryProblem.ToString()) && !string.IsNullOrEmpty(cadBendFeature.UpperToolCategory))
                {
                    var lowerToolCategoryForDisplayInProblem = cadBendFeature.UpperToolCategory;
                    var lowerToolCategoryErrorWarning = new TcProblem(TcCadProblemIdentifiers.ToolCategoryNotAssignedErrorProblem, new List<string>() { lowerToolCategoryForDisplayInProblem, featureIndexToDisplay.ToString(CultureInfo.CurrentCulture) }, cadParam);
                    PDMAccessor.RemoveProblemFor(CadPart, lowerToolCategoryErrorWarning);
                }
            }
        }

        /// <summary>
        /// Mirrors ClearUpperToolWarningProblem for the lower tool type and
        /// InvalidLowerToolTypeProblem.
        /// </summary>
        private void ClearLowerToolWarningProblem(TcCADBendFeature cadBendFeature, string featureIndexToDisplay, TcTaskParam cadParam)
        {
            if (cadBendFeature.AssignedLowerToolTypeState != null)
            {
                if (cadBendFeature.AssignedLowerToolTypeState.Equals(TeToolTypeErrorState.Valid.ToString()) && !string.IsNullOrEmpty(cadBendFeature.LowerToolType))
                {
                    var lowerToolTypeForDisplayInProblem = cadBendFeature.LowerToolType;
                    var lowerToolTypeErrorproblem = new TcProblem(TcCadProblemIdentifiers.InvalidLowerToolTypeProblem, new List<string>() { lowerToolTypeForDisplayInProblem, featureIndexToDisplay.ToString(CultureInfo.CurrentCulture) }, cadParam);
                    PDMAccessor.RemoveProblemFor(CadPart, lowerToolTypeErrorproblem);
                }
            }
        }

        /// <summary>
        /// Update the problem status, send the validation problem to UI and commit the part.
        /// </summary>
        private void ValidateAndCommit()
        {
            // Order matters here. The problem status is updated first, then problems are sent to
            // the UI and unfold-strategy problems handled, and only after that is the part
            // committed and a custom render requested.
            UpdateProblemStatus();

            // Send the validation problem to UI
            AddValidationProblem();

            //Handles recalculated status of problems under the root node of the part
            HandleProblemForUnfoldStrategy();

            CommitCadPart();

            Model.RenderCustomObject = true;
        }

        /// <summary> 
        /// Checks the angles of the upper and lower tool profiles and the bend angle to set the bend method to Coining
        /// </summary>
        private bool CheckForCoiningCriteria(IEnumerable<TiLightWeightBendTool> upperTools, IEnumerable<TiLightWeightBendTool> lowerTools, TcCADBendFeature cadBendFeature)
        {
            // Returns true only when the first upper and first lower tool exist, their angle
            // difference lies within 0 to 1 degree, and the supplement of the bend angle matches
            // the lower tool angle.
            var isMaterialThicknessTolerated = false;

            var upperToolTeTools = upperTools.OfType<TiLightWeightBendToolUpper>();
            var lowerToolTeTools = lowerTools.OfType<TiLightWeightBendToolLower>();

            if (upperToolTeTools.Any() && lowerToolTeTools.Any())
            {
                // Only the first tool of each kind is used, and both angles are converted to
                // degrees before they are compared.
                var upperToolAngle = upperToolTeTools.First().Angle.ToDegree();
                var lowerToolAngle = lowerToolTeTools.First().ToolAngle.ToDegree();

                // Example: lower 88° and upper 87.5° give 0.5, which is accepted; an upper angle
                // of 86° gives 2, which is rejected. A negative difference, where the upper angle
                // is larger, is also rejected.
                var anglesDifference = lowerToolAngle-upperToolAngle;

                if (TcAccuracy.CompareAngles(anglesDifference, 0.0) != -1 && TcAccuracy.CompareAngles(anglesDifference, 1) != 1) //if difference is between 0 and 1 (anglesDifference >= 0 and anglesDifference <= 1)
                {
                    // The bend angle is in radians. With a bend of 92°, π minus that is 88°, which
                    // matches a lower tool angle of 88° within the tolerance of
                    // TcAccuracy.CompareAngles.
                    double bendAngle = cadBendFeature.SheetMetalBend.GetBendAngle();
                    if (TcAccuracy.CompareAngles(TcAccuracy.ConvertRadiansToDegrees(Math.PI - bendAngle), lowerToolAngle) == 0)
                    {
                        isMaterialThicknessTolerated = true;
                    }
                }
            }
            // When no tool of either kind is present, or any comparison fails, the result stays
            // false and the caller does not set Coining.
            return isMaterialThicknessTolerated;
        }
    }
}
