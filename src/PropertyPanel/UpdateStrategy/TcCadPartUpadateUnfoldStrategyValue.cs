/*
 * Turns an unfold-strategy change from the property page into an "Unfold_Strategy_Change_Task"
 * that carries the parsed TeUnfoldStrategyType. TcUnfoldStrategyUpdateValueStrategy does the same
 * work.
 */
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    internal sealed class TcCadPartUpadateUnfoldStrategyValue : TcCadPartUpdatePropertyStrategy
    {
        public TcCadPartUpadateUnfoldStrategyValue(TiTaskFactory taskFactory) : base(taskFactory)
        {
        }

        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            var taskType = new TcTaskTypeIdentification("Unfold_Strategy_Change_Task");
            // NewValue is turned into text and parsed case-sensitively, by member name or by
            // number. Text that matches no TeUnfoldStrategyType member throws ArgumentException,
            // and a null NewValue throws on ToString().
            var taskParameter =
                new TcSetUnfoldStrategyTaskParam(
                    (TeUnfoldStrategyType)System.Enum.Parse(typeof(TeUnfoldStrategyType), value.NewValue.ToString()));
            TcPropertyPageUtility.CreateAndQueueTask(taskType, taskParameter, mTaskFactory);
            value.IsVerified = false;

            return null;
        }
    }
}
