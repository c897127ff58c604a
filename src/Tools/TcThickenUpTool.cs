/*
 * Runs an interactive thicken-up tool in SpaceClaim's solid mode, keeping its own record of chosen
 * faces, curves and profiles in a view model that is rebuilt each time the tool is enabled. The
 * constructor creates and initializes every option and tool-guide command and takes the selection
 * manager from the current data session. Enabling binds those commands to the new view model,
 * fills the material combo box and folds the window's existing selection into the view model. It
 * then makes the view model's object list the window selection and starts redrawing selected
 * curves on every selection change. Mouse wheel steps grow or shrink the selection, and the
 * options panel is produced by formatting a resource template with the commands' names.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Extensibility;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Commands;
using Valdano.DradaRio.BoostDesign.Commands.ThicknenUp;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.UndoRedoClientFramework;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// A SpaceClaim tool whose state lives in DataContext; the fields below only hold commands and
    /// the selection manager handed to each new view model.
    /// </summary>
    public class TcThickenUpTool : Tool
    {
        /// <summary>
        /// Taken once, in the constructor, from the data session current at that time, and passed
        /// to every view model created in OnEnable.
        /// </summary>
        private readonly TiSelectionManager mSelectionManager;
        /// <summary>
        /// The command that opened this tool; OnEnable mirrors the enabled state into its
        /// IsChecked.
        /// </summary>
        private readonly TcThickenUpCommand mThickenUpCommand;
        private readonly TcThickenUpApplyMaterialCmd mApplyMaterialCmd;

        /// <summary>
        /// Option and tool-guide commands; some are bound to the view model in Initialize, while
        /// others only lend their names to OptionsXml.
        /// </summary>
        private readonly TcThickenUpConvertOptionGroupCmd mConvertOptionGroupCmd;
        private readonly TcThickenupExpandSelectionCmd mExpandSelectionCmd;
        private readonly TcThickenupReduceSelectionCmd mReduceSelectionCmd;
        private readonly TcThickenUpNamingOptionGroupCmd mNamingOptionGroupCmd;
        private readonly TcThickenUpNamingTemplateLabelCmd mNamingTemplateLabelCmd;
        private readonly TcThickenUpNewPartNameCmd mNewPartNameCmd;
        private readonly TcThickenUpNumberOptionCmd mNumberOptionCmd;
        private readonly TcThickenUpOptionApplyMaterialLabelCmd mOptionApplyMaterialLabelCmd;
        private readonly TcThickenUpOptionEnableThickenUpCmd mOptionEnableThickenUpCmd;
        private readonly TcThickenUpOptionPullDistanceLabelCmd mOptionPullDistanceLabelCmd;
        private readonly TcThickenUpPartNameLabelCmd mPartNameLabelCmd;
        private readonly TcThickenUpSetNamingTemplateCmd mSetNamingTemplateCmd;
        private readonly TcThickenUpToolCompleteToolGuideCmd mCompleteToolGuideCmd;
        private readonly TcThickenUpToolOptionConvertToSheetMetalCmd mConvertToSheetMetalCmd;
        private readonly TcThickenUpToolOptionLabelCmd mOptionLabelCmd;
        private readonly TcThickenUpToolPullDistanceCmd mPullDistanceCmd;
        private readonly TcThickenUpSelectCommand mSelectCommand;

        private int mIndexer
        {
            get;
            set;
        }

        /// <summary>
        /// Each command is created and initialized here, before any view model exists; Initialize
        /// later attaches the view model to those that need it.
        /// </summary>
        public TcThickenUpTool(TcThickenUpCommand command) : base(InteractionMode.Solid)
        {
            mThickenUpCommand = command;
            mApplyMaterialCmd = new TcThickenUpApplyMaterialCmd();
            mApplyMaterialCmd.Initialize();

            mConvertOptionGroupCmd = new TcThickenUpConvertOptionGroupCmd();
            mConvertOptionGroupCmd.Initialize();

            mExpandSelectionCmd = new TcThickenupExpandSelectionCmd();
            mExpandSelectionCmd.Initialize();

            mReduceSelectionCmd = new TcThickenupReduceSelectionCmd();
            mReduceSelectionCmd.Initialize();

            mNamingOptionGroupCmd = new TcThickenUpNamingOptionGroupCmd();
            mNamingOptionGroupCmd.Initialize();

            mNamingTemplateLabelCmd = new TcThickenUpNamingTemplateLabelCmd();
            mNamingTemplateLabelCmd.Initialize();

            mNewPartNameCmd = new TcThickenUpNewPartNameCmd();
            mNewPartNameCmd.Initialize();

            mNumberOptionCmd = new TcThickenUpNumberOptionCmd();
            mNumberOptionCmd.Initialize();

            mOptionApplyMaterialLabelCmd = new TcThickenUpOptionApplyMaterialLabelCmd();
            mOptionApplyMaterialLabelCmd.Initialize();

            mOptionEnableThickenUpCmd = new TcThickenUpOptionEnableThickenUpCmd();
            mOptionEnableThickenUpCmd.Initialize();

            mOptionPullDistanceLabelCmd = new TcThickenUpOptionPullDistanceLabelCmd();
            mOptionPullDistanceLabelCmd.Initialize();

            mPartNameLabelCmd = new TcThickenUpPartNameLabelCmd();
            mPartNameLabelCmd.Initialize();

            mSetNamingTemplateCmd = new TcThickenUpSetNamingTemplateCmd();
            mSetNamingTemplateCmd.Initialize();

            mCompleteToolGuideCmd = new TcThickenUpToolCompleteToolGuideCmd();
            mCompleteToolGuideCmd.Initialize();

            mConvertToSheetMetalCmd = new TcThickenUpToolOptionConvertToSheetMetalCmd();
            mConvertToSheetMetalCmd.Initialize();

            mOptionLabelCmd = new TcThickenUpToolOptionLabelCmd();
            mOptionLabelCmd.Initialize();

            mPullDistanceCmd = new TcThickenUpToolPullDistanceCmd();
            mPullDistanceCmd.Initialize();

            mSelectCommand = new TcThickenUpSelectCommand();
            mSelectCommand.Initialize();

            // Looks up the data session manager through the component registry and reads its
            // current session, so a session must already be open when the tool is constructed.
            TiDataSession currentDataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
            mSelectionManager = currentDataSession.InteractionResourceManager.SelectionManager;
        }

        #region Tool Events

        /// <summary>
        /// Returns false while the view model is in select mode and true otherwise; drags use the
        /// same rule.
        /// </summary>
        protected override bool OnClickEvent(System.Drawing.Point cursorPos, Line cursorRay)
        {
            return !DataContext.SelectMode;
        }

        protected override bool OnDragEvent(System.Drawing.Point cursorPos, Line cursorRay)
        {
            return !DataContext.SelectMode;
        }

        /// <summary>
        /// Any non-empty selection is grown or shrunk on every wheel event, e.g. delta −120 calls
        /// ExpandOrReduce(selection, false), and a delta of 0 also counts as reduce.
        /// </summary>
        protected override bool OnMouseWheel(System.Drawing.Point cursorPos, int delta)
        {
            // The direction is taken from the raw delta, so partial steps below the usual wheel
            // step of 120 still count in their own direction.
            var deltaIsPositive = delta > 0;

            // The base handler gets the raw delta.
            if (Window.ActiveContext.Selection.Any())
                DataContext.ExpandOrReduce(Window.ActiveContext.Selection, deltaIsPositive);

            return base.OnMouseWheel(cursorPos, delta);
        }

        /// <summary>
        /// A release with nothing preselected under the cursor drops the orange curve rendering and
        /// asks the view model to clean up its state before the base handler runs.
        /// </summary>
        protected override bool OnMouseUp(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {
            if (Window.ActiveWindow.ActiveContext.Preselection == null)
            {
                Rendering = null;
                DataContext.CleanUp();
            }
            return base.OnMouseUp(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Sorts one picked object by its Master type; objects whose Master is neither a face nor a
        /// curve, such as edges or notes, change nothing here.
        /// </summary>
        private void UpdateSelectedObject(IDocObject selectedDocObject, bool isControlPressed)
        {
            if (selectedDocObject != null)
            {
                // Faces are taken only from bodies whose shape is open, so a face of a closed
                // solid is ignored, as is a deleted face.
                if (selectedDocObject.Master is DesignFace selectedFace && !selectedFace.IsDeleted && !selectedFace.Parent.Shape.IsClosed)
                    VerifyAndUpdateFaceSelection(selectedDocObject, isControlPressed, selectedFace);

                if (selectedDocObject.Master is DesignCurve selectedCurve)
                    VerifyAndUpdateDesignCurveSelection(selectedDocObject, isControlPressed, selectedCurve);
            }
            else
            {
                // With control held, a null pick leaves the current selection as it is; without
                // it, only SelectedObjects is cleared and the face, curve and profile lists stay
                // untouched.
                if (isControlPressed)
                    return;

                DataContext.SelectedObjects.Clear();
            }
        }

        /// <summary>
        /// Membership is tested on SelectedObjects, and the face list follows it in step; with
        /// control the pick toggles, without control both lists gain the pick with no check for
        /// membership.
        /// </summary>
        private void VerifyAndUpdateFaceSelection(IDocObject selectedDocObject, bool isControlPressed, DesignFace selectedFace)
        {
            if (isControlPressed)
            {
                if (DataContext.SelectedObjects.Contains(selectedDocObject))
                {
                    DataContext.SelectedObjects.Remove(selectedDocObject);
                    DataContext.SelectedDesignFaces.Remove(selectedFace);
                }
                else
                {
                    DataContext.SelectedObjects.Add(selectedDocObject);
                    DataContext.SelectedDesignFaces.Add(selectedFace);
                }
            }
            else
            {
                DataContext.SelectedObjects.Add(selectedDocObject);
                DataContext.SelectedDesignFaces.Add(selectedFace);
            }
        }

        /// <summary>
        /// With control held there are three cases: an object that is selected but not as a loose
        /// curve must belong to a profile and is cut out of it, a loose curve toggles off, and
        /// anything else is added as a loose curve.
        /// </summary>
        private void VerifyAndUpdateDesignCurveSelection(IDocObject selectedDocObject, bool isControlPressed, DesignCurve selectedCurve)
        {
            try
            {
                if (isControlPressed)
                {
                    if (DataContext.SelectedObjects.Contains(selectedDocObject) && !DataContext.SelectedCurves.Contains(selectedCurve))
                    {
                        DataContext.SelectedObjects.Remove(selectedDocObject);

                        // Maps each selected profile to the boundary pieces that equal the picked
                        // curve's shape, so only profiles that really contain the curve are
                        // rebuilt.
                        var curvesToRemove = new Dictionary<TsProfileInfo, List<ITrimmedCurve>>();
                        foreach (var profile in DataContext.SelectedProfiles)
                        {
                            var curves = profile.Profile.Boundary.Where(trimmedCurve => trimmedCurve.Equals(selectedCurve.Shape)).ToList();
                            if (curves.Any())
                                curvesToRemove.Add(profile, curves);
                        }

                        if (curvesToRemove.Any())
                        {
                            // Every matched profile is taken out first; the rebuilt ones are added
                            // back below.
                            foreach (var profile in ListHelper.Copy(DataContext.SelectedProfiles).Where(curvesToRemove.ContainsKey))
                                DataContext.SelectedProfiles.Remove(profile);

                            foreach (var editedProfileIterator in curvesToRemove)
                            {
                                // For example, a four-piece boundary with one match becomes a
                                // three-piece profile on the same plane with the same color; if
                                // nothing remains, the profile is not re-added and so disappears.
                                var boundaryWithoutSelectedCurve = editedProfileIterator.Key.Profile.Boundary.Except(editedProfileIterator.Value).ToList();
                                if (boundaryWithoutSelectedCurve.Any())
                                {
                                    var editedProfile = new Profile(editedProfileIterator.Key.Profile.Plane, boundaryWithoutSelectedCurve);
                                    var profileInfo = new TsProfileInfo(editedProfile) { Color = editedProfileIterator.Key.Color };
                                    DataContext.SelectedProfiles.Add(profileInfo);

                                    DataContext.SelectedObjects.Remove(selectedDocObject);
                                }
                            }
                        }
                    }
                    else if (DataContext.SelectedObjects.Contains(selectedDocObject))
                    {
                        DataContext.SelectedCurves.Remove(selectedCurve);
                        DataContext.SelectedObjects.Remove(selectedDocObject);
                    }
                    else
                    {
                        DataContext.SelectedCurves.Add(selectedCurve);
                        DataContext.SelectedObjects.Add(selectedDocObject);
                    }
                }
                else
                {
                    DataContext.SelectedCurves.Add(selectedCurve);
                    DataContext.SelectedObjects.Add(selectedDocObject);
                }
            }
            catch (Exception exception)
            {
                // The error is logged and swallowed, so any list changes made before the throw
                // remain in place.
                TcLogger.LogMessage(exception, TeLoggingLevel.ERROR);
            }
        }

        /// <summary>
        /// String.Format fills placeholder {n} of the resource template with the n-th name below,
        /// so the argument order fixes which command sits in each slot of the options panel.
        /// </summary>
        public override string OptionsXml
        {
            get
            {
                return String.Format
                    (BoostDesignCommands.ThickenUpToolOptions,
                     mNamingOptionGroupCmd.Command.Name,
                     mNamingTemplateLabelCmd.Command.Name,
                     mSetNamingTemplateCmd.Command.Name,
                     mNumberOptionCmd.Command.Name,
                     mPartNameLabelCmd.Command.Name,
                     mNewPartNameCmd.Command.Name,
                     mConvertOptionGroupCmd.Command.Name,
                     mOptionEnableThickenUpCmd.Command.Name,
                     mConvertToSheetMetalCmd.Command.Name,
                     mOptionApplyMaterialLabelCmd.Command.Name,
                     mApplyMaterialCmd.Command.Name,
                     mOptionPullDistanceLabelCmd.Command.Name,
                     mPullDistanceCmd.Command.Name);
            }
        }


        #endregion

        /// <summary>
        /// Sets mIndexer back to 1 each time the tool initializes.
        /// </summary>
        protected override void OnInitialize()
        {
            mIndexer = 1;
        }

        /// <summary>
        /// Outside undo/redo, enabling builds a fresh view model and disabling cleans it up; during
        /// undo/redo both are skipped, but the checked state and the base call still run.
        /// </summary>
        protected override void OnEnable(bool enable)
        {
            var undoRedoManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>();
            if (!undoRedoManager.IsUndoRedoInProgress)
            {
                if (enable)
                {
                    // A new view model is created on every enable, so nothing chosen in an earlier
                    // session carries over, and it must exist before Initialize binds the commands
                    // to it.
                    DataContext = new TcThickenUpToolViewModel(mSelectionManager);

                    SelectionTypes = new System.Type[] { typeof(IDesignFace), typeof(IDesignEdge), typeof(IDesignCurve), typeof(INote) };
                    StatusText = CadViewResources.ThickenUpToolStatusMessage;
                    Initialize();
                    // The view model's Init runs before the material options are read from it.
                    DataContext.Init();
                    SetMaterialAndThicknessOptions();

                    // The selection is copied to a list first because the window selection is
                    // replaced a few lines later; passing true makes each existing object toggle
                    // into the view model instead of clearing it.
                    foreach (var preSelectedElements in Window.ActiveWindow.ActiveContext.Selection.ToList())
                        UpdateSelectedObject(preSelectedElements, true);

                    // From here on the window shows exactly the objects the view model kept, which
                    // drops anything that did not pass the face or curve checks.
                    Window.ActiveWindow.ActiveContext.Selection = DataContext.SelectedObjects;

                    // The handler is attached only after the selection has been replaced above.
                    Window.SelectionChanged += OnWindowSelectionChanged;
                }
                else
                {
                    // Uses the view model from the last enable; DataContext is null until the tool
                    // has been enabled once outside undo/redo.
                    DataContext.CleanUp();
                    Window.SelectionChanged -= OnWindowSelectionChanged;
                }
            }

            // Keeps the launching command's checked state in step with the tool even during
            // undo/redo.
            mThickenUpCommand.Command.IsChecked = enable;
            base.OnEnable(enable);
        }

        /// <summary>
        /// Binds eleven commands to the current view model, switches to the tab named below by
        /// executing its command, resets option states and builds a one-group tool guide.
        /// </summary>
        private void Initialize()
        {
            // Looked up by name; if no command with this name is registered, the Execute call
            // below is made on whatever the manager returns.
            var tabCommand = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>().GetCommandByName("TwoDimensionalProcessingTabCommand");

            mApplyMaterialCmd.ViewModel = DataContext;
            mExpandSelectionCmd.ViewModel = DataContext;
            mReduceSelectionCmd.ViewModel = DataContext;
            mNewPartNameCmd.ViewModel = DataContext;
            mNumberOptionCmd.ViewModel = DataContext;
            mOptionEnableThickenUpCmd.ViewModel = DataContext;
            mSetNamingTemplateCmd.ViewModel = DataContext;
            mCompleteToolGuideCmd.ViewModel = DataContext;
            mConvertToSheetMetalCmd.ViewModel = DataContext;
            mPullDistanceCmd.ViewModel = DataContext;
            mSelectCommand.ViewModel = DataContext;

            tabCommand.Execute();

            mApplyMaterialCmd.Command.IsEnabled = true;
            // Both conversion options start unchecked: enable thicken-up is cleared and sheet
            // metal copies that value.
            mOptionEnableThickenUpCmd.Command.IsChecked = false;
            mPullDistanceCmd.Command.IsEnabled = true;
            mConvertToSheetMetalCmd.Command.IsChecked = mOptionEnableThickenUpCmd.Command.IsChecked;

            var layout = new ToolGuideLayout();
            // All four buttons go into group 1 in this order: select, reduce, expand, complete.
            layout.AddButtonGroup(1, mSelectCommand.Command);
            layout.AddButtonGroup(1, mReduceSelectionCmd.Command);
            layout.AddButtonGroup(1, mExpandSelectionCmd.Command);
            layout.AddButtonGroup(1, mCompleteToolGuideCmd.Command);

            SetToolGuideLayout(layout);
        }

        /// <summary>
        /// Picks the view model's current material if it has one, otherwise the first in the list,
        /// and builds a fixed combo box with that entry selected.
        /// </summary>
        private void SetMaterialAndThicknessOptions()
        {
            // With no material the combo box is not built; the view model's material
            // stays as it is.
            if (DataContext.Materials.Count() < 1)
                return;

            var materials = DataContext.Materials.ToList();
            var selectedMaterial = !String.IsNullOrEmpty(DataContext.Material) ? DataContext.Material : materials.FirstOrDefault();
            // For example, with materials [A, B] and an empty Material, A is chosen at index 0; a
            // current Material not in the list gives index −1, which is passed on to the combo box
            // unchanged.
            var iSelectedIndex = materials.IndexOf(selectedMaterial);

            mApplyMaterialCmd.Command.ControlState = ComboBoxState.CreateFixed(materials, iSelectedIndex);
            DataContext.Material = selectedMaterial;
        }

        /// <summary>
        /// Draws the design curves in the window selection in orange through graphics made by the
        /// view model, and only while the tool is enabled.
        /// </summary>
        private void Render()
        {
            if (!IsEnabled)
                return;

            var curves = Window.ActiveWindow.ActiveContext.Selection.OfType<IDesignCurve>().ToList();
            // With no curves selected the method returns without touching Rendering, so an earlier
            // orange rendering stays until a mouse-up with no preselection clears it.
            if (!curves.Any())
                return;

            // IsSelectable lets the drawn curves be picked in the window.
            var graphicStyle = new GraphicStyle { FillColor = System.Drawing.Color.Orange, IsSelectable = true };
            var graphics = DataContext.GetGraphicsForCurves(graphicStyle, curves).ToList();
            if (!graphics.Any())
                return;

            Rendering = Graphic.Create(graphicStyle, null, graphics, new Matrix(), default(MeshEdgeDisplay));
        }


        /// <summary>
        /// Attached in OnEnable and detached on disable, so curves are redrawn only while the tool
        /// is active.
        /// </summary>
        private void OnWindowSelectionChanged(object sender, EventArgs e)
        {
            Render();
        }

        /// <summary>
        /// Replaced on every enable outside undo/redo; the mouse handlers read it without a null
        /// check.
        /// </summary>
        public TcThickenUpToolViewModel DataContext
        {
            get;
            private set;
        }
    }
}
