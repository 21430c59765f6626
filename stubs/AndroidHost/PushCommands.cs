// Part of the device stand-in: a push message reaches the app's messaging service, a new push token is issued, and posted notifications are shown and tapped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.StandIn;
using Firebase.Iid;
using Firebase.Messaging;

namespace AndroidHost
{
    public static class PushCommands
    {
        public static void Register()
        {
            Program.Renderers.Add(a => string.Concat(NotificationManager.Posted.Select((p, i) => "Notification " + i + ": " + p.Value + "\n")));
            Program.On("push", a =>
            {
                var service = (FirebaseMessagingService)Activator.CreateInstance(AppService(typeof(FirebaseMessagingService)));
                // key=value pairs; a word without '=' continues the value before it (push vid=101-1 message=Over speed).
                var data = new Dictionary<string, string>();
                string key = null;
                foreach (var word in a)
                    if (word.Contains('=')) { var kv = word.Split('=', 2); data[key = kv[0]] = kv[1]; }
                    else data[key] += " " + word;
                service.OnMessageReceived(new RemoteMessage(data));
                return true;
            });
            Program.On("token", a =>
            {
                FirebaseInstanceId.Instance.NewToken();
                ((FirebaseInstanceIdService)Activator.CreateInstance(AppService(typeof(FirebaseInstanceIdService)))).OnTokenRefresh();
                return true;
            });
            Program.On("notification", a =>
            {
                NotificationManager.Tap(a.Length > 0 ? int.Parse(a[0]) : 0);
                Host.Run(TimeSpan.FromMilliseconds(500));
                return true;
            });
        }

        /// <summary>The app's service class that extends the given Firebase service.</summary>
        static Type AppService(Type baseType)
        {
            foreach (var file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "App4*.dll"))
                System.Reflection.Assembly.Load(System.IO.Path.GetFileNameWithoutExtension(file));
            return AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name.StartsWith("App4"))
                .SelectMany(x => x.GetTypes()).FirstOrDefault(t => t.IsSubclassOf(baseType))
                ?? throw new InvalidOperationException("The app has no " + baseType.Name);
        }
    }
}
