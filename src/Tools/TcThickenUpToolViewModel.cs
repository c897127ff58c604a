/*
 * Collects open-body faces and sketch curves from the selection, grows or shrinks that set, and
 * turns it into new components of the main part. Each new component holds one body, copied from
 * the faces of one source body or made from one closed profile. Names are a template followed by a
 * running number that rises by one per created part and can be reset from typed text. Choosing a
 * material refreshes the offered thicknesses, and bound views hear of changes through
 * PropertyChanged. Init fills the materials and the template; until then, NewPartName is just the
 * number.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.BoostDesign.Commands.ThicknenUp;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Component = SpaceClaim.Api.V16.Component;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// State of the thicken up tool: the selected open faces and closed sketch profiles become new
    /// parts of the main part, named "&lt;template&gt;&lt;number&gt;", in the chosen material; with thicken up
    /// or the sheet metal option they become sheet metal of the chosen thickness.
    /// </summary>
    public sealed class TcThickenUpToolViewModel : INotifyPropertyChanged
    {
        private readonly TiMaterialProvider mMaterialProvider = new TcMaterialProviderFactory().GetMaterialProvider();
        private string mMaterial;
        private bool mSelectMode;
        private bool mEnableThickenup;
        private bool mEnableSheetmetalAspect;
        /// <summary>
        /// The number the next created part gets. It starts at 1, rises by one per created part,
        /// and is set otherwise only by SetTemplateIndex.
        /// </summary>
        private int mPartNumber = 1;

        public TcThickenUpToolViewModel(TiSelectionManager selectionManager)
        {
            SelectionManager = selectionManager;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TiSelectionManager SelectionManager { get; }

        public List<IDocObject> SelectedObjects { get; } = new List<IDocObject>();

        public List<DesignFace> SelectedDesignFaces { get; } = new List<DesignFace>();

        public List<DesignCurve> SelectedCurves { get; } = new List<DesignCurve>();

        public List<TsProfileInfo> SelectedProfiles { get; } = new List<TsProfileInfo>();

        public bool SelectMode
        {
            get => mSelectMode;
            set { mSelectMode = value; OnPropertyChanged(); }
        }

        public bool EnableThickenup
        {
            get => mEnableThickenup;
            set { mEnableThickenup = value; OnPropertyChanged(); }
        }

        public bool EnableSheetmetalAspect
        {
            get => mEnableSheetmetalAspect;
            set { mEnableSheetmetalAspect = value; OnPropertyChanged(); }
        }

        public IEnumerable<string> Materials { get; private set; } = new List<string>();

        /// <summary>The material of the new parts; choosing one offers its thicknesses.</summary>
        public string Material
        {
            get => mMaterial;
            set
            {
                mMaterial = value;
                // With no material the list is empty; otherwise each provider thickness is wrapped
                // in a TcLength.
                Thicknesses = string.IsNullOrEmpty(value)
                    ? new List<TcLength>()
                    : mMaterialProvider.GetMaterialThickness(value).Select(t => new TcLength(t)).ToList();
                // Picks the first offered thickness, but keeps the earlier choice when the new
                // material offers none.
                Thickness = Thicknesses.FirstOrDefault() ?? Thickness;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Thicknesses));
            }
        }

        public IEnumerable<TcLength> Thicknesses { get; private set; } = new List<TcLength>();

        public TcLength Thickness { get; set; }

        public string PartNameTemplate { get; private set; }

        /// <summary>The number the next part gets, as typed; empty means counting on.</summary>
        public string PartNumberIndex { get; set; }

        /// <summary>
        /// For example, the template "Housing_" with number 3 gives "Housing_3"; without a
        /// template, only the number shows.
        /// </summary>
        public string NewPartName => (PartNameTemplate ?? string.Empty) + mPartNumber.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Reads the materials and starts the naming from the main part's name.
        /// </summary>
        public void Init()
        {
            Materials = mMaterialProvider.GetMaterialNames().ToList();
            if (PartNameTemplate == null)
            {
                // A main part named "Housing" gives the template "Housing_", so the first part
                // becomes "Housing_1". A template already set by SetTemplateName is kept.
                PartNameTemplate = (Window.ActiveWindow?.Document?.MainPart?.Name ?? "Part") + "_";
            }

            // Keeps a material that is still offered; otherwise falls back to the first one, which
            // also picks a thickness through the setter. With no materials at all, it becomes
            // null.
            if (string.IsNullOrEmpty(Material) || !Materials.Contains(Material))
            {
                Material = Materials.FirstOrDefault();
            }
        }

        public void CleanUp()
        {
            // Clears only the selection lists; the part number and template carry over to the next
            // run.
            SelectedObjects.Clear();
            SelectedDesignFaces.Clear();
            SelectedCurves.Clear();
            SelectedProfiles.Clear();
        }

        public void SetTemplateName(string template)
        {
            PartNameTemplate = template;
            OnPropertyChanged(nameof(NewPartName));
        }

        public void SetTemplateIndex()
        {
            int number;
            // Accepts only a positive whole number in the current culture. Input such as "0",
            // "-2", empty or "abc" keeps the running number. The name change is announced either
            // way.
            if (int.TryParse(PartNumberIndex, NumberStyles.Integer, CultureInfo.CurrentCulture, out number) && number > 0)
            {
                mPartNumber = number;
            }

            OnPropertyChanged(nameof(NewPartName));
        }

        /// <summary>
        /// Takes the open-body faces and sketch curves of the selection.
        /// </summary>
        public void UpdateSelection(ICollection<IDocObject> selection)
        {
            // Objects already held are skipped, so repeated calls with an overlapping selection
            // add no duplicates.
            foreach (var docObject in selection.Where(o => !SelectedObjects.Contains(o)))
            {
                // Faces count only if not deleted and on a body whose shape isn't closed. Curves
                // are taken as they are, and anything else is ignored.
                if (docObject.Master is DesignFace face && !face.IsDeleted && !face.Parent.Shape.IsClosed)
                {
                    SelectedObjects.Add(docObject);
                    SelectedDesignFaces.Add(face);
                }
                else if (docObject.Master is DesignCurve curve)
                {
                    SelectedObjects.Add(docObject);
                    SelectedCurves.Add(curve);
                }
            }
        }

        /// <summary>
        /// Adds the faces connected to the selected planar faces and completes the selected curves to
        /// closed profiles.
        /// </summary>
        public void ExpandSelection(ICollection<IDocObject> selection)
        {
            UpdateSelection(selection);
            // Current profiles are passed as a plain list. Afterwards, any profile in that list
            // not yet held (compared by reference) is wrapped and added, so existing ones aren't
            // doubled.
            var profiles = SelectedProfiles.Select(p => p.Profile).ToList();
            TcSmartExpander.Expand(SelectedObjects, profiles, SelectedDesignFaces, SelectedCurves);
            SelectedProfiles.AddRange(profiles.Where(p => SelectedProfiles.All(info => info.Profile != p)).Select(p => new TsProfileInfo(p)));
            Window.ActiveWindow.ActiveContext.Selection = SelectedObjects;
        }

        /// <summary>
        /// Expands the selection, or drops its border faces (faces with a neighbour outside it).
        /// </summary>
        public void ExpandOrReduce(ICollection<IDocObject> selection, bool expand)
        {
            if (expand)
            {
                ExpandSelection(selection);
                return;
            }

            var faces = selection.Select(o => o.Master).OfType<DesignFace>().ToList();
            // A border face has at least one adjacent face outside the selected faces.
            var border = faces.Where(f => f.AdjacentFaces.Any(n => !faces.Contains(n))).ToList();
            // When every face is a border face, such as a single selected face, dropping them
            // would leave nothing, so nothing changes.
            if (border.Count == faces.Count)
            {
                return;
            }

            // Removes border faces from both lists, so SelectedObjects and SelectedDesignFaces
            // stay in step.
            SelectedObjects.RemoveAll(o => border.Contains(o.Master as DesignFace));
            SelectedDesignFaces.RemoveAll(border.Contains);
            Window.ActiveWindow.ActiveContext.Selection = SelectedObjects;
        }

        /// <summary>
        /// Makes a new part of the faces of each body and of each profile.
        /// </summary>
        public void ExecuteThickenUp()
        {
            var mainPart = Window.ActiveWindow?.Document?.MainPart;
            if (mainPart == null)
            {
                return;
            }

            // Built before the write block. Distinct stops a face listed twice from being copied
            // twice, grouping gives one copied body per source body, and each profile adds one
            // planar body from its plane and boundary.
            var bodies = SelectedDesignFaces.Distinct().GroupBy(f => f.Parent)
                .Select(g => g.Key.Shape.CopyFaces(g.Select(f => f.Shape).ToList()))
                .Concat(SelectedProfiles.Select(p => Body.CreatePlanarBody(p.Profile.Plane, p.Profile.Boundary)))
                .ToList();
            WriteBlock.ExecuteTask("ThickenUp", () =>
            {
                foreach (var body in bodies)
                {
                    // Read per body, so starting from number 1, two bodies become "Housing_1" and
                    // "Housing_2", and the next run starts at 3.
                    var name = NewPartName;
                    var part = Part.Create(mainPart.Document, name);
                    Component.Create(mainPart, part);
                    DesignBody.Create(part, name, body);
                    if (!string.IsNullOrEmpty(Material))
                    {
                        part.Material = new DocumentMaterial(Material);
                    }

                    // Conversion needs either option plus a chosen thickness, and SheetMetal is
                    // checked before its thickness is set.
                    if ((EnableThickenup || EnableSheetmetalAspect) && Thickness != null)
                    {
                        part.ConvertToSheetMetal();
                        if (part.SheetMetal != null)
                        {
                            part.SheetMetal.Thickness = Thickness.Value;
                        }
                    }

                    mPartNumber++;
                }
            });
            // The selection is cleared once the parts exist, and the next name is announced.
            CleanUp();
            OnPropertyChanged(nameof(NewPartName));
        }

        /// <summary>
        /// One curve graphic for each curve, in the given style.
        /// </summary>
        public IEnumerable<Graphic> GetGraphicsForCurves(GraphicStyle style, IEnumerable<IDesignCurve> curves)
        {
            return curves.Select(c => Graphic.Create(style, CurvePrimitive.Create(c.Master.Shape)));
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the calling property's name; derived properties such as
            // NewPartName are raised by name explicitly.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
