// Stand-in for Android.Util: the log (written to standard error) and Android's runtime exception.
using System;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.Error.WriteLine("D/" + tag + ": " + msg);
            return 0;
        }

        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine("E/" + tag + ": " + msg);
            return 0;
        }
    }

    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message) { }
    }
}
