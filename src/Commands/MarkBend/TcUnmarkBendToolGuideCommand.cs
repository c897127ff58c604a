using SystemDrawing = System.Drawing;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tools;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.MarkBend
{
	/// <summary>
	/// Class which implements the command to unmark unfoldable kinked and bended planes for the plane chosing tool.
	/// </summary>
	public class TcUnmarkBendToolGuideCommand : TcMarkBendToolCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TcUnmarkBendToolGuideCommand"/> class.
		/// </summary>
		/// <param name="viewModel">The tool view model.</param>
		public TcUnmarkBendToolGuideCommand(TcMarkBendToolViewModel viewModel)
			: base(viewModel)
		{
		}

		/// <summary>
		/// Handles the command when the user executes the command.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		/// <param name="context">The context containing the command.</param>
		/// <param name="buttonRect">The location of the button that the command came from.</param>
		protected override void OnExecute(Command command, ExecutionContext context, SystemDrawing.Rectangle buttonRect)
		{
			// Turns marking off, which hides the option group, label and combo through their
			// property handlers.
			ViewModel.MarkingMode = false;
			base.OnExecute(command, context, buttonRect);
		}

		/// <summary>
		/// Initialize the command.
		/// </summary>
		/// <param name="command">The Command to initialize</param>
		protected override void OnInitialize(Command command)
		{
			command.Hint = BoostDesignCommands.UnmarkBendToolguideCmd_ToolTip;
			command.Image = BoostDesignCommands.UnmarkBendToolguideCmd_Image;
			command.Text = BoostDesignCommands.UnmarkBendToolguideCmd_Text;

			base.OnInitialize(command);
		}

		/// <summary>
		/// Called when the command should update.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		protected override void OnUpdate(Command command)
		{
			// The inverse of the mark command's state, so exactly one of the pair appears checked.
			command.IsChecked = !ViewModel.MarkingMode;
			base.OnUpdate(command);
		}
	}
}
