// Stand-in for java.util.HashMap: keys to values.
using System.Collections.Generic;

namespace Java.Util
{
    public class HashMap : Java.Lang.Object
    {
        readonly Dictionary<object, object> map = new Dictionary<object, object>();

        /// <summary>
        /// A null key throws here; Java's HashMap accepts one.
        /// </summary>
        public object Put(object key, object value)
        {
            map.TryGetValue(key, out var before);
            map[key] = value;
            return before;
        }

        public object Get(object key) => map.TryGetValue(key, out var value) ? value : null;
    }
}
