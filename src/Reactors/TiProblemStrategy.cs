using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// 接口问题处理策略
    /// </summary>
    public interface TiProblemStrategy
    {
        /// <summary>
        /// 操控问题处理
        /// </summary>
        bool HandleProblem(TeCADPartState cadPartState, object param,
            TeCADErrorSubTypeInfo subTypeInfo = TeCADErrorSubTypeInfo.None);
    }
}
