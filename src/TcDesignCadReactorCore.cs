/*
 * Runs CAD validation tasks for a part and records which problem identifiers those tasks may
 * raise. The constructor uses MEF to compose every TiDesignCadTask export from this assembly into
 * Tasks, then registers each task under each identifier given by its
 * TcTaskTypeIdentificationAttribute. A full run executes the task marked CAD_DEFAULT_TASK, a node
 * update executes the one marked CAD_UPDATE_TASK, and an explicit task goes through the base
 * ExecuteTask. Each of these paths registers with the busy indicator and then, in a finally block,
 * releases the CAD part node and deregisters, so the two busy-indicator calls stay paired.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.Interface.ReactorFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ReactorFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.WorkflowController;

namespace Valdano.DradaRio.BoostDesign
{
    [UsedImplicitly]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This is just using a lot of classes to do its job.")]
    internal sealed class TcDesignCadReactorCore : TcReactorCore, TiCADModel
    {
        #region Constructors

        /// <summary>
        /// The base constructor runs first, so PDMAccessor and PDMManager already exist when
        /// InitializeTaskCatalog hands them to the container. Tasks must be composed before the
        /// registration loop can walk it. RegisterProblems only fills ProblemIds and does not
        /// depend on the catalog.
        /// </summary>
        public TcDesignCadReactorCore(TiReactorInfo reactorInfo, TiPDMManager pdmManager)
            : base(reactorInfo, pdmManager)
        {
            InitializeTaskCatalog();
            RegisterProblems();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Backing fields for the notifying properties below; each setter stores the value and
        /// raises a change notification, even when the value is unchanged.
        /// </summary>
        private TeReactorState mReactorState;
        private string mStatusLogMessage;
        private bool mRenderCustomObject;
        private bool mAreEdgesDeleted;
        private double mDisplayThickness;
        private bool mDissolveAssembly;
        private bool mIdentifySheetmetalComponents;
        private bool mIs2DGeometryWithErrors;
        public string SetStatusLogMessage
        {
            get
            {
                return mStatusLogMessage;
            }
            set
            {
                mStatusLogMessage = value;
                NotifyPropertyChanged(nameof(SetStatusLogMessage));
            }
        }

        public bool RenderCustomObject
        {
            get
            {
                return mRenderCustomObject;
            }
            set
            {
                mRenderCustomObject = value;
                NotifyPropertyChanged(nameof(RenderCustomObject));
            }
        }

        public bool AreFailedBendsEdgesDeleted
        {
            get
            {
                return mAreEdgesDeleted;
            }
            set
            {
                mAreEdgesDeleted = value;
                NotifyPropertyChanged(nameof(AreFailedBendsEdgesDeleted));
            }
        }

        /// <summary>
        /// The setter is private, and in this class only ExecuteReactor() changes the state, moving
        /// it to Running and back to Idle.
        /// </summary>
        public TeReactorState ReactorState
        {
            get
            {
                return mReactorState;
            }

            private set
            {
                mReactorState = value;
                NotifyPropertyChanged(nameof(ReactorState));
            }
        }

        public double DisplayThickness
        {
            get
            {
                return mDisplayThickness;
            }

            set
            {
                mDisplayThickness = value;
                NotifyPropertyChanged(nameof(DisplayThickness));
            }
        }

        public bool DissolveAssembly
        {
            get
            {
                return mDissolveAssembly;
            }

            set
            {
                mDissolveAssembly = value;
                NotifyPropertyChanged(nameof(DissolveAssembly));
            }
        }

        public bool IdentifySheetmetalComponents
        {
            get
            {
                return mIdentifySheetmetalComponents;
            }

            set
            {
                mIdentifySheetmetalComponents = value;
                NotifyPropertyChanged(nameof(IdentifySheetmetalComponents));
            }
        }

        public bool Is2DGeometry
        {
            get
            {
                return mIs2DGeometryWithErrors;
            }

            set
            {
                mIs2DGeometryWithErrors = value;
                NotifyPropertyChanged(nameof(Is2DGeometry));
            }
        }

        #endregion

        #region Imports

        /// <summary>
        /// Filled by SatisfyImportsOnce in InitializeTaskCatalog with every TiDesignCadTask export
        /// found in the executing assembly. Lookups below pick tasks by attribute identifier, not
        /// by type.
        /// </summary>
        [ImportMany]
        [UsedImplicitly]
        private IEnumerable<TiDesignCadTask> Tasks { get; set; }

        #endregion

        #region Overrides of TcReactorCore

        /// <summary>
        /// Always reports success and does nothing to stop a running task.
        /// </summary>
        public override bool AbortReactor(TiTask task)
        {
            return true;
        }

        /// <summary>
        /// Sets Running, runs the default CAD task with a null argument, then logs the validated
        /// part. The finally block returns the state to Idle and releases the node even when the
        /// task throws.
        /// </summary>
        public override void ExecuteReactor()
        {
            try
            {
                ReactorState = TeReactorState.Running;

                TcBusyIndicatorHandler.Instance.RegisterTask();
                // GetCustomAttributes(true) also finds inherited attributes. If several tasks
                // carry CAD_DEFAULT_TASK, the first one in import order runs.
                Tasks.FirstOrDefault(task => task.GetType().GetCustomAttributes(true).OfType<TcTaskTypeIdentificationAttribute>().Any(attribute => attribute.Identifier == "CAD_DEFAULT_TASK")).Execute(null);

                // Reached only when the task returns normally, so a failed run writes no "Part
                // Validated" entry.
                LogValidationInfo();
            }
            finally
            {
                PDMAccessor.ReleaseNode<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TcCADPart>();

                ReactorState = TeReactorState.Idle;
                TcBusyIndicatorHandler.Instance.DeregisterTask();
            }
        }

        /// <summary>
        /// Only InvalidOperationException and OperationCanceledException are turned into status
        /// reports. Any other exception propagates after the finally block has released the node
        /// and deregistered the busy indicator.
        /// </summary>
        public override void ExecuteReactor(TiTask task)
        {
            TcBusyIndicatorHandler.Instance.RegisterTask();
            try
            {
                ExecuteTask(task);
            }
            catch (InvalidOperationException uiException)
            {
                TcMessageUtility.ReportStatus(uiException);
            }
            catch (OperationCanceledException wasCanceledException)
            {
                TcMessageUtility.ReportStatus(wasCanceledException);
            }
            finally
            {
                PDMAccessor.ReleaseNode<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TcCADPart>();
                TcBusyIndicatorHandler.Instance.DeregisterTask();
            }
        }

        /// <summary>
        /// Deletions are ignored by this reactor.
        /// </summary>
        public override void HandleNodeDeleted(TiPDMManagerEventData pdmManagerEventData)
        {
        }

        /// <summary>
        /// The activation URI is set before the task runs so that the update task works on the node
        /// that changed.
        /// </summary>
        public override void HandleNodeUpdate(TiPDMManagerEventData pdmManagerEventData, TcUpdateEventInfo uriInfo)
        {
            try
            {
                PDMAccessor.SetActivationUri(uriInfo.ActivationUri);
                TcBusyIndicatorHandler.Instance.RegisterTask();
                var task = Tasks.FirstOrDefault(t => t.GetType().GetCustomAttributes(true).OfType<TcTaskTypeIdentificationAttribute>().Any(attribute => attribute.Identifier == "CAD_UPDATE_TASK"));
                // If no task carries CAD_UPDATE_TASK, nothing executes, but validation is still
                // logged and the node is still released.
                task?.Execute(null);

                LogValidationInfo();
            }
            finally
            {
                PDMAccessor.ReleaseNode<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TcCADPart>();
                TcBusyIndicatorHandler.Instance.DeregisterTask();
            }
        }

        /// <summary>
        /// Releases the CAD part node and then calls StopExecution, which returns true without
        /// doing anything here. The result is true for every token and task.
        /// </summary>
        public override bool IsTaskCompleted(TcTaskToken taskToken, TiTask task)
        {
            PDMAccessor.ReleaseNode<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TcCADPart>();
            StopExecution(true);

            return true;
        }

        public override bool StopExecution(bool processingComplete)
        {
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The catalog covers only the executing assembly. This instance is exported as both
        /// TcReactorCore and TiCADModel, so a task importing either contract receives this reactor,
        /// and the PDM accessor and manager are exported as well.
        /// </summary>
        private void InitializeTaskCatalog()
        {
            var catalog = new AggregateCatalog();
            catalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));

            var container = new CompositionContainer(catalog);
            try
            {
                AttributedModelServices.ComposeExportedValue(container, (TcReactorCore)this);
                AttributedModelServices.ComposeExportedValue(container, (TiCADModel)this);
                AttributedModelServices.ComposeExportedValue(container, PDMAccessor);
                AttributedModelServices.ComposeExportedValue(container, PDMManager);
                AttributedModelServices.SatisfyImportsOnce(container, this);
            }
            catch (CompositionException exception)
            {
                // A composition failure is logged and not rethrown, so construction continues into
                // the registration loop.
                TcLogger.LogMessage(exception);
            }

            foreach (var task in Tasks)
            {
                // One registration is made per attribute. For example, a task marked with both
                // CAD_DEFAULT_TASK and CAD_UPDATE_TASK is registered twice, once under each
                // identifier, and both point to the same Execute delegate.
                foreach (var attribute in task.GetType().GetCustomAttributes(typeof(TcTaskTypeIdentificationAttribute), true).Cast<TcTaskTypeIdentificationAttribute>())
                {
                    RegisterTask(new TcTaskTypeIdentification(attribute.Identifier), task.Execute);
                }
            }
        }

        /// <summary>
        /// Declares the problem identifiers this reactor can report. Most are built from string
        /// literals; the last four come from TcCadProblemIdentifiers.
        /// </summary>
        private void RegisterProblems()
        {
            ProblemIds.Add(new TcTaskTypeIdentification("Bend_Angle_Not_Supported"));
            ProblemIds.Add(new TcTaskTypeIdentification("Adjacent_Flange_Not_Planer"));
            ProblemIds.Add(new TcTaskTypeIdentification("Bend_Face_Edges_NonLinear"));
            ProblemIds.Add(new TcTaskTypeIdentification("Bend_Length_Access_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Bend_Without_Adjacent_Flange"));
            ProblemIds.Add(new TcTaskTypeIdentification("Bumping_With_Cutout"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_MaterialNotAssigned"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_NoToolCategoryAssigned"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_NoToolCategoryAssigned_Error"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_NoToolCategoryAssigned_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("Unfold_PartNotUnfolded"));
            ProblemIds.Add(new TcTaskTypeIdentification("Unfold_PartNotUnfolded_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("Can_Not_Create_Unfold_Part"));
            ProblemIds.Add(new TcTaskTypeIdentification("Create_New_Geometry_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Generate_All_Alternatives_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Material_Not_Applicable_For_Bend_Procesing"));
            ProblemIds.Add(new TcTaskTypeIdentification("Inappropriate_Feature"));
            ProblemIds.Add(new TcTaskTypeIdentification("Part_Is_An_Assembly_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Part_Not_Completly_Unfold_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_Inconsistent_LowerToolHeight_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_Inconsistent_UpperToolHeight_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_NoToolTypeAssigned"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_NoToolTypeAssigned_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_ThicknessNotAssigned"));
            ProblemIds.Add(new TcTaskTypeIdentification("Unsupported_Sheet_Geometry_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_Invalid_UpperToolType_Assigned_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("SheetMetal_Invalid_LowerToolType_Assigned_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("Failed_Bends_As_Edges_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Thickness_Mismatch_With_RawMaterial"));
            ProblemIds.Add(new TcTaskTypeIdentification("Invalid_Assembly_Structure_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Bend_Feature_Allowance_Set_With_DIN_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Bend_Feature_Allowance_KFactor_Limited_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("NonNeutral_RawMaterial_Assignment"));
            ProblemIds.Add(new TcTaskTypeIdentification("TwoD_Export_Plane_Data_Used_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("Thickness_Mismatch_With_Geometry"));
            ProblemIds.Add(new TcTaskTypeIdentification("Import_Failed_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Assembly_Has_Undissolved_Components"));
            ProblemIds.Add(new TcTaskTypeIdentification("Geo_Import_Failed_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("TwoDImportErrors_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("TwoDImportErrors_Error"));
            ProblemIds.Add(new TcTaskTypeIdentification("PresenceOfSurfacesInPart_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("Bend_Feature_Allowance_User_Entered_Value_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Bend_Angle_Exceeds_180_Degrees"));
            ProblemIds.Add(new TcTaskTypeIdentification("Fab_Geo_Data_Used_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("Asymmetric_JoggleBend_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("Part_Thickness_Not_Updated_Warning"));
            ProblemIds.Add(new TcTaskTypeIdentification("Form_Contains_Open_Profiles_Problem"));
            ProblemIds.Add(new TcTaskTypeIdentification("AutoConvertErrors"));
            ProblemIds.Add(TcCadProblemIdentifiers.InvalidSheetmetalGeometryWarning);
            ProblemIds.Add(TcCadProblemIdentifiers.NoGeometryWarning);
            ProblemIds.Add(TcCadProblemIdentifiers.PartAwayFromGlobalOrigin);
            ProblemIds.Add(TcCadProblemIdentifiers.PartNotCompletlyUnfoldWarning);
        }

        /// <summary>
        /// Looks up the document manager in the component registry, resolves the root part's
        /// document and then its solution document, and logs their id and name in quotes. For
        /// example, id 42 and name Bracket give "42" "Bracket" Part Validated.
        /// </summary>
        private void LogValidationInfo()
        {
            var documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            var doc = documentManager.GetDocument(DataScope.RootPartUri);
            var solutionDoc = documentManager.GetSolutionDocument(doc);
            TcLogger.LogMessage($"\"{solutionDoc.FabDocumentId}\" \"{solutionDoc.FabDocumentName}\" Part Validated");
        }
        #endregion
    }
}
