/*
 * Describes the outcome of a part check as a state, an error type and an optional sub-type. These
 * values are fixed at construction because the setters are private.
 */
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign
{
    public struct TsResultInfo
    {
        /// <summary>
        /// Chaining to this() zeroes every property first, so here ResultType and SubType keep
        /// their default values.
        /// </summary>
        public TsResultInfo(TeCADPartState errorState) : this()
        {
            ResultState = errorState;
        }

        public TsResultInfo(TeCADErrorType errorType, TeCADPartState errorState) : this()
        {
            ResultType = errorType;
            ResultState = errorState;
        }

        public TsResultInfo(TeCADErrorType errorType, TeCADPartState errorState, TeCADErrorSubTypeInfo subType) : this()
        {
            ResultType = errorType;
            ResultState = errorState;
            SubType = subType;
        }

        public TeCADErrorSubTypeInfo SubType { get; private set; }
        public TeCADPartState ResultState { get; private set; }
        public TeCADErrorType ResultType { get; private set; }
    }
}
