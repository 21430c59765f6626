// Stand-in for java.util.Date: a moment in milliseconds since 1970 (the deprecated year/month/day constructor counts years from 1900, months from 0, in local time).
using System;

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        public Date() { Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

        public Date(int year, int month, int date) { Time = new DateTimeOffset(new DateTime(1900 + year, 1, 1).AddMonths(month).AddDays(date - 1)).ToUnixTimeMilliseconds(); }

        public long Time { get; set; }
    }
}
