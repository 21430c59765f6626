// Stand-in for Android.Widget.HorizontalScrollView: a view group (this device shows everything at once).
using Android.Content;

namespace Android.Widget
{
    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
    }
}
