// Written for this project, compiled into the Plugin.Settings and Xamarin.Essentials stand-ins: the values they keep
// between runs, one "key<TAB>value" line per entry (escaped), in a file of the phone's storage root (EXTERNAL_STORAGE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

sealed class KeyValueFile
{
    readonly object _lock = new object();
    readonly string _name;

    public KeyValueFile(string name) => _name = name;

    string FilePath => Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, _name);

    static Dictionary<string, string> Load(string path) => !File.Exists(path) ? new Dictionary<string, string>()
        : File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2)
              .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]));

    public string Get(string key) { lock (_lock) return Load(FilePath).TryGetValue(key, out var v) ? v : null; }

    public void Set(string key, string value)
    {
        lock (_lock)
        {
            var path = FilePath;
            var values = Load(path);
            values[key] = value;
            File.WriteAllLines(path, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }
    }
}
