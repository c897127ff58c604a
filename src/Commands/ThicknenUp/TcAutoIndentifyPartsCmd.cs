using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
	/// <summary>
	/// Command for executing the part identification tool.
	/// </summary>
	public class TcAutoIndentifyPartsCmd : TcLaPuProcessingBaseCommand
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public TcAutoIndentifyPartsCmd()
			: base("AutoIdentifyCmd")
		{ }

		/// <summary>
		/// Handles the command when the user clicks on auto identify parts.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		/// <param name="context">The context containing the command.</param>
		/// <param name="buttonRect">The location of the button that the command came from.</param>
		protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
		{
			// ActiveWindow is assumed present because OnUpdate enables the command only for a
			// window with a saved document.
			Window.ActiveWindow.SetTool(new TcPartIdentificationTool(this, InteractionMode.Solid));
			base.OnExecute(command, context, buttonRect);
		}

		/// <summary>
		/// Called when the command should update.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		protected override void OnUpdate(Command command)
		{
			// Default is to disable. Enable only object exists and is eligible.
			command.IsEnabled = false;

			var window = Window.ActiveWindow;
			// Unsaved documents with no path and documents without a main part keep the command
			// disabled.
			if (string.IsNullOrWhiteSpace(window?.Document?.Path) || window.Document.MainPart == null)
			{
				return;
			}

			// Enabled only when the main part contains 2D sketches to identify parts from.
			command.IsEnabled = window.Document.MainPart.Has2DSketches();
		}
	}
}
