using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SpaceClaimInfra.ViewManagement;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.PunchTools
{
	/// <summary>
	/// Punch tool options command.
	/// </summary>
	public class TcPunchToolOptionCommand : CommandCapsule
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">The command name.</param>
		public TcPunchToolOptionCommand(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Initializes the command.
		/// </summary>
		/// <param name="command">The command to initialize.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Code Unmodified given at Migration")]
		protected override void OnInitialize(Command command)
		{
			// Enabled at start-up; OnUpdate later narrows this to documents that support punch
			// options.
			command.IsEnabled = true;
			base.OnInitialize(command);
		}

		/// <summary>
		/// Called when the command should update.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		protected override void OnUpdate(Command command)
		{
			// Disabled by default so that no active document leaves the command unavailable.
			command.IsEnabled = false;
			var documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();

			var activeDocument = documentManager.ActiveDocument;
			if (activeDocument != null)
			{
				// Gam documents do not offer punch tool options.
				command.IsEnabled = !documentManager.IsGamDocument(activeDocument);
			}
		}
	}
}
