// Replacement for the maker's platform (Valdano.DradaRio.Interface.AppFW.AppFWInterface): a small working replacement holding only the members the add-in calls.
using System;

namespace Valdano.DradaRio.Interface.AppFW.AppFWInterface
{
    public enum TeTechnologyContext
    {
        APPLICATION,
        ProductContext,
        CAD,
        Design,
        BoostDesign,
        Sheetmetal,
        Bend,
        TT,
        LaPuProcessing,
        Manufacturing,
        OrderDataManagement,
        WorkPiece,
        Repair,
        Edit
    }

    public class TcExitArgs : EventArgs
    {
        public TcExitArgs(object cancellableEvent)
        {
            CancellableEvent = cancellableEvent;
        }

        public object CancellableEvent { get; }
    }

    public interface TiApplication
    {
        event EventHandler<TcExitArgs> ApplicationExiting;
    }

    public interface TiPostInitializer
    {
        void AddAction(Action action);
    }
}
