/*
 * Keeps a laser cutting sequence as attributes on the selected SpaceClaim design edges and reads
 * it back as ordered data. Each edge's "SEQ_NUMBER" text attribute gives its sequence number, and
 * its "CLICKED_POSITION" number attribute is a curve parameter evaluated on the edge geometry to
 * get a point. GetSeqNumberAndPointDict feeds LastSequenceNumber and the SequenceNumber setters.
 * GetContourData walks the connected loop of each tagged edge, builds TsSequenceElementData moved
 * by the active component's placement, and can remove the attributes of an open loop that has no
 * end marker. SelectedEdges must be assigned before any of these members run, because LINQ calls
 * on a null list throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.AppFW.ViewManagement.InteractionTools;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions;
using Valdano.DradaRio.SystemFW;
namespace Valdano.DradaRio.BoostDesign.Tools
{
    public class TcLaserPreparationToolViewModel : TcBaseViewModel
    {
        public bool IsChangeStartPosition { get; set; }
        public bool IsEditSequence { get; set; }
        public bool DeleteFromSequence { get; set; }
        public bool ChangeContourOrientation { get; set; }
        public List<DesignEdge> SelectedEdges { get; set; }
        /// <summary>
        /// Current position in the sequence, set by SetSequenceNumber and moved forward by
        /// SetNextSequenceNumber.
        /// </summary>
        public int SequenceNumber { get; set; }
        public DesignEdge ReferenceSelectedEdge { get; set; }
        public TeLaserContourElementOrientation ContourDirection { get; set; }
        /// <summary>
        /// Largest key of GetSeqNumberAndPointDict, or 0 when it is empty, because LastOrDefault on
        /// an empty int sequence gives 0; for example, keys {3, 1, 2} give 3.
        /// </summary>
        public int LastSequenceNumber
        {
            get
            {
                var last = (from pair in GetSeqNumberAndPointDict()
                            orderby pair.Key ascending
                            select pair.Key).LastOrDefault();

                return last;
            }
        }

        /// <summary>
        /// Maps each nonzero sequence number to the point where its edge was clicked; the result is
        /// empty if no edges are selected or if any selected edge is deleted.
        /// </summary>
        public Dictionary<int, Point> GetSeqNumberAndPointDict()
        {
            var seqList = new Dictionary<int, Point>();

            if (SelectedEdges.Any() && SelectedEdges.All(e => !e.IsDeleted))
            {
                foreach (var dEdge in SelectedEdges.Where(dEdge =>
                                                          dEdge.NumberAttributes.Keys.Contains("CLICKED_POSITION")))
                {
                    if (dEdge.NumberAttributes.Keys.Where(key => key.Equals("CLICKED_POSITION")).Any())
                    {
                        double clickedPoint;

                        // The stored value is a parameter along the edge curve, not a point, so
                        // Evaluate is needed to turn it into coordinates.
                        dEdge.TryGetNumberAttribute(attrName: "CLICKED_POSITION", numValue: out clickedPoint);

                        var clickedPos = dEdge.Shape.Geometry.Evaluate(clickedPoint).Point;

                        string sNumber;

                        dEdge.TryGetTextAttribute(attrName: "SEQ_NUMBER", textValue: out sNumber);

                        // Convert.ToInt32 returns 0 for a null string, so an edge with no
                        // SEQ_NUMBER gets 0 and is left out below; text that is not a number
                        // throws FormatException.
                        var seqNo = Convert.ToInt32(sNumber);

                        // When several edges share a number, only the first edge in SelectedEdges
                        // order is kept; for example, two edges tagged "2" give one entry, holding
                        // the first edge's point.
                        if (!seqList.Keys.Contains(seqNo) && seqNo != 0)
                        {
                            seqList.Add(Convert.ToInt32(sNumber), clickedPos);
                        }
                    }
                }
            }

            return seqList;
        }
        /// <summary>
        /// Builds one element per distinct nonzero sequence number, returned in ascending order. It
        /// can also change the document, because it calls DeleteElementFromSequence.
        /// </summary>
        public IEnumerable<TsSequenceElementData> GetContourData()
        {
            var elemDataList = new List<TsSequenceElementData>();

            var seqNumber = 0;

            // These are declared outside the loop, so an edge that does not set them keeps the
            // values left by the previous edge.
            Nullable<Point> clickedPoint = null;
            Nullable<Point> connectionPoint = null;

            if (SelectedEdges.Any() && SelectedEdges.All(e => !e.IsDeleted))
            {
                foreach (var dEdge in SelectedEdges.Where(dEdge =>
                                                          dEdge.NumberAttributes.Keys.Contains("CLICKED_POSITION")))
                {
                    // Only the open-loop case with no end-marker edge sets this to false, and that
                    // stops an element being built for the edge.
                    bool connectEnd = true;
                    
                    if (dEdge.NumberAttributes.Keys.Where(key => key.Equals("CLICKED_POSITION")).Any())
                    {
                        double clickedPos;

                        dEdge.TryGetNumberAttribute(attrName: "CLICKED_POSITION", numValue: out clickedPos);

                        clickedPoint = dEdge.Shape.Geometry.Evaluate(clickedPos).Point;

                        string sNumber;

                        dEdge.TryGetTextAttribute(attrName: "SEQ_NUMBER", textValue: out sNumber);

                        seqNumber = Convert.ToInt32(sNumber);

                        
                    }

                    bool isClosedLoop;

                    // The helper's out flag, stored as isClosedLoop, and the loop's own
                    // IsClosedLoop result, stored as isOpenLoop, together choose the case handled
                    // below.
                    var connectedLoop = Tc2DProcessingHelper.GetConnectedEdgesLoop(edge: dEdge, isEdgeNotConnected: out isClosedLoop);

                    if (connectedLoop != null)
                    {
                        bool isOpenLoop = connectedLoop.IsClosedLoop();
                        
                        if (!isClosedLoop && !isOpenLoop)
                        {
                            //Case1: edges which are already connected and does not have a Looping end point the open end edge 
                            var endPointEdge = connectedLoop.Edges.FirstOrDefault(loopEdge => Tc2DProcessingHelper.GetDesignEdge(loopEdge).NumberAttributes.Keys.Contains("OPEN_CONTOUR_END_POSITION"));

                            if (endPointEdge != null)
                            {
                                if (Tc2DProcessingHelper.GetDesignEdge(endPointEdge).NumberAttributes.Keys.Where(key => key.Equals("OPEN_CONTOUR_END_POSITION")).Any())
                                {
                                    string clickedPos;

                                    Tc2DProcessingHelper.GetDesignEdge(endPointEdge).TryGetTextAttribute(attrName: "OPEN_CONTOUR_CLICK_POSITION", textValue: out clickedPos);

                                    var extremeEndPoints = Tc2DProcessingHelper.GetExtremeEndPointsOfLoop(connectedLoop);

                                    // A "START" click takes Item2 of the loop's extreme end
                                    // points; any other value, including a missing attribute
                                    // (null), takes Item1.
                                    connectionPoint = ((clickedPos == "START") ? extremeEndPoints.Item2 : extremeEndPoints.Item1);

                                }
                            }
                            else
                            {
                                // With no marked end edge, the whole loop's sequence attributes
                                // are removed inside a kernel command, and this edge adds no
                                // element.
                                DeleteElementFromSequence(connectedLoop);

                                connectEnd = false;
                            }
                        }

                        //Case2: Edges which are already connected previously lies in the end point
                        if (connectEnd && seqNumber != 0)
                        {
                            // Edges in the same loop can carry the same number, so only the first
                            // element built for a number is kept.
                            if (!elemDataList.Any(ed => ed.SequenceNumber == seqNumber))
                            {
                                // Points are multiplied by ComponentPlacement to move them from
                                // the active component's space into its placed position;
                                // connectElements is true when the loop's IsClosedLoop returned
                                // false.
                                TsSequenceElementData elemData = new TsSequenceElementData(sequenceNo: seqNumber,
                                                                                           clickedPoint: clickedPoint is null ? (Point?)null : ComponentPlacement * clickedPoint.GetValueOrDefault(),
                                                                                           connectionPoint: connectionPoint == null ? (Point?)null : ComponentPlacement * connectionPoint.GetValueOrDefault(),
                                                                                           connectElements: !isOpenLoop
                                );

                                elemDataList.Add(elemData);
                            }
                        }
                    }
                }
            }

            return elemDataList.OrderBy(e => e.SequenceNumber);
        }

        /// <summary>
        /// Moves to the next larger stored number; for example, with {1, 3, 4} and SequenceNumber 3
        /// the result is 4. If the current number is the largest or is absent, First throws
        /// InvalidOperationException.
        /// </summary>
        public void SetNextSequenceNumber()
        {
            var allseqNumbers = from pair in GetSeqNumberAndPointDict()
                                orderby pair.Key ascending
                                select pair.Key;

            var last = SequenceNumber;

            SequenceNumber = allseqNumbers.SkipWhile(i => !i.Equals(last)).Skip(1).First();
        }


        /// <summary>
        /// Starts at the smallest stored sequence number, or 0 when no edge is tagged.
        /// </summary>
        public void SetSequenceNumber()
        {
            var allSeq = GetSeqNumberAndPointDict();

            SequenceNumber = (from pair in allSeq
                              orderby pair.Key ascending
                              select pair.Key).FirstOrDefault();
        }

        /// <summary>
        /// Inside one "RemoveAttributes" kernel command, removes all five sequence attributes from
        /// every edge of the loop. Each attribute is removed both from the design edge and as a
        /// propagated attribute through a TcEdge wrapper, and each removal is guarded so missing
        /// attributes are skipped.
        /// </summary>
        public void DeleteElementFromSequence(Loop loop)
        {
            TcKernel.Execute(commandSetting: "RemoveAttributes", action: () =>
            {
                foreach (var edge in loop.Edges)
                {
                    var designEdge = Tc2DProcessingHelper.GetDesignEdge(edge);

                    // The braces that follow only make a block; they do not scope or dispose the
                    // wrapper.
                    var comp = new TcEdge(new TcSpaceClaimEdge(designEdge));
                    {
                        if (designEdge.NumberAttributes.Keys.Contains("CLICKED_POSITION"))
                        {
                            designEdge.RemoveNumberAttribute("CLICKED_POSITION");

                            comp.RemovePropagatedAttribute(attrName: "CLICKED_POSITION", type: TeQualityAttributeType.Number);
                        }

                        if (designEdge.TextAttributes.Keys.Contains("SEQ_NUMBER"))
                        {
                            designEdge.RemoveTextAttribute("SEQ_NUMBER");

                            comp.RemovePropagatedAttribute(attrName: "SEQ_NUMBER", type: TeQualityAttributeType.Text);
                        }

                        if (designEdge.TextAttributes.Keys.Contains("LASER_CONTOUR_ORIENTATION"))
                        {
                            designEdge.RemoveTextAttribute("LASER_CONTOUR_ORIENTATION");

                            comp.RemovePropagatedAttribute(attrName: "LASER_CONTOUR_ORIENTATION", type: TeQualityAttributeType.Text);
                        }

                        if (designEdge.TextAttributes.Keys.Contains("OPEN_CONTOUR_CLICK_POSITION"))
                        {
                            designEdge.RemoveTextAttribute("OPEN_CONTOUR_CLICK_POSITION");

                            comp.RemovePropagatedAttribute(attrName: "OPEN_CONTOUR_CLICK_POSITION", type: TeQualityAttributeType.Text);
                        }

                        if (designEdge.NumberAttributes.Keys.Contains("OPEN_CONTOUR_END_POSITION"))
                        {
                            designEdge.RemoveNumberAttribute("OPEN_CONTOUR_END_POSITION");

                            comp.RemovePropagatedAttribute(attrName: "OPEN_CONTOUR_END_POSITION", type: TeQualityAttributeType.Number);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Only numbers that come out of GetContourData count here, so edges dropped by the loop
        /// checks are skipped; for example, with {1, 3, 4} and current 3 the result is 4.
        /// </summary>
        public int GetImmediateNextSequenceNumber(int currentSequenceNumber)
        {
            var nextSeqNumber = (from elem in GetContourData()
                                 where elem.SequenceNumber > currentSequenceNumber
                                 orderby elem.SequenceNumber ascending
                                 select elem).FirstOrDefault();
            return nextSeqNumber.SequenceNumber;
        }

        /// <summary>
        /// Takes the largest number below the current one; for example, with {1, 3, 4} and current
        /// 3 the result is 1.
        /// </summary>
        public int GetImmediatePreviousSequenceNumber(int currentSequenceNumber)
        {
            var prevSeqNumber = (from elem in GetContourData()
                                 where elem.SequenceNumber < currentSequenceNumber
                                 orderby elem.SequenceNumber ascending
                                 select elem).LastOrDefault();
            return prevSeqNumber.SequenceNumber;
        }

        /// <summary>
        /// Gives the active component's placement, so points computed in component space land where
        /// the component sits in the design.
        /// </summary>
        protected internal static Matrix ComponentPlacement
        {
            get
            {
                // 'no component' => 'no placement' => identity matrix

                Matrix componentPlacement = Matrix.Identity;

                Component activeComponent =
                    TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>()
                        .GetActiveComponent();

                // A missing or empty active component keeps Matrix.Identity, which leaves points
                // unchanged.
                if (activeComponent != null && !TcSpaceClaimComponentUtils.IsEmptyComponent(activeComponent))
                {
                    componentPlacement = activeComponent.Placement;
                }

                return componentPlacement;
            }
        }
    }
}
