/*
 * Holds the CAD part objects tied to a problem and returns that one collection both as associated
 * objects, used for highlighting, and as selectable objects, shown in a fixed XYMirrored
 * projection. Callers fill it through CollectAssociatedObjects before the view reads it.
 */
using System.Collections.Generic;
using System.Collections;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ProcessDataModel.Instances.Geometrys.Cad;

namespace Valdano.DradaRio.BoostDesign.CADObjectProvider
{
	public class TcCadPartObjectProvider : TiObjectProvider
	{
		private List<TcPDMObject> mAssociatedObjects;

		public TcCadPartObjectProvider()
		{
			// Created here so both getters return an empty list rather than null when nothing has
			// been collected yet.
			mAssociatedObjects = new List<TcPDMObject>();
		}

		public void CollectAssociatedObjects(IEnumerable<TcPDMObject> associatedObjects)
		{
			if (mAssociatedObjects == null)
			{
				mAssociatedObjects = new List<TcPDMObject>();
			}
			mAssociatedObjects.AddRange(associatedObjects);
		}

		/// <summary>
		/// Returns the field itself, not a copy, so objects collected later also show up through a
		/// reference already handed out; duplicates stay because AddRange does not filter them.
		/// </summary>
		public IEnumerable<TcPDMObject> GetAssociatedObjects()
		{
			return mAssociatedObjects;
		}

		public IEnumerable<TcPDMObject> GetSelectableObjects()
		{
			return mAssociatedObjects;
		}

		public TcProblemViewCustomizer AdditionalDisplayParameters { get; set; }

		public TeViewProjection Orientation
		{
			get { return TeViewProjection.XYMirrored; }
		}

		public object CustomParam { get; set; }

	}
}
