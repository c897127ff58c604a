using System.ComponentModel;
using Valdano.DradaRio.BoostDesign.Tools;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.MarkBend
{
	/// <summary>
	/// Class which implements the command to label the option to choose a marking mode.
	/// </summary>
	public class TcMarkBendOptionLabelCommand : TcMarkBendToolCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TcMarkBendOptionLabelCommand"/> class.
		/// </summary>
		/// <param name="viewModel">The tool view model.</param>
		public TcMarkBendOptionLabelCommand(TcMarkBendToolViewModel viewModel)
			: base(viewModel)
		{
			// Keeps the label's visibility in step with the marking mode, like the option combo it
			// labels.
			ViewModel.PropertyChanged += OnViewModelPropertyChanged;
		}

		/// <summary>
		/// Initialize the command.
		/// </summary>
		/// <param name="command">The Command to initialize</param>
		protected override void OnInitialize(Command command)
		{
			// The label text is fixed and set only once.
			command.Text = Resources.BoostDesignCommands.MarkBendOptionLabelCmd_Text;

			base.OnInitialize(command);
		}

		/// <summary>
		/// Handles the PropertyChanged event of the tool view model.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event parameters.</param>
		private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;

			switch (propertyName)
			{
				case nameof(ViewModel.MarkingMode):
					// The label is hidden together with the option combo when unmarking is chosen.
					Command.IsVisible = ViewModel.MarkingMode;
					break;
			}
		}
	}
}
