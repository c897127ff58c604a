using System;
using System.ComponentModel.Composition;
using Valdano.DradaRio.ApplicationReactors;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ProcessDataModel; 
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    ///     Default Implementation of Cad Task
    /// </summary>
    [TcTaskTypeIdentification("CAD_DEFAULT_TASK")]
    [UsedImplicitly]
    internal sealed class TcDefaultDesignCadTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Created through the composition container; the PDM manager is kept for building and
        /// unfolding the CAD part, which the base constructor does not take.
        /// </summary>
        [ImportingConstructor]
        public TcDefaultDesignCadTask(
            TcReactorCore reactorCore,
            TiCADModel model,
            TcPDMAccessor pdmAccessor,
            TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        #region Methods

        public void Execute(TiTask task)
        {
            // Progress steps of 50, 25, 15 and 10 add up to the 100 set here; the 25 and 15 steps
            // are skipped when their branches do not run, so the bar can end below 100.
            using (TcProgressTracker progress = TcProgressTracker.Create(hundredPercent: 100,
                zeroPercent: 0, label: CADReactorsRes.CAD_VALIDATION_IN_PROGRESS))
            {
                TcCadPartTrackerRepo cadPartTrackerRepo =
                    TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();

                // The finally block runs even when initialization fails, so the tracker is always
                // reactivated and any CAD part write lock is released.
                try
                {
                    // Deactivate Tracker
                    cadPartTrackerRepo.Deactivate(ReactorCore.DataScope.RootPartUri);

                    // When node data cannot be initialized nothing is built or committed; only the
                    // cleanup in finally runs.
                    if (InitializeDesignNodeData())
                    {
                        var bNewCADPart = true;

                        // An existing part is rebuilt only when it is missing or marked invalid;
                        // otherwise bNewCADPart stays true, so a reused valid part stays valid
                        // when the later chain succeeds.
                        if (CadPart == null ||
                            !CadPart.IsValid)
                        {
                            //Cad Part build
                            bNewCADPart = BuildCadPart(PDMManager, DesignPart, true);
                        }

                        // 50% of the design task is done until here
                        progress.Progress += 50;

                        if (CadPart != null)
                        {
                            //Remove Attribute
                            CadPart.RemoveAttributeFromFaces();

                            // A K-factor of zero on either the CAD part or the design part counts
                            // as unset, so the factor is set again.
                            if (TcAccuracy.CompareLengths(CadPart.KFactor, 0)
                                == 0 || TcAccuracy.CompareLengths(DesignPart.KFactor, 0) == 0)
                            {
                                SetKFactor();
                            }

                            if (CadPart.Material != null)
                            {
                                SetBendTable(CadPart.Material.Name);
                            }

                            // If imported part has 2D/3D geometry outside the sketch plane then import error occurred 
                            // hence do not allow unfold step
                            bool is2DImportError = Has2DImportErrors(DesignPart);

                            /* We need this information to fire correct task events when we go to nesting. Hence we store it in process data */
                            /* For Assemblies, we use sub components to find this information and update both design and manufacturing process data */
                            if (CadPart.Component != null && !CadPart.Component.IsAssembly)
                            {
                                // Only a single non-assembly component sets the 2D flag here; for
                                // assemblies the flag is left unchanged.
                                Model.Is2DGeometry = CadPart.Component.HasOnly2DGeometry;
                            }

                            // Unfold and tool type assignment are skipped when bending failed or
                            // the import has 2D errors, so IsValid keeps its earlier value in that
                            // case.
                            if (!HandleFailedBendProblem() && !is2DImportError)
                            {
                                var bExecutePart = false;

                                //Execute Unfold operation only if the part has geometry and no problems
                                if (CadPart.HasGeometry && CadPart.IsValidSheetMetalPart())
                                {
                                    bExecutePart = UnfoldPart(PDMManager);
                                }

                                //75% of the design task is done until here
                                progress.Progress += 25;

                                //Assigning Tool Types
                                bNewCADPart = bNewCADPart && bExecutePart && ExecuteToolTypeAssignment(true);
                                CadPart.IsValid = bNewCADPart;
                            }

                            if (CadPart.RawMaterial != null &&
                                !string.IsNullOrEmpty(CadPart.MaterialName) &&
                                CadPart.RawMaterial.RawMaterialThickness != null)
                            {
                                // The design part is written only under a write lock, which is
                                // released right after the update.
                                PDMAccessor.GetWriteLock(DesignPart);
                                DesignPart.Update(CadPart.MaterialName,
                                    CadPart.RawMaterial.RawMaterialName,
                                    CadPart.RawMaterial.RawMaterialId,
                                    CadPart.RawMaterial.RawMaterialThickness.Value, DesignPart.ImportedPartThickness,
                                    false);

                                PDMAccessor.ReleaseNode<TcDesignedPart>();
                            }

                            HandleAutoConvertErrors(DesignPart);

                            //Update problem status
                            UpdateProblemStatus();

                            // 90% of the design task is done until here
                            progress.Progress += 15;
                        }

                        //Validate Exportability Errors
                        ValidateExportErrors();

                        //Add Validation Problem
                        AddValidationProblem();

                        //Handle Missing Work Piece Thickness
                        HandleProblemForUnfoldStrategy();

                        //Handle problems based on profile
                        ValidateFormsWithProfile();

                        //Handle only valid operation for Import Part Geometry Task for components with only 2D geometry
                        HandleValidImportPartGeometryTask();

                        //Update 2D export data
                        Update2DExportDataTask(task);

                        // Commits whatever state was reached, even when the CAD part is null or
                        // invalid.
                        CommitCadPart();

                        // Display thickness falls back to 0 when the part has no geometry
                        // thickness.
                        var thickness = new TcLength(0.0);
                        if (CadPart != null)
                        {
                            if (null != CadPart.GeometryThickness)
                            {
                                thickness = CadPart.GeometryThickness;
                            }

                            Model.DisplayThickness = thickness.Value;
                        }
                    }
                }
                finally
                {
                    PDMAccessor.ReleaseNode<TcCADPart>(); // Release the writelock if needed

                    // Activate Tracker
                    cadPartTrackerRepo.Activate(ReactorCore.DataScope.RootPartUri);
                }

                // 100% of the design task is done until here
                progress.Progress += 10;
            } // ProgressTracker
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Reference to the PDM Manager
        /// </summary>
        [UsedImplicitly]
        private TiPDMManager PDMManager
        {
            get;
            set;
        }

        #endregion
    }
}
