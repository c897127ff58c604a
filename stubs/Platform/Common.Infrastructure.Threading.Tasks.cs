// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.Threading.Tasks): a small working replacement holding only the members the add-in calls.
using System;
using System.Threading;

namespace Valdano.DradaRio.Common.Infrastructure.Threading.Tasks
{
    using Task = System.Threading.Tasks.Task;
    using TaskContinuationOptions = System.Threading.Tasks.TaskContinuationOptions;
    using TaskScheduler = System.Threading.Tasks.TaskScheduler;

    /// <summary>The scheduler of the UI thread: the one of the synchronization context of the thread that first reads Instance.</summary>
    public static class TcUiTaskScheduler
    {
        private static readonly Lazy<TaskScheduler> sInstance = new Lazy<TaskScheduler>(
            () => SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default);

        public static TaskScheduler Instance => sInstance.Value;
    }

    public static class TcTaskExtrasExtensions
    {
        public static Thread UIThread { get; private set; }

        public static void SetUIThread() => UIThread = Thread.CurrentThread;

        /// <summary>Hands a faulted task's exception to the handler.</summary>
        public static Task Catch(this Task task, Action<Exception> handler) =>
            task.ContinueWith(t => handler(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
    }
}
