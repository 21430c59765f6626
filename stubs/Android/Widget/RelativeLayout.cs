// Stand-in for Android.Widget.RelativeLayout: a group that places its children relative to each other.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }
}
