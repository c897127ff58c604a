using System.ComponentModel.Composition;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.AppFW.BaseFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Task Executor Class for Change of Bend Angle Task
    /// </summary>
    [TcTaskTypeIdentification("SheetMetal_Change_Bend_Angle_Task")]
    sealed class TcSetBendAngleTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Creates a Change of Bend Angle Task Executor object
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcSetBendAngleTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// Executes the task and reacts to an change of bend angle task.
        /// </summary>
        /// <param name="task">The task object contains the parameters, which should be changed.</param>
        public void Execute(TiTask task)
        {
            // Unlike most executors here, this one fetches the part directly from the PDM accessor
            // and does not initialize node data.
            TcCADParam cadParam = task.AdditionalParam as TcCADParam;
            TcCADPart cadPart = null;
            try
            {
                // The finally block commits the part even when ChangeBendAngle throws, and the
                // exception still propagates.
                cadPart = PDMAccessor.GetPDMObject<TcCADPart>(true);
                cadPart.ChangeBendAngle(cadParam);
            }
            finally
            {
                // If fetching the part failed, there is nothing to commit.
                if (cadPart != null)
                {
                    UpdateAndCommitCadPart(cadPart);

                }
            }
        }
    }
}
