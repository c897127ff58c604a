using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
	public struct TsBendToolGroup
	{
		/// <summary>
		/// Copies of this struct share one list, so tool types added through a copy show in every
		/// copy. A default instance has no list, and AddBendToolTypes then throws.
		/// </summary>
		private List<TsBendFeatureToolTypes> mBendToolTypes;

		public TsBendToolGroup(string upperToolGroup, string lowerToolGroup) : this()
		{
			this.UpperToolGroup = upperToolGroup;
			this.LowerToolGroup = lowerToolGroup;
			this.mBendToolTypes = new List<TsBendFeatureToolTypes>();
		}

		/// <summary>
		/// Comparator to compare to instances of this type.
		/// </summary>
		public static bool operator ==(TsBendToolGroup a, TsBendToolGroup b)
		{
			bool areGroupsEqual = false;

			// Only the two group names decide equality, compared ordinally and case-sensitively.
			// The tool types held are ignored.
			if (a.UpperToolGroup == b.UpperToolGroup && a.LowerToolGroup == b.LowerToolGroup)
			{
				areGroupsEqual = true;
			}

			return areGroupsEqual;
		}

		/// <summary>
		/// Not equal comparator.
		/// </summary>
		public static bool operator !=(TsBendToolGroup a, TsBendToolGroup b)
		{
			bool areGroupsNotEqual = !(a == b);

			return areGroupsNotEqual;
		}

		public void AddBendToolTypes(TsBendFeatureToolTypes bendToolTypes)
		{
			if (!this.mBendToolTypes.Contains(bendToolTypes))
			{
				this.mBendToolTypes.Add(bendToolTypes);
			}
			else
			{
				// Merge new tool type into the existing one
				var oldBendToolType = this.mBendToolTypes.Where(mbtt => mbtt == bendToolTypes).Single();
				// Only missing features are added, so merging the same tool type twice leaves its
				// features unchanged.
				foreach (var bendFeature in bendToolTypes.AssociatedBendFeatures)
				{
					if (!oldBendToolType.AssociatedBendFeatures.Contains(bendFeature))
					{
						oldBendToolType.AddBendFeature(bendFeature);
					}
				}
			}
		}

		public string UpperToolGroup { get; private set; }

		public string LowerToolGroup { get; private set; }

		public IEnumerable<TsBendFeatureToolTypes> BendToolTypes
		{
			get
			{
				return this.mBendToolTypes;
			}
		}

		/// <summary>
		/// Compares to instances of this type.
		/// </summary>
		/// <param name="obj">This type instance to compare with.</param>
		public override bool Equals(Object obj)
		{
			bool areEqual = false;
			// Null or an object of another type throws on this cast instead of returning false.
			TsBendToolGroup toolGrp = (TsBendToolGroup)obj;

			if (this == toolGrp)
			{
				areEqual = true;
			}

			return areEqual;
		}

		/// <summary>
		/// Returns the hash code of this instance of this type.
		/// </summary>
		public override int GetHashCode()
		{
			int upperHash = this.UpperToolGroup == null ? 0 : this.UpperToolGroup.GetHashCode();
			int lowerHash = this.LowerToolGroup == null ? 0 : this.LowerToolGroup.GetHashCode();
			return unchecked((upperHash * 397) ^ lowerHash);
		}
	}
}
