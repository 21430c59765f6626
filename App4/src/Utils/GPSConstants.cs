using Android.Locations;

namespace App4.Utils
{
    /// <summary>
    /// The latest fixes and the battery level, shared by the location receiver between broadcasts.
    /// Times are Location.Time values (milliseconds).
    /// </summary>
    public static class GPSConstants
    {
        public static Location CurrentNetWorkLocation;
        public static Location LastLocation;
        public static Location LastGPSLocation;
        public static Location LastActualGPSLocation;
        public static Location LastActualNetworklocation;
        public static int BatteryLevel;
        public static long LastGPSTimeInSec;
        public static long LastActualGPSTime;
        public static long LastNetTimeInSec;
    }
}
