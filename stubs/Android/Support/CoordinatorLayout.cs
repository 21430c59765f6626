// Stand-in for the design library's CoordinatorLayout: a group whose children's layout sizes and top margins are kept.
using Android.Content;
using Android.Views;

namespace Android.Support.Design.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public int TopMargin { get; set; }
        }
    }
}
