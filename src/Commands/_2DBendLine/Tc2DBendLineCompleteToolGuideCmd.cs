/*
 * Command for the finishing step of the 2D bend-line definition tool. It shares the tool's view
 * model, is enabled only while the view model's CanExecute allows it, and on execution hands the
 * collected line curves to the view model to receive bend-line attributes.
 */
using System;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16.Extensibility;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using ExecutionContext = SpaceClaim.Api.V16.ExecutionContext;
using Window = SpaceClaim.Api.V16.Window;
using InfrastructureImages = Valdano.DradaRio.Common.Infrastructure.Resources.Images;
using Common2DResources = Valdano.DradaRio.BoostDesign.Resources;
using Command = SpaceClaim.Api.V16.Command;

namespace Valdano.DradaRio.BoostDesign.Commands._2DBendLine
{
	internal class Tc2DBendLineCompleteToolGuideCmd: CommandCapsule
	{
		private readonly TcTwoDBendLineDefinitionToolViewModel mViewModel;
		/// <summary>
		/// A fresh Guid is appended to the command name so each instance, one per view model,
		/// registers under a distinct id.
		/// </summary>
		public Tc2DBendLineCompleteToolGuideCmd(TcTwoDBendLineDefinitionToolViewModel viewModel)
			: base(String.Format("DEFINE_2DBENDLINE_COMPLETE_CMD_{0}", Guid.NewGuid()))
		{
			mViewModel = viewModel;
		}

		protected override void OnInitialize(Command command)
		{
			command.Image = Common2DResources.BoostDesignCommands.ThickenUpToolCompleteToolGuideCmd_Image;
			command.Text = Common2DResources.BoostDesignCommands.TwoDBendLineDefinitionCompleteToolGuide_Text;
			command.Hint = Common2DResources.BoostDesignCommands.TwoDBendLineDefinitionCompleteToolGuide_ToolTip;
		}

		protected override void OnUpdate(Command command)
		{
			command.IsEnabled = mViewModel.CanExecute();
		}

		protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
		{
			// LineCurves is read once into a list so the emptiness check and the attribute call
			// see the same curves; with no curves nothing happens.
			var lines = mViewModel.LineCurves.ToList();
			if (lines.Any())
			{
				mViewModel.AddBendLineAttributes(lines);
			}
		}
	}
}
