// Replacement for the maker's platform (Valdano.DradaRio.SystemFW.Interface): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.SystemFW.Interface
{
    /// <summary>The configuration a container resolves a contract for.</summary>
    public enum TeConfiguration
    {
        Active, Server, UserApplication, ReadWrite, Production, Process, Imex, DataDriven, CommandCenter
    }
}
