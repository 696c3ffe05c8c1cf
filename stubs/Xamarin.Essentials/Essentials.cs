// Stand-in for Xamarin.Essentials, written for this project: SecureStorage in a small file, vibration reported as a device action (the screen prints it).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly KeyValueFile File = new KeyValueFile(".securestorage");

        public static Task<string> GetAsync(string key) => Task.FromResult(File.Get(key));

        public static Task SetAsync(string key, string value)
        {
            File.Set(key, value ?? throw new ArgumentNullException(nameof(value)));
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
