// Stand-in for Android.Graphics.Point: a point on the screen in pixels.
namespace Android.Graphics
{
    public class Point : Java.Lang.Object
    {
        public Point(int x, int y) { X = x; Y = y; }

        public int X { get; set; }
        public int Y { get; set; }
    }
}
