// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.Selection): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.AppFW.BaseFramework.Selection
{
    public enum TeSelectionEventType
    {
        Selected,
        SetAll,
        Add,
        Remove,
        Toggle,
        CtrlClicked,
        MouseClickDown,
        MouseClickUp
    }

    public class TcSelectionManagerEventData
    {
        public TcSelectionManagerEventData(TeSelectionEventType eventType, IEnumerable<TcPDMObject> objects)
        {
            EventType = eventType;
            Objects = objects.ToList();
        }

        public TeSelectionEventType EventType { get; }

        public IList<TcPDMObject> Objects { get; }
    }

    public class TcSelectionEventArgs : EventArgs
    {
        public TcSelectionEventArgs(TcSelectionManagerEventData selectionManagerEventData)
        {
            SelectionManagerEventData = selectionManagerEventData;
        }

        public TcSelectionManagerEventData SelectionManagerEventData { get; }
    }

    public interface TiSelectionBehavior
    {
        TiSelectionManager SelectionManager { get; set; }

        TiDataScope DataScope { get; set; }

        TcPDMObject SelectedPDMObject { get; set; }

        TeSelectionEventType SelectionEventType { get; set; }

        IEnumerable<TcPDMObject> GetSelection();
    }

    public interface TiSelectionManager
    {
        event EventHandler<TcSelectionEventArgs> SelectionChanged;

        event EventHandler<TcSelectionEventArgs> SpaceClaimSelectionChanged;

        TiAssociationManager AssociationManager { get; set; }

        TiDataScope DataScope { get; set; }

        IEnumerable<TcPDMObject> GetSelectedObjects();

        void Select(IEnumerable<TcPDMObject> objects, TeSelectionEventType eventType = TeSelectionEventType.SetAll);

        void ClearSelection();
    }

    /// <summary>
    /// Holds the PDM objects selected in a data session. A selected object whose type has a selection behavior
    /// attached (through the association manager) is replaced by what that behavior selects. A change of the host
    /// window's selection is passed on as SpaceClaimSelectionChanged.
    /// </summary>
    public class TcSelectionManager : TiSelectionManager
    {
        private readonly List<TcPDMObject> mSelected = new List<TcPDMObject>();
        private Window mWindow;

        public event EventHandler<TcSelectionEventArgs> SelectionChanged;

        public event EventHandler<TcSelectionEventArgs> SpaceClaimSelectionChanged;

        public TiAssociationManager AssociationManager { get; set; }

        public TiDataScope DataScope { get; set; }

        public IEnumerable<TcPDMObject> GetSelectedObjects()
        {
            WatchHostWindow();
            return mSelected.ToList();
        }

        public void Select(IEnumerable<TcPDMObject> objects, TeSelectionEventType eventType = TeSelectionEventType.SetAll)
        {
            WatchHostWindow();
            var given = (objects ?? Enumerable.Empty<TcPDMObject>()).Where(o => o != null).SelectMany(o => ApplyBehavior(o, eventType)).ToList();
            switch (eventType)
            {
                case TeSelectionEventType.Add:
                    mSelected.AddRange(given.Except(mSelected));
                    break;
                case TeSelectionEventType.Remove:
                    mSelected.RemoveAll(given.Contains);
                    break;
                case TeSelectionEventType.Toggle:
                case TeSelectionEventType.CtrlClicked:
                    foreach (var pdmObject in given)
                    {
                        if (!mSelected.Remove(pdmObject))
                        {
                            mSelected.Add(pdmObject);
                        }
                    }

                    break;
                default:
                    mSelected.Clear();
                    mSelected.AddRange(given.Distinct());
                    break;
            }

            SelectionChanged?.Invoke(this, new TcSelectionEventArgs(new TcSelectionManagerEventData(eventType, mSelected)));
        }

        public void ClearSelection() => Select(Enumerable.Empty<TcPDMObject>());

        private IEnumerable<TcPDMObject> ApplyBehavior(TcPDMObject pdmObject, TeSelectionEventType eventType)
        {
            var behavior = AssociationManager?.CreateSelectionBehavior(pdmObject.GetType());
            if (behavior == null)
            {
                return new[] { pdmObject };
            }

            behavior.SelectionManager = this;
            behavior.DataScope = DataScope;
            behavior.SelectedPDMObject = pdmObject;
            behavior.SelectionEventType = eventType;
            return behavior.GetSelection() ?? Enumerable.Empty<TcPDMObject>();
        }

        private void WatchHostWindow()
        {
            var window = Window.ActiveWindow;
            if (window != null && window != mWindow)
            {
                if (mWindow != null)
                {
                    mWindow.SelectionChanged -= OnHostSelectionChanged;
                }

                mWindow = window;
                mWindow.SelectionChanged += OnHostSelectionChanged;
            }
        }

        // The host selection is handed on: the CAD part's form features whose host forms the user selected become the selection
        // (none when the user selected no form).
        private void OnHostSelectionChanged(object sender, EventArgs e)
        {
            var picked = mWindow.ActiveContext.Selection.Select(o => o.Master).ToList();
            var forms = DataScope?.GetPDMObject<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TcCADPart>()?.Forms
                .Where(f => picked.Contains(f.SheetMetalForm?.SheetMetalForm)).ToList();
            if (forms != null)
            {
                Select(forms);
            }

            SpaceClaimSelectionChanged?.Invoke(this, new TcSelectionEventArgs(null));
        }
    }
}
