/*
 * Collects card details on a portrait screen to renew an expired subscription and sends them for
 * payment. OnCreate inflates the layout, installs the toolbar and calls InitControls, which binds
 * the fields and attaches the Next and background-touch handlers. btnNext_Click validates the
 * input and builds a Card from the fields plus the billing address and country held in mypayments.
 * It passes the Card to StripeFunctions for a token, then passes the token to AVLViewPaymentAPI.
 * It then either opens ExpiredPage4 or shows an alert whose button, through BuildAlertDialog,
 * calls LoadLauncher to return to Launcher with stored login values.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Support.V7.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;
using App4.AVLViewShared;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Data;
using Android.Content;
using Android.Util;

using App4.AVLViewShared.Service;

using Android.Preferences;
using System.Collections.Generic;
using Android.Views.InputMethods;
using System.Linq;
using App4.AVLViewShared.StripeFunction;

namespace App4.Screens
{
    /// <summary>
    /// The NoActionBar theme is why OnCreate installs its own Toolbar as the support action bar.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ExpiredPage3 : AppCompatActivity
    {
        EditText edt_bill_cardname;
        EditText edt_bill_cardno;
        EditText edt_bill_month;
        EditText edt_bill_ccv;
        EditText edt_bill_year;
        Button btnNext;
        RelativeLayout pnlParent;
        ProgressDialog mProgressDialog;

        /// <summary>
        /// Set to 1 when a payment attempt starts and reset to 0 on each path that leaves the user
        /// on this screen, so taps made while the async work runs return at once.
        /// </summary>
        int click_count = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // Any exception during setup is only written to the console, so the screen keeps
            // whatever was set up before the failure.
            try
            {
                SetContentView(Resource.Layout.ExipredPage3);

                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                toolbar.SetNavigationIcon(Resource.Drawable.previous);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                // The navigation handler replaces the default up behaviour with an explicit choice
                // of previous screen.
                toolbar.NavigationClick += Toolbar_NavigationClick;

                this.InitControls();

                // A renewIndex of -1 leaves the button's layout text; otherwise the button shows
                // the due-total label, a space, then payableTotal.
                if (AVLViewShared.Data.mypayments.renewIndex != -1)
                {
                    ((TextView)btnNext).Text =  Resources.GetString(Resource.String.lblDueTotal) + " " + AVLViewShared.Data.mypayments.payableTotal;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // An EXTRA_ORIGIN of "CARD" sends the back arrow to ExpiredPage3Card; any other value,
            // including a missing extra, goes to ExpiredPage2. Finish is called first so this
            // screen does not remain on the back stack.
            if (this.Intent.GetStringExtra("EXTRA_ORIGIN") == "CARD")
            {
                Intent intent = new Intent(this, typeof(ExpiredPage3Card));
                this.Finish();
                StartActivity(intent);
            }
            else
            {
                Intent intent = new Intent(this, typeof(ExpiredPage2));
                this.Finish();
                StartActivity(intent);
            }
                
        }
        

        private void InitControls()
        {

            try
            {
                edt_bill_cardname = FindViewById<EditText>(Resource.Id.edt_bill_cardname);
                edt_bill_cardno = FindViewById<EditText>(Resource.Id.edt_bill_cardno);
                edt_bill_month = FindViewById<EditText>(Resource.Id.edt_bill_month);
                edt_bill_ccv = FindViewById<EditText>(Resource.Id.edt_bill_ccv);
                edt_bill_year = FindViewById<EditText>(Resource.Id.edt_bill_year);

                this.btnNext = FindViewById<Button>(Resource.Id.btnNext);
                this.pnlParent = FindViewById<RelativeLayout>(Resource.Id.pnlParent);

                // Next starts the payment flow; touching the parent panel only dismisses the
                // keyboard.
                this.btnNext.Click += btnNext_Click;

                this.pnlParent.Touch += pnlParent_Touch;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }


        void pnlParent_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
                // Hides the soft keyboard when the user touches outside the input fields.
                imm.HideSoftInputFromWindow(pnlParent.WindowToken, HideSoftInputFlags.NotAlways);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        async void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // Ignores the tap while an earlier attempt is still in progress.
                if (click_count > 0)
                    return;

                click_count = 1;

                bool success = true;
                int select_month = 0;
                int select_year = 0;
                string _oldtxt = "";

                // Clears any card source left in shared state by an earlier attempt.
                App4.AVLViewShared.Data.mypayments.gStripeCardSource = null;


                // Name, number, month and edt_bill_ccv must be non-empty; the year is checked in
                // the block below.
                if (string.IsNullOrEmpty(edt_bill_cardname.Text) || string.IsNullOrEmpty(edt_bill_cardno.Text) || string.IsNullOrEmpty(edt_bill_month.Text) || string.IsNullOrEmpty(edt_bill_ccv.Text))
                    success = false;

                try
                {
                    // Convert.ToInt32 throws on text such as "ab" or on values outside int range,
                    // and the catch turns that into a failed check. Month "13" or "0" fails, year
                    // "0" fails, and any other parsed year passes.
                    if (!string.IsNullOrWhiteSpace(edt_bill_month.Text) && (!string.IsNullOrWhiteSpace(edt_bill_year.Text)))
                    {
                        select_month = Convert.ToInt32(edt_bill_month.Text);
                        select_year = Convert.ToInt32(edt_bill_year.Text);

                        if (select_month == 0 || select_year == 0 || select_year == 0)
                            success = false;

                        if (select_month < 1 || select_month > 12)
                            success = false;
                    }
                    else
                    {
                        success = false;
                    }
                }
                catch (Exception eex)
                {
                    success = false;
                }

                // Resetting the guard before the alert lets the user correct the fields and tap
                // again.
                if (success == false)
                {
                    click_count = 0;
                    Utils.GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.Error),
                        Resources.GetString(Resource.String.errPayment2), Resources.GetString(Resource.String.Ok), this);
                    return;
                }
                else
                {
                    // Kept so the button label can be restored if tokenising fails.
                    _oldtxt = ((TextView)btnNext).Text;
                    ((TextView)btnNext).Text = Resources.GetString(Resource.String.Wait);

                    // A stripeId holding the text "null" is turned into a real null for the
                    // subscription at renewIndex.
                    if (AVLViewShared.Data.SharedUtilityFunctions.gSubscriptions[AVLViewShared.Data.mypayments.renewIndex].stripeId != null && AVLViewShared.Data.SharedUtilityFunctions.gSubscriptions[AVLViewShared.Data.mypayments.renewIndex].stripeId == "null")
                        AVLViewShared.Data.SharedUtilityFunctions.gSubscriptions[AVLViewShared.Data.mypayments.renewIndex].stripeId = null;

                    Card _card = new Card();
                    _card.addressLine1 = AVLViewShared.Data.mypayments.bill_addr;
                    _card.addressCountry = AVLViewShared.Data.mypayments.bill_country;
                    _card.name = edt_bill_cardname.Text.Trim();
                    _card.cvcCheck = edt_bill_ccv.Text.Trim();
                    // Month and year are rebuilt from the parsed ints, so an entry of "05" is sent
                    // as "5".
                    _card.expMonth = select_month.ToString();
                    _card.expYear = select_year.ToString();
                    _card.number = edt_bill_cardno.Text.Trim();

                    // A spinner that cannot be cancelled blocks other input while the requests
                    // run.
                    mProgressDialog = new ProgressDialog(this);
                    mProgressDialog.SetMessage("");
                    mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    mProgressDialog.SetCancelable(false);
                    mProgressDialog.Show();


                    StripeFunctions _stripeFunction = new StripeFunctions();
                    // A null token object means the card was not accepted and leads to the
                    // Invalid_Payment_Method alert further down.
                    var obj_token = await _stripeFunction.getTokenObject(_card);


                    if (obj_token != null)
                    {

                        var response_dic = await AVLViewShared.Service.AVLViewPaymentAPI.doPaymentProcessStripe(obj_token, null);

                        if (response_dic != null)
                        {
                            // A missing or null entry becomes "", so the comparisons below work on
                            // plain strings.
                            string status = response_dic.GetValueOrDefault("status") == null ? "" : response_dic.GetValueOrDefault("status").ToString();
                            string chargeStatus = response_dic.GetValueOrDefault("chargeStatus") == null ? "" : response_dic.GetValueOrDefault("chargeStatus").ToString();
                            string renewStatus = response_dic.GetValueOrDefault("renewStatus") == null ? "" : response_dic.GetValueOrDefault("renewStatus").ToString();
                            // The invoice value is read from the "invoiceStatus" key and copied
                            // into both PaymentController and AVLViewPaymentAPI.
                            string invoicePath = response_dic.GetValueOrDefault("invoiceStatus") == null ? "" : response_dic.GetValueOrDefault("invoiceStatus").ToString();

                            if (invoicePath != null)
                            {
                                AVLViewShared.Data.PaymentController.invoicePath = invoicePath.ToString();
                                AVLViewPaymentAPI.invoicePath = invoicePath.ToString();
                            }

                            // Status "S" or "E4" is accepted at this level. Moving on to
                            // ExpiredPage4 then also needs chargeStatus "succeeded" and
                            // renewStatus "S"; any other mix shows UnkError.
                            if (status == "S" || status == "E4" )
                            {

                                if (chargeStatus == "succeeded" && renewStatus == "S")
                                {
                                    Intent intent = new Intent(this, typeof(ExpiredPage4));
                                    this.Finish();
                                    StartActivity(intent);
                                }
                                else
                                {
                                    click_count = 0;
                                    // Its OK button leads through LoadLauncher to the Launcher
                                    // screen, not back to this form.
                                    BuildAlertDialog(Resources.GetString(Resource.String.Alerttitle), Resources.GetString(Resource.String.UnkError), Resources.GetString(Resource.String.Ok));
                                }

                            }
                            else
                            {
                                click_count = 0;
                                BuildAlertDialog(Resources.GetString(Resource.String.Alerttitle), Resources.GetString(Resource.String.UnkError), Resources.GetString(Resource.String.Ok));
                            }

                        }
                        else
                        {
                            click_count = 0;
                            // A null response from the payment call is handled the same way as a
                            // rejected status.
                            BuildAlertDialog(Resources.GetString(Resource.String.Alerttitle), Resources.GetString(Resource.String.UnkError), Resources.GetString(Resource.String.Ok));
                        }
                    }
                    else
                    {
                        click_count = 0;
                        // Only this path dismisses the spinner and restores the saved label,
                        // because the user stays on this screen to retry.
                        mProgressDialog.Dismiss();
                        ((TextView)btnNext).Text = _oldtxt;

                        Utils.GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.Error),
                        Resources.GetString(Resource.String.Invalid_Payment_Method), Resources.GetString(Resource.String.Ok), this);
                    }
                }
            }
            catch (Exception ex)
            {
                
                // Any exception re-enables the button and is only logged.
                click_count = 0;
                Console.WriteLine(ex.Message);
            }

        }

        

        /// <summary>
        /// The positive button disposes the builder and calls LoadLauncher, so confirming the alert
        /// always leaves this screen.
        /// </summary>
        void BuildAlertDialog(string title, string msg, string accept)
        {
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle(title)
                .SetMessage(msg)
                .SetPositiveButton(accept, (c, ev) =>
                {
                    builder.Dispose();
                    LoadLauncher();
                });
            builder.Create().Show();
        }

        /// <summary>
        /// Returns to Launcher, passing the stored login values and database URL as intent extras.
        /// </summary>
        void LoadLauncher()
        {
            try
            {

                ISharedPreferences pref = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                ISharedPreferencesEditor editor = pref.Edit();
                var user = pref.GetString("userinfo", "");

                // Records "N" under sub_check_success before leaving; Apply writes the change in
                // the background.
                editor.PutString("sub_check_success", "N");
                editor.Apply();
                

                string newuser = "", newpwd = "";
                string[] parts;

                string url = pref.GetString("dbUrl", "");

                if (!String.IsNullOrEmpty(user))
                {
                    // userinfo is split on '~', and the first two parts become user and password.
                    // For example, "u1~p1~x" gives "u1" and "p1", and a value with no '~' leaves
                    // both empty.
                    parts = user.Trim().Split('~');
                    if (parts != null && parts.Count() >= 2)
                    {
                        newuser = parts[0];
                        newpwd = parts[1];
                    }
                }

                Intent intent = new Intent(this, typeof(Launcher));
                intent.PutExtra("EXTRA_USER_NAME", newuser);
                intent.PutExtra("EXTRA_PASSWORD", newpwd);
                // An unset dbUrl is passed on as "".
                intent.PutExtra("EXTRA_DBURL", url);

                // Finishing before starting Launcher keeps this screen out of the back stack.
                this.Finish();
                StartActivity(intent);


            }
            catch (Exception ex)
            {
            
            }
        }

    }
}
