/*
 * Runs a design data session for a CAD part on top of the shared data session base. The
 * constructor registers view models, selection behaviours and user task handling. On Connect and
 * on PDM node events, the session reads a tool list from the part data in its data scope. It
 * splits that list's bend tools into upper and lower groups, fills the two default tool type
 * comboboxes and hands the chosen names to the tooling calculation. It also adjusts object context
 * menus, gives toolbar command filters its wrapper objects and, in a pure CAD environment, stops
 * bend solution generation tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;

using CADViewModelResource = Valdano.DradaRio.BoostDesign.Resources.CADViewModelResource;
using Tc2DFormFeature = Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.Tc2DFormFeature;
using Tc2DFormFeatureSelectionBehaviour = Valdano.DradaRio.BoostDesign.Utilities.Tc2DFormFeatureSelectionBehaviour;
using TcActiveDocumentHelper = Valdano.DradaRio.AppFW.DocumentManagement.TcActiveDocumentHelper;
using TcBendTechnologyProviderFactory = Valdano.DradaRio.TechnologyUtility.TcBendTechnologyProviderFactory;
using TcCommandFilterEventArgs = Valdano.DradaRio.AppFW.BaseFramework.CommandFilter.TcCommandFilterEventArgs;
using TcComponentRegistry = Valdano.DradaRio.SystemFW.TcComponentRegistry;
using TcContextMenu = Valdano.DradaRio.AppFW.BaseFramework.Command.TcContextMenu;
using TcContextMenuEventArgs = Valdano.DradaRio.AppFW.StartupComponent.TcContextMenuEventArgs;
using TcDataProviderFactory = Valdano.DradaRio.AppFW.BaseFramework.TcDataProviderFactory;
using TcDataSessionBase = Valdano.DradaRio.AppFW.MVVM.ViewModel.TcDataSessionBase;
using TcDesignedPart = Valdano.DradaRio.TechnologyUtility.TcDesignedPart;
using TcDocRelationViewCustObject = Valdano.DradaRio.AppFW.StartupComponent.CustomObjects.TcDocRelationViewCustObject;
using TcMfgPart = Valdano.DradaRio.TechnologyUtility.TcMfgPart;
using TcPartialBendState = Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TcPartialBendState;
using TcPdmDocObjectWrapper = Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.WrapperObjects.TcPdmDocObjectWrapper;
using TcPDMManagerEventArgs = Valdano.DradaRio.CoreComponents.Interface.PDMManager.TcPDMManagerEventArgs;
using TcPropertyPageUtility = Valdano.DradaRio.BoostDesign.Utilities.TcPropertyPageUtility;
using TcSettingsUtility = Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings.TcSettingsUtility;
using TcToolFilter = Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter.TcToolFilter;
using TcToolTypeHelper = Valdano.DradaRio.BoostDesign.Utilities.TcToolTypeHelper;
using TcUserTaskCreatedEventArgs = Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework.TcUserTaskCreatedEventArgs;
using TcWorkflowController = Valdano.DradaRio.CoreComponents.ReactorFramework.WorkFlowController.TcWorkflowController;
using TeBendDescription = Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary.TeBendDescription;
using TeCADConfiguration = Valdano.DradaRio.ValdanoTechInfraInterface.TeCADConfiguration;
using TeCommadType = Valdano.DradaRio.AppFW.BaseFramework.TeCommadType;
using TeContextMenu = Valdano.DradaRio.AppFW.BaseFramework.AppFWInterface.TeContextMenuId;
using TeTechnologyContext = Valdano.DradaRio.Interface.AppFW.AppFWInterface.TeTechnologyContext;
using TiApplicationSettingsManager = Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings.TiApplicationSettingsManager;
using TiAssociationManager = Valdano.DradaRio.AppFW.BaseFramework.TiAssociationManager;
using TiCommand = Valdano.DradaRio.AppFW.BaseFramework.Command.TiCommand;
using TiCommandManager = Valdano.DradaRio.AppFW.BaseFramework.Command.TiCommandManager;
using TiContextManager = Valdano.DradaRio.AppFW.BaseFramework.TiContextManager;
using TiDataScope = Valdano.DradaRio.CoreComponents.Interface.DataScope.TiDataScope;
using TiDefaultTooltypeProvider = Valdano.DradaRio.AppFW.BaseFramework.TiDefaultTooltypeProvider;
using TiDocumentManager = Valdano.DradaRio.AppFW.DocumentManagement.TiDocumentManager;
using TiInteractionResourceManager = Valdano.DradaRio.AppFW.BaseFramework.TiInteractionResourceManager;
using TiLightWeightBendTool = Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary.TiLightWeightBendTool;
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;
using TiToolUtilityFacade = Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary.TiToolUtilityFacade;

namespace Valdano.DradaRio.BoostDesign
{
    // inherits from TcDataSessionBase and handles CAD part specific functionality.
    public class TcDesignDataSession :
        TcDataSessionBase,
        TiDefaultTooltypeProvider
    {
        private TiDocumentManager mDocumentManager;

        /// <summary>
        /// Stores the value for the default upper tool type for the component.
        /// </summary>
        public string DefaultUpperToolType { get; set; }

        /// <summary>
        /// Stores the value of the default Lower tool type for the component.
        /// </summary>
        public string DefaultLowerToolType { get; set; }

        /// <summary>
        /// Stores the value of the default punch tool type for the component.
        /// </summary>
        public string DefaultPunchToolType { get; set; }

        /// <summary>
        /// Sets the default tool types for the component.
        /// </summary>
        /// <param name="designToolList">The design tool list.</param>
        public void SetDefaultToolTypes(string designToolList)
        {
            // The whole method runs only when the "AutoMode" application setting is false. In auto
            // mode the three default tool type properties and the comboboxes are left exactly as
            // they were.
            bool isAutoMode = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("AutoMode");
            if (!isAutoMode)
            {
                // Loads the lightweight bend tools for the given tool list from the cached tool
                // facade and drops Folding tools at once, so they can reach neither the upper nor
                // the lower list.
                var bendTools = TcToolFilter.LightWeightCache(TcDataProviderFactory.GetProvider<TiToolUtilityFacade>()).GetLightWeightBendToolsByToolList(designToolList).ToList().Where(t => t.BendDescription.EnumName != TeBendDescription.Folding).ToList();
                // The upper list is seeded with every UniversalPunch tool; PunchDie tools that
                // resolve as upper are appended later.
                var universalPunchTools = bendTools.Where(t => t.BendDescription.EnumName == TeBendDescription.UniversalPunch).ToList();
                var upperTools = new List<TiLightWeightBendTool>();
                upperTools.AddRange(universalPunchTools);
                // The lower list gets Hemming tools first, then Hooking tools, then the PunchDie
                // tools not resolved as upper. This order is the order of the names in the lower
                // combobox.
                var hemmingTools = bendTools.Where(t => t.BendDescription.EnumName == TeBendDescription.Hemming).ToList();
                var lowerTools = new List<TiLightWeightBendTool>();
                lowerTools.AddRange(hemmingTools);
                var hookingTools = bendTools.Where(t => t.BendDescription.EnumName == TeBendDescription.Hooking).ToList();
                lowerTools.AddRange(hookingTools);

                // Only PunchDie tools are split by position. Other descriptions, apart from the
                // three added above, end up in neither list.
                foreach (TiLightWeightBendTool tl in bendTools.Where(t => t.BendDescription.EnumName == TeBendDescription.PunchDie).ToList())
                {
                    if (ResolveIsUpperTool(tl))
                    {
                        upperTools.Add(tl);
                    }
                    else
                    {
                        lowerTools.Add(tl);
                    }
                }

                TiCommandManager commandManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>();
                //Tool type popupboxes.
                TiCommand cmdUpperTool = commandManager.GetCommandByName("DefaultUpperToolTypeComboboxCommand");
                // If the upper combobox command is not registered, DefaultUpperToolType keeps its
                // previous value and is still passed to the tooling calculation below.
                if (cmdUpperTool != null)
                {
                    // The Auto entry is always at index 0, which makes 0 the fallback selection
                    // for an empty, null or unknown stored name.
                    var toolNameList = new List<string> { CADViewModelResource.UPPER_LOWER_TOOLTYPE_AUTO };
                    toolNameList.AddRange(GetToolNames(upperTools));
                    // Example: with names [Auto, P1, P2], a stored "P2" gives index 2, while a
                    // stored "P9", null or "" gives index 0. If a name occurs twice, IndexOf picks
                    // its first position.
                    var index = !string.IsNullOrEmpty(this.DefaultUpperToolType) && toolNameList.Contains(this.DefaultUpperToolType) ? toolNameList.IndexOf(this.DefaultUpperToolType) : 0;
                    SetControlState(cmdUpperTool, toolNameList, index);
                    // The list always holds at least the Auto entry, so this writes back the
                    // selected name. A stale stored value is therefore normalised to Auto.
                    this.DefaultUpperToolType = toolNameList.Any() ? toolNameList.ElementAt(index) : string.Empty;
                }

                TiCommand cmdLowerTool = commandManager.GetCommandByName("DefaultLowerToolTypeComboboxCommand");
                if (cmdLowerTool != null)
                {
                    var toolNameList = new List<string> { CADViewModelResource.UPPER_LOWER_TOOLTYPE_AUTO };
                    toolNameList.AddRange(GetToolNames(lowerTools));
                    // Same selection rule as the upper combobox: the stored lower type is kept
                    // only if it appears in the list, otherwise index 0 (Auto) is used.
                    var index = !string.IsNullOrEmpty(this.DefaultLowerToolType) && toolNameList.Contains(this.DefaultLowerToolType) ? toolNameList.IndexOf(this.DefaultLowerToolType) : 0;
                    SetControlState(cmdLowerTool, toolNameList, index);
                    this.DefaultLowerToolType = toolNameList.Any() ? toolNameList.ElementAt(index) : string.Empty;
                }

                // The provider is built from the same tool list, so the calculation sees the tool
                // set the comboboxes were filled from.
                var provider = TcBendTechnologyProviderFactory.GetBendToolProvider(designToolList);
                //Calculates and notifies the UI with the default tool types
                TcToolTypeHelper.CalculateAndUpdateDefaultBendTooling(this.DefaultUpperToolType, this.DefaultLowerToolType, provider);
            }
        }

        /// <summary>
        /// Sets the state of the steering control.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="toolNames">The tool names.</param>
        /// <param name="index">The index.</param>
        private static void SetControlState(TiCommand command, IList<string> toolNames, int index)
        {
            // Shows the names as fixed combobox items with the item at index selected. The index
            // is always within the list, because callers derive it from the same list.
            command.SetFixedComboboxState(toolNames, index);
        }

        /// <summary>
        /// Gets the tool names.
        /// </summary>
        /// <param name="toolTypes">The tool types.</param>
        /// <returns>List{System.String}.</returns>
        private static List<string> GetToolNames(IEnumerable<TiLightWeightBendTool> toolTypes)
        {
            // Name order follows whatever order the helper returns for the given tools.
            return TcToolTypeHelper.RetrieveToolTypeNames(toolTypes).ToList();
        }

        /// <summary>
        /// Check whether this tool type is punch or die.
        /// </summary>
        /// <param name="bendTool">Bend tool.</param>
        /// <returns><c>true</c> if tool is punch/upper tool.</returns>
        private static bool ResolveIsUpperTool(TiLightWeightBendTool bendTool)
        {
            // Exact, case-sensitive match on the position name. A PunchDie tool in any other
            // position, or with a differently cased name, is treated as a lower tool.
            return new List<string> { "TOOL_FOR_BEAM", "TOOL_FOR_BED_BEAM" }.Contains(bendTool.BendToolPosition.Name);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcDesignDataSession"/> class.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="dataScope">The data scope.</param>
        /// <param name="irm">The IRM.</param>
        /// <param name="wfc">The wfc.</param>
        /// <param name="taskFactory">The task factory.</param>
        /// <param name="associationManager">The association manager.</param>
        public TcDesignDataSession(Guid sessionId, TiDataScope dataScope, TiInteractionResourceManager irm, TcWorkflowController wfc, TiTaskFactory taskFactory, TiAssociationManager associationManager) : base(sessionId, dataScope, irm, taskFactory, associationManager, wfc)
        {
            // The document manager is fetched from the component registry once, when the session
            // is constructed.
            this.mDocumentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            this.CustomObjectFactoryConfigurationName = TeCADConfiguration.CADConfiguration;

            // The property page view model is added as a regular view model. The CAD component
            // view model is added as shared and gets this session, and Connect later looks it up
            // by type.
            var viewModel = new TcPropertyPageViewModel(InteractionResourceManager, TaskFactory);
            this.ViewModelRepository.AddViewModel(viewModel);
            var cadComponentViewModel = new TcCADComponentViewModel(this);
            this.ViewModelRepository.AddSharedViewModel(cadComponentViewModel);

            // Selection behaviours are attached before the session is connected. Attaching them
            // depends on the base constructor having set the interaction resource manager and
            // association manager.
            this.AttachSelectionBehaviors();
            // User task events subscribed here are released in CleanUp, so CleanUp must run before
            // the session is dropped.
            this.SubscribeUserTaskEvents();
        }

        /// <summary>
        /// Connects this Instance to DradaRio.
        /// </summary>
        public override void Connect()
        {
            // The custom panel is only switched on when something is already selected; with
            // nothing selected its visibility is left unchanged.
            if (this.InteractionResourceManager.GetSelectedObjects().Any())
            {
                TcPropertyPageUtility.SetCustomPanelVisibility(true);
            }
            // The null-conditional call skips rendering if no CAD component view model is
            // registered.
            this.ViewModelRepository.GetViewModel<TcCADComponentViewModel>()?.Render();
            // Default tool types are refreshed from the current part data before the base connect
            // runs.
            this.SetDefaultToolTypes();

            base.Connect();
        }

        /// <summary>
        /// Disconnects this Instance from DradaRio.
        /// </summary>
        public override void DisConnect()
        {
            // Hides the custom panel unconditionally, whether or not Connect showed it.
            TcPropertyPageUtility.SetCustomPanelVisibility(false);

            base.DisConnect();
        }

        /// <summary>
        /// Releases all allocated resources.
        /// </summary>
        public override void CleanUp()
        {
            // Undoes the constructor's user task subscription, so OnUserTaskCreated is no longer
            // reached through that subscription after clean-up.
            this.UnsubscribeUserTaskEvents();

            base.CleanUp();
        }

        /// <summary>
        /// Contains logic to manage switching the TechnologyContext, in which this session
        /// is currently active. Implementation is optional, either overriden or not.
        /// </summary>
        public override void SwitchContext()
        {
            // Every switch activates the product context; the current context is not checked.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiContextManager>().ActivateContext(TeTechnologyContext.ProductContext);
        }

        /// <summary>
        /// Creates the persisted custom object.
        /// </summary>
        public override void CreatePersistedCustomObject()
        {
            // The cad part tracker is registered only after the base has created the persisted
            // custom object.
            base.CreatePersistedCustomObject();
            this.CreateCadPartTracker();
        }

        /// <summary>
        /// Called when on the pdm manager node event close eptd project.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TcPDMManagerEventArgs"/> instance containing the event data.</param>
        protected override void OnPDMManagerNodeEvent(object sender, TcPDMManagerEventArgs e)
        {
            base.OnPDMManagerNodeEvent(sender, e);
            // A PDM node event registers the tracker again and re-reads the tool list, because the
            // part data in the data scope may have changed.
            this.CreateCadPartTracker();
            this.SetDefaultToolTypes();
        }

        protected override void WindowContextMenuOpening(object sender, TcContextMenuEventArgs e)
        {
            // Only ObjectOrSelection menus are changed; every other context menu passes through
            // untouched.
            switch (e.ContextMenuId)
            {
                case TeContextMenu.ObjectOrSelection:
                    ConfigureContextMenu(e.ContextMenu);
                    break;
            }
        }

        /// <summary>
        /// Called when on command filter set.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TcCommandFilterEventArgs"/> instance containing the event data.</param>
        protected override void OnCommandFilterSet(object sender, TcCommandFilterEventArgs e)
        {
            // The null-conditional check skips the assignment when the filter is null. Only
            // toolbar and menu filters get the object filter. It is assigned as a method group, so
            // the wrapper objects are fetched when the filter calls it, not now.
            if (e.CommandFilter?.CommadType == TeCommadType.ToolbarAndMenuCommand)
            {
                e.CommandFilter.ObjectFilter = this.GetSessionWraperObjects;
            }
        }

        /// <summary>
        /// Configures the context menu.
        /// </summary>
        /// <param name="contextMenu">The context menu.</param>
        private static void ConfigureContextMenu(TcContextMenu contextMenu)
        {
            // The selection is read from the globally active SpaceClaim window, not from a window
            // tied to this session.
            IEnumerable<CustomObject> customObjects = Window.ActiveWindow.ActiveContext.Selection.OfType<CustomObject>();
            var customObjectList = customObjects.ToList();
            var commands = new List<TiCommand>();
            // Applies only when exactly one custom object is selected and its type string equals
            // the full CLR name of the doc relation view type. Otherwise the list stays empty and
            // an empty group is added.
            if (customObjectList.Count == 1 && customObjectList.ElementAt(0).Type.Equals(typeof(TcDocRelationViewCustObject).ToString()))
            {
                var commandManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>();
                // With the GAD document active, the menu offers the bend solution command;
                // otherwise it offers the show part command.
                string commandName = TcActiveDocumentHelper.IsGadActive() ? "ShowBendSolutionCommand" : "ShowPartCommand";
                TiCommand command = commandManager.GetCommandByName(commandName);
                commands.Add(command);
                // The existing object commands are removed, so the chosen command replaces them
                // rather than sitting beside them.
                contextMenu.RemoveObjectCommands();
            }

            contextMenu.AddGroup(commands);
        }

        /// <summary>
        /// Called when [user task created].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TcUserTaskCreatedEventArgs"/> instance containing the event data.</param>
        protected override void OnUserTaskCreated(object sender, TcUserTaskCreatedEventArgs e)
        {
            // While deciding whether to cancel bend solution generate task or Allow its execution
            if (e != null)
            {
                // In a pure CAD environment, tasks of these two type IDs are swallowed by
                // returning before the base handler. A null e, or a null UserTask, is not passed
                // to the base handler either.
                if (TcSettingsUtility.IsPureCadEnvironment)
                {
                    // The task type IDs are matched exactly against these two strings.
                    var taskList = new List<string> {"Generate_Alternatives", "Generate_Solution"};
                    if (e.UserTask != null && taskList.Contains(e.UserTask.TaskInfo.TaskTypeIdentification.TaskTypeID))
                    {
                        return;
                    }
                }
                base.OnUserTaskCreated(sender, e);
            }
        }

        /// <summary>
        /// Attach required selection behaviors.
        /// </summary>
        private void AttachSelectionBehaviors()
        {
            // Behaviours are attached only when both managers exist; otherwise the session runs
            // without them.
            if (this.InteractionResourceManager != null && this.AssociationManager != null)
            {
                // The selection manager is given the session's association manager so that the
                // behaviours attached below apply to its selections.
                this.InteractionResourceManager.SelectionManager.AssociationManager = this.AssociationManager;

                // Maps each process data type to the selection behaviour type used when objects of
                // that type are selected.
                this.AssociationManager.AttachSelectionBehavior(typeof(Tc2DFormFeature), typeof(Tc2DFormFeatureSelectionBehaviour));
                this.AssociationManager.AttachSelectionBehavior(typeof(TcPartialBendState), typeof(TcPartialBendStateSelectionBehavior));
            }
        }

        private IEnumerable<TcPdmDocObjectWrapper> GetSessionWraperObjects()
        {
            // Returns only the PDM document wrappers that belong to this session's data scope.
            // This is the set the toolbar and menu command filter works on.
            return TcComponentRegistry.Instance.GetRegisteredComponent<CoreComponents.Interface.WrapperObjects.TiWrapperObjectRepository<TcPdmDocObjectWrapper>>().GetWrapperObjects(DataScope);
        }

        private void CreateCadPartTracker()
        {
            // Called both after persisted object creation and on every PDM node event, so this
            // session may be added to the repository more than once.
            TcComponentRegistry.Instance
                .GetRegisteredComponent<TcCadPartTrackerRepo>().Add(this);
        }

        /// <summary>
        /// Sets the default tool types.
        /// </summary>
        private void SetDefaultToolTypes()
        {
           // A designed part's DesignToolList takes precedence over a manufacturing part's
           // DefaultToolList. If both are missing or the chosen list is empty, no defaults are
           // changed.
           var partData = this.DataScope.GetPDMObject<TcDesignedPart>();
           var manfPartData = this.DataScope.GetPDMObject<TcMfgPart>();
           string designToolList = string.Empty;
           if (partData != null)
           {
               designToolList = partData.DesignToolList;
           }
           else if (manfPartData != null)
           {
               designToolList = manfPartData.DefaultToolList;
           }
           if (!string.IsNullOrEmpty(designToolList))
           {
               // Calls the public overload, which does nothing further when AutoMode is on.
               this.SetDefaultToolTypes(designToolList);
           }
        }
    }
}
