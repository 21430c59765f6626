// Stand-in for Android.OS.PowerManager: wake locks that count their acquisitions.
namespace Android.OS
{
    public enum WakeLockFlags
    {
        Partial = 1,
    }

    public class PowerManager : Java.Lang.Object
    {
        /// <summary>
        /// The level and tag are ignored here; on Android a Partial lock keeps the CPU running.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

        public class WakeLock : Java.Lang.Object
        {
            int count;

            public bool IsHeld { get { lock (this) return count > 0; } }

            public void Acquire() { lock (this) count++; }

            public void Release()
            {
                lock (this)
                {
                    if (count == 0) throw new System.InvalidOperationException("WakeLock under-locked");
                    count--;
                }
            }
        }
    }
}
