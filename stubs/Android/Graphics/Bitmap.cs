// Stand-in for Android.Graphics.Bitmap: a picture's size.
namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
