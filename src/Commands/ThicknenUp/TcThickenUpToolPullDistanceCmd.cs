/*
 * Editable combo box for the pull distance, also used as the sheet thickness. When the view model
 * reports a change to Thicknesses, the command rebuilds its drop-down from the available lengths
 * in user units and shows the current Thickness. When the user types, the text is parsed as a
 * length, stored in the tool's data context and redisplayed in user units. Input that does not
 * parse is rejected with a status message, and the previous text is restored.
 */
using System.ComponentModel;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Units;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Command for pull distance / metal sheet thickness selection
    /// </summary>
    internal class TcThickenUpToolPullDistanceCmd : TcThickenUpToolCommand
    {
        public TcThickenUpToolPullDistanceCmd()
            : base(string.Format("DEFINE_PART_PULL_DISTANCE_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.TextChanged += OnTextChanged;
            base.OnInitialize(command);
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Thicknesses notification triggers a rebuild, and other property names are
            // ignored. The base class subscribes this handler when ViewModel is assigned.
            if (string.Equals(e.PropertyName, "Thicknesses"))
            {
                var textValue = ViewModel.Thickness.ConvertToUserUnit();

                //Set new command text directly, otherwise the ribbon updates most likely at the next cycle and you have to click somewhere
                // to enforce a ribbon update
                Command.Text = textValue;

                // The list entries and the shown text use the same user-unit conversion, so the
                // current thickness matches its own entry in the list.
                Command.ControlState = ComboBoxState.CreateEditable(
                    ViewModel.Thicknesses.Select(length => length.ConvertToUserUnit()).ToList(), textValue);
            }
        }

        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            TcLength editedLength;
            // Success is judged by whether editedLength is null afterwards, not by the parse
            // method's return value.
            TcLength.TryParseLength(e.NewValue, out editedLength);

            if (editedLength != null)
            {
                ThickenUpTool.DataContext.Thickness = new TcLength(editedLength.Value);
                // Redisplaying through ConvertToUserUnit replaces the typed text with the
                // converted form of the stored length.
                Command.Text = editedLength.ConvertToUserUnit();
            }
            else
            {
                Command.Text = e.OldValue;
                // The rejected input is passed as the message argument, and the previous text has
                // already been put back.
                TcMessageUtility.ReportStatus(23311043, TeMessageType.Info, new string[] { e.NewValue });
            }
        }
    }
}
