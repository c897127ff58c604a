/*
 * Builds the red highlight graphic that a DfM tool shows for one highlight record.
 * CreateIndicators gathers design faces from the record's sheet-metal bends, sheet-metal forms and
 * plain faces, turns their master faces into display primitives and assigns them as the tool's
 * rendering. If the record also carries generic geometries, CreateSpaceClaimObjectIndicators
 * builds a second graphic from them and assigns it afterwards, so that graphic is the last one set
 * on the tool. Every graphic gets the same style and the ComponentPlacement transform through
 * SetToolRendering.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using Valdano.DradaRio.BendProcessDataModel.Interfaces;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.Helper;
using GraphicStyle = SpaceClaim.Api.V16.Display.GraphicStyle;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using CurveSegment = SpaceClaim.Api.V16.Geometry.CurveSegment;

namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy.IndicatorsAndReadouts
{
    public static class TcDfMIndicators
    {
        public static void CreateIndicators (TsDfmHighlightInfo dfmHighlightInfo, TcDfMTool dfmTool)
        {
            // With no tool there is nothing to render into, so the call does nothing.
            if (dfmTool != null)
            {
                try
                {
                    var facesToHighlight = new List<IDesignFace>();
                    facesToHighlight.AddRange(GetBendFaces(dfmHighlightInfo));
                    facesToHighlight.AddRange(GetFormFaces(dfmHighlightInfo));
                    // Faces is enumerated without a null check, unlike the bend and form
                    // collections.
                    facesToHighlight.AddRange(dfmHighlightInfo.Faces.Select(f => f.SCFace.Face));

                    // The face graphic is only set when at least one face was collected, so an
                    // empty record leaves the tool's rendering untouched here.
                    if (facesToHighlight.Any())
                    {
                        SetToolRendering(TcSpaceClaimUtils.CreatePrimitives(facesToHighlight.Select(f => f.Master)).Select(p => p.Primitive).ToList(), dfmTool); 
                    }

                    if (dfmHighlightInfo.SCGeometries != null && dfmHighlightInfo.SCGeometries.Any())
                    {
                        CreateSpaceClaimObjectIndicators(dfmHighlightInfo, dfmTool);
                    }
                }
                catch (TcGeometryException)
                {
                    TcMessageUtility.ReportStatus(23311063, TeMessageType.Debug);
                }
            }
        }

        /// <summary>
        /// Primitives are built from master faces, so the ComponentPlacement transform is applied
        /// to place the graphic where the component sits.
        /// </summary>
        private static void SetToolRendering(List<Primitive> primitives, TcDfMTool dfMTool)
        {
            Graphic graphic = Graphic.Create(GraphicsStyle, primitives);
            graphic.Transform = TcSpaceClaimUtils.ComponentPlacement;
            dfMTool.Rendering = graphic;
        }

        /// <summary>
        /// Each geometry is sorted by runtime type: faces, edges, wire curves and bodies are drawn,
        /// and any other type is ignored. Unlike the caller, this assigns the rendering even when
        /// no primitive was produced.
        /// </summary>
        private static void CreateSpaceClaimObjectIndicators(TsDfmHighlightInfo dfmHighlightInfo, TcDfMTool dfmTool)
        {
            var primitives = new List<Primitive>();

            var scFaces = dfmHighlightInfo.SCGeometries.OfType<TcFace>().ToList();
            if (scFaces.Any())
            {
                var facesToHighlight = new List<IDesignFace>();
                facesToHighlight.AddRange(scFaces.Select(f => f.SCFace.Face));

                primitives.AddRange(TcSpaceClaimUtils.CreatePrimitives(facesToHighlight.Select(f => f.Master)).Select(p => p.Primitive));
            }

            var scEdges = dfmHighlightInfo.SCGeometries.OfType<TcEdge>().ToList();
            if (scEdges.Any())
            {
                var dEdgesToHighlight = new List<IDesignEdge>();
                dEdgesToHighlight.AddRange(scEdges.Select(f => f.SCEdge.SCDesignEdge));

                // Edges are drawn as curve primitives built from their shape geometry trimmed to
                // the shape's bounds.
                primitives.AddRange(dEdgesToHighlight.Select(designEdge => CurvePrimitive.Create(CurveSegment.Create(designEdge.Shape.Geometry, designEdge.Shape.Bounds))));
            }

            var scDcurves = dfmHighlightInfo.SCGeometries.OfType<TcWireCurve>().ToList();
            if (scDcurves.Any())
            {
                var dFacesToHighlight = new List<IDesignCurve>();
                dFacesToHighlight.AddRange(scDcurves.Select(f => f.SCWireCurve.WireCurve));

                primitives.AddRange(dFacesToHighlight.Select(designEdge => CurvePrimitive.Create(CurveSegment.Create(designEdge.Shape.Geometry, designEdge.Shape.Bounds))));
            }

            var scBodies = dfmHighlightInfo.SCGeometries.OfType<TcBody>().ToList();
            if (scBodies.Any())
            {
                // A body is highlighted through all of its faces.
                var faces = new List<IDesignFace>();
                foreach (var body in scBodies)
                {
                    faces.AddRange(body.GetFaces().Select(f => f.SCFace.Face));
                }

                if (faces.Any())
                {
                    primitives.AddRange(TcSpaceClaimUtils.CreatePrimitives(faces.Select(f => f.Master)).Select(p => p.Primitive)); 
                }
            }

            SetToolRendering(primitives, dfmTool);
        }

        /// <summary>
        /// Returns an empty sequence when there are no forms, whether the collection is null or
        /// empty.
        /// </summary>
        private static IEnumerable<IDesignFace> GetFormFaces(TsDfmHighlightInfo dfmHighlightInfo)
        {
            var sMEFacesToHighlight = new List<TcFace>();

            if (dfmHighlightInfo.SheetMetalForms != null && dfmHighlightInfo.SheetMetalForms.Any())
            {
                sMEFacesToHighlight.AddRange(dfmHighlightInfo.SheetMetalForms.SelectMany(sheetMetalForm => sheetMetalForm.FormFaces));
            }

            return sMEFacesToHighlight.Select(f => f.SCFace.Face);
        }

        /// <summary>
        /// Same pattern as GetFormFaces, using the faces of each sheet-metal bend.
        /// </summary>
        private static IEnumerable<IDesignFace> GetBendFaces(TsDfmHighlightInfo dfmHighlightInfo)
        {
            var sMEFacesToHighlight = new List<TcFace>();

            if (dfmHighlightInfo.SheetMetalBends != null && dfmHighlightInfo.SheetMetalBends.Any())
            {
                sMEFacesToHighlight.AddRange(dfmHighlightInfo.SheetMetalBends.SelectMany(bend => bend.BendFaces));
            }

            return sMEFacesToHighlight.Select(f => f.SCFace.Face);
        }

        /// <summary>
        /// A new style with a red fill is made on every access.
        /// </summary>
        private static GraphicStyle GraphicsStyle => new GraphicStyle
        {
            FillColor = System.Drawing.Color.Red
        };
    }
}
