// Stand-in for Android.Content.PM.PackageManager: the app's package name and version, read from its manifest.
using System.Reflection;
using Android.StandIn;

namespace Android.Content.PM
{
    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public int VersionCode { get; internal set; }
        public string VersionName { get; internal set; }
    }

    /// <summary>The manifest's application element: debuggable="true" sets Debuggable.</summary>
    public class ApplicationInfo : Java.Lang.Object
    {
        public ApplicationInfoFlags Flags { get; internal set; }
    }

    [System.Flags]
    public enum ApplicationInfoFlags { Debuggable = 2 }

    public class ResolveInfo : Java.Lang.Object
    {
    }

    public class PackageManager : Java.Lang.Object
    {
        readonly Assembly app;

        internal PackageManager(Assembly app) { this.app = app; }

        /// <summary>
        /// The packageName and flags are ignored, so this always describes the app's own manifest.
        /// Android looks the name up instead, and throws NameNotFoundException for a package that
        /// is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => Info(app);

        /// <summary>The host answers camera requests (with a picture file it is given), so a camera app is there.</summary>
        public System.Collections.Generic.IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            intent.Action == Android.Provider.MediaStore.ActionImageCapture ? new[] { new ResolveInfo() } : new ResolveInfo[0];

        internal static ApplicationInfo Application(Assembly app) => new ApplicationInfo
        {
            Flags = (string)AppResources.For(app).Manifest()?.Root?.Element("application")?.Attribute(AppResources.AndroidNs + "debuggable") == "true" ? ApplicationInfoFlags.Debuggable : 0,
        };

        internal static PackageInfo Info(Assembly app)
        {
            var root = AppResources.For(app).Manifest()?.Root;
            var ns = AppResources.AndroidNs;
            return new PackageInfo
            {
                PackageName = (string)root?.Attribute("package") ?? app.GetName().Name,
                VersionCode = int.TryParse((string)root?.Attribute(ns + "versionCode"), out var code) ? code : 1,
                VersionName = (string)root?.Attribute(ns + "versionName") ?? "1.0",
            };
        }
    }

    [System.Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MatchDefaultOnly = 0x10000,
    }
}
