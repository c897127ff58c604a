/*
 * Carries the bend factor of the part-wide K-factor task, and writes it to and reads it back from
 * a serialization container under the key "KFactor".
 */
using System;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Parameter of the "KFactor_Change_For_Part" task: the bend factor to set on the whole part.
    /// </summary>
    public class TcSetCadPartKFactorTaskParam : TcTaskParam
    {
        public TcSetCadPartKFactorTaskParam(double kFactor)
        {
            KFactor = kFactor;
        }

        /// <summary>
        /// Rebuilds a parameter from a container: the base constructor reads its own fields first,
        /// then the value that TtngSerialize stored under the same key is read.
        /// </summary>
        public TcSetCadPartKFactorTaskParam(TiSerializationContainer container)
            : base(container)
        {
            KFactor = container.GetDouble(K_FACTOR);
        }

        public double KFactor { get; private set; }

        public override Guid TypeGuid => new Guid("5C0B7E2A-3F61-4F0B-9D7C-2E4A1B8D6F13");

        public override void TtngSerialize(TiSerializationContainer container)
        {
            base.TtngSerialize(container);
            container.AddValue(K_FACTOR, KFactor);
        }

        private const string K_FACTOR = "KFactor";
    }
}
