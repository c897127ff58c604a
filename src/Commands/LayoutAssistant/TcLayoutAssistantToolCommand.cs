using System;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.ViewManagement;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
  /// <summary>
  /// Base class for all Layout Assistant tool commands.</summary>
  internal class TcLayoutAssistantToolCommand : CommandCapsule
  {
    #region protected Constructors

    /// <summary>Prevents a default instance of the <see cref="TcLayoutAssistantToolCommand"/> class from being created.</summary>
    protected TcLayoutAssistantToolCommand() : base(Guid.NewGuid().ToString())
    {
    }

    #endregion

    #region public properties

    /// <summary>
    /// Gets or sets the View model for the Layout Assistant tool.
    /// </summary>
    public TcLayoutAssistantViewModelBase ViewModel { get; set; }

    #endregion

    #region Protected Methods

    #endregion
  }
}
