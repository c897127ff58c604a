using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.PunchTools
{
	/// <summary>
	/// Label of the punch entry in the default tool types group; it has no action.
	/// </summary>
	public class TcPunchLabelItemCommand : CommandCapsule
	{
		public TcPunchLabelItemCommand()
			: base("PunchLabelItemCommand")
		{
		}
	}
}
