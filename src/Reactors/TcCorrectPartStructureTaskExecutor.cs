/*
 * Flattens a part structure where the root part's first component wraps exactly one component and
 * has no bodies of its own. When it runs, a task executor reads the root part from the document
 * manager. If the wrapper matches, it lifts the inner part to sit directly under the root, keeping
 * its world placement and the wrapper's name. It also moves the wrapper's curves and datum planes
 * onto the lifted part, then removes both old components. Part tracking for the root part is
 * paused for the whole step and restored afterwards, together with releasing the PDM node.
 */
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using SpaceClaimAdapter = Valdano.DradaRio.SpaceClaimAppFwWrappers.TcSpaceClaimAPIAdapter;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Boolean;
using SpaceClaim.Api.V16.Extensibility;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.Geometry.Processing;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.ServiceFacade;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Converters;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.CoreComponents.Interface.BendProcessDataModel;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.ServiceFacade;
using Valdano.DradaRio.ReactorInterface.SpaceClaim;
using Valdano.DradaRio.RuleFramework.Interface;
using Valdano.DradaRio.SpaceClaimInfra.StartupComponent;
using Valdano.DradaRio.SystemFW.Logging.ServiceFacade;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ProcessDataModel.BendProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SadlRuleFramework.Services.BoostRules;
using BendAdapters = Valdano.DradaRio.BendProcessDataModel.TcBendAPIAdapter;
using Valdano.DradaRio.SystemFW;
using DigitalRune.Geometry;
using Valdano.DradaRio.Common.ServiceFacadeInterface.Misc;
using Valdano.DradaRio.Common.ServiceFacadeInterface;
using Valdano.DradaRio.SystemFW.SystemServices.ServiceFacade;
using Valdano.Unfold.Native;
using Valdano.DradaRio.AppFW.LocalizationFramework;
using Valdano.DradaRio.BoostDesign.ExceptionHandling;
using Valdano.DradaRio.CoreComponents.Interface.CADInterface;
using Valdano.DradaRio.CoreComponents.Interface.ViewInfo;
using Valdano.DradaRio.CoreComponents.MVVMLib.DataConnection.UIRepository;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Layouter.Calculators;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors.MirrorOperation;
using Valdano.DradaRio.CoreComponents.ReactorFramework.SingleValues;
using Valdano.DradaRio.DesignInterface.ReactorInterface;
using Valdano.DradaRio.DesignInterface.ReactorInterface.Legacy;

using Valdano.DradaRio.Interface.MVVMFW;
using Valdano.DradaRio.Interface.TaskFramework;

using Valdano.DradaRio.MVVMFW;

using Valdano.DradaRio.SpaceClaimInfra.ReactorInterface;
using Valdano.DradaRio.SpaceClaimInfra.ViewModel;
using Valdano.DradaRio.Unfold.Reactor.Services;
using DatumGeom = SpaceClaim.Api.V16.Geometry.DatumGeom;
using Direction = SpaceClaim.Api.V16.Geometry.Direction;
using Matrix = SpaceClaim.Api.V16.Geometry.Matrix;
using Plane = SpaceClaim.Api.V16.Geometry.Plane;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using Surface = SpaceClaim.Api.V16.Geometry.Surface;
using Unfolder = Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter.Unfolder;
using Valdano.DradaRio.BoostDesign.BusinessLogic.ModelHealing;
using Valdano.DradaRio.CoreComponents.Interface;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.CoreComponents.Interface.TruDrawManager;
using Valdano.DradaRio.SystemFW.SystemServices.Logging;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// The task framework matches this executor to tasks by this type string.
    /// </summary>
    [TcTaskTypeIdentification("Correct_Part_Structure_Task")]
    internal sealed class TcCorrectPartStructureTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// MEF composition supplies all four dependencies; the first three go to the base executor.
        /// </summary>
        [ImportingConstructor]
        public TcCorrectPartStructureTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        [UsedImplicitly]
        private TiPDMManager PDMManager { get; set; }

        #region Member function

        /// <summary>
        /// InitializeDesignNodeData runs before CorrectStructure, so the structure correction
        /// starts from initialized design-node data.
        /// </summary>
        void TiDesignCadTask.Execute(TiTask task)
        {
            InitializeDesignNodeData();
            CorrectStructure();
        }

        /// <summary>
        /// Rebuilds a datum plane in the target part rather than moving it, so the source plane
        /// stays intact until its owning part is deleted.
        /// </summary>
        private void CopyDatumPlane(Part part, DatumPlane datumPlane)
        {
            DatumPlane newDatumPlane = DatumPlane.Create(part, datumPlane.Name, datumPlane.AnnotationPlane);

            // ToList snapshots each collection before iterating, and each item is recreated from
            // its shape, location, type and data.
            datumPlane.Curves.ToList().ForEach(designCurve => { DesignCurve.Create(newDatumPlane, designCurve.Shape); });

            datumPlane.Barcodes.ToList().ForEach(barcode => { Barcode.Create(newDatumPlane, barcode.GetLocation(barcode.AnchorPoint), barcode.Type, barcode.Data); });

            datumPlane.Notes.ToList().ForEach(note => Note.Create(newDatumPlane, note.GetLocation(note.AnchorPoint), note.AnchorPoint, note.Height, note.Text));
        }

        private void CorrectStructure()
        {
            // The tracker is created with range 100 and start 0, and it only advances by 10 after
            // the work finishes or throws.
            using (TcProgressTracker progress = TcProgressTracker.Create(100, 0, CADReactorsRes.CAD_VALIDATION_IN_PROGRESS))
            {
                var cadPartTracker = TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();
                // Tracking of the root part is paused so the component edits below happen without
                // the tracker active; the finally block turns it back on.
                cadPartTracker.Deactivate(ReactorCore.DataScope.RootPartUri);
                try
                {
                    TiDocumentManager docManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();

                    Part rootPart = docManager.GetDocument(ReactorCore.DataScope.RootPartUri).RootPart.GetFoldedSpaceClaimPart();

                    // First() throws if the root part has no components; the finally block still
                    // releases the node and reactivates tracking.
                    Component firstComponent = rootPart.Components.First();

                    Part firstCompPart = firstComponent.Template;

                    // The wrapper case applies only when the first component's part has no bodies
                    // and exactly one child component. For example, a wrapper with one body, or
                    // with two children, is left unchanged.
                    if (!firstCompPart.Bodies.Any() && firstCompPart.Components.Count == 1)
                    {
                        Component component = firstCompPart.Components.First();
                        Part part = component.Template;

                        // SpaceClaim document changes must run inside a write block, here labelled
                        // "Correct Structure".
                        WriteBlock.ExecuteTask("Correct Structure", (Task)(() =>
                        {
                            Component newComp = Component.Create(rootPart, part);
                            // The composed matrix keeps the lifted part at its world position. For
                            // example, a wrapper translated by (10,0,0) and a child translated by
                            // (0,5,0) give a new placement of (10,5,0).
                            newComp.Placement = firstComponent.Placement * component.Placement;
                            // The chained assignment gives both the new component and its template
                            // the wrapper part's name.
                            newComp.Name = newComp.Template.Name = firstCompPart.Name;

                            // The template is converted to sheet metal only when it has none yet.
                            if(newComp.Template.SheetMetal==null){
                                newComp.Template.ConvertToSheetMetal();
                            }

                            // Curves and datum planes are copied while the wrapper still exists,
                            // because the deletes below remove it.
                            firstCompPart.Curves.ToList().ForEach(designCurve => { DesignCurve.Create(newComp.Template, designCurve.Shape); });

                            firstCompPart.DatumPlanes.ToList().ForEach(datumPlane => { CopyDatumPlane(newComp.Template, datumPlane); });


                            // The inner instance goes first, then the wrapper, so the new
                            // component is left as a direct child of the root.
                            component.Delete();
                            firstComponent.Delete();
                        }));
                    }
                }
                finally
                {
                    // This runs whether the correction succeeded, was skipped, or threw.
                    PDMAccessor.ReleaseNode<TcCADPart>();
                    cadPartTracker.Activate(ReactorCore.DataScope.RootPartUri);
                }
                progress.Progress += 10;
            }
        }
        #endregion
    }
}
