// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.UndoRedo): a small working replacement holding only the members the add-in calls.
using System;

namespace Valdano.DradaRio.AppFW.BaseFramework.UndoRedo
{
    public enum TeStateChangeOperation
    {
        Undo,
        Redo,
        CheckPoint
    }

    public class TcUndoRedoEventArgs : EventArgs
    {
        public TcUndoRedoEventArgs(TeStateChangeOperation operation, bool isTtngAction)
        {
            Operation = operation;
            IsTtngAction = isTtngAction;
        }

        public TeStateChangeOperation Operation { get; }

        /// <summary>True when the state change belongs to the platform's own (TTNG) actions.</summary>
        public bool IsTtngAction { get; }
    }

    public class TcSessionChangedEventArgs : EventArgs
    {
        public TcSessionChangedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    public interface TiUndoRedoUIClientManager
    {
        event EventHandler<TcUndoRedoEventArgs> UndoRedoStateChanged;
    }

    public interface TiUndoRedoEventNotifier
    {
        event EventHandler<TcSessionChangedEventArgs> SessionChanged;
    }
}
