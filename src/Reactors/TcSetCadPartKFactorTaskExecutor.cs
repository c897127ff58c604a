/*
 * Applies a new K-factor from the task parameter to the current part. The value is stored on the
 * CAD part, which is then marked invalid, and written to the design part under a write lock. After
 * that, the problem status and validation problems are refreshed, the CAD part is committed and
 * custom object rendering is requested.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using Valdano.DradaRio.AppFW.ServiceFacade;
using Valdano.DradaRio.AppFW.UserTaskFramework.Services;
using Valdano.DradaRio.BoostDesign.BusinessLogic.ViewSource;
using Valdano.DradaRio.BoostDesign.BusinessLogic;
using Valdano.DradaRio.BoostDesign.Converters;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.CoreComponents.Interface.BendProcessDataModel;
using Valdano.DradaRio.CoreComponents.Interface.Colors;
using Valdano.DradaRio.CoreComponents.Interface.MVVMLib;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework.Tasks;
using Valdano.DradaRio.Interface.ServiceFacade;
using Valdano.DradaRio.ReactorInterface.SpaceClaim;
using Valdano.DradaRio.RuleFramework.Interface;
using Valdano.DradaRio.SpaceClaimInfra.StartupComponent;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Logging.ServiceFacade;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ProcessDataModel.BendProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.TechnologyUtility;
using SysNumerics = System.Numerics;
using TODP = Valdano.DradaRio.BendProcessDataModel.TcBendAPIAdapter;
using Color = System.Windows.Media.Color;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Boost.Resources;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.SpaceClaimInfra.ViewModel;
using Valdano.DradaRio.CoreComponents.Interface.ApplicationData; 

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("KFactor_Change_For_Part")]
    internal sealed class TcSetCadPartKFactorTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        #region Construction and Destruction

        [ImportingConstructor]
        public TcSetCadPartKFactorTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        #endregion

        #region Properties

        [UsedImplicitly]
        private TiPDMManager PDMManager { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// AdditionalParam is read with as, so it must be a TcSetCadPartKFactorTaskParam; design
        /// node data is initialized before SetKFactor uses CadPart and DesignPart.
        /// </summary>
        public void Execute(TiTask task)
        {
            TcSetCadPartKFactorTaskParam taskParam = task.AdditionalParam as TcSetCadPartKFactorTaskParam;
            InitializeDesignNodeData();

            SetKFactor(taskParam);
        }

        /// <summary>
        /// The order matters: the CAD part is updated and marked invalid first, the design part is
        /// changed only while the write lock is held, and the CAD part is committed only after the
        /// problem status and validation problem have been updated.
        /// </summary>
        private void SetKFactor(TcSetCadPartKFactorTaskParam taskParam)
        {
            CadPart.KFactor = taskParam.KFactor;
            CadPart.IsValid = false;
            // The lock taken here is released by ReleaseNode two lines later, so no other step of
            // this method runs under it.
            PDMAccessor.GetWriteLock(DesignPart);
            DesignPart.UpdateKFactor(taskParam.KFactor);
            PDMAccessor.ReleaseNode<TcDesignedPart>();
            UpdateProblemStatus();
            AddValidationProblem();
            CommitCadPart();
            // Set last, once the commit has been made.
            Model.RenderCustomObject = true;
        }
        #endregion
    }
}
