/*
 * First sign-in step: collects the user name, checks it with AVLViewAPI.VerifyUserName and, on
 * "S", passes the trimmed name to LoginPassword under EXTRA_USER_NAME. It also lets the user pick
 * the UI language, which is kept as a code under "lang" in default shared preferences.
 * set_lang_selected maps the stored code to a dialog index, and ChangeAppLanguage maps a chosen
 * index back to a code, applies the locale and restarts this activity so the strings reload. The
 * field lang_selected links the two mappings, whose order en, ar, fr, es, zh matches the list
 * built in OpenLanguageMenu.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Util;
using System;
using System.Threading.Tasks;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Services;
using App4.Utils;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace App4.Screens
{
    /// <summary>
    /// NoHistory keeps this screen off the back stack; leaving it to LoginPassword or restarting it
    /// also calls Finish.
    /// </summary>
    [Activity(Label = "Login", Theme = "@style/AppTheme.NoActionBar",  ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class LoginUserName : AppCompatActivity
    {
        bool isAutoLogin = false;       
        Button btnLogin;
        EditText edtUsername;
        ProgressDialog mProgressDialog;
        string username;
        LinearLayout layout_language;
        TextView txt_validateuser, txt_langCurrent;
        /// <summary>
        /// Index of the current language in the dialog list, 0 to 4 in the order en, ar, fr, es,
        /// zh.
        /// </summary>
        int lang_selected;
        ProgressBar pbSpinner;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {              
                SetContentView(Resource.Layout.activity_username_login);
                InitControls();             
            }
            catch(Exception ex)
            {
                Console.WriteLine("Exception occurred: " + ex);
            }            
        }

        /// <summary>
        /// Binds views and handlers; set_lang_selected needs txt_langCurrent, so it runs only after
        /// that view is found.
        /// </summary>
        private void InitControls()
        {
            
            try
            {
                edtUsername = FindViewById<EditText>(Resource.Id.edt_username);
                btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
                layout_language = FindViewById<LinearLayout>(Resource.Id.lay_language);
                txt_validateuser = FindViewById<TextView>(Resource.Id.txt_validateuser);
                txt_langCurrent = FindViewById<TextView>(Resource.Id.txt_langCurrent);
                pbSpinner = FindViewById<ProgressBar>(Resource.Id.pdLoginSpinner);
                
                btnLogin.Click += BtnLogin_Click;
                layout_language.Click += Layout_language_Click;

                set_lang_selected();
                                   
                edtUsername.KeyPress += HandleDoneAction;
                pbSpinner.Visibility = ViewStates.Invisible;
                edtUsername.TextChanged += EdtUsername_TextChanged;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
           
        }
        
        /// <summary>
        /// Reads the stored code and shows its language name; an empty or unknown code, e.g. "de",
        /// falls back to English at index 0.
        /// </summary>
        public void set_lang_selected()
        {
            var def_lang = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).GetString("lang", "");
            if (def_lang == "en")
            {
                lang_selected = 0;                
                txt_langCurrent.Text = Resources.GetString(Resource.String.str_english);
            }
            else if(def_lang == "ar")
            {
                lang_selected = 1;               
                txt_langCurrent.Text = Resources.GetString(Resource.String.str_arabic);
            }
            else if(def_lang == "fr")
            {
                lang_selected = 2;                
                txt_langCurrent.Text = Resources.GetString(Resource.String.str_french);
            }
            else if (def_lang == "es")
            {
                lang_selected = 3;                
                txt_langCurrent.Text = Resources.GetString(Resource.String.str_spanish);
            }
            else if (def_lang == "zh")
            {
                lang_selected = 4;
                txt_langCurrent.Text = Resources.GetString(Resource.String.str_chinese);
            }
            else
            {
                lang_selected = 0;               
                txt_langCurrent.Text = Resources.GetString(Resource.String.str_english);
            }
        }

        private void EdtUsername_TextChanged(object sender, EventArgs e)
        {
            txt_validateuser.Text = "";
            edtUsername.SetBackgroundResource(Resource.Drawable.textborder);
            // Padding is set again because setting a background drawable can replace the view's
            // padding with the drawable's own.
            edtUsername.SetPadding(2, 0, 0, 10);
        }

        private void HandleDoneAction(object sender, View.KeyEventArgs e)
        {
            // Only Enter on key-up submits, so one press does not fire twice; other keys still
            // reach the field.
            e.Handled = false;
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(edtUsername.WindowToken, 0);
                BtnLogin_Click(sender, e);
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(edtUsername.WindowToken, 0);
            return base.OnTouchEvent(e);
        }

        private void Layout_language_Click(object sender, EventArgs e)
        {
            try
            {
                OpenLanguageMenu();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Kept in a field so the selection callback can close the dialog it belongs to.
        /// </summary>
        AlertDialog _dialog;
        private void OpenLanguageMenu()
        {
            try
            {
                // List order must stay in step with the index tests in ChangeAppLanguage and
                // set_lang_selected.
                string[] list = new string[] { Resources.GetString(Resource.String.str_english), Resources.GetString(Resource.String.str_arabic), Resources.GetString(Resource.String.str_french), Resources.GetString(Resource.String.str_spanish),
                Resources.GetString(Resource.String.str_chinese)};
                AlertDialog.Builder builder = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
                builder.SetCancelable(true);
                builder.SetNegativeButton(Resources.GetString(Resource.String.dlg_cancel), delegate { });
                // The current language is preselected; tapping any entry applies it at once and
                // closes the dialog, while Cancel changes nothing.
                builder.SetSingleChoiceItems(list, lang_selected, (s, args) =>
                {
                    ChangeAppLanguage(s, args);
                    CloseDialog();
                });
                _dialog = builder.Show();
                _dialog.GetButton((int)DialogButtonType.Negative).SetTextColor(Color.ParseColor("#5acaec"));
            }
            catch(Exception ex)
            {
                Console.WriteLine("Exception occurred:" + ex);
            }
        }    

        private void CloseDialog()
        {
            if (_dialog != null)
            {
                _dialog.Dismiss();
            }
        }

        /// <summary>
        /// Maps the tapped index to a code and saves it both in SharedUtilityFunctions.lang and
        /// under "lang". An index outside 0 to 4 keeps the code read from preferences, which may be
        /// empty. After a 2000 ms wait behind a spinner that cannot be cancelled, the locale is
        /// applied to the base context's resources and the activity restarts, so the layout is
        /// inflated again with the new language's strings.
        /// </summary>
        public async void ChangeAppLanguage(object sender, DialogClickEventArgs e)
        {
            try
            {
                var lang = "en";
                //lang selected from intial setting for this app
                ISharedPreferences sp = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                lang = sp.GetString("lang", "");
                if (e.Which == 0)
                {
                    lang = "en";
                    lang_selected = 0;
                }
                if (e.Which == 1)
                {
                    lang = "ar";
                    lang_selected = 1;
                }
                if (e.Which == 2)
                {
                    lang = "fr";
                    lang_selected = 2;
                }
                if (e.Which == 3)
                {
                    lang = "es";
                    lang_selected = 3;
                }
                if (e.Which == 4)
                {
                    lang = "zh";
                    lang_selected = 4;
                }
                
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                var locale = new Locale(lang);
                // The JVM default locale is changed as well as the resource configuration below.
                Locale.Default = locale;
                var config = new Configuration();
                config.Locale = locale;
               
                SharedUtilityFunctions.lang = lang;
                ISharedPreferencesEditor editor = sp.Edit();
                editor.PutString("lang", SharedUtilityFunctions.lang);
                editor.Apply();
                await Task.Delay(2000);
                mProgressDialog.Dismiss();
                // The resource configuration is updated just before the restart so the new
                // activity loads strings for the chosen locale.
                BaseContext.Resources.UpdateConfiguration(config, BaseContext.Resources.DisplayMetrics);
                Intent intent = new Intent(this, typeof(LoginUserName));
                Finish();
                StartActivity(intent);
            }
            catch(Exception ex)
            {
                Console.WriteLine("Exception occurred:" + ex);
            }
        }


        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }       
       
        /// <summary>
        /// async void click handler, also called on Enter. It checks the network, then the field,
        /// then verifies the name with the server.
        /// </summary>
        private async void BtnLogin_Click(object sender, EventArgs e)
        {
            try
            {
               
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.str_noNetworkConnection), Resources.GetString(Resource.String.str_networkerr), this);
                    return;
                }

                // The empty check uses the untrimmed text, so a name of only spaces passes here
                // and is sent as an empty string after Trim.
                if (string.IsNullOrEmpty(edtUsername.Text))
                {
                    txt_validateuser.Text = Resources.GetString(Resource.String.str_loginUsernameValidation);
                    edtUsername.SetBackgroundResource(Resource.Drawable.textborder_red);
                    edtUsername.SetPadding(2, 0, 0, 10);
                    Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(200);

                    edtUsername.RequestFocus();
                }
                else
                {
                    pbSpinner.Visibility = ViewStates.Visible;
                    btnLogin.Text = "";
                    // Surrounding spaces are removed before the request, e.g. " ann " is sent as
                    // "ann".
                    username = edtUsername.Text.Trim();
                    var res = await AVLViewAPI.VerifyUserName(username);

                    // The button label comes back whatever the result; only "S" moves on to the
                    // password screen.
                    btnLogin.Text = Resources.GetString(Resource.String.str_next);
                    if (res == "S")
                    {
                        Intent intent = new Intent(this, typeof(LoginPassword));
                        intent.PutExtra("EXTRA_USER_NAME", username);
                        Finish();
                        StartActivity(intent);
                    }
                    else
                    {
                        // On rejection the spinner is hidden and the field marked red; on success
                        // it stays visible until this activity finishes.
                        pbSpinner.Visibility = ViewStates.Invisible;
                        txt_validateuser.Text = Resources.GetString(Resource.String.str_loginUsernamePasswordInvalid);
                        edtUsername.SetBackgroundResource(Resource.Drawable.textborder_red);
                        edtUsername.SetPadding(2, 0, 0, 10);
                        edtUsername.RequestFocus();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception::Login: " + ex);
            }
        }  
    }
}
