/*
 * Rebuilds and revalidates the CAD part from the designed part record held in PDM, then reports
 * problems and commits the result. Execute drives the whole run: it checks that a part component
 * exists, deactivates the part tracker for the root part, clears old problems, builds the CAD
 * part, and writes the material back to the designed part. It then copies properties chosen by the
 * change info's property name and, when the designed part is valid, unfolds the part and assigns
 * tool types. Nested finally blocks commit the part, refresh the model display, reactivate the
 * tracker and release the CAD part node, even when a step throws. UpdateBends pushes tool metadata
 * onto matching bend features, and GetWorkStep maps between two work step enums.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BendProcessDataModel.Interfaces;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.BoostDesign.Utilities.CadProblems.MetaDataTasks;
using Valdano.DradaRio.BoostDesign.Utilities.CadProblems.ValidationTasks;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Design.Utility.UnfoldingUtility.KFactorWebServicesModel.Interfaces.ProcessDataModel;
using Valdano.DradaRio.Interface.SpaceClaim.MoveToolFramework;
using Valdano.DradaRio.MoveTools.Scene;
using Valdano.DradaRio.MVVM.Utility.CustomObject;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SheetMetalUnfold.Model.ToolDataModel;
using Valdano.DradaRio.SpaceClaimInfra.ComponentValidation;
using Valdano.DradaRio.SpaceClaimInfra.ComponentValidation.Properties;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.MoveToolFramework;
using Valdano.DradaRio.SpaceClaimInfra.MoveToolFramework.ConnectorDetection;
using Valdano.DradaRio.SpaceClaimInfra.MoveToolFramework.ExpertServices;
using Valdano.DradaRio.SpaceClaimInfra.MoveToolFramework.Operation;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimAPIWrapper;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using BendDirection = Valdano.DradaRio.ValdanoTechInfraInterface.BendDirection;
using TcBendInfo = Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.DesignMetadata.TcBendInfo;
using TeWorkStep = Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.DesignMetadata.TeWorkStep;
using TechInfraWorkStep = Valdano.DradaRio.ValdanoTechInfraInterface.TeWorkStep;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// This Task will update the cadpart.
    /// </summary>
    [TcTaskTypeIdentification("CAD_UPDATE_TASK")]
    [UsedImplicitly]
    internal sealed class TcUpdateDesignCadTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcUpdateDesignCadTask"/> class.
        /// </summary>
        /// <param name="reactorCore">The rector core.</param>
        /// <param name="model">The active cad model.</param>
        /// <param name="pdmAccessor">The pdm accessor.</param>
        /// <param name="pdmManager">The pdm manager.</param>
        [ImportingConstructor]
        public TcUpdateDesignCadTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            // Kept for the later calls to GetPartComponent, BuildCadPart and UnfoldPart, which all
            // take it as an argument.
            PDMManager = pdmManager;
        }

        #region UsedImplicitly Attribute Satisfied Property

        /// <summary>
        /// Gets or sets the PDM manager.
        /// </summary>
        /// <value>The PDM manager.</value>
        [UsedImplicitly]
        private TiPDMManager PDMManager { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Execute the design cad task.
        /// </summary>
        /// <param name="task">The task.</param>
        public void Execute(TiTask task)
        {
            // Returning here happens before the tracker is deactivated, so nothing is committed
            // and no node is released for this run.
            if (TcCADHelper.GetPartComponent(PDMManager, PDMAccessor) == null)
            {
                return;
            }

            // Runs outside the try block, so if it throws, the tracker is never deactivated and
            // the finally blocks do not run.
            InitializeDesignNodeData();
            var tcCadPartTrackerRepo = TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();

            try
            {
                // Deactivated inside the try so that the outer finally's Activate for the same
                // root part URI always pairs with it.
                tcCadPartTrackerRepo.Deactivate(ReactorCore.DataScope.RootPartUri);

                if (CadPart != null)
                {
                    // Old problems are cleared only when a CAD part already exists; a new part has
                    // none to remove.
                    RemoveAllProblemsForCadPart(NodeInfo, CadPart);
                }

                // The flag starts true only when there is no CAD part yet, and BuildCadPart's
                // return replaces it. It later becomes CadPart.IsValid: for a new part, a build
                // returning true, a successful unfold and a successful tool assignment give true,
                // and any false along the way gives false.
                var cadPartCreate = CadPart == null;
                cadPartCreate = BuildCadPart(PDMManager, DesignPart, cadPartCreate);

                if (CadPart != null)
                {
                    CadPart.RemoveAttributeFromFaces();
                }
                var nodeInfo = default(TsNodeInfo);
                // Fills nodeInfo by reference; only its ChangeInfo is read below, to decide which
                // designed-part properties to copy.
                PDMAccessor.GetPDMObject<TcDesignedPart>(false, ref nodeInfo);

                // All four values are checked first because the raw material thickness is nullable
                // and its .Value is read in the update below.
                if (CadPart != null && CadPart.MaterialName != null && CadPart.RawMaterial != null && CadPart.RawMaterial.RawMaterialThickness != null)
                {
                    //write back corrected material thickness and rawmaterial name to CADPart
                    PDMAccessor.GetWriteLock(DesignPart);
                    DesignPart.Update(CadPart.MaterialName, CadPart.RawMaterial.RawMaterialName,
                        CadPart.RawMaterial.RawMaterialId, CadPart.RawMaterial.RawMaterialThickness.Value, DesignPart.ImportedPartThickness);
                    DesignPart.SetValidity(true);
                    PDMAccessor.ReleaseNode<TcDesignedPart>();

                    // The mismatch problem is removed only when the raw material thickness exactly
                    // equals the imported part thickness.
                    if (CadPart.RawMaterial.RawMaterialThickness.Value.Equals(CadPart.ImportedPartThickness))
                    {
                        RemoveRawMaterialAndThicknessMismatchProblem();
                    }
                }

                // The as-cast yields null for any other kind of change info, which skips every
                // property-specific copy below.
                var updateDesignTaskParam = nodeInfo.ChangeInfo as TcUpdateDesignedPartTaskParam;
                if (updateDesignTaskParam != null)
                {
                    // Names are compared after ToUpperInvariant, so matching ignores case. An
                    // UNFOLDDATA change copies the design tool list here and also the K-factor and
                    // unfold strategy in the next block.
                    if (updateDesignTaskParam.PropertyName.ToUpperInvariant().Equals("DESIGNTOOLLIST") ||
                        updateDesignTaskParam.PropertyName.ToUpperInvariant().Equals("UNFOLDDATA"))
                    {
                        CadPart.DesignToolList = DesignPart.DesignToolList;
                    }

                    if (updateDesignTaskParam.PropertyName.ToUpperInvariant().Equals("UNFOLDDATA"))
                    {
                        CadPart.KFactor = DesignPart.KFactor;
                        CadPart.UnfoldStrategy = DesignPart.UnfoldStrategy;
                    }

                    if (updateDesignTaskParam.PropertyName.ToUpperInvariant().Equals("ADAPT_BEND_METADATA"))
                    {
                        UpdateBends(DesignPart.BendMetadata);
                    }
                    if (updateDesignTaskParam.PropertyName.ToUpperInvariant().Equals("INTERACTIVE_IMPORT_PART"))
                    {
                        // An interactive import marks the part as having import geometry that has
                        // not yet been validated.
                        CadPart.IsImportGeometryValidated = false;
                        CadPart.HasImportGeometry = true;
                    }
                }

                if (DesignPart != null && DesignPart.IsValid)
                {
                    if (CadPart != null)
                    {
                        // The K-factor is set again when either the CAD part's or the designed
                        // part's factor compares equal to zero under TcAccuracy's length
                        // comparison.
                        if (TcAccuracy.CompareLengths(CadPart.KFactor, 0d) == 0 || TcAccuracy.CompareLengths(DesignPart.KFactor, 0d) == 0)
                        {
                            SetKFactor();
                        }

                        // Computed before the failed-bend check so the result can gate unfolding
                        // together with that check.
                        var has2DImportErrors = Has2DImportErrors(DesignPart);

                        if (CadPart.Component != null && !CadPart.Component.IsAssembly)
                        {
                            // The 2D flag is updated only for a non-assembly component.
                            Model.Is2DGeometry = CadPart.Component.HasOnly2DGeometry;
                        }
                        
                        // Unfolding and the validity update are skipped when a failed bend problem
                        // is reported or 2D import errors exist; CadPart.IsValid then keeps its
                        // earlier value.
                        if (!HandleFailedBendProblem() && !has2DImportErrors)
                        {
                            var unfoldResult = false;
                            if (CadPart.HasGeometry && CadPart.IsValidSheetMetalPart())
                            {
                                unfoldResult = UnfoldPart(PDMManager);
                            }

                            // Short-circuit order matters: ExecuteToolTypeAssignment runs only
                            // when the build flag and the unfold both succeeded.
                            cadPartCreate = cadPartCreate && unfoldResult && ExecuteToolTypeAssignment();

                            CadPart.IsValid = cadPartCreate;
                        }
                        HandleAutoConvertErrors(DesignPart);
                        UpdateProblemStatus();
                    }
                }
                else
                {
                    // This branch covers a designed part that is missing or not valid.
                    if (DesignPart != null && cadPartCreate)
                    {
                        RemoveAllProblemsForCadPart(NodeInfo, CadPart);
                    }

                    if (CadPart != null)
                    {
                        HandleFailedBendProblem();

                        if (DesignPart != null)
                        {
                            // The return value is discarded here; the call is made only for what
                            // it does besides returning.
                            Has2DImportErrors(DesignPart);
                            HandleAutoConvertErrors(DesignPart);
                        }

                        CadPart.IsValid = cadPartCreate;
                    }
                }

                if (CadPart.Material != null)
                {
                    SetBendTable(CadPart.Material.Name);
                }

                CadPart.UpdateRevision();
                ValidateFormsWithProfile();

                var applicationSettingsManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
                // With the AutoMode setting on, the import geometry is always marked as not
                // validated, overriding any earlier value.
                if (applicationSettingsManager.GetValue<bool>("AutoMode"))
                {
                    CadPart.IsImportGeometryValidated = false;
                }
                // These four steps run in this order after the revision update and the forms
                // validation.
                HandleValidImportPartGeometryTask();
                AddValidationProblem();
                HandleProblemForUnfoldStrategy();
                Update2DExportDataTask(task);
            }
            finally
            {
                // The inner try/finally makes sure the tracker is reactivated and the CAD part
                // node released even if the commit or the display updates throw.
                try
                {
                    CommitCadPart();
                    if (CadPart != null)
                    {
                        Model.DisplayThickness = CadPart.GeometryThickness.Value;
                    }
                    Model.RenderCustomObject = true;
                }
                finally
                {
                    tcCadPartTrackerRepo.Activate(ReactorCore.DataScope.RootPartUri);
                    PDMAccessor.ReleaseNode<TcCADPart>();
                }
            }

        }

        /// <summary>
        /// For each metadata entry, the first bend whose moniker equals the entry's Identifier is
        /// used, and entries with no matching bend are skipped. Only attributes that differ are
        /// written: if just the lower tool type changed, only LOWER_TOOL_TYPE is set.
        /// </summary>
        private void UpdateBends(IEnumerable<TcBendInfo> bendMetadata)
        {
            foreach (var item in bendMetadata)
            {
                // ReSharper disable once ImplicitlyCapturedClosure
                var info = item;
                var bendFeature = CadPart.Bends.FirstOrDefault(feature => feature.SheetMetalBend.GetMoniker() == info.Identifier);
                if (bendFeature != null)
                {
                    if (info.UpperToolCategory != bendFeature.UpperToolCategory)
                    {
                        bendFeature.SheetMetalBend.SetTextAttribute("UPPER_TOOL_GROUP", info.UpperToolCategory);
                    }
                    if (info.LowerToolCategory != bendFeature.LowerToolCategory)
                    {
                        bendFeature.SheetMetalBend.SetTextAttribute("LOWER_TOOL_GROUP", info.LowerToolCategory);
                    }
                    if (info.LowerToolType != bendFeature.LowerToolType)
                    {
                        bendFeature.SheetMetalBend.SetTextAttribute("LOWER_TOOL_TYPE", info.LowerToolType);
                    }
                    if (info.UpperToolType != bendFeature.UpperToolType)
                    {
                        bendFeature.SheetMetalBend.SetTextAttribute("UPPER_TOOL_TYPE", info.UpperToolType);
                    }
                }
            }
        }

        /// <summary>
        /// Maps AUTO to AUTOMATIC, MANUAL to MANUAL and SEMIAUTO to SEMIAUTOMATIC; any other value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private TechInfraWorkStep GetWorkStep(TeWorkStep workStep)
        {
            switch (workStep)
            {
                case TeWorkStep.AUTO:
                    return TechInfraWorkStep.AUTOMATIC;
                case TeWorkStep.MANUAL:
                    return TechInfraWorkStep.MANUAL;
                case TeWorkStep.SEMIAUTO:
                    return TechInfraWorkStep.SEMIAUTOMATIC;
                default:
                    throw new ArgumentOutOfRangeException("workStep");
            }
        }

        #endregion
    }
}
