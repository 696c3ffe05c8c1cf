// Stand-in for Xamarin.Essentials, written for this project: SecureStorage in a small file, vibration reported as a device action (the screen prints it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        // One "key<TAB>value" line per entry (escaped), in the app's storage root (EXTERNAL_STORAGE, default ./sdcard).
        static readonly object _lock = new object();
        static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
                return Path.Combine(Path.GetFullPath(string.IsNullOrEmpty(dir) ? "sdcard" : dir), ".securestorage");
            }
        }

        static Dictionary<string, string> Load(string path) => !File.Exists(path) ? new Dictionary<string, string>()
            : File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2)
                  .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]));

        public static Task<string> GetAsync(string key)
        {
            lock (_lock) return Task.FromResult(Load(FilePath).TryGetValue(key, out var v) ? v : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (_lock)
            {
                var path = FilePath;
                var values = Load(path);
                values[key] = value ?? throw new ArgumentNullException(nameof(value));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
            }
            return Task.CompletedTask;
        }
    }

    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;
    }

    public static class Vibration
    {
        public static void Vibrate() => Vibrate(TimeSpan.FromMilliseconds(500));
        public static void Vibrate(TimeSpan duration) => Xamarin.Forms.Internals.DeviceActions.Report($"vibration {(int)duration.TotalMilliseconds} ms");
    }

    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
    }
}
