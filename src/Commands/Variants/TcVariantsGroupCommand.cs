/*
 * Defines a command named VariantsGroupCommand that is enabled at initialization and adds no
 * execute or update behavior of its own.
 */
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.Variants
{
    public class TcVariantsGroupCommand : CommandCapsule
    {
        public TcVariantsGroupCommand() : base("VariantsGroupCommand")
        {
        }
        protected override void OnInitialize(SpaceClaim.Api.V16.Command command)
        {
            command.IsEnabled = true;
            base.OnInitialize(command);
        }
    }
}
