// Stand-in for Xam.Plugins.Settings (Plugin.Settings): values kept in settings.json in the app's data folder, read on
// every get and written on every set, so they outlive a restart. The folder is HOME (SpecialFolder.UserProfile): on
// Android SpecialFolder.Personal is the app's files folder, but on .NET for Linux it is $HOME/Documents, "" when missing.
using System.Globalization;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        bool GetValueOrDefault(string key, bool defaultValue);
        string GetValueOrDefault(string key, string defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        void AddOrUpdateValue(string key, bool value);
        void AddOrUpdateValue(string key, string value);
        void AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        private sealed class FileSettings : ISettings
        {
            private static readonly object Gate = new();

            private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "settings.json");

            private static Dictionary<string, string> Load(string path)
                => File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();

            private static string Get(string key) { lock (Gate) return Load(FilePath).GetValueOrDefault(key); }

            private static void Set(string key, string value)
            {
                lock (Gate)
                {
                    var path = FilePath;
                    var values = Load(path);
                    values[key] = value;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, JsonSerializer.Serialize(values));
                }
            }

            public bool GetValueOrDefault(string key, bool defaultValue) => Get(key) is { } s ? bool.Parse(s) : defaultValue;
            public string GetValueOrDefault(string key, string defaultValue) => Get(key) ?? defaultValue;
            public DateTime GetValueOrDefault(string key, DateTime defaultValue)
                => Get(key) is { } s ? DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;
            public void AddOrUpdateValue(string key, bool value) => Set(key, value.ToString());
            public void AddOrUpdateValue(string key, string value) => Set(key, value);
            public void AddOrUpdateValue(string key, DateTime value) => Set(key, value.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
