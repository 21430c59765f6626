// Stand-in for the Android support library's AppCompatActivity and its action bar.
namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar(toolbar);
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar) { Toolbar = toolbar; }

        public Android.Support.V7.Widget.Toolbar Toolbar { get; }
        public bool DisplayHomeAsUp { get; private set; }

        /// <summary>
        /// The resource is ignored here, while Android would show it as the Up icon.
        /// </summary>
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetDisplayHomeAsUpEnabled(bool enabled) => DisplayHomeAsUp = enabled;
        public void SetDisplayShowHomeEnabled(bool enabled) { }
    }
}
