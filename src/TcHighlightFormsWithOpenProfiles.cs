/*
 * For the first CAD part among the selectable objects, this code gathers the faces of every
 * non-deleted sheet-metal form that fails IsProperForm. It then activates the failed-unfold
 * highlight tool through its command, hands the tool indicators for those faces and renders them
 * filled red. Control runs from PreExecute to HighlightFailedEntities and then to HighlightFaces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign
{
    public class TcHighlightFormsWithOpenProfiles : TcProblemPreExecution
    {
        public override void PreExecute()
        {
            HighlightFailedEntities();
        }

        private static Tool SetAndGetTool()
        {
            Command.GetCommand(TcNameConstants.FailedUnfoldHighlightCmd).Execute();
            return Window.ActiveWindow.ActiveTool as TcFailedUnfoldHighlightTool;
        }

        private void HighlightFailedEntities()
        {
            var cadPart = ObjectProvider.GetSelectableObjects().OfType<TcCADPart>().FirstOrDefault();

            if (cadPart != null)
            {
                var faces = new List<DesignFace>();

                // Forms whose sheet-metal form is marked deleted are skipped before the
                // IsProperForm check.
                foreach (var form in cadPart.Forms.Where(fm => !fm.SheetMetalForm.IsDeleted))
                {
                    if (!form.SheetMetalForm.IsProperForm())
                    {
                        faces.AddRange(((SheetMetalFeature)form.SheetMetalForm.SheetMetalForm).Faces);
                    }
                }

                // HighlightFaces is called even when no form failed. In that case the tool is
                // still activated and given an empty rendering.
                HighlightFaces(faces);
            }
        }

        private void HighlightFaces(IEnumerable<DesignFace> faces)
        {
            var primitives = TcSpaceClaimUtils.CreatePrimitives(faces);

            // If the active tool after the command is not a TcFailedUnfoldHighlightTool, no
            // indicator or rendering is set.
            if (SetAndGetTool() is TcFailedUnfoldHighlightTool tool)
            {
                var targetFaces = new List<IDesignFace>();
                targetFaces.AddRange(faces);

                tool.CreateIndicator(targetFaces);

                var graphicStyle = new GraphicStyle { EnableDepthBuffer = true, FillColor = Color.Red };
                // The primitives built before the tool was activated are unwrapped and drawn with
                // a red fill under depth testing.
                tool.Rendering = Graphic.Create(graphicStyle, primitives.Select(p => p.Primitive).ToList());
            }
        }
    }
}
