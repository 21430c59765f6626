// Stand-in for Android.Widget.RelativeLayout: a view group; the device stand-in does no layout.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }
}
