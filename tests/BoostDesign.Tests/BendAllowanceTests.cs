using System;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BoostDesign;
using Valdano.DradaRio.BoostDesign.BendAllowanceCalculator;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Xunit;

namespace BoostDesign.Tests
{
    public class BendAllowanceTests
    {
        // DIN 6935: k = 0.65 + 0.5 lg(r/s); the flat length of the bend zone is the neutral fibre's arc
        // pi (180 - beta) / 180 (r + s/2 k) with beta the opening angle.
        [Theory]
        [InlineData(60.0)]
        [InlineData(120.0)]
        public void SingleBendGetsTheDinAllowance(double bendAngleDegrees)
        {
            double r = 0.002, s = 0.002, angle = bendAngleDegrees * Math.PI / 180;
            Part part = Part.Create(Document.Create(), "Bent");
            part.MakeSheetMetal(s);
            var bend = new CylindricalBend(part, r, angle, null);
            var feature = new TcCADBendFeature(new TcSheetMetalBend(new TcSpaceClaimSheetMetalBend(bend)), TeBendingMethod.AirBending,
                default, new TcLength(s), default)
            {
                StrBendingType = "SINGLE_BENDING"
            };

            TiBendAllowanceDINCalculator calculator = TcBendAllowanceDINCalculatorFactory.GetInstance(feature);
            calculator.GetBendDeductionRadiusCorrection(s, new TsCADBendFeatureToolTypeInfo { CadBendFeature = feature }, null, null, null,
                TeBendTechnologyType.Virtual);

            double k = 0.65 + 0.5 * Math.Log10(r / s);
            Assert.Equal(angle * (r + s / 2 * k), bend.Allowance, 9);
        }

        [Fact]
        public void UnknownBendingTypeHasNoCalculator()
        {
            var feature = new TcCADBendFeature(null, TeBendingMethod.AirBending, default, new TcLength(0.001), default) { StrBendingType = "single_bending" };
            Assert.Throws<NotImplementedException>(() => TcBendAllowanceDINCalculatorFactory.GetInstance(feature));
        }

        // A 90 degree bend bumped in 4 steps: 30 degree steps (opening 150 degrees) and the DIN value between them at an
        // opening of exactly 165 degrees, v = pi/12 (r + s/2 k) - 2 (r + s) tan(7.5 deg); the bend keeps DIN's K-factor k / 2,
        // or the K-factor 0.3 that the user defined (k = 0.6).
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BumpedBendGetsTheDinValueOfItsStepsAndItsKFactor(bool kFactorUserDefined)
        {
            double r = 0.003, s = 0.0015;
            Part part = Part.Create(Document.Create(), "Bumped");
            part.MakeSheetMetal(s);
            var bend = new ConicalBend(part, r, Math.PI / 2, null);
            var sheetMetalBend = new TcSheetMetalBend(new TcSpaceClaimSheetMetalBend(bend)) { BendSteps = 4 };
            var feature = new TcCADBendFeature(sheetMetalBend, TeBendingMethod.AirBending, TeBendingType.CONICAL, new TcLength(s), default) { StrBendingType = "CONICAL" };

            TcBendAllowanceDINCalculatorFactory.GetInstance(feature).GetBendDeductionUsingGeomCompensation(s,
                new TsCADBendFeatureToolTypeInfo { CadBendFeature = feature, KFactor = kFactorUserDefined ? 0.3 : 0, IsKFactorUserDefined = kFactorUserDefined },
                null, null, null, TeBendTechnologyType.Virtual);

            double k = kFactorUserDefined ? 0.6 : 0.65 + 0.5 * Math.Log10(r / s);
            Assert.True(sheetMetalBend.TryGetNumberAttribute("SECOND_BEND_ALLOWANCE", out double second));
            Assert.Equal(Math.PI / 12 * (r + s / 2 * k) - 2 * (r + s) * Math.Tan(Math.PI / 24), second, 9);
            Assert.Equal(k / 2, feature.KFactor, 9);
        }

        // A conical bend in one step keeps the K-factor 0.3 that the user defined, and its allowance is the arc at it, pi/2 (r + 0.3 s).
        [Fact]
        public void ConicalBendInOneStepKeepsTheKFactorTheUserDefined()
        {
            double r = 0.003, s = 0.0015;
            Part part = Part.Create(Document.Create(), "Conical");
            part.MakeSheetMetal(s);
            var bend = new ConicalBend(part, r, Math.PI / 2, null);
            var feature = new TcCADBendFeature(new TcSheetMetalBend(new TcSpaceClaimSheetMetalBend(bend)), TeBendingMethod.AirBending, TeBendingType.CONICAL, new TcLength(s), default) { StrBendingType = "CONICAL" };

            TcBendAllowanceDINCalculatorFactory.GetInstance(feature).GetBendDeductionUsingGeomCompensation(s,
                new TsCADBendFeatureToolTypeInfo { CadBendFeature = feature, KFactor = 0.3, IsKFactorUserDefined = true }, null, null, null, TeBendTechnologyType.Virtual);

            Assert.Equal(0.3, feature.KFactor, 9);
            Assert.Equal(Math.PI / 2 * (r + 0.3 * s), bend.Allowance, 9);
        }
    }
}
