/*
 * Editable text field that keeps the thickening tool's material name in sync in both directions.
 * User edits are written to the tool's data context, and each update copies the data context's
 * Material back into the text. Both paths do nothing when the active tool is not a thickening
 * tool.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Editable text that represents the currently selected material.
    /// </summary>
    internal class TcThickenUpApplyMaterialCmd : TcThickenUpToolCommand
    {
        /// <summary>
        /// A fresh GUID is appended to the command name so each instance registers under its own
        /// name.
        /// </summary>
        public TcThickenUpApplyMaterialCmd()
            : base(string.Format("DEFINE_PART_APPLY_MATERIAL_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.TextChanged += OnTextChanged;
            base.OnInitialize(command);
        }

        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            if (ThickenUpTool != null)
            {
                // Only a real change is stored; re-entering the same text leaves the data context
                // untouched.
                if (!e.OldValue.Equals(e.NewValue))
                {
                    ThickenUpTool.DataContext.Material = e.NewValue;
                    Command.Text = e.NewValue;
                }
            }
        }

        protected override void OnUpdate(Command command)
        {
            if (ThickenUpTool != null)
            {
                command.Text = ThickenUpTool.DataContext.Material;
            }

            base.OnUpdate(command);
        }
    }
}
