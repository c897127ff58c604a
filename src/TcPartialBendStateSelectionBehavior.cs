/*
 * A selection behaviour that answers select and click events by selecting the data scope's CAD
 * part as a whole, rather than the clicked object. With no data scope, or for any other event
 * type, it returns an empty list. GetSelection does not read SelectionManager or
 * SelectedPDMObject.
 */
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.Visitor;

namespace Valdano.DradaRio.BoostDesign
{
    public sealed class TcPartialBendStateSelectionBehavior : TiSelectionBehavior
    {
        #region Implementation of TiSelectionBehavior

        public TiSelectionManager SelectionManager { get; set; }

        public TiDataScope DataScope { get; set; }

        public TcPDMObject SelectedPDMObject { get; set; }

        public TeSelectionEventType SelectionEventType { get; set; }

        public IEnumerable<TcPDMObject> GetSelection()
        {
            var selection = new List<TcPDMObject>();
            // Without a data scope there is no part to look up, so an empty list is returned.
            if (DataScope == null)
            {
                return selection;
            }
            switch (SelectionEventType)
            {
                case TeSelectionEventType.Selected:
                case TeSelectionEventType.CtrlClicked:
                case TeSelectionEventType.MouseClickUp:
                case TeSelectionEventType.MouseClickDown:
                    {
                        // The part is taken from the data scope, not from SelectedPDMObject, so
                        // clicking any object inside the part yields the part.
                        selection.Add(DataScope.GetPDMObject<TcCADPart>());
                        break;
                    }
            }
            return selection;
        }

        #endregion
    }
}
