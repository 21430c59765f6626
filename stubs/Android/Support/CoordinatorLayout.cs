// Stand-in for the design library's CoordinatorLayout: a frame whose children's layout parameters carry margins.
using Android.Content;

namespace Android.Support.Design.Widget
{
    public class CoordinatorLayout : Android.Views.ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }

        public new class LayoutParams : Android.Views.ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public int TopMargin { get; set; }
        }
    }
}
