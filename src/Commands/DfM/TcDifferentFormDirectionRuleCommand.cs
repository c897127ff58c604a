using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.DfM
{
    /// <summary>
    /// class for TcDifferentFormDirectionRuleCommand
    /// </summary>
    public sealed class TcDifferentFormDirectionRuleCommand : CommandCapsule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcDifferentFormDirectionRuleCommand"/> class.
        /// </summary>
        public TcDifferentFormDirectionRuleCommand()
            : base("DifferentFormDirectionRuleCommand")
        {
            // nothing to do here
        }

        /// <summary>
        /// Called when changing command properties.
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void OnInitialize(Command command)
        {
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
            command.IsChecked = !command.IsChecked;
        }
    }
}
