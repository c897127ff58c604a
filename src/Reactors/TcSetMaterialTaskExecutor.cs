/*
 * Assigns a material, and a raw material when one can be built, to the current CAD part for both
 * design and manufacturing tasks. Both Execute entry points read the task's AdditionalParam as a
 * TcCADParam, initialize their node data and then call SetMaterial; the design path also suspends
 * part tracking for the root part and refreshes the 2D export plane. SetMaterial resolves the
 * thickness and material name, builds the raw material and assigns it to CadPart. It then writes
 * the outcome into the designed part under a PDM write lock, unfolds and validates the geometry
 * when possible, and commits the part. Failures in the material steps are logged, and the later
 * steps still run.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.BoostDesign.CADPartBuilder;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Interface;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter.Plugin;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("SheetMetal_AssignMaterial")]
    internal sealed class TcSetMaterialTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        /// <summary>
        /// MEF builds this executor through this constructor and supplies the four imported parts;
        /// the first three go to the base class.
        /// </summary>
        [ImportingConstructor]
        public TcSetMaterialTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        [UsedImplicitly]
        private TiPDMManager PDMManager { get; set; }

        #region TiDesignCadTask Members

        void TiDesignCadTask.Execute(TiTask task)
        {
            // SetMaterial reads this parameter without a null check, so it must be a TcCADParam.
            var taskParam = task.AdditionalParam as TcCADParam;

            InitializeDesignNodeData();

            var cadPartTrackerRepo = TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();

            // Part tracking for the root part is switched off while the material and the 2D export
            // plane change, then switched back on. The Activate call runs even after an exception
            // in between.
            cadPartTrackerRepo.Deactivate(ReactorCore.DataScope.RootPartUri);
            try
            {
                SetMaterial(taskParam);
                CadPart?.ValidateAndUpdate2DExportPlane();
            }
            finally
            {
                cadPartTrackerRepo.Activate(ReactorCore.DataScope.RootPartUri);
            }
        }

        #endregion

        #region TiMfgCadTask Members

        /// <summary>
        /// Unlike the design path, this path leaves part tracking active and does not touch the 2D
        /// export plane.
        /// </summary>
        void TiMfgCadTask.Execute(TiTask task)
        {
            var taskParam = task.AdditionalParam as TcCADParam;

            InitializeMfgNodeData();
            SetMaterial(taskParam);
        }

        #endregion

        private void SetMaterial(TcCADParam taskParam)
        {
            // This default result, with ImportedDXF state and no output, is what HandleResults
            // receives if an exception is caught before the builder returns.
            var result = new TcResult<TsResultInfo, TcRawMaterial>(new TsResultInfo(TeCADErrorType.InvalidOperation, TeCADPartState.ImportedDXF), null);

            try
            {
                // A parameter thickness of exactly 0 means the part's own thickness is used: 0
                // takes CadPart.GetThickness().Value, while 2.5 stays 2.5.
                var thickness = taskParam.RawMaterailThickness.Equals(0d) ? CadPart.GetThickness().Value : taskParam.RawMaterailThickness;
                // The map is searched by value for the PDM property string, and the matching key
                // becomes the material name. When nothing matches, First throws
                // InvalidOperationException, which the catch below logs as critical.
                var materialName = TcUnityHelper.ResolveInterface<TiMaterialUtilityFacade>("DataProviders", TeConfiguration.Production).AllExternalMaterialNameMap().First(mat => mat.Value.Equals(taskParam.PDMPropertyStringValue)).Key;
                var rawMaterialInfo = new TsMaterilaInfo()
                {
                    MaterialName         = materialName,
                    RawMaterialId        = taskParam.RawMaterialId,
                    RawMaterialName      = taskParam.RawMaterialName,
                    PartThickness        = thickness,
                    DisplayMaterialAssignedMsg = true,
                    DisplayThicknessAssignedMsg = false
                };

                result = new TcRawMaterialBuilder(new TcMaterialProviderFactory())
                                .Build(rawMaterialInfo, true, true);

                TcMaterial material = null;
                // When the builder yields no raw material but a name was resolved, a plain
                // material is created, so the part still gets a material without raw material
                // data.
                if (result.Output == null && string.IsNullOrEmpty(materialName) == false)
                {
                    material = Utilities.TcMaterialCreator.CreateMaterial(materialName);
                }

                CadPart.AssignMaterial(result.Output, material);
            }
            catch (TcThicknessChangeException exception)
            {
                TcLogger.LogMessage(exception, TeLoggingLevel.Critical);
            }
            catch (InvalidOperationException exception)
            {
                TcLogger.LogMessage(exception, TeLoggingLevel.Critical);
            }
            catch (TcServiceFacadeUtilityException exception)
            {
                TcMessageUtility.LogMessageInEnglish(23310009, TeLoggingLevel.Error, exception);
                TcMessageUtility.ReportStatus(23311144, TeMessageType.Error, taskParam.PDMPropertyStringValue, exception.Message);
            }

            // HandleResults runs on every call, whether or not one of the exceptions above was
            // caught.
            HandleResults(result.Result, result.Output);

            // UpdateProblems passes the MaterialMissing and MaterialInvalid states to
            // HandleResults and may start a geometry thickness update.
            if (result.Result.ResultState == TeCADPartState.ThicknessChanged)
            {
                UpdateProblems(result);
            }

            if (CadPart.Material != null)
            {
                SetBendTable(CadPart.Material.Name);
                RemoveMaterialMissingProblem();

                // With a material but no raw material, the designed part stores only the material
                // name, with an empty raw material name and zero id and thickness, and goes back
                // to Designing state.
                if (CadPart.RawMaterial == null)
                {
                    PDMAccessor.GetWriteLock(DesignPart);
                    DesignPart.Update(CadPart.Material.Name, string.Empty, 0, 0, 0, false);
                    DesignPart.UpdateDesignedPartState(TeDesignedPartState.Designing);
                    PDMAccessor.ReleaseNode<TcDesignedPart>();
                }
            }

            // With a raw material, the designed part also records its name, id and thickness; the
            // block above is skipped in that case, so the part is updated only once.
            if (CadPart.RawMaterial != null)
            {
                RemoveMaterialMissingProblem();
                PDMAccessor.GetWriteLock(DesignPart);
                DesignPart.Update(CadPart.MaterialName, CadPart.RawMaterial.RawMaterialName, CadPart.RawMaterial.RawMaterialId, CadPart.RawMaterial.RawMaterialThickness.Value, 0, false);
                PDMAccessor.ReleaseNode<TcDesignedPart>();
            }

            // Unfolding needs both a raw material and geometry. Because && short-circuits, tool
            // type assignment runs only when unfolding succeeded, and the part is valid only if
            // both succeed.
            if (CadPart.RawMaterial != null && CadPart.HasGeometry)
            {
                var isUnfolded = UnfoldPart(PDMManager);
                CadPart.IsValid            = isUnfolded && ExecuteToolTypeAssignment(true);
                CadPart.UpdateRevision();
                UpdateProblemStatus();
            }

            // These problem checks run on every call, whatever the material outcome, and
            // CommitCadPart comes after all of them.
            AddValidationProblem();
            HandleProblemForUnfoldStrategy();
            ValidateFormsWithProfile();
            HandleValidImportPartGeometryTask();
            CommitCadPart();

            Model.RenderCustomObject = true;
        }

        private void UpdateProblems(TcResult<TsResultInfo, TcRawMaterial> materialResult)
        {
            var problemInformation = new TsResultInfo(TeCADErrorType.InvalidOperation, TeCADPartState.MaterialMissing);
            HandleResults(problemInformation, materialResult.Output);

            problemInformation = new TsResultInfo(TeCADErrorType.InvalidOperation, TeCADPartState.MaterialInvalid);
            HandleResults(problemInformation, materialResult.Output);

            // The geometry thickness check runs only for a part with a raw material whose
            // component exists and is not deleted.
            if (CadPart.RawMaterial != null && CadPart.Component != null && CadPart.Component.IsDeleted == false)
            {
                var thickness = TcCADPartExtensions.IsCadPartGeometryThicknessUpdated(CadPart);
                HandleGeometryThicknessUpdateTask(thickness);
            }
        }
    }
}
