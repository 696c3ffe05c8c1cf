// Stand-in for Xam.Plugins.Settings, written for this project: string/int values kept in a small file between runs.
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Unlike the plugin's interface, this one holds only string and int values and takes no
    /// optional file name.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    sealed class FileSettings : ISettings
    {
        readonly KeyValueFile _file = new KeyValueFile(".settings");

        public string GetValueOrDefault(string key, string defaultValue) => _file.Get(key) ?? defaultValue;
        public int GetValueOrDefault(string key, int defaultValue) => int.TryParse(_file.Get(key), out var v) ? v : defaultValue;
        public bool AddOrUpdateValue(string key, string value) { _file.Set(key, value ?? ""); return true; }
        public bool AddOrUpdateValue(string key, int value) => AddOrUpdateValue(key, value.ToString());
    }
}
