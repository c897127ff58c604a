using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    ///   <see cref="TcTaskParam" /> for the
    ///   <see cref="TcExportErrorTask" />
    /// </summary>
    public class TcExportErrorParam : TcTaskParam
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="TcExportErrorParam"/> class.
        /// </summary>
        /// <param name="errorInfos">List of error which occured during 2d import</param>
        public TcExportErrorParam(IEnumerable<Ts2DImportErrorInfo> errorInfos)
        {
            // The sequence is stored as given, with no copy and no null check. A null value here
            // would make Equals throw.
            ErrorInfos = errorInfos;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcExportErrorParam" /> class.
        /// </summary>
        /// <param name="container">
        /// <see cref="TiSerializationContainer" /> containing all the needed information to construct an instance
        /// </param>
        public TcExportErrorParam(TiSerializationContainer container)
                : base(container)
        {
            // This is a default so that a missing "ErrorInfos" entry deserializes to an empty list
            // instead of null.
            ErrorInfos = new List<Ts2DImportErrorInfo>();

            var deserializedErrorInfos = container.GetCollection<Ts2DImportErrorInfo>("ErrorInfos");
            if (deserializedErrorInfos != null)
            {
                ErrorInfos = deserializedErrorInfos;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// List of error occured during 2d import
        /// </summary>
        public IEnumerable<Ts2DImportErrorInfo> ErrorInfos { get; private set; }

        /// <summary>
        ///   Gets the <see cref="System.Guid" /> of the <see cref="TcTaskParam" />.
        /// </summary>
        /// <value>{C5EBC81D-810C-4A72-A2C3-2FBDADB24E2E}</value>
        public override System.Guid TypeGuid
        {
            // This fixed identifier is returned on every call and must not change, or the
            // parameter type is no longer recognized.
            get { return new System.Guid("C5EBC81D-810C-4A72-A2C3-2FBDADB24E2E"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Serializes this instance of <see cref="TcExportErrorParam" />.
        /// </summary>
        /// <param name="container">Is a <see cref="TiSerializationContainer" /> which could be later used for deserialization.</param>
        public override void TtngSerialize(TiSerializationContainer container)
        {
            // The key must stay "ErrorInfos" to match the deserializing constructor. The base data
            // is written after this value.
            container.AddValue("ErrorInfos", ErrorInfos);
            base.TtngSerialize(container);
        }

        /// <summary>
        ///   Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var otherErrorParam = obj as TcExportErrorParam;
            if (otherErrorParam == null)
            {
                return false;
            }

            // Equality compares only the error infos, ignoring order and base state. With
            // duplicates, counts that match but different multiplicities can still compare equal:
            // for example, [a, a, b] equals [a, b, b].
            if (ErrorInfos.Count() != otherErrorParam.ErrorInfos.Count())
            {
                return false;
            }

            if (ErrorInfos.Any(o => !otherErrorParam.ErrorInfos.Contains(o)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///   Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        ///   A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class while Equals compares the error infos, so two
            // equal params may hash differently in a hash table.
            return base.GetHashCode();
        }

        #endregion
    }
}
