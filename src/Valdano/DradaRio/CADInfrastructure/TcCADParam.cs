using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BendProcessDataModel.Interfaces;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.CADInfrastructure
{
    /// <summary>
    /// Parameter shared by different classes.
    /// </summary>
    public class TcCADParam : TcTaskParam
    {
        /// <summary>
        /// Backing list for CADFeatureList; every constructor sets it, so it is never null, and an
        /// empty list stands for "no features".
        /// </summary>
        private List<TcCADFeature> mCADFeatList;

        /// <summary>
        /// Constructor of the class to be used for Valdano.DradaRio.BoostDesign.Commands.CreateCornerRelief. 
        /// </summary>
        /// <param name="associatedObjects">List of associated objects for the Valdano.DradaRio.BoostDesign.Commands.CreateCornerRelief task is a list of bends for which relief should be created.</param>
        public TcCADParam(IEnumerable<TcPDMObject> associatedObjects)
            : base(associatedObjects)
        {
            // Each constructor ends with TaskDisplayParameter empty and IsUpdate2DPlane true
            // unless an argument says otherwise, so Equals and the 2D update see the same defaults
            // whichever overload built the object.
            mCADFeatList = new List<TcCADFeature>();
            TaskDisplayParameter = string.Empty;
            IsUpdate2DPlane = true;
        }

        /// <summary>
        /// Constructor without associated objects, for parameters that only carry values.
        /// </summary>
        public TcCADParam()
            : this((IEnumerable<TcPDMObject>)null)
        {
        }

        /// <summary>
        /// Constructor to be used in schneiden usecase
        /// </summary>
        public TcCADParam(IEnumerable<TcPDMObject> associatedObjects, TeCADPartState cadPartState)
            : base(associatedObjects)
        {
            mCADFeatList = new List<TcCADFeature>();
            // CadPartState has only a getter, so this constructor and the container constructor
            // are the only places it can be set; every other overload leaves the enum's default
            // value.
            CadPartState = cadPartState;
            TaskDisplayParameter = string.Empty;
            IsUpdate2DPlane = true;
        }

        /// <summary>
        /// Constructor of the bend extension class
        /// </summary>
        /// <param name="associatedObjects">List of Associated objects, which will be extended.</param>
        /// <param name="bendIndex">Index of the bend rule to be extended.</param>
        public TcCADParam(IEnumerable<TcPDMObject> associatedObjects, int bendIndex)
            : base(associatedObjects)
        {
            FeatureIndex = bendIndex;
            mCADFeatList = new List<TcCADFeature>();
            TaskDisplayParameter = string.Empty;
            IsUpdate2DPlane = true;
        }

        /// <summary>
        /// constructor for use with CAD features.
        /// </summary>
        /// <param name="associatedObjects">list of affected objects</param>
        /// <param name="featList">list of features to be used.</param>
        public TcCADParam(IEnumerable<TcPDMObject> associatedObjects, IEnumerable<TcCADFeature> featList)
            : base(associatedObjects)
        {
            mCADFeatList = new List<TcCADFeature>();
            // The features are copied into a list owned by this instance, so later changes to the
            // caller's sequence do not reach it. A null featList throws here.
            mCADFeatList.AddRange(featList);
            TaskDisplayParameter = string.Empty;
            IsUpdate2DPlane = true;
        }

        /// <summary>
        /// Constructor of the bend extension class
        /// </summary>
        /// <param name="associatedObjects">List of Associated objects, which will be extended.</param>
        /// <param name="bendIndex">Index of the bend rule to be extended</param>
        /// <param name="featList">list of features to be used.</param>
        public TcCADParam(IEnumerable<TcPDMObject> associatedObjects, int bendIndex, IEnumerable<TcCADFeature> featList)
            : base(associatedObjects)
        {
            FeatureIndex = bendIndex;
            mCADFeatList = new List<TcCADFeature>();
            mCADFeatList.AddRange(featList);
            TaskDisplayParameter = string.Empty;
            IsUpdate2DPlane = true;
        }

        /// <summary>
        /// Constructor used in creation of Form.
        /// </summary>
        /// <param name="associatedObjects">List of Associated objects, which will be extended.</param>
        /// <param name="bendIndex">Index of the bend rule to be extended</param>
        /// <param name="isFormFeature">true if form filter.</param>
        public TcCADParam(IEnumerable<TcPDMObject> associatedObjects, int bendIndex, bool isFormFeature)
            : base(associatedObjects)
        {
            FeatureIndex = bendIndex;
            IsFormFeature = isFormFeature;
            mCADFeatList = new List<TcCADFeature>();
            TaskDisplayParameter = string.Empty;
            IsUpdate2DPlane = true;
        }

        /// <summary>
        /// Constructor of the bend extension class
        /// </summary>
        /// <param name="associatedObjects">List of Associated objects, which will be extended.</param>
        /// <param name="bendIndex">Index of the bend rule to be extended.</param>
        /// <param name="displayParameter">Sets the property used for display of the each assigned task per feature.</param>
        public TcCADParam(IEnumerable<TcPDMObject> associatedObjects, int bendIndex, string displayParameter)
            : base(associatedObjects)
        {
            FeatureIndex = bendIndex;
            mCADFeatList = new List<TcCADFeature>();
            TaskDisplayParameter = displayParameter;
            IsUpdate2DPlane = true;
        }

        /// <summary>
        /// Constructor from serialization container.
        /// </summary>
        public TcCADParam(TiSerializationContainer container)
            : base(container)
        {
            // An older or partial container may lack the feature list; falling back to an empty
            // list keeps CADFeatureList non-null after restore.
            TiSerializableCollection<TcCADFeature> tempCadFeatList = container.GetCollection<TcCADFeature>(CAD_FEATURE_LIST);
            if (tempCadFeatList != null)
            {
                mCADFeatList = new List<TcCADFeature>(tempCadFeatList);
            }
            else
            {
                mCADFeatList = new List<TcCADFeature>();
            }

            // The keys read here must match the ones written in TtngSerialize one for one;
            // renaming a constant changes the stored key and stops older data from loading into
            // that property.
            PDMPropertyAngleValue = container.GetObject<TcAngle>(PDM_PROPERTY_ANGLE_VALUE);
            PDMPropertyLengthValue = container.GetObject<TcLength>(PDM_PROPERTY_LENGTH_VALUE);
            PDMPropertyInt32Value = container.GetInt32(PDM_PROPERTY_INT_VALUE);
            PDMPropertyStringValue = container.GetString(PDM_PROPERTY_STRING_VALUE);
            FeatureIndex = container.GetInt32(FEATURE_INDEX);
            FlatteningBarType = container.GetString(FLATTENING_BAR_TYPE);
            MaterialName = container.GetString(MATERIAL_NAME);
            RawMaterialName = container.GetString(RAW_MATERIAL_NAME);
            // RAW_MATERIAL_THICKNESS and RAW_MATERIAL_ID use separate key strings, so each read
            // looks up its own stored entry.
            RawMaterailThickness = container.GetDouble(RAW_MATERIAL_THICKNESS);
            RawMaterialId = container.GetLong(RAW_MATERIAL_ID);
            IsFormFeature = container.GetBoolean(IS_FORM_FEATURE);
            IsPropertyBasedTaskParam = container.GetBoolean(IS_PROPERTY_BASED_TASK_PARAM);
            IsAlternativePresent = container.GetBoolean(IS_ALTERNATIVE_PRESENT);
            ToolListFilterName = container.GetString(TOOL_LIST_FILTER_NAME);
            FormToolType = container.GetString(FORM_TOOL_TYPE);
            TaskDisplayParameter = container.GetString(TASK_DISPLAY_PARAMETER);
            // The state travels as its integer value, so reordering or renumbering TeCADPartState
            // changes how stored parameters are read back.
            CadPartState = (TeCADPartState)container.GetInt32(CAD_PART_STATE);
            IsUpdate2DPlane = container.GetBoolean(UPADETE_2D_PLANE);
        }

        #region public_properties

        /// <summary>
        /// list of cad Features associated with the task parameter.
        /// </summary>
        public IEnumerable<TcCADFeature> CADFeatureList
        {
            // Exposes the owned list as IEnumerable so callers can read but are not offered Add or
            // Remove.
            get
            {
                return mCADFeatList;
            }
        }

        /// <summary>
        /// Length property of the value.
        /// </summary>
        public TcLength PDMPropertyLengthValue { get; set; }
        /// <summary>
        /// Angle property of the value.
        /// </summary>
        public TcAngle PDMPropertyAngleValue { get; set; }
        /// <summary>
        /// Int32 value.
        /// </summary>
        public int PDMPropertyInt32Value { get; set; }

        /// <summary>
        /// Gets or sets the string value
        /// </summary>
        public string PDMPropertyStringValue { get; set; }

        /// <summary>
        /// Gets or sets the Feature Index
        /// </summary>
        public int FeatureIndex { get; set; }

        /// <summary>
        /// Gets or sets the flattening bar type
        /// </summary>
        public string FlatteningBarType { get; set; }

        /// <summary>
        /// Gets or sets the material name used to assign schneiden tasks like Bend, punching forming etc
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// Gets or sets the raw material name.
        /// </summary>
        public string RawMaterialName { get; set; }

        /// <summary>
        /// Gets or sets the raw material thickness.
        /// </summary>
        public double RawMaterailThickness { get; set; }

        /// <summary>
        /// Gets or sets the raw material id.
        /// </summary>
        public long RawMaterialId { get; set; }

        /// <summary>
        /// Gets or sets whether input feature is a form feature.
        /// </summary>
        public bool IsFormFeature { get; set; }

        /// <summary>
        /// Be default false to use CAD developed length value false and to use material name true.
        /// </summary>
        public bool IsPropertyBasedTaskParam { get; set; }

        /// <summary>
        /// Gets or sets whether to consider Alternative values when generating costing as well as for bend values
        /// </summary>
        public bool IsAlternativePresent { get; set; }

        /// <summary>
        /// Gets or sets the tool list filter name
        /// </summary>

        public string ToolListFilterName { get; set; }

        /// <summary>
        /// Gets or sets form tool type (embossing type or selection of planar or rib)
        /// </summary>
        public string FormToolType { get; set; }

        /// <summary>
        /// Gets or sets the Parameter which needs to be used for displayed in assigned tasks list. 
        /// </summary>
        public string TaskDisplayParameter { get; set; }

        /// <summary>
        /// Gets or sets the State of the CAD part
        /// </summary>
        public TeCADPartState CadPartState { get; }

        /// <summary>
        /// IsUpdate2DPlane is used to update the 2D information (Flatteing representation and CAD sketch) for Bend, Forming ,punching tasks during assign and extend
        /// </summary>
        public bool IsUpdate2DPlane { get; set; }
        #endregion public_properties

        /// <inheridoc />
        public override bool Equals(object obj)
        {
            // Equality looks only at FeatureIndex, CadPartState and TaskDisplayParameter;
            // associated objects, features, material data and the PDM values are ignored.
            TcCADParam targetObj = obj as TcCADParam;
            if (null == targetObj)
            {
                return false;
            }
            bool result = (FeatureIndex == targetObj.FeatureIndex) && (CadPartState == targetObj.CadPartState);
            // The display text is compared only when both sides have one; if either is null it
            // does not affect the result, so a null text matches any text.
            if (result && null != targetObj.TaskDisplayParameter && null != TaskDisplayParameter)
            {
                result = targetObj.TaskDisplayParameter.Equals(TaskDisplayParameter);
            }
            return result;
        }

        /// <inheridoc />
        public override int GetHashCode()
        {
            // Equals is overridden but the hash is left to the base class, so objects that compare
            // equal here may still hash differently in dictionaries or sets.
            return base.GetHashCode();
        }

        /// <inheridoc />
        public override System.Guid TypeGuid
        {
            // This identifier is written with the serialized data to pick the type on restore;
            // changing it stops existing data from mapping back to TcCADParam.
            get { return new System.Guid("A174AF2C-DD4E-4EC6-B20D-42B8CF485A04"); }
        }

        /// <inheridoc />
        public override void TtngSerialize(TiSerializationContainer container)
        {
            // The base class writes its part first; the container constructor reads it in the same
            // order through base(container).
            base.TtngSerialize(container);

            container.AddValue(CAD_FEATURE_LIST, mCADFeatList);
            container.AddValue(PDM_PROPERTY_LENGTH_VALUE, PDMPropertyLengthValue);
            container.AddValue(PDM_PROPERTY_ANGLE_VALUE, PDMPropertyAngleValue);
            container.AddValue(PDM_PROPERTY_INT_VALUE, PDMPropertyInt32Value);
            container.AddValue(PDM_PROPERTY_STRING_VALUE, PDMPropertyStringValue);
            container.AddValue(FEATURE_INDEX, FeatureIndex);
            container.AddValue(FLATTENING_BAR_TYPE, FlatteningBarType);
            container.AddValue(MATERIAL_NAME, MaterialName);
            container.AddValue(RAW_MATERIAL_NAME, RawMaterialName);
            container.AddValue(RAW_MATERIAL_THICKNESS, RawMaterailThickness);
            container.AddValue(RAW_MATERIAL_ID, RawMaterialId);
            container.AddValue(IS_FORM_FEATURE, IsFormFeature);
            container.AddValue(IS_PROPERTY_BASED_TASK_PARAM, IsPropertyBasedTaskParam);
            container.AddValue(IS_ALTERNATIVE_PRESENT, IsAlternativePresent);
            container.AddValue(TOOL_LIST_FILTER_NAME, ToolListFilterName);
            container.AddValue(FORM_TOOL_TYPE, FormToolType);
            container.AddValue(TASK_DISPLAY_PARAMETER, TaskDisplayParameter);
            // Written as an int to match the GetInt32 read in the container constructor.
            container.AddValue(CAD_PART_STATE, (int)CadPartState);
            container.AddValue(UPADETE_2D_PLANE, IsUpdate2DPlane);
        }

        /// <summary>
        /// These strings are the stored key names; they are part of the saved data format and must
        /// stay stable.
        /// </summary>
        private const string PDM_PROPERTY_INT_VALUE = "PDMPropertyIntValue";
        private const string CAD_FEATURE_LIST = "CADFeatureList";
        private const string PDM_PROPERTY_VALUE_TYPE = "PDMPropertyValueType";
        private const string PDM_PROPERTY_ANGLE_VALUE = "PDMPropertyAngleValue";
        private const string PDM_PROPERTY_LENGTH_VALUE = "PDMPropertyLengthValue";
        private const string PDM_PROPERTY_STRING_VALUE = "PDMPropertyStringValue";
        private const string FEATURE_INDEX = "FeatureIndex";
        private const string FLATTENING_BAR_TYPE = "FlatteningBarType";
        private const string MATERIAL_NAME = "MaterialName";
        private const string RAW_MATERIAL_NAME = "RawMaterialName";
        private const string RAW_MATERIAL_THICKNESS = "MaterialThickness";
        private const string RAW_MATERIAL_ID = "RawMaterialId";
        private const string IS_FORM_FEATURE = "IsFormFeature";
        private const string IS_PROPERTY_BASED_TASK_PARAM = "IsPropertyBasedTaskParam";
        private const string IS_ALTERNATIVE_PRESENT = "IsAlternativePresent";
        private const string TOOL_LIST_FILTER_NAME = "ToolListFilterName";
        private const string FORM_TOOL_TYPE = "FormToolType";
        private const string TASK_DISPLAY_PARAMETER = "TaskDisplayParameter";
        private const string CAD_PART_STATE = "CadPartState";
        private const string UPADETE_2D_PLANE = "IsUpdate2DPlane";
    }
}
