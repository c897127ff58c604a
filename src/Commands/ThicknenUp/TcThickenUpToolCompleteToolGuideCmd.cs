/*
 * Button that runs the thickening operation on the current selection. Execution reports three
 * progress steps. First it pushes the active window's selection into the view model, then it calls
 * ExecuteThickenUp, and finally it clears the selection through the view model's selection
 * manager. The button is enabled only when the active window's selection contains at least one
 * object whose master is a DesignFace or a DesignCurve.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Applies the changes in ThickenupTool to create the model.
    /// </summary>
    internal class TcThickenUpToolCompleteToolGuideCmd : TcThickenUpToolCommand
    {
        public TcThickenUpToolCompleteToolGuideCmd()
            : base(string.Format("DEFINE_PART_COMPLETE_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // The tracker is sized for the three steps below, and the using block disposes it even
            // if a step throws.
            using (TcProgressTracker progress = TcProgressTracker.Create(3, 0, string.Empty))
            {
                //Refresh selection
                progress.Progress++;
                // The selection is refreshed first, so ExecuteThickenUp acts on what is selected
                // when the button is clicked.
                ViewModel.UpdateSelection(Window.ActiveWindow.ActiveContext.Selection);

                //Execute thickenup
                progress.Progress++;
                ViewModel.ExecuteThickenUp();

                //Clear selection
                progress.Progress++;
                // Clearing comes last, after the thickening has consumed the selection.
                ViewModel.SelectionManager.ClearSelection();
            }
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.ThickenUpToolCompleteToolGuideCmd_ToolTip;
            command.Image = BoostDesignCommands.ThickenUpToolCompleteToolGuideCmd_Image;
            command.Text = BoostDesignCommands.ThickenUpToolCompleteToolGuideCmd_Text;

            base.OnInitialize(command);
        }

        protected override void OnUpdate(Command command)
        {
            // The button starts disabled, so having no active window or an empty selection leaves
            // it off without another branch.
            command.IsEnabled = false;
            if (Window.ActiveWindow != null)
            {
                ICollection<IDocObject> selection = Window.ActiveWindow.ActiveContext.Selection;
                if (selection.Any())
                {
                    // Example: a selection of one body and one face enables the button; a
                    // selection of edges only does not.
                    command.IsEnabled = selection.Any(
                        docObject => docObject.Master is DesignFace || docObject.Master is DesignCurve);
                }
            }

            base.OnUpdate(command);
        }
    }
}
