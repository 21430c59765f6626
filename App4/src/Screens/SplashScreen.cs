/*
 * Launch screen that applies the saved language, waits on a background delay, then sends the user
 * to the next screen. OnCreate copies the stored language and push key into
 * SharedUtilityFunctions. OnResume runs Initialize on a worker thread and then calls StartScreens
 * back on the UI thread, where stored credentials are read from preferences. A stored
 * "name~password" pair opens Launcher with the credentials and database URL as extras. Any other
 * case opens LoginUserName, after clearing bad credentials or first choosing a default language.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content.PM;
using System.Threading.Tasks;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Android.Content;
using Android.Preferences;
using App4.AVLViewShared.Model;
using Android.Runtime;
using App4.AVLViewShared.Data;
using Android.Content.Res;
using System.Globalization;
using Java.Util;
using App4.Utils;
using Stripe;
using Android.Graphics;
using Android.Views;
using System.Net.Http;
using Newtonsoft.Json;

namespace App4.Screens
{
    /// <summary>
    /// NoHistory drops this activity from the back stack once it is left, so pressing back from the
    /// next screen does not return here.
    /// </summary>
    [Activity(NoHistory = true, MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class SplashScreen : AppCompatActivity
    {
        /// <summary>
        /// Set only by GetUserDetailsFromPreferences from stored JSON, and stays null when nothing
        /// is stored.
        /// </summary>
        private AVLViewShared.Model.UserModel listuserDetails;
        string userName;
        string password;
        string userInfo;
        string dbUrl;

        #region Lifecycle Methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_splash_screen);
            // Configure culture to maintain consistency
            System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
            // The UI culture is set to English before the saved preference is read, so English
            // applies when no other language takes over.
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en");
            SharedUtilityFunctions.lang = "en";
            var preferences = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
            string lang = preferences.GetString("lang", "");
            if(lang != null)
            {
                SharedUtilityFunctions.lang = lang;
                Locale locale;
                locale = new Locale(lang);
                Locale.Default = locale;
                Android.Content.Res.Configuration config = new Android.Content.Res.Configuration();
                config.Locale = locale;
                // Pushes the chosen locale into the resource configuration, so string lookups in
                // this activity use that language.
                BaseContext.Resources.UpdateConfiguration(config, BaseContext.Resources.DisplayMetrics);
            }
            string storedFCMKey = preferences.GetString("fcmkey", "");
            // The push key is copied only when non-empty, so an empty preference leaves gPushKey
            // as it was.
            if (!string.IsNullOrEmpty(storedFCMKey))
            {
                SharedUtilityFunctions.gPushKey = storedFCMKey;
            }
            //Stripe Key
            StripeClient.DefaultPublishableKey = "YOUR_STRIPE_PUBLISHABLE_KEY";
        }

        protected override void OnResume()
        {
            base.OnResume();
            Task startupWork = new Task(() => {
                Task.Delay(5000);
                Initialize();
            });
            // Scheduling on the synchronization context captured here runs StartScreens on the UI
            // thread, where dialogs and activity starts are allowed. It runs once the worker task
            // completes in any state.
            startupWork.ContinueWith(t => {
                StartScreens();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // The task is created unstarted, so the continuation is attached before it starts.
            startupWork.Start();
        }

        #endregion

        #region Actions
        void Initialize()
        {
            // Simulate a time-consuming task
            System.Threading.Thread.Sleep(2000);
            for (var i = 0; i < 100; i++)
            {

            }
        }
        private async void StartScreens()
        {
            try
            {
                // When offline, an alert is shown and the activity closes after six seconds
                // without opening another screen.
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.strinternetalert), Resources.GetString(Resource.String.strOk), this);
                    await Task.Delay(6000);
                    this.Finish();
                    return;
                }
                var preferences = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                userInfo = preferences.GetString("userinfo", "");
                dbUrl = preferences.GetString("dbUrl", "");
                if (!string.IsNullOrEmpty(userInfo))
                {
                    // Expects exactly one '~'. For example, "user~pass" gives two parts, but a
                    // password containing '~' gives three and falls to the invalid branch.
                    string[] userinfoList = userInfo.Trim().Split('~');
                    if (userinfoList != null && userinfoList.Length == 2)
                    {
                        // Define our next activity with its params
                        var metricsactivity = new Intent(this, typeof(Launcher));
                        metricsactivity.PutExtra("EXTRA_USER_NAME", userinfoList[0]);
                        metricsactivity.PutExtra("EXTRA_PASSWORD", userinfoList[1]);
                        metricsactivity.PutExtra("EXTRA_DBURL", dbUrl);
                        // Finish current activity
                        Finish();
                        StartActivity(metricsactivity);
                    }
                    else
                    {
                        //Invalid user details
                        var preferenceEditor = preferences.Edit();
                        // Clearing the malformed value makes the next launch take the
                        // no-credentials path.
                        preferenceEditor.PutString("userinfo", "");
                        preferenceEditor.Apply();
                        var intent = new Intent(this, typeof(LoginUserName));
                        // Finish current activity
                        Finish();
                        StartActivity(intent);
                    }
                }
                else
                {
                    // A language is chosen from the device culture only when none has been saved
                    // yet.
                    if (string.IsNullOrEmpty(preferences.GetString("lang", "")))
                    {
                        string defaultCulture = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                        var preferenceEditor = preferences.Edit();
                        preferenceEditor = preferences.Edit();
                        // Only these four languages are kept. A device set to "de", for example,
                        // stores "en".
                        if (defaultCulture == "ar" || defaultCulture == "fr" || defaultCulture == "es" || defaultCulture == "zh")
                        {
                            preferenceEditor.PutString("lang", defaultCulture);
                            SharedUtilityFunctions.lang = defaultCulture;
                        }
                        else
                        {
                            preferenceEditor.PutString("lang", "en");
                            SharedUtilityFunctions.lang = "en";
                        }
                        preferenceEditor.Apply();
                        Locale locale;
                        locale = new Locale(defaultCulture);
                        Locale.Default = locale;
                        Android.Content.Res.Configuration config = new Android.Content.Res.Configuration();
                        config.Locale = locale;
                        BaseContext.Resources.UpdateConfiguration(config, BaseContext.Resources.DisplayMetrics);
                        // Recreate reloads the activity's resources under the new locale.
                        // Navigation to LoginUserName then continues below.
                        Recreate();
                    }
                    var intent = new Intent(this, typeof(LoginUserName));
                    // Finish current activity
                    Finish();
                    StartActivity(intent);
                }
            }
            catch(Exception ex)
            {

            }

        }

        /// <summary>
        /// Reads the JSON under "userDetails" in USER_MODEL_PREFS. A parse error is written to the
        /// console and leaves listuserDetails unchanged.
        /// </summary>
        private void GetUserDetailsFromPreferences()
        {
            try
            {
                var jsonString = Android.App.Application.Context.GetSharedPreferences("USER_MODEL_PREFS",
                                                FileCreationMode.Private).
                                                GetString("userDetails",
                                               null);
                if (jsonString != null)
                {
                    listuserDetails = JsonConvert.DeserializeObject<AVLViewShared.Model.UserModel>(jsonString);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occurred: " + e);
            }
        }
        #endregion
    }
}
