// Stand-in for Xamarin.Forms' Android platform: Forms.Init installs plain platform services so real pages run.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized) return;
            Device.PlatformServices = new StandInPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, StandInSystemResources>();
            IsInitialized = true;
        }

        class StandInSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class StandInTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer() =>
                timer = new Timer(_ => Host.Loop.Post(__ => SendSignals(), null), null, 16, 16);

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        class StandInPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != Host.UiThread;
            /// <summary>
            /// Always Light here, while Forms on Android follows the system's dark mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Host.Loop.Post(_ => action(), null);

            public Ticker CreateTicker() => new StandInTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) =>
                Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 22, NamedSize.Title => 24, _ => 14,
            };

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// Always fails here with an IOException, while Forms on Android downloads the stream.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                Task.FromException<Stream>(new IOException("No network on this device: " + uri));

            /// <summary>
            /// Throws here, while Forms on Android returns the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => Host.StartedIntents.Add(new Intent("android.intent.action.VIEW").SetData(Android.Net.Uri.Parse(uri.ToString())));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                void Tick()
                {
                    if (callback()) Host.Loop.PostDelayed(Tick, interval);
                }
                Host.Loop.PostDelayed(Tick, interval);
            }

            public void QuitApplication() => Host.Current?.Finish();

            /// <summary>
            /// Each view measures the smaller of the width constraint and 320, by 40, here, instead
            /// of being measured by its native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(Math.Min(widthConstraint, 320), 40));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>Hosts a Forms application in an activity: starts, resumes and sleeps it with the activity.</summary>
    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        bool started, sleeping;

        public Application Application { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (Application == null) return;
            if (!started) Application.SendStart();
            started = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (sleeping) Application?.SendResume();
            sleeping = false;
        }

        protected override void OnPause()
        {
            base.OnPause();
            Application?.SendSleep();
            sleeping = true;
        }

        public override void OnBackPressed()
        {
            if (Application?.MainPage?.SendBackButtonPressed() == true) return;
            base.OnBackPressed();
        }
    }
}
