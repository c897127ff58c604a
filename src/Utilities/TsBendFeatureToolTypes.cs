/*
 * Pairs an upper and a lower tool type string and collects the CAD bend features that use that
 * pair. Equality through ==, != and Equals compares only the two strings, so values with different
 * feature lists still count as equal. The list is a reference held by the struct, so copies of one
 * value share it and see each other's additions.
 */
using System.Collections.Generic;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public struct TsBendFeatureToolTypes
    {
        private string mUpperToolType;
        private string mLowerToolType;
        private List<TcCADBendFeature> mAssociatedBendFeatures;

        /// <summary>
        /// Only this constructor creates the feature list; a default instance has none.
        /// </summary>
        public TsBendFeatureToolTypes(string upperToolType, string lowerToolType)
            : this()
        {
            UpperToolType = upperToolType;
            LowerToolType = lowerToolType;
            mAssociatedBendFeatures = new List<TcCADBendFeature>();
        }

        public static bool operator ==(TsBendFeatureToolTypes a, TsBendFeatureToolTypes b)
        {
            bool eqaulFlag = false;
            // String == compares contents, so two null tool types also match.
            if (a.UpperToolType == b.UpperToolType && a.LowerToolType == b.LowerToolType)
            {
                eqaulFlag = true;
            }
            return eqaulFlag;
        }

        public static bool operator !=(TsBendFeatureToolTypes a, TsBendFeatureToolTypes b)
        {
            return !(a == b);
        }

        public string UpperToolType { get => mUpperToolType; private set => mUpperToolType = value; }

        public string LowerToolType { get => mLowerToolType; private set => mLowerToolType = value; }

        public IEnumerable<TcCADBendFeature> AssociatedBendFeatures
        {
            get { return mAssociatedBendFeatures; }
        }

        public void AddBendFeature(TcCADBendFeature cadBendFeature)
        {
            // A feature that Contains already finds by its own equality is not added a second
            // time.
            if (!mAssociatedBendFeatures.Contains(cadBendFeature))
            {
                mAssociatedBendFeatures.Add(cadBendFeature);
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TsBendFeatureToolTypes))
            {
                return false;
            }
            TsBendFeatureToolTypes checkedObj = (TsBendFeatureToolTypes)obj;
            return this == checkedObj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
