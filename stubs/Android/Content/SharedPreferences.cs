// Stand-in for Android's SharedPreferences: named key-value files kept in memory for the device's life (a reset clears them).
using System;
using System.Collections.Generic;
using Android.StandIn;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        long GetLong(string key, long defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        void Apply();
    }

    /// <summary>One preferences file; edits land when the editor applies or commits them.</summary>
    public class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> files = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static SharedPreferences() { Host.Resetting += () => { lock (files) files.Clear(); }; }

        public static SharedPreferences Get(string name)
        {
            lock (files)
            {
                if (!files.TryGetValue(name, out var p)) files[name] = p = new SharedPreferences();
                return p;
            }
        }

        public string GetString(string key, string defValue) { lock (values) return values.TryGetValue(key, out var v) ? (string)v : defValue; }
        /// <summary>
        /// The editor here has no PutLong, so a key holds only a string or nothing; GetLong on a
        /// key set by PutString fails the cast with InvalidCastException, where Android throws
        /// ClassCastException.
        /// </summary>
        public long GetLong(string key, long defValue) { lock (values) return values.TryGetValue(key, out var v) ? (long)v : defValue; }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences file;
            readonly List<Action<Dictionary<string, object>>> edits = new List<Action<Dictionary<string, object>>>();

            public Editor(SharedPreferences file) { this.file = file; }

            public ISharedPreferencesEditor PutString(string key, string value) { edits.Add(v => v[key] = value); return this; }
            public ISharedPreferencesEditor Remove(string key) { edits.Add(v => v.Remove(key)); return this; }

            public void Apply()
            {
                lock (file.values) foreach (var edit in edits) edit(file.values);
                edits.Clear();
            }
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) =>
            Android.Content.SharedPreferences.Get(context.PackageName + "_preferences");
    }
}
