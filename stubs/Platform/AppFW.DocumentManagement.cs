// Replacement for the maker's platform (Valdano.DradaRio.AppFW.DocumentManagement): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.Interface.NativeInterfaces;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.AppFW.DocumentManagement
{
    public interface TiDocument
    {
        Uri Uri { get; }

        Guid Id { get; }

        string FabDocumentId { get; }

        string FabDocumentName { get; }

        string Path { get; }

        TcModelerPart RootPart { get; }

        string RootPartName { get; }

        Part MainPart { get; }

        TiDocument NativeDocument { get; }

        Document SpaceClaimDocument { get; }

        IEnumerable<TcComponent> Components { get; }

        Units Units { get; }

        bool IsExploded { get; set; }

        string ExplodePath { get; set; }

        void Save();
    }

    /// <summary>A host document as the platform sees it: identified by a URI made from its file path, or from its id while it has none.</summary>
    public class TcDocument : TiDocument
    {
        public TcDocument(Document document)
        {
            SpaceClaimDocument = document;
        }

        public Guid Id { get; } = Guid.NewGuid();

        public string FabDocumentId => Id.ToString("N");

        public string FabDocumentName => string.IsNullOrEmpty(Path) ? RootPartName : System.IO.Path.GetFileNameWithoutExtension(Path);

        /// <summary>Stable for the life of the document, also when it is saved under another path.</summary>
        public Uri Uri => new Uri("document:///" + Id.ToString("N"));

        public string Path => SpaceClaimDocument.Path;

        public Document SpaceClaimDocument { get; }

        public Part MainPart => SpaceClaimDocument.MainPart;

        public TcModelerPart RootPart => MainPart == null ? null : new TcModelerPart(MainPart);

        public string RootPartName => MainPart?.Name;

        public TiDocument NativeDocument => this;

        public IEnumerable<TcComponent> Components => RootPart?.Components ?? Enumerable.Empty<TcComponent>();

        public Units Units => SpaceClaimDocument.Units;

        public bool IsExploded { get; set; }

        public string ExplodePath { get; set; }

        public void Save() => SpaceClaimDocument.Save();
    }

    public interface TiDocumentManager
    {
        event EventHandler<TcSubjectEventArgs<TiDocument>> DocumentRemoved;

        TiDocument ActiveDocument { get; }

        IEnumerable<TiDocument> Documents { get; }

        TiDocument GetDocument(Uri uri);

        TiDocument GetDocument(string partName);

        TiDocument GetDocument(Document document);

        TiDocument GetSolutionDocument(TiDocument document);

        bool IsGamDocument(TiDocument document);

        void RemoveDocument(TiDocument document);
    }

    /// <summary>
    /// Keeps one TiDocument per host document that is open; the active one is the document of the host's active window.
    /// It also answers for the documents' windows and for the relations between documents.
    /// </summary>
    public class TcDocumentManager : TiDocumentManager, ViewManagement.TiWindowManager, TiDocumentRelationsRepository
    {
        private readonly List<TcDocument> mDocuments = new List<TcDocument>();
        private readonly ViewManagement.TcWindowManager mWindows = new ViewManagement.TcWindowManager();
        private readonly TcDocumentRelationsRepository mRelations = new TcDocumentRelationsRepository();

        public ViewManagement.TiGraphicsWindow ActiveWindow => mWindows.ActiveWindow;

        public bool IsGADDocument(TiDocument document) => mRelations.IsGADDocument(document);

        public TiDocument GetGadDocumentForGam(TiDocument document) => mRelations.GetGadDocumentForGam(document);

        public event EventHandler<TcSubjectEventArgs<TiDocument>> DocumentRemoved;

        public TiDocument ActiveDocument => Window.ActiveWindow?.Document == null ? null : GetDocument(Window.ActiveWindow.Document);

        public IEnumerable<TiDocument> Documents
        {
            get
            {
                foreach (var document in Document.AllDocuments.ToList())
                {
                    GetDocument(document);
                }

                return mDocuments.ToList();
            }
        }

        public TiDocument GetDocument(Document document)
        {
            if (document == null)
            {
                return null;
            }

            var known = mDocuments.FirstOrDefault(d => d.SpaceClaimDocument == document);
            if (known == null)
            {
                known = new TcDocument(document);
                mDocuments.Add(known);
            }

            return known;
        }

        public TiDocument GetDocument(Uri uri) => uri == null ? null : Documents.FirstOrDefault(d => d.Uri == uri);

        public TiDocument GetDocument(string partName) => Documents.FirstOrDefault(d => d.RootPartName == partName);

        /// <summary>A document has no separate solution document here: it is its own.</summary>
        public TiDocument GetSolutionDocument(TiDocument document) => document;

        /// <summary>A GAM document is a manufacturing document made from a design (GAD) document.</summary>
        public bool IsGamDocument(TiDocument document) => document != null && !mRelations.IsGADDocument(document);

        public void RemoveDocument(TiDocument document)
        {
            if (document is TcDocument known && mDocuments.Remove(known))
            {
                DocumentRemoved?.Invoke(this, new TcSubjectEventArgs<TiDocument>(document));
            }
        }
    }

    public static class TcActiveDocumentHelper
    {
        private static TiDocumentManager Manager => TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();

        public static TiDocument GetActiveDocument() => Manager?.ActiveDocument;

        /// <summary>True when the active document is a design (GAD) document, not a manufacturing (GAM) one made from it.</summary>
        public static bool IsGadActive() => Manager?.ActiveDocument != null && !Manager.IsGamDocument(Manager.ActiveDocument);

        public static TcComponent ActiveComponent { get; private set; }

        public static void SetActiveComponent(TiDocument document, TcComponent component)
        {
            if (document != null)
            {
                ActiveComponent = component;
            }
        }
    }

    public interface TiDocumentRelationsRepository
    {
        bool IsGADDocument(TiDocument document);

        TiDocument GetGadDocumentForGam(TiDocument document);
    }

    /// <summary>Relations between a design (GAD) document and the manufacturing (GAM) documents made from it; the host stand-in holds design documents only.</summary>
    public class TcDocumentRelationsRepository : TiDocumentRelationsRepository
    {
        public bool IsGADDocument(TiDocument document) => document != null;

        public TiDocument GetGadDocumentForGam(TiDocument document) => document;
    }

    public static class TcDocumentHelper
    {
        private static TiDocumentManager Manager => TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();

        public static bool AreGamToolTasksDisabled { get; private set; }

        public static void SetDocumentModified(Uri rootPartUri)
        {
            var document = Manager?.GetDocument(rootPartUri)?.SpaceClaimDocument;
            if (document != null)
            {
                document.IsModified = true;
            }
        }

        public static bool IsDocumentExploded(this Uri rootPartUri) => Manager?.GetDocument(rootPartUri)?.IsExploded ?? false;

        /// <summary>The action run when no tool could be selected for a GAM document: it stops the GAM tool tasks.</summary>
        public static Action DisableTasksOnGamToolSelectionFailedAction() => () => AreGamToolTasksDisabled = true;
    }
}
