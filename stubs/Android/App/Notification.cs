// Stand-in for Android's notifications: NotificationManager keeps what the app posts; the host lists them and taps one, which sends its PendingIntent.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;

namespace Android.App
{
    public enum NotificationImportance { Default = 3, High = 4 }
    public enum NotificationVisibility { Private = 0, Public = 1 }
    public enum NotificationPriority { Default = 0, High = 1 }
    [Flags] public enum PendingIntentFlags { OneShot = 0x40000000, UpdateCurrent = 0x8000000 }

    public class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public bool AutoCancel { get; internal set; }

        public override string ToString() => ContentTitle + ": " + ContentText;

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();

            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }

            /// <summary>
            /// SetSmallIcon, SetPriority, SetSound and SetVibrate return the builder without
            /// keeping their values, unlike Android's builder, which stores each of them in the
            /// notification it builds.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { n.ContentText = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetPriority(int priority) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Notification Build() => n;
        }

        public class BigTextStyle : Java.Lang.Object
        {
            public BigTextStyle BigText(string text) => this;
            public BigTextStyle SetBigContentTitle(string title) => this;
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; }
        public string Id { get; }
        public NotificationVisibility LockscreenVisibility { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>The notifications on the device's shade, by id, in the order posted.</summary>
        public static readonly List<KeyValuePair<int, Notification>> Posted = new List<KeyValuePair<int, Notification>>();

        static NotificationManager() { Host.Resetting += Posted.Clear; }

        /// <summary>
        /// This does nothing in this stub; Android registers the channel with the system.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }

        public void Notify(int id, Notification notification)
        {
            Posted.RemoveAll(p => p.Key == id);
            Posted.Add(new KeyValuePair<int, Notification>(id, notification));
        }

        /// <summary>The user taps a posted notification: it goes (when auto-cancel) and its intent is sent.</summary>
        public static void Tap(int index)
        {
            var n = Posted[index].Value;
            if (n.AutoCancel) Posted.RemoveAt(index);
            n.ContentIntent?.Send();
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        readonly Intent intent;

        PendingIntent(Intent intent) { this.intent = intent; }

        /// <summary>
        /// The request code and flags are ignored and each call gives a new PendingIntent, whereas
        /// Android matches an existing pending intent by them, with UpdateCurrent replacing its
        /// extras, for one.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        /// <summary>Starts the activity as the system does for a pending intent.</summary>
        public void Send() => Host.Start(intent.ActivityType, intent);
    }

    public class Service : ContextWrapper
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class System
        {
            public static Android.Net.Uri DefaultNotificationUri => Android.Net.Uri.Parse("content://settings/system/notification_sound");
        }
    }
}

namespace Android.Support.V4.App
{
    public class TaskStackBuilder : Java.Lang.Object
    {
        readonly global::System.Collections.Generic.List<Android.Content.Intent> intents = new global::System.Collections.Generic.List<Android.Content.Intent>();

        public static TaskStackBuilder Create(Android.Content.Context context) => new TaskStackBuilder();

        public TaskStackBuilder AddNextIntent(Android.Content.Intent intent) { intents.Add(intent); return this; }
    }
}
