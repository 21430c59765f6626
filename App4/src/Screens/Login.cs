/*
 * Signs the user in with name and password through AVLViewAPI.GetMultiUserDetails and routes by
 * the reply. A reply with only organisations goes to OrganizationPage; type "P" users and plans
 * below 2 get an error; otherwise an expired subscription opens ExpiredPage and a valid one opens
 * HelpScreen. On success, credentials, dbUrl, fname and pvtToken go into the default shared
 * preferences, which later screens read back. Every rejection calls ClearPreferances, which wipes
 * the fields and the stored sign-in data. A language button toggles between English and Arabic and
 * recreates the screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Services;
using App4.Utils;
using Java.Util;
using Newtonsoft.Json;
using System.Collections.Generic;
using Android.Support.V7.App;
using Android.Preferences;
using Android.Net;
using Android.Views.InputMethods;

namespace App4.Screens
{
    /// <summary>
    /// NoHistory keeps this screen off the back stack once another screen is shown.
    /// </summary>
    [Activity(Label = "Login", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class Login : AppCompatActivity
    {
        bool isAutoLogin;
        Button btnLogin;
        EditText edtPassword, edtUsername;
        LinearLayout layoutSignUp;
        ProgressDialog mProgressDialog;
        string username, password;
        LinearLayout layout_language;
        /// <summary>
        /// Organisation code from the starting intent; it is null on a plain login and is sent with
        /// the credentials to GetMultiUserDetails.
        /// </summary>
        string account_org;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.activity_login);
                InitControls();

                Intent i = this.Intent;
                // When EXTRA_ORG_CODE is present, the credentials that came with it refill the
                // fields so the user can log in again for that organisation.
                account_org = i.GetStringExtra("EXTRA_ORG_CODE");

                if (account_org != null)
                {
                    username = i.GetStringExtra("EXTRA_UNAME");
                    password = i.GetStringExtra("EXTRA_PWD");
                    // Missing extras become "" so the text fields are never set to null.
                    if (username == null)
                        username = "";

                    if (password == null)
                        password = "";

                    edtUsername.Text = username;
                    edtPassword.Text = password;
                }
            }
            catch (Exception ex)
            {
                // Any failure is only written to the console; the screen stays open with whatever
                // was set up before it.
                System.Console.WriteLine("Exception occurred: " + ex);
            }
        }

        /// <summary>
        /// Must run after SetContentView, because FindViewById looks the views up in the inflated
        /// layout.
        /// </summary>
        void InitControls()
        {
            try
            {
                edtUsername = FindViewById<EditText>(Resource.Id.editTextUserLogin);
                edtPassword = FindViewById<EditText>(Resource.Id.editTextPasswordLogin);
                layoutSignUp = FindViewById<LinearLayout>(Resource.Id.layout_sign_up);
                layout_language = FindViewById<LinearLayout>(Resource.Id.layout_language);

                btnLogin = FindViewById<Button>(Resource.Id.btnLogin);

                layoutSignUp.Click += LayoutSignUp_Click;
                btnLogin.Click += BtnLogin_Click;
                layout_language.Click += Layout_language_Click;

                btnLogin.Enabled = true;

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Masks the password only while there is text in it and keeps the cursor at the end after
        /// the input type changes; an empty field uses plain text input.
        /// </summary>
        void edtPassword_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            try
            {
                if (edtPassword.Text.Length > 0)
                {
                    edtPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                    edtPassword.SetSelection(edtPassword.Text.Length);
                }
                else
                {
                    edtPassword.InputType = Android.Text.InputTypes.ClassText;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void Layout_language_Click(object sender, EventArgs e)
        {
            try
            {
                string lang = "en";
                ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context.ApplicationContext);
                // The stored value replaces the "en" default, so a missing "lang" preference reads
                // as "" and the toggle below picks "ar".
                lang = preferences.GetString("lang", "");
                // Toggles: stored "ar" becomes "en", and anything else becomes "ar".
                if (lang == "ar")
                {
                    lang = "en";
                }
                else
                {
                    lang = "ar";
                }
                Locale locale = new Locale(lang);
                Locale.Default = locale;
                var config = new Configuration();
                config.Locale = locale;
                // Updates the resources' configuration so that the layout recreated next loads
                // strings for the new locale.
                BaseContext.Resources.UpdateConfiguration(config, BaseContext.Resources.DisplayMetrics);

                Recreate();

                // Keeps the choice both in shared memory and in the "lang" preference, which the
                // next toggle reads.
                SharedUtilityFunctions.lang = lang;

                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutString("lang", SharedUtilityFunctions.lang);
                editor.Apply();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Checks run in order: network, empty username, then empty password, each stopping the
        /// login with an alert. Only then does a spinner that cannot be cancelled show while the
        /// service is called.
        /// </summary>
        async void BtnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.app_network_error_connect), Resources.GetString(Resource.String.app_ok), this);
                    return;
                }
                if (string.IsNullOrEmpty(edtUsername.Text))
                {
                    Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(200);
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.app_enter_username), Resources.GetString(Resource.String.app_ok), this);
                    edtUsername.RequestFocus();
                    return;
                }
                if (string.IsNullOrEmpty(edtPassword.Text))
                {
                    Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(200);
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.app_enter_pwd), Resources.GetString(Resource.String.app_ok), this);
                    edtPassword.RequestFocus();
                    return;
                }

                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.app_logging_in));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                // The username is trimmed, but the password is used exactly as typed.
                username = edtUsername.Text.Trim();
                password = edtPassword.Text;
                // On a first attempt account_org is null; after an organisation has been chosen it
                // carries that code.
                UserModel userDetails = await AVLViewAPI.GetMultiUserDetails(username, password, account_org);
                mProgressDialog.Dismiss();
                if (userDetails != null)
                {

                    // A reply without a user but with org_unit asks the user to choose an
                    // organisation; with neither, the login is rejected.
                    if (userDetails.user == null)
                    {
                        if (userDetails.org_unit != null)
                        {
                            SharedUtilityFunctions.gOrgList = userDetails.org_unit;
                            ShowOrganizationList();
                        }
                        else
                        {
                            ClearPreferances();
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.organization_not_available), Resources.GetString(Resource.String.app_ok), this);
                        }
                        return;
                    }

                    // Users of type "P" are rejected here, and their stored data is cleared.
                    if (userDetails.user.utype == "P")
                    {
                        ClearPreferances();
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.app_login_use_web), Resources.GetString(Resource.String.app_ok), this);
                        return;
                    }

                    var pref = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context.ApplicationContext);
                    ISharedPreferencesEditor editor = pref.Edit();
                    // Joined with '~'; ExpiredPage4 and PersonnelList read this "userinfo" value
                    // back.
                    string userInfo = username + "~" + password;
                    editor.PutString("userinfo", userInfo);
                    editor.PutString("dbUrl", userDetails.user.dburl.ToString());
                    editor.PutString("fname", userDetails.user.fname);
                    if (userDetails.pvtToken != null)
                    {
                        editor.PutString("pvtToken", userDetails.pvtToken);
                    }
                    editor.Apply();

                    // Reads the "fcmkey" preference into gPushKey, or "" when it has not been
                    // stored.
                    SharedUtilityFunctions.gPushKey = pref.GetString("fcmkey", "");
                    SharedLoginFunctions.SetDefaultValues(userDetails);
                    // When SetSubscriptionValues returns true, the user goes to ExpiredPage with
                    // origin LOGIN instead of the app.
                    if (SharedLoginFunctions.SetSubscriptionValues())
                    {
                        Intent expiredScreen = new Intent(this, typeof(ExpiredPage));
                        expiredScreen.PutExtra("EXTRA_ORIGIN", "LOGIN");
                        Finish();
                        StartActivity(expiredScreen);
                    }
                    else
                    {
                        // Plan codes of 2 or more continue; for example, code 1 clears the stored
                        // data and tells the user to use the web version.
                        if (userDetails.user.vtplanCd >= 2)
                        {
                            if (!isAutoLogin)
                            {
                                Intent helpScreen = new Intent(this, typeof(HelpScreen));
                                helpScreen.PutExtra("EXTRA_USER_NAME", username);
                                helpScreen.PutExtra("EXTRA_PASSWORD", password);
                                // EXTRA_DBURL carries the organisation code here, not the dburl
                                // saved in preferences.
                                helpScreen.PutExtra("EXTRA_DBURL", account_org);
                                helpScreen.PutExtra("EXTRA_ORIGIN", "LOGIN");
                                Finish();
                                StartActivity(helpScreen);
                            }
                        }
                        else
                        {
                            ClearPreferances();
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), "Please try to login with web version " + Resources.GetString(Resource.String.app_name), Resources.GetString(Resource.String.app_ok), this);
                            return;
                        }
                    }
                }
                else
                {
                    // A null reply is reported as a username/password mismatch.
                    ClearPreferances();
                    GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.username_password_mismatch), Resources.GetString(Resource.String.app_ok), this);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception::Login: " + ex);
            }
        }

        /// <summary>
        /// Resets the fields, the in-memory credentials and the shared state. It also removes
        /// "userinfo", "dbUrl" and "sub_check_success" from the default preferences, "orgDetails"
        /// from USER_ORG_PREFS and "SubscriptionList" from USER_SUB_PREFS. The "lang", "fcmkey",
        /// "fname" and "pvtToken" entries are kept.
        /// </summary>
        void ClearPreferances()
        {
            try
            {
                edtUsername.Text = "";
                edtPassword.Text = "";
                username = "";
                password = "";
                account_org = "";
                SharedUtilityFunctions.Clear();

                ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context.ApplicationContext).Edit();
                editor.Remove("userinfo");
                editor.Remove("dbUrl");
                editor.Remove("sub_check_success");
                editor.Apply();

                ISharedPreferencesEditor orgEditor = Android.App.Application.Context.GetSharedPreferences("USER_ORG_PREFS", FileCreationMode.Private).Edit();

                orgEditor.Remove("orgDetails");
                orgEditor.Apply();

                ISharedPreferencesEditor subEditor = Android.App.Application.Context.GetSharedPreferences("USER_SUB_PREFS", FileCreationMode.Private).Edit();

                subEditor.Remove("SubscriptionList");
                subEditor.Apply();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Saves the organisation list as JSON under "orgDetails", replacing any earlier list. It
        /// then passes the credentials under EXTRA_UNAME and EXTRA_PWD, the same keys OnCreate
        /// reads back.
        /// </summary>
        void ShowOrganizationList()
        {
            try
            {
                if (SharedUtilityFunctions.gOrgList != null)
                {
                    ISharedPreferencesEditor orgEditor = Android.App.Application.Context.GetSharedPreferences("USER_ORG_PREFS", FileCreationMode.Private).Edit();

                    orgEditor.Remove("orgDetails");
                    string orgJson = JsonConvert.SerializeObject(SharedUtilityFunctions.gOrgList);
                    orgEditor.PutString("orgDetails", orgJson);
                    orgEditor.Apply();
                }

                Intent organizationPage = new Intent(this, typeof(OrganizationPage));
                organizationPage.PutExtra("EXTRA_UNAME", username);
                organizationPage.PutExtra("EXTRA_PWD", password);
                Finish();
                StartActivity(organizationPage);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        protected override void OnResume()
        {
            base.OnResume();
        }
        /// <summary>
        /// Returns true only when the result is Success; an error the user cannot resolve also
        /// closes this screen.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (!GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    Finish();
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Replaces this screen with RegisterUser.
        /// </summary>
        void LayoutSignUp_Click(object sender, EventArgs e)
        {
            Intent userRegistrationPage = new Intent(this, typeof(RegisterUser));
            Finish();
            StartActivity(userRegistrationPage);
        }

        /// <summary>
        /// Back closes the screen.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
        }
    }
}
