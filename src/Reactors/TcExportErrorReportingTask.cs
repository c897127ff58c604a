using System.ComponentModel.Composition;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.AppFW.BaseFramework;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Task Executor Class for Export Error Reporting Task
    /// </summary>
    [TcTaskTypeIdentification("Export_Error_Reporting_Task")]
    sealed class TcExportErrorReportingTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Constructor of Export Error Reporting Task
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcExportErrorReportingTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// The task object contains the error reporting parameters.
        /// </summary>
        /// <param name="task">Task information</param>
        public void Execute(Valdano.DradaRio.TaskFramework.TiTask task)
        {
            // Node data is initialized first so that CadPart is available for the commit below.
            if (!InitializeDesignNodeData())
            {
                return;
            }
            TcExportErrorParam errorParam = task.AdditionalParam as TcExportErrorParam;
            // An empty list is passed as the first argument, so only the errors converted from the
            // export parameter are handled.
            Handle2DImportProblems(new System.Collections.Generic.List<Ts2DImportErrorInfo>(), Tc2DImportErrorElementFactory.Create2DImportErrorData(errorParam.ErrorInfos), true);
            UpdateAndCommitCadPart(CadPart);
        }
    }
}
