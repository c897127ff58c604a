/*
 * Wraps a collection of modeler entities as a serializable task parameter for collecting
 * conversion errors. The container constructor reads the TaskObjects key that TtngSerialize
 * writes, and it keeps an empty list when that key is absent. Equals compares the entity
 * collections without regard to order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// For collecting TcImportErrors in a ProcessMessage its necessary to have this TechnologyErrorParam (Heavy boost element issue)
    /// </summary>
    public class TcAutoConvertErrorParam : TcTaskParam
    {
        public TcAutoConvertErrorParam(IEnumerable<TcModelerEntity> taskObjects)
        {
            this.TaskObjects = taskObjects;
        }

        /// <summary>
        /// Starts with an empty list and keeps it when the container has no TaskObjects collection.
        /// </summary>
        public TcAutoConvertErrorParam(TiSerializationContainer container) : base(container)
        {
            this.TaskObjects = new List<TcModelerEntity>();
            TiSerializableCollection<TcModelerEntity> collection = container.GetCollection<TcModelerEntity>("TaskObjects");
            if (collection != null)
            {
                TaskObjects = collection;
            }
        }

        public IEnumerable<TcModelerEntity> TaskObjects { get; private set; }

        public override Guid TypeGuid
        {
            get { return new Guid("3DD9994D-515A-424E-B4F4-55383ADD7249"); }
        }

        /// <summary>
        /// Writes only TaskObjects and then the base values; the key must match the one the
        /// container constructor reads.
        /// </summary>
        public override void TtngSerialize(TiSerializationContainer container)
        {
            container.AddValue("TaskObjects", TaskObjects);
            base.TtngSerialize(container);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            TcAutoConvertErrorParam otherErrorParam = obj as TcAutoConvertErrorParam;
            if (otherErrorParam == null)
            {
                return false;
            }

            // Equal counts plus a one-way membership test: order is ignored and duplicates are not
            // tallied, so {a, a} and {a, b} compare equal.
            if (this.TaskObjects.Count() != otherErrorParam.TaskObjects.Count())
            {
                return false;
            }

            if (this.TaskObjects.Any(o => !otherErrorParam.TaskObjects.Contains(o)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the base class hash, not the entities compared in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
