#region using ...

using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.PropertyPanel.ShowStrategy;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;

#endregion

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.Handlers
{
    /// <summary>
    /// TiPropertyPageHandler initializer for PdmObject of type TcCADPart
    /// it just applies strategies to PdmObject
    /// </summary>
    internal class TcApplicationPropertyHandler : TiPropertyPageHandler
    {
        private readonly TiInteractionResourceManager mIrm;
        private readonly TiTaskFactory mTaskFactory;

        public TcApplicationPropertyHandler(TiInteractionResourceManager irm, TiTaskFactory taskFactory)
        {
            mIrm = irm;
            mTaskFactory = taskFactory;
            // Starts as true so the first request is treated as a changed PDM object.
            IsPdmChanged = true;
        }

        /// <summary>
        /// Gets the update strategy.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public TiPropertyPageViewModelStrategy GetUpdateStrategy(string propertyName)
        {
            // No property of this handler is editable through an update strategy; callers receive
            // null for every property name.
            return null;
        }

        /// <summary>
        /// Gets the show strategy.
        /// <param name="selectedDocObjCollection">The selected document object collection.</param>
        /// <param name="eventArgs">Event arguments.</param>
        /// </summary>
        public TiPropertyPageViewModelStrategy GetShowStrategy(IEnumerable<TcPDMObject> selectedDocObjCollection, TcSelectionEventArgs eventArgs)
        {
            // Every selection gets a fresh show strategy built from the handler's resource manager
            // and task factory.
            return new TcApplicationShowPropertyStrategy(mIrm, mTaskFactory, selectedDocObjCollection);
        }

        /// <summary>
        /// Gets the pdm object.
        /// </summary>
        /// <value>
        /// The pdm object.
        /// </value>
        public TcPDMObject SelectedPdmObject { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is pdm changed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is pdm changed; otherwise, <c>false</c>.
        /// </value>
        public bool IsPdmChanged { get; set; }
    }
}
