// Stand-in for Java.Interop's JavaCast (the same cast as Android.Runtime's).
namespace Java.Interop
{
    public static class JavaObjectExtensions
    {
        public static T JavaCast<T>(this Android.Runtime.IJavaObject instance) where T : class, Android.Runtime.IJavaObject => (T)instance;
    }
}
