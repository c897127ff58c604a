/*
 * Completion button for the part-identification tool. It is enabled only while a tool is attached
 * and its data context has at least one identified part or grouped contour. Executing turns the
 * tool's profile custom objects into identified parts through the data context and then cleans the
 * tool up.
 */
using System;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Resources;
using Image = System.Drawing.Image;
using Rectangle = System.Drawing.Rectangle;

namespace Valdano.DradaRio.BoostDesign.Commands.TwoDimensionPartIdentification
{
    public class TcCompleteCmd : TcPartIdentficiationToolBaseCmd
    {
        public TcCompleteCmd()
            : base(String.Format("IDENTIFY_PART_COMPLTE_CMD_{0}", Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.IdentifyFormToolCompleteCmd_ToolTip;
            command.Image = BoostDesignCommands.ThickenUpToolCompleteToolGuideCmd_Image;
            command.Text = BoostDesignCommands.IdentifyFormToolCompleteCmd_Text;
            // Starts disabled; OnUpdate turns it on once identification has produced results.
            command.IsEnabled = false;

            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            if (PartIdentificationTool != null)
            {
                PartIdentificationTool.DataContext.CreateIdentifiedParts(PartIdentificationTool.ProfileCustomObjects);
                PartIdentificationTool.Cleanup();
            }

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            Command.IsEnabled = false;
            if (PartIdentificationTool != null)
            {
                Command.IsEnabled = PartIdentificationTool.DataContext.IdentifiedParts.Count > 0 ||
                                    PartIdentificationTool.DataContext.IdentifiedGroupedContours.Count > 0;
            }
            base.OnUpdate(command);
        }
    }
}
