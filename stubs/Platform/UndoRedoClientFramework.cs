// Replacement for the maker's platform (Valdano.DradaRio.UndoRedoClientFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework.UndoRedo;

namespace Valdano.DradaRio.UndoRedoClientFramework
{
    public interface TiUndoRedoClientManager
    {
        bool IsUndoRedoInProgress { get; }

        bool SpaceClaimCheckPointHidden { get; set; }

        void CreateCheckPoint(string name);
    }

    /// <summary>
    /// Records the named check points (each one changes the undo session and is announced), and runs undo and redo
    /// over them: the state change is announced while IsUndoRedoInProgress is true.
    /// </summary>
    public class TcUndoRedoClientManager : TiUndoRedoClientManager, TiUndoRedoUIClientManager, TiUndoRedoEventNotifier
    {
        private readonly Stack<string> mRedo = new Stack<string>();

        public event EventHandler<TcUndoRedoEventArgs> UndoRedoStateChanged;

        public event EventHandler<TcSessionChangedEventArgs> SessionChanged;

        public IList<string> CheckPoints { get; } = new List<string>();

        public bool IsUndoRedoInProgress { get; private set; }

        public bool SpaceClaimCheckPointHidden { get; set; }

        public void CreateCheckPoint(string name)
        {
            CheckPoints.Add(name);
            mRedo.Clear();
            SessionChanged?.Invoke(this, new TcSessionChangedEventArgs(name));
        }

        public bool Undo()
        {
            if (CheckPoints.Count == 0)
            {
                return false;
            }

            mRedo.Push(CheckPoints[CheckPoints.Count - 1]);
            CheckPoints.RemoveAt(CheckPoints.Count - 1);
            Announce(TeStateChangeOperation.Undo);
            return true;
        }

        public bool Redo()
        {
            if (mRedo.Count == 0)
            {
                return false;
            }

            CheckPoints.Add(mRedo.Pop());
            Announce(TeStateChangeOperation.Redo);
            return true;
        }

        private void Announce(TeStateChangeOperation operation)
        {
            IsUndoRedoInProgress = true;
            try
            {
                UndoRedoStateChanged?.Invoke(this, new TcUndoRedoEventArgs(operation, true));
            }
            finally
            {
                IsUndoRedoInProgress = false;
            }
        }
    }
}
