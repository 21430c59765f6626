namespace App4.Utils
{
    /// <summary>
    /// Keys of the extras a location poll broadcasts to the location receiver.
    /// </summary>
    public static class LocationPoller
    {
        public const string EXTRA_ERROR = "EXTRA_ERROR";
        public const string EXTRA_CID = "EXTRA_CID";
        public const string EXTRA_LAC = "EXTRA_LAC";
        public const string EXTRA_MCC = "EXTRA_MCC";
        public const string EXTRA_MNC = "EXTRA_MNC";
        public const string EXTRA_LAST_KNOWN = "EXTRA_LAST_KNOWN";
        public const string EXTRA_LOCATION = Android.Locations.LocationManager.KeyLocationChanged;
    }
}
