/*
 * Registers two command capsules. The first is always enabled and, when run, replaces the active
 * window's tool with a new 2D geometry comparison tool; the second only supplies a command name.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using System.Drawing;
using System.Runtime.CompilerServices;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands._2DGeometryCompare
{
	public class Tc2DCompareCommand : CommandCapsule
	{
		public Tc2DCompareCommand() : base("TwoDCompareCmd")
		{
		}

		protected override void OnInitialize(Command command)
		{
			command.IsEnabled = true;
			base.OnInitialize(command);
		}

		protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
		{
			// Each execution creates a fresh comparison tool instance.
			Window.ActiveWindow.SetTool(new Tc2DGeometryCompareTool());
		}
	}

	public class Tc2DRibbonGroupCommand : CommandCapsule
	{
		public Tc2DRibbonGroupCommand() : base("TwoDRibbonGroupCmd")
		{
		}
	}
}
