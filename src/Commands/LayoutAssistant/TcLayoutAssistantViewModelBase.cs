using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.CoreComponents.MVVMLib;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
    /// <summary>
    /// State and operations of the layout assistant: the objects picked in select mode, grown or
    /// shrunk by their connected neighbours, are copied into new parts of the main part, one part
    /// or one per connected group, optionally deleting what was saved.
    /// </summary>
    public abstract class TcLayoutAssistantViewModelBase : TcBaseViewModel
    {
        private readonly List<IDocObject> mSelectedObjects = new List<IDocObject>();
        private bool mSelectMode;

        public bool SelectMode
        {
            get => mSelectMode;
            set
            {
                mSelectMode = value;
                NotifyPropertyChanged(nameof(SelectMode));
            }
        }

        public IEnumerable<IDocObject> SelectedObjects => mSelectedObjects;

        public bool SaveToMultipleParts { get; set; }

        public bool DeleteSavedParts { get; set; }

        public string NewPartName { get; set; } = string.Empty;

        public bool CanExpandOrReduce => mSelectedObjects.Any() || StartObject != null;

        public bool CanSetName => mSelectedObjects.Any() && !SaveToMultipleParts;

        public bool CanCompleteOperation => mSelectedObjects.Any() && (SaveToMultipleParts || !string.IsNullOrWhiteSpace(NewPartName));

        /// <summary>The object an expansion starts from when nothing is selected.</summary>
        protected virtual IDocObject StartObject => null;

        /// <summary>
        /// In select mode the supported objects of the window selection become the selection.
        /// </summary>
        public void UpdateSelection(IEnumerable<IDocObject> selection)
        {
            if (SelectMode)
            {
                SetSelection(Masters(selection));
            }
        }

        public void ExpandSelection(IEnumerable<IDocObject> selection) => ExpandOrReduce(selection, true);

        /// <summary>
        /// Grows the selection by the neighbours of its objects, or shrinks it by its border
        /// objects (those with a neighbour outside it); a selection that is all border stays.
        /// </summary>
        public void ExpandOrReduce(IEnumerable<IDocObject> selection, bool expand)
        {
            var current = Masters(selection).ToList();
            if (!current.Any() && StartObject != null)
            {
                current.Add(StartObject);
            }

            if (expand)
            {
                current.AddRange(current.SelectMany(GetNeighbours).ToList());
            }
            else
            {
                var inner = current.Where(o => GetNeighbours(o).All(current.Contains)).ToList();
                if (inner.Any())
                {
                    current = inner;
                }
            }

            SetSelection(current);
        }

        /// <summary>
        /// Copies the selection into a new part named <see cref="NewPartName"/>, or each connected
        /// group into a part of its own ("&lt;name&gt;_&lt;n&gt;"), added to the main part as components.
        /// </summary>
        public void CopyToPart()
        {
            var objects = mSelectedObjects.ToList();
            var mainPart = Window.ActiveWindow?.Document?.MainPart;
            if (mainPart == null || !objects.Any())
            {
                return;
            }

            var groups = SaveToMultipleParts ? GetConnectedGroups(objects) : new List<List<IDocObject>> { objects };
            var baseName = string.IsNullOrWhiteSpace(NewPartName) ? mainPart.Name : NewPartName;
            WriteBlock.ExecuteTask("LayoutAssistant", () =>
            {
                for (var i = 0; i < groups.Count; i++)
                {
                    var name = SaveToMultipleParts ? baseName + "_" + (i + 1) : baseName;
                    var newPart = Part.Create(mainPart.Document, name);
                    Component.Create(mainPart, newPart);
                    CopyInto(newPart, name, groups[i]);
                    if (DeleteSavedParts)
                    {
                        DeleteSource(groups[i]);
                    }
                }
            });

            SetSelection(new List<IDocObject>());
        }

        protected abstract bool IsSupported(IDocObject docObject);

        protected abstract IEnumerable<IDocObject> GetNeighbours(IDocObject docObject);

        protected abstract void CopyInto(Part newPart, string name, IList<IDocObject> objects);

        protected abstract void DeleteSource(IList<IDocObject> objects);

        private IEnumerable<IDocObject> Masters(IEnumerable<IDocObject> selection)
        {
            return (selection ?? Enumerable.Empty<IDocObject>()).Where(IsSupported).Select(o => (IDocObject)o.Master);
        }

        private void SetSelection(IEnumerable<IDocObject> objects)
        {
            mSelectedObjects.Clear();
            mSelectedObjects.AddRange(objects.Distinct());
            NotifyPropertyChanged(nameof(SelectedObjects));
        }

        private List<List<IDocObject>> GetConnectedGroups(List<IDocObject> objects)
        {
            var groups = new List<List<IDocObject>>();
            var remaining = new List<IDocObject>(objects);
            while (remaining.Any())
            {
                var group = new List<IDocObject> { remaining[0] };
                remaining.RemoveAt(0);
                for (var i = 0; i < group.Count; i++)
                {
                    var connected = GetNeighbours(group[i]).Where(remaining.Contains).ToList();
                    group.AddRange(connected);
                    remaining.RemoveAll(connected.Contains);
                }

                groups.Add(group);
            }

            return groups;
        }
    }
}
