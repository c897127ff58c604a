using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands._2DTemplate
{
    /// <summary>
    /// class for TcComplementOperationOptionCmd
    /// </summary>
    class TcComplementOperationOptionCmd : Tc2DTemplateToolCommand
    {
        #region Constructor
        public TcComplementOperationOptionCmd()
            : base("ComplementOperationOption")
        {
        }
        #endregion
        #region overridden methods

        /// <summary>
        /// Initializes the specified command.
        /// </summary>
        /// <param name="command">The current command to be initialized.</param>
        protected override void OnInitialize(Command command)
        {
            // This uses the union image for the complement option, whereas the intersection option
            // uses its own image.
            command.Image = BoostDesignCommands.TemplateCreationOption_Union;
            command.Text = BoostDesignCommands.TemplateCreationOptionComplement_Text;
            command.Hint = BoostDesignCommands.TemplateCreationOptionComplement_ToolTip;
            base.OnInitialize(command);
        }

        /// <summary>
        /// Occurs when the command button is clicked.
        /// </summary>
        /// <param name="command">The command being executed.</param>
        /// <param name="context">The context of command.</param>
        /// <param name="buttonRect">The button rect.</param>
        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            // The three options are mutually exclusive, and clearing complement falls back to
            // union, so exactly one option stays on. With no active tool, nothing is changed.
            if (ViewModel == null)
                return;
            command.IsChecked = !ViewModel.EnableComplementOperationOption;
            ViewModel.EnableComplementOperationOption = !ViewModel.EnableComplementOperationOption;
            ViewModel.EnableIntersectionOperationOption = false;
            ViewModel.EnableUnionOperationOption = false;

           if (!ViewModel.EnableComplementOperationOption)
            {
                Command union = Command.GetCommand("UnionOperationOption");
                union.IsChecked = true;
                ViewModel.EnableUnionOperationOption = true; ;
            }

            base.OnExecute(command, context, buttonRect);
        }

        /// <summary>
        /// Updates the visual state of the command.
        /// </summary>
        /// <param name="command">The command to update.</param>
        protected override void OnUpdate(Command command)
        {
            // With no active tool, the enabled and checked state is left as it was.
            if (ViewModel != null)
            {
                command.IsEnabled = true;
                command.IsChecked = ViewModel.EnableComplementOperationOption;
            }
            base.OnUpdate(command);
        }
        #endregion

    }
}
