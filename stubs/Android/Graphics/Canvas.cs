// Stand-in for Android.Graphics drawing: Canvas, Paint, Matrix, Rect, RectF and PorterDuff, drawing into a Bitmap's pixels (nearest pixel, no anti-aliasing).
using System;

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(Rect r) { Left = r.Left; Top = r.Top; Right = r.Right; Bottom = r.Bottom; }
        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
    }

    public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, StrikeThruText = 16 }

    public static class PorterDuff
    {
        public enum Mode { SrcOver = 3, SrcIn = 5 }
    }

    public class Xfermode : Java.Lang.Object { }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode) { Mode = mode; }
        public PorterDuff.Mode Mode { get; }
    }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }
        /// <summary>
        /// The flags are dropped here, so AntiAlias stays false; Android's Paint(int flags)
        /// constructor sets them.
        /// </summary>
        public Paint(PaintFlags flags) { }
        public bool AntiAlias { get; set; }
        public Color Color { get; set; } = Color.Black;
        internal PorterDuff.Mode Mode { get; private set; } = PorterDuff.Mode.SrcOver;
        public Xfermode SetXfermode(Xfermode xfermode)
        {
            Mode = (xfermode as PorterDuffXfermode)?.Mode ?? PorterDuff.Mode.SrcOver;
            return xfermode;
        }
    }

    /// <summary>An affine transform: x' = a x + b y + c, y' = d x + e y + f.</summary>
    public class Matrix : Java.Lang.Object
    {
        double a = 1, b, c, d, e = 1, f;

        public Matrix() { }
        public Matrix(Matrix src) { (a, b, c, d, e, f) = (src.a, src.b, src.c, src.d, src.e, src.f); }

        internal PointF Map(float x, float y) => new PointF((float)(a * x + b * y + c), (float)(d * x + e * y + f));

        internal PointF Inverse(float x, float y)
        {
            double det = a * e - b * d;
            double dx = x - c, dy = y - f;
            return new PointF((float)((e * dx - b * dy) / det), (float)((a * dy - d * dx) / det));
        }

        Matrix Post(double na, double nb, double nc, double nd, double ne, double nf)
        {
            (a, b, c, d, e, f) = (na * a + nb * d, na * b + nb * e, na * c + nb * f + nc, nd * a + ne * d, nd * b + ne * e, nd * c + ne * f + nf);
            return this;
        }

        static (double cos, double sin) Angle(float degrees) => (Math.Round(Math.Cos(degrees * Math.PI / 180), 12), Math.Round(Math.Sin(degrees * Math.PI / 180), 12));

        public void SetRotate(float degrees) { (a, b, c, d, e, f) = (1, 0, 0, 0, 1, 0); PostRotate(degrees); }

        public bool PostRotate(float degrees)
        {
            var (cos, sin) = Angle(degrees);
            Post(cos, -sin, 0, sin, cos, 0);
            return true;
        }

        public bool PostRotate(float degrees, float px, float py)
        {
            PostTranslate(-px, -py);
            PostRotate(degrees);
            PostTranslate(px, py);
            return true;
        }

        public void SetScale(float sx, float sy, float px, float py) => (a, b, c, d, e, f) = (sx, 0, px - sx * px, 0, sy, py - sy * py);

        public bool PostScale(float sx, float sy) { Post(sx, 0, 0, 0, sy, 0); return true; }

        internal Matrix PostTranslate(float dx, float dy) => Post(1, 0, dx, 0, 1, dy);
    }

    public struct PointF
    {
        public PointF(float x, float y) { X = x; Y = y; }
        public float X { get; }
        public float Y { get; }
    }

    public class Canvas : Java.Lang.Object
    {
        readonly Bitmap target;

        public Canvas(Bitmap bitmap) { target = bitmap; }

        /// <summary>
        /// The setter keeps the given Matrix object itself, so later changes to that object move
        /// later drawing; Android's setMatrix copies the values instead.
        /// </summary>
        public Matrix Matrix { get; set; } = new Matrix();

        public void DrawColor(Color color) => DrawARGB((color >> 24) & 0xFF, (color >> 16) & 0xFF, (color >> 8) & 0xFF, color & 0xFF);

        public void DrawARGB(int a, int r, int g, int b)
        {
            int color = (a << 24) | (r << 16) | (g << 8) | b;
            for (int i = 0; i < target.Pixels.Length; i++) target.Pixels[i] = Blend(color, target.Pixels[i], PorterDuff.Mode.SrcOver);
        }

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
            Fill(paint, (x, y) =>
            {
                if (x < rect.Left || x >= rect.Right || y < rect.Top || y >= rect.Bottom) return false;
                float cx = Math.Clamp(x, rect.Left + rx, rect.Right - rx), cy = Math.Clamp(y, rect.Top + ry, rect.Bottom - ry);
                float nx = rx > 0 ? (x - cx) / rx : 0, ny = ry > 0 ? (y - cy) / ry : 0;
                return nx * nx + ny * ny <= 1;
            }, paint.Color);
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) =>
            DrawBitmap(bitmap, new Rect(0, 0, bitmap.Width, bitmap.Height), left, top, bitmap.Width, bitmap.Height, paint);

        /// <summary>
        /// A null src throws here, while Android takes a null src as the whole bitmap.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) =>
            DrawBitmap(bitmap, src, dst.Left, dst.Top, dst.Width(), dst.Height(), paint);

        /// <summary>Each target pixel, taken back through the matrix into the destination box, takes the nearest source pixel.</summary>
        void DrawBitmap(Bitmap bitmap, Rect src, float left, float top, float width, float height, Paint paint)
        {
            // Only the paint's transfer mode is used here; Android also applies the paint's alpha
            // to the drawn bitmap.
            var mode = paint?.Mode ?? PorterDuff.Mode.SrcOver;
            for (int y = 0; y < target.Height; y++)
                for (int x = 0; x < target.Width; x++)
                {
                    var p = Matrix.Inverse(x + 0.5f, y + 0.5f);
                    float u = (p.X - left) / width, v = (p.Y - top) / height;
                    if (u < 0 || u >= 1 || v < 0 || v >= 1) continue;
                    int sx = src.Left + (int)(u * src.Width()), sy = src.Top + (int)(v * src.Height());
                    int i = y * target.Width + x;
                    target.Pixels[i] = Blend(bitmap.Pixels[sy * bitmap.Width + sx], target.Pixels[i], mode);
                }
        }

        void Fill(Paint paint, Func<float, float, bool> inside, int color)
        {
            for (int y = 0; y < target.Height; y++)
                for (int x = 0; x < target.Width; x++)
                {
                    var p = Matrix.Inverse(x + 0.5f, y + 0.5f);
                    if (!inside(p.X, p.Y)) continue;
                    int i = y * target.Width + x;
                    target.Pixels[i] = Blend(color, target.Pixels[i], paint.Mode);
                }
        }

        /// <summary>Source over destination, or (SrcIn) the source kept where the destination is opaque.</summary>
        static int Blend(int src, int dst, PorterDuff.Mode mode)
        {
            int sa = (src >> 24) & 0xFF, da = (dst >> 24) & 0xFF;
            if (mode == PorterDuff.Mode.SrcIn) return (src & 0xFFFFFF) | ((sa * da / 255) << 24);
            if (sa == 255) return src;
            if (sa == 0) return dst;
            int outA = sa + da * (255 - sa) / 255;
            int Channel(int shift) => (((src >> shift) & 0xFF) * sa + ((dst >> shift) & 0xFF) * da * (255 - sa) / 255) / Math.Max(outA, 1);
            return (outA << 24) | (Channel(16) << 16) | (Channel(8) << 8) | Channel(0);
        }
    }
}
