/*
 * Defines a task whose display name and description are looked up in the CADTasks resource table,
 * using the strings held in its task info as keys. It also defines a factory that builds this task
 * for both creation paths. The public path builds the task without a token and takes the default
 * checkpointable setting. The protected path passes every argument through to the matching
 * constructor.
 */
using System.Text;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.WorkFlowController;

namespace Valdano.DradaRio.BoostDesign.Tasks
{
    public class TcCadTask : TcTask
    {
        #region Constructor

        public TcCadTask(TiTaskInfo taskInfo, TcTaskParam taskParams, bool isCheckpointable = true)
            : base(taskInfo, taskParams, isCheckpointable)
        {
        }

        public TcCadTask(TiTaskInfo taskInfo, TcTaskParam taskParams, TiTaskToken taskToken, bool isCheckpointable = true)
            : base(taskInfo, taskParams, taskToken, isCheckpointable)
        {
        }

        #endregion

        #region Properties

        public override string DisplayName
        {
            // TaskInfo.DisplayName serves as a resource key rather than shown text; if the key is
            // absent, ResourceManager.GetString returns null.
            get { return Resources.CADTasks.ResourceManager.GetString(this.TaskInfo.DisplayName); }
        }

        public override string Description
        {
            get { return Resources.CADTasks.ResourceManager.GetString(this.TaskInfo.Description); }
        }

        #endregion
    }

    public class TcCadTaskFactory : TcTaskFactory
    {
        public TcCadTaskFactory(TcWorkflowController workflowController, TiTaskTypeRepository taskTypeRepository)
            : base(workflowController, taskTypeRepository)
        {
        }

        public override TiTask CreateTask(TiTaskInfo taskInfo, TcTaskParam additionalParam)
        {
            // No token is passed here, so the task is created checkpointable.
            return new TcCadTask(taskInfo, additionalParam);
        }

        protected override TiTask CreateTask(TiTaskInfo taskInfo, TcTaskParam taskParams, TiTaskToken taskToken, bool isCheckpointable = true)
        {
            // The token and checkpoint flag from the caller are forwarded unchanged.
            return new TcCadTask(taskInfo, taskParams, taskToken, isCheckpointable);
        }
    }
}
