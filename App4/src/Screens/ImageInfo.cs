/*
 * Five static holder classes each keep a Java file, its directory and an Android bitmap in
 * process-wide fields. These fields start null and persist until overwritten. ImageInfo and
 * ImageInfoAdmin also keep two ImageView references, and ImageInfo2 keeps a string list.
 */
using System.Collections.Generic;

using Java.IO;
using Android.Graphics;
using Android.Widget;

namespace App4.Screens
{
    public static class ImagInfo5
    {
        public static Java.IO.File _file;
        public static Java.IO.File _dir;
        public static Bitmap bitmap;
    }

    public static class ImagInfo6
    {
        public static Java.IO.File _file;
        public static Java.IO.File _dir;
        public static Bitmap bitmap;
    }

    public static class ImageInfo
    {
        public static Java.IO.File _file;
        public static Java.IO.File _dir;
        public static Bitmap bitmap;
        public static ImageView nextFreeImgView;
        public static ImageView currentUsedView;
    }

    public static class ImageInfo2
    {
        /// <summary>
        /// Starts null, so code must assign a list before adding to it.
        /// </summary>
        public static List<string> delIndexArray;
        public static Java.IO.File _file;
        public static Java.IO.File _dir;
        public static Bitmap bitmap;
    }

    public static class ImageInfoAdmin
    {

        public static Java.IO.File _file;
        public static Java.IO.File _dir;
        public static Bitmap bitmap;
        public static ImageView nextFreeImgView;
        public static ImageView currentUsedView;
    }
}
