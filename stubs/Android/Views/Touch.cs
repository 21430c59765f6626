// Stand-in for touches on a view (View.Touch): the host types into fields and clicks, so it raises no touches.
using System;

namespace Android.Views
{
    public partial class View
    {
        public event EventHandler<TouchEventArgs> Touch;

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }
}
