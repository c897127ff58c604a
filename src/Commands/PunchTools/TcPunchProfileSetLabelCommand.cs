using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands.PunchTools
{
	/// <summary>
	/// Label in the punch creation tool options, such as the orientation label; it is enabled only
	/// while the punch creation tool is active.
	/// </summary>
	public class TcPunchProfileSetLabelCommand : CommandCapsule
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">The command name.</param>
		public TcPunchProfileSetLabelCommand(string name)
			: base(name)
		{
		}

		protected override void OnUpdate(Command command)
		{
			var window = Window.ActiveWindow;
			command.IsEnabled = window != null && window.ActiveTool is TcPunchCreationTool;
		}
	}
}
