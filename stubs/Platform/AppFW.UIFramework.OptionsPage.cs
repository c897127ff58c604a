// Replacement for the maker's platform (Valdano.DradaRio.AppFW.UIFramework.OptionsPage): a small working replacement holding only the members the add-in calls.
using Image = System.Drawing.Image;
using System.Windows.Controls;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;

namespace Valdano.DradaRio.AppFW.UIFramework.OptionsPage
{
    /// <summary>The content of an options page: loads its values from the settings and saves them back.</summary>
    public abstract class TcOptionsPageControl : UserControl
    {
        public abstract void LoadOptions(TiApplicationSettingsManager settingsManager);

        public abstract void SaveOptions();
    }

    /// <summary>
    /// An options page of the host: its name, hint and image, and the control (created when first shown) that
    /// edits the settings.
    /// </summary>
    public class TcOptionsPage<TControl> where TControl : TcOptionsPageControl, new()
    {
        private TControl mControl;

        public TcOptionsPage(TiApplicationSettingsManager settingsManager, string commandName, string pageName, string pageHint, Image image)
        {
            SettingsManager = settingsManager;
            CommandName = commandName;
            PageName = pageName;
            PageHint = pageHint;
            Image = image;
        }

        public TiApplicationSettingsManager SettingsManager { get; }

        public string CommandName { get; }

        public string PageName { get; }

        public string PageHint { get; }

        public Image Image { get; }

        public TControl Control
        {
            get
            {
                if (mControl == null)
                {
                    mControl = new TControl();
                    mControl.LoadOptions(SettingsManager);
                }

                return mControl;
            }
        }

        public void Save() => mControl?.SaveOptions();
    }
}
