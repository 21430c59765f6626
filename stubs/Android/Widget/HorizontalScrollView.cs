// Stand-in for Android.Widget.HorizontalScrollView: a view group that keeps its scroll position.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }

        public int ScrollX { get; private set; }

        public void ScrollTo(int x, int y) => ScrollX = x;
    }
}
