/*
 * Dissolves the active assembly into separate part files through a background task, then packages,
 * records and saves the results. OnExecute prepares a storage folder, starts the
 * "Dissolve_Assembly" task in the parent data session and registers
 * PostAssemblyDissolvementHandler to run when that task completes. The handler builds the package
 * in the folder, marks the document as exploded, writes an assembly XML into memory and passes it
 * with the collected part files to SaveAssembly. The progress overlay is shared state: OnExecute
 * creates it and the handler disposes it. OnInitialize caches a license check that gates OnUpdate,
 * and OnDocumentRemoved clears a removed document's explode folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.DocumentManagement.NavigationTree;
using SCApi = SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.MVVM.Event;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.Common.Infrastructure.Collections;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.Interface.NativeInterfaces;
using Valdano.DradaRio.RepairInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Licensing;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    [Common.Infrastructure.UsedImplicitly]
    public class TcExplodeAssemblyCommand : SCApi.Extensibility.CommandCapsule
    {
        /// <summary>
        /// Resolved once in the constructor and used by OnExecute, OnUpdate and the
        /// document-removed subscription.
        /// </summary>
        private readonly TiDocumentManager mDocumentManager;
        /// <summary>
        /// Created only outside auto mode. PostAssemblyDissolvementHandler disposes and clears it
        /// once its write block finishes.
        /// </summary>
        private TcProgressOverlayService mOverlayService;
        /// <summary>
        /// Cached by OnInitialize, so later updates do not re-check the license.
        /// </summary>
        private bool mAssemblyLicenseAvailable;

        public TcExplodeAssemblyCommand() : base("ExplodeAssemblyCommand")
        {
            mDocumentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            // Removing a document triggers cleanup of the folder it was exploded into.
            mDocumentManager.DocumentRemoved += OnDocumentRemoved;
        }

        protected override void OnExecute(SCApi.Command command, SCApi.ExecutionContext context,
            Rectangle buttonRect)
        {
            var appSettings = TcComponentRegistry.Instance.GetRegisteredComponent<AppFW.BaseFramework.ApplicationSettings.TiApplicationSettingsManager>();
            // In auto mode no progress overlay is shown.
            var autoMode = appSettings.GetValue<bool>("AutoMode");
            if (!autoMode)
            {
                mOverlayService = new TcProgressOverlayService(CadViewResources.DissolveAssemblyProgressOverlayTitle);
                mOverlayService.ShowNonModalOverlay(CadViewResources.DissolveAssemblyProgressOverlayStatusMsg);
            }

            var activeDocument = mDocumentManager.ActiveDocument;
            var dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().GetDataSession(activeDocument.Uri);
            // The task runs in the parent session when one exists, otherwise in the document's own
            // session.
            var parentDataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionTree>().GetParent(dataSession) ?? dataSession;

            // The part to explode is the master of the first component under the root part. First
            // throws if the root has no components.
            var sourcePart = activeDocument.NativeDocument.RootPart.Components.First().SpaceClaimComponent.Component.Content.Master;
            // Besides choosing the folder, this clears old output from it and may return an empty
            // string.
            var storagePath = GetStoragePath(sourcePart.Document);

            // Non-empty command data is passed to the task as an extra argument alongside the
            // folder.
            var taskParam = string.IsNullOrEmpty(context.Data)
                ? new TcDissolveAssemblyTaskParam(storagePath)
                : new TcDissolveAssemblyTaskParam(storagePath, context.Data);

            var task =
             parentDataSession.TaskFactory.CreateAndExecuteTask(new TcTaskTypeIdentification("Dissolve_Assembly"), taskParam);

            var bulletin = TcComponentRegistry.Instance.GetRegisteredComponent<TiTaskBulletin>();
            // Uses the bulletin's running-task token when it has one, and the task's own token
            // otherwise.
            var token = bulletin.GetRunningTaskToken(task.TaskStatusToken) ?? task.TaskStatusToken;

            // The handler works on the values captured here, even if the active document changes
            // before the task completes.
            bulletin.RegisterCallbackOnCompletion(token, () =>
                PostAssemblyDissolvementHandler(sourcePart, storagePath, parentDataSession, activeDocument));

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnInitialize(SCApi.Command command)
        {
            var licenseCheckResult = TcLicenseUtil.CheckLicense(TcLicenseUtil.GenerateChallenge(32),
                TeFeatureId.AssemblyDissolve);
            mAssemblyLicenseAvailable = licenseCheckResult.Status;

            base.OnInitialize(command);
        }
        protected override void OnUpdate(SCApi.Command command)
        {
            command.IsEnabled = mAssemblyLicenseAvailable && (mDocumentManager.ActiveDocument != null) && TcExplodeHelper.IsDocumentExplodable();
            base.OnUpdate(command);
        }

        /// <summary>
        /// Every *.ttng file in the folder becomes a part entry holding its raw bytes, and each
        /// component with only 2D geometry adds an entry created with "geo". The entries and the
        /// XML bytes are saved against the solution document by the active session, or by its
        /// parent when the session itself cannot save.
        /// </summary>
        private void SaveAssembly(string path, MemoryStream xmlStream,
            IEnumerable<SCApi.Component> explodableComponents)
        {
            var docMan = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            var activeDocument = docMan.ActiveDocument;

            var dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().GetDataSession(activeDocument.Uri);
            var saveProcessInitiator = dataSession as TiCanSave
                                       ?? TcComponentRegistry.Instance.GetRegisteredComponent<TcDataSessionTree>().GetParent(dataSession) as TiCanSave;

            var parts = new System.Collections.ObjectModel.Collection<TcPartInfo>();
            foreach (var pttngFileName in Directory.GetFiles(path, "*.ttng"))
            {
                var partName = Path.GetFileNameWithoutExtension(pttngFileName);
                // Pairs a file with the component whose template name equals the file name without
                // extension, e.g. Bracket.ttng with template Bracket. With no match the template
                // is null.
                var template = explodableComponents
                    .Where(c => c.Template.Name == partName)
                    .FirstOrDefault();

                var geoInfo = new TcPartInfo(Path.GetFileName(pttngFileName),
                    File.ReadAllBytes(pttngFileName), null, template);
                parts.Add(geoInfo);
            }

            foreach (var component in explodableComponents)
            {
                if (component.HasOnly2DGeometry())
                {
                    // Only the first entry created for the component is kept.
                    var partInfo = TcPartInfoCreator.CreatePartInfo(new List<SCApi.Component> { component }, "geo").FirstOrDefault();
                    parts.Add(partInfo);
                }
            }

            var solution = docMan.GetSolutionDocument(activeDocument);
            saveProcessInitiator.SaveAssembly(solution, parts, xmlStream.ToArray());
        }

        /// <summary>
        /// Writes the assembly XML for the source part and the masters of the exploded components
        /// into the given stream.
        /// </summary>
        private void WriteXml(Stream outStream, IEnumerable<SCApi.Component> explodableComponents, SCApi.Part sourcePart)
        {
            var parts = explodableComponents.Select(t => t.Content.Master);
            new TcAssemblyXmlWriter(outStream).Write(sourcePart, parts);
        }

        /// <summary>
        /// Uses the temp path provider's folder, or the document's own folder when the provider
        /// gives no path. An unsaved document is saved first, and an empty string comes back if it
        /// still has no path.
        /// </summary>
        private string GetStoragePath(SCApi.Document activeDocument)
        {
            string path;

            try
            {
                path = TcComponentRegistry.Instance.GetRegisteredComponent<TcTempFileFactoryProvider>()
                    .TempPathProvider.GetPath();

                if (string.IsNullOrEmpty(path))
                {
                    if (string.IsNullOrEmpty(activeDocument.Path))
                    {
                        // Saving gives an unsaved document a path. The check below catches a save
                        // that still left none.
                        activeDocument.Save();
                    }

                    if (string.IsNullOrEmpty(activeDocument.Path))
                    {
                        return string.Empty; // The document was not saved 
                    }

                    path = Path.GetDirectoryName(activeDocument.Path);
                    if (string.IsNullOrEmpty(path))
                    {
                        return string.Empty;
                    }
                }

                // Environment variables are expanded before the main part's name is appended, e.g.
                // base C:\Work and display name Frame give C:\Work\Frame.
                path = Environment.ExpandEnvironmentVariables(path);
                path = Path.Combine(path, activeDocument.MainPart.DisplayName);

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                    // A freshly created folder is returned without any clearing.
                    return path;
                }

                // In an existing folder, .scdoc files survive (the extension is compared after
                // lowercasing). Every other file and all subfolders are deleted.
                Directory.GetFiles(path).AsEnumerable()
                    .Where(filePath => (Path.GetExtension(filePath) ?? string.Empty).ToLower() != ".scdoc")
                    .ForEach(File.Delete);

                Directory.GetDirectories(path)
                    .ForEach(directory =>
                    {
                        Directory.Delete(directory, true);
                    });
            }
            catch (UnauthorizedAccessException)
            {
                // Each exception type reports its own status message and yields an empty path.
                // IOException is caught before the general handler.
                path = string.Empty;
                TcMessageUtility.ReportStatus(23311045,
                    TeMessageType.Information);
            }
            catch (IOException)
            {
                path = string.Empty;
                TcMessageUtility.ReportStatus(23311046,
                    TeMessageType.Information);
            }
            catch (Exception)
            {
                path = string.Empty;
                TcMessageUtility.ReportStatus(23311047,
                    TeMessageType.Information);
            }

            return path;
        }

        /// <summary>
        /// When the removed document's explode folder holds any .scdoc file, only its top-level
        /// non-.scdoc files are deleted. Otherwise the whole folder is deleted recursively.
        /// Documents without an existing explode folder are ignored.
        /// </summary>
        private void OnDocumentRemoved(object sender, TcSubjectEventArgs<TiDocument> e)
        {
            var document = e.Subject;

            if (document is null)
            {
                return;
            }
            if (string.IsNullOrEmpty(document.ExplodePath))
            {
                return;
            }
            if (!Directory.Exists(document.ExplodePath))
            {
                return;
            }

            var explodeFolder = new DirectoryInfo(document.ExplodePath);
            var explodedFiles = explodeFolder.GetFiles();

            if (explodedFiles.Any(f => f.Extension.Equals(".scdoc", StringComparison.OrdinalIgnoreCase)))
            {
                explodedFiles
                    .Where(f => !f.Extension.Equals(".scdoc", StringComparison.OrdinalIgnoreCase))
                    .ToList()
                    .ForEach(f =>
                {
                    File.Delete(f.FullName);
                });
            }
            else
            {
                Directory.Delete(document.ExplodePath, true);
            }
        }

        /// <summary>
        /// Runs inside a SpaceClaim write block after the dissolve task completes. When the
        /// designed part has no assembly aspect, or there is no CAD part, the document is marked
        /// not exploded and nothing is built.
        /// </summary>
        private void PostAssemblyDissolvementHandler(SCApi.Part part, string storagePath,
            TiDataSession dataSession, TiDocument activeDocument)
        {
            SCApi.WriteBlock.ExecuteTask("PostDissolvementHandler", () =>
            {
                var designedPart = dataSession.DataScope.GetPDMObject<TechnologyUtility.TcDesignedPart>();
                var cadPart = dataSession.DataScope.GetPDMObject<ValdanoTechnologyInfra.ProcessDataModel.TcCADPart>();
                var assemblyAspect = designedPart.AssemblyAspect;
                if (assemblyAspect is null)
                {
                    if (activeDocument != null)
                    {
                        activeDocument.IsExploded = false;
                    }

                    return;
                }

                // Materialized once, so the dictionary, the cleanup, the XML and the count all see
                // the same list.
                var panels = assemblyAspect.ExplodedComponents.ToList();

                string materialName = string.Empty;

                if (cadPart != null && cadPart.Material != null)
                {
                    materialName = cadPart.Material.Name;
                }

                // Components without sheet-metal data map to the default provider. Sheet-metal
                // components get raw materials looked up by the CAD part's material name and their
                // own thickness, plus the design tool list.
                var explosionData = panels.ToDictionary(component => component,
                    component =>
                    {
                        if (component.Template.SheetMetal == null)
                        {
                            return default(TsExplodedComponentDataProvider);
                        }

                        return new TsExplodedComponentDataProvider
                        {
                            RawMaterialInfo =
                                TcMaterialCreator.TryGetRawMaterials(materialName, component.Template.SheetMetal.Thickness),
                            ToolList = designedPart.DesignToolList
                        };
                    });

                // The CAD part's notch options replace the defaults. Without a CAD part the
                // handler stops, since the build needs its thickness.
                var settings = TsReNotchSettings.DefaultSettings;
                if (cadPart != null)
                {
                    settings = cadPart.GetNotchReplacementOptions();
                }
                else
                {
                    if (activeDocument != null)
                    {
                        activeDocument.IsExploded = false;
                    }

                    return;
                }

                // cadPart is known to be set here.
                new TcAssemblyPackageBuilder(storagePath, explosionData, cadPart.GetThickness().Value, settings)
                    .Build();

                if (activeDocument != null)
                {
                    // The recorded path lets OnDocumentRemoved clean this folder later.
                    activeDocument.ExplodePath = storagePath;
                    activeDocument.IsExploded = true;
                }

                // Deletes <storagePath>/<master name>.scdoc for each panel where present, before
                // the XML and save step.
                Cleanup(storagePath, panels.Select(component => component.Content.Master.Name));

                try
                {
                    // The XML is buffered in memory and passed to SaveAssembly as a byte array.
                    using (var ms = new MemoryStream())
                    {
                        WriteXml(ms, panels, part);
                        SaveAssembly(storagePath, ms, panels);
                    }

                    try
                    {
                        // The success message carries the panel count. If formatting throws
                        // FormatException, it is retried with an extra "-" argument.
                        TcMessageUtility.ReportStatus(23311080, TeMessageType.Success,
                            panels.Count.ToString(CultureInfo.CurrentUICulture));
                    }
                    catch (FormatException)
                    {
                        TcMessageUtility.ReportStatus(23311080, TeMessageType.Success,
                            panels.Count.ToString(CultureInfo.CurrentUICulture), "-");
                    }
                }
                catch (Exception ex)
                {
                    // A failure while writing or saving is reported against the document id of the
                    // session, or of its parent when the session has no fabrication info.
                    var parentDataSessionTree = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionTree>();
                    var docId = (dataSession as TiHasFabInfo ?? parentDataSessionTree.GetParent(dataSession) as TiHasFabInfo)
                                .DocumentId
                                .ToString(CultureInfo.InvariantCulture);
                    ReportFileSaveException(docId, ex);
                }
            });

            // Runs after the write block returns, so the overlay stays up for the whole
            // post-processing.
            if (mOverlayService != null)
            {
                mOverlayService.Dispose();
                mOverlayService = null;
            }
        }


        /// <summary>
        /// Missing files are skipped, and only top-level .scdoc files named after the components
        /// are touched.
        /// </summary>
        private void Cleanup(string storagePath, IEnumerable<string> componentNames)
        {
            componentNames
                .Select(componentName => Path.Combine(storagePath, componentName + ".scdoc"))
                .Where(File.Exists)
                .ForEach(File.Delete);
        }

        /// <summary>
        /// Reports the file name and message to the user, reports the exception itself, and logs it
        /// in English at error level.
        /// </summary>
        private void ReportFileSaveException(string fileName, Exception saveException)
        {
            TcMessageUtility.ReportStatus(23310003, TeMessageType.Information,
                fileName, saveException.Message);
            TcMessageUtility.ReportStatus(saveException);
            TcMessageUtility.LogMessageInEnglish(23310003,
                TeLoggingLevel.Error, saveException, fileName, saveException.Message);
        }
    }
}
