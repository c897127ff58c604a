/*
 * Provides a standard-mode tool for 2D bend line definition that shows a single complete button in
 * its tool guide. While enabled, it marks its launching command as checked. Its click and drag
 * handlers return false without acting. On disable, it unchecks the command and drops its view
 * model reference.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.Commands._2DBendLine;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    internal class TcTwoDBendLineDefinitionTool : Tool
    {
        private readonly TcTwoDBendLineDefinitionCommand mCommand;
        private TcTwoDBendLineDefinitionToolViewModel mViewModel;
        private readonly Tc2DBendLineCompleteToolGuideCmd mCompleteCmd;


        /// <summary>
        /// The view model is also passed to the complete command, which keeps its own reference to
        /// it.
        /// </summary>
        public TcTwoDBendLineDefinitionTool(TcTwoDBendLineDefinitionCommand command, TcTwoDBendLineDefinitionToolViewModel viewModel) : base(InteractionMode.Standard)
        {
            mCommand = command;
            mViewModel = viewModel;

            mCompleteCmd = new Tc2DBendLineCompleteToolGuideCmd(viewModel);
            mCompleteCmd.Initialize();
        }

        protected override void OnEnable(bool enable)
        {
            if (enable)
            {
                mCommand.Command.IsChecked = true;
                StatusText = CadViewResources.TwoDBendLineToolInitialStatusTextMsg;

                ToolGuideLayout toolGuideLayout = new ToolGuideLayout();
                toolGuideLayout.AddButtonGroup(1, mCompleteCmd.Command);

                SetToolGuideLayout(toolGuideLayout);
            }
            else
            {
                mCommand.Command.IsChecked = false;
                // Only this field is cleared. The complete command still holds the view model it
                // received in the constructor.
                mViewModel = null;
            }

            base.OnEnable(enable);
        }

        protected override bool OnClickEvent(System.Drawing.Point cursorPos, Line cursorRay)
        {
            return false;
        }

        protected override bool OnDragEvent(System.Drawing.Point cursorPos, Line cursorRay)
        {
            return false;
        }
    }
}
