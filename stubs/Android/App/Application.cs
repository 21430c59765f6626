// Stand-in for Android.App.Application: the app-wide context, bound to the app whose activity started last.
using System.Reflection;
using Android.Content;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        readonly Assembly app;

        Application(Assembly app) { this.app = app; }

        internal override Assembly AppAssembly => app;

        public static Context Context { get; private set; }

        internal static void UseAppOf(Activity activity)
        {
            var app = activity.GetType().Assembly;
            if (!(Context is Application current) || current.app != app) Context = new Application(app);
        }
    }
}
