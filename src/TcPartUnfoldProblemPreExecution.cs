/*
 * Marks in red the faces of a CAD part that could not be unfolded, on a top-view task page where
 * nothing can be selected. PreExecute calls HighlightFailedEntities, which takes the first CAD
 * part from the object provider and asks GetFacesToBeHighlighted which faces to mark. If there are
 * any, it runs a kernel command task. That task activates the failed-unfold highlight tool through
 * its command and hands it a graphic built from those faces. The faces and the part placement are
 * read before the task is queued, so the task works only on those captured values.
 */
namespace Valdano.DradaRio.BoostDesign
{
    using SpaceClaim.Api.V16;
    using SpaceClaim.Api.V16.Display;
    using System.Collections.Generic;
    using System.Linq;
    using Valdano.DradaRio.AppFW.BaseFramework.Command;
    using Valdano.DradaRio.AppFW.UserTaskFramework;
    using Valdano.DradaRio.BoostDesign.Tools;
    using Valdano.DradaRio.CADInfrastructure;
    using Valdano.DradaRio.CoreComponents.Constants;
    using Valdano.DradaRio.CoreComponents.Task;
    using Valdano.DradaRio.CoreComponents.TaskFramework;
    using Valdano.DradaRio.ProcessDataModel;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Valdano.DradaRio.SystemFW.Helper;
    using Valdano.DradaRio.ValdanoTechInfraInterface;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter;

    public class TcPartUnfoldProblemPreExecution : TcProblemPreExecution
    {
        #region Overrides of TcTaskPage

        public override void PreExecute()
        {
            HighlightFailedEntities();
        }

        public override TeViewProjection Orientation => TeViewProjection.Top;

        /// <summary>
        /// A new empty list is returned on every read, so this page offers nothing for the user to
        /// pick, and the highlight is for display only.
        /// </summary>
        public override IEnumerable<TcPDMObject> SelectableObjects => new List<TcPDMObject>();

        #endregion

        /// <summary>
        /// Runs the registered failed-unfold highlight command and then reads the window's active
        /// tool. The cast gives null if the command did not leave a TcFailedUnfoldHighlightTool
        /// active, so callers must check the result.
        /// </summary>
        private static Tool SetAndGetTool()
        {
            var highlightCmdCommand = Command.GetCommand(TcNameConstants.FailedUnfoldHighlightCmd);
            highlightCmdCommand.Execute();
            return Window.ActiveWindow.ActiveTool as TcFailedUnfoldHighlightTool;
        }

        private void HighlightFailedEntities()
        {
            // Only the first CAD part among the selectable objects is examined. With no such part,
            // or with a missing or deleted component, the method does nothing.
            var cadPart = (from p in ObjectProvider.GetSelectableObjects().OfType<TcCADPart>() select p).FirstOrDefault();
            if (cadPart != null && cadPart.Component != null && !cadPart.Component.IsDeleted)
            {
                // The placement is read outside the task and is later applied to the graphic as
                // its transform.
                var placement = cadPart.Component.SpaceClaimComponent.Component.Placement;
                IEnumerable<DesignFace> designFaces = GetFacesToBeHighlighted(cadPart);
                if (designFaces.Any())
                {
                    TcKernel.Execute("Check complete unfoldability", new TdCommandTask(() =>
                         {
                             var primitives = TcSpaceClaimUtils.CreatePrimitives(designFaces);

                             List<IDesignFace> designFaceList = new List<IDesignFace>();
                             designFaceList.AddRange(designFaces);

                             // Flaeche hervorheben
                             var highlightTool = SetAndGetTool() as TcFailedUnfoldHighlightTool;
                             // If the tool cannot be obtained, the task ends without drawing
                             // anything.
                             if (highlightTool != null)
                             {
                                 // Fuer jede Flaeche muss ein Highlight erzeugt werden
                                 Graphic graphic = Graphic.Create(new GraphicStyle { FillColor = System.Drawing.Color.Red },
                                                                  primitives.Select(p => p.Primitive).ToList());

                                 // Da das Modell im Moveable Markup geaendert wurde muessen wir die Transformation vom Bauteil auf das Highlight anwenden.
                                 graphic.Transform = placement;

                                 // Assigning Rendering hands the tool one red graphic that holds a
                                 // primitive for each collected face.
                                 highlightTool.Rendering = graphic;
                             }
                         }));
                }
            }
        }

        /// <summary>
        /// Builds the list in up to four steps. It adds the faces of unrecognised forms and the
        /// faces of unrecognised bends, then the opposite faces of those bends. For each remaining
        /// form face it adds its opposite face or, when that face has none, its neighbours that
        /// have no opposite face either.
        /// </summary>
        private IEnumerable<DesignFace> GetFacesToBeHighlighted(TcCADPart cadPart)
        {
            List<DesignFace> designFaces = new List<DesignFace>();

            List<string> unrecognizedFormMonikers = new List<string>();
            var cadParam = this.ObjectProvider.CustomParam as TcCADParam;
            // The engraving form monikers are used only in the engraving-folded state. A missing
            // custom parameter, or one of another type, falls through to the general form
            // monikers.
            if (cadParam != null && cadParam.CadPartState == TeCADPartState.ENGRAVING_FOLDED)
            {
                unrecognizedFormMonikers.AddRange(cadPart.GetUnrecognizedEngarvingFormMonikers());
            }
            else
            {
                unrecognizedFormMonikers.AddRange(cadPart.GetUnrecognizedFormMonikers());
            }

            // Bend faces are looked at only when some form moniker is unrecognised. With no such
            // form monikers the result is empty, even if some bends are unrecognised.
            if (unrecognizedFormMonikers.Any())
            {
                var designFacesTmp = TcSpaceClaimFaceUtils.ResolveFaceMonikers(unrecognizedFormMonikers, cadPart.Component.ModelerPart);
                IEnumerable<string> unrecognizedBendMonikers = cadPart.GetUnRecognizedBendMonikers();
                var designFaces1 = TcSpaceClaimFaceUtils.ResolveFaceMonikers(unrecognizedBendMonikers, cadPart.Component.ModelerPart);

                // 1. Flaechen die nicht ent- und gefaltet werden können, können im Modell angezeigt werden
                designFaces.AddRange(designFacesTmp);

                // 2. Biegelinien-Flaechen, können im Modell angezeigt werden
                designFaces.AddRange(designFaces1);

                List<DesignFace> oppDesignFaces = new List<DesignFace>();
                // Aspect muss ausgewählt werden
                var objSheetMetalAspect = cadPart.Component.ModelerPart.GetFoldedSpaceClaimPart().SheetMetal;
                // Without a sheet-metal aspect on the folded part, only the form and bend faces
                // from steps 1 and 2 are returned.
                if (null != objSheetMetalAspect)
                {
                    // 3. Gegenflaeche zu jeder Biegelinien-Flaeche
                    foreach (var face in designFaces1)
                    {
                        var oFace = objSheetMetalAspect.GetOppositeFace(face) as DesignFace;

                        if (oFace != null)
                        {
                            designFaces.Add(oFace);
                            oppDesignFaces.Add(oFace);
                        }
                    }

                    // 4. Gegenflaeche der Flaecheschnitte, die keine Biegelinien-Flaechen sind
                    foreach (var face in designFacesTmp)
                    {
                        // sortiere alle raus, die schon in 3 drin waren
                        if (!designFaces1.Contains(face) && !oppDesignFaces.Contains(face))
                        {
                            // This is reached only for form faces that are neither bend faces nor
                            // opposite faces already found in step 3, so those opposites are not
                            // added a second time.
                            var oFace = objSheetMetalAspect.GetOppositeFace(face) as DesignFace;
                            if (oFace == null)
                            {
                                // This is a lazy query, and the opposite-face lookups run once for
                                // Any and again for AddRange.
                                var oppNeighbours = face.AdjacentFaces.Where(f => objSheetMetalAspect.GetOppositeFace(f) == null);
                                if (oppNeighbours.Any())
                                {
                                    designFaces.AddRange(oppNeighbours);
                                }
                            }
                            else
                            {
                                designFaces.Add(oFace);
                            }
                        }
                    }
                }
            }

            // No duplicate check is made across the steps, so a face resolved by both moniker
            // lists is listed once per list.
            return designFaces;
        }
    }
}
