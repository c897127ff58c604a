using System;
using System.Collections.Generic;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.Common.TtngSerializerInterface;

namespace Valdano.DradaRio.BoostDesign.Tasks
{
    /// <summary>
    /// Task parameter containing the cad feature list
    /// </summary>
    public class TcCADToolTypesTaskParam : TcTaskParam
    {
        /// <summary>
        /// Holds its own copy of the features passed in, so later changes to the caller's sequence
        /// do not reach this parameter.
        /// </summary>
        private readonly List<TcCADFeature> mCADFeatList;
        /// <summary>
        /// These key strings are the stored names of the values; renaming one makes previously
        /// saved parameters read back without that value.
        /// </summary>
        private const string FEATURE_INDEX = "FeatureIndex";
        private const string TOOL_LIST_FILTER_NAME = "ToolListFilterName";
        private const string UNFOLD_STRATEGY_TYPE = "UnfoldStrategy";
        private const string TASK_DISPLAY_PARAMETER = "TaskDisplayParameter";
        private const string CAD_FEATURE_LIST = "CADFeatureList";
        private const string UPPER_TOOL_TYPE = "UpperToolType";
        private const string LOWER_TOOL_TYPE = "LowerToolType";
        private const string UPPER_TOOL_CATEGORY = "UpperToolCategory";
        private const string LOWER_TOOL_CATEGORY = "LowerToolCategory";
        private const string PDM_PROPERTY_VALUE_TYPE = "PDMPropertyValueType";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="associatedObjects">PDM objects associated with the task param</param>
        /// <param name="bendIndex">currently active bend</param>
        /// <param name="featList">current list of cad features</param>
        /// <param name="upperToolType">user selected upper tool type</param>
        /// <param name="lowerToolType">user selected lower tool type</param>
        public TcCADToolTypesTaskParam(IEnumerable<TcPDMObject> associatedObjects, int bendIndex, IEnumerable<TcCADFeature> featList, string upperToolType, string lowerToolType)
            : base(associatedObjects)
        {
            this.FeatureIndex = bendIndex;
            this.mCADFeatList = new List<TcCADFeature>();
            this.mCADFeatList.AddRange(featList);
            // This constructor leaves the category and filter name null and the unfold strategy at
            // the enum's first value.
            this.TaskDisplayParameter = string.Empty;
            UpperToolType = upperToolType;
            LowerToolType = lowerToolType;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="associatedObjects">PDM objects associated with the task param</param>
        /// <param name="featList">current list of cad features</param>
        public TcCADToolTypesTaskParam(IEnumerable<TcPDMObject> associatedObjects, IEnumerable<TcCADFeature> featList)
            : base(associatedObjects)
        {
            // Only the feature list and display text are set here; the bend index stays 0 and the
            // tool types stay null.
            this.mCADFeatList = new List<TcCADFeature>();
            this.mCADFeatList.AddRange(featList);
            this.TaskDisplayParameter = string.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="associatedObjects">PDM objects associated with the task param</param>
        /// <param name="featList">current list of cad features</param>
        /// <param name="unfoldStrategyType">unfolding strategy type</param>
        public TcCADToolTypesTaskParam(IEnumerable<TcPDMObject> associatedObjects, IEnumerable<TcCADFeature> featList, TeUnfoldStrategyType unfoldStrategyType)
            : base(associatedObjects)
        {
            // The display parameter is not set here and stays null, unlike the other constructors,
            // which set it to an empty string.
            this.mCADFeatList = new List<TcCADFeature>();
            this.mCADFeatList.AddRange(featList);
            this.UnfoldStrategy = unfoldStrategyType;
        }

        /// <summary>
        /// deserialization constructor
        /// </summary>
        /// <param name="container">serialization container</param>
        public TcCADToolTypesTaskParam(TiSerializationContainer container)
            : base(container)
        {
            // A stored parameter may have no feature list, so null is turned into an empty list
            // rather than kept.
            var  featureList  = container.GetCollection<TcCADFeature>(CAD_FEATURE_LIST);

            mCADFeatList = featureList != null ? new List<TcCADFeature>(featureList) : new List<TcCADFeature>();
            this.FeatureIndex   = container.GetInt32(FEATURE_INDEX);
            ToolListFilterName  = container.GetString(TOOL_LIST_FILTER_NAME);
            TaskDisplayParameter = container.GetString(TASK_DISPLAY_PARAMETER);
            UpperToolType = container.GetString(UPPER_TOOL_TYPE);
            LowerToolType = container.GetString(LOWER_TOOL_TYPE);
            UpperToolCategory = container.GetString(UPPER_TOOL_CATEGORY);
            LowerToolCategory = container.GetString(LOWER_TOOL_CATEGORY);
            PDMPropertyValueType = container.GetString(PDM_PROPERTY_VALUE_TYPE);
            // The unfold strategy is stored as its enum name, not its number, so reordering the
            // enum does not change what is read back.
            var strategyTypeString = container.GetString(UNFOLD_STRATEGY_TYPE);

            // When no strategy name was stored, EachSingleArea is used; a name that no longer
            // matches a member makes Enum.Parse throw.
            var strategyType = TeUnfoldStrategyType.EachSingleArea;
            if(!string.IsNullOrEmpty(strategyTypeString))
            {
                strategyType = (TeUnfoldStrategyType)Enum.Parse(typeof(TeUnfoldStrategyType), strategyTypeString);
            }

            UnfoldStrategy = strategyType;
        }
        /// <summary>
        /// Gets the typeguid of the task parameter
        /// </summary>
        public override Guid TypeGuid
        {
            get
            {
                // This fixed identifier names the parameter type for serialization and must stay
                // the same across builds.
                return new Guid("967EE524-DAC6-4005-8FDD-FB0F632A875A");
            }
        }

        /// <summary>
        /// Gets the current cad feature list.  It should not be changed!!!
        /// </summary>
        public IEnumerable<TcCADFeature> CADFeatureList
        {
            get
            {
                // The internal list is handed out as is, so a caller that casts it back to a list
                // could change this parameter's state.
                return mCADFeatList;
            }
        }

        /// <summary>
        /// Gets or set PDM value type :  Material or Thickness of the part
        /// </summary>
        public string PDMPropertyValueType { get; set; }

        /// <summary>
        /// gets or set the bend index
        /// </summary>
        public int FeatureIndex { get; set; }

        /// <summary>
        /// Gets or sets the unfolding strategy type
        /// </summary>
        public TeUnfoldStrategyType UnfoldStrategy { get; set; }

        /// <summary>
        /// gets or sets the tool list filter name
        /// </summary>
        public string ToolListFilterName { get; set; }

        /// <summary>
        /// gets or sets the task display parameter
        /// </summary>
        public string TaskDisplayParameter { get; set; }


        /// <summary>
        /// gets or sets the selected upper tool type
        /// </summary>
        public string UpperToolType { get; set; }

        /// <summary>
        /// gets or sets the selected lower tool type
        /// </summary>
        public string LowerToolType { get; set; }

        /// <summary>
        /// gets or sets the upper tool category ( series)
        /// </summary>
        public string UpperToolCategory { get; set; }


        /// <summary>
        /// gets or sets the lower tool category ( series)
        /// </summary>
        public string LowerToolCategory { get; set; }

        /// <summary>
        /// checks for equality
        /// </summary>
        /// <param name="obj">other task param to check for equality</param>
        /// <returns>true / false</returns>
        public override bool Equals(object obj)
        {
            TcCADToolTypesTaskParam other = obj as TcCADToolTypesTaskParam;
            if (other == null)
                return false;

            // Equality compares the bend index and the four tool strings, then defers to the base;
            // the feature list, filter name, display text, unfold strategy and value type are not
            // compared.
            if (FeatureIndex != other.FeatureIndex)
                return false;

            if (UpperToolType != other.UpperToolType || LowerToolType != other.LowerToolType ||
                LowerToolCategory != other.LowerToolCategory || UpperToolCategory != other.UpperToolCategory)
                return false;
            
            return base.Equals(obj);
        }

        /// <summary>
        /// returns the hashcode for this object.  
        /// </summary>
        /// <returns>the hash code</returns>
        public override int GetHashCode()
        {
            // Only the base hash is used, so two parameters that differ only in the fields
            // compared above share a hash code, which keeps equal objects hashing alike.
            return base.GetHashCode();
        }
       

        /// <summary>
        /// Serialize the task param
        /// </summary>
        /// <param name="container">the container used for serialization</param>
        public override void TtngSerialize(TiSerializationContainer container)
        {
            base.TtngSerialize(container);
            container.AddValue(CAD_FEATURE_LIST, this.mCADFeatList);
            container.AddValue(TOOL_LIST_FILTER_NAME, ToolListFilterName);
            container.AddValue(TASK_DISPLAY_PARAMETER, TaskDisplayParameter);
            container.AddValue(FEATURE_INDEX, FeatureIndex);
            container.AddValue(UPPER_TOOL_TYPE, UpperToolType);
            container.AddValue(LOWER_TOOL_TYPE, LowerToolType);
            container.AddValue(UPPER_TOOL_CATEGORY, UpperToolCategory);
            container.AddValue(LOWER_TOOL_CATEGORY, LowerToolCategory);
            container.AddValue(PDM_PROPERTY_VALUE_TYPE, PDMPropertyValueType);
            // Saved as a name to match the Enum.Parse read in the deserialization constructor.
            container.AddValue(UNFOLD_STRATEGY_TYPE, UnfoldStrategy.ToString());
        }
    }
}
