/*
 * Handles the sheet-metal task that sets a part's design tool list name, in both the design and
 * the manufacturing context. Each Execute entry first initializes the node data for its context
 * and then runs the same SetDesignToolList routine. That routine writes the name to the CAD part
 * and, under a write lock, to the designed PDM part. It then refreshes problem status, commits the
 * CAD part, pushes default tool types to the manufacturing data session and requests a re-render.
 */
using System.ComponentModel.Composition;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// The string is the task type this executor is bound to.
    /// </summary>
    [TcTaskTypeIdentification("SheetMetal_Set_DesignToolList_Task")]
    internal sealed class TcSetDesignToolListTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        [ImportingConstructor]
        public TcSetDesignToolListTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        [UsedImplicitly]
        private TiPDMManager PDMManager { get; set; }

        #region TiDesignCadTask Members

        void TiDesignCadTask.Execute(TiTask task)
        {
            var taskParam = task.AdditionalParam as TcSetDesignToolListNameTaskParam;

            // Design-node initialization runs before SetDesignToolList, which reads CadPart and
            // DesignPart from the base class.
            InitializeDesignNodeData();
            SetDesignToolList(taskParam);
        }

        #endregion

        #region TiMfgCadTask Members

        void TiMfgCadTask.Execute(TiTask task)
        {
            var taskParam = task.AdditionalParam as TcSetDesignToolListNameTaskParam;

            // The flow matches the design entry, and only the node initialization differs.
            InitializeMfgNodeData();
            SetDesignToolList(taskParam);
        }

        #endregion

        private void SetDesignToolList(TcSetDesignToolListNameTaskParam taskParam)
        {
            var designToolList = taskParam.NewToolListName;

            CadPart.DesignToolList = designToolList;

            // The part is marked invalid before the PDM update, so the problem status and
            // validation problem below are computed from that state.
            CadPart.IsValid = false;
            // The write lock covers only the single DesignPart update and is released right after
            // it.
            PDMAccessor.GetWriteLock(DesignPart);
            DesignPart.UpdateDesignToolList(designToolList);
            PDMAccessor.ReleaseNode<TcDesignedPart>();

            UpdateProblemStatus();
            AddValidationProblem();
            // The commit follows the problem updates, so the committed part carries them.
            CommitCadPart();

            (TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.AppFW.MVVM.ViewModel.TiDataSessionManager>().GetDataSession(ReactorCore.DataScope.RootPartUri, TeTechnologyContext.Manufacturing) as TiDefaultTooltypeProvider).SetDefaultToolTypes(designToolList);

            // Render is Set here because on changing Bend table the part should refresh in 3d
            Model.RenderCustomObject = true;
        }
    }
}
