/*
 * Carries the unfold strategy to set and round-trips it through a serialization container, stored
 * as its integer value under one key after the base parameter's data.
 */
using System;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Parameter of the "Unfold_Strategy_Change_Task": the unfold strategy to set on the part.
    /// </summary>
    public class TcSetUnfoldStrategyTaskParam : TcTaskParam
    {
        public TcSetUnfoldStrategyTaskParam(TeUnfoldStrategyType newUnfoldStrategyName)
        {
            NewUnfoldStrategyName = newUnfoldStrategyName;
        }

        public TcSetUnfoldStrategyTaskParam(TiSerializationContainer container)
            : base(container)
        {
            // The strategy is kept in the container as an int, so this cast restores the enum
            // member with the same number. Renumbering the enum would change what stored values
            // mean.
            NewUnfoldStrategyName = (TeUnfoldStrategyType)container.GetInt32(NEW_UNFOLD_STRATEGY);
        }

        public TeUnfoldStrategyType NewUnfoldStrategyName { get; private set; }

        public override Guid TypeGuid => new Guid("C41E6B93-7D25-4A8F-8E06-3B9F15D72A40");

        public override void TtngSerialize(TiSerializationContainer container)
        {
            base.TtngSerialize(container);
            container.AddValue(NEW_UNFOLD_STRATEGY, (int)NewUnfoldStrategyName);
        }

        private const string NEW_UNFOLD_STRATEGY = "NewUnfoldStrategyName";
    }
}
