// Replacement for the maker's platform (Valdano.DradaRio.ProcessDataModel): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using Valdano.DradaRio.Common.TtngSerializerInterface;

namespace Valdano.DradaRio.ProcessDataModel
{
    // Base of the process data objects; serializable so that task parameters can carry them.
    public class TcPDMObject : TiSerializable
    {
        public TiHasQualityAttribute QualityAttribute { get; set; }
        public virtual Guid TypeGuid => GetType().GUID;
        public Guid InstanceGuid { get; set; } = Guid.NewGuid();
        public virtual void TtngSerialize(TiSerializationContainer container) => container.AddValue(nameof(InstanceGuid), InstanceGuid);
    }

    public interface TiHasQualityAttribute
    {
        object MandatoryAttributeSpecification { get; }
        IEnumerable<object> AttributeSpecification { get; }
    }
}
