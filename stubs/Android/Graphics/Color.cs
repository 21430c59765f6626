// Stand-in for Android.Graphics.Color: an ARGB value.
namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) { ToArgb = argb; }

        public int ToArgb { get; }

        public static Color DarkGray => new Color(unchecked((int)0xFF444444));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Transparent => new Color(0);
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Gray => new Color(unchecked((int)0xFF888888));

        public static Color Argb(int alpha, int red, int green, int blue) => new Color((alpha << 24) | (red << 16) | (green << 8) | blue);

        /// <summary>
        /// Colour names such as "red", which Android accepts, fail here in the hex parse.
        /// </summary>
        public static Color ParseColor(string text) =>
            new Color(unchecked((int)uint.Parse((text.Length == 7 ? "FF" : "") + text.TrimStart('#'), System.Globalization.NumberStyles.HexNumber)));

        public static implicit operator int(Color c) => c.ToArgb;
    }
}
