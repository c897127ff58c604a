/*
 * Decides which object counts as selected for a 2D form feature as selection events arrive. The
 * caller sets SelectedPDMObject and SelectionEventType and then calls GetSelection. GetSelection
 * checks whether the command manager's MoveCmd command is checked and returns either that single
 * object or nothing.
 */
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public class Tc2DFormFeatureSelectionBehaviour : TiSelectionBehavior
    {
        #region helper properties
        public TiSelectionManager SelectionManager { get; set; }
        #endregion

        #region public properties
        public TiDataScope DataScope { get; set; }
        public TcPDMObject SelectedPDMObject { get; set; }
        public TeSelectionEventType SelectionEventType { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// Returns a new list on each call. It is empty when no object is set, when the event type
        /// is none of the four listed cases, or when MoveCmd is not checked; otherwise it holds
        /// only SelectedPDMObject.
        /// </summary>
        public IEnumerable<TcPDMObject> GetSelection()
        {
            var selectionToReturn = new List<TcPDMObject>();

            if (SelectedPDMObject == null)
                return selectionToReturn;

            switch (SelectionEventType)
            {
                case TeSelectionEventType.Add:
                case TeSelectionEventType.Toggle:
                case TeSelectionEventType.SetAll:
                // Remove is grouped with the adding events, so while the command is checked even a
                // remove request yields the object instead of clearing it.
                case TeSelectionEventType.Remove:
                    //while the move command is active the selected object is kept as the selection
                    bool pasteCommandActive = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>().GetCommandByName("MoveCmd").Checked;
                    if (pasteCommandActive == true)
                        selectionToReturn.Add(SelectedPDMObject);

                    break;
            }

            return selectionToReturn;
        }

        #endregion

    }
}
