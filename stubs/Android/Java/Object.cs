// Stand-in for Java.Lang.Object, the base of Android's bound classes.
using System;

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject, IDisposable
    {
        public IntPtr Handle => IntPtr.Zero;
        public virtual void Dispose() { }
    }
}
