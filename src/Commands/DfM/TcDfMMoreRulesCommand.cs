/*
 * Opens a fixed-size modal tool window that hosts TcMoreDfMRulesView. Before the window opens,
 * TcDfmRuleInfoReader.ReadRuleXML is started on a separate task and is not awaited, so the window
 * can appear before the read has finished. A FileNotFoundException raised while starting the read
 * or opening the window is reported to the status bar. An UnauthorizedAccessException from
 * building or showing the window is reported and also logged as an error.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Commands.DfM
{
    /// <summary>
    /// Class for TcDfMMoreRulesCommand
    /// </summary>
    public class TcDfMMoreRulesCommand : CommandCapsule
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TcDfMMoreRulesCommand" /> class.
        /// </summary>
        public TcDfMMoreRulesCommand()
            : base("MoreDFMRulesCommand")
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// OnExecute
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="context">The contextobject for the command</param>
        /// <param name="buttonRect">The rectangle</param>
        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            try
            {
                // Each action in this array is started on its own task. A new entry would run in
                // parallel with the existing read.
                var methods = new Action[] { TcDfmRuleInfoReader.ReadRuleXML };

                foreach (var method in methods)
                {
                    // StartNew returns at once. An exception thrown inside ReadRuleXML is kept in
                    // the returned task and does not reach the catch below.
                    new TaskFactory().StartNew(method);
                }

                InitializeWindow();
            }
            catch (FileNotFoundException exception)
            {
                TcMessageUtility.ReportStatus(exception);
            }
        }
        #endregion

        /// <summary>
        /// Initialize the window
        /// </summary>
        private static void InitializeWindow()
        {
            try
            {
                var userControl = new TcMoreDfMRulesView();

                var window = new System.Windows.Window
                {
                    Height = 450,
                    Width = 450,
                    Content = userControl,
                    WindowStyle = WindowStyle.ToolWindow,
                    ResizeMode = ResizeMode.NoResize,
                    Title = CadViewResources.MoreDfMRulesDialogTitle,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                
                // ShowDialog blocks until the user closes the window, so OnExecute returns only
                // after that.
                window.ShowDialog();
            }
            catch (UnauthorizedAccessException ex)
            {
                // The error goes first to the status bar for the user, then to the log at error
                // level.
                TcMessageUtility.ReportStatus(ex);
                TcLogger.LogMessage(ex, TeLoggingLevel.Error);
            }
        }
    }
}
