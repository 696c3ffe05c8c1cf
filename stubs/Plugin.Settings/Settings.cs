// Stand-in for Xam.Plugins.Settings, written for this project: string/int values kept in a small file between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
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

    // One "key<TAB>value" line per entry (escaped), in the app's storage root (EXTERNAL_STORAGE, default ./sdcard).
    sealed class FileSettings : ISettings
    {
        readonly object _lock = new object();

        static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
                return Path.Combine(Path.GetFullPath(string.IsNullOrEmpty(dir) ? "sdcard" : dir), ".settings");
            }
        }

        static Dictionary<string, string> Load(string path) => !File.Exists(path) ? new Dictionary<string, string>()
            : File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2)
                  .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]));

        string Get(string key) { lock (_lock) return Load(FilePath).TryGetValue(key, out var v) ? v : null; }

        bool Set(string key, string value)
        {
            lock (_lock)
            {
                var path = FilePath;
                var values = Load(path);
                values[key] = value ?? "";
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
                return true;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key) ?? defaultValue;
        public int GetValueOrDefault(string key, int defaultValue) => int.TryParse(Get(key), out var v) ? v : defaultValue;
        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value) => Set(key, value.ToString());
    }
}
