using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.DocumentManagement;

namespace Valdano.DradaRio.BoostDesign.Commands.DfM
{
    /// <summary>
    /// TcDfMRulesRootCommand class
    /// </summary>
    public class TcDfMRulesRootCommand : CommandCapsule
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TcDfMRulesRootCommand"/> class.
        /// </summary>
        /// <param name="commandName">Name of the command.</param>
        public TcDfMRulesRootCommand(string commandName)
            : base(commandName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcDfMRulesRootCommand"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="text">The text.</param>
        public TcDfMRulesRootCommand(string name, string text)
            : base(name, text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcDfMRulesRootCommand"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="text">The text.</param>
        /// <param name="image">The image.</param>
        /// <param name="hint">The hint.</param>
        public TcDfMRulesRootCommand(
            string name,
            string text,
            System.Drawing.Image image,
            string hint)
            : base(name, text, image, hint)
        {
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Updates the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void OnUpdate(Command command)
        {
            // The rules menu is enabled only while a document is active.
            command.IsEnabled = TcActiveDocumentHelper.GetActiveDocument() != null;
        }

        #endregion
    }

    /// <summary>
    /// TcDfMToolCommand class
    /// </summary>
    public class TcDfMToolCommand : CommandCapsule
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TcDfMToolCommand"/> class.
        /// </summary>
        public TcDfMToolCommand()
            : base("DfMToolCmd")
        {
            // nothing to do here
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="context">The context.</param>
        /// <param name="buttonRect">The button rect.</param>
        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            // Running the command again while the DfM tool is already active does nothing, so the
            // current tool state is not replaced.
            if (Window.ActiveWindow.ActiveTool is Tools.TcDfMTool)
            {
                return;
            }
            Window.ActiveWindow.SetTool(new Tools.TcDfMTool(command));
        }

        #endregion
        }
}
