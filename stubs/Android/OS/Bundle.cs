// Stand-in for Android.OS.Bundle: a typed key-value map.
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public int Count => values.Count;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        /// <summary>
        /// A null key throws here; Android's Bundle accepts one.
        /// </summary>
        public void Put(string key, object value) => values[key] = value;
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);

        /// <summary>As on Android, a value put as another type reads as the default (null for a string).</summary>
        T Typed<T>(string key, T defaultValue) => Get(key) is T v ? v : defaultValue;

        public string GetString(string key) => Typed<string>(key, null);
        public int GetInt(string key, int defaultValue = 0) => Typed(key, defaultValue);
        public long GetLong(string key, long defaultValue = 0) => Typed(key, defaultValue);
        public bool GetBoolean(string key, bool defaultValue = false) => Typed(key, defaultValue);
        public double GetDouble(string key, double defaultValue = 0) => Typed(key, defaultValue);

        /// <summary>
        /// Android's Bundle prints as Bundle[{key=value, ...}]; this gives only the braced part.
        /// </summary>
        public override string ToString() => "{" + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }
}
