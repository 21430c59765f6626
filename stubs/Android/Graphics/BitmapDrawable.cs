// Stand-in for Android.Graphics.Drawables.BitmapDrawable: a drawable that shows a Bitmap.
namespace Android.Graphics.Drawables
{
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }
    }
}
