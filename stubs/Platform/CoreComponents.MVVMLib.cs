// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.MVVMLib): a small working replacement holding only the members the add-in calls.
using System;
using System.ComponentModel;
using Valdano.DradaRio.CoreComponents.Interface.MVVM;

namespace Valdano.DradaRio.CoreComponents.MVVMLib
{
    /// <summary>A view model that tells its listeners (and WPF bindings) which property changed.</summary>
    public abstract class TcBaseViewModel : INotifyPropertyChanged
    {
        public event EventHandler<TcPropertyChangedEventArgs> PropertyChanged;

        private event PropertyChangedEventHandler BindingPropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add => BindingPropertyChanged += value;
            remove => BindingPropertyChanged -= value;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            var args = new TcPropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, args);
            BindingPropertyChanged?.Invoke(this, args);
        }
    }
}
