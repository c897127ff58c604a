// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.TaskFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.CoreComponents.Interface.TaskFramework
{
    public sealed class TcTaskTypeIdentification : IEquatable<TcTaskTypeIdentification>
    {
        public TcTaskTypeIdentification(string taskTypeID)
        {
            TaskTypeID = taskTypeID;
        }

        public string TaskTypeID { get; }

        public bool Equals(TcTaskTypeIdentification other) => other != null && other.TaskTypeID == TaskTypeID;

        public override bool Equals(object obj) => Equals(obj as TcTaskTypeIdentification);

        public override int GetHashCode() => TaskTypeID?.GetHashCode() ?? 0;

        public override string ToString() => TaskTypeID;

        public static bool operator ==(TcTaskTypeIdentification left, TcTaskTypeIdentification right) =>
            ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));

        public static bool operator !=(TcTaskTypeIdentification left, TcTaskTypeIdentification right) => !(left == right);
    }

    public enum TePriority
    {
        Critical,
        Warning
    }

    public interface TiTaskToken
    {
        bool IsCompleted { get; }

        void Attach(TiTask task);

        void Complete(TiTask task);

        void Detach(TiTask task);

        void RegisterCallback(Action callback);
    }

    // A token follows the tasks given to it; when the last of them is done it is completed and calls back.
    public class TcTaskToken : TiTaskToken
    {
        private readonly List<TiTask> mPending = new List<TiTask>();
        private readonly List<Action> mCallbacks = new List<Action>();

        public TcTaskToken(bool isGroupToken)
        {
            IsGroupToken = isGroupToken;
        }

        public bool IsGroupToken { get; }

        public bool IsCompleted { get; private set; }

        public void Attach(TiTask task)
        {
            IsCompleted = false;
            mPending.Add(task);
        }

        public void Complete(TiTask task)
        {
            mPending.Remove(task);
            if (mPending.Count == 0 && !IsCompleted)
            {
                IsCompleted = true;
                var callbacks = mCallbacks.ToList();
                mCallbacks.Clear();
                callbacks.ForEach(callback => callback());
            }
        }

        public void Detach(TiTask task) => mPending.Remove(task);

        public void RegisterCallback(Action callback)
        {
            if (IsCompleted)
            {
                callback();
            }
            else
            {
                mCallbacks.Add(callback);
            }
        }
    }

    public interface TiProblem
    {
        TcTaskTypeIdentification ProblemId { get; }

        TcTaskParam AdditionalParams { get; }

        IList<string> DisplayNameParams { get; }

        bool IsIgnored { get; set; }

        event EventHandler ProblemIgnored;

        event EventHandler ProblemUnIgnored;
    }

    public class TcProblemViewCustomizer
    {
        public List<string> DisplayNameParams { get; set; } = new List<string>();

        public List<string> DisplayDescriptionParams { get; set; } = new List<string>();

        public bool IsTaskPriorityUserSet { get; set; }

        public TePriority TaskPriority { get; set; }
    }

    public interface TiTaskPreExecution
    {
        void PreExecute();
    }

    public interface TiTaskBulletin
    {
        TiTaskToken GetRunningTaskToken(TiTaskToken taskToken);

        void RegisterCallbackOnCompletion(TiTaskToken taskToken, Action callback);
    }

    // Tells which task tokens still run and calls back when they complete.
    public class TcTaskBulletin : TiTaskBulletin
    {
        public TiTaskToken GetRunningTaskToken(TiTaskToken taskToken) => taskToken != null && !taskToken.IsCompleted ? taskToken : null;

        public void RegisterCallbackOnCompletion(TiTaskToken taskToken, Action callback) => taskToken.RegisterCallback(callback);
    }
}
