// Stand-in for Android.OS.Handler, Vibrator and IBinder: posted work runs on the UI loop; the device has no vibrator.
using System;
using Android.StandIn;

namespace Android.OS
{
    public class Handler : Java.Lang.Object
    {
        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis)
        {
            Host.Loop.PostDelayed(runnable.Run, TimeSpan.FromMilliseconds(delayMillis));
            return true;
        }
    }

    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long milliseconds) { }
    }

    public interface IBinder { }
}
