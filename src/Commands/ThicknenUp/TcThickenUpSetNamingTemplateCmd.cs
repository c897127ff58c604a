/*
 * Input field for the part naming template. Each text change is passed to the data context's
 * SetTemplateName and echoed back into the field. Each update shows the data context's current
 * PartNameTemplate, or empty text when it is null.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Input area for naming template.
    /// </summary>
    internal class TcThickenUpSetNamingTemplateCmd : TcThickenUpToolCommand
    {
        public TcThickenUpSetNamingTemplateCmd()
            : base(string.Format("DEFINE_PART_SET_NAMING_TEMPLATE_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.TextChanged += OnTextChanged;
            base.OnInitialize(command);
        }

        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            //rename part preview and save new name pattern
            ThickenUpTool.DataContext.SetTemplateName(e.NewValue);
            // Writing the submitted text back keeps the field showing what was just entered until
            // the next update reloads it from the data context.
            Command.Text = e.NewValue;
        }

        protected override void OnUpdate(Command command)
        {
            if (ThickenUpTool != null)
            {
                // A null template is shown as an empty field.
                command.Text = ThickenUpTool.DataContext.PartNameTemplate ?? string.Empty;
            }

            base.OnUpdate(command);
        }
    }
}
