using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands.ReplaceThinSlitContour
{
    /// <summary>
    /// Base of the option commands of the replace thin slit contour tool. Every tool instance makes
    /// its own commands, so each gets a unique name; all share the tool's view model.
    /// </summary>
    public abstract class TcReplaceThinSlitToolCommand : CommandCapsule
    {
        protected TcReplaceThinSlitToolCommand(TcReplaceThinSlitContourViewModel viewModel)
            : base(System.Guid.NewGuid().ToString())
        {
            ViewModel = viewModel;
        }

        public TcReplaceThinSlitContourViewModel ViewModel { get; }
    }
}
