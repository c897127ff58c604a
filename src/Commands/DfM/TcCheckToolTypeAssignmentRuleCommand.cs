using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.DfM
{
    /// <summary>
    /// class for TcCheckToolTypeAssignmentRuleCommand
    /// </summary>
    public sealed class TcCheckToolTypeAssignmentRuleCommand : CommandCapsule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcCheckToolTypeAssignmentRuleCommand"/> class.
        /// </summary>
        public TcCheckToolTypeAssignmentRuleCommand()
            : base("CheckToolTypeAssignmentRuleCommand")
        {
            // nothing to do here
        }

        /// <summary>
        /// Called when changing command properties.
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void OnInitialize(Command command)
        {
            // The rule starts enabled, which matches the initial state set by the all-rules
            // command.
            command.IsChecked = true;
            base.OnInitialize(command);
        }

        /// <summary>
        /// Executing the command
        /// </summary>
        /// <param name="command">The executing <see cref="Command"/>.</param>
        /// <param name="context">The context of the executing <see cref="Command"/>.</param>
        /// <param name="buttonRect">The button <see cref="Rectangle"/>.</param>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // This only toggles the flag; the all-rules command reads it during its own update.
            command.IsChecked = !command.IsChecked;
        }
    }
}
