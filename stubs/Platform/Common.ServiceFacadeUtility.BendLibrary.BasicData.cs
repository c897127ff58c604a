// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtility.BendLibrary.BasicData): a small working replacement holding only the members the add-in calls.
// The bend library's basic data: the bend table read from Data/BendTable.csv.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;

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

    public class TsBendTableEntry
    {
        public string Material { get; set; }
        public double Thickness { get; set; }
        public double InnerRadius { get; set; }
        public double Angle { get; set; }
        public double Deduction { get; set; }
    }

    public static class TcBendTable
    {
        private static List<TsBendTableEntry> sEntries;

        public static IEnumerable<TsBendTableEntry> Entries => sEntries ?? (sEntries = TcLibraryData.Read("BendTable.csv").Select(r => new TsBendTableEntry
        {
            Material = r.Text("Material"),
            Thickness = r.Number("Thickness"),
            InnerRadius = r.Number("InnerRadius"),
            Angle = r.Number("Angle"),
            Deduction = r.Number("Deduction"),
        }).ToList());

        // The entry of the material with the given thickness and angle whose inner radius is nearest; null when there is none (mm, degrees).
        public static TsBendTableEntry Find(string material, double thickness, double innerRadius, double angle) =>
            Entries.Where(e => string.Equals(e.Material, material, StringComparison.OrdinalIgnoreCase)
                               && Math.Abs(e.Thickness - thickness) < 1e-6 && Math.Abs(e.Angle - angle) < 1e-6)
                   .OrderBy(e => Math.Abs(e.InnerRadius - innerRadius)).FirstOrDefault();
    }
}
