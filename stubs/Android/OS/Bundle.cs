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
        public void Put(string key, object value) => values[key] = value;
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);

        public string GetString(string key) => Get(key)?.ToString();
        public int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? System.Convert.ToInt32(v) : defaultValue;
        public long GetLong(string key, long defaultValue = 0) => values.TryGetValue(key, out var v) ? System.Convert.ToInt64(v) : defaultValue;
        public bool GetBoolean(string key, bool defaultValue = false) => values.TryGetValue(key, out var v) ? System.Convert.ToBoolean(v) : defaultValue;
        public double GetDouble(string key, double defaultValue = 0) => values.TryGetValue(key, out var v) ? System.Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;

        public override string ToString() => "{" + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }
}
