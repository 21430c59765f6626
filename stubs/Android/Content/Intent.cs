// Stand-in for Android.Content.Intent: the activity to start, its flags, data and extras.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        NoAnimation = 0x00010000,
        ClearTask = 0x00008000,
        SingleTop = 0x20000000,
        NoHistory = 0x40000000,
        GrantReadUriPermission = 0x00000001,
        GrantWriteUriPermission = 0x00000002,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        /// <summary>Lets the user pick the app for <paramref name="target"/>.</summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            // The title is dropped here; Android keeps it as the chooser's title extra.
            var chooser = new Intent(ActionChooser);
            chooser.Extras.Put(ExtraIntent, target);
            return chooser;
        }

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        /// <summary>
        /// The context is ignored and only the type is kept, where Android stores the component as
        /// a package and class name.
        /// </summary>
        public Intent(Context context, Type type) { ActivityType = type; }

        public Type ActivityType { get; set; }
        public string Action { get; set; }
        public ActivityFlags Flags { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public Bundle Extras { get; } = new Bundle();

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        /// <summary>
        /// Android's SetData also clears any type set before, and its SetType clears the data; in
        /// this stub each keeps the other.
        /// </summary>
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }

        public string Type { get; private set; }

        public Intent SetType(string type) { Type = type; return this; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

        public Intent PutExtra(string key, string value) { Extras.Put(key, value); return this; }
        public Intent PutExtra(string key, int value) { Extras.Put(key, value); return this; }
        public Intent PutExtra(string key, long value) { Extras.Put(key, value); return this; }
        public Intent PutExtra(string key, bool value) { Extras.Put(key, value); return this; }
        public Intent PutExtra(string key, double value) { Extras.Put(key, value); return this; }
        public Intent PutExtra(string key, IParcelable value) { Extras.Put(key, value); return this; }
        public Intent PutExtra(string key, string[] value) { Extras.Put(key, value); return this; }
        public Intent PutExtra(string key, Android.Net.Uri value) { Extras.Put(key, value); return this; }
        public Intent PutExtra(string key, Java.IO.ISerializable value) { Extras.Put(key, value); return this; }

        public string GetStringExtra(string key) => Extras.GetString(key);
        public int GetIntExtra(string key, int defaultValue) => Extras.GetInt(key, defaultValue);
        public long GetLongExtra(string key, long defaultValue) => Extras.GetLong(key, defaultValue);
        public bool GetBooleanExtra(string key, bool defaultValue) => Extras.GetBoolean(key, defaultValue);
        public double GetDoubleExtra(string key, double defaultValue) => Extras.GetDouble(key, defaultValue);
        public bool HasExtra(string key) => Extras.ContainsKey(key);

        public override string ToString() => $"Intent({ActivityType?.Name ?? Action}{(Data != null ? " " + Data : "")}{(Extras.Count > 0 ? " " + Extras : "")})";
    }
}
