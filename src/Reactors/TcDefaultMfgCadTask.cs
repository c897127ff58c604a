using System.ComponentModel.Composition;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ApplicationReactors;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.TechnologyUtility;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    ///     Default Implementation of Cad Task
    /// </summary>
    [TcTaskTypeIdentification("CAD_DEFAULT_TASK")]
    [UsedImplicitly]
    internal sealed class TcDefaultMfgCadTask : TcCadTaskExecutorBase, TiMfgCadTask
    {
        /// <summary>
        /// Created through the composition container; the PDM manager is kept for building the part
        /// and assigning the unfolded component.
        /// </summary>
        [ImportingConstructor]
        public TcDefaultMfgCadTask(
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
            // An invalid manufacturing alternative ends the task before any progress tracker or
            // lock is used.
            TcMfgAlternative mfgAlternative = PDMAccessor.GetPDMObject<TcMfgAlternative>(false);

            if (!mfgAlternative.IsValid)
            {
                return;
            }

            using (TcProgressTracker progress = TcProgressTracker.Create(hundredPercent: 100,
                zeroPercent: 0, label: CADReactorsRes.CAD_VALIDATION_IN_PROGRESS))
            {
                try
                {
                    if (InitializeMfgNodeData())
                    {
                        var bNewCADPart = true;

                        var isFailedPart = false;

                        // Rebuild only a missing or invalid part; a reused part stays valid when
                        // the later chain succeeds, because bNewCADPart stays true.
                        if (CadPart == null ||
                            !CadPart.IsValid)

                        {
                            //Cad Part build
                            bNewCADPart = BuildCadPart(PDMManager, MfgPart, out isFailedPart);
                        }

                        // 50% of the design task is done until here
                        progress.Progress += 50;

                        // A failed build skips unfold, tool assignment and problem updates but
                        // still commits below.
                        if (CadPart != null && !isFailedPart)
                        {
                            //Assigning Unfolding component
                            bNewCADPart = bNewCADPart && AssignUnfoldedComponent(PDMManager);

                            //75% of the design task is done until here
                            progress.Progress += 25;

                            //Assigning all Tool Types
                            bNewCADPart = bNewCADPart && ExecuteToolTypeAssignment(true);
                            CadPart.IsValid = bNewCADPart;

                            //Update problem status
                            UpdateProblemStatus();

                            //Add Validation Problem
                            AddValidationProblem();

                            // 90% of the design task is done until here
                            progress.Progress += 15;
                        }

                        CommitCadPart();
                    }
                }
                finally
                {
                    // Runs even if initialization or the build throws, so no write lock on the CAD
                    // part is left held.
                    PDMAccessor.ReleaseNode<TcCADPart>(); // Release the writelock if needed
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
