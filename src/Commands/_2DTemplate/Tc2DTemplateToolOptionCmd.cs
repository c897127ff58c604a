using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands._2DTemplate
{
    /// <summary>
    /// class for Tc2DTemplateToolOptionCmd
    /// </summary>
    public class Tc2DTemplateToolOptionCmd : CommandCapsule
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Tc2DTemplateToolOptionCmd"/> class.
        /// </summary>
        /// <param name="name">The command name.</param>
        public Tc2DTemplateToolOptionCmd(string name) 
            : base(name)
        { }
        #endregion

        /// <summary>
        /// Initializes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void OnInitialize(SpaceClaim.Api.V16.Command command)
        {
            // The group label is always enabled, whatever tool is active.
            command.IsEnabled = true;
            command.Text = BoostDesignCommands.PunchOptionGroupCommand_Text;
            command.Hint = BoostDesignCommands.PunchOptionGroupCommand_ToolTip;
        }
    }
}
