using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.BoostDesign.Tasks
{
    /// <summary>
    /// Task parameter containing the curves for create form using a 2D profile
    /// </summary>
    public class TcCreate2DFormsTaskParam : TcTaskParam
    {
        /// <summary>
        /// The stored key string below differs from the property name; changing it would lose
        /// curves in saved parameters.
        /// </summary>
        private readonly List<TcWireCurve> mProfileCurves;
        private const string PROFILE_CURVES = "mProfileCurves";
        private const string IS_UPDATE_LIST = "IsUpdateFeatureList";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="associatedObjects">PDM objects associated with the task param</param>
        /// <param name="curves">Profile curves Array</param>
        /// <param name="isUpdate">is Update or Create</param>
        public TcCreate2DFormsTaskParam(IEnumerable<TcPDMObject> associatedObjects , IEnumerable<TcWireCurve> curves , bool isUpdate)
            : base(associatedObjects)
        {
            mProfileCurves = new List<TcWireCurve>();
            mProfileCurves.AddRange(curves);
            IsUpdateFeatureList = isUpdate;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="associatedObjects">PDM objects associated with the task param</param>
        /// <param name="isUpdate">is Update or Create</param>
        public TcCreate2DFormsTaskParam(IEnumerable<TcPDMObject> associatedObjects , bool isUpdate)
            : base(associatedObjects)
        {
            // This constructor starts with an empty curve list, so ProfileCurves returns no curves.
            mProfileCurves = new List<TcWireCurve>();
            IsUpdateFeatureList = isUpdate;
        }

        /// <summary>
        /// The template option, contours, datum plane and form data are not serialized or compared,
        /// so they exist only in memory.
        /// </summary>
        public Te2DTemplateCreationOption TemplateCreationOption { get; set; }

        public IEnumerable<TsProfileContour> ProfileContours { get; set; }
        
        public IDatumPlane DatumPlane { get; set; }

        public TsSheetMetalFormData FormData { get; set; }


        /// <summary>
        /// deserialization constructor
        /// </summary>
        /// <param name="container">serialization container</param>
        public TcCreate2DFormsTaskParam(TiSerializationContainer container)
            : base(container)
        {
            mProfileCurves = new List<TcWireCurve>();
            TiSerializableCollection<TcWireCurve> profileCurves = container.GetCollection<TcWireCurve>(PROFILE_CURVES);
            if (profileCurves != null)
                mProfileCurves.AddRange(profileCurves.Where(f => (f != null) && (f.IsDeleted == false)));
            IsUpdateFeatureList =  container.GetBoolean(IS_UPDATE_LIST);
        }

        /// <summary>
        /// Gets the typeguid of the task parameter
        /// </summary>
        public override Guid TypeGuid
        {
            get
            {
                return new Guid("436C3E78-2364-4100-9EA6-704D55ADF161");
            }
        }

        /// <summary>
        /// Gets the current Profile Curves. It should not be changed !!!.
        /// </summary>
        public IEnumerable<TcWireCurve> ProfileCurves
        {
            get
            {
                return mProfileCurves;
            }
        }

        /// <summary>
        /// gets or sets Update flag
        /// </summary>
        public bool IsUpdateFeatureList { 
            get;
            private set;
        }

        /// <summary>
        /// checks for equality
        /// </summary>
        /// <param name="obj">other task param to check for equality</param>
        /// <returns>true / false</returns>
        public override bool Equals(object obj)
        {
            var other = obj as TcCreate2DFormsTaskParam;
            if (other == null)
                return false;

            // The lists are compared as sets of equal length; order is ignored, and duplicates can
            // hide a difference. For example, {a,a,b} and {a,b,b} compare equal.
            if (other.ProfileCurves.Count() != ProfileCurves.Count() ||
                other.ProfileCurves.Except(ProfileCurves).Any())
                return false;
            
            return base.Equals(obj);
        }

        /// <summary>
        /// returns the hashcode for this object.  
        /// </summary>
        /// <returns>the hash code</returns>
        public override int GetHashCode()
        {
            // The base hash alone keeps equal parameters hashing alike, because the curve
            // comparison above ignores order.
            return base.GetHashCode();
        }

        /// <summary>
        /// Serialize the task param
        /// </summary>
        /// <param name="container">the container used for serialization</param>
        public override void TtngSerialize(TiSerializationContainer container)
        {
            base.TtngSerialize(container);
            container.AddValue(PROFILE_CURVES, this.mProfileCurves);
            container.AddValue(IS_UPDATE_LIST, IsUpdateFeatureList);
        }
    }
}
