/*
 * Tool guide button of the sheet metal identification tool that declines converting the current
 * part and moves the shared view model on. Its enabled state depends on that view model's current
 * part.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.RepairInfrastructure;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.SMIT
{
    /// <summary>
    /// Leaves the current part unconverted: its status stays skipped and the tool moves on.
    /// </summary>
    public class TcSMITUnMarkSheetMetalCommand : TcSMITToolCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel">Underlying View-Model</param>
        public TcSMITUnMarkSheetMetalCommand(TcSMITViewModel viewModel)
            : base(viewModel)
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // MoveNext is passed true here, and the view model decides what that flag means for
            // the part being left.
            ViewModel.MoveNext(true);
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = TD.SMITUnMarkSheetMetalCommand_ToolTip;
            command.Image = TD.SMITUnMarkSheetMetalCommand_Image;
            command.Text = TD.SMITUnMarkSheetMetalCommand_Text;
            base.OnInitialize(command);
        }

        protected override void OnUpdate(Command command)
        {
            // The && order means that Current is read only after HasApplicableComponents is true.
            // A part that already has sheet metal leaves the button disabled.
            command.IsEnabled = ViewModel.HasApplicableComponents && ViewModel.Current.SheetMetal == null;
            base.OnUpdate(command);
        }
    }
}
