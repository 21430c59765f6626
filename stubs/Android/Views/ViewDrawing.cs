// Stand-in for a view's touches, place, background and drawing: the host clicks and types, so it raises no touches; views are not laid out, so they sit at 0,0, and drawing leaves the canvas as it is.
using System;

namespace Android.Views
{
    public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }

    public partial class View
    {
        public event EventHandler<TouchEventArgs> Touch;

        public int Top => 0;
        public int Right => Width;
        public LayoutDirection LayoutDirection { get; set; }
        public Android.Graphics.Drawables.Drawable Background { get; set; }

        public void Draw(Android.Graphics.Canvas canvas) { }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable
    {
        public Android.Graphics.Rect Bounds { get; set; } = new Android.Graphics.Rect(0, 0, 0, 0);

        public void Draw(Android.Graphics.Canvas canvas) { }
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }

        public void SetColor(int argb) => Color = argb;
    }
}
