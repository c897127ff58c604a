/*
 * Holds the objects tied to an unfold problem and returns that one list both as associated objects
 * and as selectable objects, with a fixed XYMirrored orientation.
 */
using System.Collections.Generic;
using System.Collections;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ProcessDataModel.Instances.Geometrys.ThreeD;


namespace Valdano.DradaRio.BoostDesign.CADObjectProvider
{
	public class TcUnfoldProblemObjectProvider : TiObjectProvider
	{
		private List<TcPDMObject> mAssociatedObjects;

		public TcUnfoldProblemObjectProvider()
		{
			mAssociatedObjects = new List<TcPDMObject>();
		}

		public void CollectAssociatedObjects(IEnumerable<TcPDMObject> associatedObjects)
		{
			if (mAssociatedObjects == null)
			{
				mAssociatedObjects = new List<TcPDMObject>();
			}
			// Appends without any duplicate check, so passing the same objects twice lists them
			// twice.
			mAssociatedObjects.AddRange(associatedObjects);
		}

		public IEnumerable<TcPDMObject> GetAssociatedObjects()
		{
			// Returns the live list; since the constructor always creates it, neither getter
			// yields null.
			return mAssociatedObjects;
		}

		public IEnumerable<TcPDMObject> GetSelectableObjects()
		{
			return mAssociatedObjects;
		}

		public Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcProblemViewCustomizer AdditionalDisplayParameters
		{
			get;
			set;
		}

		public TeViewProjection Orientation
		{
			get { return TeViewProjection.XYMirrored; }
		}

		public object CustomParam { get; set; }
	}
}
