using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    ///     Preexecution of the asymmetric joggle bends task
    /// </summary>
    public class TcHighlightAsymmetricJoggleBends : TcProblemPreExecution
    {
        /// <summary>
        /// Preexecution step implementation (), which highlights the asymmetric joggle bends.
        /// </summary>
        public override void PreExecute()
        {
            this.HighlightFailedEntities();
        }

        /// <summary>Gets the selectable objects for the asymmetric joggle bends task.</summary>
        /// <value>Selectable objects.</value>
        public override IEnumerable<TcPDMObject> SelectableObjects
        {
            get { 
                // An empty list means this task offers nothing for the user to select.
                return new List<TcPDMObject>();
            }
        }

        #region Non-public methods

        /// <summary>Gets the highlight style.</summary>
        /// <value>The highlight style.</value>
        private static GraphicStyle HighlightStyleGeneral
        {
            get
            {
                // A new style is built on every read, so changes to one instance never leak into
                // another rendering.
                return new GraphicStyle
                {
                    EnableDepthBuffer = true,
                    LineColor = Color.SaddleBrown,
                    LineWidth = 2
                };
            }
        }

        /// <summary>Sets and gets the tool.</summary>
        /// <returns>The tool</returns>
        private static Tool SetAndGetTool()
        {
            Command.GetCommand(TcNameConstants.FailedUnfoldHighlightCmd).Execute();
            return Window.ActiveWindow.ActiveTool as TcFailedUnfoldHighlightTool;
        }

        /// <summary>
        ///     Creates the graphics.
        /// </summary>
        /// <param name="sheetMetalBends">The failed sheet metal bend entities.</param>
        /// <returns>The created grapahic for given entities</returns>
        private static List<Graphic> CreateGraphics(IEnumerable<TcSheetMetalBend> sheetMetalBends)
        {
            // Always returns a list, empty when there are no bends or no graphic was produced, so
            // callers never receive null.
            var graphics = new List<Graphic>();

            if (sheetMetalBends != null && sheetMetalBends.Any())
            {
                var graphic = TcSpaceClaimUtils.GetGraphicPrimitives(sheetMetalBends);

                // Both the wrapper and its inner graphic can be null; either case is skipped
                // instead of adding a null child.
                if (graphic != null && graphic.Graphic != null)
                {
                    graphics.Add(graphic.Graphic);
                }
            }

            return graphics;
        }

        /// <summary>
        ///     Highlights the failed entities. This is done by generating indicators for all selected faiiled entities and
        ///     rendering them.
        /// </summary>
        private void HighlightFailedEntities()
        {

            //Get the selected entity
            var cadPart = this.ObjectProvider.GetSelectableObjects().OfType<TcCADPart>().FirstOrDefault();

            // The work runs inside a kernel command task so the tool switch and rendering happen
            // as one named command.
            TcKernel.Execute(
                "Highlight failed bends",
                new TdCommandTask(
                    () =>
                    {
                        // The null check runs inside the task, so a missing part still executes an
                        // empty command rather than skipping it.
                        if (cadPart == null)
                        {
                            return;
                        }

                        var asymmetricJoggleBends = cadPart.Component.GetAsymmetricJoggleBends().ToList();

                        // The tool is activated only when asymmetric joggle bends exist, leaving
                        // the current tool untouched otherwise.
                        if (asymmetricJoggleBends.Any())
                        {
                            var tool = SetAndGetTool();

                            var faceGraphics = CreateGraphics(asymmetricJoggleBends);

                            // The style applies to the composite, drawing every bend graphic as
                            // brown lines of width 2; the identity matrix leaves the geometry
                            // untransformed.
                            var graphic = Graphic.Create(
                                HighlightStyleGeneral,
                                null,
                                faceGraphics,
                                new Matrix());

                            // SetAndGetTool is typed as Tool and can return null, so this line
                            // depends on the command having activated the highlight tool.
                            tool.Rendering = graphic;
                        }
                    }));
        }

        #endregion
    }
}
