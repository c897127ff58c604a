/*
 * Draws red indicators on the geometry that caused a part's unfold or bend problem before the
 * problem task is shown. PreExecute calls HighlightFailedEntities, which takes the first CAD part
 * and the CAD parameter from the object provider and picks a highlighter from the part's state.
 * Each highlighter collects faces, edges, points or overlap graphics and hands them to the
 * highlight tool that SetAndGetTool activates. Face highlights are moved into place by the
 * component placement. Overlap graphics are drawn inside a kernel command, through the inverse
 * unfold mapping of an anchor face.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.Unfold;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Pre-execution step for the failed-unfold problem task; it only draws indicators and offers
    /// nothing for the user to select.
    /// </summary>
    public class TcPartUnfoldErrorTaskPreExecution : TcProblemPreExecution
    {
        public override void PreExecute()
        {
            // All the work of this step is highlighting; nothing else is prepared.
            HighlightFailedEntities();
        }

        public override TeViewProjection Orientation
        {
            // The problem is shown in isometric projection, so the red indicators on folded
            // geometry are seen in 3D.
            get { return TeViewProjection.Isometric; }
        }

        public override IEnumerable<TcPDMObject> SelectableObjects
        {
            // A new empty list on each call, so no object can be selected while this problem is
            // shown.
            get { return new List<TcPDMObject>(); }
        }

        private static TcFailedUnfoldHighlightTool SetAndGetTool()
        {
            // Running the command makes the highlight tool the active tool. The cast yields null
            // if another tool is active, and every caller checks for null before drawing.
            Command.GetCommand(TcNameConstants.FailedUnfoldHighlightCmd).Execute();
            return Window.ActiveWindow.ActiveTool as TcFailedUnfoldHighlightTool;
        }

        private void HighlightFailedEntities()
        {
            // Only the first TcCADPart is used. If there is no part, or the custom parameter is
            // not a TcCADParam, nothing is highlighted.
            var cadPart = ObjectProvider.GetSelectableObjects().OfType<TcCADPart>().FirstOrDefault();
            var cadParam = ObjectProvider.CustomParam as TcCADParam;
            if (cadPart == null || cadParam == null)
                return;

            switch (cadParam.CadPartState)
            {
                // Plain unfold result states have no specific faulty geometry to point at, so they
                // draw nothing.
                case TeCADPartState.UnfoldComplete:
                case TeCADPartState.UnfoldIncomplete:
                case TeCADPartState.UnfoldImpossible:
                case TeCADPartState.UnfoldImpossibleByDesign:
                case TeCADPartState.UnfoldFromPreviewShapingIncomplete:
                case TeCADPartState.UnfoldFromPreviewShapingImpossible:
                case TeCADPartState.UnfoldFromPreviewShapingImpossibleByDesign:
                    break;
                case TeCADPartState.OverlappingFlanges:
                case TeCADPartState.TouchingBends:
                    HighlightOverlappingFlanges(cadPart); 
                    break;
                case TeCADPartState.BendFacesTooSmallForBulging:
                case TeCADPartState.BendFacesTooSmallForBending:
                case TeCADPartState.BendTableNotSuitable:
                    // For these three states the whole anchor face is marked. A part without an
                    // anchor face gets no highlight.
                    var face = cadPart.GetAnchorFace();
                    if (face == null)
                        break;
                    var placement = cadPart.Component.SpaceClaimComponent.Component.Placement;
                    HighlightFaces(new List<DesignFace>{face.SCFace.Face}, placement);
                    break;
                case TeCADPartState.BendCollision:
                    HighlightBendFaces(cadPart);
                    break;
                case TeCADPartState.FailedBendsWhenInsertingBendLines:
                    HighlightFailedBendFaces(cadPart);
                    break;
                case TeCADPartState.FlangeFlangeTouchCollision:
                    HighlightFlangeFlangeTouchCollisions(cadPart);
                    break;
                case TeCADPartState.PartConnectivityError:
                    HighlightPartConnectivityError(cadPart);
                    break;
                case TeCADPartState.IncompatibleBends:
                    HighlightIncompactibleBends(cadPart);
                    break;
            }
        }

        private void HighlightOverlappingFlanges(TcCADPart cadPart)
        {
            // Parts exported as ModelInfo are skipped, and so are parts that report no overlap
            // graphics.
            if (cadPart == null || cadPart.Component == null || cadPart.ExportGeometryType == TeGeoExportGeometryType.ModelInfo)
                return;
            var overlapPrimitives = cadPart.GetOverlapGraphics();
            var overlapPoints = cadPart.GetOverlapPoints();
            if (!overlapPrimitives.Any())
                return;

            // Runs inside a kernel command because Get2DExportPlane may create a datum plane and
            // GetMapping hides the part, and both change the document.
            TcKernel.Execute("Check complete unfoldability",
                new TdCommandTask(() =>
                {
                    var datumPlane = Get2DExportPlane(cadPart);
                    var tool = SetAndGetTool();
                    var overlapPrimitive = overlapPrimitives.First();
                    if (tool != null)
                    {
                        var graphicStyle = new GraphicStyle
                        {
                            EnableDepthBuffer = true,
                            FillColor = Color.Red,
                            LineColor = Color.Red
                        };
                        // Maps the overlap points with the same matrix as the overlap graphics, so
                        // both line up. The matrix is the identity when no anchor face is found.
                        var mapping = GetMapping(cadPart, datumPlane);
                        var points =
                            overlapPoints.Select(p => mapping*p)
                                .Select(
                                    p => new TcPosition(p));
                        // Point indicators are created whenever the tool exists, even if no datum
                        // plane was found.
                        tool.CreatePointIndicators(points);
                        var indicator = Graphic.Create(graphicStyle, overlapPrimitives.ToList());
                        var templatePart = Window.ActiveWindow.Document.MainPart;
                        if (datumPlane != null)
                        {
                            // The overlap graphics are wrapped in a parent graphic whose transform
                            // is the mapping. Without a datum plane this Rendering is not set, and
                            // only the point indicators appear.
                            tool.Rendering = Graphic.Create(graphicStyle, null,
                                new List<Graphic> { indicator }, mapping);
                        }
                    }
                }));
        }

        private void HighlightFaces(IEnumerable<DesignFace> faces, Matrix componentPlacement)
        {
            // Builds display primitives from the faces; these become the children of the red
            // indicator below.
            var primitives = TcSpaceClaimUtils.CreatePrimitives(faces);
            var tool = SetAndGetTool();
            List<IDesignFace> selFaces = new List<IDesignFace>();
            selFaces.AddRange(faces);
            if (tool != null)
            {
                var indicator = Graphic.Create(
                        new GraphicStyle { FillColor = Color.Red },
                        primitives.Select(p => p.Primitive).ToList()
                    );
                // The faces are in part coordinates, so the component placement moves the
                // indicator onto the component as placed in the document.
                indicator.Transform = componentPlacement;
                // Assigning Rendering replaces whatever the tool was drawing before.
                tool.Rendering = indicator;
            }
        }

        private void HighlightBendFaces(TcCADPart cadPart)
        {
            if (cadPart == null || cadPart.Component == null)
                return;
            var smAspect = cadPart.Component.GetSheetMetalAspect();
            if (smAspect == null || !smAspect.Bends.Any())
                return;
            // A bend counts as too small when its BendAllowanceOverride is negative. For example,
            // a value of -1 is selected, while 0 is not.
            var tooSmallBends = smAspect.Bends.Where(bend => bend.BendAllowanceOverride < 0).ToList();
            if (!tooSmallBends.Any())
                return;
            var primitives = new List<DesignFace>();
            primitives.AddRange(tooSmallBends.SelectMany(b => b.Faces));
            if (!primitives.Any())
                return;
            var componentPlacement = cadPart.Component.SpaceClaimComponent.Component.Placement;
            HighlightFaces(primitives, componentPlacement);
        }

        private void HighlightIncompactibleBends(TcCADPart cadPart)
        {
            if (cadPart == null || cadPart.Component == null)  return;
                // Bend monikers are resolved against the folded SpaceClaim part, whose sheet-metal
                // aspect also supplies the opposite faces.
                var foldedPart = cadPart.Component.ModelerPart.GetFoldedSpaceClaimPart();
            var bendFaces = GetIncompactibleBendFaces(foldedPart, cadPart).ToList();
            HighlightAffectedBendFaces(cadPart, bendFaces, foldedPart.SheetMetal);
        }

        private void HighlightFailedBendFaces(TcCADPart cadPart)
        {
            if (cadPart == null || cadPart.Component == null) return;
            var foldedPart = cadPart.Component.ModelerPart.GetFoldedSpaceClaimPart();
            var bendFaces = new List<DesignFace>();
            var failedBendMonikers = cadPart.GetFailedBendMonikers();
            // The failed bend monikers are resolved to faces on the modeler part, and all resolved
            // faces are collected.
            bendFaces.AddRange(failedBendMonikers.ResolveFaceMonikers(cadPart.Component.ModelerPart));
            HighlightAffectedBendFaces(cadPart, bendFaces, foldedPart.SheetMetal);
        }

        private void HighlightAffectedBendFaces(TcCADPart cadPart, List<DesignFace> bendFaces, SheetMetalAspect smAspect)
        {
            var primitives = new List<DesignFace>();
            if (!bendFaces.Any())
                return;
            primitives.AddRange(bendFaces);
            // Adds each bend face's opposite face so both sides of the bend turn red. Faces
            // without an opposite are highlighted on one side only.
            foreach (var f in bendFaces)
            {
                var oppositeFace = smAspect.GetOppositeFace(f);
                if (oppositeFace != null)
                    primitives.Add(oppositeFace);
            }
            var componentPlacement = cadPart.Component.SpaceClaimComponent.Component.Placement;
            HighlightFaces(primitives, componentPlacement);
        }

        private IEnumerable<DesignFace> GetIncompactibleBendFaces(Part foldedPart, TcCADPart cadpart)
        {
            var incompatibleBendFaces = new List<DesignFace>();
            // Without a sheet-metal aspect there are no bends to match, and an empty list is
            // returned.
            if (foldedPart.SheetMetal != null)
            {
                var incompatibleBendMoniker = cadpart.GetIncompatibleBendMonikers();
                foreach (var bendMoniker in incompatibleBendMoniker)
                {
                    // Each moniker string is parsed and resolved in the folded part's document. A
                    // result that is not a Bend is skipped.
                    var moniker = Moniker<DocObject>.FromString(bendMoniker);
                    var startBend = moniker.Resolve(foldedPart.Document) as Bend;
                    if (startBend != null)
                    {
                        // Collects the faces of every sheet-metal bend whose moniker equals the
                        // resolved bend's moniker. If several bends match, all their faces are
                        // added.
                        foreach (var smBend in foldedPart.SheetMetal.Bends.Where(smBend => smBend.Moniker.Equals(startBend.Moniker)))
                        {
                            incompatibleBendFaces.AddRange(smBend.Faces);
                        }
                    }
                }
            }
            return incompatibleBendFaces;
        }

        private void HighlightFlangeFlangeTouchCollisions(TcCADPart cadPart)
        {
            if(cadPart == null || cadPart.Component == null) return;
            // The fused edges are where flanges touch; with none, nothing is drawn.
            var edges = cadPart.GetFusedEdges().ToList();
            if (!edges.Any())
                return;
            HighlightEdges(cadPart, edges);
        }
        
        private void HighlightPartConnectivityError(TcCADPart cadPart)
        {
            if(cadPart == null || cadPart.Component == null ) return;
            // The connectivity error info is a list of edges; an empty list draws nothing.
            var edges = cadPart.GetPartConnectivityErrorInfo().ToList();
            if (!edges.Any())
                return;
            HighlightEdges(cadPart, edges);
        }
        private void HighlightEdges(TcCADPart cadPart, IEnumerable<Edge> edges)
        {
            var part = cadPart.Component.ModelerPart.GetFoldedSpaceClaimPart();
            // Edges are matched against the first body that is not deleted and has a closed shape.
            // With no such body, nothing is drawn.
            var bd = part.Bodies.FirstOrDefault(b => !b.IsDeleted && b.Shape.IsClosed);
            if (bd == null) return;
            // Edges that have no design edge on that body are dropped rather than failing the
            // whole highlight.
            var designEdges = edges.Select(edge => bd.GetDesignEdge(edge)).Where(designEdge => designEdge != null).ToList();
            var tool = SetAndGetTool();
            if (tool == null) return;
            var edgesIndicator = new List<IDesignEdge>();
            edgesIndicator.AddRange(designEdges);
            // Edge indicators go through the tool's CreateIndicator instead of a Rendering
            // graphic.
            tool.CreateIndicator(edgesIndicator);
        }


        private DatumPlane Get2DExportPlane(TcCADPart cadPart)
        {
            DatumPlane datumPlane = null;
            if (cadPart != null &&
                cadPart.ExportGeometryType != TeGeoExportGeometryType.ModelInfo &&
                cadPart.CadPartGeometry != null)
            {
                // Looks for the export plane in the folded part by name, ignoring case under the
                // current culture.
                datumPlane =
                    cadPart.CadPartGeometry.SpaceClaimCADPart.GetFoldedPart()
                        .DatumPlanes.FirstOrDefault(
                            dp => dp.Name.Equals(TcSpaceClaimUtils.Get2DExportPlaneName(),
                                StringComparison.CurrentCultureIgnoreCase));
                if (datumPlane == null)
                {
                    // Creates the plane when it is missing. It then searches the template of the
                    // first component of the active document's main part, not the folded part.
                    cadPart.Create2DExportPlane();
                    datumPlane =
                    Window.ActiveWindow.Document.MainPart.Components.First().Template.DatumPlanes.FirstOrDefault(
                        dp => dp.Name.Equals(TcSpaceClaimUtils.Get2DExportPlaneName(),
                            StringComparison.CurrentCultureIgnoreCase));
                }
            }
            // Null when the part is null, is exported as ModelInfo, has no geometry, or the plane
            // is still not found after creation.
            return datumPlane;
        }

        private Matrix GetMapping(TcCADPart cadPart, DatumPlane datumPlane)
        {
            TcFace anchorFace;
            if (datumPlane != null)
            {
                var foldedPart = cadPart.Component.ModelerPart.GetFoldedSpaceClaimPart();
                var geometry = datumPlane.Shape.Geometry;

                // With a datum plane, the anchor is the first folded-part face coincident with the
                // plane's geometry. Otherwise it is the part's own anchor face.
                anchorFace = TcSpaceClaimUtils.FindCoincidentFaces(foldedPart, geometry).FirstOrDefault();
            }
            else
            {
                anchorFace = cadPart.GetAnchorFace();
            }
            var mapping = Matrix.Identity;

            if (anchorFace != null)
            {
                // Hides the CAD part whenever an anchor face is found. With no anchor face the
                // part stays visible and the identity is returned.
                cadPart.SetVisible(false);
                var face = anchorFace.SCFace.Face;
                // Inverts the unfold mapping of the anchor face, built with the ACTUAL unfold
                // option. The inverse carries unfolded coordinates back onto the folded part.
                mapping =
                    new TcUnfoldBuilder(cadPart.Component.ModelerPart.GetFoldedSpaceClaimPart(), UNFOLD_OPTION.ACTUAL,
                        null).GetUnfoldMapping(face).Inverse;
            }
            return mapping;
        }

        private Graphic GetUnfoldGraphic(IEnumerable<Primitive> unfoldPrimitives)
        {
            // Dark gray, depth-tested graphic made from the given unfold primitives.
            return Graphic.Create(
                new GraphicStyle
                {
                    EnableDepthBuffer = true,
                    FillColor = Color.DarkGray
                }
                ,
                unfoldPrimitives.ToList()
                );
        }
    }
}
