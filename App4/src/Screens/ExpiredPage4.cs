/*
 * Shows the invoice path held in AVLViewPaymentAPI.invoicePath, then on Continue rebuilds the
 * sign-in extras from the default shared preferences written at login and hands them to Launcher,
 * closing this screen.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Support.V7.App;
using Android.Widget;
using App4.AVLViewShared.Service;

namespace App4.Screens
{
    /// <summary>
    /// The renewal is paid (ExpiredPage3 and ExpiredPage3Card open it): shows the invoice the payment
    /// reply named; Continue signs in again through Launcher with the stored credentials.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory = true)]
    public class ExpiredPage4 : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.expired_page4);
            FindViewById<TextView>(Resource.Id.txtInvoice).Text = AVLViewPaymentAPI.invoicePath;
            FindViewById<Button>(Resource.Id.btnContinue).Click += BtnContinue_Click;
        }

        void BtnContinue_Click(object sender, EventArgs e)
        {
            ISharedPreferences pref = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
            // Login stores this value as "username~password", so First and Last give the name and
            // the password; when the key is missing, splitting "" yields one empty element and
            // both extras become "".
            string[] userInfo = pref.GetString("userinfo", "").Split('~');
            Intent intent = new Intent(this, typeof(Launcher));
            intent.PutExtra("EXTRA_USER_NAME", userInfo.First());
            intent.PutExtra("EXTRA_PASSWORD", userInfo.Last());
            // The database URL comes from the "dbUrl" preference that Login saved from the service
            // reply, or "" when it is absent.
            intent.PutExtra("EXTRA_DBURL", pref.GetString("dbUrl", ""));
            Finish();
            StartActivity(intent);
        }
    }
}
