/*
 * Picks the value converter for a readout value from its converter type.
 */
using Valdano.DradaRio.SpaceClaimAppFwWrappers;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;

namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy.IndicatorsAndReadouts
{
    public static class TcValueConverterFactory
    {
        public static TcValueConverter GetValueConverter(TsReadOutValueData readOutValueData)
        {
            TcValueConverter valueConverter = null;
            TeReadOutValueConverter valueConverterType = readOutValueData.ValueConverterType;
            // Only Length is handled; every other type returns null, so callers get no converter
            // for it.
            if (valueConverterType == TeReadOutValueConverter.Length)
            {
                valueConverter = new TcLengthValueConverter(readOutValueData.Value);
            }
            return valueConverter;
        }
    }
}
