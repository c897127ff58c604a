using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.ProcessDataModel;
using System;
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// The Cad Part Update strategy class
    /// </summary>
    internal abstract class TcCadPartUpdatePropertyStrategy: TiPropertyPageViewModelStrategy
    {
        /// <summary>
        /// Every derived strategy queues its work through this shared factory.
        /// </summary>
        protected readonly TiTaskFactory mTaskFactory;

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="taskFactory">The task factory</param>
        public TcCadPartUpdatePropertyStrategy(TiTaskFactory taskFactory)
        {
            mTaskFactory = taskFactory;
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public abstract TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value);

        /// <summary>
        /// This strategy only applies edits. Asking it to show properties always throws
        /// NotSupportedException.
        /// </summary>
        public TsPropertyPageContext ShowPropertyof(TcPDMObject pdmObject)
        {
            throw new NotSupportedException();
        }
    }
}
