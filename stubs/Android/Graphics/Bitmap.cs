// Stand-in for Android.Graphics.Bitmap: a picture held as ARGB pixels; JPEG files are read and written through libjpeg-turbo (Debian's libturbojpeg0).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal readonly int[] Pixels;

        internal Bitmap(int width, int height) { Width = width; Height = height; Pixels = new int[width * height]; }

        public int Width { get; }
        public int Height { get; }
        public int ByteCount => Pixels.Length * 4;

        public enum Config { Argb8888 }

        public sealed class CompressFormat : Java.Lang.Object, Java.IO.ISerializable
        {
            CompressFormat() { }
            public static readonly CompressFormat Jpeg = new CompressFormat();
        }

        /// <summary>
        /// There is no bounds check: an x past the width reads a pixel from another row, and other
        /// bad coordinates throw IndexOutOfRangeException, where Android throws
        /// IllegalArgumentException.
        /// </summary>
        public int GetPixel(int x, int y) => Pixels[y * Width + x];

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        /// <summary>The part of <paramref name="source"/> at x, y, width x height, turned by <paramref name="m"/> (about its origin; the result is moved back into view).</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var corners = new[] { m.Map(0, 0), m.Map(width, 0), m.Map(0, height), m.Map(width, height) };
            float minX = Math.Min(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[2].X, corners[3].X));
            float minY = Math.Min(Math.Min(corners[0].Y, corners[1].Y), Math.Min(corners[2].Y, corners[3].Y));
            float maxX = Math.Max(Math.Max(corners[0].X, corners[1].X), Math.Max(corners[2].X, corners[3].X));
            float maxY = Math.Max(Math.Max(corners[0].Y, corners[1].Y), Math.Max(corners[2].Y, corners[3].Y));
            var result = new Bitmap((int)Math.Round(maxX - minX), (int)Math.Round(maxY - minY));
            var canvas = new Canvas(result) { Matrix = new Matrix(m).PostTranslate(-minX, -minY) };
            canvas.DrawBitmap(source, new Rect(x, y, x + width, y + height), new Rect(0, 0, width, height), null);
            return result;
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0) throw new ArgumentException("width and height must be > 0");
            if (src == null) throw new Java.Lang.NullPointerException();
            var result = new Bitmap(dstWidth, dstHeight);
            new Canvas(result).DrawBitmap(src, new Rect(0, 0, src.Width, src.Height), new Rect(0, 0, dstWidth, dstHeight), null);
            return result;
        }

        /// <summary>Writes the picture to the stream as a JPEG (alpha dropped).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Encode clamps quality to 1 to 100, where Android throws for a quality outside 0 to
            // 100; the format is not read, and a failed encode throws instead of returning false.
            var bytes = TurboJpeg.Encode(this, quality);
            stream.Write(bytes, 0, bytes.Length);
            return true;
        }
    }

    /// <summary>The JPEG codec: libjpeg-turbo's TurboJPEG calls.</summary>
    static class TurboJpeg
    {
        const string Lib = "libturbojpeg.so.0";
        const int PixelFormatBgra = 8, Subsampling420 = 2;

        [DllImport(Lib)] static extern IntPtr tjInitCompress();
        [DllImport(Lib)] static extern IntPtr tjInitDecompress();
        [DllImport(Lib)] static extern int tjDestroy(IntPtr handle);
        [DllImport(Lib)] static extern void tjFree(IntPtr buffer);
        [DllImport(Lib)] static extern int tjCompress2(IntPtr handle, int[] src, int width, int pitch, int height, int pixelFormat, ref IntPtr jpeg, ref nuint jpegSize, int subsampling, int quality, int flags);
        [DllImport(Lib)] static extern int tjDecompressHeader3(IntPtr handle, byte[] jpeg, nuint size, out int width, out int height, out int subsampling, out int colorspace);
        [DllImport(Lib)] static extern int tjDecompress2(IntPtr handle, byte[] jpeg, nuint size, int[] dst, int width, int pitch, int height, int pixelFormat, int flags);

        public static bool IsJpeg(byte[] data) => data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8;

        public static byte[] Encode(Bitmap bitmap, int quality)
        {
            var handle = tjInitCompress();
            IntPtr jpeg = IntPtr.Zero;
            nuint size = 0;
            try
            {
                // An ARGB int in memory is B, G, R, A.
                if (tjCompress2(handle, bitmap.Pixels, bitmap.Width, 0, bitmap.Height, PixelFormatBgra, ref jpeg, ref size, Subsampling420, Math.Clamp(quality, 1, 100), 0) != 0)
                    throw new InvalidOperationException("JPEG encoding failed");
                var bytes = new byte[(int)size];
                Marshal.Copy(jpeg, bytes, 0, bytes.Length);
                return bytes;
            }
            finally
            {
                if (jpeg != IntPtr.Zero) tjFree(jpeg);
                tjDestroy(handle);
            }
        }

        /// <summary>The size of a JPEG picture, or null when the data is not one.</summary>
        public static (int width, int height)? Size(byte[] data)
        {
            var handle = tjInitDecompress();
            try { return tjDecompressHeader3(handle, data, (nuint)data.Length, out int w, out int h, out _, out _) == 0 ? (w, h) : null; }
            finally { tjDestroy(handle); }
        }

        public static Bitmap Decode(byte[] data)
        {
            var size = Size(data);
            if (size == null) return null;
            var bitmap = new Bitmap(size.Value.width, size.Value.height);
            var handle = tjInitDecompress();
            try { return tjDecompress2(handle, data, (nuint)data.Length, bitmap.Pixels, bitmap.Width, 0, bitmap.Height, PixelFormatBgra, 0) == 0 ? bitmap : null; }
            finally { tjDestroy(handle); }
        }
    }
}
