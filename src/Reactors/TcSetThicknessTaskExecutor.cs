/*
 * Carries out a thickness-assignment task on the current CAD part for both design and
 * manufacturing nodes. Each entry point initialises its node data and then calls SetThickness,
 * which builds a raw material for the requested thickness and material, assigns it, and records it
 * on the design part. It then re-validates, unfolds and assigns tool types, and finally updates
 * problems and commits the part. The design path also suspends CAD part tracking under the root
 * part for the duration and checks the 2D export plane afterwards.
 */
using System;
using System.ComponentModel.Composition;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.BaseFramework.Logging;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BendProcessDataModel.Interfaces;
using Valdano.DradaRio.BoostDesign.CADPartBuilder;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.MoveToolFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
using Valdano.DradaRio.SpaceClaimInfra.StartupComponent;
using Valdano.DradaRio.SpaceClaimInfra.ViewModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// The executor is registered under two task type identifiers, a readable name and a GUID
    /// string.
    /// </summary>
    [TcTaskTypeIdentification("Assign_Thickness")]
    [TcTaskTypeIdentification("C84011CE-E239-44D1-989F-AD30ACA9DAA7")]
    internal sealed class TcSetThicknessTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        /// <summary>
        /// MEF composition selects this constructor and supplies the reactor core, CAD model, PDM
        /// accessor and PDM manager.
        /// </summary>
        [ImportingConstructor]
        public TcSetThicknessTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor,
            TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            // The PDM manager is kept only for the unfold step in SetThickness.
            this.PDMManager = pdmManager;
        }

        [UsedImplicitly]
        private TiPDMManager PDMManager { get; set; }

        #region TiCADAppTask implementation
        void TiDesignCadTask.Execute(TiTask task)
        {
            // Node data must be initialised before SetThickness, which reads CadPart, DesignPart
            // and NodeInfo.
            this.InitializeDesignNodeData();
            // The 'as' cast yields null when AdditionalParam is of another type.
            TcThicknessAssignmentTaskParam cadParam = task.AdditionalParam as TcThicknessAssignmentTaskParam;
            TcCadPartTrackerRepo cadPartTrackerRepo = TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();
            // Disable tracking for all Cad Parts under the Root Cad Part
            cadPartTrackerRepo.Deactivate(this.ReactorCore.DataScope.RootPartUri);
            // The try/finally makes tracking resume even if SetThickness or the export-plane check
            // throws.
            try
            {
                this.SetThickness(cadParam);
                // The null-conditional call skips the export-plane check when no CAD part is
                // loaded.
                this.CadPart?.ValidateAndUpdate2DExportPlane();
            }
            finally
            {
                // Enable tracking for all Cad Parts under the Root Cad Part, even after an exception
                cadPartTrackerRepo.Activate(this.ReactorCore.DataScope.RootPartUri);
            }
        }

        /// <summary>
        /// Unlike the design path, this path leaves part tracking active and does not check the 2D
        /// export plane.
        /// </summary>
        void TiMfgCadTask.Execute(TiTask task)
        {
            TcThicknessAssignmentTaskParam cadParam = task.AdditionalParam as TcThicknessAssignmentTaskParam;
            this.InitializeMfgNodeData();
            this.SetThickness(cadParam);
        }
        #endregion TiCADAppTask implementation

        #region Private Methods
        private static TcLength GetThickness(TcThicknessAssignmentTaskParam cadParam)
        {
            return cadParam.Thickness;
        }

        private void SetThickness(TcThicknessAssignmentTaskParam cadParam)
        {
            // The tracker is sized at 100, and the later increments of 50, 25, 15 and 10 add up to
            // exactly that total.
            using (TcProgressTracker pt = TcProgressTracker.Create(100, 0, CADReactorsRes.CAD_VALIDATION_IN_PROGRESS))
            {
                // The thickness is read before the try block, so every catch handler can report it
                // in user units.
                TcLength thickness = GetThickness(cadParam);

                try
                {
                    // The material name is resolved in order: the task parameter, then
                    // CadPart.MaterialName, then CadPart.Material.Name. For example, if both names
                    // are empty and a Material object exists, its Name is used.
                    string materialName = string.IsNullOrEmpty(cadParam.MaterialName)
                        ? this.CadPart.MaterialName
                        : cadParam.MaterialName;
                    if (string.IsNullOrEmpty(materialName) && this.CadPart.Material != null)
                    {
                        materialName = this.CadPart.Material.Name;
                    }

                    var thicknessCategoryProvider = new TcMaterialProviderFactory();
                    var rawMaterialBuilder = new TcRawMaterialBuilder(thicknessCategoryProvider);
                    // A null result means no raw material could be built for this material and
                    // thickness, and the else branch reports that.
                    TcRawMaterial rawMaterial = rawMaterialBuilder.BuildRawMaterialForThicknessChange(
                        materialName, thickness.Value, isUseNonNeutralMaterial: true);
                    if (rawMaterial != null)
                    {
                        this.CadPart.AssignMaterial(rawMaterial, null);
                        this.CadPart.ImportedPartThickness = thickness.Value;
                        // The design part is write-locked before its validity flags and material
                        // data are changed, and it is released right after Update.
                        this.PDMAccessor.GetWriteLock(this.DesignPart);
                        this.DesignPart.SetValidity(true);
                        this.DesignPart.SetMaterialValidity(true);
                        this.DesignPart.Update(this.CadPart.MaterialName, this.CadPart.RawMaterial.RawMaterialName,
                            this.CadPart.RawMaterial.RawMaterialId, this.CadPart.RawMaterial.RawMaterialThickness.Value,
                            0d, false);
                        this.PDMAccessor.ReleaseNode<TcDesignedPart>();
                        TcMessageUtility.ReportStatus(23311092, TeMessageType.Error, thickness.ConvertToUserUnit());
                        this.RemoveAllProblemsForCadPart(this.NodeInfo,this.CadPart);

                        pt.Progress += 50;
                        // isPartGeometryInvalid becomes true only when the sheet-metal check
                        // passes but the geometry check fails. If the sheet-metal check fails,
                        // isPartValid is false, but unfolding and the problem updates still run.
                        bool isPartValid = this.CadPart.IsValidSheetMetalPart();
                        bool isPartGeometryInvalid = false;
                        if (isPartValid)
                        {
                            isPartValid = this.IsCadPartGeometryValid();
                            isPartGeometryInvalid = !isPartValid;
                            if (isPartGeometryInvalid)
                            {
                                TcMessageUtility.ReportStatus(23311082);
                            }
                        }

                        if (this.CadPart.HasGeometry && !isPartGeometryInvalid)
                        {
                            // The '&=' keeps an earlier failure. The part stays invalid even if
                            // unfolding succeeds.
                            isPartValid &= this.UnfoldPart(this.PDMManager); // Unfolding before the tool assignment
                        }

                        pt.Progress += 25;
                        // Tool type assignment runs only for a part that is still valid. Otherwise
                        // the result is forced to false without calling it.
                        isPartValid = isPartValid ? this.ExecuteToolTypeAssignment(true) : false;
                        this.CadPart.IsValid = isPartValid;
                        pt.Progress += 15;

                        // Problem status and unfold-strategy handling are skipped only when the
                        // geometry check itself failed.
                        if (!isPartGeometryInvalid)
                        {
                            this.UpdateProblemStatus();
                            this.HandleProblemForUnfoldStrategy();
                        }

                        // The geometry thickness update is checked only when a raw material exists
                        // and the component is present and not deleted.
                        if (this.CadPart.RawMaterial != null && this.CadPart.Component != null && !this.CadPart.Component.IsDeleted)
                        {
                            bool isUpdate = this.CadPart.IsCadPartGeometryThicknessUpdated();
                            this.HandleGeometryThicknessUpdateTask(isUpdate);
                        }

                        this.AddValidationProblem();
                        this.ValidateFormsWithProfile();
                        this.HandleValidImportPartGeometryTask();
                        // The part is committed after all validation and problem handling, and
                        // then the model is flagged to render its custom objects.
                        this.CommitCadPart();
                        this.Model.RenderCustomObject = true;
                    }
                    else
                    {
                        TcMessageUtility.ReportStatus(23311083, TeMessageType.Error,
                            thickness.ConvertToUserUnit());
                    }
                }
                catch (InvalidOperationException)
                {
                    TcMessageUtility.ReportStatus(23311084, TeMessageType.Error,
                        thickness.ConvertToUserUnit());
                }
                catch (TcThicknessChangeException)
                {
                    TcMessageUtility.ReportStatus(23311084, TeMessageType.Error,
                        thickness.ConvertToUserUnit());
                }
                catch (TcSheetPartGeometryException exception)
                {
                    // Geometry exceptions are passed to HandleGeometryException before the same
                    // status is reported.
                    this.HandleGeometryException(exception);
                    TcMessageUtility.ReportStatus(23311084, TeMessageType.Error,
                        thickness.ConvertToUserUnit());
                }
                finally
                {
                    // The CADPart node is released on every path, including success, the null
                    // raw-material branch and each caught exception.
                    this.PDMAccessor.ReleaseNode<TcCADPart>();
                }

                pt.Progress += 10; // 10% is reserved for rendering of part in UI
            }
        }
        #endregion Private methods
    }
}
