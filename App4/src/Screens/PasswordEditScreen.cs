/*
 * Shows a form where the user types a new password twice, checks it, and sends it to the server
 * with the stored user id. OnCreate loads the layout and sets up toolbar back navigation, then
 * InitControls binds the views and the update button. The click handler checks the network, checks
 * for empty fields and a mismatch, and shows a spinner and a progress dialog while it awaits
 * ResetPwd. It then turns the trimmed reply into an alert. Toolbar back and the OK button on the
 * success alert both go through StartLoginScreen, which clears the session values and opens the
 * login screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Services;
using App4.Utils;
using System;
using static Android.Support.V7.Widget.Toolbar;
using Android.Support.V7.Widget;
using App4.AVLViewShared.Data;
using Android.Preferences;
using Android.Views.InputMethods;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace App4.Screens
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack once the user leaves it, and the screen is
    /// locked to portrait.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PasswordEditScreen : AppCompatActivity
    {
        EditText edtNewPwd, edtConfirmPwd;
        Button btnUpdatePwd;
        /// <summary>
        /// Holds the dialog from the most recent ShowHideProgressDialog(true) call, so the later
        /// hide call dismisses that same instance.
        /// </summary>
        ProgressDialog mProgressDialog;
        ProgressBar pbSpinner;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.layout_password_edit);

                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

                if (toolbar != null)
                {
                    SetSupportActionBar(toolbar);
                    this.SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_arrow);
                    this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    this.SupportActionBar.SetDisplayShowHomeEnabled(true);
                    toolbar.SetNavigationIcon(Resource.Drawable.back_arrow);
                    toolbar.NavigationClick += Toolbar_NavigationClick;
                }

                InitControls();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception occurred");
            }
        }

        private void InitControls()
        {
            try
            {
                edtNewPwd = FindViewById<EditText>(Resource.Id.edtNewPwd);
                edtConfirmPwd = FindViewById<EditText>(Resource.Id.edtConfirmPwd);
                btnUpdatePwd = FindViewById<Button>(Resource.Id.btnUpdatePwd);
                pbSpinner = FindViewById<ProgressBar>(Resource.Id.pbSpinner);
                // The spinner stays hidden until a request is in flight.
                pbSpinner.Visibility = ViewStates.Invisible;
                btnUpdatePwd.Click += BtnUpdatePwd_Click;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception occurred");
            }
        }

        /// <summary>
        /// Runs as async void because it is an event handler. The code after the await resumes on
        /// the UI thread, so it can update the views directly.
        /// </summary>
        private async void BtnUpdatePwd_Click(object sender, EventArgs e)
        {
            try
            {
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    BuildAlertDialog(Resources.GetString(Resource.String.no_net));
                    return;
                }

                // Each failed check vibrates for 200 ms, shows one alert and returns, so only the
                // first problem is reported.
                if (string.IsNullOrEmpty(edtNewPwd.Text))
                {
                    Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(200);
                    BuildAlertDialog(Resources.GetString(Resource.String.enter_new_password));
                    return;
                }
                if (string.IsNullOrEmpty(edtConfirmPwd.Text))
                {
                    Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(200);
                    BuildAlertDialog(Resources.GetString(Resource.String.enter_confirm_new_password));
                    return;
                }
                // Only reached when both fields are non-empty. The comparison is exact, so "abc"
                // and "abc " count as different.
                if (!string.IsNullOrEmpty(edtNewPwd.Text) && !string.IsNullOrEmpty(edtConfirmPwd.Text) && edtConfirmPwd.Text != edtNewPwd.Text)
                {
                    Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(200);
                    BuildAlertDialog(Resources.GetString(Resource.String.password_donot_match));
                    return;
                }

                // Clears the button label and shows the spinner while the request runs; both are
                // restored right after the await.
                btnUpdatePwd.Text = "";
                pbSpinner.Visibility = ViewStates.Visible;
                ShowHideProgressDialog(true, Resources.GetString(Resource.String.pop_updating));
                // Reads the user id from default shared preferences, or an empty string if none is
                // stored; StartLoginScreen later overwrites it with "0".
                string uid = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).GetString("userId", "");
                // Only the new-password field is sent; the confirm field is used just for the
                // match check.
                string response = await AVLViewAPI.ResetPwd("", uid, edtNewPwd.Text);
                pbSpinner.Visibility = ViewStates.Invisible;
                btnUpdatePwd.Text = Resources.GetString(Resource.String.update);
                ShowHideProgressDialog(false, "");

                // An empty reply means failure, "S" after trimming means success, and "E" means a
                // length problem. Any other reply shows nothing.
                if (string.IsNullOrEmpty(response))
                {
                    BuildAlertDialog(Resources.GetString(Resource.String.pwd_update_fail));
                    return;
                }
                if (response.Trim() == "S")
                {
                    BuildAlertDialogSuccess(Resources.GetString(Resource.String.pwd_update_success));
                    return;
                }
                if (response.Trim() == "E")
                {
                    BuildAlertDialog(Resources.GetString(Resource.String.pwd_length));
                }
            }
            catch (Exception ex)
            {
                ShowHideProgressDialog(false, "");
                System.Console.WriteLine("Exception occurred");
                BuildAlertDialog(Resources.GetString(Resource.String.pwd_update_fail));
            }
        }

        /// <summary>
        /// Unlike BuildAlertDialog, pressing OK here also ends the screen and returns to login, so
        /// the user signs in again with the new password.
        /// </summary>
        private void BuildAlertDialogSuccess(string msg)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle("")
                .SetMessage(msg)
                .SetNegativeButton("OK", (s, e) =>
                {
                    alert.Dispose();
                    StartLoginScreen();
                   
                });
            alert.Create().Show();
        }

        void ShowHideProgressDialog(bool show, string msg)
        {
            if (show)
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(msg);
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
            }
            else
            {
                // Dismisses the dialog stored by the matching show call, so a hide must come after
                // a show.
                mProgressDialog.Dismiss();
            }
        }

        private void BuildAlertDialog(string msg)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle("")
                .SetMessage(msg)
                .SetNegativeButton("OK", (s, e) =>
                {
                    alert.Dispose();
                });
            alert.Create().Show();
        }

        /// <summary>
        /// Back navigation does not just close the screen; it also clears the session through
        /// StartLoginScreen.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, NavigationClickEventArgs e)
        {
            StartLoginScreen();
        }

        void StartLoginScreen()
        {
            // Finish only marks the activity to close, so the lines after it still run and the
            // login activity is still started.
            var newIntent = new Android.Content.Intent(this, typeof(LoginUserName));
            this.Finish();
            // Clears the in-memory token and the stored user id and name. Apply commits the change
            // in memory at once and writes it to disk in the background.
            SharedUtilityFunctions.pvtToken = "";
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit();
            editor.PutString("userId", "0");
            editor.PutString("fName", "");
            editor.Apply();
            this.StartActivity(newIntent);
        }
    }
}
