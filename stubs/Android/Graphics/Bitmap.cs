// Stand-in for Android.Graphics.Bitmap: a picture as a type; nothing draws here.
namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
    }
}
