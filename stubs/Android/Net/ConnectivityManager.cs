// Stand-in for Android.Net.ConnectivityManager: the device's network, on or off as the host says.
using Android.StandIn;

namespace Android.Net
{
    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Host.NetworkAvailable ? new NetworkInfo { IsConnected = true } : null;
    }
}
