/*
 * Holds the faces chosen for comparison and the difference curves found between them, as two lists
 * the compare tool fills and clears on each click.
 */
using System.Collections.Generic;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.CoreComponents.MVVMLib;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    public class Tc2DGeometryCompareViewModel : TcBaseViewModel
    {
        private List<IDocObject> mSelectedObjects = new List<IDocObject>();
        private List<ITrimmedCurve> mComapreResults = new List<ITrimmedCurve>();

        /// <summary>
        /// Returns the underlying list itself, so callers see later changes without reading the
        /// property again.
        /// </summary>
        public IEnumerable<IDocObject> SelectedObjects
        {
            get { return mSelectedObjects; }
        }

        public IEnumerable<ITrimmedCurve> ComparisonDifferences
        {
            get { return mComapreResults; }
        }

        public void AddSelectedObjects(IEnumerable<IDocObject> objects)
        {
            // Entries are appended as given, and duplicates are kept.
            mSelectedObjects.AddRange(objects);
        }

        public void ClearSelectedObjects()
        {
            mSelectedObjects.Clear();
        }

        public void RemoveSelectedObjects(IDocObject obj)
        {
            // Removes only the first equal entry; an absent object leaves the list unchanged.
            mSelectedObjects.Remove(obj);
        }

        public void AddComparisonResults(IEnumerable<ITrimmedCurve> objects)
        {
            mComapreResults.AddRange(objects);
        }

        public void ClearComparisonResults()
        {
            mComapreResults.Clear();
        }
    }
}
