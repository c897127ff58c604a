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
    /// Implements the command to enable the through mouse definition mode.
    /// </summary>
    public class TcDefineFoilRemovalCommand : TcFoilRemovalOptionsBaseCommand
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TcDefineFoilRemovalCommand"/> class.
        /// </summary>
        /// <param name="commandName">
        /// The command name.
        /// </param>
        public TcDefineFoilRemovalCommand(string commandName)
            : base(commandName)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Executes the command.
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
            // The view model may be missing; in that case only the mode flags are skipped and the
            // panel is still updated.
            TcFoilRemovalToolViewModel foilRemovalToolViewModel = FoilRemovalTool != null
                ? FoilRemovalTool.DataContext as TcFoilRemovalToolViewModel
                : null;
            if (foilRemovalToolViewModel != null)
            {
                // The three flags are set together so that only the click mode is active.
                foilRemovalToolViewModel.DefineThroughClicks = true;
                foilRemovalToolViewModel.IsDefaultOption = false;
                foilRemovalToolViewModel.DefineThroughJustAttribute = false;
            }

            // Enable all foil removal tool command for optional parameters.
            EnableAllOptionsCommands();

            // But hide the orientation and quantity options.
            SetOptionPanelCommandState(
                new List<string>
                    {
                        "FoilRemovalSetOrientationLabelCmd", 
                        "FoilRemovalSetOrientationCmd", 
                        "FoilRemovalSetQtyLabelCmd", 
                        "FoilRemovalSetQtyCmd",
                    }, 
                false);

            // Setting this command checked and clearing the others keeps the three mode buttons
            // acting as one radio group.
            command.IsChecked = true;
            SetToolGuideCommandsState();

            // Set message to message bar
            if (FoilRemovalTool != null)
            {
                FoilRemovalTool.SetStatusMessageText(Resources.CadViewResources.DefineFoilRemovalProfileThroughClicksMsg);
            }
        }

        /// <summary>
        /// The names must match the registered names of the default-option and just-attribute
        /// commands.
        /// </summary>
        private static void SetToolGuideCommandsState()
        {
            Command.GetCommand("FoilRemovalDefaultOptionCommand").IsChecked = false;
            Command.GetCommand("FoilRemovalJustAttributeCommand").IsChecked = false;
        }

        #endregion
    }
}
