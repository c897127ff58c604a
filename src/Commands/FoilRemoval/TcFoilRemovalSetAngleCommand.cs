namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    using System;
    using System.Collections.Generic;

    using SpaceClaim.Api.V16;

    using Valdano.DradaRio.AppFW.BaseFramework.Units;
    using Valdano.DradaRio.BoostDesign.Tools;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;

    /// <summary>
    /// Defines the command implementation that will be used on the ribbon to update the angle of the foil removal contour.
    /// </summary>
    public class TcFoilRemovalSetAngleCommand : TcFoilRemovalOptionsBaseCommand
    {
        #region Fields

        /// <summary>
        /// Index into mAvailableAngles; IndexOf gives -1 when the value is not in the list.
        /// </summary>
        private int mSelectedIndex;

        /// <summary>
        /// The values are in radians and are stored as user-unit strings, so matching with IndexOf
        /// depends on the exact formatted text; for example, 15° is 15/180·π ≈ 0.2618 rad.
        /// </summary>
        private readonly List<string> mAvailableAngles = new List<string>()
        {
            new TcAngle(5.0 / 180.0 * Math.PI).ConvertToUserUnit(),
            new TcAngle(10.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(15.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(30.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(45.0 / 180.0 * Math.PI).ConvertToUserUnit(),
            new TcAngle(60.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(75.0 / 180.0 * Math.PI).ConvertToUserUnit() 
        };

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalSetAngleCommand"/> class.
        /// </summary>
        /// <param name="commandName">
        /// The command name.
        /// </param>
        public TcFoilRemovalSetAngleCommand(string commandName)
            : base(commandName)
        {
            // By default this value may be set to 15 degree
            mSelectedIndex = 2;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Called when the command is first initialized.
        /// </summary>
        /// <param name="command">
        /// The command being initialized.
        /// </param>
        protected override void OnInitialize(Command command)
        {
            // Handlers are attached once, at initialization, so a later update cannot attach them
            // again.
            command.TextChanged += OnTextChanged;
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
                // Set the default by fetching the initial value from the profile data and setting the value on the menu
                TsFoilRemovalProfileData profileData = foilRemovalTool.ProfileData;
                // A profile angle that is not one of the seven listed values gives index -1.
                TcAngle angle = new TcAngle(profileData.Angle);

                mSelectedIndex = mAvailableAngles.IndexOf(angle.ConvertToUserUnit());
                
                ComboBoxState comboBoxState = ComboBoxState.CreateFixed(mAvailableAngles, mSelectedIndex);
                command.ControlState = comboBoxState;
            }
        }
      
        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            // Update the tool default value
            TcFoilRemovalTool foilRemovalTool = FoilRemovalTool;
            if (foilRemovalTool != null)
            {
                // The return value is ignored; failure is detected through the null out value.
                // Typed angles outside the list are still applied.
                TcAngle.TryParseAngle(e.NewValue, out var angle);
                if (angle != null)
                {
                    // Only the angle changes; all the other profile values are copied from the
                    // current data.
                    mSelectedIndex = mAvailableAngles.IndexOf(e.NewValue);
                    TsFoilRemovalProfileData oldProfileData = foilRemovalTool.ProfileData;
                    TsFoilRemovalProfileData newProfileData =
                        new TsFoilRemovalProfileData(
                            oldProfileData.Height,
                            angle.Value,
                            oldProfileData.UpperRadius,
                            oldProfileData.LowerRadius,
                            oldProfileData.Quantity,
                            oldProfileData.Orientation);

                    RegenerateFoilProfileCurves(foilRemovalTool, newProfileData);
                }
            }
        }

        #endregion
    }
}
