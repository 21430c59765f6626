using System;

namespace App4.Utils
{
    public static class GeneralUtil
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, the unit of Android's Location.Time; a local or
        /// unspecified time is taken as local time.
        /// </summary>
        public static long ToEpochTime(DateTime date)
        {
            return new DateTimeOffset(date).ToUnixTimeMilliseconds();
        }
    }
}
