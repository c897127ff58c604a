using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.ExportPunchFormProfile
{
    /// <summary>
    /// The TcSelectEntitiesCmd class
    /// </summary>
    public class TcSelectEntitiesCmd : CommandCapsule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcSelectEntitiesCmd"/> class.
        /// </summary>
        public TcSelectEntitiesCmd()
            : base("SelectEntitiesCmd")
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
            // This only defers to the base behaviour; the class exists so the command name can be
            // bound.
            base.OnExecute(command, context, buttonRect);
        }
    }
}
