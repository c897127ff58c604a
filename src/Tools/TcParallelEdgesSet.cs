using SpaceClaim.Api.V16.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Holds one group of parallel edges and can merge those lying on one line into a single
    /// spanning segment.
    /// </summary>
    class TcParallelEdgesSet
    {
        /// <summary>
        /// constructor
        /// </summary>
        public TcParallelEdgesSet(IEnumerable<ITrimmedCurve> parallelCurves)
        {
            ParallelEdges = parallelCurves;
        }

        /// <summary>
        /// it returns all the parallel curves in a group. 
        /// If there are overlapping parallel curves they are merged together into one including intermediate segments
        /// </summary>
        public IEnumerable<ITrimmedCurve> ParallelCurves
        {
            get
            {
                List<ITrimmedCurve> returnList = new List<ITrimmedCurve>(); // final list to be returned (will contain parallel ones plus merged ones)
                List<List<ITrimmedCurve>> collinearSets;
                List<ITrimmedCurve> collinearEdges = new List<ITrimmedCurve>(); // will contain all curves in a collinear set
                if (TryGetCollinearCurves(out collinearSets))// if there are some overlapping parallel edges 
                {
                    foreach (List<ITrimmedCurve> collinearSet in collinearSets)
                    {
                        collinearEdges.AddRange(collinearSet);
                        
                        List<Point> pointsInColinearSet = new List<Point>();
                        foreach (ITrimmedCurve curve in collinearSet)
                        {
                            if (!pointsInColinearSet.Contains(curve.StartPoint))
                                pointsInColinearSet.Add(curve.StartPoint);

                            if (!pointsInColinearSet.Contains(curve.EndPoint))
                                pointsInColinearSet.Add(curve.EndPoint);
                        }

                        // Ordering by X, then Y, picks the two outermost points of the line, but
                        // for a line of constant X the ordering is decided by Y, then Z.
                        var orderedPointList = pointsInColinearSet.OrderBy(p => p.X).ThenBy(p => p.Y).ThenBy(p => p.Z);

                        // The merged segment spans the first to the last ordered point, so gaps
                        // between collinear edges are covered by the new segment.
                        var newCurve = CurveSegment.Create(orderedPointList.First(), orderedPointList.Last());
                        returnList.Add(newCurve);
                    }

                    // Edges that went into any merged segment are dropped so that only the merged
                    // segment stands for them.
                    var parallelAndCollinearEdges = ParallelEdges.Except(collinearEdges.Distinct());
                    returnList.AddRange(parallelAndCollinearEdges);
                }
                else
                {
                    // With no collinear edges the stored collection itself is returned, not a
                    // copy.
                    return ParallelEdges; // no collinear sets, return the list of parallel curves computed so far
                }

                return returnList.Distinct();
            }
        }
        /// <summary>
        /// Returns true if the set of parallel edges contains a specific edge
        /// </summary>
        /// <param name="edge"></param>
        /// <returns></returns>
        public bool ContainsEdge(ITrimmedCurve edge)
        {
            // Checks the original edges, not the merged segments from ParallelCurves.
            return ParallelEdges.Contains(edge);
        }

        public IEnumerable<ITrimmedCurve> GetParallelEdges()
        {
            return ParallelEdges;
        }


        /// <summary>
        /// collection of parallel edges, these parallel edges correspond to same model work plan 
        /// but may/or may not belong to same model work plan iteration
        /// </summary>
        IEnumerable<ITrimmedCurve> ParallelEdges { get; set; }

        /// <summary>
        /// it returns if there are two overlapping parallel curves
        /// </summary>
        bool TryGetCollinearCurves(out List<List<ITrimmedCurve>> collinearCurves)
        {
            List<List<ITrimmedCurve>> collinearSets = new List<List<ITrimmedCurve>>(); // returns a list of sets of collinear parallel edges
            foreach (ITrimmedCurve curveOne in ParallelEdges)
            {
                // Curves already placed in an earlier set are skipped as partners, so each curve
                // joins at most one set as curveTwo; curveOne itself can still start a new set.
                List<ITrimmedCurve> checkedCurves = new List<ITrimmedCurve> { curveOne }; // list of parallel edges to curveOne that have been checked 
                foreach (List<ITrimmedCurve> collinearSet in collinearSets) // add previously added parallel edges to checked curves
                    checkedCurves.AddRange(collinearSet);

                HashSet<ITrimmedCurve> currentCollinSet = new HashSet<ITrimmedCurve>(); // current lineup of collinear edges
                foreach (ITrimmedCurve curveTwo in ParallelEdges.Except(checkedCurves).ToList())
                {
                    Vector vectorOne = curveOne.EndPoint - curveOne.StartPoint;
                    // The test vector runs from curveOne's end to curveTwo's end, so a zero cross
                    // product means curveTwo's end point lies on curveOne's line; parallelism is
                    // assumed from the input, not checked here.
                    Vector vectorTwo = curveTwo.EndPoint - curveOne.EndPoint;
                    var crossVectorMagnitude = Vector.Cross(vectorOne,vectorTwo ).Magnitude;
                    if (TcAccuracy.IsLengthZero(crossVectorMagnitude))
                    {
                        if (!currentCollinSet.Contains(curveTwo))
                            currentCollinSet.Add(curveTwo);

                        if (!currentCollinSet.Contains(curveOne))
                            currentCollinSet.Add(curveOne);
                    }
                }
                if (currentCollinSet.Any())
                    collinearSets.Add(currentCollinSet.ToList());
            }

            // Distinct on lists compares references, so it removes no sets with equal contents.
            collinearCurves = collinearSets.Distinct().ToList();
            if (collinearCurves.Any())
                return true;

            return false;
        }
    }
}
