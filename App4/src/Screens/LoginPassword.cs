/*
 * Second sign-in step: takes the user name from the launching intent, or name, password and org
 * code when an org code is present, collects the password and asks AVLViewAPI.GetMultiUserDetails
 * for the user. The response picks the outcome: an org-unit list without a user goes to
 * OrganizationPage, a missing or restricted user gets an inline error after ClearPreferances
 * resets stored login state, and an accepted user has credentials saved to default shared
 * preferences before subscriptions are fetched. GetAllSubscriptionExpiryAccounts caches the
 * subscriptions and calls LoginSuccess, which opens ExpiredPage or HelpScreen or shows another
 * inline error. Static fields on SharedUtilityFunctions carry the org list, current user and
 * subscriptions between these steps.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.Collections.Generic;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Services;
using App4.AVLViewShared.Service;
using App4.Utils;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace App4.Screens
{
    /// <summary>
    /// With NoHistory the activity is not kept on the back stack once the user leaves it, and each
    /// path that opens another screen also calls Finish before StartActivity.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class LoginPassword : AppCompatActivity
    {
        EditText edtPassword;
        Button btnConfirm;
        TextView txt_validatepassword;
        ProgressDialog mProgressDialog;
        ProgressBar pbSpinner;
        /// <summary>
        /// username comes from the intent, password holds the typed text from the moment Confirm is
        /// pressed, and account_org is the org code from the intent, null on a first arrival and
        /// passed as is to GetMultiUserDetails.
        /// </summary>
        string username, password, account_org;
        /// <summary>
        /// Last response from GetMultiUserDetails, kept so LoginSuccess can read user.vtplanCd
        /// after the subscription fetch.
        /// </summary>
        UserModel userModel;
        bool isAutoLogin = false;
        TextView txtForgotPassword;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {                
                SetContentView(Resource.Layout.activity_password_login);
                var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                if (toolbar != null)
                {
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_ab_back_material);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                    toolbar.SetNavigationIcon(Resource.Drawable.back);
                    toolbar.NavigationClick += Toolbar_NavigationClick;
                }

                // InitControls has to run before the extras are read, because the org-code branch
                // below writes the password into edtPassword.
                InitControls();

                Intent intent = Intent;
                // When an org code is present, name and password are read from the EXTRA_UNAME and
                // EXTRA_PWD keys, the same keys ShowOrganizationList puts on its intent to
                // OrganizationPage; otherwise only the name is read, under the key LoginUserName
                // uses.
                account_org = intent.GetStringExtra("EXTRA_ORG_CODE");
                if (account_org != null)
                {
                    username = intent.GetStringExtra("EXTRA_UNAME");
                    password = intent.GetStringExtra("EXTRA_PWD");
                    // Null extras become empty strings; BtnConfirm_Click only tests username for
                    // null, so an empty name still goes to the API.
                    if (username == null)
                        username = "";
                    if (password == null)
                        password = "";
                    // Prefilling the password lets the user confirm again straight away with the
                    // chosen org code.
                    edtPassword.Text = password;
                }
                else
                {
                    // In this branch account_org stays null, so the details request is sent
                    // without an org code.
                    username = intent.GetStringExtra("EXTRA_USER_NAME");
                }
               
            }
            catch(Exception ex)
            {
                Console.WriteLine("Exception occurred: " + ex);
            }
        }

        /// <summary>
        /// Back arrow wipes the stored login state, including the password field, and goes back to
        /// the user-name screen.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            ClearPreferances();
            Intent intent = new Intent(this, typeof(LoginUserName));
            Finish();
            StartActivity(intent);
        }

        
        /// <summary>
        /// Binds the views and wires the handlers; the spinner starts hidden and is shown only
        /// while a details request is in flight.
        /// </summary>
        private void InitControls()
        {
           
            try
            {
                edtPassword = FindViewById<EditText>(Resource.Id.edt_password);                
                btnConfirm = FindViewById<Button>(Resource.Id.btnConfirm);
                txt_validatepassword = FindViewById<TextView>(Resource.Id.txt_validatepassword);
                pbSpinner = FindViewById<ProgressBar>(Resource.Id.pdLoginSpinner);
                pbSpinner.Visibility = ViewStates.Invisible;

                txtForgotPassword = FindViewById<TextView>(Resource.Id.forgotPasswordLink);
                txtForgotPassword.Click += txtForgotPassword_Click;

                btnConfirm.Click += BtnConfirm_Click;
                edtPassword.KeyPress += HandleDoneAction;

                // Any edit clears the red error state that validation or a failed login left on
                // the field.
                edtPassword.TextChanged += EdtPassword_TextChanged;

                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
           
        }

        /// <summary>
        /// Forgot-password opens ForgotPassword with the current user name so it need not be typed
        /// again.
        /// </summary>
        private void txtForgotPassword_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ForgotPassword));
            intent.PutExtra("EXTRA_USER_NAME", username);
            Finish();
            StartActivity(intent);
        }

        private void EdtPassword_TextChanged(object sender, EventArgs e)
        {
            txt_validatepassword.Text = "";
            edtPassword.SetBackgroundResource(Resource.Drawable.textborder);
            // Padding is set again after the background change because setting a background
            // drawable can replace the view's padding with the drawable's own.
            edtPassword.SetPadding(2, 0, 0, 10);
        }
        private void HandleDoneAction(object sender, View.KeyEventArgs e)
        {
            // Leaving Handled false lets ordinary keys reach the EditText; only Enter on key-up
            // submits, so one press does not fire on both down and up.
            e.Handled = false;
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(edtPassword.WindowToken, 0);
                BtnConfirm_Click(sender, e);
            }
        }

        /// <summary>
        /// A touch that reaches the activity itself, outside any view that consumes it, hides the
        /// soft keyboard.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(edtPassword.WindowToken, 0);
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Stores the org list as JSON under orgDetails in USER_ORG_PREFS, removing any earlier
        /// value, then hands name and password to OrganizationPage. When gOrgList is null the prefs
        /// are left as they were but navigation still happens; the caller sets gOrgList just before
        /// calling.
        /// </summary>
        private void ShowOrganizationList()
        {
            try
            {
                if (SharedUtilityFunctions.gOrgList != null)
                {
                    ISharedPreferencesEditor editor = Android.App.Application.Context.GetSharedPreferences("USER_ORG_PREFS", FileCreationMode.Private).Edit();
                    editor.Remove("orgDetails");
                    var orgJson = JsonConvert.SerializeObject(SharedUtilityFunctions.gOrgList);
                    editor.PutString("orgDetails", orgJson);
                    editor.Apply();
                }

                var intent = new Intent(this, typeof(OrganizationPage));
                intent.PutExtra("EXTRA_UNAME", username);
                intent.PutExtra("EXTRA_PWD", password);
                Finish();
                StartActivity(intent);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Resets the password and org code in memory, clears SharedUtilityFunctions, and removes
        /// userinfo and dbUrl from default prefs plus the saved org and subscription lists.
        /// username is kept so the user can retry, and fname, pvtToken, sub_check_success and
        /// hasvalidSubscription are not removed here. Any exception is swallowed.
        /// </summary>
        private void ClearPreferances()
        {
            try
            {
                edtPassword.Text = "";
                password = "";
                account_org = "";

                SharedUtilityFunctions.Clear();

                ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit();
                editor.Remove("userinfo");
                editor.Remove("dbUrl");
                editor.Apply();

                ISharedPreferencesEditor editor_orgs = Android.App.Application.Context.GetSharedPreferences("USER_ORG_PREFS", FileCreationMode.Private).Edit();
                editor_orgs.Remove("orgDetails");
                editor_orgs.Apply();

                ISharedPreferencesEditor editor_subs = Android.App.Application.Context.GetSharedPreferences("USER_SUB_PREFS", FileCreationMode.Private).Edit();
                editor_subs.Remove("SubscriptionList");
                editor_subs.Apply();
            }
            catch (System.Exception) { }
        }
       
        /// <summary>
        /// async void click handler, also called from HandleDoneAction on Enter. Order: network
        /// check, empty-password check, then the details request and a branch on its result.
        /// </summary>
        private async void BtnConfirm_Click(object sender, EventArgs e)
        {
            try
            {
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    // Without a network no request is made and the button and spinner are left as
                    // they were.
                    GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.str_noNetworkConnection), Resources.GetString(Resource.String.str_networkerr), this);
                    return;
                }

                if (string.IsNullOrEmpty(edtPassword.Text))
                {
                    // Empty password: a 200 ms vibration, a validation message and a red border,
                    // with focus moved back to the field.
                    Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(200);

                    txt_validatepassword.Text = Resources.GetString(Resource.String.str_loginPasswordValidation);
                    edtPassword.SetBackgroundResource(Resource.Drawable.textborder_red);
                    edtPassword.SetPadding(2, 0, 0, 10);
                    edtPassword.RequestFocus();
                }
                else
                {
                    // If username is null nothing further happens: no spinner and no request.
                    if (username != null)
                    {
                        pbSpinner.Visibility = ViewStates.Visible;
                        // Button text is blanked while the spinner covers it; every failure branch
                        // below puts the login label back.
                        btnConfirm.Text = "";
                        password = edtPassword.Text;
                        userModel = await AVLViewAPI.GetMultiUserDetails(username, password, account_org);
                        if (userModel != null)
                        {
                            // A response without a user means either the name belongs to several
                            // org units, so the user must pick one, or, with no org units either,
                            // the password was rejected.
                            if (userModel.user == null)
                            {
                                if (userModel.org_unit != null)
                                {
                                    SharedUtilityFunctions.gOrgList = userModel.org_unit;
                                    ShowOrganizationList();
                                }
                                else
                                {
                                    ClearPreferances();
                                    pbSpinner.Visibility = ViewStates.Invisible;
                                    this.btnConfirm.Text = Resources.GetString(Resource.String.str_login);
                                    this.txt_validatepassword.Text = Resources.GetString(Resource.String.str_loginPasswordInvalid);
                                    this.edtPassword.SetBackgroundResource(Resource.Drawable.textborder_red);
                                    this.edtPassword.SetPadding(2, 0, 0, 10);

                                }

                            }
                            else
                            {
                                // utype is tested before role, so a user with utype "P" gets the
                                // not-authorized message even if the role is also "P" or "A"; role
                                // "P" or "A" gets the message to use the web version.
                                if (userModel.user.utype == "P")
                                {
                                    ClearPreferances();
                                    pbSpinner.Visibility = ViewStates.Invisible;
                                    this.btnConfirm.Text = Resources.GetString(Resource.String.str_login);
                                    this.txt_validatepassword.Text = Resources.GetString(Resource.String.str_loginPasswordNotAuthorized);
                                    this.edtPassword.SetBackgroundResource(Resource.Drawable.textborder_red);
                                    this.edtPassword.SetPadding(2, 0, 0, 10);
                                }
                                else if (userModel.user.role == "P" || userModel.user.role == "A")
                                {
                                    ClearPreferances();
                                    pbSpinner.Visibility = ViewStates.Invisible;
                                    this.btnConfirm.Text = Resources.GetString(Resource.String.str_login);
                                    this.txt_validatepassword.Text = "Please try to login with web version " + Resources.GetString(Resource.String.LoginWeb);
                                    this.edtPassword.SetBackgroundResource(Resource.Drawable.textborder_red);
                                    this.edtPassword.SetPadding(2, 0, 0, 10);

                                }
                                else
                                {
                                    pbSpinner.Visibility = ViewStates.Invisible;
                                    // Accepted user: userinfo is stored as name and password
                                    // joined by a tilde, e.g. "ann" and "x1" give "ann~x1", next
                                    // to dburl and fname; pvtToken is written only when present.
                                    // The button text stays blank while the next steps run.
                                    ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit();
                                    string user_info = username + "~" + password;
                                    editor.PutString("userinfo", user_info);
                                    editor.PutString("dbUrl", userModel.user.dburl.ToString());
                                    editor.PutString("fname", userModel.user.fname);
                                    if (userModel.pvtToken != null)
                                        editor.PutString("pvtToken", userModel.pvtToken);
                                    editor.Apply();

                                    // Defaults are applied from the model first, then the
                                    // subscription fetch is started; it is async void and not
                                    // awaited, so this handler returns before it finishes.
                                    SharedLoginFunctions.SetDefaultValues(userModel);

                                    GetAllSubscriptionExpiryAccounts();
                                }
                            }
                        }
                        else
                        {
                            // A null model is treated like a wrong password.
                            ClearPreferances();
                            pbSpinner.Visibility = ViewStates.Invisible;
                            this.btnConfirm.Text = Resources.GetString(Resource.String.str_login);
                            this.txt_validatepassword.Text = Resources.GetString(Resource.String.str_loginPasswordInvalid);
                            this.edtPassword.SetBackgroundResource(Resource.Drawable.textborder_red);
                            this.edtPassword.SetPadding(2, 0, 0, 10);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception::Login: " + ex);
            }
        } 

        /// <summary>
        /// Fetches the subscription map and copies hasvalidsubscription onto the current user as a
        /// string. The subscriptions entry is converted from a JArray to a list, cached as JSON
        /// under SubscriptionList and marked "Y". LoginSuccess runs whenever the response is
        /// non-null, even when the list is null, which leaves the flag empty; a null response
        /// stores "N" and resets login state.
        /// </summary>
        private async void GetAllSubscriptionExpiryAccounts()
        {
            string sub_check_success = "";
            try
            {
                var response = await AVLViewPaymentAPI.getAllExpirySubscriptions();
                if (response != null)
                {
                    object subscriptions = (object)response.GetValueOrDefault("subscriptions");
                    object has_subs = (object)response.GetValueOrDefault("hasvalidsubscription");
                    if(SharedUtilityFunctions.currentUser != null && has_subs != null)
                    {
                        SharedUtilityFunctions.currentUser.hasvalidSubscription = has_subs.ToString();
                    }
                    // A missing subscriptions key yields null here, and calling ToObject on it
                    // throws, which goes to the catch below and clears the login state.
                    SharedUtilityFunctions.gSubscriptions = ((Newtonsoft.Json.Linq.JArray)subscriptions).ToObject<List<Subscription>>();
                    if (SharedUtilityFunctions.gSubscriptions != null)
                    {
                        sub_check_success = "Y";
                        ISharedPreferencesEditor editor_subs = Android.App.Application.Context.GetSharedPreferences("USER_SUB_PREFS", FileCreationMode.Private).Edit();
                        editor_subs.Remove("SubscriptionList");
                        var subsJson = JsonConvert.SerializeObject(SharedUtilityFunctions.gSubscriptions);
                        editor_subs.PutString("SubscriptionList", subsJson);
                        editor_subs.Apply();
                    }
                    LoginSuccess();
                }
                else
                {
                    sub_check_success = "N";
                    ClearPreferances();
                    this.btnConfirm.Text = Resources.GetString(Resource.String.str_login);
                }

                // The check flag and the subscription validity are saved after LoginSuccess has
                // chosen the next screen, so only preferences are touched here.
                ISharedPreferencesEditor editor_chk = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit();
                editor_chk.PutString("sub_check_success", sub_check_success);
                if(SharedUtilityFunctions.currentUser.hasvalidSubscription != null)
                {
                    editor_chk.PutString("hasvalidSubscription", SharedUtilityFunctions.currentUser.hasvalidSubscription);
                }
                editor_chk.Apply();
            }
            catch (System.Exception)
            {
                // Any failure in the fetch or in saving wipes the stored login state and restores
                // the button label.
                ClearPreferances();
                this.btnConfirm.Text = Resources.GetString(Resource.String.str_login);
            }
        }

        /// <summary>
        /// Picks the next screen after a login. If SetSubscriptionValues returns true, ExpiredPage
        /// opens with origin LOGIN. Otherwise a vtplanCd of 2 or more opens HelpScreen, and a lower
        /// value, e.g. 1, clears the login state and shows the web-version message. Exceptions are
        /// swallowed.
        /// </summary>
        private void LoginSuccess()
        {
            try
            {
                if (SharedLoginFunctions.SetSubscriptionValues())
                {
                    var intent = new Intent(this, typeof(ExpiredPage));
                    intent.PutExtra("EXTRA_ORIGIN", "LOGIN");
                    Finish();
                    StartActivity(intent);
                }
                else
                {
                    if (userModel.user.vtplanCd >= 2)
                    {
                        if(!isAutoLogin)
                        {
                            var intent = new Intent(this, typeof(HelpScreen));                            
                            intent.PutExtra("EXTRA_USER_NAME", username);
                            intent.PutExtra("EXTRA_PASSWORD", password);
                            // The org code from the intent is sent under the EXTRA_DBURL key.
                            intent.PutExtra("EXTRA_DBURL", account_org);
                            intent.PutExtra("EXTRA_ORIGIN", "LOGIN");
                            Finish();
                            StartActivity(intent);
                        }
                    }
                    else
                    {
                        ClearPreferances();
                        pbSpinner.Visibility = ViewStates.Invisible;
                        btnConfirm.Text = Resources.GetString(Resource.String.str_login);
                        txt_validatepassword.Text = "Please try to login with web version " + Resources.GetString(Resource.String.LoginWeb);
                        edtPassword.SetBackgroundResource(Resource.Drawable.textborder_red);
                        edtPassword.SetPadding(2, 0, 0, 10);
                    }
                }
            }
            catch (System.Exception)
            { }
        }
    }
}
