using SystemDrawing = System.Drawing;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tools;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.MarkBend
{
	/// <summary>
	/// Class which implements the command to choose the marking mode for the plane chosing tool.
	/// </summary>
	public class TcMarkBendToolGuideCommand : TcMarkBendToolCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TcMarkBendToolGuideCommand"/> class.
		/// </summary>
		/// <param name="viewModel">The tool view model.</param>
		public TcMarkBendToolGuideCommand(TcMarkBendToolViewModel viewModel)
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
			// Selecting guide mode turns marking on; the unmark command turns it off, so the two
			// act as a radio pair.
			ViewModel.MarkingMode = true;
			base.OnExecute(command, context, buttonRect);
		}

		/// <summary>
		/// Initialize the command.
		/// </summary>
		/// <param name="command">The Command to initialize</param>
		protected override void OnInitialize(Command command)
		{
			command.Hint = BoostDesignCommands.MarkBendToolguideCmd_ToolTip;
			command.Image = BoostDesignCommands.MarkBendToolguideCmd_Image;
			command.Text = BoostDesignCommands.MarkBendToolguideCmd_Text;

			base.OnInitialize(command);
		}

		/// <summary>
		/// Called when the command should update.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		protected override void OnUpdate(Command command)
		{
			// Checked exactly when the unmark command is unchecked.
			command.IsChecked = ViewModel.MarkingMode;
			base.OnUpdate(command);
		}
	}
}
