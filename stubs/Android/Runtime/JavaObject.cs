// Stand-in for Android.Runtime: the wrapper a list gives for a plain .NET item, and JavaCast.
using System;

namespace Android.Runtime
{
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    /// <summary>Carries a .NET object that is not a Java object, as Xamarin's wrapper does.</summary>
    public class JavaObject : Java.Lang.Object
    {
        public JavaObject(object instance) { Instance = instance; }

        public object Instance { get; }
    }

    public static class JavaObjectExtensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => (T)instance;
    }
}
