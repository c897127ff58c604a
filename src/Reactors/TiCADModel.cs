using Valdano.DradaRio.CoreComponents.Interface.MVVM;

using Valdano.DradaRio.ReactorFramework;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// CAD 模型接口
    /// </summary>
    public interface TiCADModel : TiModel, TiTrackable
    {
        /// <summary>
        /// Settable flag whose meaning is not defined by this interface; implementers decide how it
        /// affects rendering.
        /// </summary>
        bool RenderCustomObject { get; set; }

        /// <summary>
        /// 反应状态
        /// </summary>
        TeReactorState ReactorState { get; }

        /// <summary>
        /// 折弯时，失败边是否标记为删除
        /// </summary>
        bool AreFailedBendsEdgesDeleted { get; set; }

        /// <summary>
        /// 显示厚度
        /// </summary>
        double DisplayThickness { get; set; }


        /// <summary>
        /// 装配拆分组件
        /// </summary>
        bool DissolveAssembly { get; set; }

        /// <summary>
        /// 识别钣金组件
        /// </summary>
        bool IdentifySheetmetalComponents { get; set; }

        /// <summary>
        /// 是否为二维几何
        /// </summary>
        bool Is2DGeometry { get; set; }

        /// <summary>
        /// 设置状态栏信息
        /// </summary>
        string SetStatusLogMessage { get; set; }
    }
}
