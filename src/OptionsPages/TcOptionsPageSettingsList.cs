using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.UIFramework.OptionsPage;

namespace Valdano.DradaRio.BoostDesign.OptionsPages
{
  /// <summary>
  /// A section of the design options page that lists application settings: a check box for each
  /// switch and a labelled text box for each number. Loading reads the values from the settings
  /// manager; saving writes back the values that changed.
  /// </summary>
  public abstract class TcOptionsPageSettingsList : TcOptionsPageControl
  {
    private readonly Dictionary<string, CheckBox> mSwitches = new Dictionary<string, CheckBox>();
    private readonly Dictionary<string, TextBox> mNumbers = new Dictionary<string, TextBox>();
    private readonly StackPanel mPanel = new StackPanel();
    private TiApplicationSettingsManager mSettingsManager;

    protected TcOptionsPageSettingsList(string header)
    {
      mPanel.Children.Add(new Label { Content = header });
      Content = mPanel;
    }

    protected void AddSwitch(string key, string text)
    {
      var checkBox = new CheckBox { Content = text };
      mSwitches[key] = checkBox;
      mPanel.Children.Add(checkBox);
    }

    protected void AddNumber(string key, string text)
    {
      var textBox = new TextBox { MinWidth = 80 };
      var row = new DockPanel();
      DockPanel.SetDock(textBox, Dock.Right);
      row.Children.Add(textBox);
      row.Children.Add(new Label { Content = text });
      mNumbers[key] = textBox;
      mPanel.Children.Add(row);
    }

    public override void LoadOptions(TiApplicationSettingsManager settingsManager)
    {
      mSettingsManager = settingsManager;
      foreach (var entry in mSwitches)
      {
        entry.Value.IsChecked = settingsManager.TryGetValue(entry.Key, out bool value) && value;
      }

      foreach (var entry in mNumbers)
      {
        entry.Value.Text = settingsManager.TryGetValue(entry.Key, out double value) ? value.ToString(CultureInfo.InvariantCulture) : string.Empty;
      }
    }

    public override void SaveOptions()
    {
      // Nothing was loaded, so there is nothing to write back.
      if (mSettingsManager == null)
      {
        return;
      }

      foreach (var entry in mSwitches)
      {
        bool value = entry.Value.IsChecked == true;
        if (!mSettingsManager.TryGetValue(entry.Key, out bool old) || old != value)
        {
          mSettingsManager.SetValue(entry.Key, value);
        }
      }

      // A text that is not a number leaves the setting as it was.
      foreach (var entry in mNumbers)
      {
        if (double.TryParse(entry.Value.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
            && (!mSettingsManager.TryGetValue(entry.Key, out double old) || old != value))
        {
          mSettingsManager.SetValue(entry.Key, value);
        }
      }
    }
  }
}
