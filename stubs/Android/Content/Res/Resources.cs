// Stand-in for Android.Content.Res.Resources and Configuration: strings and colours looked up in the app's values files, in the configured language.
using System;
using System.Reflection;
using Android.StandIn;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Portrait = 1,
        Landscape = 2,
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    public class Resources : Java.Lang.Object
    {
        /// <summary>The app's configuration; UpdateConfiguration on any context changes it for every screen, as on a device.</summary>
        static Configuration current = new Configuration();

        readonly AppResources app;

        public Resources(Assembly assembly) { app = AppResources.For(assembly); }

        public Configuration Configuration => current;

        static Resources() { Host.Resetting += () => current = new Configuration(); }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
        {
            if (config != null) current = config;
        }

        internal AppResources App => app;

        /// <summary>An app resource's id by name and type ("drawable", "dimen", ...); the framework's own ("android") are not on this device, so they give 0.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (defPackage == "android") return 0;
            var kind = defType == "dimen" ? "Dimension" : char.ToUpperInvariant(defType[0]) + defType.Substring(1);
            return app.Id(kind, name);
        }

        /// <summary>A dimension in pixels (dp and sp at the display's density).</summary>
        public int GetDimensionPixelSize(int id)
        {
            var name = app.Name("Dimension", id) ?? throw new NotFoundException("Dimension resource ID #0x" + id.ToString("x"));
            var text = app.Value("dimen", name, current.Locale?.Language);
            var number = float.Parse(text.Substring(0, text.Length - 2), System.Globalization.CultureInfo.InvariantCulture);
            return (int)Math.Round(text.EndsWith("px") ? number : number * DisplayMetrics.Density);
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) =>
            app.Name("Drawable", id) != null ? new Android.Graphics.Drawables.Drawable() : throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x"));

        /// <summary>A string by id; a colour id gives its "#AARRGGBB" text, as Android does.</summary>
        public string GetString(int id)
        {
            var language = current.Locale?.Language;
            var name = app.Name("String", id);
            if (name != null) return app.Value("string", name, language) ?? throw new NotFoundException("String resource " + name);
            name = app.Name("Color", id);
            if (name != null)
            {
                var c = Android.Graphics.Color.ParseColor(app.Value("color", name, language));
                return "#" + ((uint)c.ToArgb).ToString("x8");
            }
            throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>The device's screen: 1080 x 1920 pixels at 3 pixels a dp.</summary>
        public float Density => 3f;
        public int WidthPixels => 1080;
        public int HeightPixels => 1920;
    }
}
