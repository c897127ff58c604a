using System.Windows;
using System.Windows.Input;

namespace Valdano.DradaRio.BoostDesign.PunchTools
{
    /// <summary>
    /// Dialog window hosting a tool list view: centred on its owner, not in the taskbar, closed by
    /// Escape.
    /// </summary>
    public class TcToolsMainWindow : Window
    {
        public TcToolsMainWindow()
        {
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            };
        }
    }
}
