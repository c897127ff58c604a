/*
 * Text field for the starting number used in part naming. An edit is accepted when it is empty, or
 * when it is an integer for which TcAccuracy.CompareLengths against zero returns 1. An accepted
 * value is stored as PartNumberIndex in the tool's data context, and the name preview is
 * refreshed. Any other input puts the previous text back. Each update shows the stored index, or
 * empty text when none is set.
 */
using System;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Option to input starting count for part naming.
    /// </summary>
    internal class TcThickenUpNumberOptionCmd : TcThickenUpToolCommand
    {
        public TcThickenUpNumberOptionCmd()
            : base(string.Format("DEFINE_PART_NUMBER_OPTION_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.TextChanged += OnTextChanged;
            base.OnInitialize(command);
        }

        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            try
            {
                // Empty input counts as accepted, so clearing the field clears the index instead
                // of being rejected.
                bool isAccepted = string.IsNullOrEmpty(e.NewValue);
                if (!isAccepted)
                {
                    // Non-numeric text throws FormatException, which the catch below handles.
                    // Example: "5" parses to 5, while "abc" throws.
                    int index = Convert.ToInt32(e.NewValue);
                    // Only a comparison result of exactly 1 against zero accepts the parsed
                    // number.
                    if (1 == TcAccuracy.CompareLengths(index, 0))
                    {
                        isAccepted = true;
                    }
                }

                if (isAccepted)
                {
                    //set new part index at thickenup tool
                    ThickenUpTool.DataContext.PartNumberIndex = e.NewValue;

                    //update name preview
                    ThickenUpTool.DataContext.SetTemplateIndex();
                }
                else
                {
                    //index is not positive, restore old value
                    Command.Text = e.OldValue;
                }
            }
            catch (FormatException)
            {
                //set old value, no update of preview name

                ThickenUpTool.DataContext.PartNumberIndex = e.OldValue;
                // The field returns to its last accepted text, and SetTemplateIndex is not called,
                // so the preview keeps its previous name.
                Command.Text = e.OldValue;
            }
        }

        protected override void OnUpdate(Command command)
        {
            if (ThickenUpTool != null)
            {
                // A null index is shown as an empty field rather than leaving the text unset.
                command.Text = ThickenUpTool.DataContext.PartNumberIndex ?? string.Empty;
            }

            base.OnUpdate(command);
        }
    }
}
