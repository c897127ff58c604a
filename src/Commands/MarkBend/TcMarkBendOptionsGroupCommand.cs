using System.ComponentModel;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tools;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.MarkBend
{
	/// <summary>
	/// Class which implements the command that groups all options for the marking mode.
	/// </summary>
	public class TcMarkBendOptionsGroupCommand : TcMarkBendToolCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TcMarkBendOptionsGroupCommand"/> class.
		/// </summary>
		/// <param name="viewModel">The tool view model.</param>
		public TcMarkBendOptionsGroupCommand(TcMarkBendToolViewModel viewModel)
			: base(viewModel)
		{
			// The group follows the marking mode so all marking options show or hide together.
			ViewModel.PropertyChanged += OnViewModelPropertyChanged;
		}

		/// <summary>
		/// Initialize the command.
		/// </summary>
		/// <param name="command">The Command to initialize</param>
		protected override void OnInitialize(Command command)
		{
			command.Image = BoostDesignCommands.MarkBendOptionGroupCmd_Image;
			command.Text = BoostDesignCommands.MarkBendOptionGroupCmd_Text;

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
					// Only changes to MarkingMode affect the group; other property changes are
					// ignored.
					Command.IsVisible = ViewModel.MarkingMode;
					break;
			}
		}
	}
}
