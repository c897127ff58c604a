using System.ComponentModel.Composition;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    ///     base class which makes contract better readable
    /// </summary>
    [InheritedExport]
    public abstract class TcDesignCadTaskExecutorBase : TiCadTask
    {
        #region Methods

        /// <summary>
        /// Task executors implement this single entry point; InheritedExport makes every subclass
        /// exportable.
        /// </summary>
        public abstract void Execute(TiTask task);

        #endregion
    }
}
