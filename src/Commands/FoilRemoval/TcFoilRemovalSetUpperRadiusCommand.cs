using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    /// <summary>
    /// Class for TcFoilRemovalSetUpperRadiusCommand
    /// </summary>
    public class TcFoilRemovalSetUpperRadiusCommand : TcFoilRemovalOptionsBaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalSetUpperRadiusCommand"/> class.
        /// </summary>
        /// <param name="commandName">The command name.</param>
        public TcFoilRemovalSetUpperRadiusCommand(string commandName) : base(commandName)
        {
            // nothing to do here
        }

        /// <summary>
        /// Sets the UpperRadius value of this command
        /// </summary>
        /// <param name="command">The <see cref="Command"/></param>
        protected override void OnUpdate(Command command)
        {
            // The ribbon text is left unchanged when no foil-removal tool is active.
            var tool = FoilRemovalTool;
            if (tool != null)
            {
                // The stored radius is wrapped in a TcLength so the ribbon shows it in the user's
                // unit system, not the internal unit.
                var inputUnit = new TcLength(tool.ProfileData.UpperRadius);
                command.Text = inputUnit.ConvertToUserUnit();
            }
        }

        /// <summary>
        /// Called when initializing the command. This method is usually used to change the command's visual 
        /// properties or to subscribe to runtime notifications using command.Updating += ...
        /// </summary>
        /// <param name="command">The command currently being initialized.</param>
        protected override void OnInitialize(Command command)
        {
            command.TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Called when the command is changed within the ribbon and update mine accordingly
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event <see cref="CommandTextChangedEventArgs"/>.</param>
        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            var tool = FoilRemovalTool;

            if (tool != null)
            {
                TcLength inputUnit;
                // The result of TryParseLength is ignored; the null check below decides whether
                // parsing succeeded.
                TcLength.TryParseLength(e.NewValue, out inputUnit);

                if (inputUnit != null)
                {
                    // The parsed value must fall within the bounds 0 and 0.01 in internal units,
                    // and these same two bounds are echoed in the error message below. Changing
                    // one place means changing the other.
                    if (Validate(inputUnit.Value, 0d, 0.01))
                    {
                        // The text is rewritten in user units before the curves are regenerated,
                        // so the ribbon shows the normalized form of what was typed.
                        Command.Text = inputUnit.ConvertToUserUnit();
                        var profileData = tool.ProfileData;
                        var updatedSizeData = new TsFoilRemovalProfileData(profileData.Height,
                            profileData.Angle, inputUnit.Value, profileData.LowerRadius, profileData.Quantity, profileData.Orientation);
                        RegenerateFoilProfileCurves(tool, updatedSizeData);
                    }
                    else
                    {
                        // The message arguments are the rejected value followed by the lower and
                        // upper bounds, all in user units.
                        var validStatusString = new[]
                        {
                            inputUnit.ConvertToUserUnit(), 
                            new TcLength(0d).ConvertToUserUnit(),
                            new TcLength(0.01).ConvertToUserUnit()
                        };
                        TcMessageUtility.ReportStatus(23311042, TeMessageType.Error,
                            validStatusString);
                        // Rejected input puts back the previous text, so the ribbon never shows a
                        // value the tool did not accept.
                        ChangeCommandText(e.OldValue);
                    }
                }
                else
                {
                    // Text that could not be parsed as a length is reported verbatim and then
                    // rolled back in the same way.
                    TcMessageUtility.ReportStatus(23311043, TeMessageType.Error,
                        new[] { e.NewValue });
                    ChangeCommandText(e.OldValue);
                }
            }
        }
    }
}
