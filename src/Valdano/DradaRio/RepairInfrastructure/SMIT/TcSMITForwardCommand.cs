using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Commands.SMIT;

namespace Valdano.DradaRio.RepairInfrastructure.SMIT
{
    /// <summary>
    /// Command to move forward.
    /// </summary>
    public class TcSMITForwardCommand : TcSMITToolCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel">Underlying View-Model</param>
        public TcSMITForwardCommand(TcSMITViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <inheridoc />
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // Moves to next element
            ViewModel.MoveNext(true);
            // At the last part MoveNext changes nothing and returns null.
            base.OnExecute(command, context, buttonRect);
        }

        /// <inheridoc />
        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesign.Resources.BoostDesignCommands.SMITForwardCommand_ToolTip;
            command.Image = BoostDesign.Resources.BoostDesignCommands.SMITForwardCommand_Image;
            command.Text = BoostDesign.Resources.BoostDesignCommands.SMITForwardCommand_Text;
            base.OnInitialize(command);
        }

        /// <inheridoc />
        protected override void OnUpdate(Command command)
        {
            // Must have a next element in order to be enabled.
            command.IsEnabled = ViewModel.HasApplicableComponents && ViewModel.IsNextPossible;
            base.OnUpdate(command);
        }
    }
}
