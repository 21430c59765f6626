// Stand-in for Java.Lang.Object, the base of Android's bound classes.
using System;

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject, IDisposable
    {
        /// <summary>
        /// Always zero here, while a live Java object on Android has a non-zero JNI handle.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public virtual void Dispose() { }

        public static implicit operator Object(string value) => new Android.Runtime.JavaObject(value);
        public static implicit operator Object(int value) => new Android.Runtime.JavaObject(value);
        public static explicit operator string(Object value) => (string)(value as Android.Runtime.JavaObject)?.Instance;
        public static implicit operator Object(long value) => new Android.Runtime.JavaObject(value);
        public static explicit operator int(Object value) => Convert.ToInt32(((Android.Runtime.JavaObject)value).Instance);
        public static explicit operator long(Object value) => Convert.ToInt64(((Android.Runtime.JavaObject)value).Instance);
    }
}
