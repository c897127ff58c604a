/*
 * Ribbon command that starts 2D bend-line definition. It is always enabled, and each run builds a
 * new view model and a new definition tool on the active window, so no view model state carries
 * over between runs.
 */
using System.Drawing;
using SpaceClaim.Api.V16.Extensibility;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.Common.Infrastructure.Exceptions;
using Valdano.DradaRio.Common.Infrastructure.Resources;
using Valdano.DradaRio.SpaceClaimAppFwWrappers;
using Valdano.DradaRio.SystemFW;
using ExecutionContext = SpaceClaim.Api.V16.ExecutionContext;
using Window = SpaceClaim.Api.V16.Window;
using Command = SpaceClaim.Api.V16.Command;
using ApplicationTool = Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands._2DBendLine
{
	internal class TcTwoDBendLineDefinitionCommand: CommandCapsule
	{
		public TcTwoDBendLineDefinitionCommand() : base("TwoDBendLineDefinitionCommand")
		{
		}

		protected override void OnInitialize(Command command)
		{
			// Only the image is assigned in this class; text and hint are not set here.
			command.Image = (Image)ApplicationTool.BoostDesignCommands.BendLine_Definition_Image;
			base.OnInitialize(command);
		}

		protected override void OnUpdate(Command command)
		{
			command.IsEnabled = true;
		}

		protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
		{
			var viewModel = new TcTwoDBendLineDefinitionToolViewModel();
			// The command passes itself to the tool together with the freshly created view model.
			Window.ActiveWindow.SetTool(new TcTwoDBendLineDefinitionTool(this, viewModel));
		}
	}
}
