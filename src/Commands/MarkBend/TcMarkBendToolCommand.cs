using Valdano.DradaRio.BoostDesign.Tools;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.MarkBend
{
	/// <summary>
	/// The base class for all marking mode option commands to provide the tool view model.
	/// </summary>
	public class TcMarkBendToolCommand : CommandCapsule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TcMarkBendToolCommand"/> class.
		/// </summary>
		/// <param name="viewModel">The tool view model.</param>
		protected TcMarkBendToolCommand(TcMarkBendToolViewModel viewModel)
			: base(System.Guid.NewGuid().ToString())
		{
			// All mark bend commands that share one view model stay in step through it.
			ViewModel = viewModel;
		}

		/// <summary>
		/// Gets or sets the view model of the mark bend tool.
		/// </summary>
		public TcMarkBendToolViewModel ViewModel { get; set; }
	}
}
