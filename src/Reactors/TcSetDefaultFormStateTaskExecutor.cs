/*
 * Applies a default form state change to the CAD part: the task's CAD parameter supplies an
 * integer, which is cast to TeFlatPatternFormState, set as the part's DefaultFormState, then
 * updated and committed.
 */
using System.ComponentModel.Composition;
using Valdano.DradaRio.BoostDesign.Interfaces;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("Default_Form_State_Value_Change_Task")]
    internal sealed class TcSetDefaultFormStateTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// MEF calls this constructor on composition, supplying all three dependencies, which pass
        /// unchanged to the base executor.
        /// </summary>
        [ImportingConstructor]
        public TcSetDefaultFormStateTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        public void Execute(TiTask task)
        {
            var cadParam = task.AdditionalParam as TcCADParam;

            InitializeDesignNodeData();
            // An explicit enum cast performs no range check, so any Int32 value is stored as is.
            var value = (TeFlatPatternFormState)cadParam.PDMPropertyInt32Value;
            CadPart.DefaultFormState = value;
            UpdateAndCommitCadPart(CadPart);
        }
    }
}
