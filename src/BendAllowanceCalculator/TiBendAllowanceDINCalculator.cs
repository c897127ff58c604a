using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.CoreComponents.ProcessData;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.ToolFilterProvider;

namespace Valdano.DradaRio.BoostDesign.BendAllowanceCalculator
{
    /// <summary>
    ///     DIN 折弯留量计算接口
    /// </summary>
    internal interface TiBendAllowanceDINCalculator
    {
        #region Methods

        /// <summary>
        ///     获取折弯的折弯留量和内弯半径
        /// </summary>
        TcBendDeductionRadiusCorrection GetBendDeductionRadiusCorrection(double materialThickness,
            TsCADBendFeatureToolTypeInfo cadBendFeatureToolType,
            TiBendTechnologyProvider bendTechnologyProvider,
            TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo,
            TeBendTechnologyType technologyType);

        /// <summary>
        ///     用于 筛到 类型与 技术类型不同的刀具时 计算折弯留量和内弯半径
        /// </summary>
        TcBendDeductionRadiusCorrection GetBendDeductionUsingGeomCompensation(double materialThickness,
            TsCADBendFeatureToolTypeInfo cadBendFeatureToolType,
            TiBendTechnologyProvider bendTechnologyProvider,
            TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo,
            TeBendTechnologyType technologyType);

        #endregion
    }
}
