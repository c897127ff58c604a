/*
 * Turns a selection into what the property grid shows. GetPDMToSelect filters a multi-selection by
 * type name and flags mixed selections. GetCustomDescriptors groups objects through
 * TcPropertyPageUtility and pairs each group with the property contexts its objects resolve to.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.AppFW.UIFramework;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel
{
    internal static class TcPropertyPageSelectionHelper
    {
        /// <summary>
        /// Get PDM objects to select any given selected objects (supports multi select)
        /// </summary>
        /// <param name="selectedObjects">Objects of selection</param>
        /// <param name="isHeterogeneous">Is objects mixed</param>
        /// <returns>PDM objects to select</returns>
        public static IEnumerable<TcPDMObject> GetPDMToSelect(IEnumerable<TcPDMObject> selectedObjects,
                                                              out bool isHeterogeneous)
        {
            isHeterogeneous = false;

            int count = selectedObjects.Count();

            var pdmObjectsToSelect = new List<TcPDMObject>(count);
            var firstPdmObject = selectedObjects.FirstOrDefault();

            // A single selection is returned as is, even when that element is null; an empty
            // selection skips the loop and returns an empty list.
            if (count == 1)
            {
                pdmObjectsToSelect.Add(firstPdmObject);
            }
            else
            {
                // For more than one object the first element must be non-null, since each
                // comparison reads its type.
                foreach (var selectedObject in selectedObjects)
                {
                    if (selectedObject == null)
                        continue;

                    // Stop selection for heterogeneous objects
                    if (string.Compare(selectedObject.GetType().Name, firstPdmObject.GetType().Name, true,
                                CultureInfo.CurrentCulture) != 0)
                    {
                        // Names are compared case-insensitively and without namespace. On a
                        // mismatch the list restarts with the mismatched object, and later objects
                        // matching the first type are appended again: for A1, B1, A2 the result is
                        // B1, A2 with isHeterogeneous true.
                        pdmObjectsToSelect.Clear();
                        isHeterogeneous = true;
                    }

                    pdmObjectsToSelect.Add(selectedObject);
                }                
            }
            return pdmObjectsToSelect;
        }

        /// <summary>
        /// Get custom descriptors according to given selected object
        /// </summary>
        /// <param name="pdmObjects">PDM Objects</param>
        /// <param name="propertyContexts">Configured Property Contexts</param>
        /// <returns>Descriptors</returns>
        public static TcPDMObjectTypeDescriptor[] GetCustomDescriptors(TcPDMObject[] pdmObjects,
                                                                       IEnumerable<TcPropertyContext> propertyContexts)
        {
            var sortedPdmObjects = TcPropertyPageUtility.SortWrtSelectedObjects(pdmObjects);

            int index = 0;
            // One descriptor per group returned by SortWrtSelectedObjects, filled in the order
            // that result yields its groups.
            var descriptor = new TcPDMObjectTypeDescriptor[sortedPdmObjects.Count];


            foreach (var sortedTypes in sortedPdmObjects)
            {
                var pdmObjectType = sortedTypes.Value;
                var contexts = new List<TcPropertyContext>();
                foreach (var pdmObject in pdmObjectType)
                {
                    TcPropertyContext customProperty =
                        TcPropertyPageUtility.GetPropertyContext(pdmObject, propertyContexts);

                    // Objects without a matching context are skipped, so a descriptor can hold
                    // fewer contexts than objects.
                    if (customProperty != null)
                        contexts.Add(customProperty);
                }

                descriptor[index] = new TcPDMObjectTypeDescriptor(pdmObjectType.ToArray(), contexts.ToArray());
                index++;
            }

            return descriptor;
        }
    }
}
