// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings
{
    public interface TiApplicationSettingsManager
    {
        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);

        void SetValue<T>(string key, T value);
    }

    /// <summary>
    /// Reads the add-in's settings file (lines "key=value", '#' starts a comment) found beside the add-in assembly,
    /// and writes changed values back to it.
    /// </summary>
    public class TcApplicationSettingsManager : TiApplicationSettingsManager
    {
        public const string SettingsFileName = "BoostDesign.settings";

        private readonly Dictionary<string, string> mValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public TcApplicationSettingsManager()
            : this(FindSettingsFile())
        {
        }

        public TcApplicationSettingsManager(string filePath)
        {
            FilePath = filePath;
            if (File.Exists(filePath))
            {
                foreach (var line in File.ReadAllLines(filePath).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
                {
                    int separator = line.IndexOf('=');
                    if (separator > 0)
                    {
                        mValues[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                    }
                }
            }
        }

        public string FilePath { get; }

        /// <summary>The settings file beside the add-in assembly (else beside this assembly, else in the application's folder).</summary>
        public static string FindSettingsFile()
        {
            var folders = new[]
            {
                Path.GetDirectoryName(SystemFW.Helper.TcAssemblyHelper.RootAssembly.Location),
                Path.GetDirectoryName(typeof(TcApplicationSettingsManager).Assembly.Location),
                AppDomain.CurrentDomain.BaseDirectory
            }.Where(f => !string.IsNullOrEmpty(f)).ToList();
            return folders.Select(f => Path.Combine(f, SettingsFileName)).FirstOrDefault(File.Exists) ?? Path.Combine(folders.First(), SettingsFileName);
        }

        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default(T);

        public bool TryGetValue<T>(string key, out T value)
        {
            value = default(T);
            if (key == null || !mValues.TryGetValue(key, out var text))
            {
                return false;
            }

            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                value = (T)(type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
                return false;
            }
        }

        public void SetValue<T>(string key, T value)
        {
            mValues[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(FilePath) && Directory.Exists(Path.GetDirectoryName(FilePath)))
            {
                var lines = File.Exists(FilePath) ? File.ReadAllLines(FilePath).ToList() : new List<string>();
                int index = lines.FindIndex(l => l.Split('=')[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase) && l.Contains("="));
                var line = key + "=" + mValues[key];
                if (index >= 0)
                {
                    lines[index] = line;
                }
                else
                {
                    lines.Add(line);
                }

                File.WriteAllLines(FilePath, lines);
            }
        }
    }

    public static class TcSettingsUtility
    {
        /// <summary>True when the settings say that only the CAD part of the product is installed (key "Application.PureCadEnvironment").</summary>
        public static bool IsPureCadEnvironment =>
            SystemFW.TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>()?.GetValue<bool>("Application.PureCadEnvironment") ?? false;
    }

    /// <summary>The named values of a PDM object that are not properties of its class.</summary>
    public class TcCustomPropertyCollection
    {
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        public object this[string name]
        {
            get => mValues.TryGetValue(name, out var value) ? value : null;
            set => mValues[name] = value;
        }

        public IEnumerator<string> GetPropertyNamesEnumerator() => mValues.Keys.ToList().GetEnumerator();
    }

    /// <summary>The application settings shown in the properties panel: one custom property per setting.</summary>
    public class TcPDMAppSettingObject : ProcessDataModel.TcPDMObject
    {
        private readonly TcCustomPropertyCollection mProperties = new TcCustomPropertyCollection();

        public TcPDMAppSettingObject(IDictionary<string, object> settings)
        {
            foreach (var setting in settings ?? new Dictionary<string, object>())
            {
                mProperties[setting.Key] = setting.Value;
            }
        }

        public TcCustomPropertyCollection GetAllCustomProperties() => mProperties;
    }
}
