/*
 * Builds the property-page context for an application-settings selection. The constructor
 * snapshots the selected objects. ShowPropertyof takes the first of them and refills the shared
 * application-settings map from TcPropertyStateContainer with one visible specification per custom
 * property name, then wraps that map together with the object. When the first selected object is
 * not an application-settings object, the context carries the selection with empty object and map
 * lists.
 */
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using System.Linq;
using Valdano.DradaRio.AppFW.UIFramework;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.ShowStrategy
{
    /// <summary>
    /// Strategy for show property
    /// </summary>
    internal class TcApplicationShowPropertyStrategy : TcShowValueStrategy
    {
        private readonly List<TcPDMObject> mSelectedDocObjCollection;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="irm">IRM</param>
        /// <param name="taskFactory">TaskFactory</param>
        /// <param name="selectedDocObjCollection">Selected objects</param>
        public TcApplicationShowPropertyStrategy(TiInteractionResourceManager irm, TiTaskFactory taskFactory, IEnumerable<TcPDMObject> selectedDocObjCollection) : base(irm, taskFactory)
        {
            // Enumerates the given sequence once into a new list, so later calls work on the
            // selection as it was at construction.
            this.mSelectedDocObjCollection = selectedDocObjCollection.ToList();
        }

        /// <summary>
        /// Show property
        /// </summary>
        /// <param name="pdmObject">Object to show</param>
        /// <returns>Context with property descriptions</returns>
        public override TsPropertyPageContext ShowPropertyof(TcPDMObject pdmObject)
        {
            var objects = new List<TcPDMObject>();
            var propertyCollections = new List<Dictionary<string, TcPropertySpecification>>();
            // Only the first stored selection decides what is shown; an empty selection or an
            // object of any other type yields null here.
            var applicationSettingsObject = this.mSelectedDocObjCollection.FirstOrDefault() as TcPDMAppSettingObject;

            if (applicationSettingsObject != null)
            {
                Dictionary<string, TcPropertySpecification> mapOfPropertyPage =
                    TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.cApplicationSettingsPropertiesContext);

                // GetMapOf returns the container's own dictionary, not a copy, so this clear
                // removes the previous call's entries for every holder of that map and lets the
                // Add calls below start from an empty map.
                mapOfPropertyPage.Clear();

                var propertyNamesEnumerator = applicationSettingsObject.GetAllCustomProperties().GetPropertyNamesEnumerator();
                while (propertyNamesEnumerator.MoveNext())
                {
                    string propertyName = propertyNamesEnumerator.Current;
                    // Dictionary.Add throws ArgumentException if the enumerator yields the same
                    // name twice; the false argument is the read-only flag, which Initialize in
                    // TcPropertyStateContainer passes by name as readOnly.
                    mapOfPropertyPage.Add(propertyName, new TcPropertySpecification(propertyName, false));
                    mapOfPropertyPage[propertyName].Visibility = true;
                }

                objects.Add(applicationSettingsObject);
                propertyCollections.Add(mapOfPropertyPage);
            }

            return new TsPropertyPageContext(this.mSelectedDocObjCollection, objects, propertyCollections);
        }
    }
}
