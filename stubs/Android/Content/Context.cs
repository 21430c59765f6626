// Stand-in for Android.Content.Context: the services an activity reaches through itself.
using System;
using Android.App;
using Android.StandIn;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public virtual Context ApplicationContext => this;

        public virtual void StartActivity(Intent intent) => Host.StartFrom(this as Activity, intent, -1);

        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void SendBroadcast(Intent intent)
        {
            Host.Broadcasts.Add(intent);
            BroadcastReceiver.Deliver(this, intent);
        }
    }

    public class ContextWrapper : Context
    {
    }
}

namespace Android.Views
{
    public class ContextThemeWrapper : Android.Content.ContextWrapper
    {
    }
}
