// Stand-in for Android.Content.Context: the system services the location code asks for.
using Android.OS;
using Android.Telephony;

namespace Android.Content
{
    public abstract partial class Context
    {
        public const string TelephonyService = "phone";
        public const string PowerService = "power";

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case TelephonyService: return new TelephonyManager();
                case PowerService: return new PowerManager();
                default: return null;
            }
        }
    }
}
