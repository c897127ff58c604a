using System.ComponentModel;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands._2DTemplate
{
    /// <summary>
    /// class for Tc2DTemplateToolCommand
    /// </summary>
    class Tc2DTemplateToolCommand : CommandCapsule
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Tc2DTemplateToolCommand"/> class. 
        /// </summary>
        /// <param name="commandName">The command name.</param>
        protected Tc2DTemplateToolCommand(string commandName)
            : base(commandName)
        {

        }
        #endregion

        #region Local Properties

        /// <summary>
        /// Gets the view model of the active tool to be accessed by the option commands
        /// </summary>
        public TiHasNotchCreationOption ViewModel
        {
            // Returns null when no processing tool is active or its data context does not
            // implement the notch-option interface; callers must allow for null.
            get
            {
                TiHasNotchCreationOption viewModel = null;
                if (Tool != null)
                {
                    viewModel = Tool.DataContext as TiHasNotchCreationOption;
                }
                return viewModel;
            }
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Called when a property of the view model has changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event <see cref="PropertyChangedEventArgs"/>.</param>
        protected virtual void OnPropertyChanged(object sender,PropertyChangedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Gets the active tool
        /// </summary>
        protected internal static TcLaPuProcessingToolBase Tool
        {
            // This is static, so every option command sees the same active tool of the active
            // window.
            get
            {
                Window activeWindow = Window.ActiveWindow;
                if (activeWindow != null)
                {
                    return activeWindow.ActiveTool as TcLaPuProcessingToolBase;
                }
                return null;
            }
        }
    }
}
