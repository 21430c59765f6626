// Stand-in for the design library's FloatingActionButton: a round image button.
using Android.Content;

namespace Android.Support.Design.Widget
{
    public class FloatingActionButton : Android.Widget.ImageView
    {
        public FloatingActionButton(Context context) : base(context) { }
    }
}
