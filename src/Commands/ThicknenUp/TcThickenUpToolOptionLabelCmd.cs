/*
 * Bare option label command that only gets a unique GUID-suffixed name and sets no text, image or
 * behaviour.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    internal class TcThickenUpToolOptionLabelCmd : TcThickenUpToolCommand
    {
        public TcThickenUpToolOptionLabelCmd()
            : base(string.Format("DEFINE_PART_OPTION_LABEL_CMD_{0}", System.Guid.NewGuid()))
        {
        }
    }
}
