/*
 * Replaces the current CAD part's bodies with a thickened version of its geometry, then triggers
 * regeneration of the geometry solution. OnExecute pauses the part tracker for the root part,
 * deletes the existing bodies and thickens. Command_Executed, subscribed in OnInitialize,
 * reactivates the tracker and starts a new-geometry task, unless import errors were handed to a
 * repair-context session instead. OnUpdate enables the command only for a non-assembly part with a
 * cutting plane that has no bodies yet, or whose bodies came from thickening.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using SCApi = SpaceClaim.Api.V16;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcExport3DViewCommand : SCApi.Extensibility.CommandCapsule
    {
        public TcExport3DViewCommand()
            : base("Export3DViewCommand")
        {
        }

        protected override void OnExecute(SCApi.Command command, SCApi.ExecutionContext context,
            Rectangle buttonRect)
        {
            try
            {
                // Nothing happens without a CAD part that has geometry, or when the session has no
                // root part URI.
                var cadPart = GetCADPart();
                if (cadPart?.CadPartGeometry != null)
                {
                    var currentSession = TcComponentRegistry.Instance
                        .GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
                    if (currentSession.DataScope.RootPartUri != null)
                    {
                        // Tracking is paused for the root part while bodies are deleted and
                        // rebuilt. Command_Executed turns it back on.
                        TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>()
                            .Deactivate(currentSession.DataScope.RootPartUri);

                        // Delete existing body before thickening up the new geo
                        DeleteExistingBody(cadPart);

                        var result = cadPart.ThickenUp();
                        if (result)
                        {
                            // Marking the geometry as thickened keeps the command enabled later,
                            // although the component now has bodies.
                            cadPart.ExportGeometryType = TeGeoExportGeometryType.ThickenedGeometry;
                            cadPart.Use2DExportPlaneGeometry = true;
                        }
                        else
                        {
                            TcMessageUtility.ReportStatus(23311201,
                                TeMessageType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported with the same message as a failed
                // thickening. base.OnExecute still runs.
                TcLogger.LogMessage(ex);
                TcMessageUtility.ReportStatus(23311201,
                    TeMessageType.Error);
            }

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnInitialize(SCApi.Command command)
        {
            // Follow-up work happens in the Executed handler rather than in OnExecute.
            command.Executed += Command_Executed;
            base.OnInitialize(command);
        }

        protected override void OnUpdate(SCApi.Command command)
        {
            // Starts disabled, and is enabled only when the active document's root part has
            // components and CanCommandEnabled agrees.
            command.IsEnabled = false;
            var activeDocument = TcActiveDocumentHelper.GetActiveDocument();
            if (activeDocument != null)
            {
                var liveComponents = activeDocument.RootPart.Components.ToList();
                if (liveComponents.Any())
                {
                    command.IsEnabled = CanCommandEnabled();
                }
            }
        }

        private void Command_Executed(object sender, EventArgs e)
        {
            var cadPart = GetCADPart();
            if (cadPart != null)
            {
                var currentSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>()
                    .CurrentDataSession;
                if (currentSession != null)
                {
                    // Reactivates the tracker paused in OnExecute. This runs whenever a CAD part
                    // and session exist, even if OnExecute skipped the deactivation.
                    TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>()
                        .Activate(currentSession.DataScope.RootPartUri);

                    // A new geometry task is created only when no error report was handed off;
                    // with reported errors nothing more happens.
                    var errorsReported = ReportImportErrors(cadPart);
                    if (!errorsReported)
                    {
                        var taskparam = new TcCADParam(new List<TcPDMObject>()) {IsUpdate2DPlane = false};
                        var taskTypeId = new TcTaskTypeIdentification("Create_New_Geometry_Solution");
                        currentSession.TaskFactory.CreateAndExecuteTask(taskTypeId, taskparam);
                    }
                }
            }
        }

        private void DeleteExistingBody(TcCADPart cadPart)
        {
            foreach (var body in cadPart.CadPartGeometry.Bodies)
            {
                // Null and already-deleted bodies are skipped.
                if (body != null && !body.SCBody.IsDeleted())
                {
                    body.Delete();
                }
            }
        }

        /// <summary>
        /// Returns true only when the import errors yield error elements and a repair-context
        /// session for the root part exists to run the reporting task. Otherwise it returns false,
        /// and the caller goes on to regenerate geometry.
        /// </summary>
        private bool ReportImportErrors(TcCADPart cadPart)
        {
            var reportNeeded = false;
            var errors = cadPart.GetImportErrors();
            if (errors.Any())
            {
                var errorElements = Tc2DImportErrorElementFactory.Create2DImportErrorData(errors);
                if (errorElements.Any())
                {
                    var dataSessionManager = TcComponentRegistry.Instance
                        .GetRegisteredComponent<TiDataSessionManager>();
                    var dataSession = dataSessionManager.CurrentDataSession;
                    if (dataSession != null && dataSession.DataScope != null)
                    {
                        var uri = dataSession.DataScope.RootPartUri;
                        if (uri != null)
                        {
                            var parentSession = dataSessionManager.GetDataSession(uri, TeTechnologyContext.Repair);
                            if (parentSession != null)
                            {
                                reportNeeded = true;
                                var taskParams = new DesignInfrastructure.TcImportErrorsReportingTaskParam(
                                    new List<TcPDMObject>(), errorElements);
                                parentSession.TaskFactory.CreateAndExecuteTask(
                                    new TcTaskTypeIdentification("Report_Import_Errors_Task"), taskParams, true);
                            }
                        }
                    }
                }
            }

            return reportNeeded;
        }

        private bool CanCommandEnabled()
        {
            var isEnabled = false;
            var cadPart = GetCADPart();
            // Requires a CAD part with a cutting plane and a component that is not deleted.
            if (cadPart != null && cadPart.GetCuttinGeometryPlane() != null && cadPart.Component != null &&
                !cadPart.Component.IsDeleted)
            {
                isEnabled = !cadPart.Component.IsAssembly;

                // Assemblies are always disabled. For other parts: no bodies means enabled; bodies
                // with export type ThickenedGeometry means enabled; bodies with any other type
                // means disabled.
                if (isEnabled && cadPart.Component.Bodies.Any() &&
                    cadPart.ExportGeometryType != TeGeoExportGeometryType.ThickenedGeometry)
                {
                    isEnabled = false;
                }
            }

            return isEnabled;
        }

        /// <summary>
        /// Returns null when there is no current session or data scope.
        /// </summary>
        private TcCADPart GetCADPart()
        {
            TcCADPart cadPart = null;
            var dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>()
                .CurrentDataSession;
            if (dataSession?.DataScope != null)
            {
                cadPart = dataSession.DataScope.GetPDMObject<TcCADPart>();
            }

            return cadPart;
        }
    }
}
