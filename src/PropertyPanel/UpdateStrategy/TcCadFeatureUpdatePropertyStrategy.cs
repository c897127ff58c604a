/*
 * Base for strategies that edit cad part features, holding the PDM object, interaction resource
 * manager and task factory given at construction and leaving UpdateValue to subclasses. Subclasses
 * reach the part through CADPart and the selection through two virtual helpers that keep only bend
 * or form features.
 */
namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    using System.Collections.Generic;
    using System.Linq;

    using DradaRio.AppFW.BaseFramework;
    using DradaRio.AppFW.UIFramework;
    using DradaRio.TaskFramework;
    using ValdanoTechnologyInfra.ProcessDataModel;
    using DradaRio.ProcessDataModel;

    /// <summary>
    /// ${Base Strategy for editing cad part properties}
    /// </summary>
    internal abstract class TcCadFeatureUpdatePropertyStrategy : TiPropertyPageViewModelStrategy
    {
        /// <summary>
        /// 1. Get updated property from user
        /// 2. Run SC update routine
        /// 3. return feedback
        /// </summary>
        /// <param name="value"></param>
        /// <returns>feedback object on update success or error</returns>
        public abstract TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value);

        /// <summary>
        /// Values are stored without checks, and the private setters keep them fixed after
        /// construction.
        /// </summary>
        protected TcCadFeatureUpdatePropertyStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, TiTaskFactory taskFactory)
        {
            SelectedObject = pdmObject;
            IRM = irm;
            TaskFactory = taskFactory;
        }

        protected TcPDMObject SelectedObject { get; private set; }

        protected TiInteractionResourceManager IRM { get; private set; }

        protected TiTaskFactory TaskFactory { get; private set; }

        protected TcCADPart CADPart
        {
            get
            {
                // The part is looked up in the data scope on each access, not cached.
                return this.IRM.DataScope.GetPDMObject<TcCADPart>();
            }
        }

        public virtual IEnumerable<TcCADBendFeature> GetSelectedCadBendFeatures()
        {
            // GetSelectedObjects is called at once, but filtering runs only when the result is
            // enumerated; other object types are dropped.
            return this.IRM.GetSelectedObjects().Where(pdmObject => pdmObject is TcCADBendFeature).Select(pdmObject => pdmObject as TcCADBendFeature);
        }

        public virtual IEnumerable<TcCADFormFeature> GetSelectedCadFormFeatures()
        {
            // Same pattern as the bend query, keeping only form features.
            return this.IRM.GetSelectedObjects().Where(pdmObject => pdmObject is TcCADFormFeature).Select(pdmObject => pdmObject as TcCADFormFeature);
        }
    }
}
