using System.ComponentModel;
using System.Linq;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tools;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.MarkBend
{
	/// <summary>
	/// Command for marking mode options
	/// </summary>
	public class TcMarkBendOptionCommand : TcMarkBendToolCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TcMarkBendOptionCommand"/> class.
		/// </summary>
		/// <param name="viewModel">The tool view model.</param>
		public TcMarkBendOptionCommand(TcMarkBendToolViewModel viewModel)
			: base(viewModel)
		{
			// The subscription lasts as long as the view model, which holds a reference to this
			// command.
			ViewModel.PropertyChanged += OnViewModelPropertyChanged;
		}

		/// <summary>
		/// Initialize the command.
		/// </summary>
		/// <param name="command">The Command to initialize</param>
		protected override void OnInitialize(Command command)
		{
			command.Hint = BoostDesignCommands.MarkBendOptionCmd_ToolTip;
			command.TextChanged += OnCommandTextChanged;

			// The default is applied before the index lookup so the combo box shows the current
			// option.
			ViewModel.SetDefaultMarkBendOption();

			var options = TcMarkBendToolViewModel.MarkBendOptions.ToList();
			var index = 0;
			// An option that is not in the list falls back to the first entry.
			if (options.Contains(ViewModel.MarkOption))
			{
				index = options.IndexOf(ViewModel.MarkOption);
			}

			// The combo shows localized names, while the view model stores the invariant names at
			// the same index.
			command.ControlState = ComboBoxState.CreateFixed(TcMarkBendToolViewModel.LocalizedMarkBendOptions.ToList(), index);

			base.OnInitialize(command);
		}

		/// <summary>
		/// Handles the TextChanged event of the command.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event parameters.</param>
		private void OnCommandTextChanged(object sender, CommandTextChangedEventArgs e)
		{
			var text = e.NewValue;
			// Localized text is mapped to the invariant option by position; any other text is
			// passed through unchanged.
			if (TcMarkBendToolViewModel.LocalizedMarkBendOptions.Contains(text))
			{
				text = TcMarkBendToolViewModel.MarkBendOptions.ElementAt(TcMarkBendToolViewModel.LocalizedMarkBendOptions.ToList().IndexOf(text));
			}

			ViewModel.MarkOption = text;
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
					// The option combo is shown only in marking mode.
					Command.IsVisible = ViewModel.MarkingMode;
					break;
			}
		}
	}
}
