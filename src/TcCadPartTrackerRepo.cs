namespace Valdano.DradaRio.BoostDesign
{
    using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
    using Valdano.DradaRio.AppFW.BaseFramework.Command;
    using Valdano.DradaRio.AppFW.DocumentManagement;
    using Valdano.DradaRio.AppFW.MVVM.ViewModel;
    using Valdano.DradaRio.Common.InfrastructureInterface;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Valdano.DradaRio.SystemFW;
    using Valdano.DradaRio.SystemFW.Helper;
    using Valdano.DradaRio.TechnologyUtility;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Custom Object Repository class for Boost DesignModule.
    /// </summary>
    public class TcCadPartTrackerRepo : TiAppRegistry, TiCadPartTrackerRepo
    {
        /////////////////////////////////////////////////////////////////////////////
        // Fields
        /// <summary>
        /// Cad PartTracker Document and CustomObject Dictionary
        /// </summary>
        private IDictionary<TiDocument, TiCADPartTracker> CadPartCustomObjRepo
        {
            get;
            set;
        }

        /////////////////////////////////////////////////////////////////////////////
        // Public methods

        /// <summary>
        /// Cleanup initialized resources
        /// </summary>
        public void CleanupStartupComponent()
        {
            // Each tracker must unsubscribe before the map is cleared, otherwise undo/redo
            // handlers keep firing for closed documents.
            foreach (var customObject in this.CadPartCustomObjRepo)
            {
                customObject.Value.CleanUpPartTracker();
            }

            this.CadPartCustomObjRepo.Clear();
        }

        /// <summary>
        /// Adds the specified data session.
        /// </summary>
        /// <param name="dataSession">The data session.</param>
        public void Add(TcDesignDataSession dataSession)
        {
            // In AutoMode no tracker is created at all.
            if (TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().
                    GetValue<bool>("AutoMode"))
            {
                return;
            }

            if (dataSession != null)
            {
                var itsDocumentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
                TiDocument itsTiDocument = itsDocumentManager.GetDocument(dataSession.DataScope.RootPartUri);

                // Trackers are only made for documents whose data scope holds a designed part, and
                // at most one per document.
                if (itsTiDocument != null && dataSession.DataScope.GetPDMObject<TcDesignedPart>() != null)
                {
                    if (!this.CadPartCustomObjRepo.ContainsKey(itsTiDocument))
                    {
                        // Creation runs as a kernel command, presumably because building the
                        // custom object changes the modeller document.
                        TcKernel.Execute(
                            "CreateCadPartCustObj",
                            new TdCommandTask(() =>
                            {
                                var itsProtoDefPartTracker = new TcCADPartTracker(itsTiDocument.RootPart, dataSession.DataScope, dataSession.TaskFactory);
                                this.CadPartCustomObjRepo.Add(itsTiDocument, itsProtoDefPartTracker);
                            }));
                    }
                }
            }
        }

        /// <summary>
        /// activate a custom object of named part
        /// </summary>
        /// <param name="partName">
        /// part name to activate
        /// </param>
        public void Activate(string partName)
        {
            TiDocumentManager documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            TiDocument itsDocument = documentManager.GetDocument(partName);
            this.ActivatePartTracker(true, itsDocument);
        }

        /// <summary>
        /// activate a custom object of given uri
        /// </summary>
        /// <param name="uri">
        /// document uri to activate.
        /// </param>
        public void Activate(Uri uri)
        {
            TiDocumentManager documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            TiDocument itsDocument = documentManager.GetDocument(uri);
            this.ActivatePartTracker(true, itsDocument);
        }

        /// <summary>
        /// deactivate a custom object of named part
        /// </summary>
        /// <param name="partName">
        /// part name for which custom object to be deactivated
        /// </param>
        public void Deactivate(string partName)
        {
            TiDocumentManager documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            TiDocument itsDocument = documentManager.GetDocument(partName);
            this.ActivatePartTracker(false, itsDocument);
        }

        /// <summary>
        /// deactivate a custom object of given document uri
        /// </summary>
        /// <param name="uri">
        ///  document uri for which custom object to be deactivated
        /// </param>
        public void Deactivate(Uri uri)
        {
            TiDocumentManager documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            TiDocument itsDocument = documentManager.GetDocument(uri);
            this.ActivatePartTracker(false, itsDocument);
        }

        /// <summary>
        /// Initialize resources used by this StartupComponent
        /// </summary>
        public void InitializeStartupComponent()
        {
            this.CadPartCustomObjRepo = new Dictionary<TiDocument, TiCADPartTracker>();
        }

        /// <summary>
        /// Removes the repo entry for document.
        /// This has been handled for the below scenario.
        /// 1) When the ProtoDefPartTracker is not removed, while deleting a CadPart given an exception message on output window.
        /// </summary>
        /// <param name="document">The document for which custom part to be deleted.</param>
        public void Remove(TiDocument document)
        {
            if (this.CadPartCustomObjRepo.ContainsKey(document))
            {
                TiCADPartTracker itsCustObj = null;
                this.CadPartCustomObjRepo.TryGetValue(document, out itsCustObj);
                // The tracker is cleaned up before its entry is removed, so its undo/redo
                // subscriptions do not outlive it.
                itsCustObj.CleanUpPartTracker();
                this.CadPartCustomObjRepo.Remove(document);
            }
        }

    /////////////////////////////////////////////////////////////////////////////
    // Private methods

    /// <summary>
    /// set the partracker state
    /// to activate or deactivate
    /// </summary>
    /// <param name="activate">
    /// true to activate
    /// false to deactivate
    /// </param>
    /// <param name="activeDocument">
    /// partracker part to be activated
    /// </param>
    private void ActivatePartTracker(bool activate, TiDocument activeDocument)
        {
            // Unknown documents, documents without a CAD data session holding a designed part, and
            // documents without a tracker are ignored silently.
            if (activeDocument != null)
            {
                TiDataSessionManager dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
                TiDataSession itsDataSession = dataSessionManager.GetDataSession(activeDocument.Uri, Interface.AppFW.AppFWInterface.TeTechnologyContext.CAD);
                if (itsDataSession != null && itsDataSession.DataScope.GetPDMObject<TcDesignedPart>() != null)
                {
                    if (this.CadPartCustomObjRepo.ContainsKey(activeDocument))
                    {
                        TiCADPartTracker itsCustObj = null;
                        this.CadPartCustomObjRepo.TryGetValue(activeDocument, out itsCustObj);
                        // Only the task queueing and overlay refresh are switched; change
                        // detection in Update keeps running.
                        itsCustObj.Activate = activate;
                    }
                }
            }
        }
    }
}
