using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// A form to compare and its one-based number in the part's form list.
    /// </summary>
    public struct TsFormComparisonData
    {
        public TsFormComparisonData(TcSheetMetalForm form, int formNumber)
        {
            Form = form;
            FormNumber = formNumber;
        }

        public TcSheetMetalForm Form { get; }

        public int FormNumber { get; }
    }
}
