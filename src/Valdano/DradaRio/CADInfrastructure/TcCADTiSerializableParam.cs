using System;
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.BendProcessDataModel.Interfaces;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.CADInfrastructure
{
    /// <summary>
    /// Class to transfer CAD or any TiSerializable info over TcTaskParam
    /// </summary>
    /// <typeparam name="T"> T implements TiSerializable </typeparam>
    public class TcCADTiSerializableParam<T> : TcCADParam
        where T : TiSerializable
    {
        /// <summary>
        /// Key names for the two values added by this subclass, on top of the keys TcCADParam
        /// already writes.
        /// </summary>
        private const string PDM_TISERIALIZABLE_VALUE = "PDMTiSerializableValue";
        private const string TASK_SUB_TYPE_INFO = "TaskSubTypeInfo";

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="associatedObjects">List of Associated objects, which will be extended.</param>
        /// <param name="bendIndex">Index of the bend rule to be extended</param>
        public TcCADTiSerializableParam(IEnumerable<TcPDMObject> associatedObjects, int bendIndex)
            : base(associatedObjects, bendIndex)
        {
            // Overloads without a sub-type argument fall back to None.
            TaskSubTypeInfo = TeCADErrorSubTypeInfo.None;
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="associatedObjects">List of Associated objects, which will be extended.</param>
        /// <param name="bendIndex">Index of the bend rule to be extended</param>
        /// <param name="taskSubTypeInfo">Value containing extra information apart from task.</param>
        public TcCADTiSerializableParam(IEnumerable<TcPDMObject> associatedObjects, int bendIndex, TeCADErrorSubTypeInfo taskSubTypeInfo)
            : base(associatedObjects, bendIndex)
        {
            TaskSubTypeInfo = taskSubTypeInfo;
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="associatedObjects">List of Associated objects, which will be extended.</param>
        /// <param name="featList">list of features to be extended on</param>
        public TcCADTiSerializableParam(IEnumerable<TcPDMObject> associatedObjects, IEnumerable<TcCADFeature> featList)
            : base(associatedObjects, featList)
        {
            TaskSubTypeInfo = TeCADErrorSubTypeInfo.None;
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="associatedObjects">List of Associated objects, which will be extended.</param>
        /// <param name="bendIndex">Index of the bend rule to be extended</param>
        /// <param name="featList">list of features to be extended on</param>
        public TcCADTiSerializableParam(IEnumerable<TcPDMObject> associatedObjects, int bendIndex, IEnumerable<TcCADFeature> featList)
            : base(associatedObjects, bendIndex, featList)
        {
            TaskSubTypeInfo = TeCADErrorSubTypeInfo.None;
        }

        /// <summary>
        /// Constructor of the form class
        /// </summary>
        /// <param name="associatedObjects">List of Associated objects, which will be extended.</param>
        /// <param name="bendIndex">Index of the bend rule to be extended</param>
        /// <param name="isFormFeature">flag to tell whether input feature is form feature.</param>
        public TcCADTiSerializableParam(IEnumerable<TcPDMObject> associatedObjects, int bendIndex, bool isFormFeature)
            : base(associatedObjects, bendIndex, isFormFeature)
        {
            TaskSubTypeInfo = TeCADErrorSubTypeInfo.None;
        }

        /// <summary>
        /// Constructor from serialization container
        /// </summary>
        public TcCADTiSerializableParam(TiSerializationContainer container)
            : base(container)
        {
            // T is restored through the serializer's generic lookup, so the type written under
            // this key has to be readable as T.
            PDMTiSerializableValue = container.GetObject<T>(PDM_TISERIALIZABLE_VALUE);
            TaskSubTypeInfo = (TeCADErrorSubTypeInfo)container.GetInt32(TASK_SUB_TYPE_INFO);
        }

        /// <summary>
        /// Gets or sets Value of tiserializable type
        /// </summary>
        public T PDMTiSerializableValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the task sub type information if any.
        /// </summary>
        public TeCADErrorSubTypeInfo TaskSubTypeInfo
        {
            // The setter is private, so the sub-type can only come from a constructor or from
            // deserialization.
            get; private set;
        }

        /// <inheridoc />
        public override void TtngSerialize(TiSerializationContainer container)
        {
            // The base fields are written first, then this subclass's two keys; the container
            // constructor reads them in the same base-then-subclass order.
            base.TtngSerialize(container);
            container.AddValue(PDM_TISERIALIZABLE_VALUE, PDMTiSerializableValue);
            container.AddValue(TASK_SUB_TYPE_INFO, (int)TaskSubTypeInfo);
        }

        /// <inheritdoc />
        public override Guid TypeGuid
        {
            get
            {
                // A separate identifier from TcCADParam, so a saved instance restores as this
                // generic type and not as its base.
                return new System.Guid("C537AA24-5DDC-4DFE-BB02-6E19961E9598");
            }
        }

        /// <inheridoc />
        public override bool Equals(object obj)
        {
            bool result = false;
            if (null != obj)
            {
                // Only instances whose T is TcCADPart can compare equal; for any other T this
                // method always returns false, even against itself.
                TcCADTiSerializableParam<TcCADPart> targetObj = obj as TcCADTiSerializableParam<TcCADPart>;
                if (null != targetObj)
                {
                    // If this instance holds no TcCADPart value the result is false, even when
                    // both sides are empty.
                    TcCADPart value = PDMTiSerializableValue as TcCADPart;
                    if (null != value)
                    {
                        // Equality here rests on the sub-type and the part value only; the base
                        // fields such as FeatureIndex are not compared.
                        result = TaskSubTypeInfo.Equals(targetObj.TaskSubTypeInfo) && null != targetObj.PDMTiSerializableValue && targetObj.PDMTiSerializableValue.Equals(value);
                    }
                }
            }
            return result;
        }

        /// <inheridoc />
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
