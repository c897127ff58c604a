using SpaceClaim.Api.V16;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    /// <summary>
    /// Class for TcFoilRemovalSetQtyCommand
    /// </summary>
    public class TcFoilRemovalSetQtyCommand : TcFoilRemovalOptionsBaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalSetQtyCommand"/> class.
        /// </summary>
        /// <param name="commandName">The command name.</param>
        public TcFoilRemovalSetQtyCommand(string commandName)
            : base(commandName)
        {
            // nothing to do here
        }

        /// <summary>
        /// Called when initializing the command. This method is usually used to change the command's visual 
        /// properties or to subscribe to runtime notifications using command.Updating += ...
        /// </summary>
        /// <param name="command">The command currently being initialized.</param>
        protected override void OnInitialize(Command command)
        {
            // Only the text-changed event is hooked here; this command has no OnUpdate of its own,
            // so the ribbon text is not refreshed from the tool's profile data by this class.
            command.TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Called when the command is changed within the ribbon and update mine accordingly
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event <see cref="CommandTextChangedEventArgs"/>.</param>
        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            // The tool is read again on every edit because the active tool can change between
            // edits; a null tool makes the edit a no-op.
            var tool = FoilRemovalTool;

            if (tool != null)
            {
                var profileData = tool.ProfileData;
                // Text that is no whole number in the Int32 range is reported verbatim and rolled
                // back, as in the other option commands.
                if (!int.TryParse(e.NewValue, out var quantity))
                {
                    TcMessageUtility.ReportStatus(23311043, TeMessageType.Error, new[] { e.NewValue });
                    ChangeCommandText(e.OldValue);
                    return;
                }

                // The profile data is rebuilt with every other field copied over, so only the
                // quantity changes.
                var updatedSizeData = new TsFoilRemovalProfileData(profileData.Height,
                    profileData.Angle, profileData.UpperRadius, profileData.LowerRadius,
                    quantity, profileData.Orientation); 
                RegenerateFoilProfileCurves(tool, updatedSizeData);
            }
        }
    }
}
