/*
 * Shows the screen for a lost connection, with a grey prompt in which only the localized refresh
 * word is blue and underlined. A tap on the prompt waits half a second and then checks the
 * network. If there is still no connection, nothing happens and the screen stays open. If the
 * network is back, the saved "userinfo" preference decides the next screen: Launcher, flagged with
 * EXTRA_CONN_LOST = "Y", when it is present, or the login screen when it is empty.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Text;
using App4.AVLViewShared.Data;
using App4.Utils;
using Android.Widget;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Preferences;

namespace App4.Screens
{
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConnectionLostPage : AppCompatActivity
    {
        LinearLayout llRefresh;
        string userInfo = null;
        TextView txtRefresh;
        public static int connLostCount;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.connection_lost);
                llRefresh = FindViewById<LinearLayout>(Resource.Id.llRefresh);
                txtRefresh = FindViewById<TextView>(Resource.Id.txtRefresh);
                // The handler is attached to the whole TextView, so a tap anywhere on the prompt
                // triggers the refresh, not only on the underlined word.
                txtRefresh.Click += llRefresh_Click;
                string formattedText = GetFormattedText();
                // The FromHtml overload that takes flags exists from API 24. ModeLegacy keeps the
                // same rendering as the single-argument call used on older devices.
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtRefresh.TextFormatted = Android.Text.Html.FromHtml(formattedText, FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtRefresh.TextFormatted = Android.Text.Html.FromHtml(formattedText);
                }
            }
            catch (System.Exception ex)
            { }
        }

        /// <summary>
        /// Builds the HTML prompt from string resources. For "ar" the order is refresh, then press,
        /// and the try-again part is left out. For every other language the order is press,
        /// refresh, try again. If a resource lookup throws, the plain English default is returned.
        /// </summary>
        string GetFormattedText()
        {
            string strRefreshes = "and try again";
            try
            {
                if (SharedUtilityFunctions.lang == "ar")
                {
                    strRefreshes = "<u><font color=#008eff>" + Resources.GetString(Resource.String.str_refresh) + "</font></u>" +
                                  "<font color=#a3a3a3> " + Resources.GetString(Resource.String.str_press) + "</font> ";
                }
                else
                {
                    strRefreshes = "<font color=#a3a3a3>" + Resources.GetString(Resource.String.str_press) + "</font> " +
                                   "<u><font color=#008eff>" + Resources.GetString(Resource.String.str_refresh) + "</font></u>" +
                                     "<font color=#a3a3a3> " + Resources.GetString(Resource.String.str_try_again) + "</font>";
                }
            }
            catch (Exception ex)
            {
            }
            return strRefreshes;
        }

        async void llRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                await Task.Delay(500);
                
                // When there is no connection, the method ends silently and the user can tap
                // again.
                if (GeneralUtil.IsNetWorkConnected(this))
                {
                    var pref = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                    // "userinfo" is the same preference that the push service and the payment
                    // screen split on '~' into a user name and a password. An empty value means no
                    // saved login.
                    userInfo = pref.GetString("userinfo", "");

                    if (!string.IsNullOrEmpty(userInfo))
                    {
                        var i = new Intent(this, typeof(Launcher));
                        i.PutExtra("EXTRA_CONN_LOST", "Y");
                        // Finishing before starting removes this page from the back stack, so
                        // going back from the next screen does not return here.
                        this.Finish();
                        this.StartActivity(i);
                    }
                    else
                    {
                        var i = new Intent(this, typeof(LoginUserName));
                        this.Finish();
                        this.StartActivity(i);
                    }
                }
            }
            catch (System.Exception ex)
            { }
        }
    }
}
