// Stand-in for Mono.Android's Android.Content, .Content.PM and .Content.Res, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
    public class Context
    {
        static readonly HashSet<string> _granted = new HashSet<string>();

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public string PackageName => PM.PackageManager.Manifest?.Attribute("package")?.Value ?? "";

        /// <summary>
        /// Here the activity is created and its OnCreate and OnResume run before this returns, or
        /// are posted to the main thread; Android only schedules the launch.
        /// </summary>
        public virtual void StartActivity(Intent intent) => App.Activity.Start(intent.Type);

        // Android keeps one permission state per app: granted once requested.
        internal static void Grant(IEnumerable<string> permissions) { lock (_granted) foreach (var p in permissions) _granted.Add(p); }
        internal static bool IsGranted(string permission) { lock (_granted) return _granted.Contains(permission); }
    }

    public class Intent
    {
        internal Type Type { get; }
        public Intent(Context packageContext, Type type) { Type = type; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public class PackageInfo
    {
        public int VersionCode { get; internal set; }
    }

    public class PackageManager
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        // The app's Properties/AndroidManifest.xml, copied next to the app's assemblies by its build.
        internal static XElement Manifest => new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() }
            .Select(d => Path.Combine(d, "AndroidManifest.xml")).Where(File.Exists)
            .Select(f => XDocument.Load(f).Root).FirstOrDefault();

        /// <summary>
        /// The flags are ignored, and an unknown package throws InvalidOperationException, where
        /// Android throws PackageManager.NameNotFoundException.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var m = Manifest;
            if (m == null || m.Attribute("package")?.Value != packageName) throw new InvalidOperationException("Package not found: " + packageName);
            int.TryParse(m.Attribute(A + "versionCode")?.Value, out int code);
            return new PackageInfo { VersionCode = code };
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
    }
}
