namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    using SpaceClaim.Api.V16;

    using Valdano.DradaRio.AppFW.BaseFramework.Units;
    using Valdano.DradaRio.BoostDesign.Tools;
    using Valdano.DradaRio.Common.Infrastructure.Logging;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;
    using Valdano.DradaRio.SystemFW.Helper;

    /// <summary>
    /// Defines the command implementation that will be used on the ribbon to update the height of the foil removal contour.
    /// </summary>
    public class TcFoilRemovalSetHeightCommand : TcFoilRemovalOptionsBaseCommand
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalSetHeightCommand"/> class.
        /// </summary>
        /// <param name="commandName">
        /// The command name.
        /// </param>
        public TcFoilRemovalSetHeightCommand(string commandName)
            : base(commandName)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Called when the command is updated.
        /// </summary>
        /// <param name="command">
        /// The command being updated.
        /// </param>
        protected override void OnUpdate(Command command)
        {
            // Refreshes the shown height from the profile data on each update, in user units.
            var foilRemovalTool = FoilRemovalTool;
            if (foilRemovalTool != null)
            {
                // Set the default by fetching the initial value from the profile data
                TsFoilRemovalProfileData profileData = foilRemovalTool.ProfileData;
                TcLength height = new TcLength(profileData.Height);
                command.Text = height.ConvertToUserUnit();
            }
        }
      
        /// <summary>
        /// Called when the command is first initialized.
        /// </summary>
        /// <param name="command">
        /// The command being initialized.
        /// </param>
        protected override void OnInitialize(Command command)
        {
            command.TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            // Update the tool default value
            var foilRemovalTool = FoilRemovalTool;
            if (foilRemovalTool != null)
            {
                // The parse result is judged by the out value being null, not by the return value.
                TcLength.TryParseLength(e.NewValue, out var height);
                if (height != null)
                {
                    // Height is limited to 0.005–0.04, which is 5–40 mm if the base unit is
                    // metres.
                    if (Validate(height.Value, 0.005, 0.04))
                    {
                        // The text is rewritten in normalized user-unit form before the profile is
                        // rebuilt.
                        Command.Text = height.ConvertToUserUnit();
                        TsFoilRemovalProfileData oldProfileData = foilRemovalTool.ProfileData;
                        TsFoilRemovalProfileData newProfileData = new TsFoilRemovalProfileData(
                            height.Value,
                            oldProfileData.Angle,
                            oldProfileData.UpperRadius,
                            oldProfileData.LowerRadius,
                            oldProfileData.Quantity,
                            oldProfileData.Orientation);

                        RegenerateFoilProfileCurves(foilRemovalTool, newProfileData);
                    }
                    else
                    {
                        // Error
                        TcMessageUtility.ReportStatus(
                            23311042,
                            TeMessageType.Err,
                            new[] { height.ConvertToUserUnit(), new TcLength(0.005).ConvertToUserUnit(), new TcLength(0.04).ConvertToUserUnit() });

                        // Restores the last accepted text after the rejected entry.
                        ChangeCommandText(e.OldValue);
                    }
                }
                else
                {
                    // Error no valid string
                    TcMessageUtility.ReportStatus(
                        23311043,
                        TeMessageType.Err,
                        new[] { e.NewValue });
                    ChangeCommandText(e.OldValue);
                }
            }
        }

        #endregion
    }
}
