using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.RepairInfrastructure;

namespace Valdano.DradaRio.BoostDesign.Commands.SMIT
{
    /// <summary>
    /// Base of the tool guide commands of the sheet metal identification tool; all of them share
    /// the tool's view model.
    /// </summary>
    public class TcSMITToolCommand : CommandCapsule
    {
        /// <summary>
        /// The commands exist only while the tool is enabled, so each gets a unique name.
        /// </summary>
        /// <param name="viewModel">Underlying View-Model</param>
        protected TcSMITToolCommand(TcSMITViewModel viewModel)
            : base(System.Guid.NewGuid().ToString())
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Gets the view model of the sheet metal identification tool.
        /// </summary>
        public TcSMITViewModel ViewModel { get; }
    }
}
