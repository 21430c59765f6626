// Stand-in for Android.Widget.FrameLayout: a view group.
using Android.Content;

namespace Android.Widget
{
    public class FrameLayout : Android.Views.ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }
}
