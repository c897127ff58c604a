namespace Valdano.DradaRio.BoostDesign
{
    using SpaceClaim.Api.V16;
    using SpaceClaim.Api.V16.Geometry;
    using Valdano.DradaRio.AppFW.BaseFramework;
    using Valdano.DradaRio.AppFW.BaseFramework.UndoRedo;
    using Valdano.DradaRio.AppFW.DocumentManagement;
    using Valdano.DradaRio.AppFW.MVVM.ViewModel;
    using Valdano.DradaRio.AppFW.StartupComponent;
    using Valdano.DradaRio.Common.Infrastructure.Logging;
    using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
    using Valdano.DradaRio.CoreComponents.Interface.DataScope;
    using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Valdano.DradaRio.SystemFW;
    using Valdano.DradaRio.TaskFramework;
    using Valdano.DradaRio.TechnologyUtility;
    using Valdano.DradaRio.UndoRedoClientFramework;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Customer Object for the ModelerPart
    /// </summary>
    public class TcCADPartTracker : TcCustomObject, TiCADPartTracker
    {
        /////////////////////////////////////////////////////////////////////////////
        // Fields

        /// <summary>
        /// contains a list of events on which CadPartTracker should not be invoked.
        /// </summary>
        private readonly List<string> mInvalidEvents = new List<string>()
                                                           {
                                                               "DeleteCustomObjects",
                                                               "CloseWindow",
                                                               "CloseTempDocument",
                                                               "UpdatePropertyPage"
                                                           };

        /// <summary>
        /// The main part for which custom object is to set
        /// </summary>
        private readonly TcModelerPart mPart;

        /// <summary>
        /// private field to identify the changes in the CADPart geometry
        /// </summary>
        private TsMassMoments mMassMoment;

        /// <summary>
        /// Update state of the CADPart
        /// </summary>
        private UpdateState mUpdateState;

        /// <summary>
        /// Custom Object repository of the Model Manager
        /// </summary>
        private readonly TiCustomObjectRepository mCustomObjectRepository;

        /// <summary>
        /// contains DataScope information of the Master document.
        /// </summary>
        private readonly TiDataScope mDataScope;

        /// <summary>
        /// Task factory which is used to create cad based tasks.
        /// </summary>
        private TiTaskFactory mTaskFactory;

        /// <summary>
        /// holds all the components of the CAD part.
        /// </summary>
        private readonly List<TcComponent> mComponents;

        /// <summary>
        /// event notifier in SC.
        /// </summary>
        private TiUndoRedoEventNotifier mUndoRedoEventNotifier;

        /// <summary>
        /// instance of client manager.
        /// </summary>
        private TiUndoRedoClientManager mUndoRedoClientMgr;

        /// <summary>
        /// To identify if the update shall triggered while undo-redo of geometry-changes.
        /// </summary>
        private bool mIsUpdate;

        /////////////////////////////////////////////////////////////////////////////
        // Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TcCADPartTracker" /> class.
        /// </summary>
        /// <param name="mainPart">DesignRoot ModelerPart</param>
        /// <param name="dataScope">instance of dataScope.</param>
        /// <param name="taskFactory">The instance of CAD task factory.</param>
        public TcCADPartTracker(TcModelerPart mainPart, TiDataScope dataScope, TiTaskFactory taskFactory)
            : base(mainPart, "CadPartTracker", new TcCADPartHandler())
        {
            // The part is stored before anything else because GetUpdateState, Initialize and
            // GetMassMoment all read the components of this part.
            this.mPart = mainPart;
            this.Activate = true;
            // The baseline update state and mass moments taken here are what Update compares
            // against; a later change to either triggers a recalculation task.
            this.mUpdateState = this.GetUpdateState();
            // Keeps the subject of this custom object alive in the modeller for as long as the
            // tracker exists.
            Api.KeepAlive(this.Subject, true);
            this.Initialize();
            // Taken after Initialize; with no components or no bodies this is the all-zero moment,
            // so the first body added always counts as a change.
            this.mMassMoment = this.GetMassMoment();
            this.mCustomObjectRepository =
                TcComponentRegistry.Instance.GetRegisteredComponent<TiCustomObjectRepository>();

            this.mDataScope = dataScope;
            this.mTaskFactory = taskFactory;
            this.mComponents = new List<TcComponent>();
            // The sibling components seen now are the baseline that IsValidStructure compares against.
            this.IsValidStructure();

            // Subscriptions made here stay until CleanUpPartTracker runs; without that call the
            // tracker keeps reacting to undo/redo of other documents.
            TiUndoRedoUIClientManager uiClientManager =
                       TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoUIClientManager>();
            uiClientManager.UndoRedoStateChanged += this.OnUndoRedoStateChanged;
            this.mUndoRedoEventNotifier =
                TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoEventNotifier>();
            this.mUndoRedoEventNotifier.SessionChanged += this.OnSessionChanged;
            this.mUndoRedoClientMgr =
                TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>();
        }

        /// <summary>
        /// Do the clean up/ un subscribe events.
        /// </summary>
        public void CleanUpPartTracker()
        {
            // Clearing the factory makes any later Update with Activate set throw, so cleanup must
            // only follow the last expected update.
            this.mTaskFactory = null;
            TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoUIClientManager>().UndoRedoStateChanged -=
                this.OnUndoRedoStateChanged;
            this.mUndoRedoEventNotifier.SessionChanged -= this.OnSessionChanged;
        }

        /////////////////////////////////////////////////////////////////////////////
        // Properties
        /// <summary>
        /// Gets or sets a value indicating whether Activate
        /// </summary>
        public bool Activate { get; set; }

        /////////////////////////////////////////////////////////////////////////////
        // Public methods

        /// <summary>
        /// Update matrix of empty custom object.
        /// </summary>
        /// <returns>True if an update was performed, false otherwise.</returns>
        protected override bool Update()
        {
            // Bend data sessions are skipped; geometry changes there do not queue the CAD geometry
            // task.
            if (this.IsBendDataSession())
            {
                return false;
            }

            // During undo or redo the modeller replays states; recalculating in the middle would
            // queue tasks for transient geometry.
            if (this.mUndoRedoClientMgr.IsUndoRedoInProgress)
            {
                return false;
            }

            TsMassMoments itsMassMoment = this.GetMassMoment();
            bool itsIsValidStructure = this.IsValidStructure();
            // A session change sets mIsUpdate, which forces the task even when state, moments and
            // structure look unchanged.
            if (this.mIsUpdate == false)
            {
                // Skips the task only when update state, mass moments and component structure all
                // match the last seen values.
                if (this.mUpdateState.Equals(this.GetUpdateState()) &&
                    this.mMassMoment.Equals(itsMassMoment) && itsIsValidStructure)
                {
                    return true;
                }
            }

            // The stored baselines are refreshed even when Activate is false, so a change made
            // while inactive is not replayed after reactivation.
            this.mIsUpdate = false;
            this.mMassMoment = itsMassMoment;
            this.mUpdateState = this.GetUpdateState();

            if (this.Activate)
            {
                TcTaskTypeIdentification itsTaskTypeId =
                    new TcTaskTypeIdentification(TechnologyUtility.CADTaskNames.PartGeometryChangedTask);

                // The task is queued rather than run, so the recalculation happens outside this
                // modeller update.
                this.mTaskFactory.CreateAndQueueTask(itsTaskTypeId, null, false);
                this.UpdateRendering();
            }

            return true;
        }

        /// <summary>
        /// Handle dependencies of documents
        /// </summary>
        protected override ICollection<IDocObject> Determinants
        {
            get
            {
                if (TcComponentRegistry.Instance
                            .GetRegisteredComponent<TiDocumentManager>()
                            .ActiveDocument !=
                            null)
                {
                    // Determinants are the objects whose change makes the modeller call Update;
                    // without an active document none are reported.
                    return GetDeterminants(this.mPart).ToList();
                }

                return new List<IDocObject>();
            }
        }

        /// <summary>
        /// gets all i docobjects
        /// </summary>
        /// <param name="mainPart">
        /// instance of a modelerpart
        /// </param>
        /// <returns>
        /// enumerable of IDocObject
        /// </returns>
        private static IEnumerable<IDocObject> GetDeterminants(TcModelerPart mainPart)
        {
            // A sheet-metal part whose only component is an unfold part reports no determinants,
            // so its changes never trigger Update.
            if (mainPart.IsSheetMetalPart &&
                mainPart.Components.Count() == 1 &&
                mainPart.Components.FirstOrDefault().ModelerPart.IsUnfoldPart)
            {
                return Enumerable.Empty<IDocObject>();
            }

            if (mainPart.Components.Any() && mainPart.Components.First().SpaceClaimComponent.Bodies.Any())
            {
                List<IDocObject> determinantDocobjects = new List<IDocObject>();
                TcComponent documentComponent = mainPart.Components.First();
                if (documentComponent.SpaceClaimComponent.Bodies.Any())
                {
                    // For the first component the master part and its first body are watched;
                    // every other component is watched as a whole component.
                    Part documentPart = documentComponent.SpaceClaimComponent.Component.Content.Master;
                    determinantDocobjects.Add(documentPart);
                    if (documentPart.Bodies.Any())
                    {
                        determinantDocobjects.Add(documentPart.Bodies.FirstOrDefault());
                    }
                }

                // Add from all other parts, the component directly
                var otherComps = mainPart.Components.Except(new List<TcComponent> { documentComponent })
                                 .Select(cmp => cmp.SpaceClaimComponent.Component);
                determinantDocobjects.AddRange(otherComps);

                return determinantDocobjects;
            }
            else
            {
                return Enumerable.Empty<IDocObject>();
            }
        }

        /// <summary>
        /// This method identifies the events which needs to be ignored during in CadPartTracker.
        /// </summary>
        /// <param name="eventName">eventname</param>
        /// <returns>if event is in Invalid list.</returns>
        private bool IsValidEvent(string eventName)
        {
            // A temp .scdoc file is created on every call only to find the temp directory; session
            // texts naming a path in it are ignored.
            TcTempFileFactoryProxy itsFileFactoryProxy = new TcTempFileFactoryProxy();
            TiTempFileHandle itsTempFileHandle = itsFileFactoryProxy.CreateTempFile(".scdoc");
            string itsTempScDoc = itsTempFileHandle.Path;
            string itsTempDir = Path.GetDirectoryName(itsTempScDoc);

            // Matching is exact for the listed event names, but a substring match for the temp
            // directory.
            if (this.mInvalidEvents.Any(e => e.Equals(eventName)) || eventName.Contains(itsTempDir))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Identifies if the current datasession is a bend data session.
        /// </summary>
        /// <returns>true if the current data session is a bend data session</returns>
        private bool IsBendDataSession()
        {
            bool itsIsFreeSizeSession = false;
            TiDataSessionManager itsDataSessionManager =
                            TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
            TiDataSession itsCurrentDataSession = itsDataSessionManager.CurrentDataSession;
            IEnumerable<TiDataSession> itsDataSessions =
                                         itsDataSessionManager.GetDataSession(
                                         Interface.AppFW.AppFWInterface.TeTechnologyContext.Bend);
            // Null current session, a null list or no bend sessions at all all mean not a bend
            // session.
            if (itsCurrentDataSession != null && itsDataSessions != null && itsDataSessions.Any())
            {
                itsIsFreeSizeSession = itsDataSessions.Contains(itsCurrentDataSession);
            }

            return itsIsFreeSizeSession;
        }

        /// <summary>
        /// provides the update state of a mainpart
        /// </summary>
        /// <returns>
        /// updatestate of design part
        /// </returns>
        private UpdateState GetUpdateState()
        {
            if (!this.mPart.Components.Any())
            {
                return UpdateState.Empty;
            }

            Component firstComp = this.mPart.Components.First().SpaceClaimComponent.Component;
            UpdateState comUpdstate = firstComp.Content.Master.UpdateState;
            // With more than one sibling component, the state of the first other sibling is used
            // instead of the first component's master.
            if (firstComp.Parent.Components.Count > 1)
            {
                Component secondComp = firstComp.Parent.Components.Except(new List<Component>() { firstComp }).First();
                comUpdstate = secondComp.UpdateState;
            }

            return comUpdstate;
        }

        /// <summary>
        /// provides the mass moments of a mainpart
        /// </summary>
        /// <returns>
        /// mass moments of design part
        /// </returns>
        private TsMassMoments GetMassMoment()
        {
            // Any null or missing geometry falls back to zero moments below, which then compares
            // as a change against real values.
            try
            {
                if (this.mPart.Components.Any() &&
                    this.mPart.Components.FirstOrDefault().SpaceClaimComponent.Bodies.Any())
                {
                    // Moments about the principal axes do not depend on where the body sits, so a
                    // pure move or rotation leaves them unchanged.
                    Frame axis = this.mPart.Components.First().SpaceClaimComponent
                        .Component.Content.Master.Bodies.FirstOrDefault().MassProperties.PrincipleAxes;

                    double xCom = this.mPart.Components.First()
                        .SpaceClaimComponent.Component.Content.Master.Bodies.FirstOrDefault()
                        .MassProperties.GetMoment(axis.AxisX);
                    double yCom = this.mPart.Components.First()
                        .SpaceClaimComponent.Component.Content.Master.Bodies.FirstOrDefault()
                        .MassProperties.GetMoment(axis.AxisY);
                    double zCom = this.mPart.Components.First()
                        .SpaceClaimComponent.Component.Content.Master.Bodies.FirstOrDefault()
                        .MassProperties.GetMoment(axis.AxisZ);

                    return new TsMassMoments(xCom, yCom, zCom);
                }
            }
            catch (NullReferenceException nullEx)
            {
                TcLogger.LogMessage(nullEx, Common.Infrastructure.Logging.TeLoggingLevel.ErrorLevel);
            }
            catch (InvalidOperationException invalidOperationEx)
            {
                TcLogger.LogMessage(invalidOperationEx, Common.Infrastructure.Logging.TeLoggingLevel.ErrorLevel);
            }

            TsMassMoments massMoment = new TsMassMoments(0.0, 0.0, 0.0);

            return massMoment;
        }

        /// <summary>
        /// Update rendering of part
        /// </summary>
        private void UpdateRendering()
        {
            // Re-renders every custom object in this data scope so overlays follow the new
            // geometry.
            IEnumerable<TiCustomObject> customObjects = this.mCustomObjectRepository.Resolve(this.mDataScope);
            foreach (TiCustomObject customObject in customObjects)
            {
                customObject.RenderSelection();
            }
        }

        /// <summary>
        /// Invokes update when Undo/Redo is identified.
        /// </summary>
        /// <param name="sender">sender of the event.</param>
        /// <param name="e">TcUndoRedoEventArgs</param>
        private void OnUndoRedoStateChanged(object sender, TcUndoRedoEventArgs e)
        {
            // Only undo or redo of actions flagged IsTtngAction refreshes overlays; it does not
            // queue a recalculation.
            if (e.IsTtngAction)
            {
                if (e.Operation == TeStateChangeOperation.Undo || e.Operation == TeStateChangeOperation.Redo)
                {
                    this.UpdateRendering();
                }
            }
        }

        /// <summary>
        /// to check if the cadpart structure is valid.
        /// </summary>
        /// <returns>
        /// true is valid structure
        /// </returns>
        private bool IsValidStructure()
        {
            var flag = true;
            if (this.mPart.Components.Any())
            {
                var comp = this.mPart.Components.First().SpaceClaimComponent.Component;
                // Structure is only checked when the parent holds more than one component; a
                // single component always counts as valid.
                if (comp.Parent.Components.Count() > 1)
                {
                    var comps = comp.Parent.Components
                                    .Select(comp1 => new TcComponent(new TcSpaceClaimComponent(comp1))).ToList();
                    // Only components that disappeared are detected, since this checks stored
                    // minus current; newly added ones alone leave the structure valid.
                    if (!this.mComponents.Any())
                    {
                        this.mComponents.AddRange(comps);
                    }
                    else if (this.mComponents.Except(comps).Any())
                    {
                        this.mComponents.Clear();
                        this.mComponents.AddRange(comps);
                        flag = false;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Update on Undo/Redo Session changes.
        /// </summary>
        /// <param name="sender">sender of the event.</param>
        /// <param name="args">undo/redo session text</param>
        private void OnSessionChanged(object sender, TcSessionChangedEventArgs args)
        {
            // Checkpoint text from hidden modeller checkpoints and listed internal events is
            // ignored to avoid redundant recalculation.
            if (this.Activate &&
                !this.mUndoRedoClientMgr.IsUndoRedoInProgress &&
                !this.mUndoRedoClientMgr.SpaceClaimCheckPointHidden &&
                this.IsValidEvent(args.Text))
            {
                this.mIsUpdate = true;
                this.Update();
            }
        }
    }
}
