/*
 * Static helpers for property pages and the surrounding UI, several of which look up a registered
 * component through TcComponentRegistry and act only when the looked-up object exists. They set a
 * status message on the active tool, mark property specifications read-only, group selected
 * objects into runs keyed by the type of the first object, find a property context by its
 * PDMObject, toggle the custom panel, queue a task and test whether the current data session holds
 * a TcMfgPart. The methods share no state and can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public static class TcPropertyPageUtility
    {
        /// <summary>
        /// Does nothing when no window is active or the active window has no tool.
        /// </summary>
        public static void UpdateStatusBarMessage(string message)
        {
            TiGraphicsWindow graphicsWindow = TcComponentRegistry.Instance.GetRegisteredComponent<TiWindowManager>().ActiveWindow;
            if(graphicsWindow != null && graphicsWindow.ActiveTool != null)
            {
                graphicsWindow.ActiveTool.SetStatusMessage(message);
            }
        }

        /// <summary>
        /// Changes the specifications in place; an empty dictionary leaves nothing to change.
        /// </summary>
        public static void SetPropertyStatesAsReadOnly(Dictionary<string, TcPropertySpecification> propertyStates)
        {
            if(propertyStates.Count > 0)
            {
                foreach(KeyValuePair<string, TcPropertySpecification> pair in propertyStates)
                {
                    pair.Value.IsReadOnly = true;
                }
            }
        }

        #region RDLP for MultiSel
        /// <summary>
        /// Returns a dictionary with following content.
        /// 1. Key number idicates the position/index of the 2D array in which the object has to be stored.
        /// 2. Value is a list that starts with a pdmObject of the same type as the first pdmObject passed,
        ///  followed by the pdmObjects of a different type that come after it.
        /// </summary>
        public static Dictionary<int, List<TcPDMObject>> SortWrtSelectedObjects(TcPDMObject[] pdmObjects)
        {
            Dictionary<int, List<TcPDMObject>> retVal = new Dictionary<int, List<TcPDMObject>>();

            TcPDMObject pdmObj = null;
            if(pdmObjects != null && pdmObjects.Length != 0)
            {
                pdmObj = pdmObjects[0];
            }

            if(pdmObj == null)
            {
                // A null or empty array gives an empty dictionary, as does a null first element.
                return retVal;
            }

            var typeOfFirstElement = pdmObj.GetType();

            int key = 0;
            List<TcPDMObject> value = null;

            // Each object of exactly the first object's type opens a new list under the next key;
            // GetType equality means derived types count as different. Other objects join the
            // latest list. Example: [A1, B1, B2, A2, C1] with A as the first type gives {0: [A1,
            // B1, B2], 1: [A2, C1]}.
            foreach(var obj in pdmObjects)
            {
                if(obj.GetType() == typeOfFirstElement)
                {
                    value = new List<TcPDMObject>();
                    retVal.Add(key, value);
                    value.Add(obj);
                    key++;
                }
                else
                {
                    if(value != null)
                    {
                        value.Add(obj);
                    }
                }
            }

            return retVal;
        }
        #endregion

        public static TcPropertyContext GetPropertyContext(TcPDMObject pdmObject, IEnumerable<TcPropertyContext> propertyContexts)
        {
            // Null contexts are skipped; the result is the first context whose PDMObject matches,
            // or null when none does.
            return propertyContexts.Where(propertyContext => propertyContext != null).FirstOrDefault(propertyContext => propertyContext.PDMObject == pdmObject);
        }

        public static void SetCustomPanelVisibility(bool isVisible)
        {
            var panelManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiPanelManager>();
            // When the custom panel has no content the call has no effect.
            var panelContent = panelManager.GetPanelContent(TePanelType.Custom);
            if (panelContent != null)
            {
                panelContent.IsVisible = isVisible;
            }
        }
        public static TiTask CreateAndQueueTask(TcTaskTypeIdentification taskTypeIdentification, TcTaskParam taskParam, TiTaskFactory taskFactory)
        {
            // Forwards to the factory with a fixed true as the third argument and returns the task
            // it gives back.
            return taskFactory.CreateAndQueueTask(taskTypeIdentification, taskParam, true);
        }

        public static bool IsGAMSheetmetal()
        {
            bool retVal = false;

            TiDataSession tiDataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;

            if (tiDataSession != null)
            {
                // True only when a current data session exists and its data scope returns a
                // TcMfgPart; with no session the result stays false.
                retVal = tiDataSession.DataScope.GetPDMObject<TcMfgPart>() != null;
            }

            return retVal;
        }
    }
}
