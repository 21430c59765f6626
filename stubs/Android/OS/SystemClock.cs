// Stand-in for Android.OS.SystemClock and Android's OperationCanceledException.
using System.Diagnostics;

namespace Android.OS
{
    public static class SystemClock
    {
        /// <summary>Milliseconds since this device started.</summary>
        public static long UptimeMillis() => (long)(Stopwatch.GetTimestamp() * 1000.0 / Stopwatch.Frequency);
    }

    public class OperationCanceledException : System.OperationCanceledException
    {
    }
}
