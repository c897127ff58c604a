using System;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Name of the created part in parts panel.
    /// </summary>
    internal class TcThickenUpNewPartNameCmd : TcThickenUpToolCommand
    {
        public TcThickenUpNewPartNameCmd()
            : base(string.Format("DEFINE_PART_NEW_PART_NAME_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        /// <summary>
        /// Shows the name the tool computed. Convert.ToString turns a null name into an empty
        /// string.
        /// </summary>
        protected override void OnUpdate(Command command)
        {
            if (ThickenUpTool != null)
            {
                command.Text = Convert.ToString(ThickenUpTool.DataContext.NewPartName);
            }

            //Not editable through UI, but the value is set by means of this command
            command.IsEnabled = false;
            // Runs after IsEnabled is forced off, so the field is never editable from the UI.
            base.OnUpdate(command);
        }
    }
}
