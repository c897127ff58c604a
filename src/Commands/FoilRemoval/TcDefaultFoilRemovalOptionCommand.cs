namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    using System.Drawing;

    using SpaceClaim.Api.V16;

    using Valdano.DradaRio.AppFW.ViewManagement;
    using Valdano.DradaRio.BoostDesign.Tools;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;
    using Valdano.DradaRio.SpaceClaimInfra.UIFramework;

    /// <summary>
    /// Implements the command to set the default option for creating the foil removal contour.
    /// </summary>
    public class TcDefaultFoilRemovalOptionCommand : TcFoilRemovalOptionsBaseCommand
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TcDefaultFoilRemovalOptionCommand"/> class.
        /// </summary>
        /// <param name="commandName">
        /// The command name.
        /// </param>
        public TcDefaultFoilRemovalOptionCommand(string commandName)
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
            // FoilRemovalTool is null when no window is open or the active tool is another tool;
            // the cast also gives null if the tool has no view model of this type, and then only
            // the mode flags are skipped.
            if (FoilRemovalTool == null)
            {
                return;
            }

            TcFoilRemovalToolViewModel foilRemovalToolViewModel = FoilRemovalTool.DataContext as TcFoilRemovalToolViewModel;
            if (foilRemovalToolViewModel != null)
            {
                // The three mode flags are exclusive, so all three are set each time and exactly
                // one ends up true.
                foilRemovalToolViewModel.IsDefaultOption = true;
                foilRemovalToolViewModel.DefineThroughJustAttribute = false;
                foilRemovalToolViewModel.DefineThroughClicks = false;
            }

            // Reset values
            FoilRemovalTool.ResetValues();

            // Enable all foil removal tool command for optional parameters.
            EnableAllOptionsCommands();

            // This command is checked before its sibling mode commands are cleared, so one of the
            // three mode buttons stays checked.
            command.IsChecked = true;
            SetToolGuideCommandsState();

            // Set message to message bar
            FoilRemovalTool.SetStatusMessageText(Resources.CadViewResources.DefineFoilRemovalProfileByMouseClickMsg);
        }

        /// <summary>
        /// Clears the checked state of the other two mode commands; the names must match the
        /// registered command names, or the lookup fails.
        /// </summary>
        private static void SetToolGuideCommandsState()
        {
            Command.GetCommand("FoilRemovalDefinePatternCommand").IsChecked = false;
            Command.GetCommand("FoilRemovalJustAttributeCommand").IsChecked = false;
        }

        #endregion
    }
}
