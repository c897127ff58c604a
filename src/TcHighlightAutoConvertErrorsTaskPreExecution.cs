using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.Interface.SpaceClaimInfra.DocumentManagement.MoveTool;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.MoveToolFramework;
using Valdano.DradaRio.SystemFW.Helper;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Preexecutation of auto convert error task
    /// </summary>
    public class TcHighlightAutoConvertErrorsTaskPreExecution : TcProblemPreExecution
    {
        /// <summary>The message id reported when the bends could not be highlighted.</summary>
        private const int FailedToHighlightBendsMessageId = 23311147;

        /// <summary>
        /// Preexecution step implementation (), which highlights the selected bend or corner faces of the failed entity.
        /// </summary>
        public override void PreExecute()
        {
            this.HighlightFailedEntities();
        }

        /// <inheritdoc/>
        public override TeViewProjection Orientation
        {
            get
            {
                //Orientation for AutoConvertErrorTask 
                return TeViewProjection.Close;
            }
        }

        /// <summary>Gets the selectable objects for auto convert error task.</summary>
        /// <value>Selectable objects.</value>
        public override IEnumerable<TcPDMObject> SelectableObjects
        {
            get
            {
                // An empty list means this task offers nothing for the user to select.
                return new List<TcPDMObject>();
            }
        }

        #region Non-public methods

        /// <summary>
        /// Highlights the failed entities. This is done by generating indicators for all selected faiiled entities and rendering them.
        /// </summary>
        private void HighlightFailedEntities()
        {
            try
            {
                //In case of DFM aborted from Split Workflow for SM states, ObjectProvider will be null.
                if (this.ObjectProvider == null)
                {
                    return;
                }

                // Assumes CustomParam is a TcAutoConvertErrorParam; with any other type the cast
                // yields null and dereferencing it throws a NullReferenceException, which the
                // catch below does not handle.
                var entities = (this.ObjectProvider.CustomParam as TcAutoConvertErrorParam).TaskObjects;

                var bends = entities.OfType<TcSheetMetalBend>();
                var corners = entities.OfType<TcSheetMetalCorner>();
                var faces = new List<TcFace>();
                // Corner faces are added before bend faces; both kinds share one list and one
                // rendering.
                if (corners.Any())
                {
                    var boundaryFaces = corners.SelectMany(c => c.CornerFaces).ToList();
                    faces.AddRange(boundaryFaces);
                }
                if (bends.Any())
                {
                    var bendFaces = bends.SelectMany(b => b.BendFaces).ToList();
                    faces.AddRange(bendFaces);
                }

                // The DfM tool is activated only when there is at least one face to show.
                if (faces.Any())
                {
                    Command.Execute(TcNameConstants.DfMToolCmd);
                    var tool = Window.ActiveWindow.ActiveTool as TcDfMTool;
                    this.HighlightFaces(faces, tool);
                }
            }
            catch (InvalidOperationException)
            {
                TcMessageUtility.ReportStatus(FailedToHighlightBendsMessageId);
            }

        }

        /// <summary>
        /// Highlights the faces.
        /// </summary>
        /// <param name="faces">The failed faces.</param>
        /// <param name="tool">DFM Tool object</param>
        private void HighlightFaces(IEnumerable<TcFace> faces, TcDfMTool tool)
        {
            // The graphic is built before the tool check, so this work is done even when no DfM
            // tool is active.
            var faceGraphics = TcSpaceClaimUtils.GetGraphicPrimitives(faces);

            if (tool != null)
            {
                tool.Rendering = faceGraphics.Graphic;
            }
        }

        #endregion
    }
}
