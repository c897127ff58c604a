// Replacement for the maker's platform (Valdano.DradaRio.Interface.NativeInterfaces): a small working replacement holding only the members the add-in calls.
using System;

namespace Valdano.DradaRio.Interface.NativeInterfaces
{
    public class TcSubjectEventArgs<T> : EventArgs
    {
        public TcSubjectEventArgs(T subject) { Subject = subject; }
        public T Subject { get; }
    }

    // A progress overlay over the host window; here it keeps the title and status it shows and writes them to the console.
    public sealed class TcProgressOverlayService : IDisposable
    {
        public TcProgressOverlayService(string title) { Title = title; }
        public string Title { get; }
        public string Status { get; private set; }
        public bool IsShown { get; private set; }

        public void ShowNonModalOverlay(string status)
        {
            Status = status;
            IsShown = true;
            Console.WriteLine($"{Title}: {status}");
        }

        public void Dispose() => IsShown = false;
    }
}
