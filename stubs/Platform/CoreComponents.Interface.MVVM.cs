// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.MVVM): a small working replacement holding only the members the add-in calls.
using System.ComponentModel;
using System.Drawing;

namespace Valdano.DradaRio.CoreComponents.Interface.MVVM
{
    public interface TiModel
    {
    }

    public class TcPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public TcPropertyChangedEventArgs(string propertyName)
            : base(propertyName)
        {
        }
    }

    public interface TiViewModel
    {
        void Activate();

        void Deactivate();

        void Cleanup();
    }

    public interface TiComponentViewModel
    {
        void ShowComponents();

        void Render();

        void HideComponents();

        void SetColor(Color color);

        void SetDefaultColor();
    }
}
