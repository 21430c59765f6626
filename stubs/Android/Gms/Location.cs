// Stand-in for Google Play services' client and fused location (Android.Gms.Common.Apis, Android.Gms.Location): the last location is the device's setting ANDROID_LOCATION="LAT,LON";
// requested updates come from the host's "location" command.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Location;
using Android.StandIn;

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        IConnectionCallbacks callbacks;

        public bool IsConnected { get; private set; }
        public bool IsConnecting { get; private set; }

        /// <summary>Connects on the UI loop, then tells the callbacks.</summary>
        public void Connect()
        {
            if (IsConnected || IsConnecting) return;
            IsConnecting = true;
            Host.Loop.PostDelayed(() =>
            {
                IsConnecting = false;
                IsConnected = true;
                callbacks?.OnConnected(null);
            }, TimeSpan.Zero);
        }

        public void Disconnect() => IsConnected = IsConnecting = false;

        public interface IConnectionCallbacks
        {
            void OnConnected(Android.OS.Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            readonly GoogleApiClient client = new GoogleApiClient();

            public Builder(Context context) { }

            public Builder AddApi(Api api) => this;
            public Builder AddConnectionCallbacks(IConnectionCallbacks callbacks) { client.callbacks = callbacks; return this; }
            /// <summary>
            /// The listener is dropped, so OnConnectionFailed is never called here. Play services
            /// calls it when a connection fails.
            /// </summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;
            public GoogleApiClient Build() => client;
        }
    }
}

namespace Android.Gms.Location
{
    public interface ILocationListener
    {
        void OnLocationChanged(Android.Locations.Location location);
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;

        /// <summary>
        /// The interval, fastest interval and priority are all ignored, so no updates arrive on a
        /// timer. Listeners get a fix only when Deliver runs, while Play services sends updates at
        /// the requested interval.
        /// </summary>
        public LocationRequest SetInterval(long millis) => this;
        public LocationRequest SetFastestInterval(long millis) => this;
        public LocationRequest SetPriority(int priority) => this;
    }

    public interface IFusedLocationProviderApi
    {
        Android.Locations.Location GetLastLocation(Android.Gms.Common.Apis.GoogleApiClient client);
        Task RequestLocationUpdates(Android.Gms.Common.Apis.GoogleApiClient client, LocationRequest request, ILocationListener listener);
        Task RemoveLocationUpdates(Android.Gms.Common.Apis.GoogleApiClient client, ILocationListener listener);
    }

    public static class LocationServices
    {
        public static Android.Gms.Common.Apis.Api API { get; } = new Android.Gms.Common.Apis.Api();
        public static IFusedLocationProviderApi FusedLocationApi { get; } = new Fused();

        static readonly System.Collections.Generic.List<ILocationListener> listeners = new System.Collections.Generic.List<ILocationListener>();

        /// <summary>Hands a new fix to each listener that asked for updates (the host's "location" command).</summary>
        public static void Deliver(Android.Locations.Location fix)
        {
            foreach (var listener in listeners.ToArray()) listener.OnLocationChanged(fix);
        }

        class Fused : IFusedLocationProviderApi
        {
            /// <summary>The device's last fix: ANDROID_LOCATION="LAT,LON", or none.</summary>
            public Android.Locations.Location GetLastLocation(Android.Gms.Common.Apis.GoogleApiClient client)
            {
                var setting = Environment.GetEnvironmentVariable("ANDROID_LOCATION");
                if (string.IsNullOrEmpty(setting) || !client.IsConnected) return null;
                var parts = setting.Split(',');
                return new Android.Locations.Location("fused")
                {
                    Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
                    Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                };
            }

            public Task RequestLocationUpdates(Android.Gms.Common.Apis.GoogleApiClient client, LocationRequest request, ILocationListener listener)
            {
                if (!listeners.Contains(listener)) listeners.Add(listener);
                return Task.CompletedTask;
            }

            public Task RemoveLocationUpdates(Android.Gms.Common.Apis.GoogleApiClient client, ILocationListener listener)
            {
                listeners.Remove(listener);
                return Task.CompletedTask;
            }
        }
    }
}
