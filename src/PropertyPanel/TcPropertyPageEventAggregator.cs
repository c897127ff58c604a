/*
 * Merges the per-object OnSetValue events of the property page manager into one event for the
 * whole selection. Each event contributes the first object it carries. Once as many events have
 * arrived as objects are selected, the stored handler receives a single event with all gathered
 * objects and the buffer resets. Cleanup must be called to detach from the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel
{
	public class TcPropertyPageEventAggregator
	{
		private readonly EventHandler<TcPropertyChangedEventArgs> mEventHandler;
		private readonly List<TcPDMObject> mPdmObjects;
		private readonly TiPropertyPageManager mPropertyPageManager;
		private readonly TiSelectionManager mSelectionManager;
		private int mEventIndex;

        public TcPropertyPageEventAggregator(TiPropertyPageManager propertyPageManager, TiSelectionManager selectionManager, EventHandler<TcPropertyChangedEventArgs> setEventHandler)
        {
            mPdmObjects = new List<TcPDMObject>();
            mPropertyPageManager = propertyPageManager;
            mSelectionManager = selectionManager;
            mEventHandler = setEventHandler;
            mPropertyPageManager.OnSetValue += OnSetValue;
        }

        public void Cleanup()
        {
            mPropertyPageManager.OnSetValue -= OnSetValue;
        }

        private void OnSetValue(object sender, TcPropertyChangedEventArgs e)
        {
            mPdmObjects.Add(e.PDMObjects.First());
            // With three selected objects, the first two events raise mEventIndex to 1 and then 2;
            // on the third, 2 < 2 fails and the merged event fires. With zero or one selected
            // object, every event fires at once.
            if (mEventIndex < mSelectionManager.GetSelectedObjects().Count() - 1)
            {
                mEventIndex++;
            }
            else
            {
                // Property info, new value and component come from the last event only.
                mEventHandler(mPropertyPageManager, new TcPropertyChangedEventArgs(mPdmObjects, e.PropertyInfo, e.NewValue, e.Component));
                mPdmObjects.Clear();
                mEventIndex = 0;
            }
        }
    }
}
