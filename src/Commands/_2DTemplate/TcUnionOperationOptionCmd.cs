/*
 * Selects the union operation among the template tool's three operation options. OnUpdate mirrors
 * the view model's union flag into the button's checked state whenever a view model exists.
 * OnExecute sets the union flag, clears the other two flags, then defers to the base command.
 */
using System.ComponentModel.Composition;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands._2DTemplate
{
    internal class TcUnionOperationOptionCmd :Tc2DTemplateToolCommand
    {
        public TcUnionOperationOptionCmd() : base("UnionOperationOption")
        {
        }

        protected override void OnInitialize(SpaceClaim.Api.V16.Command command)
        {
            command.Image = (System.Drawing.Image)Resources.BoostDesignCommands.TemplateCreationOption_Complement;
            command.Text = Resources.BoostDesignCommands.TemplateCreationOptionUnion_Text;
            command.Hint = Resources.BoostDesignCommands.TemplateCreationOptionUnion_ToolTip;

            base.OnInitialize(command);
        }

        protected override void OnExecute(SpaceClaim.Api.V16.Command command, SpaceClaim.Api.V16.ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            // The three options are kept mutually exclusive here, so exactly one operation flag is
            // true after execution. With no active tool, nothing is changed.
            if (ViewModel == null)
                return;
            // Checking the button gives immediate feedback; OnUpdate later re-derives the checked
            // state from the view model flag, so the flag is the lasting source of that state.
            command.IsChecked = true;
            ViewModel.EnableUnionOperationOption = true;
            ViewModel.EnableIntersectionOperationOption = false;
            ViewModel.EnableComplementOperationOption = false;
            base.OnExecute(command, context, buttonRect);
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(SpaceClaim.Api.V16.Command command)
        {
            // When ViewModel is null, the enabled and checked state are left as they were and only
            // the base update runs.
            if(ViewModel != null)
            {
                command.IsEnabled = true;
                command.IsChecked = ViewModel.EnableUnionOperationOption;
            }

            base.OnUpdate(command);
        }
    }
}
