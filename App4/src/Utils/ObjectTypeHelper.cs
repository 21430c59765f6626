namespace App4.Utils
{
    /// <summary>
    /// Gets the item back out of what a list hands over for it: the item itself, or the wrapper a
    /// BaseAdapter puts around a plain object (its Instance).
    /// </summary>
    public static class ObjectTypeHelper
    {
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            if (obj is T item) return item;
            return obj?.GetType().GetProperty("Instance")?.GetValue(obj) as T;
        }
    }
}
