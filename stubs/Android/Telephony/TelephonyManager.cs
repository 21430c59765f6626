// Stand-in for Android.Telephony: the phone's serving cell and operator, set on the host (none by default: no SIM).
namespace Android.Telephony
{
    public class CellLocation : Java.Lang.Object
    {
    }

    public class TelephonyManager : Java.Lang.Object
    {
        public static CellLocation DeviceCell;
        public static string DeviceNetworkOperator = "";

        public CellLocation CellLocation => DeviceCell;
        /// <summary>MCC followed by MNC, e.g. "310260"; empty without a network.</summary>
        public string NetworkOperator => DeviceNetworkOperator;
    }
}

namespace Android.Telephony.Gsm
{
    public class GsmCellLocation : Android.Telephony.CellLocation
    {
        public int Cid { get; set; } = -1;
        public int Lac { get; set; } = -1;
    }
}
