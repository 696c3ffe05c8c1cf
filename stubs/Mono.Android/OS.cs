// Stand-in for Mono.Android's Android.OS, Android.Util, Android.Views, Android.Manifest, Android.Runtime and Java.IO, written for this project.
using System.IO;

namespace Android.OS
{
    public class Bundle { }
    public class PersistableBundle { }

    public enum BuildVersionCodes { M = 23, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always P in this stub, unlike Android, which reports the device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        /// <summary>The folder named by the environment variable EXTERNAL_STORAGE, default "sdcard" under the current folder; created if missing.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var dir = System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "sdcard" : dir);
                Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }
    }
}

namespace Android.Util
{
    // A phone: 1080 x 1920 pixels at density 3 (360 x 640 dp).
    public class DisplayMetrics
    {
        public int WidthPixels => 1080;
        public int HeightPixels => 1920;
        public float Density => 3f;
    }
}

namespace Android.Views
{
    public enum Keycode { VolumeUp = 24, VolumeDown = 25 }

    public class KeyEvent { }

    [System.Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80 }

    public class Window
    {
        /// <summary>
        /// Does nothing in this stub; Android applies the flags to the window.
        /// </summary>
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
    }
}

namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string Vibrate = "android.permission.VIBRATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

// Only imported by the app (using Android.Bluetooth / Android.Widget): one type each so the usings compile.
namespace Android.Bluetooth { public class BluetoothAdapter { } }
namespace Android.Widget { public class Toast { } }

namespace Java.IO
{
    public class File
    {
        public File(string path) { Path = path; }
        public string Path { get; }
    }
}
