// Test-only helper: a fresh device and a fresh tracking service (in-process, on a free loopback port) for each test.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.StandIn;
using App4.AVLViewShared.Data;
using App4.Screens;
using AvlServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace App4.Tests.Tracking
{
    public abstract class TrackingTest : IDisposable
    {
        protected readonly WebApplication Service;
        protected Store Store => Service.Services.GetRequiredService<Store>();

        protected TrackingTest()
        {
            AndroidHost.Program.Register();
            Host.Reset();
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            SharedUtilityFunctions.Clear();
            SharedUtilityFunctions.lang = "en";
            ConnectionLostPage.connLostCount = 0;
            Service = AvlServer.Program.Create("http://127.0.0.1:" + FreePort());
            Task.Run(() => Service.StartAsync()).Wait();
            UseService(Service.Urls.First());
        }

        public void Dispose() => Task.Run(async () => { await Service.StopAsync(); await Service.DisposeAsync(); }).Wait();

        /// <summary>Points the app at a service address (a closed port stands for the service being down).</summary>
        protected static void UseService(string url)
        {
            Environment.SetEnvironmentVariable("APP4_WEBSERVICE_URL", url + "/");
            Environment.SetEnvironmentVariable("APP4_WEBSERVICE_URL_USER", url + "/user/");
        }

        protected static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        protected static ISharedPreferences Prefs => Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Application.Context);

        protected static Activity Start<T>(params (string key, string value)[] extras) where T : Activity
        {
            var intent = new Intent();
            foreach (var (key, value) in extras) intent.PutExtra(key, value);
            return Host.Start(typeof(T), intent);
        }

        /// <summary>Lets the app run until an activity of this type is on top.</summary>
        protected static T WaitFor<T>(int seconds = 10) where T : Activity
        {
            Assert.True(Host.RunUntil(() => Host.Current is T, TimeSpan.FromSeconds(seconds)), "expected " + typeof(T).Name + ", showing " + AndroidHost.Program.Show());
            return (T)Host.Current;
        }

        /// <summary>Lets the app run until a dialog shows; returns its text.</summary>
        protected static string WaitForDialog()
        {
            Assert.True(Host.RunUntil(() => Host.Dialogs.Any(d => !(d is ProgressDialog)), TimeSpan.FromSeconds(10)), "expected a dialog, showing " + AndroidHost.Program.Show());
            return Host.Dialogs.Last(d => !(d is ProgressDialog)).ToString();
        }

        /// <summary>Types one host command, as a person would.</summary>
        protected static void Do(string command) => Assert.Null(AndroidHost.Program.Execute(command));

        protected static string Text(int id) => ((Android.Widget.TextView)Host.Current.FindViewById(id)).Text;

        protected static string S(int id) => Application.Context.Resources.GetString(id);

        /// <summary>Signs in through the screens as a user with stored credentials would, ending on the expired-subscription page.</summary>
        protected static void SignIn(string user, string password, string org)
        {
            Prefs.Edit().PutString("userinfo", user + "~" + password).PutString("dbUrl", org).Apply();
            Start<SplashScreen>();
            WaitFor<ExpiredPage>();
        }
    }
}
