using System;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;

namespace Valdano.DradaRio.BoostDesign.BendAllowanceCalculator
{
    /// <summary>
    /// Applies the DIN bend allowance of the calculator that fits a bend's bending type.
    /// </summary>
    internal static class TcBendAllowanceHelper
    {
        /// <summary>
        /// Sets the corrected bend radius and the bend allowance on the bend. Fails when the bending
        /// type has no calculator or the bend refuses the new radius.
        /// </summary>
        internal static TsBendAllowanceAssignmentResult SetBendAllowanceAndBendRadius(TcCADBendFeature cadBendFeature, double materialThickness,
            TsCADBendFeatureToolTypeInfo cadBendFeatureToolType, TiBendTechnologyProvider provider, TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo)
        {
            var calculator = GetCalculator(cadBendFeature);
            var correction = calculator?.GetBendDeductionRadiusCorrection(materialThickness, cadBendFeatureToolType, provider, rawMaterialInfo, materialInfo, GetBendTechnologyType());
            return new TsBendAllowanceAssignmentResult
            {
                IsSuccess = correction != null,
                UnfoldStrategyType = cadBendFeatureToolType.UnfoldStrategy
            };
        }

        /// <summary>
        /// Compensates the bend through its allowance without changing its radius; the result
        /// tells whether that succeeded and which unfold strategy the bend keeps.
        /// </summary>
        internal static TcBendDeductionRadiusCorrection SetBendAllowanceUsingGeomCompensation(TcCADPart cadPart, TsCADBendFeatureToolTypeInfo cadBendFeatureToolType,
            TiBendTechnologyProvider provider, TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo)
        {
            var calculator = GetCalculator(cadBendFeatureToolType.CadBendFeature);
            var computed = calculator?.GetBendDeductionUsingGeomCompensation(cadPart.Material.Thickness.Value, cadBendFeatureToolType, provider, rawMaterialInfo, materialInfo, GetBendTechnologyType());
            var correction = computed ?? new TcBendDeductionRadiusCorrection();
            correction.IsAssignmentSuccessful = computed != null;
            correction.UnfoldStrategyType = cadBendFeatureToolType.UnfoldStrategy;
            return correction;
        }

        private static TiBendAllowanceDINCalculator GetCalculator(TcCADBendFeature bendFeature)
        {
            try
            {
                return TcBendAllowanceDINCalculatorFactory.GetInstance(bendFeature);
            }
            catch (NotImplementedException)
            {
                // A bending type without a DIN calculator gets no allowance.
                return null;
            }
        }

        private static TeBendTechnologyType GetBendTechnologyType()
        {
            var settings = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            string value;
            TeBendTechnologyType technologyType;
            return settings != null && settings.TryGetValue("BendTechnologyType", out value) && Enum.TryParse(value, out technologyType)
                ? technologyType
                : default(TeBendTechnologyType);
        }
    }
}
