/*
 * Writes the active design to a geo file by choosing among a 2D sketch export, a 3D sheet-metal
 * export and an export of the root part's folded part. SaveFile first calls InitializeData to load
 * the active document, its design data session and the shared bend-session flag. It then reads the
 * CAD part's thickness, material, raw material and notch settings and picks a path from the part's
 * flags. The 3D paths suspend part tracking for the root part and run the export inside
 * TcKernel.ExecuteAndRollback. When no path applies, an error message id is reported to the status
 * bar instead.
 */
using SpaceClaim.Api.V16;
using System.Linq;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.StartupComponent;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.GeoExport
{
    public class TcGEOExportHandler : FileSaveHandler, TiGeoExport
    {
        private TiDataSession mDataSession;

        /// <summary>
        /// Static, so one value is shared by every instance of the handler. InitializeData sets it,
        /// and WriteStatusMessage, the sheet-metal export and the trailing 2D export in SaveFile
        /// read it.
        /// </summary>
        private static bool mIsBendDataSession
        {
            get;
            set;
        }
        private TiDocument mActiveDocument;

        public TcGEOExportHandler()
            : base("DradaRio", "geo")
        {

        }

        /// <summary>
        /// Exports 2D sketches
        /// </summary>
        /// <param name="path">geo file path</param>
        /// <param name="msg">message id to display in status bar</param>
        /// <param name="materialName">material name</param>
        /// <param name="rawMaterialName">raw material name</param>
        /// <param name="thickness">thickness of the part</param>
        private void TryToExport2DSketches(string path, int msg, string materialName, string rawMaterialName, double thickness, TsReNotchSettings renotchOptions)
        {
            // Unlike the string overload below, this one reports the caller's message id when
            // there are no 2D sketches. It takes material before raw material and never asks for
            // 2D export plane data.
            if (TcSpaceClaimUtils.Is2DSketches())
            {
                var docRelationsRepository = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentRelationsRepository>();
                if (mActiveDocument != null)
                {
                    // An active document that is not a GAD document is swapped for its related GAD
                    // document, so the sketches come from that GAD root part.
                    var documnet = docRelationsRepository.IsGADDocument(mActiveDocument) ? mActiveDocument : docRelationsRepository.GetGadDocumentForGam(mActiveDocument);
                    TcSpaceClaimUtils.Export2DSketches(documnet.RootPart, path, false, null, false, thickness, materialName, rawMaterialName, renotchOptions, false);
                }
                else
                {
                    // Without an active tracked document, falls back to the main part of the
                    // active SpaceClaim window, wrapped as a TcModelerPart; any other document
                    // kind exports nothing.
                    var document = Window.ActiveWindow.Document;
                    if (document is Document && document.MainPart is Part documentMainPart)
                    {
                        TcSpaceClaimUtils.Export2DSketches(TcModelerEntityFactory.Create(documentMainPart, true) as TcModelerPart, path, false, null, false, thickness, materialName, rawMaterialName, renotchOptions, false);
                    }
                }
            }
            else
            {
                TcMessageUtility.ReportStatus(msg, TeMessageType.Error);
            }
        }

        public override void SaveFile(string path)
        {
            // Must run first, because GetCADPart and every branch below read the fields this call
            // refreshes.
            InitializeData();

            TcCADPart cadPart = GetCADPart();
            bool exportedWithPlane = false;

            if (cadPart != null && mActiveDocument != null)
            {
                var documentRelationsRepository = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentRelationsRepository>();
                var currentActiveDocument = documentRelationsRepository.IsGADDocument(mActiveDocument) ? mActiveDocument : documentRelationsRepository.GetGadDocumentForGam(mActiveDocument);

                double thickness = cadPart.GetThickness().Value;
                string materialName = cadPart.Material != null ? cadPart.Material.Name : string.Empty;
                string rawMaterialName = cadPart.RawMaterial != null ? cadPart.RawMaterial.RawMaterialName : string.Empty;

                // The export plane path is checked before any other. The plane becomes the part's
                // active datum, or null if none is returned, and the 2D export is asked to
                // consider plane data. exportedWithPlane keeps the trailing 2D export below from
                // running a second time.
                if (cadPart.Use2DExportPlaneGeometry && TcSpaceClaimUtils.Has2DExportPlane(currentActiveDocument.RootPart))
                {
                    DatumPlane exportPlane = TcSpaceClaimUtils.Get2DExportPlane(currentActiveDocument.RootPart);
                    cadPart.ActiveDatum = exportPlane != null ? new TcDatumPlane(new TcSpaceClaimDatumPlane(exportPlane)) : null;
                    // The string overload takes raw material before material, so the arguments are
                    // in this order on purpose.
                    TryToExport2DSketches(path, rawMaterialName, materialName, thickness, cadPart.GetNotchReplacementOptions(), true);
                    exportedWithPlane = true;
                }

                else if (cadPart.HasGeometry && !cadPart.IsPartAnAssembly() && cadPart.IsValidSheetMetalPart())
                {
                    // Only a single non-assembly part with geometry that passes the sheet-metal
                    // check reaches the 3D export.
                    TryToExportSheetMetalPart(path, cadPart);
                }
                else if (cadPart.HasGeometry && !cadPart.IsPartAnAssembly())
                {
                    // A part whose geometry is no valid sheet-metal part has nothing to export.
                    WriteStatusMessage();
                }
                else if (!cadPart.HasGeometry && !TcSpaceClaimUtils.Is2DSketches())
                {
                    // A part without geometry and without 2D sketches is exported from the root
                    // part's FoldedPart; if there is none, message 23311068 is reported. A part
                    // without geometry whose document has 2D sketches matches none of these
                    // branches and is handled by the trailing block.
                    var unfoldedPart = mActiveDocument.RootPart.FoldedPart;
                    if (unfoldedPart != null)
                    {
                        TryExportInvalidPart(path, unfoldedPart, cadPart.GetThickness().Value, cadPart.GetNotchReplacementOptions());
                    }
                    else
                    {
                        TcMessageUtility.ReportStatus(23311068, TeMessageType.Error);
                    }
                }
            }
            else if (mActiveDocument != null)
            {
                // With no CAD part, the string overload runs with null names and a thickness of
                // 0.001, so missing sketches are reported through WriteStatusMessage.
                TryToExport2DSketches(path, null, null, 0.001, TsReNotchSettings.DefaultSettings);
            }
            else
            {
                // With no active document, the int overload itself reports 23311068 when there are
                // no sketches; otherwise it uses the active window's main part.
                TryToExport2DSketches(path, 23311068, null, null, 0.001, TsReNotchSettings.DefaultSettings);
            }

            // These checks run after the export branches above, so the assembly error can follow
            // an earlier attempt.
            if (cadPart != null && cadPart.HasGeometry && cadPart.IsPartAnAssembly())
            {
                // An assembly with geometry matches none of the branches above except the export
                // plane path, so without a plane this is the only outcome it gets.
                TcMessageUtility.ReportStatus(23311064, TeMessageType.Error);
            }
            else if (cadPart != null && !cadPart.HasGeometry && mActiveDocument != null && TcSpaceClaimUtils.Is2DSketches() && !exportedWithPlane)
            {
                // Exports a part without geometry from its 2D sketches, with names falling back to
                // empty strings as above.
                string rawMaterial = string.Empty;
                double thickness = cadPart.GetThickness().Value;
                if (cadPart.RawMaterial != null)
                {
                    rawMaterial = cadPart.RawMaterial.RawMaterialName;
                }
                string materialName = string.Empty;
                if (cadPart.Material != null)
                {
                    materialName = cadPart.Material.Name;
                }
                // For example, a bend session passes 23311065 and any other session passes
                // 23311067. The id only takes effect if the overload's own Is2DSketches check
                // returns false.
                TryToExport2DSketches(path, mIsBendDataSession ? 23311065 : 23311067, materialName, rawMaterial, thickness, cadPart.GetNotchReplacementOptions());
            }
        }

        /// <summary>
        /// Try to exports the invalid part.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="modelerPart">The modeler part.</param>
        /// <param name="partThickness">The part thickness.</param>
        private void TryExportInvalidPart(string path, TcModelerPart modelerPart, double partThickness, TsReNotchSettings renotchOptions)
        {
            // Tracking for the root part is deactivated before the export and activated again once
            // ExecuteAndRollback returns.
            TcCadPartTrackerRepo cadPartRepo = TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();
            cadPartRepo.Deactivate(mActiveDocument.RootPartName);
            TcKernel.ExecuteAndRollback(() =>
            {
                // Only an unfoldable part is exported, and only when the active component wraps a
                // SpaceClaim component; otherwise no file is written and nothing is reported.
                if (modelerPart.IsPartUnfoldable)
                {
                    TcComponent component = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>()
                                                                                                       .GetActiveComponent(mActiveDocument.RootPart.Components);
                    if (component != null && component.SpaceClaimComponent.Component != null)
                    {
                        TcSpaceClaimUtils.GeoExport(path, component.SpaceClaimComponent.Component, partThickness, renotchOptions);
                    }
                }
            });

            cadPartRepo.Activate(mActiveDocument.RootPartName);
        }

        /// <summary>
        /// Exports 3D sheet metal part
        /// </summary>
        /// <param name="path">geo file path</param>
        /// <param name="cadPart">cad part data</param>
        private void TryToExportSheetMetalPart(string path, TcCADPart cadPart)
        {
            TcCadPartTrackerRepo cadPartRepo = TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();
            cadPartRepo.Deactivate(mActiveDocument.RootPartName);
            // Captured inside the lambda before the export and restored after it, so a bend
            // session returns to the bend operation that was current. The value stays 0 outside
            // bend sessions, where the restore block is skipped.
            int currentOperationIndex = 0;
            TcKernel.ExecuteAndRollback(() =>
            {
                if (mIsBendDataSession && mDataSession.InteractionResourceManager.ViewNavigationManager != null)
                {
                    currentOperationIndex = mDataSession.InteractionResourceManager.ViewNavigationManager.CurrentBendOperationIndex;
                }
                TcComponent component = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>()
                                                                                                    .GetActiveComponent(mActiveDocument.RootPart.Components);
                // Uses the TcComponent overload of GeoExport, whereas TryExportInvalidPart passes
                // the underlying SpaceClaim component.
                TcSpaceClaimUtils.GeoExport(path, component, cadPart.GetThickness().Value, cadPart.GetNotchReplacementOptions());
            });
            if (mIsBendDataSession && mDataSession.InteractionResourceManager.ViewNavigationManager != null)
            {
                // Collision checking is switched off before the view is moved back to the saved
                // index.
                mDataSession.InteractionResourceManager.ViewNavigationManager.IsRequiredToCheckCollision = false;
                mDataSession.InteractionResourceManager.ViewNavigationManager.SetCurrentIndex(currentOperationIndex, false);
            }

            cadPartRepo.Activate(mActiveDocument.RootPartName);
        }
        private void InitializeData()
        {
            // If there is no current data session, no document manager or no active document, the
            // fields keep whatever values they had before, because nothing here clears them.
            TiDataSessionManager dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();

            if (dataSessionManager.CurrentDataSession != null)
            {
                TiDocumentManager docMan = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
                if (docMan != null)
                {
                    mActiveDocument = docMan.ActiveDocument;
                    if (mActiveDocument != null)
                    {
                        // The session is looked up by the document's Uri in the Design context,
                        // and the bend flag is derived from that session.
                        mDataSession = dataSessionManager.GetDataSession(mActiveDocument.Uri, TeTechnologyContext.Design);
                        mIsBendDataSession = GetIsBendDataSession();
                    }
                }
            }
        }
        /// <summary>
        /// Returns null without an active document; otherwise returns the TcCADPart held in the
        /// data session's scope.
        /// </summary>
        private TcCADPart GetCADPart()
        {
            if (mActiveDocument != null)
            {
                var cadPart = mDataSession.DataScope.GetPDMObject<TcCADPart>();

                return cadPart;
            }

            return null;
        }

        /// <summary>
        /// Called only by GetIsBendDataSession.
        /// </summary>
        private TcMfgPart GetMfgPart()
        {
            if (mActiveDocument != null)
            {
                return mDataSession.DataScope.GetPDMObject<TcMfgPart>();
            }

            return null;
        }

        /// <summary>
        /// Exports 2D sketches
        /// </summary>
        /// <param name="path">geo file path</param>
        /// <param name="rawMaterialName">raw material name</param>
        /// <param name="materialName">material</param>
        /// <param name="thickness">thickness of the part</param>
        private void TryToExport2DSketches(string path, string rawMaterialName, string materialName, double thickness, TsReNotchSettings notchReplacementOptions, bool consider2DExportPlaneData = false)
        {
            // Differs from the int overload in three ways: raw material comes before material,
            // missing sketches are reported through WriteStatusMessage, and the caller chooses
            // whether 2D export plane data is considered.
            if (TcSpaceClaimUtils.Is2DSketches())
            {
                var docRelationsRepository = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentRelationsRepository>();
                if (mActiveDocument != null)
                {
                    var documnet = docRelationsRepository.IsGADDocument(mActiveDocument) ? mActiveDocument : docRelationsRepository.GetGadDocumentForGam(mActiveDocument);
                    TcSpaceClaimUtils.Export2DSketches(documnet.RootPart, path, false, null, false, thickness, materialName, rawMaterialName, notchReplacementOptions, consider2DExportPlaneData);
                }
                else
                {
                    var document = Window.ActiveWindow.Document;
                    if (document is Document && document.MainPart is Part documentMainPart)
                    {
                        TcSpaceClaimUtils.Export2DSketches(TcModelerEntityFactory.Create(documentMainPart, true) as TcModelerPart, path, false, null, false, thickness, materialName, rawMaterialName, notchReplacementOptions, consider2DExportPlaneData);
                    }
                }
            }
            else
            {
                WriteStatusMessage();
            }
        }

        /// <summary>
        /// Chooses the error id in this order: 23311065 in a bend session; otherwise 23311066 or
        /// 23311067, depending on whether the root part has any components; otherwise 23311068 when
        /// there is no active document. For example, a non-bend document whose root part has two
        /// components reports 23311066.
        /// </summary>
        private void WriteStatusMessage()
        {
            if (mIsBendDataSession)
            {
                TcMessageUtility.ReportStatus(23311065, TeMessageType.Error);
            }
            else
            {
                if (mActiveDocument != null)
                {
                    TcMessageUtility.ReportStatus(mActiveDocument.RootPart.Components.Any() ? 23311066
                                                                               : 23311067, TeMessageType.Error);
                }
                else
                {
                    TcMessageUtility.ReportStatus(23311068, TeMessageType.Error);
                }
            }
        }

        /// <summary>
        /// True exactly when the session's data scope holds a TcMfgPart. The result is computed
        /// once per InitializeData and stored in the static flag.
        /// </summary>
        private bool GetIsBendDataSession()
        {
            if (GetMfgPart() != null)
            {
                return true;
            }

            return false;
        }
    }
}
