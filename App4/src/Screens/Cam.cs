/*
 * Static file, directory and bitmap slots, shared process-wide by any code that sets them.
 */
using Java.IO;
using Android.Graphics;

namespace App4.Screens
{
    public static class Cam
    {
        public static Java.IO.File _file;
        public static Java.IO.File _dir;
        public static Bitmap bitmap;
    }
}
