// Stand-in for Android.Graphics.Bitmap (a type the models hold).
namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
    }
}
