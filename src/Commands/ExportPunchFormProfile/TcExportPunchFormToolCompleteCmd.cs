using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.ExportPunchFormProfile
{
    /// <summary>
    /// class for TcExportPunchFormToolCompleteCmd
    /// </summary>
    public class TcExportPunchFormToolCompleteCmd : CommandCapsule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcExportPunchFormToolCompleteCmd"/> class.
        /// </summary>
        public TcExportPunchFormToolCompleteCmd()
            : base("ExportPunchFormToolCompleteCmd")
        {
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="context">The context.</param>
        /// <param name="buttonRect">The button rect.</param>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // This adds nothing to the base behaviour; the class exists to register the command
            // name.
            base.OnExecute(command, context, buttonRect);

        }
    }
}
