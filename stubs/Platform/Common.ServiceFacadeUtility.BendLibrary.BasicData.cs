// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtility.BendLibrary.BasicData): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.Common.ServiceFacadeUtility.BendLibrary.BasicData
{
    // Parameters of one bend for the bend deduction lookup (filled by TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams).
    public class TcBendFactorParams
    {
        public double Thickness { get; set; }
        public string LowerToolCategory { get; set; }
        public string UpperToolCategory { get; set; }
        public string BendingMethod { get; set; }
        public double InnerRadius { get; set; }
        public double OpeningAngle { get; set; }
        public double DieWidth { get; set; }
        public double UpperToolRadius { get; set; }
        public double GrooveRadius { get; set; }
        public double GrooveGroundWidth { get; set; }
        public double DieAngle { get; set; }
        public double LowerToolRadius { get; set; }
    }
}
