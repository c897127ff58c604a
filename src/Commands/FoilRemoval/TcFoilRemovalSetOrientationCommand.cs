/*
 * Keeps a fixed combo box of orientation angles, in 15 degree steps from 0 to 345, in step with
 * the orientation of the active foil removal tool's profile, and rebuilds the profile when the
 * user picks a value. OnInitialize hooks OnTextChanged to the command's TextChanged event.
 * OnUpdate reads the tool's profile orientation and turns it into a list index through
 * CalculateIndex. OnTextChanged parses the chosen text, copies the other five profile values, and
 * hands the new data to RegenerateFoilProfileCurves. Index lookups compare strings in the user's
 * unit, so equal angles must format to the same text.
 */
namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    using System;
    using System.Collections.Generic;

    using SpaceClaim.Api.V16;

    using Valdano.DradaRio.AppFW.BaseFramework.Units;
    using Valdano.DradaRio.BoostDesign.Tools;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;

    /// <summary>
    /// Defines the command implementation that will be used on the ribbon to update the orientation of the foil removal contour.
    /// </summary>
    public class TcFoilRemovalSetOrientationCommand : TcFoilRemovalOptionsBaseCommand
    {
        #region Fields

        /// <summary>
        /// Position of the current orientation in mFoilOrientationAngles.
        /// </summary>
        private int mSelectedIndex;
        /// <summary>
        /// Built once, with the unit in effect when the command is constructed; index k holds k *
        /// 15 degrees, giving 24 entries.
        /// </summary>
        private readonly List<string> mFoilOrientationAngles = new List<string>()
        {
            new TcAngle(0.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(15.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(30.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(45.0 / 180.0 * Math.PI).ConvertToUserUnit(),
            new TcAngle(60.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(75.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(90.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(105.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(120.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(135.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(150.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(165.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(180.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(195.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(210.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(225.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(240.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(255.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(270.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(285.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(300.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(315.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(330.0 / 180.0 * Math.PI).ConvertToUserUnit(), 
            new TcAngle(345.0 / 180.0 * Math.PI).ConvertToUserUnit() 
        };

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalSetOrientationCommand"/> class.
        /// </summary>
        /// <param name="commandName">
        /// The command name.
        /// </param>
        public TcFoilRemovalSetOrientationCommand(string commandName)
            : base(commandName)
        {
            // Starts on the 0 degree entry; OnUpdate replaces it whenever a foil removal tool is
            // active.
            mSelectedIndex = 0;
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
            // The property returns null when there is no active window or its tool is another
            // tool; both handlers then leave everything unchanged.
            var foilRemovalTool = FoilRemovalTool;
            if (foilRemovalTool != null)
            {
                // Set the default by fetching the initial value from the tool
                TsFoilRemovalProfileData profileData = foilRemovalTool.ProfileData;
                // The orientation is stored in radians; CalculateIndex maps it onto the 15 degree
                // list.
                mSelectedIndex = CalculateIndex(profileData.Orientation);

                ComboBoxState comboBoxState = ComboBoxState.CreateFixed(mFoilOrientationAngles, mSelectedIndex);
                command.ControlState = comboBoxState;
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
            // Subscribing here, not in OnUpdate, attaches the handler once rather than on every
            // update.
            command.TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            // Update the tool default value
            var foilRemovalTool = FoilRemovalTool;
            if (foilRemovalTool != null)
            {
                // Only the parsed result is checked below; text that does not parse leaves the
                // profile as it is, with no message.
                TcAngle.TryParseAngle(e.NewValue, out var orientationAngle);
                if (orientationAngle != null)
                {           
                    // Yields -1 when the text is not exactly one of the list strings; the next
                    // OnUpdate recomputes the index from the stored orientation anyway.
                    mSelectedIndex = mFoilOrientationAngles.IndexOf(e.NewValue);
                    TsFoilRemovalProfileData oldProfileData = foilRemovalTool.ProfileData;
                    // Only the orientation changes; height, angle, both radii and quantity come
                    // from the current profile.
                    TsFoilRemovalProfileData newProfileData = new TsFoilRemovalProfileData(
                        oldProfileData.Height,
                        oldProfileData.Angle,
                        oldProfileData.UpperRadius,
                        oldProfileData.LowerRadius,
                        oldProfileData.Quantity,
                        orientationAngle.Value);

                    // On a TcFoilRemovalException the base method clears the curve segments, but
                    // the new profile data has already been stored on the tool.
                    RegenerateFoilProfileCurves(foilRemovalTool, newProfileData);
                }
            }
        }

        private int CalculateIndex(double orientationAngle)
        {
            // A full turn of 2 pi has no entry of its own, so it maps to the 0 degree entry at
            // index 0.
            if (TcAccuracy.CompareAngles(orientationAngle, 360.0 * Math.PI / 180.0) == 0)
            {
                return 0;
            }

            // A negative angle is shifted by one full turn, e.g. -pi/2 (-90 degrees) becomes 3
            // pi/2, which formats as 270 degrees and gives index 18.
            if (TcAccuracy.CompareAngles(orientationAngle, 0.0) == -1)
            {
                TcAngle newAngle = new TcAngle(360.0 * Math.PI / 180.0 + orientationAngle);
                return mFoilOrientationAngles.IndexOf(newAngle.ConvertToUserUnit());
            }

            TcAngle angle = new TcAngle(orientationAngle);
            // An angle off the 15 degree grid, such as 20 degrees, has no matching string, so
            // IndexOf returns -1.
            return mFoilOrientationAngles.IndexOf(angle.ConvertToUserUnit());
        }

        #endregion
    }
}
