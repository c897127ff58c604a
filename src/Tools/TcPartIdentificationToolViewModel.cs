/*
 * A view model that identifies 2D parts on the first datum plane of the active component and turns
 * the results into new sheet metal components. ExecutePartIdentification stores the extraction
 * mode and the helper's two result lists, which are the grouped profiles and the open contours.
 * CreateIdentifiedParts later reads these inside one write block. It builds components by one of
 * three branches chosen by that stored mode, then adds open contours, then optionally exports part
 * info. DPlane is re-read from the registry on every access, so both calls work on whatever
 * component is active at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.SpaceClaimInfra.DocumentManagement;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SpaceClaimInfra.ViewManagement;
using System.ComponentModel;
using Component = SpaceClaim.Api.V16.Component;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using SpaceClaim.Api.V16.Geometry;
using System.Runtime.CompilerServices;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    public sealed class TcPartIdentificationToolViewModel : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Backs ConsiderMirroring. When true, a same-shape group with an unmirrored master puts
        /// its mirrored profiles on the master's part as flipped copies instead of giving them a
        /// part of their own.
        /// </summary>
        private bool mConsiderMirroring;

        private bool mExtractOpenProfilePart;

        /// <summary>
        /// Holds None until ExecutePartIdentification stores the mode used. CreateIdentifiedParts
        /// reads it to pick its branch.
        /// </summary>
        private TeTwoDimensionalPartExtractionMode mPartExtractionMode;
        #endregion

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Closed profiles from the last identification, grouped by occurrence. Only the fallback
        /// branch of CreateIdentifiedParts reads them.
        /// </summary>
        public List<List<TsProfileDataContainer>> IdentifiedParts { get; set; }

        /// <summary>
        /// Get the Dplane of active component
        /// </summary>
        public DatumPlane DPlane
        {
            get
            {
                // The lookup runs on every read, so callers should cache the result if they need a
                // stable plane across several steps.
                var activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();

                if (activeComponent == null)
                {
                    return null;
                }

                var containedPart = activeComponent.Template;
                if (containedPart == null)
                {
                    return null;
                }

                // Returns null when the template has no datum planes.
                return containedPart.DatumPlanes.FirstOrDefault();
            }
        }

        public bool ConsiderMirroring
        {
            get => mConsiderMirroring;
            set
            {
                // Returning early on an equal value keeps bindings from getting change events that
                // change nothing.
                if (value == mConsiderMirroring)
                {
                    return;
                }

                mConsiderMirroring = value;
                OnPropertyChanged();
            }
        }

        public bool ExtractOpenProfilePart
        {
            get => mExtractOpenProfilePart;
            set
            {
                if (value == mExtractOpenProfilePart)
                {
                    return;
                }

                mExtractOpenProfilePart = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Open contour groups from the last identification. These become extra components when
        /// ExtractOpenProfilePart is true.
        /// </summary>
        public List<List<ITrimmedCurve>> IdentifiedGroupedContours { get; set; }

        #endregion Properties

        #region Methods
        public TcPartIdentificationToolViewModel()
        {
            IdentifiedParts = new List<List<TsProfileDataContainer>>();
            mPartExtractionMode = TeTwoDimensionalPartExtractionMode.None;
            IdentifiedGroupedContours = new List<List<ITrimmedCurve>>();
            // Set through the property, so it raises PropertyChanged, though no handler can be
            // attached yet at this point.
            ExtractOpenProfilePart = true;
        }

        /// <summary>
        /// Execute Part Identification
        /// </summary>
        public void ExecutePartIdentification(TeTwoDimensionalPartExtractionMode partExtractionMode)
        {
            // The mode must be stored here, because CreateIdentifiedParts takes no mode and relies
            // on this value.
            mPartExtractionMode = partExtractionMode;
            // Item1 and Item2 replace both lists wholesale, so the results of any earlier run are
            // dropped.
            var result = TcPartIdentificationHelper.IdentifyParts(DPlane, partExtractionMode);
            IdentifiedParts = result.Item1;
            IdentifiedGroupedContours = result.Item2;
        }

        /// <summary>
        /// Builds one shared part for a group of same-shape profiles and places the rest of the
        /// group as rotated copies of it. The first entry marked IsMaster is the reference, or the
        /// first entry when none is marked.
        /// </summary>
        private static Component CreateComponents(List<TcProfileCustomObject> customObjects, Part part, IEnumerable<Note> allNotes)
        {
            TcProfileCustomObject refCustomObject = customObjects.FirstOrDefault(obj => obj.ProfileCustomObject.IsMaster) ?? customObjects.First();  //select the first master part from the list 
            // A master reference counts as angle 0. A non-master reference keeps its own angle, so
            // the copies are rotated by the difference. For example, a reference at 30 and another
            // entry at 90 give a 60 degree turn.
            var refAngle = refCustomObject.ProfileCustomObject.IsMaster ? 0 : refCustomObject.ProfileCustomObject.RotationAngle;

            // Notes are carried over only when every entry in the group is a master.
            bool isMaster = customObjects.All(obj => obj.ProfileCustomObject.IsMaster);

            var centerPoint = refCustomObject.ProfileCustomObject.CentreOfGravity;

            var profile = refCustomObject.ProfileCustomObject.PartProfile;

            // The profile is moved so its centre of gravity sits at the origin. CreateComponent
            // draws on an XY plane through the origin, so the part geometry is centred on it.
            var t1 = Matrix.CreateTranslation(centerPoint - Point.Origin); // translation of master curve to origin
            var translatedProfile = t1.Inverse * profile; //get the profile translated to 0,0,0 system for creation

            var morphComp = CreateComponent(part, refCustomObject.ActualPartName, translatedProfile.Boundary.ToList(), new List<Note>());

            // Moves the instance back, so the shared part appears where the reference profile lay.
            morphComp.Transform(t1); // transform profile back to original position

            var notes = new List<Note>();
            if (isMaster)
            {
                notes.AddRange(TcSpaceClaimUtils.GetNotesEnclosedByBody(profile, allNotes));
            }

            foreach (var customObj in customObjects)
            {
                // Entries marked IsMaster and the reference itself are skipped. Each other entry
                // gets a copy of the same template, so all copies share one part.
                if (!customObj.ProfileCustomObject.IsMaster && !customObj.Equals(refCustomObject))
                {
                    var morph2 = Component.Create(part, morphComp.Template); // copy the translated component
                    // t2 is the offset from the target's centre to the reference centre. For
                    // example, a centre at (100,50) and a target at (300,50) give (-200,0), and
                    // its inverse moves the copy +200 in X.
                    var t2 = Matrix.CreateTranslation(centerPoint - customObj.ProfileCustomObject.CentreOfGravity);
                    // The stored angles are in degrees, and multiplying by PI/180 converts them to
                    // radians. The axis is vertical through the reference centre, so the copy
                    // turns in the XY plane.
                    var r2 = Matrix.CreateRotation(Line.Create(centerPoint, Direction.DirZ), Math.PI * (customObj.ProfileCustomObject.RotationAngle - refAngle) / 180);
                    // The order matters: place at the reference centre, rotate about it, then
                    // shift. Rotating after the shift would swing the copy about the wrong point.
                    morph2.Transform(t1); // 1. transform component to origin
                    morph2.Transform(r2); // 2. rotate around point
                    morph2.Transform(t2.Inverse); // 3. transform to final position
                }
            }

            foreach (var note in notes)
            {
                var transferedNote = TcSpaceClaimNoteUtils.CreateNote(morphComp.Template, note, null);
                // The note is created in the template at the position it had in the root part. The
                // template is then moved by t1 on placement, so the note's location must be
                // shifted back by the inverse of t1. For example, with a centre at (100,50,0), a
                // point at (110,50,0) becomes (10,0,0).
                var location = transferedNote.GetLocation(transferedNote.AnchorPoint);
                var point = (transferedNote.Parent.AnnotationPlane as Surface).Evaluate(location).Point;
                var transPoint = t1.Inverse * point;
                // The shifted 3D point is projected back onto the annotation plane to get the
                // parameter form that SetLocation needs.
                var param = (transferedNote.Parent.AnnotationPlane as Surface).ProjectPoint(transPoint).Param;

                transferedNote.SetLocation(param, transferedNote.AnchorPoint);
            }

            return morphComp;
        }

        private static Component CreateComponent(Part part, string partName, List<ITrimmedCurve> curves, List<Note> notes)
        {
            // Each call makes a new part in the same document and one instance of it under part.
            // The curves are taken in that part's own coordinates.
            var newPart = Part.Create(part.Document, partName);
            var newComp = Component.Create(part, newPart);
            // The template is made sheet metal before any geometry is added.
            newComp.Template.ConvertToSheetMetal();
            // The datum plane lies on XY through the part origin, so the curves are expected to
            // lie in that plane.
            var dp = DatumPlane.Create(newPart, partName, Plane.PlaneXY);
            foreach (var ic in curves)
            {
                DesignCurve.Create(dp, ic);
            }
            foreach (var note in notes)
            {
                TcSpaceClaimNoteUtils.CreateNote(newPart, note, null);
            }

            return newComp;
        }

        /// <summary>
        /// Keeps only the selected entries of each group and drops groups left empty. For example,
        /// [[a*, b], [c]] with a selected gives [[a]]. If nothing is selected anywhere, it returns
        /// the input list itself, so everything is created.
        /// </summary>
        private static List<List<TcProfileCustomObject>> GetSelectedParts(List<List<TcProfileCustomObject>> profileCustomObjects)
        {
            var temp = new List<List<TcProfileCustomObject>>();
            foreach (var occurrence in profileCustomObjects)
            {
                var selectedProfilesInOccList = new List<TcProfileCustomObject>();

                // collect all selected profiles:
                foreach (var obj in occurrence)
                {
                    if (obj.IsSelected)
                    {
                        selectedProfilesInOccList.Add(obj);
                    }
                }

                if (selectedProfilesInOccList.Any())
                {
                    temp.Add(selectedProfilesInOccList);
                }
            }
                
            // no selected parts in any occurrence ? 
            if (!temp.Any())
            {
                temp = profileCustomObjects;    // => export all
            }

            return temp;
        }

        /// <summary>
        /// CreateIdentifiedParts
        /// </summary>
        public void CreateIdentifiedParts(List<List<TcProfileCustomObject>> profileCustomObjects)
        {
            // All document changes, including the export, run inside one write block labelled
            // CreatePart.
            WriteBlock.ExecuteTask("CreatePart", () =>
            {
                #region Gathering Information

                // DPlane must not be null here, since its Parent is read directly. Every new
                // component is placed under this part.
                var rootPart = DPlane.Parent;

                // Running counter that continues across all branches and the open profile step. It
                // only names parts in the fallback branch and for open contours.
                var indexCount = 1;

                var newCompsList = new List<Component>();

                var mirroringSelected = false;
                // Collects the notes of all datum planes of the root part, so each branch can hand
                // them to the notes helper.
                var notes = rootPart.DatumPlanes.SelectMany(p => p.Notes).ToList();
                // The same-shape branch runs only when there are groups. An empty list in that
                // mode falls through to the fallback branch below.
                if (profileCustomObjects.Any() && mPartExtractionMode == TeTwoDimensionalPartExtractionMode.ProfilesWithSameGeometryShape)
                {
                    // This flag is passed to the part info creator and is set whenever this branch
                    // runs, whatever the value of ConsiderMirroring.
                    mirroringSelected = true;

                    foreach (var currentOccurrence in GetSelectedParts(profileCustomObjects))
                    {
                        //case : mirroring not selected, or no unmirrored master in the group
                        if (!ConsiderMirroring || !currentOccurrence.Any(obj => obj.ProfileCustomObject.IsMaster && !obj.ProfileCustomObject.IsMirroed))
                        {
                            // Reached when mirroring is off or the group has no unmirrored master.
                            // Unmirrored and mirrored profiles are then split, and each non-empty
                            // subset gets its own shared part.
                            var customObjects = currentOccurrence.Where(obj => !obj.ProfileCustomObject.IsMirroed).ToList();

                            if (customObjects.Any())
                            {
                                var comp = CreateComponents(customObjects, rootPart, notes);
                                if (comp != null)
                                {
                                    newCompsList.Add(comp);
                                }

                                indexCount++;
                            }

                            // when mirroring is not considered, the mirrored profiles get a component of their own

                            var customObjectsMirrored = currentOccurrence.Where(obj => obj.ProfileCustomObject.IsMirroed).ToList();

                            if (customObjectsMirrored.Any())
                            {
                                var comp = CreateComponents(customObjectsMirrored, rootPart, notes);
                                if (comp != null)
                                {
                                    newCompsList.Add(comp);
                                }

                                indexCount++;
                            }
                        }
                        else
                        {
                            // only for master parts (not mirrored)
                            var refCustomObject = currentOccurrence.FirstOrDefault(obj => obj.ProfileCustomObject.IsMaster && !obj.ProfileCustomObject.IsMirroed);  //select the first master part from the list 
                            // The else branch is reached only when the group holds an unmirrored
                            // master, so this lookup finds one.
                            var centerPoint = refCustomObject.ProfileCustomObject.CentreOfGravity;
                            var profile = refCustomObject.ProfileCustomObject.PartProfile;

                            var t1 = Matrix.CreateTranslation(centerPoint - Point.Origin); // translation of master curve to origin
                            var translatedProfile = t1.Inverse * profile; //get the profile translated to 0,0,0 system for creation

                            // The part is built as in CreateComponents, but no notes are passed or
                            // transferred here.
                            var morphComp = CreateComponent(rootPart, refCustomObject.ActualPartName, translatedProfile.Boundary.ToList(), new List<Note>());

                            morphComp.Transform(t1); // transform profile back to original position

                            if (morphComp != null)
                            {
                                newCompsList.Add(morphComp);
                            }

                            // for all other profiles
                            foreach (var customObj in currentOccurrence)
                            {
                                if (customObj.Equals(refCustomObject))
                                {
                                    continue;
                                }

                                // Every other entry in the group, mirrored or not and master or
                                // not, becomes a copy of the reference template.
                                var morph2 = Component.Create(rootPart, morphComp.Template); // copy the translated component
                                morph2.Transform(t1);
                                var t2 = Matrix.CreateTranslation(centerPoint - customObj.ProfileCustomObject.CentreOfGravity);

                                // mirror
                                var rotAngle = customObj.ProfileCustomObject.RotationAngle;
                                // Mirrored profiles are flipped before the Z rotation and use
                                // InvertedRotationAngle in place of RotationAngle.
                                if (customObj.ProfileCustomObject.IsMirroed)
                                {
                                    // A half turn about a Y-direction axis through the centre maps
                                    // x to -x about that centre. A point 10 to the right of the
                                    // centre ends up 10 to its left, which mirrors the outline in
                                    // plane.
                                    var rotExtra = Matrix.CreateRotation(Line.Create(centerPoint, Direction.DirY), Math.PI); // 180 Degree around Y
                                    morph2.Transform(rotExtra);

                                    rotAngle = customObj.ProfileCustomObject.InvertedRotationAngle;
                                }

                                // The angle is used as is, with no reference offset, because the
                                // reference here is a master and counts as 0.
                                var r2 = Matrix.CreateRotation(Line.Create(centerPoint, Direction.DirZ), Math.PI * rotAngle / 180);

                                morph2.Transform(r2); // 2. rotate around point
                                morph2.Transform(t2.Inverse); // 3. transform to final position
                            }

                            indexCount++;
                        }
                    }
                }
                else if (mPartExtractionMode == TeTwoDimensionalPartExtractionMode.Profile)
                {
                    // Profile mode gives every selected profile its own part named ActualPartName.
                    // There is no sharing or transforming, so the curves stay in their original
                    // coordinates.
                    foreach (var currentOccurrence in GetSelectedParts(profileCustomObjects))
                    {
                        foreach (var customObject in currentOccurrence)
                        {
                            var notesOnComponent = TcSpaceClaimUtils.GetNotesEnclosedByBody(customObject.ProfileCustomObject.PartProfile, notes);
                            var newComp = CreateComponent(rootPart, customObject.ActualPartName, customObject.ProfileCustomObject.PartProfile.Boundary.ToList(), notesOnComponent.ToList());
                            if (newComp != null)
                            {
                                newCompsList.Add(newComp);
                            }
                            indexCount++;
                        }
                    }
                }
                else
                {
                    // The fallback uses IdentifiedParts from ExecutePartIdentification, not the
                    // profileCustomObjects argument. Parts are named from the root part name and
                    // the counter, for example Plate_1, Plate_2.
                    foreach (var occurrence in IdentifiedParts)
                    {
                        foreach (var part in occurrence)
                        {
                            var notesOnComponent = TcSpaceClaimUtils.GetNotesEnclosedByBody(part.PartProfile, notes);
                            var newComp = CreateComponent(rootPart, rootPart.Name + "_" + indexCount, part.PartProfile.Boundary.ToList(), notesOnComponent.ToList());
                            if (newComp != null)
                            {
                                newCompsList.Add(newComp);
                            }

                            indexCount++;
                        }
                    }
                }

                #endregion

                #region Creating Open Profiles

                // Open contours continue the numbering. After three closed parts the first contour
                // is named Plate_4. Empty groups are skipped and do not use a number.
                if (ExtractOpenProfilePart)
                {
                    foreach (var contour in IdentifiedGroupedContours)
                    {
                        if (contour.Any())
                        {
                            var newComp = CreateComponent(rootPart, rootPart.Name + "_" + indexCount, contour, new List<Note>());
                            if (newComp != null)
                            {
                                newCompsList.Add(newComp);
                            }

                            indexCount++;
                        }
                    }
                }
                #endregion

                // Export runs only when this application setting is true. It also needs an active
                // document and a CAD part object in its data session.
                var automaticExportIsActive = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("SheetMetal.Design.SavePartIdentificationToFAB");

                #region Saving to FAB

                if (automaticExportIsActive)
                {
                    var currentDoc = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
                    var dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
                    if (currentDoc != null)
                    {
                        var sections = dataSessionManager.GetDataSession(currentDoc.Uri, TeTechnologyContext.APPLICATION);
                        var pdmObect = sections.DataScope.GetPDMObject<TcCADPart>();

                        if (pdmObect != null)
                        {
                            // With no raw material on the part, thickness stays 0.0 and both names
                            // stay empty when passed on.
                            double materialThickness = 0.0;
                            var materialName = string.Empty;
                            var rawMaterialName = string.Empty;
                            if (pdmObect.RawMaterial != null)
                            {
                                materialThickness = pdmObect.RawMaterial.RawMaterialThickness.Value;
                                materialName = pdmObect.RawMaterial.Material.Name;
                                rawMaterialName = pdmObect.RawMaterial.RawMaterialName;
                            }

                            // Distinct removes repeated component references before part info is
                            // built with the .geo extension.
                            var identifiedParts = TcPartInfoCreator.CreatePartInfo(newCompsList.Distinct(), ".geo", materialThickness, materialName, rawMaterialName, mirroringSelected, "").ToList();
                            var exporter = new TcObjectExporter();
                            exporter.SaveIdentifiedParts(identifiedParts);
                        }
                    }
                }
                #endregion

            });
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the calling property's name, so setters call this with no
            // argument.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
