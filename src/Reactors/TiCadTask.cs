/*
 * Declares three task contracts, each running a given TiTask through one Execute method.
 */
using Valdano.DradaRio.TaskFramework;


namespace Valdano.DradaRio.BoostDesign.Reactors
{
    public interface TiCadTask
    {
        void Execute(TiTask task);
    }

    /// <summary>
    /// InheritedExport makes MEF export every implementing class under this interface, which
    /// TiCadTask lacks.
    /// </summary>
    [System.ComponentModel.Composition.InheritedExport]
    public interface TiMfgCadTask
    {
        void Execute(TiTask task);
    }

    [System.ComponentModel.Composition.InheritedExport]
    public interface TiDesignCadTask
    {
        void Execute(TiTask task);
    }
}
