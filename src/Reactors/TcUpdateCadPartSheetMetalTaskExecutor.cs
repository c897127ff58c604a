using System.ComponentModel.Composition;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.AppFW.BaseFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Task Executor Class for Update Cad part sheet metal  Task
    /// </summary>
    [TcTaskTypeIdentification("Update_Part_SheetMetal_Task")]
    sealed class TcUpdateCadPartSheetMetalTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Constructs a Update Cad part sheet metal Task Executor.
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcUpdateCadPartSheetMetalTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// Executes the Update Cad part sheet metal Task
        /// </summary>
        /// <param name="task">Update Cad part sheet metal Task</param>
        public void Execute(Valdano.DradaRio.TaskFramework.TiTask task)
        {
            TcCADParam cadParam = task.AdditionalParam as TcCADParam;

            try
            {
                InitializeDesignNodeData();
                TcCADPart cadPart = PDMAccessor.GetPDMObject<TcCADPart>(true);
                // Any nonzero value converts the part to sheet metal, and zero removes sheet
                // metal. For example, 1 and -1 both convert.
                if (cadParam.PDMPropertyInt32Value != 0)
                {
                    if (!((TcSpaceClaimPart)cadPart.CadPartGeometry.SpaceClaimCADPart).ConvertToSheetMetal())
                    {
                        // A failed conversion only sets a status message; the part is still
                        // invalidated and committed.
                        Model.SetStatusLogMessage = CadViewResources.FailureToConvertToSheetMetal;
                    }
                }
                else
                {
                    ((TcSpaceClaimPart)cadPart.CadPartGeometry.SpaceClaimCADPart).DeleteSheetMetal();
                }
                // The part is invalidated in both branches, so the validation problem is added for
                // the changed geometry.
                cadPart.IsValid = false;
                AddValidationProblem();
                // Alternative problems are removed after the validation problem is added, and
                // before the commit.
                RemoveProblemsForAlternative();
                UpdateAndCommitCadPart(cadPart);
            }
            catch (System.InvalidOperationException expcetion)
            {
                // Only InvalidOperationException is caught and logged. Other exceptions propagate,
                // and on either path the part is not committed.
                TcLogger.LogMessage(expcetion, TeLoggingLevel.Error);
            }

        }
    }
}
