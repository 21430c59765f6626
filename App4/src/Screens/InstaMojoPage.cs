/*
 * Hosts the Instamojo payment flow in a WebView. The payment object from CyteZoPaymentAPI is
 * filled in with the private token and with the discount of the subscription at
 * mypayments.renewIndex. It is then serialized to JSON and POSTed as the request body to
 * Constants.instaMojoUrl, with JavaScript enabled. Leaving the screen by the toolbar's up arrow or
 * by the back key goes through LoadLauncher. LoadLauncher sets sub_check_success to "N" and
 * restarts Launcher with the stored login details. The custom WebViewClient cancels any load that
 * raises an SSL error.
 */
using System;
using System.Text;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Newtonsoft.Json;
using App4.CyteZoShared.Service;
using Android.Webkit;
using App4.AVLViewShared.Data;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Content;
using Android.Graphics;
using Android.Preferences;
using Android.Content.PM;

namespace App4.Screens
{
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InstaMojoPage : AppCompatActivity
    {
        WebView webView;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.instaMojoView);
                Toolbar mToolBar = FindViewById<Toolbar>(Resource.Id.toolbar);
                mToolBar.SetTitleTextColor(Color.Black);
                mToolBar.SetNavigationIcon(Resource.Drawable.ic_back);
                SetSupportActionBar(mToolBar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                mToolBar.NavigationClick += Toolbar_NavigationClick;
                // InitControls must run before LoadWebView, which uses the webView field it
                // assigns.
                InitControls();
                LoadWebView();
            }
            catch (Exception ex)
            { }
        }

        void LoadWebView()
        {
            try
            {
                var instaObj = CyteZoPaymentAPI.getInstaPaymentObject();

                if (instaObj!=null)
                {
                    instaObj.userDet = SharedUtilityFunctions.pvtToken;
                }

                if (instaObj != null)
                {
                    // discount_amount is converted to a 64-bit integer. If the index lookup or the
                    // conversion throws, the catch below swallows it and no page is posted.
                    instaObj.discountAmount = Convert.ToInt64(SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].discount_amount);
                }

                var strUrl = Utils.Constants.instaMojoUrl;
                // When instaObj is null, Json.NET serializes it as the text "null", and that text
                // is what gets posted.
                var jsonObjectString = JsonConvert.SerializeObject(instaObj);
                var postData = Encoding.UTF8.GetBytes(jsonObjectString);
                var webView_Client = new WebViewClientAuthentication();
                webView.SetWebViewClient(webView_Client);
                webView.Settings.JavaScriptEnabled = true;
                webView.PostUrl(strUrl, postData);
                if ((int)Build.VERSION.SdkInt >= 19)
                {
                    // Remote debugging of the page through Chrome DevTools is turned on only for
                    // builds marked debuggable. The call exists from API 19.
                    WebView.SetWebContentsDebuggingEnabled((ApplicationInfo.Flags & ApplicationInfoFlags.Debuggable) != 0);
                }
            }
            catch (Exception ex)
            { }
        }

        private void Toolbar_NavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            try
            {
                LoadLauncher();
            }
            catch (Exception ex)
            { }
        }

        void LoadLauncher()
        {
            try
            {
                var pref = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                var editor = pref.Edit();
                editor.PutString("sub_check_success", "N");
                // Apply changes the in-memory preferences immediately, so Launcher sees "N" even
                // before the disk write finishes.
                editor.Apply();
                string strUserInfo = pref.GetString("userinfo", "");
                string[] userArr;
                String username = "", password = "", dbUrl = "";
                dbUrl = pref.GetString("dbUrl", "");

                if (!String.IsNullOrEmpty(strUserInfo))
                {
                    // Parses "userinfo" the same way as the push service: the first two
                    // '~'-separated parts become the user name and the password. Otherwise both
                    // stay empty.
                    userArr = strUserInfo.Trim().Split('~');
                    if (userArr != null && userArr.Count() >= 2)
                    {
                        username = userArr[0];
                        password = userArr[1];
                    }
                }

                Intent launcherIntent = new Intent(this, typeof(Launcher));
                launcherIntent.PutExtra("EXTRA_USER_NAME", username);
                launcherIntent.PutExtra("EXTRA_PASSWORD", password);
                launcherIntent.PutExtra("EXTRA_DBURL", dbUrl);
                this.Finish();
                this.StartActivity(launcherIntent);
            }
            catch (Exception ex)
            { }

        }

        void InitControls()
        {
            try
            {
                webView = FindViewById<WebView>(Resource.Id.webView);
            }
            catch (Exception ex)
            { }
        }

        public override void OnBackPressed()
        {
            // The base call finishes this page, and LoadLauncher then opens Launcher. Back
            // therefore never returns to the screen that opened the payment page directly.
            base.OnBackPressed();
            LoadLauncher();
        }
    }

    public class WebViewClientAuthentication : WebViewClient
    {
        public override void OnReceivedSslError(WebView view, Android.Webkit.SslErrorHandler handler, Android.Net.Http.SslError error)
        {
            // Cancelling stops loading the page for every SSL error, and no certificate is ever
            // accepted despite an error.
            handler.Cancel();
        }
    }
}
