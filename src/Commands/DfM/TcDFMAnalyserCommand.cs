/*
 * Runs a DfM analysis on the part of the active document. OnExecute takes the active document from
 * the registered document manager, asks TcDfMHelper for its modeler part, and passes that part
 * with the document URI to CreateAndAnalysePart. CreateAndAnalysePart gathers the part's geometry
 * entities and hands them, with a task factory built for that URI, to a
 * TcGeometryChangeEventGenerator. Known failures are shown in the status bar instead of being
 * thrown. OnUpdate enables the command only for a document whose active component is not an
 * assembly, and only while the "AutoMode" setting is off.
 */
using System;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.Commands.DfM
{
    /// <summary>
    /// class for TcDFMAnalyserCommand
    /// </summary>
    public sealed class TcDFMAnalyserCommand : CommandCapsule
    {
        #region public methods

        /// <summary>Initializes a new instance of the <see cref="TcDFMAnalyserCommand"/> class.</summary>
        public TcDFMAnalyserCommand()
            : base("DFMAnlayserCommand")
        {
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="context">The context.</param>
        /// <param name="buttonRect">The button rect.</param>
        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            var activeDocument = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;

            // Without an active document the command does nothing and reports nothing.
            if (activeDocument != null)
            {
                try
                {
                    var modelerPart = TcDfMHelper.GetModelerPart(activeDocument);
                    // A null modeler part skips analysis without any message.
                    if (modelerPart != null)
                    {
                        CreateAndAnalysePart(modelerPart, activeDocument.Uri);
                    }
                }
                catch (TcSheetPartGeometryException)
                {
                    // Unsupported geometry (tube and profile) for which arise exceptions.
                    Application.ReportStatus(Resource.UnSupportedGeometryExceptionMsg);
                }
            }
        }

        /// <summary>
        /// Updates the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void OnUpdate(Command command)
        {
            // The command starts out disabled, so any check below that fails leaves it off.
            command.IsEnabled = false;

            var document = TcActiveDocumentHelper.GetActiveDocument();

            // When this setting reads true, the command stays disabled whatever document is open.
            var isEditorMode = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>()
                                  .GetValue<bool>("AutoMode");
            
            if (document != null && !isEditorMode)
            {
                var components = document.RootPart.Components.ToList();

                // With no components, GetActiveComponent is never called and the command stays
                // disabled.
                if (components.Any())
                {
                    var component = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>()
                                      .GetActiveComponent(document.RootPart.Components);

                    if (component != null)
                    {
                        // The command is enabled only when the active component is not an
                        // assembly.
                        command.IsEnabled = !TcSpaceClaimComponentUtils.IsAssembly(component, false);
                    }
                }
            }
            
        }

        #endregion

        #region private methods

        /// <summary>Creates the and analyse part.</summary>
        /// <param name="modelerPart">The modeler part.</param>
        /// <param name="documentUri">The document URI.</param>
        private static void CreateAndAnalysePart(TcModelerPart modelerPart, Uri documentUri)
        {
            // An empty message means success. Each catch below fills it in, and one report at the
            // end shows it. Exceptions of any other type propagate to the caller.
            var errorMessage = string.Empty;
            try
            {
                var geometryEntities = TcDfMHelper.GetGeometryEntities(modelerPart).ToList();
                // If the part yields no geometry entities, no analyser is created and no status is
                // shown.
                if (geometryEntities.Any())
                {
                    // The task factory is obtained for the document's URI, so the analysis tasks
                    // belong to that document.
                    new TcGeometryChangeEventGenerator().AnalyseFeatures(
                        TcDfMHelper.GetTaskFactory(documentUri),
                        geometryEntities);
                }
            }
            catch (ArgumentNullException ex)
            {
                errorMessage = ex.Message;
            }
            catch (TcGeometryException ex)
            {
                errorMessage = ex.Message;
            }
            catch (System.IO.FileNotFoundException ex)
            {
                errorMessage = ex.Message;
            }

            // An exception whose Message is empty still leaves nothing to report, so no status is
            // shown for it.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Application.ReportStatus(errorMessage);
            }
        }

        #endregion
    }

    /// <summary>
    /// class for TcDfmAnalyserGroupCommand
    /// </summary>
    internal sealed class TcDfmAnalyserGroupCommand : CommandCapsule
    {
        #region constructors

        /// <summary>Initializes a new instance of the <see cref="TcDfmAnalyserGroupCommand"/> class.</summary>
        public TcDfmAnalyserGroupCommand()
            : base("DfmAnalyserGroupCommand")
        {
        }

        #endregion
    }
}
