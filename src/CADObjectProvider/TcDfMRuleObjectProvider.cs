/*
 * Provider for design-for-manufacturing rule problems whose objects are gathered but never
 * exposed: both getters build a new empty list on every call, so nothing is highlighted or
 * selectable. Unlike the sibling providers, Orientation is a settable property that starts as
 * XYMirrored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.CADObjectProvider
{
	public class TcDfMRuleObjectProvider : TiObjectProvider
	{
		private List<TcPDMObject> mAssociatedObjects;

		public TcDfMRuleObjectProvider()
		{
			Orientation = TeViewProjection.XYMirrored;
			mAssociatedObjects = new List<TcPDMObject>();
		}

		public Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcProblemViewCustomizer AdditionalDisplayParameters
		{
			get;
			set;
		}

		public void CollectAssociatedObjects(IEnumerable<TcPDMObject> associatedObjects)
		{
			// Except skips objects already held and also collapses duplicates within the input,
			// using default equality; for example, holding {A} and given {A, B, B}, only B is
			// added.
			var createdAssociatedObjects = associatedObjects.Except(mAssociatedObjects);
			mAssociatedObjects.AddRange(createdAssociatedObjects);
		}

		/// <summary>
		/// The defect does not selectable directly
		/// </summary>
		/// <returns>empty list</returns>
		public IEnumerable<TcPDMObject> GetAssociatedObjects()
		{
			return new List<TcPDMObject>();
		}

		public IEnumerable<TcPDMObject> GetSelectableObjects()
		{
			return new List<TcPDMObject>();
		}

		public TeViewProjection Orientation { get; set; }
		public object CustomParam { get; set; }

	}

}
