// Stand-in for Android.Content.BroadcastReceiver and its manifest attribute; explicit broadcasts reach a new receiver.
using System;

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>An intent naming a receiver class is delivered to a fresh instance of it, as Android does.</summary>
        internal static void Deliver(Context context, Intent intent)
        {
            if (intent.ActivityType != null && typeof(BroadcastReceiver).IsAssignableFrom(intent.ActivityType))
                ((BroadcastReceiver)Activator.CreateInstance(intent.ActivityType)).OnReceive(context, intent);
        }
    }
}
