using System.ComponentModel.Composition;

using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter;


namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// This class is responsible to handle pre bend angle task.
    /// </summary>
    [TcTaskTypeIdentification("SheetMetal_Change_Pre_Bend_Angle_Task")]
    internal sealed class TcSetPreBendAngleTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the TcSetPreBendAngleTaskExecutor class.
        /// Constructor
        /// </summary>
        /// <param name="reactorCore"></param>
        /// <param name="model"></param>
        /// <param name="pdmAccessor"></param>
        [ImportingConstructor]
        public TcSetPreBendAngleTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor) : base(reactorCore, model, pdmAccessor)
        {
        }
        #endregion

        #region methods
        /// <summary>
        /// Handle the set pre bend angle task.
        /// </summary>
        /// <param name="task"></param>
        void TiDesignCadTask.Execute(TiTask task)
        {
            // The "as" cast gives null when AdditionalParam is missing or not a TcCADParam, and
            // that null is passed on to SetPreBendAngle as it is.
            TcCADParam param = task.AdditionalParam as TcCADParam;
            this.SetPreBendAngle(param);
        }

        /// <summary>
        /// change the pre bend angle.
        /// </summary>
        /// <param name="task"></param>
        void TiMfgCadTask.Execute(TiTask task)
        {
            // The manufacturing entry point mirrors the design one, so both task kinds reach the
            // same SetPreBendAngle path. A change made to one Execute method should be made to the
            // other as well.
            TcCADParam param = task.AdditionalParam as TcCADParam;
            // The angle change is applied, then the part is updated and committed.
            this.SetPreBendAngle(param);
        }

        /// <summary>
        /// SetPreBendAngle
        /// </summary>
        /// <param name="cadParam">reference to TcCADParam</param>
        private void SetPreBendAngle(TcCADParam cadParam)
        {
            // Check previous and get pdm object.
            TcCADPart cadPart = this.PDMAccessor.GetPDMObject<TcCADPart>(true);

            // Call the extension method of TcCADPart class to change pre bend angle
            cadPart.ChangePreBendAngle(cadParam);

            //call base method
            this.UpdateAndCommitCadPart(cadPart);
        }

        #endregion
    }
}
