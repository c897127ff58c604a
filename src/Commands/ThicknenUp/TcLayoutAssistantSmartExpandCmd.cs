using System.Linq;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
	/// <summary>
	/// Command for execution of layout assistant smart expand.
	/// </summary>
	internal class TcLayoutAssistantSmartExpandCmd : TcLayoutAssistantToolCommand
	{
		/// <summary>
		/// Handles the command when the user clicks on the command.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		/// <param name="context">The context containing the command.</param>
		/// <param name="buttonRect">The location of the button that the command came from.</param>
		protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
		{
			base.OnExecute(command, context, buttonRect);
		}

		/// <summary>
		/// Initializes the command.
		/// </summary>
		/// <param name="command">The command to initialize</param>
		protected override void OnInitialize(Command command)
		{
			command.DisabledHint = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_DisabledToolTip;
			command.Hint = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_ToolTip;
			command.Image = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_Image;
			command.Text = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_Text;
			base.OnInitialize(command);
		}

		/// <summary>
		/// Called when the command should update.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		protected override void OnUpdate(Command command)
		{
			// Disabled without a window or a selection.
			command.IsEnabled = false;

			if (Window.ActiveWindow is not null)
			{
				var selection = Window.ActiveWindow.ActiveContext.Selection;
				if (selection.Any())
				{
					// Enabled when at least one selected object's master is a design face or
					// design curve; other objects may also be selected.
					command.IsEnabled = selection.Any(docObject => docObject.Master is DesignFace || docObject.Master is DesignCurve);
				}
			}

			base.OnUpdate(command);
		}
	}
}
