/*
 * Finds the property page handler for a PDM object by its runtime type and records the object on
 * the handler it returns. The exact type is looked up first, then its direct base type only.
 * Handlers are created once per locator and shared, so bend and form features get the same
 * instance.
 */
using System;
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.BoostDesign.PropertyPanel.Handlers;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.AppFW.UIFramework;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel
{
    internal class TcPropertyPageHandlerLocator
    {
        private readonly Dictionary<Type, TiPropertyPageHandler> mMapHandler = new Dictionary<Type, TiPropertyPageHandler>();

        public TcPropertyPageHandlerLocator(TiInteractionResourceManager irm, TiTaskFactory taskFactory)
        {
            TcCadPartPropertyHandler cadPartPropertyHandler = new TcCadPartPropertyHandler(irm, taskFactory);
            TcApplicationPropertyHandler applicationPropertyHandler = new TcApplicationPropertyHandler(irm, taskFactory);
            TcCadFeaturePropertyHandler cadFeaturePropertyHandler = new TcCadFeaturePropertyHandler(irm, taskFactory);

            mMapHandler.Add(typeof(TcCADPart), cadPartPropertyHandler);
            mMapHandler.Add(typeof(TcPDMAppSettingObject), applicationPropertyHandler);
            mMapHandler.Add(typeof(TcCADBendFeature), cadFeaturePropertyHandler);
            mMapHandler.Add(typeof (TcCADFormFeature), cadFeaturePropertyHandler);
        }

        public TiPropertyPageHandler GetPropertyPageHandler(TcPDMObject pdmObject)
        {
            TiPropertyPageHandler handler;

            Type type = pdmObject.GetType();

            // TryGetValue leaves handler null on a miss; a null pdmObject already throws at
            // GetType above.
            mMapHandler.TryGetValue(type, out handler);
            if (handler != null)
            {
                // Because the handler is shared, this overwrites the object set by any earlier
                // lookup.
                handler.SelectedPdmObject = pdmObject;
                return handler;
            }

            // This goes only one level up, so a type derived two levels below a mapped type finds
            // nothing and null is returned.
            mMapHandler.TryGetValue(type.BaseType, out handler);
            if (handler != null)
                handler.SelectedPdmObject = pdmObject;
            return handler;
        }
    }
}
