/*
 * Carries the name of the design tool list to assign. TtngSerialize writes that name after the
 * base task parameter's own data, under one key.
 */
using System;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Parameter of the task that assigns a design tool list to the part: the list's name.
    /// </summary>
    public class TcSetDesignToolListNameTaskParam : TcTaskParam
    {
        public TcSetDesignToolListNameTaskParam(string newToolListName)
        {
            NewToolListName = newToolListName;
        }

        public TcSetDesignToolListNameTaskParam(TiSerializationContainer container)
            : base(container)
        {
            // Reads back the value TtngSerialize stores under the same key. The base constructor
            // runs first, which matches the base-then-own order in which the data is written.
            NewToolListName = container.GetString(NEW_TOOL_LIST_NAME);
        }

        public string NewToolListName { get; private set; }

        public override Guid TypeGuid => new Guid("8E3D41A6-0B2C-4C59-A7E1-6F95D2C03B74");

        public override void TtngSerialize(TiSerializationContainer container)
        {
            base.TtngSerialize(container);
            container.AddValue(NEW_TOOL_LIST_NAME, NewToolListName);
        }

        private const string NEW_TOOL_LIST_NAME = "NewToolListName";
    }
}
