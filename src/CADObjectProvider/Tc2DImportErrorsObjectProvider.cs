using System.Collections.Generic;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.ProcessDataModel;


namespace Valdano.DradaRio.BoostDesign.CADObjectProvider
{
	public class Tc2DImportErrorsObjectProvider : TiObjectProvider
	{
		/// <summary>
		/// Stays null until the first collect call, so the getters return null before then.
		/// </summary>
		private List<TcPDMObject> mAssociatedObjects;

		public Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcProblemViewCustomizer AdditionalDisplayParameters
		{
			get; set;
		}
		public TeViewProjection Orientation
		{
			get { return TeViewProjection.XYMirrored; }
		}
		
		/// <summary>
		/// Collects the associated objects.
		/// </summary>
		/// <param name="associatedObjects">The associated objects.</param>
		public void CollectAssociatedObjects(IEnumerable<TcPDMObject> associatedObjects)
		{
			if (mAssociatedObjects == null)
			{
				mAssociatedObjects = new List<TcPDMObject>();
			}
			// Objects are appended without removing duplicates.
			mAssociatedObjects.AddRange(associatedObjects);
		}

		/// <summary>
		/// Gets the objects associated with the problem.
		/// </summary>
		/// <remarks>
		/// Note that this object collection is separate from the objects returned by <see cref="TiObjectProvider.GetSelectableObjects"/>. 
		/// It is used by the ProblemView to highlight if a corresponding problem is selected.
		/// </remarks>
		public IEnumerable<TcPDMObject> GetAssociatedObjects()
		{
			return mAssociatedObjects;
		}

		/// <summary>
		/// Gets all objects that are selectable.
		/// </summary>
		public IEnumerable<TcPDMObject> GetSelectableObjects()
		{
			return mAssociatedObjects;
		}

		/// <summary>
		/// Gets or sets the custom param.
		/// </summary>
		public object CustomParam { get; set; }
	}


}
