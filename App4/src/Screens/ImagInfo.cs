/*
 * Static holder for a file, a directory and a bitmap shared across screens.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.IO;


namespace App4.Screens
{
    public static class ImagInfo
    {
        public static Java.IO.File _file;
        public static Java.IO.File _dir;
        public static Bitmap bitmap;
    }
}
