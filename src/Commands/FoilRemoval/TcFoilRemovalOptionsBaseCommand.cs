namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    using System.Collections.Generic;
    using System.Drawing;

    using SpaceClaim.Api.V16;
    using SpaceClaim.Api.V16.Extensibility;
    using SpaceClaim.Api.V16.Geometry;

    using Valdano.DradaRio.AppFW.ViewManagement;
    using Valdano.DradaRio.BoostDesign.Tools;
    using Valdano.DradaRio.Common.Infrastructure.Logging;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;
    using Valdano.DradaRio.SystemFW.Helper;

    /// <summary>
    /// Defines the base tool implementation for all foil removal property tool commands.
    /// </summary>
    public abstract class TcFoilRemovalOptionsBaseCommand : CommandCapsule
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalOptionsBaseCommand"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        protected TcFoilRemovalOptionsBaseCommand(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalOptionsBaseCommand"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="text">
        /// The text.
        /// </param>
        protected TcFoilRemovalOptionsBaseCommand(string name, string text)
            : base(name, text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalOptionsBaseCommand"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="text">
        /// The text.
        /// </param>
        /// <param name="image">
        /// The image.
        /// </param>
        /// <param name="hint">
        /// The hint.
        /// </param>
        protected TcFoilRemovalOptionsBaseCommand(string name, string text, Image image, string hint)
            : base(name, text, image, hint)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the foil removal tool.
        /// </summary>
        protected internal static TcFoilRemovalTool FoilRemovalTool
        {
            // Resolved anew on each access from the active window, so it is null when there is no
            // window or when another tool is active. Callers must check for null.
            get
            {
                Window activeWindow = Window.ActiveWindow;
                if (activeWindow != null)
                {
                    return activeWindow.ActiveTool as TcFoilRemovalTool;
                }

                return null;
            }
        }

        #endregion

        #region SpecialMethods
    
        /// <summary>
        /// Regenerates the foil profile curves.
        /// </summary>
        /// <param name="foilRemovalTool">
        /// The foil removal tool.
        /// </param>
        /// <param name="profileData">
        /// The profile data.
        /// </param>
        protected internal static void RegenerateFoilProfileCurves(
            TcFoilRemovalTool foilRemovalTool, 
            TsFoilRemovalProfileData profileData)
        {
            // Nothing is stored or regenerated when the tool has no view model of this type.
            var viewModel = foilRemovalTool.DataContext as TcFoilRemovalToolViewModel;
            if (viewModel != null)
            {
                try
                {
                    // The new profile data is stored before the curves are built, so it is kept
                    // even if the build throws.
                    foilRemovalTool.ProfileData = profileData;
                    viewModel.CurveSegments = TcCreateFoilRemovalProfile.GetFoilRemovalProfile(
                        profileData, 
                        foilRemovalTool.GetSectionPlaneFrame());
                }
                catch (TcFoilRemovalException ex)
                {
                    // If the profile cannot be built, the message is shown as info, the preview
                    // curves are cleared and the readouts are removed. The profile data stays at
                    // the new values.
                    TcMessageUtility.ReportStatus(ex.Message, TeMessageType.Info, null);
                    viewModel.CurveSegments = new List<CurveSegment>();
                    foilRemovalTool.DeleteReadouts();
                }
            }
        }

        /// <summary>
        /// Manages the option panel command state. The command state defines the visibility
        /// of the given commands.
        /// </summary>
        /// <param name="commandNames">
        /// The command names.
        /// </param>
        /// <param name="visible">
        /// The new visibility state for the given commands.
        /// </param>
        protected internal static void SetOptionPanelCommandState(IEnumerable<string> commandNames, bool visible)
        {
            // Each name must be a registered command; only the visibility changes.
            foreach (var commandName in commandNames)
            {
                Command.GetCommand(commandName).IsVisible = visible;
            }
            
            // The panel does not redraw on visibility changes alone, so a redraw is forced once
            // after the loop.
            ForceOptionPanelRefresh();
        }

        /// <summary>
        /// Enables all option commands that are used to trigger the foil removal tool option changes
        /// via options panel.
        /// </summary>
        protected internal static void EnableAllOptionsCommands()
        {
            // Includes the intersection command as well, which the mode commands never hide, so
            // every mode first shows all options and then hides its own subset.
            List<string> optionCommandNames = new List<string>
                                                  {
                                                      "FoilRemovalSetOrientationLabelCmd"
                                                      , 
                                                      "FoilRemovalSetOrientationCmd"
                                                      , 
                                                      "FoilRemovalSetQtyLabelCmd"
                                                      , 
                                                      "FoilRemovalSetQtyCmd"
                                                      , 
                                                      "FoilRemovalSetHeightLabelCmd"
                                                      , 
                                                      "FoilRemovalSetHeightCmd"
                                                      , 
                                                      "FoilRemovalSetAngleLabelCmd"
                                                      , 
                                                      "FoilRemovalSetAngleCmd"
                                                      , 
                                                      "FoilRemovalSetUpperRadiusLabelCmd"
                                                      , 
                                                      "FoilRemovalSetUpperRadiusCmd"
                                                      , 
                                                      "FoilRemovalSetLowerRadiusLabelCmd"
                                                      , 
                                                      "FoilRemovalSetLowerRadiusCmd"
                                                      , 
                                                      "FoilRemovalEnableIntersectionCmd"
                                                  };
            foreach (var commandName in optionCommandNames)
            {
                Command.GetCommand(commandName).IsVisible = true;
            }
        }

        /// <summary>
        /// Validates new values.
        /// </summary>
        /// <param name="newValue">
        /// The new value.
        /// </param>
        /// <param name="minValue">
        /// The min value.
        /// </param>
        /// <param name="maxValue">
        /// The max value.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected internal static bool Validate(double newValue, double minValue, double maxValue)
        {
            // Negative values always fail, even when minValue is below zero. Bounds are inclusive;
            // with min 0.005 and max 0.04, both 0.005 and 0.04 pass.
            bool isValid = true;

            if (newValue < 0)
            {
                isValid = false;
            }
            else if (!(newValue >= minValue) || !(newValue <= maxValue))
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Change command text.
        /// </summary>
        /// <param name="oldValue">
        /// The old value.
        /// </param>
        protected internal void ChangeCommandText(string oldValue)
        {
            // Used to restore the previous text after a rejected entry.
            Command.Text = oldValue;
        }

        /// <summary>
        /// Emptying the group command's text and then restoring it makes the panel redraw. Both
        /// assignments are needed, because setting the same text again does not count as a change.
        /// </summary>
        private static void ForceOptionPanelRefresh()
        {
            // This is a workaround to force the options panel to redraw, after the command visibility is changed.
            Command command = Command.GetCommand("FoilRemovalOptionGroupCommand");
            string commandText = command.Text;
            command.Text = string.Empty;
            command.Text = commandText;
        }

        #endregion
    }
}
