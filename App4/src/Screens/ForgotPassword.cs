/*
 * Runs the forgot-password flow across two screens. The first checks the entered username with the
 * server, reads the user's details and, if the account may use this flow and has an email address,
 * saves the user id and first name to default shared preferences and opens the code-entry screen
 * with the origin "PWD_EMAIL" and the address. The code-entry screen asks the server for a
 * one-time code and mail settings, has the code emailed, then joins four single-character boxes
 * and sends them with the saved user id for verification. When the server returns a non-empty
 * result it opens the password edit screen.
 */
using System;

using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Widget;
using Android.Graphics;
using App4.AVLViewShared.Services;
using System.Net.Http;
using Android.Preferences;
using App4.Utils;
using App4.AVLViewShared.Model;
using System.Threading;
using Android.Content;
using Android.Views.InputMethods;
using Android.Views;
using Android.Support.V7.Widget;
using Result = Android.App.Result;

namespace App4.Screens
{
    /// <summary>
    /// NoHistory drops this screen from the back stack once the user leaves it, so going back from
    /// the code screen does not return here.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory = true)]
    public class ForgotPassword : AppCompatActivity
    {

        EditText edtUsername;
        TextView txt_validateuser;
        private ProgressBar pbSpinner;
        Button btnContinue;
        string username;
        /// <summary>
        /// Set only when the launching intent carries EXTRA_ORG_CODE; it decides which username
        /// extra is read.
        /// </summary>
        string account_org;
        private ProgressDialog mProgressDialog;
        /// <summary>
        /// The details returned for the entered username; their type, token, id, first name and
        /// email decide the branch taken in BtnContinue_Click.
        /// </summary>
        private UserModelInfo schUser;
        /// <summary>
        /// Holds the email address passed to the code screen; it is set only after the user's email
        /// has been checked as non-empty.
        /// </summary>
        string userHasEmail;

        /// <summary>
        /// Sets up the toolbar and controls, then fills the username box from the launching intent.
        /// Any exception is written to the console and the screen stays open.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.ForgotPassword);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                if (toolbar != null)
                {
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.baseline_edit_white_24);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                    toolbar.SetNavigationIcon(Resource.Drawable.baseline_arrow_back_white_24);
                    toolbar.NavigationClick += Toolbar_NavigationClick;
                }

                // InitControls must run before the text is assigned below, because it looks up
                // edtUsername.
                InitControls();

                Android.Content.Intent intent = Intent;
                account_org = intent.GetStringExtra("EXTRA_ORG_CODE");

                // With an org code the name comes from EXTRA_UNAME, and a missing value becomes an
                // empty string. Without one it comes from EXTRA_USER_NAME, which is used as it is.
                if (account_org != null)
                {
                    username = intent.GetStringExtra("EXTRA_UNAME");

                    if (username == null)
                    {
                        username = "";
                    }
                }
                else
                {
                    username = intent.GetStringExtra("EXTRA_USER_NAME");
                }
                edtUsername.Text = username;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occurred: " + e);
            }
        }

        /// <summary>
        /// Initiate the Controls
        /// </summary>
        private void InitControls()
        {
            try
            {
                edtUsername = FindViewById<EditText>(Resource.Id.txt_username);
                txt_validateuser = FindViewById<TextView>(Resource.Id.txt_validateUser);
                pbSpinner = FindViewById<ProgressBar>(Resource.Id.pbSpinner);
                // The spinner stays hidden until a lookup starts. While a lookup runs it takes the
                // place of the button text.
                pbSpinner.Visibility = ViewStates.Invisible;
                btnContinue = FindViewById<Button>(Resource.Id.btnContinue);
                btnContinue.Click += BtnContinue_Click;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }
        /// <summary>
        /// On Continue button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void BtnContinue_Click(object sender, EventArgs e)
        {
            try
            {
                var isNetWorkConnected = GeneralUtil.IsNetWorkConnected(this);
                if (!isNetWorkConnected)
                {
                    GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.toast_network_unavailable), Resources.GetString(Resource.String.toast_offline_title), this);
                    return;
                }
                // An empty box shows an inline error, marks the field, vibrates for 200 ms and
                // returns focus to it without calling the server.
                if (string.IsNullOrEmpty(edtUsername.Text))
                {
                    txt_validateuser.Text = Resources.GetString(Resource.String.toast_lbl_usernameempty);
                    edtUsername.SetBackgroundResource(Resource.Drawable.edittext_shape_error);
                    edtUsername.SetPadding(2, 0, 0, 10);
                    Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(200);
                    edtUsername.RequestFocus();
                }
                else
                {
                    // Blanking the button text and showing the spinner signals that the two server
                    // calls below are running. Each failure branch restores the button text and
                    // hides the spinner again.
                    btnContinue.Text = "";
                    pbSpinner.Visibility = ViewStates.Visible;
                    // The name is trimmed before it is sent, so "  jdoe " is looked up as "jdoe".
                    // The empty check above uses the untrimmed text, so a box holding only spaces
                    // passes that check.
                    username = edtUsername.Text.Trim();
                    var responseUsername = await AVLViewAPI.VerifyUserName(username);

                    // Only the exact reply "S" counts as a known username. Any other reply shows
                    // the user-not-exists message.
                    if (responseUsername == "S")
                    {
                        // Called with an empty first argument and the trimmed username. A null
                        // result is treated as the server not responding.
                        schUser = await AVLViewAPI.GetUserDetailsByUserName("", username);

                        if (schUser != null)
                        {
                            // Type "S" gets the disabled-on-Android message, and types "P" and "A"
                            // are told to use the web version. Only other types continue to the
                            // code step.
                            if (schUser.type == "S")
                            {
                                pbSpinner.Visibility = ViewStates.Invisible;
                                btnContinue.Text = Resources.GetString(Resource.String.btnContinue_text);
                                txt_validateuser.Text = Resources.GetString(Resource.String.toast_lbl_androiddisable);
                                edtUsername.SetBackgroundResource(Resource.Drawable.edittext_shape_error);
                                edtUsername.SetPadding(2, 0, 0, 10);
                                edtUsername.RequestFocus();
                            }
                            else if (schUser.type == "P" || schUser.type == "A")
                            {
                                pbSpinner.Visibility = ViewStates.Invisible;
                                btnContinue.Text = Resources.GetString(Resource.String.btnContinue_text);
                                txt_validateuser.Text = "Please try to login with web version " + Resources.GetString(Resource.String.welcome_web_url);
                                edtUsername.SetBackgroundResource(Resource.Drawable.edittext_shape_error);
                                edtUsername.SetPadding(2, 0, 0, 10);
                                edtUsername.RequestFocus();
                            }
                            else
                            {
                                // Stores the user's token in a static shared field, so later calls
                                // through the shared API layer can read it.
                                App4.AVLViewShared.Data.SharedUtilityFunctions.pvtToken = schUser.pvtToken;
                                // The code screen reads "fName" for the email greeting. Its verify
                                // handler reads "userId" to identify the user, so both keys must
                                // be written before that screen opens.
                                ISharedPreferencesEditor sharedPrefEditor = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit();
                                if (schUser.user_id != null)
                                    sharedPrefEditor.PutString("userId", schUser.user_id.ToString());
                                sharedPrefEditor.PutString("fName", schUser.first_name);
                                // Apply saves the edits to memory at once and writes them to disk
                                // in the background.
                                sharedPrefEditor.Apply();


                                // Pauses the calling thread for two seconds before the email check
                                // and the move to the next screen.
                                Thread.Sleep(2000);

                                // userHasEmail is set only when the email is non-empty, so the
                                // inner check always passes. A user without an email gets an alert
                                // and stays on this screen.
                                if (!string.IsNullOrEmpty(schUser.email))
                                {
                                    userHasEmail = schUser.email;
                                    if (!string.IsNullOrEmpty(userHasEmail))
                                    {
                                        SendOTPToEmail();
                                    }
                                }
                                else
                                {
                                    GeneralUtil.ShowAlertMessage(Resources.GetString(Resource.String.alert_lbl_noEmail), this);
                                    return;
                                }


                            }
                        }
                        else
                        {
                            pbSpinner.Visibility = ViewStates.Invisible;
                            btnContinue.Text = Resources.GetString(Resource.String.btnContinue_text);
                            GeneralUtil.ShowAlertMessage(Resources.GetString(Resource.String.toast_lbl_servernotresponding), this);
                        }
                    }
                    else
                    {
                        pbSpinner.Visibility = ViewStates.Invisible;
                        btnContinue.Text = Resources.GetString(Resource.String.btnContinue_text);
                        txt_validateuser.Text = Resources.GetString(Resource.String.toast_lbl_usernotexits);
                        edtUsername.SetBackgroundResource(Resource.Drawable.edittext_shape_error);
                        edtUsername.SetPadding(2, 0, 0, 10);
                        edtUsername.RequestFocus();
                    }
                }
            }
            catch (Exception ex)
            {
                // All exceptions from either server call or from the UI updates end here and are
                // only logged.
                String content = "Exception::Login: " + ex.ToString();
                Console.WriteLine(content);
            }
        }

        /// <summary>
        /// Send OTP to Email
        /// </summary>
        private void SendOTPToEmail()
        {
            Intent mainActivity = new Intent(this, typeof(OTPScreen));
            mainActivity.PutExtra("EXTRA_ORIGIN", "PWD_EMAIL");
            mainActivity.PutExtra("EXTRA_CURR_EMAIL", userHasEmail);

            // Request code 2 identifies this launch. The code screen's back handler sets a
            // Canceled result only for origins other than "PWD_EMAIL".
            StartActivityForResult(mainActivity, 2);
        }

        /// <summary>
        /// Back navigation closes this screen and opens the password login screen in its place.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Intent mainActivity = new Intent(this, typeof(LoginPassword));
            Finish();
            StartActivity(mainActivity);
        }
    }


    /// <summary>
    /// Requests a one-time code when it opens, emails it to the user, and verifies what the user
    /// types in four single-character boxes. The focus handlers move the cursor from box to box
    /// with a 500 ms delay.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class OTPScreen : AppCompatActivity
    {
        string email;
        string origin;
        TextView txtmessage, txtResend;
        EditText otp0, otp1, otp2, otp3;
        Button btnVerify;
        private ProgressDialog mProgressDialog;
        /// <summary>
        /// The server reply that holds the code and the mail server settings. Its values are copied
        /// into the string fields below for SendEmail to use.
        /// </summary>
        private OTPSendDetails otp_senderid;
        /// <summary>
        /// Filled by GenerateOTP and read by SendEmail. A resend replaces them all, so the most
        /// recent code is the one that gets mailed.
        /// </summary>
        string otp, emailsender_id, sms_gate_way_url, email_signature, smtp_server_Host_name, smtp_server_port, smtp_server_user_name, smtp_server_password, smtp_server_from_email_id, SMTP_SERVER_SECURITY_PROTOCOL;
        string msg;
        /// <summary>
        /// One shared handler and runnable for every delayed focus action. Each event replaces the
        /// references, but runnables posted earlier still run.
        /// </summary>
        Android.OS.Handler handler;
        Java.Lang.Runnable runnable;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.OTPScreen);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);

                if (toolbar != null)
                {
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.baseline_edit_white_24);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                    toolbar.SetNavigationIcon(Resource.Drawable.baseline_arrow_back_white_24);
                    toolbar.NavigationClick += Toolbar_NavigationClick;
                }

                // origin and email must be read before InitControls, which builds the
                // masked-address message, and before GenerateOTP, which branches on origin.
                Intent intent = Intent;
                origin = intent.GetStringExtra("EXTRA_ORIGIN");
                email = intent.GetStringExtra("EXTRA_CURR_EMAIL");


                InitControls();
                GenerateOTP();
            }
            catch (Exception)
            {
                Console.WriteLine("Exception occurred.");
            }


        }
        /// <summary>
        /// Generate otp
        /// </summary>
        private async void GenerateOTP()
        {
            try
            {

                var isNetWorkConnected = GeneralUtil.IsNetWorkConnected(this);
                if (!isNetWorkConnected)
                {
                    GeneralUtil.ShowAlertMessage(Resources.GetString(Resource.String.toast_network_unavailable), this);
                    return;
                }

                // The dialog can be cancelled by the user. For "PWD_EMAIL" it is dismissed once
                // the server replies.
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.alert_lbl_progress));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(true);
                mProgressDialog.Show();

                if (origin == "PWD_EMAIL")
                {
                    // The code arrives as a number and is kept as a string. BtnVerify_Click checks
                    // only that it is present; the typed code itself is checked by the server.
                    otp_senderid = await AVLViewAPI.GeneratePasswordOTP();
                    mProgressDialog.Dismiss();
                    if (otp_senderid != null)
                    {
                        otp = otp_senderid.otp.ToString();
                        emailsender_id = otp_senderid.email_sender_id;
                        email_signature = otp_senderid.email_signature;
                        smtp_server_Host_name = otp_senderid.ServerHostName;
                        smtp_server_port = otp_senderid.ServerPort;
                        smtp_server_user_name = otp_senderid.ServerUserName;
                        smtp_server_password = otp_senderid.ServerPassword;
                        smtp_server_from_email_id = otp_senderid.smtp_server_from_email_id;
                        SMTP_SERVER_SECURITY_PROTOCOL = otp_senderid.SecurityProtocol;

                        // SendEmail is async void and not awaited, so this method returns before
                        // the email is sent. Errors from sending are caught and logged inside
                        // SendEmail.
                        SendEmail();
                    }
                    else
                    {
                        Console.WriteLine("OTP not sent");
                    }
                }

            }
            catch (Exception ex)
            {
                mProgressDialog.Dismiss();
                Console.WriteLine("OTPVerification Screen::" + ex.Message);
            }
        }

        /// <summary>
        /// Send Email
        /// </summary>
        private async void SendEmail()
        {
            try
            {

                if (origin == "PWD_EMAIL")
                {
                    msg = Resources.GetString(Resource.String.lbl_emailpwdotp) + " " + otp;
                }
                else {

                    msg = Resources.GetString(Resource.String.lbl_emailotp) + " " + otp;
                }
                // Reads the first name saved by ForgotPassword. If it is missing, an empty string
                // is used.
                var full_name = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).GetString("fName", "");
                await AVLViewAPI.SendEmail(smtp_server_Host_name, smtp_server_port, smtp_server_user_name, smtp_server_password, smtp_server_from_email_id, SMTP_SERVER_SECURITY_PROTOCOL, msg, emailsender_id, full_name);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Send Email::" + ex.Message);
            }
        }
        /// <summary>
        /// Initialize the controls
        /// </summary>
        private void InitControls()
        {

            try
            {
                txtmessage = FindViewById<TextView>(Resource.Id.txt_message);
                otp0 = FindViewById<EditText>(Resource.Id._otp0);
                otp1 = FindViewById<EditText>(Resource.Id._otp1);
                otp2 = FindViewById<EditText>(Resource.Id._otp2);
                otp3 = FindViewById<EditText>(Resource.Id._otp3);
                btnVerify = FindViewById<Button>(Resource.Id.btnVerify);
                txtResend = FindViewById<TextView>(Resource.Id.txt_resend);
                // Each box has two handlers. The text handler moves focus forward after a
                // character is typed, and the click handler gives focus to the tapped box after
                // 500 ms.
                otp0.SetCursorVisible(true);
                btnVerify.Click += BtnVerify_Click;
                txtResend.Click += Resend_Click;

                // The address is shown masked. With no email extra, the default message from the
                // layout stays.
                if (!string.IsNullOrEmpty(email))
                {
                    string maskedEmail = GetMaskedEmail(email);
                    txtmessage.Text = Resources.GetString(Resource.String.lbl_email_enterontheotp) + " " + maskedEmail;
                }


                otp0.TextChanged += Otp0_TextChanged;
                otp1.TextChanged += Otp1_TextChanged;
                otp2.TextChanged += Otp2_TextChanged;
                otp3.TextChanged += Otp3_TextChanged;

                otp0.Click += Otp0_Click;
                otp1.Click += Otp1_Click;
                otp2.Click += Otp2_Click;
                otp3.Click += Otp3_Click;


            }
            catch (Exception)
            {
                Console.WriteLine("Exception occurred.");
            }

        }

        /// <summary>
        /// The focus request is delayed by 500 ms so it runs after the click has been handled.
        /// Boxes 1 and 0 also turn on touch-mode focus right away.
        /// </summary>
        private void Otp3_Click(object sender, EventArgs e)
        {
            handler = new Android.OS.Handler();
            runnable = new Java.Lang.Runnable(() =>
            {
                otp3.FocusableInTouchMode = true;
                otp3.RequestFocusFromTouch();
            });
            handler.PostDelayed(runnable, 500);

        }

        private void Otp2_Click(object sender, EventArgs e)
        {
            handler = new Android.OS.Handler();
            runnable = new Java.Lang.Runnable(() =>
            {
                otp2.FocusableInTouchMode = true;
                otp2.RequestFocusFromTouch();
            });
            handler.PostDelayed(runnable, 500);
        }

        private void Otp1_Click(object sender, EventArgs e)
        {
            otp1.FocusableInTouchMode = true;
            handler = new Android.OS.Handler();
            runnable = new Java.Lang.Runnable(() =>
            {
                otp1.FocusableInTouchMode = true;
                otp1.RequestFocusFromTouch();
            });
            handler.PostDelayed(runnable, 500);
        }

        private void Otp0_Click(object sender, EventArgs e)
        {
            otp0.FocusableInTouchMode = true;
            handler = new Android.OS.Handler();
            runnable = new Java.Lang.Runnable(() =>
            {
                otp0.FocusableInTouchMode = true;
                otp0.RequestFocusFromTouch();
            });
            handler.PostDelayed(runnable, 500);
        }

        private void Otp3_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Typing into the last box makes all four boxes focusable and hides the keyboard from
            // whichever view has focus. The runnable posted here is empty.
            if (!string.IsNullOrEmpty(e.Text.ToString()))
            {
                otp0.Focusable = true;
                otp1.Focusable = true;
                otp2.Focusable = true;
                otp3.Focusable = true;
                handler = new Android.OS.Handler();
                runnable = new Java.Lang.Runnable(() =>
                {
                });
                handler.PostDelayed(runnable, 500);
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);

            }
        }

        /// <summary>
        /// After 500 ms the filled box gives up focus and box 3 takes it, but only if box 3 is
        /// still empty. Boxes 0 and 1 move forward the same way, to the next box.
        /// </summary>
        private void Otp2_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text.ToString()))
            {
                handler = new Android.OS.Handler();
                runnable = new Java.Lang.Runnable(() =>
                {
                    otp2.ClearFocus();
                    if (string.IsNullOrEmpty(otp3.Text.ToString()))
                    {
                        otp3.RequestFocus();
                    }
                });
                handler.PostDelayed(runnable, 500);
            }
        }

        private void Otp1_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text.ToString()))
            {
                handler = new Android.OS.Handler();
                runnable = new Java.Lang.Runnable(() =>
                {
                    otp1.ClearFocus();
                    if (string.IsNullOrEmpty(otp2.Text.ToString()))
                    {
                        otp2.RequestFocus();
                    }
                });
                handler.PostDelayed(runnable, 500);
            }
        }

        private void Otp0_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text.ToString()))
            {
                handler = new Android.OS.Handler();
                runnable = new Java.Lang.Runnable(() =>
                {
                    otp0.ClearFocus();
                    if (string.IsNullOrEmpty(otp1.Text.ToString()))
                    {
                        otp1.RequestFocus();
                    }
                });
                handler.PostDelayed(runnable, 500);
            }
        }

        /// <summary>
        /// Masked the email
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        private string GetMaskedEmail(string email)
        {
            try
            {
                int atIndex = email.IndexOf('@');
                int indexval = email.Length;
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                foreach (char ch in email)
                {
                    // Without an '@', atIndex is -1, so the limit is length + 1 and every
                    // character is kept unmasked.
                    if (indexval == email.Length || indexval <= email.Length - atIndex)
                    {
                        stringBuilder.Append(ch);
                        indexval--;
                    }
                    else
                    {
                        stringBuilder.Append('*');
                        indexval--;
                    }
                }
                return stringBuilder.ToString();
            }
            catch (Exception e)
            {
                // On any exception an empty string is returned, so the message shows no address.
                email = "";
                Console.WriteLine("Exception occurred " + e);
                return email;
            }

        }
        /// <summary>
        /// Resend Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Resend_Click(object sender, EventArgs e)
        {
            // Requests a new code, which replaces the stored one and sends a new email.
            GenerateOTP();
        }
        /// <summary>
        /// Verify button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnVerify_Click(object sender, EventArgs e)
        {

            try
            {
                otp0.RequestFocus();
                string generatedOTP = "";
                bool _check = false;
                // Nothing happens until a code has arrived from GenerateOTP.
                if (otp != null && !string.IsNullOrEmpty(otp))
                {
                    // At least one box must hold text. The entered code is the four boxes joined
                    // in order, so "1","2","","4" becomes "124".
                    if (!string.IsNullOrEmpty(otp0.Text) || !string.IsNullOrEmpty(otp1.Text) || !string.IsNullOrEmpty(otp2.Text) || !string.IsNullOrEmpty(otp3.Text))
                    {
                        _check = true;
                        generatedOTP = otp0.Text + otp1.Text + otp2.Text + otp3.Text;
                    }
                    else
                    {
                        GeneralUtil.ShowAlertMessage(Resources.GetString(Resource.String.alert_lbl_plzentervalidotp), this);
                    }
                    if (_check && origin == "PWD_EMAIL")
                    {
                        string isPasswordEditOption = "";
                        // "E" is passed as the edit option for the password check.
                        isPasswordEditOption = "E";
                        mProgressDialog = new ProgressDialog(this);
                        mProgressDialog.SetMessage(Resources.GetString(Resource.String.toast_validateaccount_success));
                        mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                        mProgressDialog.SetCancelable(true);
                        mProgressDialog.Show();
                        // This variable holds the user id that ForgotPassword saved under
                        // "userId", not a name. It is empty if that key was never written.
                        var full_name = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).GetString("userId", "");
                        string verifyResult = await AVLViewAPI.VerifyPassword("", full_name, generatedOTP, isPasswordEditOption);
                        mProgressDialog.Dismiss();
                        if (!string.IsNullOrEmpty(verifyResult))
                        {
                            Intent mainActivity = new Intent(this, typeof(PasswordEditScreen));
                            StartActivity(mainActivity);
                            this.Finish();

                        }
                        else
                        {
                            GeneralUtil.ShowAlertMessage(Resources.GetString(Resource.String.alert_lbl_successfailureotp), this);
                            otp0.Text = "";
                            otp1.Text = "";
                            otp2.Text = "";
                            otp3.Text = "";
                            otp0.RequestFocus();
                        }

                    }
                }

            }
            catch
            {
                // Any exception during verification dismisses the dialog and shows the
                // server-not-responding alert.
                mProgressDialog.Dismiss();
                Console.WriteLine("Exception occurred");
                GeneralUtil.ShowAlertMessage(Resources.GetString(Resource.String.toast_lbl_servernotresponding), this);
            }


        }

        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // With origin "PWD_EMAIL", back navigation opens the username login screen. Otherwise
            // the screen returns Canceled to the activity that started it.
            if (origin == "PWD_EMAIL")
            {
                Intent mainActivity = new Intent(this, typeof(LoginUserName));
                Finish();
                StartActivity(mainActivity);
            }
            else
            {
                Intent resutlIntent = new Intent();
                this.SetResult(Result.Canceled, resutlIntent);
                this.Finish();
            }
        }
    }

}
