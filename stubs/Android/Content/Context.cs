// Stand-in for Android.Content.Context: the services an activity reaches through itself.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.StandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        /// <summary>
        /// Returns this context itself, unlike Android, which returns the single application-wide
        /// context.
        /// </summary>
        public virtual Context ApplicationContext => this;

        public virtual void StartActivity(Intent intent) => Host.StartFrom(this as Activity, intent, -1);

        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void SendBroadcast(Intent intent)
        {
            Host.Broadcasts.Add(intent);
            BroadcastReceiver.Deliver(this, intent);
        }

        public const string LayoutInflaterService = "layout_inflater";
        public const string ConnectivityService = "connectivity";
        public const string VibratorService = "vibrator";
        public const string InputMethodService = "input_method";
        public const string TelephonyService = "phone";
        public const string PowerService = "power";
        public const string SearchService = "search";
        public const string NotificationService = "notification";

        /// <summary>The app assembly whose resources this context reads.</summary>
        internal virtual Assembly AppAssembly => GetType().Assembly;

        static readonly Dictionary<Assembly, Resources> resources = new Dictionary<Assembly, Resources>();

        public virtual Resources Resources
        {
            get
            {
                lock (resources)
                {
                    if (!resources.TryGetValue(AppAssembly, out var r)) resources[AppAssembly] = r = new Resources(AppAssembly);
                    return r;
                }
            }
        }

        public string GetString(int resId) => Resources.GetString(resId);

        public ContentResolver ContentResolver => new ContentResolver();

        /// <summary>The app's own folder of that type, under the host user's local application data.</summary>
        public Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), PackageName, "files", type));

        public string PackageName => PackageManager.Info(AppAssembly).PackageName;

        public PackageManager PackageManager => new PackageManager(AppAssembly);

        public ApplicationInfo ApplicationInfo => PackageManager.Application(AppAssembly);

        /// <summary>
        /// The mode is ignored here; Android applies it to the preferences file.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        /// <summary>The app's private files: a folder named after the package in the user's local application data.</summary>
        public Java.IO.File FilesDir
        {
            get
            {
                var dir = new Java.IO.File(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), PackageName, "files"));
                dir.Mkdirs();
                return dir;
            }
        }

        /// <summary>
        /// Names outside the switch, such as "location", give null here, unlike Android, which
        /// returns that service.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService: return new Android.Views.LayoutInflater(this);
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case VibratorService: return new Android.OS.Vibrator();
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                case PowerService: return new Android.OS.PowerManager();
                case SearchService: return new Android.App.SearchManager();
                case NotificationService: return new Android.App.NotificationManager();
                default: return null;
            }
        }
    }

    public class ContextWrapper : Context
    {
        /// <summary>
        /// Returns the wrapper itself, unlike Android, which returns the wrapped context.
        /// </summary>
        public Context BaseContext => this;
    }
}

namespace Android.Views
{
    public class ContextThemeWrapper : Android.Content.ContextWrapper
    {
    }
}
