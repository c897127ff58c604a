namespace Valdano.DradaRio.BoostDesign.Tools
{
    using System.Collections.Generic;
    using SpaceClaim.Api.V16;
    using SpaceClaim.Api.V16.Display;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    public sealed class TcFailedUnfoldHighlightTool : Tool
    {
        /// <summary>
        /// The command.
        /// </summary>
        private readonly Command mCommand;

        /// <summary>
        /// The indicators
        /// </summary>
        private List<Indicator> mIndicators = new List<Indicator>();

        /// <summary>
        /// OnEnable dereferences the command, so it must not be null.
        /// </summary>
        public TcFailedUnfoldHighlightTool(Command command)
            : base(InteractionMode.Solid)
        {
            mCommand = command;
        }

        /// <summary>
        /// New indicators are appended; earlier ones stay in the list.
        /// </summary>
        public void CreatePointIndicators(IEnumerable<TcPosition> indicatorPositions)
        {
            foreach (var position in indicatorPositions)
            {
                mIndicators.Add(CreateIndicator(position.Point));
            }
        }

        /// <summary>
        /// Called when our tool is enabled or disabled.
        /// </summary>
        /// <param name="enable">True if our tool should be enabled, otherwise false</param>
        /// <remarks>We should not need to call the base implementation. Tools can overide this method but expect no return value.</remarks>
        protected override void OnEnable(bool enable)
        {
            if (enable == false)
            {
                // Clearing the tool's rendering on disable removes anything it drew, so nothing
                // stays on screen once the tool is off.
                Rendering = null;
                foreach (var indicator in mIndicators)
                {
                    // Indicators that were already deleted are skipped so the same one is never
                    // deleted twice.
                    if (!indicator.IsDeleted)
                    {
                        indicator.Delete();
                    }
                }
            }

            // This runs on both enable and disable, so the command's checked state always follows
            // the tool.
            mCommand.IsChecked = enable;
        }
    }
}
