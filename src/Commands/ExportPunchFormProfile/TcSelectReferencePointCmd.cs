using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.ExportPunchFormProfile
{
    /// <summary>
    /// The TcSelectReferencePointCmd class
    /// </summary>
    public class TcSelectReferencePointCmd : CommandCapsule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcSelectReferencePointCmd"/> class.
        /// </summary>
        public TcSelectReferencePointCmd()
            : base("SelectReferencePointCmd")
        {
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="context">The context.</param>
        /// <param name="buttonRect">The button rect.</param>
        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            // This only defers to the base behaviour; the class exists so the command name can be
            // bound.
            base.OnExecute(command, context, buttonRect);
        }
    }
}
