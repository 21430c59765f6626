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

        /// <summary>A dimension from values/*.xml ("8dp", "12px") in whole pixels, at 3 pixels a dp.</summary>
        public int GetDimensionPixelSize(int id)
        {
            var value = app.Value("dimen", app.Name("Dimension", id), current.Locale?.Language);
            return (int)(float.Parse(value.TrimEnd('d', 'p', 'x', 's'), System.Globalization.CultureInfo.InvariantCulture) * (value.EndsWith("px") ? 1 : 3));
        }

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
