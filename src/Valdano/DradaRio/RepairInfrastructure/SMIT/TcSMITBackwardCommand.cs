using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Commands.SMIT;

namespace Valdano.DradaRio.RepairInfrastructure.SMIT
{
    /// <summary>
    /// Command to move backwards.
    /// </summary>
    public class TcSMITBackwardCommand : TcSMITToolCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel">Underlying View-Model</param>
        public TcSMITBackwardCommand(TcSMITViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <inheridoc />
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // Makes a go back logic.
            ViewModel.MovePrevious();
            // The move happens before the base call, so whatever the base does sees the new
            // current part.
            base.OnExecute(command, context, buttonRect);
        }

        /// <inheridoc />
        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesign.Resources.BoostDesignCommands.SMITBackwardCommand_ToolTip;
            command.Image = BoostDesign.Resources.BoostDesignCommands.SMITBackwardCommand_Image;
            command.Text = BoostDesign.Resources.BoostDesignCommands.SMITBackwardCommand_Text;
            base.OnInitialize(command);
        }

        /// <inheridoc />
        protected override void OnUpdate(Command command)
        {
            // Checks that previous possibility must exist to enable command.
            command.IsEnabled = ViewModel.HasApplicableComponents && ViewModel.IsPreviousPossible;
            base.OnUpdate(command);
        }
    }
}
