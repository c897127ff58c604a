/*
 * Adds nothing to TcLayoutAssistantToolCommand; name and ViewModel come from that base.
 */
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
  internal class TcLayoutAssistantSetOptionsLabelCmd : TcLayoutAssistantToolCommand
  {
    #region protected Methods

    #endregion
  }
}
