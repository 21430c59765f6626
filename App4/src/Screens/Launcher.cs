/*
 * Decides where the app goes after start. It signs the user in again with the credentials passed
 * in the launching intent, and caches session and subscription state in shared preferences and in
 * the static members of SharedUtilityFunctions. It then routes to the dashboard, the push alert
 * list, the expiry page, an update prompt or back to the login screen. OnCreate either jumps
 * straight to ShowDashBoard for flag extras or calls LoginApp. LoginApp picks between a once-a-day
 * path (fetch or cached subscriptions, then the version check) and a same-day path (cached or
 * refetched subscriptions, then LoginSuccess). A null dashboard is retried through
 * ConnectionLostPage up to three times, while a failed login clears stored credentials and returns
 * to LoginUserName.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Support.V7.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Runtime;
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using Android.Graphics;
using System.Net.Http;
using Android.Net;
using System.Resources;
using Android.Gms.Common;
using Newtonsoft.Json;

using System.Threading;
using App4.Utils;

using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Services;
using App4.AVLViewShared.Service;
using Android;
using System.Security.Cryptography.X509Certificates;

using Newtonsoft.Json.Linq;
using App4.AVLViewShared;

namespace App4.Screens
{
    /// <summary>
    /// Locked to sensor portrait with a theme that has no action bar; the screen is only a loading
    /// spinner while the async checks below decide the next activity.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NoActionBar",ScreenOrientation= Android.Content.PM.ScreenOrientation.SensorPortrait)]
    public class Launcher : AppCompatActivity
    {
        /// <summary>
        /// Credentials and server URL taken from the launching intent; ClearAndShowLogin and
        /// ClearPreferences blank them again.
        /// </summary>
        string userName, passWord, dbUrl;
        ProgressBar progressBarCircle;

        /// <summary>
        /// Intent extras compared against "Y" (or, for origin, "HELP" and "PUSH") to choose between
        /// skipping the login round trip and deciding the target screen.
        /// </summary>
        string plan_changed, remind_later, origin;
        /// <summary>
        /// Date of the last completed version check, in dd-MM-yyyy form, so the daily path in
        /// LoginApp runs at most once per calendar day unless a forced update keeps it from being
        /// saved.
        /// </summary>
        string updateCheckdate;
        string connection_lost;
        string lang_changed;
        UserModel userModel;
        List<Subscription> lstsubList;
        /// <summary>
        /// Server version record: keyName holds the store version number, keyTag1 the release notes
        /// shown in the update dialog, and keyTag2 "Y" marks the update as mandatory.
        /// </summary>
        AVLViewShared.Model.KeyValuePair versionInfo = null;
        /// <summary>
        /// Outcome of the last subscription fetch: "Y" after a list was stored, "N" after the fetch
        /// returned nothing, empty when no check has been recorded; it is loaded from preferences
        /// in LoginApp and written back by the two fetch methods.
        /// </summary>
        string sub_check_success = "";

        protected override void OnCreate(Bundle savedInstanceState)
        {
           
            base.OnCreate(savedInstanceState);
            try {
                // The layout must be set before FindViewById below, otherwise the progress bar
                // lookup returns null.
                SetContentView(Resource.Layout.layout_gif_loader);
                userName = this.Intent.GetStringExtra("EXTRA_USER_NAME");
                passWord = this.Intent.GetStringExtra("EXTRA_PASSWORD");
                dbUrl = this.Intent.GetStringExtra("EXTRA_DBURL");
                plan_changed = this.Intent.GetStringExtra("EXTRA_PLAN_CHANGED");
                remind_later = this.Intent.GetStringExtra("REMIND_LATER");
                origin = this.Intent.GetStringExtra("EXTRA_ORIGIN");
                connection_lost = this.Intent.GetStringExtra("EXTRA_CONN_LOST");
                lang_changed = this.Intent.GetStringExtra("LANG_CHANGED");
              
                progressBarCircle = FindViewById<ProgressBar>(Resource.Id.v4_7_layout_gif_loader_progress_bar);
                progressBarCircle.Visibility = ViewStates.Visible;
                // Without a network no call below can succeed, so the method stops after showing
                // the error; that dialog's button finishes the activity.
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError("",Resources.GetString(Resource.String.pleaseCheckNetConn),Resources.GetString(Resource.String.ok),this);
                    return;
                }

                // Any of these flags means the user is already signed in and coming back from
                // another screen, so the credential check is skipped and the dashboard is reloaded
                // directly.
                if (plan_changed == "Y" || remind_later == "Y" || connection_lost == "Y" ||lang_changed == "Y")
                {
                    ShowDashBoard();
                    return;
                }
               
                LoginApp(userName, passWord);
                var twoLetterIsoLanguage =System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            } catch (Exception ex) { }
        }
       
        protected override void OnResume() {
            base.OnResume();
            try {

                // Re-shows the spinner when the activity returns to the foreground; if OnCreate
                // failed before the bar was found, the null access is swallowed here.
                progressBarCircle.Visibility = ViewStates.Visible;
            } catch(Exception ex) {
                var error = ex.Message;
            }
        }
       
        /// <summary>
        /// Checks the credentials against the server, stores the session, then chooses the
        /// subscription and version path. It is async void, so OnCreate continues without waiting
        /// and every outcome is reached through navigation rather than a return value. A null
        /// username, a null response or a response without a user all end in ClearAndShowLogin.
        /// </summary>
        private async void LoginApp(string username, string password)
        {
             try {
                
            if (username!=null)
            {
                // Blocks this method at the await until the user details arrive; dbUrl comes from
                // the intent, not from preferences.
                userModel =await AVLViewAPI.GetMultiUserDetails(username, password, dbUrl);
                if (userModel!= null)
                {
                    if (userModel.user != null)
                    {
                        // Old globals from a previous session are reset before the new user's
                        // values are written by SetDefaultValues below.
                        Clear();
                        ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                        ISharedPreferencesEditor prefsEditor = prefs.Edit();
                        // Credentials are saved joined by "~", so a later launch can pass them
                        // back in as intent extras.
                        string user = string.Format("{0}~{1}", username, password);
                        prefsEditor.PutString("userinfo", user);
                        prefsEditor.PutString("dbUrl", userModel.user.dburl.ToString());
                            prefsEditor.PutString("fname", userModel.user.fname);
                            // pvtToken is only written when present, so a null token leaves any
                            // earlier value in preferences untouched.
                            if (userModel.pvtToken != null) {
                                prefsEditor.PutString("pvtToken", userModel.pvtToken);
                            }
                        prefsEditor.Apply();
                        SharedLoginFunctions.SetDefaultValues(userModel);
                        updateCheckdate = prefs.GetString("updateCheckdate", "");
                        // Example: if the stored updateCheckdate is 04-03-2024 and today formats
                        // as 05-03-2024, the strings differ and the daily branch runs; on the same
                        // day they match and the else branch runs.
                        String currentdate = DateTime.Now.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
                        // Read into the field before the preference is cleared on the next lines,
                        // so the decision at the if below still sees the previous outcome.
                        sub_check_success = prefs.GetString("sub_check_success","");
                        if (string.IsNullOrEmpty(updateCheckdate) || updateCheckdate != currentdate)
                        {
                            prefs = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                            prefsEditor = prefs.Edit();
                            // Cleared so that an unfinished check on the daily path leaves no
                            // stale "Y" behind; the fetch methods write the new outcome later.
                            prefsEditor.PutString("sub_check_success","");
                            prefsEditor.Apply();
                            // A successful fetch earlier (stored "Y") plus a subscription list
                            // already in memory lets the daily path reuse the cached list and go
                            // straight to the version check; otherwise the list is fetched again.
                            if (sub_check_success == "Y" && SharedUtilityFunctions.gSubscriptions != null)
                            {
                                GetSubscriptionDetFromPrefs();
                                CheckIfUpdateIsAvailable();
                            }
                            else
                            {
                                GetAllSubscriptionExpiryAccounts();
                            }                            
                        }
                        else
                        {
                            // On a day when the version check has already been done, "N" means the
                            // last fetch failed, so the list is fetched again; the Login variant
                            // skips the version check and goes to LoginSuccess.
                            if (sub_check_success == "N")
                            {
                                GetAllSubscriptionExpiryAccountsLogin();
                            }
                            else
                            {
                                GetSubscriptionDetFromPrefs();
                                LoginSuccess();
                            }                            
                        }                       
                        // Reached after any of the four branches has started its async work;
                        // navigation happens inside them.
                        return;
                    }

                    ClearAndShowLogin();
                    return;
                }

                // A null response is reported as a network problem only when the device is
                // offline; either way the user is sent back to login.
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                        GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.pleaseCheckNetConn), Resources.GetString(Resource.String.ok), this);
                        
                }


                ClearAndShowLogin();
                return;
            }
            ClearAndShowLogin();
            } catch (Exception ex) {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Restores the subscription list and the hasvalidSubscription flag from preferences into
        /// the shared globals. It is used when a fresh fetch is not needed. A missing or unparsable
        /// JSON entry leaves gSubscriptions unchanged, and any exception is swallowed.
        /// </summary>
        private void GetSubscriptionDetFromPrefs()
        {
            try
            {
                var jsonString = Application.Context.GetSharedPreferences(
                               "USER_SUB_PREFS", FileCreationMode.Private).GetString("SubscriptionList", null);
                if (jsonString != null)
                {
                    lstsubList = JsonConvert.DeserializeObject<List<Subscription>>(jsonString);
                    if (lstsubList != null)
                    {
                        // A null result from deserialising is ignored, so an earlier in-memory
                        // list is not replaced by null.
                        SharedUtilityFunctions.gSubscriptions = lstsubList;
                    }
                }
                String hasValidSubs = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext)
                                .GetString("hasvalidSubscription", "");
                if (SharedUtilityFunctions.currentUser != null && hasValidSubs != null)
                {
                    SharedUtilityFunctions.currentUser.hasvalidSubscription = hasValidSubs.ToString();
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Resets every static session value in SharedUtilityFunctions to its empty default, with
        /// the currency falling back to "INR". It is called before a new user's details are stored.
        /// </summary>
        public void Clear()
        {
            SharedUtilityFunctions.currentUser = null;
            SharedUtilityFunctions.gVTCount = 0;
            SharedUtilityFunctions.gVehicle_id = 0;
            SharedUtilityFunctions.current_view = "";
            SharedUtilityFunctions.gCurrency = "INR";
            SharedUtilityFunctions.gOdometer = 0.0;
            SharedUtilityFunctions.dashBoardView = null;
            SharedUtilityFunctions.gCurrentVehicle = null;
            SharedUtilityFunctions.gVehicleLocator = null;
            SharedUtilityFunctions.gSubscriptions = null;
            SharedUtilityFunctions.gObjectPaymentRates = null;
            SharedUtilityFunctions.gStripeCustId = null;
            SharedUtilityFunctions.gStripeCardInfo = null;
            SharedUtilityFunctions.gAssignedPrivileges = null;
            SharedUtilityFunctions.gVehicleDetails = null;
            SharedUtilityFunctions.gsubCountryList = null;
            SharedUtilityFunctions.pname = "";
            SharedUtilityFunctions.pvtToken = "";

        }
        
        /// <summary>
        /// Fetches the server version and compares it to the installed version code. A newer
        /// version shows either a forced or a dismissible update dialog. Otherwise it waits briefly
        /// when no subscription outcome was recorded, then goes to the dashboard or LoginSuccess. A
        /// null version record or any exception shows an error dialog whose button closes the
        /// activity.
        /// </summary>
        private async void CheckIfUpdateIsAvailable()
        {
            try
            {
                progressBarCircle.Visibility = ViewStates.Visible;
                 versionInfo = await AVLViewAPI.GetVersionInfo();
                progressBarCircle.Visibility = ViewStates.Gone;
                bool showUpdateAlert = false;
                bool canRemindLater = true;
                int versionCode = this.PackageManager.GetPackageInfo(this.PackageName, 0).VersionCode;
                double playStoreversion = 0;
                if (versionInfo != null)
                {
                    string keyName = versionInfo.keyName;
                    if (!String.IsNullOrEmpty(keyName))
                    {
                        // keyName is parsed as a double; an empty keyName leaves playStoreversion
                        // at 0, and with any positive versionCode no update is offered.
                        playStoreversion = Convert.ToDouble(keyName);
                    }
                    // Example: versionCode 12 and keyName "13" give strings "12" and "13", which
                    // differ, and 12 < 13 so the alert is shown; keyName "12" becomes 12.0, whose
                    // string is "12", so the branch is skipped.
                    if(versionCode.ToString() != playStoreversion.ToString())
                    {
                        if(versionCode < playStoreversion)
                        {
                            showUpdateAlert = true;
                        }
                    }                    
                   
                    // Both sides are bool, so the non-short-circuit & still yields true only when
                    // the update is mandatory and newer.
                    if ((versionInfo.keyTag2 == "Y") & showUpdateAlert)
                    {  
                        // For a forced update the check date is not saved, so the next launch
                        // today repeats the version check and shows the dialog again.
                        canRemindLater = false;
                    }
                    else
                    {
                        // Saving today's date sends later launches today into the same-day branch
                        // of LoginApp.
                        updateCheckdate = DateTime.Now.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
                        ISharedPreferences prefsupd = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                        ISharedPreferencesEditor prefsEditorup = prefsupd.Edit();
                        prefsEditorup.PutString("updateCheckdate", updateCheckdate);
                        prefsEditorup.Apply();
                    }

                    if (showUpdateAlert)
                    {
                        if(canRemindLater)
                        {
                            ShowUpdateAlertWithCancel(playStoreversion);
                        }
                        else
                        {
                            ShowUpdateAlert(playStoreversion);
                        }                        

                        // Further navigation is left to the dialog buttons.
                        return;
                    }
                    if (String.IsNullOrEmpty(sub_check_success))
                    {
                        // Only when no subscription outcome was recorded does this path pause for
                        // three seconds before navigating.
                        Thread.Sleep(3000);
                    }

                    // HELP is accepted here besides the flags OnCreate checks; these three go
                    // straight to the dashboard and skip the expiry and plan checks in
                    // LoginSuccess.
                    if (plan_changed == "Y" || remind_later == "Y" || origin == "HELP")
                    {
                        ShowDashBoard();
                    }
                    else
                    {
                        LoginSuccess();
                    }
                    
                    return;
                }

                ShowAlertDialogOnError("", Resources.GetString(Resource.String.versionInfo), Resources.GetString(Resource.String.ok));
            
            }
            catch (System.Exception ex)
            {
                var error=ex.Message;
                ShowAlertDialogOnError("", Resources.GetString(Resource.String.versionInfo), Resources.GetString(Resource.String.ok));
            }
        }
        /// <summary>
        /// The button finishes the activity, so these errors end the launch instead of moving to
        /// another screen.
        /// </summary>
        public void ShowAlertDialogOnError(String title, String msg, String buttonText)
        {
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle(title)
                .SetMessage(msg)
                .SetNegativeButton(buttonText, (sender, e) =>
                {
                    builder.Dispose();
                    this.Finish();
                });
            builder.Create().Show();
        }
        /// <summary>
        /// Picks the final screen after a successful login. Expired subscriptions win, then a push
        /// notification origin, then the plan level. A vtplanCd below 2 clears the stored session
        /// and shows a dialog that leads back to login. It relies on userModel being set by
        /// LoginApp; any exception, including a null userModel, is swallowed and the user stays on
        /// the spinner.
        /// </summary>
        private void LoginSuccess()
        {
            try { 
            if (SharedLoginFunctions.SetSubscriptionValues())
            {
                ShowExpiry();
                return;
            }
            // Read from the intent again rather than the origin field; both hold the same extra.
            if (this.Intent.GetStringExtra("EXTRA_ORIGIN") == "PUSH")
            {
                ShowAlertDetails();
                return;
            }
            if(userModel.user.vtplanCd >= 2) {
                ShowDashBoard();

            }else {
                ClearPreferences();
                ShowAlertDialog(Resources.GetString(Resource.String.upgradeplanText), "Please try to login with web version " + Resources.GetString(Resource.String.wgtText), Resources.GetString(Resource.String.ok));
            }
            } catch(Exception ex) {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Loads the dashboard summary and opens the alert list for a notification, carrying over
        /// the vid and message extras from this intent. Zero vehicles opens NoVehiclePage instead.
        /// A null summary goes to ConnectionLostPage while its shared static counter is below 3; at
        /// 3 the counter is reset and the user is logged out.
        /// </summary>
        private async void ShowAlertDetails()
        {
            try
            {
                var dashboardView = await AVLViewAPI.GetDashBoard();
                if (dashboardView != null)
                {
                    if (dashboardView.o_no_of_vehicles == 0)
                    {
                        Intent intent1 = new Intent(this, typeof(NoVehiclePage));
                        this.Finish();
                        this.StartActivity(intent1);
                        return;
                    }
                    SharedUtilityFunctions.dashBoardView = dashboardView;
                    Intent intent = new Intent(this, typeof(Alerts_new));
                    // The alert screen receives the vehicle id and message as given in this
                    // activity's intent, plus the PUSH origin so it knows how it was opened.
                    intent.PutExtra("vid", this.Intent.GetStringExtra("vid"));
                    intent.PutExtra("message", this.Intent.GetStringExtra("message"));
                    intent.PutExtra("EXTRA_ORIGIN", "PUSH");
                    this.Finish();
                    this.StartActivity(intent);
                }
                else
                {
                    // Example: counts 0, 1 and 2 each increment and show ConnectionLostPage,
                    // giving three retries; the fourth null result finds 3, resets it to 0 and
                    // clears the session.
                    if (ConnectionLostPage.connLostCount < 3)
                    {
                        ConnectionLostPage.connLostCount++;
                        Intent intent = new Intent(this, typeof(ConnectionLostPage));
                        this.Finish();
                        this.StartActivity(intent);
                    }
                    else
                    {
                        ConnectionLostPage.connLostCount = 0;
                        ClearAndShowLogin();
                    }
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }


        /// <summary>
        /// Unlike ShowAlertDialogOnError, the button here logs the user out and opens the login
        /// screen.
        /// </summary>
        public void ShowAlertDialog(String title, String msg, String buttonText)
        {
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle(title)
                .SetMessage(msg)
                .SetNegativeButton(buttonText, (sender, e) =>
                {
                    builder.Dispose();
                    ClearAndShowLogin();
                });
            builder.Create().Show();
            
        }
        /// <summary>
        /// Mandatory update dialog: it cannot be cancelled and has only the update button, which
        /// opens the store listing and finishes the activity.
        /// </summary>
        private void ShowUpdateAlert(double playStoreversion)
        {
            try {
                String releaseNotes = versionInfo.keyTag1;
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle(Resources.GetString(Resource.String.alertTitleText))
               .SetMessage(releaseNotes)
                .SetPositiveButton(Resources.GetString(Resource.String.updateNowText), (sender, e) =>
                {
                    builder.Dispose();
                    OpenPlayStore();
                    this.Finish();
                });
                builder.SetCancelable(false);
            builder.Create().Show();
            } catch(Exception ex) {

            }

        }

        /// <summary>
        /// Optional update dialog: the update button opens the store, while remind-me-later
        /// continues to LoginSuccess without recording any further state.
        /// </summary>
        private void ShowUpdateAlertWithCancel(double playStoreversion)
        {
            try {
                String releaseNotes = versionInfo.keyTag1;
                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetTitle(Resources.GetString(Resource.String.alertTitleText))
                    .SetMessage(releaseNotes)
                    .SetPositiveButton(Resources.GetString(Resource.String.updateNowText), (sender, e) =>
                    {
                        builder.Dispose();
                        OpenPlayStore();
                        this.Finish();
                    })
                    .SetNegativeButton(Resources.GetString(Resource.String.remindmeLaterText), (sender, e) =>
                    {
                        builder.Dispose();
                        LoginSuccess();
                    });
                builder.SetCancelable(false);
                builder.Create().Show();
            }
            catch(Exception ex) {

            }
        }
        /// <summary>
        /// Fetches subscriptions on the daily path, caches them in memory and under USER_SUB_PREFS,
        /// then continues to the version check. A null response records "N" and logs out. Because
        /// CheckIfUpdateIsAvailable and ClearAndShowLogin are started without waiting, the
        /// preference writes at the end still run after navigation has begun.
        /// </summary>
        private async void GetAllSubscriptionExpiryAccounts()
        {
            try {

                    progressBarCircle.Visibility = ViewStates.Visible;
                    var response = await AVLViewPaymentAPI.getAllExpirySubscriptions();
                    progressBarCircle.Visibility = ViewStates.Gone;
                    if (response != null)
                    {
                        var subsobj = response.GetValueOrDefault("subscriptions");
                        var hasvalidSubscripadm = response.GetValueOrDefault("hasvalidsubscription");
                        if (SharedUtilityFunctions.currentUser != null && hasvalidSubscripadm != null)
                        {
                            SharedUtilityFunctions.currentUser.hasvalidSubscription = hasvalidSubscripadm.ToString();
                        }
                        // If the subscriptions entry is not a JArray the cast throws, and the
                        // catch sends the user back to login.
                        SharedUtilityFunctions.gSubscriptions = ((JArray)subsobj).ToObject<List<Subscription>>();
                        if (SharedUtilityFunctions.gSubscriptions != null)
                        {
                            sub_check_success = "Y";                            
                            var editorSub = Application.Context.GetSharedPreferences(
                                "USER_SUB_PREFS", FileCreationMode.Private).Edit();
                            // The old JSON is removed and replaced in the same edit, so only the
                            // newly fetched list is stored.
                            editorSub.Remove("SubscriptionList");
                            var jsonsubscriptionDet = JsonConvert.SerializeObject(SharedUtilityFunctions.gSubscriptions);
                            editorSub.PutString("SubscriptionList", jsonsubscriptionDet);
                            editorSub.Apply();
                        }                        
                        CheckIfUpdateIsAvailable();
                    }
                    else
                    {
                        sub_check_success = "N";                        
                        ClearAndShowLogin();
                    }
                // Stores the outcome read by LoginApp on the next launch, and the validity flag
                // read by GetSubscriptionDetFromPrefs.
                var prefsSub = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                ISharedPreferencesEditor prefsEditorSub = prefsSub.Edit();
                prefsEditorSub.PutString("sub_check_success", sub_check_success);
                if(SharedUtilityFunctions.currentUser.hasvalidSubscription != null) {
                    prefsEditorSub.PutString("hasvalidSubscription", SharedUtilityFunctions.currentUser.hasvalidSubscription);
                }
                prefsEditorSub.Apply();

            } catch(Exception ex) {
                ClearAndShowLogin();
            }
            

        }
        /// <summary>
        /// Same fetch and caching as GetAllSubscriptionExpiryAccounts, but used on the same-day
        /// path: after a response it goes straight to LoginSuccess and skips the version check.
        /// </summary>
        private async void GetAllSubscriptionExpiryAccountsLogin()
        {
            try
            {

                progressBarCircle.Visibility = ViewStates.Visible;
                var response = await AVLViewPaymentAPI.getAllExpirySubscriptions();
                progressBarCircle.Visibility = ViewStates.Gone;
                if (response != null)
                {
                    var subsobj = response.GetValueOrDefault("subscriptions");
                    var hasvalidSubscripadm = response.GetValueOrDefault("hasvalidsubscription");
                    if (SharedUtilityFunctions.currentUser != null && hasvalidSubscripadm != null)
                    {
                        SharedUtilityFunctions.currentUser.hasvalidSubscription = hasvalidSubscripadm.ToString();
                    }
                    SharedUtilityFunctions.gSubscriptions = ((JArray)subsobj).ToObject<List<Subscription>>();
                    if (SharedUtilityFunctions.gSubscriptions != null)
                    {
                        sub_check_success = "Y";
                        var editorSub = Application.Context.GetSharedPreferences(
                                "USER_SUB_PREFS", FileCreationMode.Private).Edit();
                        editorSub.Remove("SubscriptionList");
                        var jsonsubscriptionDet = JsonConvert.SerializeObject(SharedUtilityFunctions.gSubscriptions);
                        editorSub.PutString("SubscriptionList", jsonsubscriptionDet);
                        editorSub.Apply();
                    }
                    LoginSuccess();
                }
                else
                {
                    sub_check_success = "N";
                    ClearAndShowLogin();
                }

                var prefsSub = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                ISharedPreferencesEditor prefsEditorSub = prefsSub.Edit();
                prefsEditorSub.PutString("sub_check_success", sub_check_success);
                if (SharedUtilityFunctions.currentUser.hasvalidSubscription != null)
                {
                    prefsEditorSub.PutString("hasvalidSubscription", SharedUtilityFunctions.currentUser.hasvalidSubscription);
                }
                prefsEditorSub.Apply();

            }
            catch (Exception ex)
            {
                ClearAndShowLogin();
            }


        }


        /// <summary>
        /// Opens the store entry for this package through the market scheme; if no app handles the
        /// intent, the exception is swallowed and the following Finish in the dialog handler still
        /// runs.
        /// </summary>
        private void OpenPlayStore()
        {
            try
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + this.PackageName)));
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }
        /// <summary>
        /// Returns true only when Google Play Services reports success. For errors the user cannot
        /// resolve, it also finishes this activity before returning false.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (!GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    this.Finish();
                }
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Full logout: it blanks the credential fields and globals, empties the saved session keys
        /// including sub_check_success, and removes the cached organisation and subscription JSON.
        /// It then removes the push key and replaces this activity with LoginUserName.
        /// </summary>
        private void ClearAndShowLogin()
        {
            userName = "";
            passWord = "";
            dbUrl = "";
            SharedUtilityFunctions.Clear();
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
            ISharedPreferencesEditor prefsEditor = prefs.Edit();
            prefsEditor.PutString("userinfo", "");
            prefsEditor.PutString("dbUrl", "");
            prefsEditor.PutString("fname", "");
            prefsEditor.PutString("pvtToken","");
            prefsEditor.PutString("sub_check_success", "");
            prefsEditor.Apply();
            var editor = Application.Context.GetSharedPreferences(
                                "USER_ORG_PREFS", FileCreationMode.Private).Edit();
            editor.Remove("orgDetails");
            editor.Apply();
            var editorSub = Application.Context.GetSharedPreferences(
                            "USER_SUB_PREFS", FileCreationMode.Private).Edit();
            editorSub.Remove("SubscriptionList");
            editorSub.Apply();
            SharedLoginFunctions.removePushNotificationKey();
            Intent intent = new Intent(this, typeof(LoginUserName));

            this.Finish();
            StartActivity(intent);
          
        }

        /// <summary>
        /// Lighter logout used before the low-plan dialog: it clears credentials, session keys and
        /// organisation details but keeps sub_check_success, the subscription cache and the push
        /// key. It does not navigate; the dialog button later calls ClearAndShowLogin.
        /// </summary>
        private void ClearPreferences() {
            userName = "";
            passWord = "";
            dbUrl = "";
            SharedUtilityFunctions.Clear();
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
            ISharedPreferencesEditor prefsEditor = prefs.Edit();
            prefsEditor.PutString("userinfo", "");
            prefsEditor.PutString("dbUrl", "");
            prefsEditor.PutString("fname", "");
            prefsEditor.PutString("pvtToken", "");
            prefsEditor.Apply();
            var editor = Application.Context.GetSharedPreferences(
                                "USER_ORG_PREFS", FileCreationMode.Private).Edit();
            editor.Remove("orgDetails");
            editor.Apply();
        }

        /// <summary>
        /// Loads the dashboard summary into the shared globals and opens Dashboard, or
        /// NoVehiclePage when the count is zero. It shares the ConnectionLostPage retry counter
        /// with ShowAlertDetails, so retries from either path add to the same limit of three.
        /// </summary>
        private async void ShowDashBoard()
        {
            try
            {
                DashBoardView dashboardView = await AVLViewAPI.GetDashBoard();
                if (dashboardView != null)
                {
                    if (dashboardView.o_no_of_vehicles == 0)
                    {
                        Intent inten = new Intent(this, typeof(NoVehiclePage));
                        this.Finish();
                        this.StartActivity(inten);
                        return;
                    }
                    SharedUtilityFunctions.dashBoardView = dashboardView;
                    Intent intent = new Intent(this, typeof(Dashboard));
                    this.Finish();
                    this.StartActivity(intent);
                }
                else
                {
                    if (ConnectionLostPage.connLostCount < 3)
                    {
                        ConnectionLostPage.connLostCount++;
                        Intent intent = new Intent(this, typeof(ConnectionLostPage));
                        this.Finish();
                        this.StartActivity(intent);
                    }
                    else
                    {
                        ConnectionLostPage.connLostCount = 0;
                        ClearAndShowLogin();
                    }
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Replaces this activity with ExpiredPage when SetSubscriptionValues reports an expired
        /// subscription.
        /// </summary>
        private void ShowExpiry()
        {
            Intent intent = new Intent(this, typeof(ExpiredPage));
            this.Finish();
            this.StartActivity(intent);
        }

        
    }
}
