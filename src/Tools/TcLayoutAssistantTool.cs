/*
 * Implements a SpaceClaim tool, working in solid interaction mode, that connects a group of
 * layout-assistant commands to one view model and keeps that view model in step with the window
 * selection. When the tool is enabled it builds the view model, gives it to every command, sets
 * out the tool guide buttons and subscribes to window selection changes. When it is disabled it
 * unsubscribes and deletes its indicators. A window selection change goes into the view model
 * through UpdateSelection, and any view-model property change comes back through HighlightObjects,
 * which either draws indicators or rewrites the window selection. Mouse-wheel turns expand or
 * reduce the current selection through the view model.
 */
namespace Valdano.DradaRio.BoostDesign.Tools
{
    using SpaceClaim.Api.V16;
    using SpaceClaim.Api.V16.Geometry;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
    using Valdano.DradaRio.AppFW.ViewManagement;
    using Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant;
    using Valdano.DradaRio.BoostDesign.Resources;
    using Valdano.DradaRio.Common.Infrastructure.Collections;
    using Valdano.DradaRio.CoreComponents.Interface.MVVM;
    using Valdano.DradaRio.CoreComponents.MVVMLib;
    using Valdano.DradaRio.SystemFW;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Point = System.Drawing.Point;

    public class TcLayoutAssistantTool : SpaceClaim.Api.V16.Tool
    {
        /// <summary>
        /// Each command is created and initialized once, in the constructor, but receives its view
        /// model only on each activation, so the commands have no ViewModel until the tool is first
        /// enabled.
        /// </summary>
        private readonly TcLayoutAssistantCompleteCmd mCompleteCmd;
        private readonly TcLayoutAssistantDeleteSavedPartCmd mDeleteSavedPartCmd;
        private readonly TcLayoutAssistantExpandSelectionCmd mExpandSelectionCmd;
        private readonly TcLayoutAssistantNewPartNameCmd mNewPartNameCmd;
        private readonly TcLayoutAssistantNewPartNameLabelCmd mNewPartNameLabelCmd;
        private readonly TcLayoutAssistantSaveToMultiplePartsCmd mSaveToMultiplePartsCmd;
        private readonly TcLayoutAssistantSelectionReducerCmd mSelectionReducerCmd;
        private readonly TcLayoutAssistantSelectNestedCmd mSelectNestedCmd;
        private readonly TcLayoutAssistantSetOptionsLabelCmd mSetOptionsLabelCmd;
        private readonly TcLayoutAssistantSelectCommand mSelectCommand;

        public TcLayoutAssistantTool()
            : base(InteractionMode.Solid)
        {
            this.mCompleteCmd = new Commands.LayoutAssistant.TcLayoutAssistantCompleteCmd();
            this.mCompleteCmd.Initialize();
            
            this.mExpandSelectionCmd = new TcLayoutAssistantExpandSelectionCmd();
            this.mExpandSelectionCmd.Initialize();
            
            this.mSelectionReducerCmd = new Commands.LayoutAssistant.TcLayoutAssistantSelectionReducerCmd();
            this.mSelectionReducerCmd.Initialize();
            
            this.mDeleteSavedPartCmd = new TcLayoutAssistantDeleteSavedPartCmd();
            this.mDeleteSavedPartCmd.Initialize();

            this.mNewPartNameCmd = new TcLayoutAssistantNewPartNameCmd();
            this.mNewPartNameCmd.Initialize();
            
            this.mNewPartNameLabelCmd = new TcLayoutAssistantNewPartNameLabelCmd();
            this.mNewPartNameLabelCmd.Initialize();
            
            this.mSaveToMultiplePartsCmd = new TcLayoutAssistantSaveToMultiplePartsCmd();
            this.mSaveToMultiplePartsCmd.Initialize();
            
            this.mSelectNestedCmd = new TcLayoutAssistantSelectNestedCmd();
            this.mSelectNestedCmd.Initialize();
            
            this.mSetOptionsLabelCmd = new TcLayoutAssistantSetOptionsLabelCmd();
            this.mSetOptionsLabelCmd.Initialize();

            this.mSelectCommand = new TcLayoutAssistantSelectCommand();
            this.mSelectCommand.Initialize();
        }

        /// <summary>
        /// Assigned only in InitializeDataContext during activation; the event overrides below
        /// dereference it, so they depend on OnEnable(true) having run first.
        /// </summary>
        public TcLayoutAssistantViewModelBase DataContext { get; private set; }

        public override string OptionsXml
        {
            get
            {
                // The names fill the format placeholders by position, so reordering these
                // arguments changes which command each slot in the options layout refers to.
                return string.Format(BoostDesignCommands.LayoutAssistantToolOptions,
                    this.mSetOptionsLabelCmd.Command.Name,
                    this.mNewPartNameLabelCmd.Command.Name,
                    this.mNewPartNameCmd.Command.Name,
                    this.mSetOptionsLabelCmd.Command.Name,
                    this.mDeleteSavedPartCmd.Command.Name,
                    this.mSaveToMultiplePartsCmd.Command.Name);
            }
        }

        protected override void OnEnable(bool enable)
        {
            // Activation runs before the base call, so DataContext and the subscriptions exist by
            // the time the base handling completes.
            if (enable)
                this.OnActivated();
            else
                this.OnDeactivated();

            base.OnEnable(enable);
        }

        protected override bool OnClickEvent(Point cursorPos, Line cursorRay)
        {
            // The return value is the inverse of SelectMode, so its result changes as the view
            // model switches modes; click, drag and pickbox all follow the same rule.
            return !this.DataContext.SelectMode;
        }

        protected override bool OnDragEvent(Point cursorPos, Line cursorRay)
        {
            return !this.DataContext.SelectMode;
        }

        protected override bool OnMouseWheel(Point cursorPos, int delta)
        {            
            // One wheel notch is taken as 120 units: +120 gives 1 and expands, while -120 gives -1
            // and reduces. A partial turn such as 60 becomes 0, and 0 is not above zero, so it
            // reduces.
            delta = delta / 120;
            bool expandSelection = delta > 0;

            // The view model is only asked to expand or reduce when something is already selected
            // in the active context.
            if (this.Window.ActiveContext.Selection.Any())
                this.DataContext.ExpandOrReduce(this.Window.ActiveContext.Selection, expandSelection);

            return base.OnMouseWheel(cursorPos, delta);
        }

        protected override bool OnPickbox(ICollection<IDocObject> objects)
        {
            return !this.DataContext.SelectMode;
        }

        private static void SetCommandState(SpaceClaim.Api.V16.Command cmd, bool isEnabled, bool isChecked)
        {
            cmd.IsEnabled = isEnabled;
            cmd.IsChecked = isChecked;
        }

        private void OnActivated()
        {
            // The view model has to exist before the commands receive it and before selection
            // events can call into it, so this order is required.
            this.InitializeDataContext();
            this.InitializeCommands();
            this.InitializeToolGuideLayout();
            this.SubscribeEvent();

            // The check state of the command named "LayoutAssistantCmd" follows the tool: it is
            // set here and cleared on deactivation.
            var dummyCmd = SpaceClaim.Api.V16.Command.GetCommand("LayoutAssistantCmd");
            dummyCmd.IsChecked = true;
        }

        private void SubscribeEvent()
        {
            this.Window.SelectionChanged += this.OnWindowSelectionChanged;
        }

        private void UnSubscribeEvent()
        {
            this.Window.SelectionChanged -= this.OnWindowSelectionChanged;
        }

        private void OnDeactivated()
        {
            this.UnSubscribeEvent();
            this.ClearIndicators();

            var dummyCmd = SpaceClaim.Api.V16.Command.GetCommand("LayoutAssistantCmd");
            dummyCmd.IsChecked = false;            
        }

        private void InitializeDataContext()
        {
            var part = this.Window.Document.MainPart;
            var componentBodies = new List<DesignBody>();
            // Main-part bodies are added before the first component's bodies, so First() below
            // picks a main-part body whenever the main part has one.
            componentBodies.AddRange(part.Bodies);
            
            if (part.Components.Any())
                componentBodies.AddRange(part.Components.First().Content.Master.Bodies);

            // HasBodies returning true means it found at least one body in these same two sources,
            // so First() has an element. The 3D model is seeded with that body's face of greatest
            // perimeter; otherwise the 2D model is used.
            this.DataContext = this.HasBodies() ? new TcLayoutAssistant3DViewModel(componentBodies.First().Faces.OrderByDescending(f => f.Perimeter).First())
                : (TcLayoutAssistantViewModelBase)new TcLayoutAssistant2DViewModel();
                                    
            // Every property change, whatever the property, leads to a full re-highlight through
            // HighlightObjects.
            this.DataContext.PropertyChanged += this.OnDataContextSelectionChanged;
        }

        private void InitializeCommands()
        {
            // All ten commands share the single view model built for this activation.
            this.mCompleteCmd.ViewModel = this.DataContext;
            this.mExpandSelectionCmd.ViewModel = this.DataContext;
            this.mSelectionReducerCmd.ViewModel = this.DataContext;
            this.mDeleteSavedPartCmd.ViewModel = this.DataContext;
            this.mNewPartNameCmd.ViewModel = this.DataContext;
            this.mNewPartNameLabelCmd.ViewModel = this.DataContext;
            this.mSaveToMultiplePartsCmd.ViewModel = this.DataContext;
            this.mSelectNestedCmd.ViewModel = this.DataContext;
            this.mSetOptionsLabelCmd.ViewModel = this.DataContext;
            this.mSelectCommand.ViewModel = this.DataContext;
        }

        private void InitializeToolGuideLayout()
        {
            var toolGuideLayout = new SpaceClaim.Api.V16.ToolGuideLayout();
            toolGuideLayout.AddButtonGroup(1, this.mSelectCommand.Command);
            toolGuideLayout.AddButtonGroup(1, this.mSelectionReducerCmd.Command);
            toolGuideLayout.AddButtonGroup(1, this.mExpandSelectionCmd.Command);
            toolGuideLayout.AddButtonGroup(1, this.mCompleteCmd.Command);
            this.SetToolGuideLayout(toolGuideLayout);

            // After the layout is set, the reducer and expander commands start enabled and
            // unchecked.
            SetCommandState(this.mSelectionReducerCmd.Command, true, false);
            SetCommandState(this.mExpandSelectionCmd.Command, true, false);
        }

        private void ClearIndicators()
        {
            this.Indicators.ForEach(ind =>
            {
                // Null entries and indicators that are already deleted are skipped, so calling
                // this twice is harmless.
                if (ind != null && !ind.IsDeleted) ind.Delete();
            });
        }

        private void OnWindowSelectionChanged(object sender, EventArgs e)
        {
             // Passes the whole current selection to the view model; the view model decides what
             // SelectedObjects becomes.
             this.DataContext.UpdateSelection(this.Window.ActiveContext.Selection);
        }

        private void OnDataContextSelectionChanged(object sender, TcPropertyChangedEventArgs e)
        {
            this.HighlightObjects();
        }

        private void HighlightObjects()
        {
            // Old indicators are always removed first, so each call redraws from scratch.
            this.ClearIndicators();
            
            if (this.DataContext.SelectedObjects.Any())
            {
                var selectedFaces = this.DataContext.SelectedObjects.OfType<IDesignFace>().ToList();
                var appSettingsManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
                var setting = appSettingsManager.GetValue<bool>("SheetMetal.LayoutAssistant.HighlightThroughIndicators");
                // With the setting on, only the selected faces are shown, as indicators; selected
                // edges and curves get no indicator, and the window selection is left as it is.
                if (setting)
                {
                    if (selectedFaces.Any())
                        this.CreateIndicator(selectedFaces.ToList());
                }
                else
                {
                    var faces = selectedFaces.ToList().Cast<IDocObject>();
                    var edges = this.DataContext.SelectedObjects.OfType<IDesignEdge>().ToList().Cast<IDocObject>();
                    var curves = this.DataContext.SelectedObjects.OfType<IDesignCurve>().ToList().Cast<IDocObject>();
                    
                    // With an active component, the selected faces, edges and curves are mapped to
                    // that component's own objects by comparing masters, and the window selection
                    // is set to those.
                    var component = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();
                    if (component != null)
                    {
                        var part = component.Content;
                        var faceList = part.Bodies.SelectMany(b => b.Faces).ToList();
                        // An edge shared by two faces appears once for each face here; the Union
                        // calls below drop such duplicates.
                        var edgeList = faceList.SelectMany(f => f.Edges);
                        var curveList = part.Curves.ToList();
            
                        // Curves lying on datum planes are added to the part's own curves so that
                        // sketch curves can also be matched.
                        curveList.AddRange(part.DatumPlanes.SelectMany(dp => dp.Curves).ToList());
                        
                        // Each candidate is compared with each selected object, and a candidate is
                        // kept when both share the same master.
                        var traceFaces = from iFace in faceList
                            from f in faces
                            where iFace.Master.Equals(f.Master)
                            select iFace;

                        var traceEdges = from iDesignEdge in edgeList
                            from e in edges
                            where iDesignEdge.Master.Equals(e.Master)
                            select iDesignEdge;

                        var traceCurves = from iDesignCurve in curveList
                            from c in curves
                            where iDesignCurve.Master.Equals(c.Master)
                            select iDesignCurve;
                        
                        var result = traceFaces.Union<IDocObject>(traceEdges);
                        result = result.Union<IDocObject>(traceCurves);

                        this.Window.ActiveContext.Selection = result.ToList();
                    }
                    else
                    {
                        // With no active component, the selected faces, edges and curves
                        // themselves become the window selection.
                        this.Window.ActiveContext.Selection = faces.Union<IDocObject>(edges).Union(curves).ToList();
                    }
                }
            }
            else
            {
                // An empty SelectedObjects clears the window selection.
                this.Window.ActiveContext.Selection = null;
            }
        }

        private bool HasBodies()
        {
            var componentBodies = new List<IDesignBody>();

            var part = this.Window.Document.MainPart;
            componentBodies.AddRange(part.Bodies);
            var comp = part.Components.FirstOrDefault();
            if (comp != null && comp.Content != null)
            {
                componentBodies.AddRange(comp.Content.Master.Bodies);
            }

            // Returns true only when at least one body's master shape is open; an empty list, or a
            // list of closed bodies only, gives false and leads to the 2D view model.
            return componentBodies.Any() ? componentBodies.Any(body => !body.Master.Shape.IsClosed) : false;
        }
    }
}
