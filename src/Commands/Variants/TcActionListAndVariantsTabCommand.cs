/*
 * When executed, looks up the registered command named ActionListGroupCommand and sets its
 * visibility from the boolean application setting ActionListVisibility. The command is enabled
 * from initialization onward, and its execution does not call the base OnExecute.
 */
using System.Drawing;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Commands.Variants
{
    public class TcActionListAndVariantsTabCommand : CommandCapsule
    {
        public TcActionListAndVariantsTabCommand() : base("ActionListAndVariantsTabCommand")
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = true;
            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            var tiCommand =
                TcComponentRegistry.Instance
                    .GetRegisteredComponent<TiCommandManager>()
                    .GetCommandByName("ActionListGroupCommand");
            var applicationSettingsManager = TcComponentRegistry.Instance
                .GetRegisteredComponent<TiApplicationSettingsManager>();
            // The setting is read again on each execution, so the group is shown or hidden to
            // match the value stored at that moment rather than being toggled.
            tiCommand.Visible = applicationSettingsManager.GetValue<bool>("ActionListVisibility");
        }
    }
}
