// Stand-in for Android.Locations: a position fix, the provider names, and a geocoder with no address service.
using System.Collections.Generic;
using Android.Content;

namespace Android.Locations
{
    public class Location : Java.Lang.Object, Android.OS.IParcelable
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public long Time { get; set; }
        public float Accuracy { get; set; }
        float speed;
        public float Speed { get => speed; set { speed = value; HasSpeed = true; } }
        public bool HasSpeed { get; private set; }

        public override string ToString() => $"Location[{Provider} {Latitude},{Longitude} acc={Accuracy} t={Time}]";
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        /// <summary>The extra that carries a location update to a receiver.</summary>
        public const string KeyLocationChanged = "location";
    }

    public class Address : Java.Lang.Object
    {
        readonly List<string> lines = new List<string>();

        public string GetAddressLine(int index) => index < lines.Count ? lines[index] : null;
    }

    /// <summary>The device has no reverse-geocoding service, so no address is ever found.</summary>
    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context, Java.Util.Locale locale) { }

        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) => new List<Address>();
    }
}
