using System;
using Android.Gms.Maps;

namespace App4.Utils
{
    /// <summary>
    /// Hands the ready map to whoever subscribed to MapReadyAction.
    /// </summary>
    public class OnMapReadyClass : Java.Lang.Object, IOnMapReadyCallback
    {
        public event Action<GoogleMap> MapReadyAction;

        public void OnMapReady(GoogleMap googleMap)
        {
            MapReadyAction?.Invoke(googleMap);
        }
    }
}
