// Replacement for the maker's platform (Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider): a small working replacement holding only the members the add-in calls.
using System;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.Common.ServiceFacadeUtility.BendLibrary.BasicData;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider
{
    public enum TeBendDeductionType
    {
        Length
    }

    public class TcBendDeductionRadiusCorrection
    {
        public double BendDeductionCorrection { get; set; }
        public double BendRadiusCorrection { get; set; }
        public double KFactor { get; set; }
        public bool IsDefualtBendDeductionAssigned { get; set; }
        public bool IsAssignmentSuccessful { get; set; }
        public TeUnfoldStrategyType UnfoldStrategyType { get; set; }
    }

    public struct TsBendFactorParamsProvider
    {
        public TcBendFactorParams BendFactorParams { get; set; }
        public TeUnfoldStrategyType UnfoldStrategy { get; set; }
        public bool IsToConsiderUnfoldStrategy { get; set; }
        public TeWorkStep WorkStep { get; set; }
        public double KFactor { get; set; }
        public bool IsKFactorUserDefined { get; set; }
    }

    // Bend deduction after DIN 6935 from thickness s, inner radius r and opening angle beta (radians). The deduction
    // handed out is -v (positive for a real bend); the calculators negate it and write DIN's compensation v on the bend.
    // The radius correction is the manufacturing radius (IsRadiusPunch), the K-factor k / 2.
    public static class TcBendDeductionRadiusCorrectionHelper
    {
        public static TcBendFactorParams GetBendFactorParams(double thickness, string lowerToolCategory, string upperToolCategory,
            string bendingMethod, double innerRadius, double openingAngle, double dieWidth, double upperToolRadius,
            double grooveRadius, double grooveGroundWidth, double dieAngle, double lowerToolRadius)
        {
            return new TcBendFactorParams
            {
                Thickness = thickness,
                LowerToolCategory = lowerToolCategory,
                UpperToolCategory = upperToolCategory,
                BendingMethod = bendingMethod,
                InnerRadius = innerRadius,
                OpeningAngle = openingAngle,
                DieWidth = dieWidth,
                UpperToolRadius = upperToolRadius,
                GrooveRadius = grooveRadius,
                GrooveGroundWidth = grooveGroundWidth,
                DieAngle = dieAngle,
                LowerToolRadius = lowerToolRadius
            };
        }

        public static TcBendDeductionRadiusCorrection GetDeductionAndRadius(TsBendFactorParamsProvider provider,
            TiBendTechnologyProvider bendTechnologyProvider, TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo,
            TeBendTechnologyType technologyType, TeBendDeductionType deductionType = TeBendDeductionType.Length)
        {
            var p = provider.BendFactorParams;
            double s = p.Thickness, r = p.InnerRadius;
            // The strategy handed is the bend's own when the user changed it (IsToConsiderUnfoldStrategy), else the part's.
            // A K-factor the user defined, or a K-factor or user-defined allowance strategy, keeps the K-factor handed (the
            // bend's or the part's); DIN 6935 gives it for any other strategy. Where none is handed (0), nothing is
            // corrected, so the allowance the bend holds stays: the calculators write only a non-zero correction.
            bool keepsKFactor = provider.IsKFactorUserDefined || provider.UnfoldStrategy == TeUnfoldStrategyType.KFactor ||
                                provider.UnfoldStrategy == TeUnfoldStrategyType.UserDefined;
            double k = keepsKFactor ? 2 * provider.KFactor : GetCorrectionFactor(r, s);
            return new TcBendDeductionRadiusCorrection
            {
                BendDeductionCorrection = keepsKFactor && provider.KFactor == 0 ? 0.0 : -GetDinDeduction(s, r, p.OpeningAngle, k),
                BendRadiusCorrection = p.UpperToolRadius > 0 && IsRadiusPunch(p.UpperToolCategory) ? p.UpperToolRadius : r,
                KFactor = k / 2,
                UnfoldStrategyType = provider.UnfoldStrategy
            };
        }

        // A radius punch (by its category in the tool library) forms the bend to its own radius, the manufacturing radius;
        // with any other punch or none the bend keeps its inner radius.
        private static bool IsRadiusPunch(string upperToolCategory) =>
            !string.IsNullOrEmpty(upperToolCategory) && new TcBendTechnologyProvider(null).GetUpperToolsByToolCategoryName(upperToolCategory).Any(t => t is TiLightWeightBendToolRadius);

        // DIN 6935 correction factor k = 0.65 + 0.5 lg(r/s), 1 for r/s > 5.
        public static double GetCorrectionFactor(double innerRadius, double thickness)
        {
            if (thickness <= 0 || innerRadius / thickness > 5)
            {
                return 1.0;
            }

            return innerRadius <= 0 ? 0.0 : Math.Max(0.0, 0.65 + 0.5 * Math.Log10(innerRadius / thickness));
        }

        // DIN 6935 compensation v: beta 0..90 deg: pi*(180-beta)/180*(r+s/2*k) - 2(r+s);
        // 90..165 deg: ... - 2(r+s)*tan((180-beta)/2); above 165 deg v = 0. The limits are compared within the
        // angular accuracy, so an opening computed as 165 deg (e.g. 11 pi / 12) stays in its range.
        public static double GetDinDeduction(double s, double r, double openingAngle, double k)
        {
            double bent = Math.PI - openingAngle;
            double arc = bent * (r + s / 2 * k);
            if (openingAngle <= Math.PI / 2)
            {
                return arc - 2 * (r + s);
            }

            return SpaceClaimInfra.GeometryFramework.TcAccuracy.CompareAngles(openingAngle, 165.0 * Math.PI / 180.0) <= 0 ? arc - 2 * (r + s) * Math.Tan(bent / 2) : 0.0;
        }
    }

    // Bend allowance BA = angle * (r + K * s) and its inverse K = (BA / angle - r) / s (angle in radians).
    public static class TcBendFactorCalculator
    {
        // DIN 6935 limits the correction factor k to 1, so the K-factor K = k / 2 to 0.5.
        public const double KFactorLimit = 0.5;

        public static double CalculateBendAllowanceFromKFactor(double kFactor, double thickness, double innerRadius, double bendAngle) =>
            bendAngle * (innerRadius + kFactor * thickness);

        public static double CalculateKFactorFromBendAllowance(double bendAllowance, double bendAngle, double innerRadius, double thickness) =>
            bendAngle == 0 || thickness == 0 ? 0.0 : (bendAllowance / bendAngle - innerRadius) / thickness;
    }
}
