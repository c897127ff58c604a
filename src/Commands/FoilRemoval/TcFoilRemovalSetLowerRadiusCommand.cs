namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    using SpaceClaim.Api.V16;

    using Valdano.DradaRio.AppFW.BaseFramework.Units;
    using Valdano.DradaRio.BoostDesign.Tools;
    using Valdano.DradaRio.Common.Infrastructure.Logging;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;
    using Valdano.DradaRio.SystemFW.Helper;

    /// <summary>
    /// Defines the command implementation that will be used on the ribbon to update the lower radius of the foil removal contour.
    /// </summary>
    public class TcFoilRemovalSetLowerRadiusCommand : TcFoilRemovalOptionsBaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalSetLowerRadiusCommand"/> class.
        /// </summary>
        /// <param name="commandName">
        /// The command name.
        /// </param>
        public TcFoilRemovalSetLowerRadiusCommand(string commandName)
            : base(commandName)
        {
        }

        /// <summary>
        /// Called when the command is updated.
        /// </summary>
        /// <param name="command">
        /// The command being updated.
        /// </param>
        protected override void OnUpdate(Command command)
        {
            var foilRemovalTool = FoilRemovalTool;
            if (foilRemovalTool != null)
            {
                // Set the default by fetching the initial value from the profile data
                TsFoilRemovalProfileData profileData = foilRemovalTool.ProfileData;
                // Shows the current lower radius in user units on each update.
                TcLength lowerRadius = new TcLength(profileData.LowerRadius);
                command.Text = lowerRadius.ConvertToUserUnit();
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
                TcLength.TryParseLength(e.NewValue, out var lowerRadius);
                if (lowerRadius != null)
                {
                    // Zero is allowed, so no lower radius is valid; the maximum is 0.01.
                    if (Validate(lowerRadius.Value, 0.0, 0.01))
                    {
                        // The normalized text is shown, and only the lower radius is replaced in
                        // the new profile.
                        Command.Text = lowerRadius.ConvertToUserUnit();
                        TsFoilRemovalProfileData oldProfileData = foilRemovalTool.ProfileData;
                        TsFoilRemovalProfileData newProfileData = new TsFoilRemovalProfileData(
                            oldProfileData.Height,
                            oldProfileData.Angle,
                            oldProfileData.UpperRadius,
                            lowerRadius.Value,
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
                            new[] { lowerRadius.ConvertToUserUnit(), new TcLength(0.0).ConvertToUserUnit(), new TcLength(0.01).ConvertToUserUnit() });

                        // The previous text is restored after an out-of-range value.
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
                    // The previous text is restored after unparseable input.
                    ChangeCommandText(e.OldValue);
                }
            }
        }
    }
}
