using System.Collections.Generic;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.CoreComponents.MVVMLib;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Holds the faces picked in the baseline (anchor) face definition tool.
    /// </summary>
    public class TcBaselineFaceDefinitionViewModel : TcBaseViewModel
    {
        private readonly List<IDocObject> mSelectedObjects = new List<IDocObject>();

        public IEnumerable<IDocObject> SelectedObjects => mSelectedObjects;

        public void UpdateSelectedObjects(IEnumerable<IDocObject> selectedObjects)
        {
            mSelectedObjects.Clear();
            mSelectedObjects.AddRange(selectedObjects);
        }
    }
}
