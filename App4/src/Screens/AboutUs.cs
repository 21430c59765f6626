// Missing from the first commit (the drawers open it): the app's name and version; Back goes where FeedBack's does.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;

namespace App4.Screens
{
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AboutUs : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.about_us);
            FindViewById<TextView>(Resource.Id.txtVersion).Text = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            StartActivity(new Intent(this, Intent.GetStringExtra("EXTRA_ORIGIN") == "ALERTS" ? typeof(vehiclelist_alerts) : typeof(Dashboard)));
        }
    }
}
