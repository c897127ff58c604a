#region Using Directives

using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Valdano.Geometry.Agm.Data;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.Utilities;
using Valdano.DradaRio.Common.Infrastructure.TaskFramework;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.ProcessDataModel.Parameter.Enums;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.SystemFW;

#endregion

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Class which implements the tasks (methods) for CadTasks of MfgPart.
    /// </summary>
    [InheritedExport]
    public abstract class TcMfgCadTaskExecutorBase : TiCadTask
    {
        /// <summary>
        /// Execution of CadTasks for Material Attribute Part
        /// </summary>
        /// <param name="task">TiTask object</param>
        public abstract void Execute(TiTask task);

    }

    /// <summary>
    /// Executes all CAD methods for Design Part Material attribute.
    /// </summary>
    [TcTaskTypeIdentification("Part_AnchorFace_Updated")]
    internal sealed class TcPartAnchorFaceUpdatedTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Constructor of <see cref="TcPartAnchorFaceUpdatedTask"/>
        /// </summary>
        [ImportingConstructor]
        public TcPartAnchorFaceUpdatedTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, Valdano.DradaRio.CoreComponents.Interface.PDMManager.TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        /// <summary>
        /// Gets or sets the TiPDMManager
        /// </summary>
        [UsedImplicitly]
        private Valdano.DradaRio.CoreComponents.Interface.PDMManager.TiPDMManager PDMManager { get; set; }

        /// <summary>
        /// Execution of CadTasks for Design Part
        /// </summary>
        /// <param name="task">TiTask object</param>
        void TiDesignCadTask.Execute(TiTask task)
        {
            InitializeDesignNodeData();

            // The part is marked invalid before revalidation, so it stays invalid unless a later
            // step sets it valid again.
            if (CadPart == null) return;
            CadPart.IsValid = false;
            // Cleaning Problems
            RemoveAllProblems(ReactorCore.TaskToken);

            //Add Validations
            AddValidationProblem();

            // Changes to the part are committed only after cleanup and validation, so they are
            // persisted together.
            CommitCadPart();
        }
    }

    [TcTaskTypeIdentification("Part_Geometry_Changed")]
    internal sealed class TcPartGeometryChangedTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Constructor of <see cref="TcPartGeometryChangedTask"/>
        /// </summary>
        [ImportingConstructor]
        public TcPartGeometryChangedTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, Valdano.DradaRio.CoreComponents.Interface.PDMManager.TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        /// <summary>
        /// Gets or sets the TiPDMManager
        /// </summary>
        [UsedImplicitly]
        private Valdano.DradaRio.CoreComponents.Interface.PDMManager.TiPDMManager PDMManager { get; set; }

        /// <summary>
        /// Execution of CadTasks for Design Part
        /// </summary>
        /// <param name="task">TiTask object</param>
        void TiDesignCadTask.Execute(TiTask task)
        {
            InitializeDesignNodeData();

            // A missing CAD part ends the task before any problems are removed or anything is
            // committed.
            if (CadPart == null) return;
            CadPart.IsValid = false;
            // Dirty and invalid are set together, so the part is both revalidated and rebuilt
            // after a geometry change.
            CadPart.IsDirty = true;

            // Cleaning Problems
            RemoveAllProblems(ReactorCore.TaskToken);

            // Update Geometry Component if its not in sync (Bug 43527)
            UpdateCadGeometryComponent();

            //Add Validations - ToolType For CADBendFeature, Default/ConeDirection For Bend Forms
            AddValidationProblem();

            // Geometry	Cutting Plane Warning
            var param = task.AdditionalParam ?? new TcCADParam((System.Collections.Generic.IEnumerable<TcPDMObject>)null);
            UpdateCuttingGeometryPlaneWarning(param);

            CommitCadPart();
        }

        private void UpdateCadGeometryComponent()
        {
            // A deleted or missing component cannot be rebuilt, so the geometry is only resynced
            // for a live component.
            if (CadPart?.Component != null && !CadPart.Component.IsDeleted)
            {
                // The CAD part geometry may be out of sync with the CADPart.Component - Reload geometry
                if (CadPart.CadPartGeometry.IsDeleted())
                {
                    // Handle Deleted CAD part geometries
                    UpdateCadGeometry();
                }
                else
                {
                    // Checking the component equality	
                    var activeDocument = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
                    // A document without components has no active component to compare against, so
                    // no reload happens in that case.
                    if (activeDocument != null && activeDocument.RootPart.Components.Any())
                    {
                        var activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent(activeDocument.RootPart.Components);
                        // A geometry reload is triggered when the part's component differs from
                        // the document's active component.
                        if (activeComponent != null && !CadPart.Component.Equals(activeComponent))
                        {
                            // Handle Out off sync CAD part geometries
                            UpdateCadGeometry();
                        }
                    }
                }
            }
        }

        private void UpdateCadGeometry()
        {
            // An empty build result leaves the part unchanged; the component is internalized and
            // the part updated only when geometry was produced.
            var geometryResult = CADPartBuilder.TcCADGeometryBuilder.Build(CadPart.Component, true);
            if (geometryResult?.Output != null)
            {
                var rootPart = GetRootPart();
                if (rootPart != null)
                {
                    CadPart.Component.InternalizeComponent(rootPart, false);
                    // Only the geometry is replaced; the existing bends, forms and 2D form
                    // features are passed back unchanged.
                    CadPart.Update(geometryResult.Output, CadPart.Bends, CadPart.Forms, CadPart.TwoDFormFeatures);
                    // The part's component is made active again after the update, so later
                    // comparisons against the active component match.
                    TcActiveDocumentHelper.SetActiveComponent(TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument, CadPart.Component);
                }
            }
        }
    }
}
