/*
 * Builds the property-panel state for a selection of CAD bend and form features. ShowPropertyof
 * fetches the shared bend-context property map and decides whether editing is allowed by
 * validating the part's material and thickness. It then walks each selected CAD feature, changing
 * visibility, read-only flags and dropdown values in that one map. For bend features it narrows
 * bending methods, tool types and tool categories to the values common to every bend feature seen
 * so far. For form features it checks form tool attributes across the whole selection and shows
 * only the form parameters shared by all selected forms; the private instance helpers all write
 * into mBendFeaturePropertyStates, so they rely on ShowPropertyof having assigned it first.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.CADValidator;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Forms;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.ShowStrategy
{
    /// <summary>
    /// Property strategy for CAD features in a CAD file.
    /// </summary>
    internal class TcCadFeatureShowPropertyStrategy : TcShowValueStrategy
    {
        #region Member Fields

        /// <summary>
        /// Snapshot of the selection taken at construction, so later changes to the caller's
        /// sequence do not alter what ShowPropertyof processes. It may contain objects that are not
        /// CAD features; these are skipped, but they are still counted in the status message and
        /// passed through to the returned context.
        /// </summary>
        private readonly List<TcPDMObject> mSelectedDocObjCollection;
        /// <summary>
        /// Property map for the bend context. It is assigned at the start of each ShowPropertyof
        /// call and then written by the private instance helpers. It is null until then, so calling
        /// those helpers earlier would fail on the first index.
        /// </summary>
        private Dictionary<string, TcPropertySpecification> mBendFeaturePropertyStates;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="irm">The interaction resource manager.</param>
        /// <param name="taskFactory">The task factory for parallel tasks.</param>
        /// <param name="selectedDocObjCollection">The current selected bend features.</param>
        public TcCadFeatureShowPropertyStrategy(TiInteractionResourceManager irm,
            TiTaskFactory taskFactory, IEnumerable<TcPDMObject> selectedDocObjCollection)
            : base(irm, taskFactory)
        {
            // ToList copies the sequence now, fixing the selection at construction time; a null
            // sequence makes ToList throw.
            mSelectedDocObjCollection = selectedDocObjCollection.ToList();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Populates the unfold property page complete info that has information
        /// of all features to be displayed in readonly mode, if applicable.
        /// This also gives information of all impacted features.
        /// </summary>
        /// <param name="pdmObject"> The selected bend feature</param>
        /// <returns>populated unfold property page complete info</returns>
        public override TsPropertyPageContext ShowPropertyof(TcPDMObject pdmObject)
        {
            // docObjs collects each processed CAD feature, and mPropertyStates gets one map entry
            // per feature in the same order, so the two lists stay index-aligned in the returned
            // context.
            var docObjs = new List<TcPDMObject>();
            var mPropertyStates = new List<Dictionary<string, TcPropertySpecification>>();

            #region Bend

            // GetMapOf is called on every invocation, and its result is kept in the field so the
            // helper methods can modify it; every change below goes into this one map.
            mBendFeaturePropertyStates =
                TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.Bend);
            var isEnabled = false;
            var part = GetPart();
            var bendToolProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(mIRM.DataScope);
            TcCADValidator validator = null;
            // A validator is built only when the data scope holds a part with CAD geometry and a
            // component; without one, isEnabled stays false and the tool group is made read-only
            // below.
            if (part is not null && !(part.CadPartGeometry is null) && part.Component is not null)
            {
                validator = new TcCADValidator(part, bendToolProvider);
            }

            if (validator is not null)
            {
                if (!(part.Material is null) || !(part.RawMaterial is null))
                {
                    // Material takes precedence, and RawMaterial's material name is used only when
                    // Material is null. Editing is enabled only when both the material check and
                    // the thickness check pass for that name.
                    var materialName = part.Material is not null
                        ? part.Material.Name
                        : part.RawMaterial.Material.Name;
                    if (validator.VerifyMaterial(materialName) && validator.VerifyThickness(materialName))
                    {
                        isEnabled = true;
                    }
                }
            }

            if (!isEnabled)
            {
                // Locks the tool-group fields before the loop; the enabled bend path later unlocks
                // them again per bend feature through ReadonlyToolgroupProperties(false).
                ReadonlyToolgroupProperties(true);
            }

            // These accumulators hold the intersection of values across the bend features
            // processed so far. They are fed only when isEnabled is true, so otherwise they stay
            // empty and each tool dropdown below ends up with only the NONE entry.
            var allBendingMethods = new List<TeBendingMethod>();
            var upperToolTypes = new List<string>();
            var lowerToolTypes = new List<string>();
            var upperToolCategories = new List<string>();
            var lowerToolCategories = new List<string>();
            var selectedDocumentObjectCollection =
                mSelectedDocObjCollection.OfType<TcCADFeature>().ToList();
            // OfType has already dropped nulls and objects that are not CAD features. Features
            // that are neither bend nor form features only get the hiding below, and they are
            // still added to the result.
            foreach (var cadFeature in selectedDocumentObjectCollection.Where(cadFeature => cadFeature is not null))
            {
                var cadBendFeature = cadFeature as TcCADBendFeature;
                // Resets the form, manufacturing and angle fields to hidden at the start of every
                // feature, so whichever branch follows only switches on what it needs.
                // PopulateBendGeometryProperties depends on this order when it re-shows the
                // manufacturing fields.
                mBendFeaturePropertyStates[PropertyPageConstants.FormToolType].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.FormOutline].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.FormToolId].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.FormAlternativeText].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.ManufacturingBendDeduction].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.ManufacturingRadius].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.BendAngle].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.OpeningAngle].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.WorkStep].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.FeatureProcessStatus].Visibility = false;
                mBendFeaturePropertyStates[PropertyPageConstants.KFactor].Visibility = false;
                if (cadBendFeature is not null)
                {
                    mBendFeaturePropertyStates[PropertyPageConstants.WorkStep].Visibility = true;
                    // Bend features may only pick from these three work steps.
                    var sheetMetalWorksteps = new List<TeWorkStep>
                    {
                        TeWorkStep.Automatic,
                        TeWorkStep.Bend,
                        TeWorkStep.Forcing
                    };
                    mBendFeaturePropertyStates[PropertyPageConstants.WorkStep].StandardValues = sheetMetalWorksteps;
                    mBendFeaturePropertyStates[PropertyPageConstants.FormingType].Visibility = false;
                    mBendFeaturePropertyStates[PropertyPageConstants.BendMethod].Visibility = true;
                    mBendFeaturePropertyStates[PropertyPageConstants.UpperToolType].Visibility = true;
                    mBendFeaturePropertyStates[PropertyPageConstants.LowerToolType].Visibility = true;
                    mBendFeaturePropertyStates[PropertyPageConstants.UpperToolCategory].Visibility = true;
                    mBendFeaturePropertyStates[PropertyPageConstants.LowerToolCategory].Visibility = true;
                    mBendFeaturePropertyStates[PropertyPageConstants.KFactor].Visibility = true;
                    if (isEnabled)
                    {
                        PopulateBendGeometryProperties(cadBendFeature);
                        // BendingType is shown but locked, with the current feature's own type as
                        // its single choice.
                        var bendingTypes = new List<TeBendingType>() { cadBendFeature.BendingType };
                        mBendFeaturePropertyStates[PropertyPageConstants.BendingType].StandardValues = bendingTypes;
                        mBendFeaturePropertyStates[PropertyPageConstants.BendingType].IsReadOnly = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.UnfoldStrategyType].StandardValues =
                            GetApplicableUnfoldStrategyTypes();
                        var allPossibleBendMethods = cadBendFeature.GetBendMethods();
                        // Worked example: if the first bend feature offers methods [A, B, C], the
                        // empty accumulator takes all three; a second feature offering [B, C, D]
                        // narrows it to [B, C]. The four tool lists below are narrowed the same
                        // way.
                        GetCommonStandardValues(allBendingMethods, allPossibleBendMethods);
                        var toolTypeDataContainer =
                            new TcToolTypesUpdater().UpdateUpperAndLowerToolLists(
                                cadBendFeature, part, bendToolProvider);
                        var allUpperToolTypes = toolTypeDataContainer.UpperToolTypes;
                        GetCommonStandardValues(upperToolTypes, allUpperToolTypes);
                        var allLowerToolTypes = toolTypeDataContainer.LowerToolTypes;
                        GetCommonStandardValues(lowerToolTypes, allLowerToolTypes);
                        var allUpperToolCategories = toolTypeDataContainer.UpperToolCategories;
                        GetCommonStandardValues(upperToolCategories, allUpperToolCategories);
                        var allLowerToolCategories = toolTypeDataContainer.LowerToolCategories;
                        GetCommonStandardValues(lowerToolCategories, allLowerToolCategories);
                        // Unlocks the whole tool group first, and the checks below then re-lock
                        // individual fields; reversing this order would undo those locks.
                        ReadonlyToolgroupProperties(false);
                        // Once a tool type is set on the feature, its matching category is locked.
                        if (!string.IsNullOrEmpty(cadBendFeature.UpperToolType))
                        {
                            mBendFeaturePropertyStates[PropertyPageConstants.UpperToolCategory].IsReadOnly = true;
                        }

                        if (!string.IsNullOrEmpty(cadBendFeature.LowerToolType))
                        {
                            mBendFeaturePropertyStates[PropertyPageConstants.LowerToolCategory].IsReadOnly = true;
                        }

                        // The radius cannot be edited for the adaptive air-bending and
                        // machinery-inherent methods.
                        if ((cadBendFeature.BendMethod == TeBendingMethod.AirBendingAdaptive) ||
                            (cadBendFeature.BendMethod == TeBendingMethod.MachineryInherent))
                        {
                            mBendFeaturePropertyStates[PropertyPageConstants.BendRadius].IsReadOnly = true;
                        }
                    }

                    // Runs whether or not editing is enabled. Any work step other than Bend locks
                    // the tool type and category fields, overriding the unlock above.
                    if (cadBendFeature.WorkStep != TeWorkStep.Bend)
                    {
                        mBendFeaturePropertyStates[PropertyPageConstants.UpperToolType].IsReadOnly = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.LowerToolType].IsReadOnly = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.UpperToolCategory].IsReadOnly = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.LowerToolCategory].IsReadOnly = true;
                    }

                    // ToList copies the accumulator, so narrowing by later bend features does not
                    // change the list already assigned here. The tool lists are likewise copied by
                    // Concat and ToList.
                    mBendFeaturePropertyStates[PropertyPageConstants.BendMethod].StandardValues =
                        allBendingMethods.ToList();
                    // The NONE entry always leads the list, so with no common tool types the
                    // dropdown still offers exactly that one entry.
                    mBendFeaturePropertyStates[PropertyPageConstants.UpperToolType].StandardValues =
                        new List<string>() { CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE }
                            .Concat(upperToolTypes)
                            .ToList();
                    mBendFeaturePropertyStates[PropertyPageConstants.LowerToolType].StandardValues =
                        new List<string>() { CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE }
                            .Concat(lowerToolTypes)
                            .ToList();
                    mBendFeaturePropertyStates[PropertyPageConstants.UpperToolCategory].StandardValues =
                        new List<string>() { CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE }
                            .Concat(upperToolCategories)
                            .ToList();
                    mBendFeaturePropertyStates[PropertyPageConstants.LowerToolCategory].StandardValues =
                        new List<string>() { CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE }
                            .Concat(lowerToolCategories)
                            .ToList();
                }
                else
                {
                    #region Form Feature

                    var formFeature = cadFeature as TcCADFormFeature;
                    if (formFeature is not null)
                    {
                        // Form features hide the bend tool fields and show the form tool
                        // descriptors, all read-only at first; the helpers called below may unlock
                        // FormToolType and FormToolId.
                        mBendFeaturePropertyStates[PropertyPageConstants.BendingType].Visibility = false;
                        mBendFeaturePropertyStates[PropertyPageConstants.UpperToolType].Visibility = false;
                        mBendFeaturePropertyStates[PropertyPageConstants.LowerToolType].Visibility = false;
                        mBendFeaturePropertyStates[PropertyPageConstants.UpperToolCategory].Visibility = false;
                        mBendFeaturePropertyStates[PropertyPageConstants.LowerToolCategory].Visibility = false;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormToolType].Visibility = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormToolType].IsReadOnly = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormOutline].Visibility = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormOutline].IsReadOnly = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormAlternativeText].Visibility = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormAlternativeText].IsReadOnly = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormToolId].Visibility = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormToolId].IsReadOnly = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.FeatureProcessStatus].Visibility = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.FeatureProcessStatus].IsReadOnly = true;
                        mBendFeaturePropertyStates[PropertyPageConstants.BendMethod].Visibility = false;
                        // Process status becomes editable, with only Inactive and Active as
                        // choices, when the material checks passed; otherwise it stays read-only.
                        if (isEnabled)
                        {
                            mBendFeaturePropertyStates[PropertyPageConstants.FeatureProcessStatus].IsReadOnly = false;
                            var processStatus = new List<TeProcessStatus>()
                                {TeProcessStatus.Inactive, TeProcessStatus.Active};
                            mBendFeaturePropertyStates[PropertyPageConstants.FeatureProcessStatus].StandardValues =
                                processStatus;
                        }

                        // These three helpers look at the whole selection, not just the current
                        // feature, so the same cross-selection checks repeat for each form feature
                        // in the loop. Only ShowFormTooTypesProperty also uses the current
                        // feature's own tool type.
                        ShowFormTooTypesProperty(formFeature, selectedDocumentObjectCollection);
                        SetFormToolIdProperty(selectedDocumentObjectCollection);
                        ShowFormParameters(selectedDocumentObjectCollection.OfType<TcCADFormFeature>().ToList());
                    }

                    #endregion
                }

                // The same map reference is added for every feature, so all entries in
                // mPropertyStates share the state left after the last feature is processed.
                docObjs.Add(cadFeature);
                mPropertyStates.Add(mBendFeaturePropertyStates);
                // The message uses the count of the full selection, including objects that are not
                // CAD features, and it is refreshed once per feature.
                TcPropertyPageUtility.UpdateStatusBarMessage(
                    string.Format(System.Globalization.CultureInfo.CurrentCulture, CADViewModelResource.BEND_SELECTED_MESSAGE,
                        mSelectedDocObjCollection.Count));
            }
            #endregion Bend

            // Returns the full snapshot alongside the processed features and their maps. An empty
            // selection yields empty lists, and the map is touched only by the tool-group lock
            // when editing is disabled.
            return new TsPropertyPageContext(mSelectedDocObjCollection, docObjs, mPropertyStates);
        }

        #endregion

        #region Supporting Methods

        /// <summary>
        /// Returns a new list of the four unfold strategies offered for bend features on each call,
        /// so callers can modify it without affecting later calls.
        /// </summary>
        private static List<TeUnfoldStrategyType> GetApplicableUnfoldStrategyTypes()
        {
            var unfoldSolverTypes = new List<TeUnfoldStrategyType>()
            {
                TeUnfoldStrategyType.Windows,
                TeUnfoldStrategyType.WindowsCompensation,
                TeUnfoldStrategyType.WindowsCompensationFeatureOutline,
                TeUnfoldStrategyType.MidSurface
            };

            return unfoldSolverTypes;
        }

        /// <summary>
        /// Returns the common values available from all bend features.
        /// </summary>
        /// <typeparam name="T">Type of standard values.</typeparam>
        /// <param name="commonValues">Reference to common values.</param>
        /// <param name="values">New values furnished by consecutive bend features.</param>
        private static void GetCommonStandardValues<T>(List<T> commonValues, IEnumerable<T> values)
        {
            // Intersect is deferred and is only evaluated at ToList below. It must be materialized
            // before Clear, because clearing commonValues first would leave the result empty.
            var result = commonValues.Intersect(values);
            // An empty accumulator is treated as having no values yet and is filled with all of
            // values. This also applies after an intersection comes out empty: with [A] and then
            // [B] the list becomes empty, and a third feature offering [C] refills it to [C].
            if (!commonValues.Any())
            {
                commonValues.AddRange(values);
                return;
            }

            // Intersect also drops duplicates and keeps the order of commonValues, so [B, C, C]
            // intersected with [C, B] gives [B, C].
            var list = result.ToList();
            commonValues.Clear();
            commonValues.AddRange(list);
        }

        /// <summary>
        /// Returns true when every form feature has a non-empty FORM_TOOL_TYPE attribute, stopping
        /// at the first one that does not. A selection with no form features also returns true.
        /// </summary>
        private static bool AreToolsAssignedToAllForms(IEnumerable<TcCADFeature> cadFeatures)
        {
            var allAssigned = true;
            var formFeatures = cadFeatures.OfType<TcCADFormFeature>();
            foreach (var formFeature in formFeatures)
            {
                if (!formFeature.SheetMetalForm.GetTextAttribute("FORM_TOOL_TYPE", out var toolType) ||
                    string.IsNullOrEmpty(toolType))
                {
                    allAssigned = false;
                    break;
                }
            }

            return allAssigned;
        }

        /// <summary>
        /// Returns true only when every form feature has a non-empty FORM_TOOL_TYPE and all values
        /// equal the first one. For example, ["X", "X"] gives true, while ["X", "Y"] or ["X", ""]
        /// gives false. The comparison is ordinal and case-sensitive, and no form features gives
        /// true.
        /// </summary>
        private static bool AreFormToolTypesMatching(IEnumerable<TcCADFeature> cadFeatures)
        {
            var matching = true;
            var previousToolType = string.Empty;
            var formFeatures = cadFeatures.OfType<TcCADFormFeature>();
            foreach (var formFeature in formFeatures)
            {
                // Only the out value is inspected here; the returned flag is ignored.
                formFeature.SheetMetalForm.GetTextAttribute("FORM_TOOL_TYPE", out var currentToolType);
                if (string.IsNullOrEmpty(currentToolType))
                {
                    matching = false;
                    break;
                }

                // previousToolType starts empty, and an empty current value has already returned
                // false, so this branch only runs for the first form and records the reference
                // value.
                if (string.IsNullOrEmpty(previousToolType))
                {
                    previousToolType = currentToolType;
                }
                else if (!previousToolType.Equals(currentToolType))
                {
                    matching = false;
                    break;
                }
            }

            return matching;
        }

        /// <summary>
        /// Unlocks and shows the bend geometry fields for one enabled bend feature. Visibility of
        /// bend steps and pre-bend angle follows what the feature reports it supports.
        /// </summary>
        private void PopulateBendGeometryProperties(TcCADBendFeature cadBendFeature)
        {
            mBendFeaturePropertyStates[PropertyPageConstants.BendAllowance].IsReadOnly = false;
            mBendFeaturePropertyStates[PropertyPageConstants.BendAllowance].Visibility = true;
            mBendFeaturePropertyStates[PropertyPageConstants.UnfoldStrategyType].IsReadOnly = false;
            mBendFeaturePropertyStates[PropertyPageConstants.UnfoldStrategyType].Visibility = true;
            mBendFeaturePropertyStates[PropertyPageConstants.UnfoldStrategyType].HighlightDefaultValueInBold = true;
            mBendFeaturePropertyStates[PropertyPageConstants.BendDeduction].IsReadOnly = false;
            mBendFeaturePropertyStates[PropertyPageConstants.BendDeduction].Visibility = true;
            mBendFeaturePropertyStates[PropertyPageConstants.BendSteps].IsReadOnly = false;
            mBendFeaturePropertyStates[PropertyPageConstants.BendSteps].Visibility =
                cadBendFeature.IsBendStepsSupported();
            mBendFeaturePropertyStates[PropertyPageConstants.BendRadius].IsReadOnly = false;
            // Only hides the radius for machinery-inherent bending. Nothing here shows it again
            // for other methods, so its visibility otherwise stays as the map already had it.
            if (cadBendFeature.BendMethod == TeBendingMethod.MachineryInherent)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.BendRadius].Visibility = false;
            }

            mBendFeaturePropertyStates[PropertyPageConstants.PreBendAngle].IsReadOnly = false;
            mBendFeaturePropertyStates[PropertyPageConstants.PreBendAngle].Visibility =
                cadBendFeature.IsPreBendAngleSupported();
            // When IsGadActive is true, the manufacturing deduction, manufacturing radius and
            // opening angle are shown read-only. This re-shows fields the caller hid at the start
            // of the feature.
            if (TcActiveDocumentHelper.IsGadActive())
            {
                mBendFeaturePropertyStates[PropertyPageConstants.ManufacturingBendDeduction].IsReadOnly = true;
                mBendFeaturePropertyStates[PropertyPageConstants.ManufacturingBendDeduction].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.ManufacturingRadius].IsReadOnly = true;
                mBendFeaturePropertyStates[PropertyPageConstants.ManufacturingRadius].Visibility = true;
                // BendAngle is editable only for the BendAngleLimited, Angle and Frangible bending
                // types; any other type makes it read-only.
                mBendFeaturePropertyStates[PropertyPageConstants.BendAngle].IsReadOnly =
                    (cadBendFeature.BendingType != TeBendingType.BendAngleLimited) &&
                    (cadBendFeature.BendingType != TeBendingType.Angle) &&
                    (cadBendFeature.BendingType != TeBendingType.Frangible);
                mBendFeaturePropertyStates[PropertyPageConstants.BendAngle].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.OpeningAngle].IsReadOnly = true;
                mBendFeaturePropertyStates[PropertyPageConstants.OpeningAngle].Visibility = true;
            }
        }

        /// <summary>
        /// Looks up the part from the data scope; the caller handles a null result by leaving
        /// editing disabled.
        /// </summary>
        private TcCADPart GetPart()
        {
            return mIRM.DataScope.GetPDMObject<TcCADPart>();
        }

        /// <summary>
        /// Sets the read-only flag of the twelve tool-group and bend-geometry fields together. The
        /// caller passes true when the material checks fail and false when an enabled bend feature
        /// is shown.
        /// </summary>
        private void ReadonlyToolgroupProperties(bool flag)
        {
            mBendFeaturePropertyStates[PropertyPageConstants.BendMethod].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.UpperToolType].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.LowerToolType].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.UpperToolCategory].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.LowerToolCategory].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.BendAllowance].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.BendDeduction].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.BendSteps].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.BendRadius].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.PreBendAngle].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.WorkStep].IsReadOnly = flag;
            mBendFeaturePropertyStates[PropertyPageConstants.KFactor].IsReadOnly = flag;
        }

        /// <summary>
        /// With no forms selected nothing changes. Otherwise all form parameter fields are hidden
        /// first, then the first form's parameters are combined with each later form's through
        /// Intersect, and only the parameters left visible in that combined result are shown.
        /// </summary>
        private void ShowFormParameters(List<TcCADFormFeature> selectedForms)
        {
            if (selectedForms.Any())
            {
                HideFormParameters();
                var cadFormFeature = selectedForms.First();
                // For three forms F1, F2 and F3 this evaluates F3.Intersect(F2.Intersect(F1's
                // parameters)); with a single form, its own parameters are used unchanged.
                var comparedParameters = selectedForms.Skip(1).Aggregate(cadFormFeature.SheetMetalForm.FormParameters,
                    (current, formFeature) => formFeature.SheetMetalForm.FormParameters.Intersect(current));
                SetFormParametersValues(comparedParameters);
            }
        }

        /// <summary>
        /// Only switches fields on, as read-only, so it depends on HideFormParameters having hidden
        /// them first.
        /// </summary>
        private void SetFormParametersValues(TsFormParameters parameters)
        {
            // Length maps to FormLength when no width is present and to FormLength1 when it is;
            // for example, a form with length and width shows FormLength1 and FormWidth.
            if (parameters.Length.Visibility)
            {
                if (!parameters.Width.Visibility)
                {
                    mBendFeaturePropertyStates[PropertyPageConstants.FormLength].Visibility = true;
                    mBendFeaturePropertyStates[PropertyPageConstants.FormLength].IsReadOnly = true;
                }
                else
                {
                    mBendFeaturePropertyStates[PropertyPageConstants.FormLength1].Visibility = true;
                    mBendFeaturePropertyStates[PropertyPageConstants.FormLength1].IsReadOnly = true;
                }
            }

            if (parameters.Width.Visibility)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.FormWidth].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.FormWidth].IsReadOnly = true;
            }

            if (parameters.Height.Visibility)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.FormHeight].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.FormHeight].IsReadOnly = true;
            }

            // In the same way, a diameter shows as FormDiameter alone, or as FormOuterDiameter
            // when an inner diameter is also present, which then adds FormInnerDiameter.
            if (parameters.Diameter.Visibility)
            {
                if (!parameters.InnerDiameter.Visibility)
                {
                    mBendFeaturePropertyStates[PropertyPageConstants.FormDiameter].Visibility = true;
                    mBendFeaturePropertyStates[PropertyPageConstants.FormDiameter].IsReadOnly = true;
                }
                else
                {
                    mBendFeaturePropertyStates[PropertyPageConstants.FormOuterDiameter].Visibility = true;
                    mBendFeaturePropertyStates[PropertyPageConstants.FormOuterDiameter].IsReadOnly = true;
                }

            }

            if (parameters.InnerDiameter.Visibility)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.FormInnerDiameter].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.FormInnerDiameter].IsReadOnly = true;
            }

            if (parameters.Spacing.Visibility)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.FormSpacing].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.FormSpacing].IsReadOnly = true;
            }

            if (parameters.ThreadSize.Visibility)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.FormThreadsize].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.FormThreadsize].IsReadOnly = true;
            }

            if (parameters.TopRadius.Visibility)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.FormTopRadius].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.FormTopRadius].IsReadOnly = true;
            }

            if (parameters.BottomRadius.Visibility)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.FormBottomRadius].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.FormBottomRadius].IsReadOnly = true;
            }

            if (parameters.TaperAngle.Visibility)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.FormTaperAngle].Visibility = true;
                mBendFeaturePropertyStates[PropertyPageConstants.FormTaperAngle].IsReadOnly = true;
            }
        }

        /// <summary>
        /// Builds the form tool type choices, which always start with the NONE entry. If any
        /// selected form lacks a tool type attribute, the field keeps the read-only state the
        /// caller gave it. If all forms have one but they differ, the field is unlocked with NONE
        /// as the only choice.
        /// </summary>
        private void ShowFormTooTypesProperty(TcCADFormFeature formFeature, IEnumerable<TcCADFeature> selectedItems)
        {

            var availableformToolTypes = new List<string>
            {
                CADViewModelResource.FORM_TOOL_TYPE_NONE
            };
            if (AreToolsAssignedToAllForms(selectedItems))
            {
                if (AreFormToolTypesMatching(selectedItems))
                {
                    // True when the USER_DEFINED_TOOL_TYPE attribute exists and equals "None"
                    // exactly.
                    var isUserDefinedToolTypeNone =
                        formFeature.SheetMetalForm.GetTextAttribute("USER_DEFINED_TOOL_TYPE", out var toolType) &&
                        toolType == "None";
                    // A real tool type on the current feature, not overridden by the user-defined
                    // "None", is offered next to NONE in localized form.
                    if (!string.IsNullOrEmpty(formFeature.FormToolType) &&
                        formFeature.FormToolType != CADViewModelResource.FORM_TOOL_TYPE_NONE
                        && !isUserDefinedToolTypeNone)
                    {
                        availableformToolTypes.Add(TcPunchToolsLocalizationHelper.ConvertToLocalizedString(formFeature.FormToolType));
                        mBendFeaturePropertyStates[PropertyPageConstants.FormToolType].IsReadOnly = false;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormToolType].StandardValues =
                            availableformToolTypes;
                    }
                    else if (formFeature.FormToolType == CADViewModelResource.FORM_TOOL_TYPE_NONE |
                             isUserDefinedToolTypeNone)
                    {
                        // Otherwise, when the feature's tool type is NONE or the user chose
                        // "None", the FORM_TOOL_TYPE attribute value is offered next to NONE. An
                        // empty or null FormToolType without that user choice matches neither
                        // branch and leaves the field read-only.
                        if (formFeature.SheetMetalForm.GetTextAttribute("FORM_TOOL_TYPE", out var currentToolType) &&
                            !string.IsNullOrEmpty(currentToolType))
                        {
                            availableformToolTypes.Add(
                                TcPunchToolsLocalizationHelper.ConvertToLocalizedString(currentToolType));
                        }

                        if (isUserDefinedToolTypeNone)
                        {
                            // Writes NONE back to the feature itself, so in this case showing the
                            // properties changes the model object.
                            formFeature.FormToolType = CADViewModelResource.FORM_TOOL_TYPE_NONE;
                        }
                        mBendFeaturePropertyStates[PropertyPageConstants.FormToolType].IsReadOnly = false;
                        mBendFeaturePropertyStates[PropertyPageConstants.FormToolType].StandardValues =
                            availableformToolTypes;
                    }
                }
                else
                {
                    mBendFeaturePropertyStates[PropertyPageConstants.FormToolType].IsReadOnly = false;
                    mBendFeaturePropertyStates[PropertyPageConstants.FormToolType].StandardValues =
                        availableformToolTypes;
                }
            }
        }

        /// <summary>
        /// Hides all twelve form parameter fields, so that SetFormParametersValues can show only
        /// those that apply.
        /// </summary>
        private void HideFormParameters()
        {
            mBendFeaturePropertyStates[PropertyPageConstants.FormHeight].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormLength].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormWidth].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormDiameter].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormInnerDiameter].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormTaperAngle].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormThreadsize].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormSpacing].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormTopRadius].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormBottomRadius].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormLength1].Visibility = false;
            mBendFeaturePropertyStates[PropertyPageConstants.FormOuterDiameter].Visibility = false;
        }

        /// <summary>
        /// Unlocks FormToolId only when every selected form has no tool type (empty or NONE). A
        /// single form with a tool type locks it, and a selection with no form features also leaves
        /// it locked.
        /// </summary>
        private void SetFormToolIdProperty(IEnumerable<TcCADFeature> cadFeatures)
        {
            var isEnabled = false;
            var formFeatures = cadFeatures.OfType<TcCADFormFeature>();
            foreach (var formFeature in formFeatures)
            {
                if (formFeature.FormToolType == CADViewModelResource.FORM_TOOL_TYPE_NONE ||
                    string.IsNullOrEmpty(formFeature.FormToolType))
                {
                    isEnabled = true;
                }
                else
                {
                    isEnabled = false;
                    break;
                }
            }

            mBendFeaturePropertyStates[PropertyPageConstants.FormToolId].IsReadOnly = !isEnabled;
            // FormAlternativeText follows the same lock only while it is visible; in the form path
            // the caller has just made it visible.
            if (mBendFeaturePropertyStates[PropertyPageConstants.FormAlternativeText].Visibility)
            {
                mBendFeaturePropertyStates[PropertyPageConstants.FormAlternativeText].IsReadOnly = !isEnabled;
            }
        }

        #endregion
    }
}
