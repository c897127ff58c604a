using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands._2DTemplate
{
    /// <summary>
    /// class for TcIntersectionOperationOptionCmd
    /// </summary>
    class TcIntersectionOperationOptionCmd : Tc2DTemplateToolCommand
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TcIntersectionOperationOptionCmd"/> class.
        /// </summary>
        public TcIntersectionOperationOptionCmd()
            : base("IntersectionOperationOption")
        { }
        #endregion

        #region overridden methods

        /// <summary>
        /// Initializes the specified command.
        /// </summary>
        /// <param name="command">The current command to be initialized.</param>
        protected override void OnInitialize(Command command)
        {
            command.Image = BoostDesignCommands.TemplateCreationOption_Intersection;
            command.Text = BoostDesignCommands.TemplateCreationOptionIntersection_Text;
            command.Hint = BoostDesignCommands.TemplateCreationOptionIntersection_ToolTip;
            base.OnInitialize(command);
        }

        /// <summary>
        /// Occurs when the command button is clicked.
        /// </summary>
        /// <param name="command">The command being executed.</param>
        /// <param name="context">The context of command.</param>
        /// <param name="buttonRect">The button rect.</param>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // This mirrors the complement option: selecting it clears the others, and clearing it
            // falls back to union. With no active tool, nothing is changed.
            if (ViewModel == null)
                return;
            command.IsChecked = !ViewModel.EnableIntersectionOperationOption;
            ViewModel.EnableIntersectionOperationOption = !ViewModel.EnableIntersectionOperationOption;
            ViewModel.EnableComplementOperationOption = false;
            ViewModel.EnableUnionOperationOption = false;

            if (!ViewModel.EnableIntersectionOperationOption)
            {
                Command union = Command.GetCommand("UnionOperationOption");
                union.IsChecked = true;
                ViewModel.EnableUnionOperationOption = true;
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
                command.IsChecked = ViewModel.EnableIntersectionOperationOption;
            }
            base.OnUpdate(command);
        }
        #endregion
    }
}
