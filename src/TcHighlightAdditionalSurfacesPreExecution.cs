using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// The pre-execution class for highlighting additional surfaces of the task HighlightAdditionalSurfaces. 
    /// </summary>
    public class TcHighlightAdditionalSurfacesPreExecution : TcProblemPreExecution
    {
        /// <summary>
        /// Preexecution step implementation (), which highlights the choosen additional surfaces for bending CounterBores.
        /// </summary>
        public override void PreExecute()
        {
            this.HighlightFailedEntities();
        }

        #region Non-public methods

        /// <summary>Sets and gets the tool.</summary>
        /// <returns>The tool</returns>
        private static Tool SetAndGetTool()
        {
            // Executing the command activates the highlight tool, so the active tool must be read
            // only after this call; if another tool ends up active, the cast yields null.
            Command.GetCommand(TcNameConstants.FailedUnfoldHighlightCmd).Execute();
            return Window.ActiveWindow.ActiveTool as TcFailedUnfoldHighlightTool;
        }


        /// <summary>
        /// Highlights the failed entities. This is done by generating indicators for all selected failed entities and rendering them.
        /// </summary>

        private void HighlightFailedEntities()
        {
            //Get the selected entity 
            var cadPart = this.ObjectProvider.GetSelectableObjects().OfType<TcCADPart>().FirstOrDefault();

            if (cadPart == null)
            {
                return;
            }

            // Only open bodies contribute faces, so a part with no open bodies highlights nothing
            // but still activates the tool.
            var surfaceBodies = cadPart.Component.GetOpenBodies().SelectMany(bd => bd.Faces);
            // Materialized once because the faces are enumerated twice below, for primitives and
            // for the indicator list.
            var surfaceFaces = surfaceBodies.ToList();
            this.HighlightFaces(surfaceFaces);
        }

        /// <summary>
        /// Highlights the faces.
        /// </summary>
        /// <param name="faces">The failed faces.</param>

        private void HighlightFaces(IEnumerable<SpaceClaim.Api.V16.DesignFace> faces)
        {
            var primitives = TcSpaceClaimUtils.CreatePrimitives(faces);
            // The cast is repeated here because the helper is typed as Tool; a null result skips
            // both the indicator and the rendering.
            var tool = SetAndGetTool() as TcFailedUnfoldHighlightTool;
            var iDesignFaces = new List<IDesignFace>();
            iDesignFaces.AddRange(faces);

            if (tool != null)
            {
                tool.CreateIndicator(iDesignFaces);

                //rendering in red for better visibility
                var style = new GraphicStyle { EnableDepthBuffer = true, FillColor = Color.Red };
                // The depth buffer lets other geometry hide the red fill instead of drawing it
                // over everything.
                tool.Rendering = Graphic.Create(style, primitives.Select(p => p.Primitive).ToList());
            }
        }

        #endregion
    }
}
