// Stand-in for Google Maps' MapFragment: it makes the map and hands it to the callback on the UI loop.
using System;
using Android.StandIn;

namespace Android.Gms.Maps
{
    public class MapFragment : Android.App.Fragment
    {
        GoogleMapOptions options = new GoogleMapOptions();
        GoogleMap map;

        public static MapFragment NewInstance(GoogleMapOptions options) => new MapFragment { options = options };

        /// <summary>The map is made on first use; the callback comes on the UI loop, as on a device.</summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            map = map ?? new GoogleMap(Host.Current) { MapType = options.MapType };
            Host.Loop.PostDelayed(() => callback.OnMapReady(map), TimeSpan.Zero);
        }
    }
}
