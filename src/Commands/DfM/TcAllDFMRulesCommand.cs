using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.DfM
{
    /// <summary>
    /// class for TcAllDFmRulesCommand
    /// </summary>
    public sealed class TcAllDFMRulesCommand : CommandCapsule
    {
        #region private fields

        /// <summary>
        /// The list of dfm rules
        /// </summary>
        private readonly List<string> mAllDfmRules = new List<string>
                                                         {
                                                             "BendInnerRadiusRuleCommand",
                                                             "BendMinimumInnerRadiusRuleCommand",
                                                             "MaximumBendLengthRuleCommand",
                                                             "BendClosestSeparationRuleCommand",
                                                             "PartThicknessRuleCommand",
                                                             "PartUnfoldRuleCommand",
                                                             "DifferentFormDirectionRuleCommand",
                                                             "MinimumFlangeLengthRuleCommand",
                                                             "CheckToolTypeAssignmentRuleCommand"
                                                         };

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TcAllDFMRulesCommand"/> class.
        /// </summary>
        public TcAllDFMRulesCommand()
            : base("AllDFMRulesCommand")
        {
            // nothing to do here
        }

        #endregion

        #region public methods

        /// <summary>
        /// Called when changing command properties.
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void OnInitialize(Command command)
        {
            // All rules start enabled, which matches each rule command's own initial state.
            command.IsChecked = true;
            base.OnInitialize(command);
        }

        /// <summary>
        /// Executing the command
        /// </summary>
        /// <param name="command">The executing <see cref="Command"/>.</param>
        /// <param name="context">The context of the executing <see cref="Command"/>.</param>
        /// <param name="buttonRect">The button <see cref="Rectangle"/>.</param>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // The master state is flipped first and then pushed to every rule, so all rules end up
            // equal even if they were mixed before the click.
            command.IsChecked = !command.IsChecked;
            foreach (var rule in mAllDfmRules)
            {
                // Each name must match a registered rule command name. Command.GetCommand is not
                // checked for null, so a misspelled name fails here.
                Command.GetCommand(rule).IsChecked = command.IsChecked;
            }
        }

        /// <summary>
        /// Updates the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void OnUpdate(Command command)
        {
            var allDfmRules = mAllDfmRules.Select(Command.GetCommand).ToList();

            // The master box is checked only when every rule is checked, so a single unchecked
            // rule clears it.
            command.IsChecked = allDfmRules.All(obj => obj.IsChecked);
        }

        #endregion
    }
}
