// Replacement for the maker's platform (Valdano.DradaRio.MVVM): a small working replacement holding only the members the add-in calls.
using System.ComponentModel;

namespace Valdano.DradaRio.MVVM
{
    /// <summary>An entity that tells bindings which of its properties changed.</summary>
    public abstract class TcBaseObservableEntity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
