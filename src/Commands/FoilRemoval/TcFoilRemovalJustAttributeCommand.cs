namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    using System.Collections.Generic;
    using System.Drawing;

    using SpaceClaim.Api.V16;

    using Valdano.DradaRio.AppFW.ViewManagement;
    using Valdano.DradaRio.BoostDesign.Tools;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;
    using Valdano.DradaRio.SpaceClaimInfra.UIFramework;

    /// <summary>
    /// Implements the command to enable sole contour selection.
    /// </summary>
    public class TcFoilRemovalJustAttributeCommand : TcFoilRemovalOptionsBaseCommand
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalJustAttributeCommand"/> class.
        /// </summary>
        /// <param name="commandName">
        /// The command name.
        /// </param>
        public TcFoilRemovalJustAttributeCommand(string commandName)
            : base(commandName)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Enables the sole selection.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="buttonRect">
        /// The button rectangle.
        /// </param>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // The three flags are only set when the tool and its view model are both present.
            TcFoilRemovalToolViewModel foilRemovalToolViewModel = FoilRemovalTool == null ? null : FoilRemovalTool.DataContext as TcFoilRemovalToolViewModel;
            if (foilRemovalToolViewModel != null)
            {
                // The mode flags are exclusive; the attribute mode turns the other two off.
                foilRemovalToolViewModel.DefineThroughJustAttribute = true;
                foilRemovalToolViewModel.DefineThroughClicks = false;
                foilRemovalToolViewModel.IsDefaultOption = false;
            }

            // Enable all foil removal tool command for optional parameters.
            EnableAllOptionsCommands();

            // But hide all profile options except the intersection option.
            SetOptionPanelCommandState(
                new List<string>
                    {
                        "FoilRemovalSetOrientationLabelCmd", 
                        "FoilRemovalSetOrientationCmd", 
                        "FoilRemovalSetQtyLabelCmd", 
                        "FoilRemovalSetQtyCmd",
                        "FoilRemovalSetHeightLabelCmd",
                        "FoilRemovalSetHeightCmd",
                        "FoilRemovalSetAngleLabelCmd",
                        "FoilRemovalSetAngleCmd",
                        "FoilRemovalSetUpperRadiusLabelCmd",
                        "FoilRemovalSetUpperRadiusCmd",
                        "FoilRemovalSetLowerRadiusLabelCmd",
                        "FoilRemovalSetLowerRadiusCmd"
                    }, 
                false);

            // Only this mode button stays checked; the helper below clears the other two.
            command.IsChecked = true;
            SetToolGuideCommandsState();

            // Set message to message bar
            if (FoilRemovalTool != null)
            {
                FoilRemovalTool.SetStatusMessageText(Resources.CadViewResources.MarkContourWithFoilRemovalAttributeMsg);
            }
        }

        /// <summary>
        /// Unchecks the other two mode commands by their registered names; a misspelled name breaks
        /// the lookup.
        /// </summary>
        private static void SetToolGuideCommandsState()
        {
            Command.GetCommand("FoilRemovalDefinePatternCommand").IsChecked = false;
            Command.GetCommand("FoilRemovalDefaultOptionCommand").IsChecked = false;
        }

        #endregion
    }
}
