/*
 * Picks the strategy object for a property of the selected PDM object: an update strategy chosen
 * by property name, or a show strategy that builds what the property panel displays for the
 * current selection. The constructor stores the interaction resource manager and task factory, and
 * every strategy created here receives both. Update strategies are built from SelectedPdmObject as
 * it is when GetUpdateStrategy is called, so the caller must set that property first; strategies
 * built earlier keep the object they were given. IsPdmChanged starts as true and is otherwise only
 * stored and returned.
 */
#region using

using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.PropertyPanel.ShowStrategy;
using Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.LaPuProcessingInfra.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

#endregion

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.Handlers
{
    /// <summary>
    /// TiPropertyPageHandler initializer for PdmObject of type TcFlangeFormBendFeature
    /// it just applies strategies to PdmObject
    /// </summary>
    internal class TcCadFeaturePropertyHandler : TiPropertyPageHandler
    {
        private readonly TiInteractionResourceManager mIrm;
        private readonly TiTaskFactory mTaskFactory;

        /// <summary>
        /// Both arguments are stored unchecked and handed unchanged to every strategy this handler
        /// creates.
        /// </summary>
        public TcCadFeaturePropertyHandler(TiInteractionResourceManager irm, TiTaskFactory taskFactory)
        {
            mIrm = irm;
            mTaskFactory = taskFactory;
            IsPdmChanged = true;
        }

        /// <summary>
        /// Gets the update strategy.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>TiPropertyPageViewModelStrategy for the specific property</returns>
        public TiPropertyPageViewModelStrategy GetUpdateStrategy(string propertyName)
        {
            // Stays null for any property name not listed below, so callers get null for
            // unsupported properties.
            TiPropertyPageViewModelStrategy cadFeatureStrategy = null;
            // String cases are matched exactly and case-sensitively, so "bendRadius" falls through
            // and returns null; a null name also matches no case and returns null.
            switch (propertyName)
            {
                case "BendMethod":
                    // Every case passes the same three values, so each strategy works on the
                    // object set in SelectedPdmObject at this moment; if it is still null, null is
                    // what the strategy receives.
                    cadFeatureStrategy = new TcBendingMethodUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;
                    
                case "FeatureProcessStatus":
                    cadFeatureStrategy = new TcProcessStatusUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "BendAllowance":
                    cadFeatureStrategy = new TcBendAllowanceUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "BendDeduction":
                    cadFeatureStrategy = new TcBendDeductionUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "BendRadius":
                    cadFeatureStrategy = new TcBendRadiusUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "BendSteps":
                    cadFeatureStrategy = new TcBendStepsUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "PreBendAngle":
                    cadFeatureStrategy = new TcPreBendAngleUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "FormToolType":
                    cadFeatureStrategy = new TcFormToolTypeUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "FormToolId":
                    cadFeatureStrategy = new TcFormToolIdUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "UnfoldStrategyType":
                    cadFeatureStrategy = new TcUnfoldStrategyUpdateValueCadFeatureStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "WorkStep":
                    cadFeatureStrategy = new TcWorkStepUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;

                case "KFactor":
                    cadFeatureStrategy = new TcKFactorUpdateValueStrategy(SelectedPdmObject, mIrm,
                        mTaskFactory);
                    break;

                case "FormAlternativeText":
                    cadFeatureStrategy = new TcFormAlternativeTextUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;
				
                case "BendAngle":
                    cadFeatureStrategy = new TcBendAngleUpdateValueStrategy(SelectedPdmObject, mIrm, mTaskFactory);
                    break;
            }
            // Exactly one new strategy instance per call, with no caching, so each call is
            // independent of earlier ones.
            return cadFeatureStrategy;
        }
		
        /// <summary>
        /// Gets the show strategy.
        /// </summary>
        /// <param name="selectedDocObjCollection">The selected document object collection.</param>
        /// <param name="eventArgs">Event arguments.</param>
        public TiPropertyPageViewModelStrategy GetShowStrategy(IEnumerable<TcPDMObject> selectedDocObjCollection, TcSelectionEventArgs eventArgs)
        {
            // The show strategy gets the whole selection, not SelectedPdmObject, and ignores
            // nothing here but eventArgs, which is not passed on.
            return new TcCadFeatureShowPropertyStrategy(mIrm, mTaskFactory, selectedDocObjCollection);
        }

        /// <summary>
        /// Gets the selected PDM object.
        /// </summary>
        /// <value>
        /// The selected PDM object.
        /// </value>
        public TcPDMObject SelectedPdmObject { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is PDM changed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is PDM changed; otherwise, <c>false</c>.
        /// </value>
        public bool IsPdmChanged { get; set; }
    }
}
