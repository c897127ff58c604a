/*
 * Lets the user pick a sheet metal face to become the part's anchor face, which is marked by an
 * "AnchorFace" text attribute on the master face. When the tool is enabled, the active component's
 * current anchor face is found and highlighted with an indicator, and stray anchor attributes on
 * bend faces are removed along the way. A click on a preselected face runs a kernel command that
 * checks the face, moves the attribute to it and resets the tool. A geometry solution task is
 * started only when an existing anchor face is replaced, not when the first one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.UndoRedoClientFramework;
using Point = System.Drawing.Point;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Tool to define the baseline (anchor) face of a sheet metal part.
    /// </summary>
    public class TcBaselineFaceDefinitionTool : Tool
    {
        /// <summary>
        /// Command whose checked state mirrors whether the tool is enabled.
        /// </summary>
        private readonly Command mCommand;
        /// <summary>
        /// Indicators drawn for the highlighted anchor face; RemoveIndicators prunes and deletes
        /// them.
        /// </summary>
        private readonly List<Indicator> mIndicators;

        /// <summary>
        /// Initializes a new instance of the <see cref="TcBaselineFaceDefinitionTool"/> class.
        /// </summary>
        public TcBaselineFaceDefinitionTool(Command command)
            : base(command.Name, InteractionMode.Solid)
        {
            this.mCommand = command;
            this.mIndicators = new List<Indicator>();
        }

        /// <summary>
        /// Gets the data context.
        /// </summary>
        public TcBaselineFaceDefinitionViewModel DataContext { get; private set; }

        /// <inheritDoc />
        protected override void OnInitialize()
        {
            // OnMouseDown calls UpdateSelectedObjects on this view model, so it relies on the
            // instance created here.
            this.DataContext = new TcBaselineFaceDefinitionViewModel();
            base.OnInitialize();
        }

        /// <inheritDoc />
        protected override void OnEnable(bool enable)
        {
            var undoRedoClientManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>();
            // During undo or redo the tool only clears its indicators, so no anchor lookup runs
            // and no attributes are removed while history is replayed.
            if (enable && !undoRedoClientManager.IsUndoRedoInProgress)
            {
                this.SelectionTypes = new Type[] { typeof(IDesignFace) };
                this.StatusText = ViewManagementResource.DefineBaselineFaceStatusMessage;
                // Looking up the anchor face can itself remove AnchorFace attributes from bend
                // faces.
                IDesignFace currentfoldedAnchorFace = this.GetFoldedAnchorFace();
                if (currentfoldedAnchorFace != null)
                {
                    this.HighlightObjects(currentfoldedAnchorFace);
                }
            }
            else
            {
                this.RemoveIndicators();
            }

            this.mCommand.IsChecked = enable;
        }

        /// <inheritDoc />
        protected override bool OnMouseDown(Point cursorPos, Line cursorRay, MouseButtons button)
        {
            // Only the preselected face is used; a click with no face preselected goes straight to
            // the base handling.
            var selectedFace = Window.ActiveWindow.ActiveContext.Preselection as IDesignFace;
            if (selectedFace != null)
            {
                this.DataContext.UpdateSelectedObjects(new List<IDocObject> { selectedFace });
                // Master.Parent.Parent reaches the part that owns the face's body; a part without
                // a sheet metal aspect is ignored.
                var sheetMetalAspect = selectedFace.Master.Parent.Parent.SheetMetal;
                if (null != sheetMetalAspect)
                {
                    TcKernel.Execute(CadViewResources.ChangeAnchorFaceCheckPointText, new TdCommandTask(() =>
                    {
                        if (this.IsValidFaceSelected(selectedFace.Master, sheetMetalAspect))
                        {
                            IDesignFace currentfoldedAnchorFace = this.GetFoldedAnchorFace();
                            if (currentfoldedAnchorFace != null)
                            {
                                // Faces are compared by moniker string, so clicking the face that
                                // already holds the attribute changes nothing, though the tool is
                                // still reset below.
                                if (!selectedFace.Master.Moniker.ToString().Equals(currentfoldedAnchorFace.Moniker.ToString()))
                                {
                                    // Attributes are cleared on the whole body before the new one
                                    // is set; the reverse order would also strip the newly set
                                    // attribute.
                                    this.RemoveAnchorFaceAttribute(selectedFace.Parent);
                                    selectedFace.Master.SetTextAttribute("AnchorFace", true.ToString());
                                    this.AddTask();
                                }
                            }
                            else
                            {
                                // With no current anchor face the attribute is only set, and no
                                // validation task runs.
                                selectedFace.Master.SetTextAttribute("AnchorFace", true.ToString());
                            }

                            var currentDataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
                            // Resetting the tool ends the interaction after a valid pick; a null
                            // session or tool manager skips the reset.
                            currentDataSession?.InteractionResourceManager.ToolManager?.ResetTool();
                        }
                        else
                        {
                            // Covers faces without an opposite face and faces in a bend, form or
                            // inlay. An inlay face also gets the informational message from
                            // IsValidFaceSelected first.
                            TcMessageUtility.ReportStatus(23311017, TeMessageType.Warning);
                        }
                    }));
                }
            }

            return base.OnMouseDown(cursorPos, cursorRay, button);
        }

        private static void ExecuteValidateTask(TiDataSession currentDataSession)
        {
            // Starts the task registered under this type name in the given session, with no
            // parameters.
            TcTaskTypeIdentification taskTypeIdentification = new TcTaskTypeIdentification("Create_New_Geometry_Solution");
            currentDataSession.TaskFactory.CreateAndExecuteTask(taskTypeIdentification, null, false);
        }

        private void HighlightObjects(IDesignFace currentfoldedAnchorFace)
        {
            this.RemoveIndicators();

            if (currentfoldedAnchorFace != null)
            {
                List<IDesignFace> faceList = new List<IDesignFace> { currentfoldedAnchorFace };
                this.mIndicators.Add(this.CreateIndicator(faceList));
            }
            else
            {
                // With no face to show, the window selection is cleared instead.
                Window.ActiveWindow.ActiveContext.Selection = null;
            }
        }

        private void RemoveAnchorFaceAttribute(IDesignBody body)
        {
            TcKernel.Execute("RemoveAttribute", new TdCommandTask(() =>
            {
                foreach (var face in body.Faces)
                {
                    if (TcSpaceClaimFaceUtils.IsAnchorFaceAttributeDefined(face.Master))
                    {
                        face.Master.RemoveTextAttribute("AnchorFace");
                    }
                }
            }));
        }

        private void RemoveIndicators()
        {
            // Indicators that are already deleted are dropped before the rest are deleted; the
            // ones deleted here are not removed from the list by this call.
            this.mIndicators.RemoveAll(indicator => indicator.IsDeleted);
            this.mIndicators.ForEach(indicator => indicator.Delete());
        }

        private IDesignFace GetFoldedAnchorFace()
        {
            Component activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();
            IDesignFace currentFoldedAnchorFace = null;
            if (activeComponent != null)
            {
                IPart foldedPart = activeComponent.Content;
                // Faces of every body in the active component are scanned in order. The first
                // anchor face that is not in a bend is returned and the scan stops, so bend faces
                // after it keep their attributes. The result is null when there is no active
                // component or no such face.
                foreach (IDesignFace face in activeComponent.Content.Bodies.SelectMany(dBody => dBody.Faces))
                {
                    if (TcSpaceClaimFaceUtils.IsAnchorFaceAttributeDefined(face.Master))
                    {
                        if (this.IsFaceBendFace(face, foldedPart))
                        {
                            // Each bend face's attribute is removed in its own kernel command.
                            TcKernel.Execute("RemoveAttribute", new TdCommandTask(() =>
                             {
                                 face.Master.RemoveTextAttribute("AnchorFace");
                             }));
                        }
                        else
                        {
                            currentFoldedAnchorFace = face;
                            break;
                        }
                    }
                }
            }

            return currentFoldedAnchorFace;
        }

        private void AddTask()
        {
            var currentDataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
            ExecuteValidateTask(currentDataSession);
        }

        private bool IsFaceBendFace(IDesignFace face, IPart foldedPart)
        {
            bool result = false;
            var sheetMatelAspect = foldedPart.SheetMetal;
            // True when any bend of the part's sheet metal aspect lists the face; a part without a
            // sheet metal aspect gives false.
            if (sheetMatelAspect != null && sheetMatelAspect.Bends.Any() && sheetMatelAspect.Bends.Any(bend => bend.Faces.Contains(face)))
            {
                result = true;
            }

            return result;
        }

        private bool IsValidFaceSelected(DesignFace selectedFace, SheetMetalAspect sheetMetalAspect)
        {
            bool result = false;
            // A valid anchor face must have an opposite face in the sheet and belong to no bend or
            // form. For example, a flat wall face passes these checks, while a face that a bend
            // lists fails.
            if (sheetMetalAspect.GetOppositeFace(selectedFace) != null &&
                !sheetMetalAspect.Bends.Any(bend => bend.Faces.Contains(selectedFace)) &&
                !sheetMetalAspect.Forms.Any(form => form.Faces.Contains(selectedFace)))
            {
                // Inlay faces pass the geometric checks but are still rejected, with an
                // informational status message.
                if (TcSpaceClaimFaceUtils.IsInlayFace(selectedFace, sheetMetalAspect))
                {
                    TcMessageUtility.ReportStatus(23311181, TeMessageType.Information);
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
