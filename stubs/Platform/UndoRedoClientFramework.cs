// Replacement for the maker's platform (Valdano.DradaRio.UndoRedoClientFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.UndoRedo;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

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
    /// over them: the state change is announced while IsUndoRedoInProgress is true. As the host's, the undo session is
    /// the active window's document's own: a subscriber that lives in a document (a custom object of one of its parts)
    /// hears only that document's changes, any other subscriber every document's.
    /// </summary>
    public class TcUndoRedoClientManager : TiUndoRedoClientManager, TiUndoRedoUIClientManager, TiUndoRedoEventNotifier
    {
        private readonly Dictionary<object, List<string>> mCheckPoints = new Dictionary<object, List<string>>();
        private readonly Dictionary<object, Stack<string>> mRedo = new Dictionary<object, Stack<string>>();

        public event EventHandler<TcUndoRedoEventArgs> UndoRedoStateChanged;

        public event EventHandler<TcSessionChangedEventArgs> SessionChanged;

        public IList<string> CheckPoints => Session(mCheckPoints);

        public bool IsUndoRedoInProgress { get; private set; }

        public bool SpaceClaimCheckPointHidden { get; set; }

        public void CreateCheckPoint(string name)
        {
            CheckPoints.Add(name);
            Session(mRedo).Clear();
            Notify(SessionChanged, new TcSessionChangedEventArgs(name));
        }

        public bool Undo()
        {
            if (CheckPoints.Count == 0)
            {
                return false;
            }

            Session(mRedo).Push(CheckPoints[CheckPoints.Count - 1]);
            CheckPoints.RemoveAt(CheckPoints.Count - 1);
            Announce(TeStateChangeOperation.Undo);
            return true;
        }

        public bool Redo()
        {
            if (Session(mRedo).Count == 0)
            {
                return false;
            }

            CheckPoints.Add(Session(mRedo).Pop());
            Announce(TeStateChangeOperation.Redo);
            return true;
        }

        private static Document ActiveDocument => Window.ActiveWindow?.Document;

        private T Session<T>(Dictionary<object, T> sessions) where T : new()
        {
            object key = (object)ActiveDocument ?? this;
            if (!sessions.TryGetValue(key, out var session))
            {
                sessions[key] = session = new T();
            }
            return session;
        }

        private void Notify<T>(EventHandler<T> handlers, T args)
        {
            foreach (EventHandler<T> handler in handlers?.GetInvocationList() ?? new Delegate[0])
            {
                if (!(handler.Target is TcCustomObject customObject) || customObject.Part?.SCPart?.Document == ActiveDocument)
                {
                    handler(this, args);
                }
            }
        }

        private void Announce(TeStateChangeOperation operation)
        {
            IsUndoRedoInProgress = true;
            try
            {
                Notify(UndoRedoStateChanged, new TcUndoRedoEventArgs(operation, true));
            }
            finally
            {
                IsUndoRedoInProgress = false;
            }
        }
    }
}
