// Stand-in for Android.Graphics.BitmapFactory: reads JPEG pictures from bytes, files and streams (null for anything it cannot read, as on a device).
using System.IO;

namespace Android.Graphics
{
    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; } = 1;
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public bool InDither { get; set; }
            public bool InPurgeable { get; set; }
            public bool InInputShareable { get; set; }
            public byte[] InTempStorage { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Decode(data[offset..(offset + length)], null);

        /// <summary>The app's drawables are blank PNG placeholders, which this JPEG reader cannot read.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => null;

        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

        public static Bitmap DecodeFile(string pathName, Options options) => File.Exists(pathName) ? Decode(File.ReadAllBytes(pathName), options) : null;

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options options)
        {
            if (stream == null) return null;
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            stream.Dispose();
            return Decode(copy.ToArray(), options);
        }

        /// <summary>Reads the size into the options; then (unless only the bounds are asked for) the pixels, every InSampleSize-th one, and the options get the decoded size.</summary>
        static Bitmap Decode(byte[] data, Options options)
        {
            var size = TurboJpeg.IsJpeg(data) ? TurboJpeg.Size(data) : null;
            if (size == null) return null;
            if (options != null) { options.OutWidth = size.Value.width; options.OutHeight = size.Value.height; }
            if (options?.InJustDecodeBounds == true) return null;
            var bitmap = TurboJpeg.Decode(data);
            int step = System.Math.Max(options?.InSampleSize ?? 1, 1);
            if (bitmap != null && step > 1) bitmap = Bitmap.CreateScaledBitmap(bitmap, System.Math.Max(bitmap.Width / step, 1), System.Math.Max(bitmap.Height / step, 1), false);
            if (options != null && bitmap != null) { options.OutWidth = bitmap.Width; options.OutHeight = bitmap.Height; }
            return bitmap;
        }
    }
}
