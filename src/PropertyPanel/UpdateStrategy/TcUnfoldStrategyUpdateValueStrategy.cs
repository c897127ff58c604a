/*
 * Converts an unfold strategy picked on the property page into an "Unfold_Strategy_Change_Task"
 * that holds the matching TeUnfoldStrategyType. It then marks the change as not verified and
 * returns no feedback, the same work TcCadPartUpadateUnfoldStrategyValue does. Unlike the other
 * strategies here, the class is not sealed.
 */
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// The strategy update class for unfold strategy
    /// </summary>
    internal class TcUnfoldStrategyUpdateValueStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskFactory">The task factory</param>
        public TcUnfoldStrategyUpdateValueStrategy(TiTaskFactory taskFactory) : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            var taskType = new TcTaskTypeIdentification("Unfold_Strategy_Change_Task");
            // Round-trip example: a NewValue holding an enum member is written out by ToString()
            // as that member's name, and Enum.Parse turns it back into the same member. Unknown
            // text throws ArgumentException before any task is created.
            var taskParameter =
                new TcSetUnfoldStrategyTaskParam(
                    (TeUnfoldStrategyType) System.Enum.Parse(typeof (TeUnfoldStrategyType), value.NewValue.ToString()));
            TcPropertyPageUtility.CreateAndQueueTask(taskType, taskParameter, mTaskFactory);
            value.IsVerified = false;

            return null;
        }
    }
}
