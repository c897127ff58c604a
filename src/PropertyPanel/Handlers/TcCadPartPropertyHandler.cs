/*
 * Maps the name of an edited cad part property to the update strategy that queues the matching
 * change. It also supplies the show strategy that fills the page for the selected objects. The
 * interaction resource manager and task factory are injected once and shared. Update strategies
 * get only the task factory; the show strategy gets both plus the selection. SelectedPdmObject and
 * IsPdmChanged are plain settable state that callers read and write.
 */
namespace Valdano.DradaRio.BoostDesign.PropertyPanel.Handlers
{
    using System.Collections.Generic;

    using DradaRio.AppFW.BaseFramework;
    using DradaRio.AppFW.BaseFramework.Selection;

    using DradaRio.AppFW.UIFramework;

    using DradaRio.BoostDesign.PropertyPanel.ShowStrategy;
    using DradaRio.BoostDesign.PropertyPanel.UpdateStrategy;

    using DradaRio.ProcessDataModel;

    using DradaRio.TaskFramework;
    /// <summary>
    /// ${Base route handler for cad part}
    /// </summary>
    internal class TcCadPartPropertyHandler : TiPropertyPageHandler
    {
        /// <summary>
        /// The irm
        /// </summary>
        private readonly TiInteractionResourceManager mIrm;

        /// <summary>
        /// The m task factory
        /// </summary>
        private readonly TiTaskFactory mTaskFactory;

        /// <summary>
        /// Neither dependency is checked here; whatever is passed, including null, is stored and
        /// later handed to every strategy this handler creates.
        /// </summary>
        public TcCadPartPropertyHandler(TiInteractionResourceManager irm, TiTaskFactory taskFactory)
        {
            mIrm = irm;
            mTaskFactory = taskFactory;
            // Starts true; nothing in this class changes it afterwards, so any later value comes
            // through the public setter.
            IsPdmChanged = true;
        }

        /// <summary>
        /// Create mapping of document properties to be updated on SC
        /// </summary>
        public TiPropertyPageViewModelStrategy GetUpdateStrategy(string propertyName)
        {
            // Stays null for any name the switch does not list, so a property such as "Thickness"
            // makes the method return null.
            TiPropertyPageViewModelStrategy strategy = null;
            // String switch cases compare ordinally and case-sensitively, so "kfactor" does not
            // match "KFactor".
            switch (propertyName)
            {
                case "MaterialName":
                    strategy = new TcMaterialNameUpdateValueStrategy(mTaskFactory);
                    break;
                case "MaterialThickness":
                    strategy = new TcMaterialThicknessUpdateValueStrategy(mTaskFactory);
                    break;
                case "RawMaterialName":
                    strategy = new TcRawMaterialUpdatePropertyStrategy(mTaskFactory);
                    break;
                case "DesignToolList":
                    strategy = new TcDesignToolListUpdateValueStrategy(mTaskFactory);
                    break;
                case "DefaultFormState":
                    strategy = new TcDefaultFormStateUpdateValueStrategy(mTaskFactory);
                    break;
                case "ExportGeometryType":
                    strategy = new TcExportGeometryTypeUpdateValueStrategy(mTaskFactory);
                    break;
                case "UnfoldStrategy":
                    strategy = new TcUnfoldStrategyUpdateValueStrategy(mTaskFactory);
                    break;
                case "KFactor":
                    strategy = new TcCadPartKFactorUpdateValueStrategy(mTaskFactory);
                    break;
                case "AssemblyProcessState":
                    strategy = new TcAssemblyProcessStateUpdateStrategy(mTaskFactory);
                    break;
                // Both notch names share one strategy type, which reads the property name itself
                // to pick the type or option task.
                case "NotchReplacementType":
                case "NotchReplacementOption":
                    strategy = new TcNotchReplacementUpdateStrategy(mTaskFactory);
                    break;
                case "IsSheetMetal":
                    strategy = new TcCadPartSheetMetalUpdateValueStrategy(mTaskFactory);
                    break;
            }

            // A new strategy is created on every call; none is cached between edits.
            return strategy;
        }

        public TiPropertyPageViewModelStrategy GetShowStrategy(IEnumerable<TcPDMObject> selectedDocObjCollection, TcSelectionEventArgs eventArgs)
        {
            // Builds a fresh show strategy on every call, passing the selection through with both
            // stored dependencies.
            return new TcCadPartShowPropertyStrategy(mIrm, mTaskFactory, selectedDocObjCollection);
        }

        public TcPDMObject SelectedPdmObject { get; set; }

        public bool IsPdmChanged { get; set; }
    }
}
