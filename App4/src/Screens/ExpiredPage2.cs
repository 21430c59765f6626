/*
 * A portrait billing-address screen in a renewal flow: when a renewal entry is chosen, it copies
 * that entry's rate data into mypayments and prefills the form from stored card data. Card data
 * comes from the SharedUtilityFunctions cache, or is fetched once for the subscription's customer
 * id. On Next it validates the fields, copies them into mypayments and opens one of two card
 * screens. Every navigation finishes this activity before starting the next one, and exceptions
 * are only written to the console.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Service;
using App4.Utils;

namespace App4.Screens
{
    [Activity(Label = "", ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ExpiredPage2 : AppCompatActivity
    {
        /// <summary>
        /// Billing form inputs; InitControls binds them, and the fill and submit methods read and
        /// write them.
        /// </summary>
        EditText edt_bill_fname, edt_bill_addr, edt_bill_country, edt_zipcode;
        Button btnNext;
        LinearLayout llLater;
        ProgressDialog mProgressDialog;
        RelativeLayout pnlParent;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.expired_page1stform);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar_exp1);
                toolbar.SetNavigationIcon(Resource.Drawable.back);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.NavigationClick += Toolbar_NavigationClick;
                InitControls();

            
                // A renewIndex of -1 means no subscription is chosen, so nothing is prefilled.
                // fillBillInfo is async void and is not awaited, so fillRenewalController runs
                // once fillBillInfo reaches its first await. The rateId check in fillBillInfo
                // therefore sees the value left after clear, before fillRates sets it.
                if (mypayments.renewIndex != -1)
                {
                    fillBillInfo();
                    fillRenewalController();
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Back navigation returns to the DisCoupon screen; Finish drops this page from the back
        /// stack.
        /// </summary>
        void  Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {

            Intent i = new Intent(this,typeof(DisCoupon));
            Finish();
            StartActivity(i);
        }



        /// <summary>
        /// Rates are copied only when the subscription list has been loaded.
        /// </summary>
        async void fillRenewalController()
        {
            if (SharedUtilityFunctions.gSubscriptions != null)
            {
                fillRates(0);
            }
        }

        /// <summary>
        /// Reads the entry at mypayments.renewIndex. rateId is the rate converted to a long, while
        /// the unconverted rate is stored alongside it.
        /// </summary>
        void fillRates(int index)
        {
            mypayments.rateId = Convert.ToInt64(SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].rate);
            mypayments.rate = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].rate;
            mypayments.convFactor = Convert.ToInt32(SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].convFactor);
        }

      

     /// <summary>
     /// Cached cards are reused without clearing mypayments or calling the service. Otherwise
     /// mypayments is cleared and, when rateId is 0, cards are fetched for the subscription's
     /// Stripe customer id.
     /// </summary>
     async void fillBillInfo()
        {
            if (SharedUtilityFunctions.gStripeCardInfo != null)
            {
                fillDefaultPaymentDetails();
                return;
            }

            mypayments.clear();
           


            if (mypayments.rateId == 0)
            {
                try
                {
                    // Empty and "NA" customer ids are turned into null, so they skip the network
                    // call below.
                    if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId == "" || SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId.Equals("NA"))
                    {
                        SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId = null;
                    }
                    if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId != null)
                    {
                        // A non-cancelable spinner blocks input while the card list is awaited.
                        mProgressDialog = new ProgressDialog(this);
                        mProgressDialog.SetMessage(Resources.GetString(Resource.String.progressWait));
                        mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                        mProgressDialog.SetCancelable(false);
                        mProgressDialog.Show();


                        SharedUtilityFunctions.gStripeCardInfo =  await AVLViewPaymentAPI.getCards(SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId);
                        mProgressDialog.Dismiss();

                        // Only a non-empty result stores the customer id and fills the form. A
                        // null or empty list leaves the fields blank.
                        if (SharedUtilityFunctions.gStripeCardInfo != null && SharedUtilityFunctions.gStripeCardInfo.Count != 0)
                        {
                            mypayments.gStripeCustId = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId;
                            fillDefaultPaymentDetails();
                        }

                    }

                }catch(Exception ex)
                {
                    // On any failure the customer id is cleared on the cached subscription.
                    SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId = null;
                }
            }
        }


        /// <summary>
        /// Uses the last card in the list and marks it selected. For example, with three cards,
        /// index Count - 1 = 2 is used.
        /// </summary>
        void fillDefaultPaymentDetails()
        {
            if (SharedUtilityFunctions.gStripeCardInfo!= null)
            {
                
                    edt_bill_fname.Text = SharedUtilityFunctions.gStripeCardInfo[SharedUtilityFunctions.gStripeCardInfo.Count - 1].name;
                    edt_bill_addr.Text = SharedUtilityFunctions.gStripeCardInfo[SharedUtilityFunctions.gStripeCardInfo.Count - 1].addressLine1;
                    edt_bill_country.Text = SharedUtilityFunctions.gStripeCardInfo[SharedUtilityFunctions.gStripeCardInfo.Count - 1].addressCountry;
                    edt_zipcode.Text = SharedUtilityFunctions.gStripeCardInfo[SharedUtilityFunctions.gStripeCardInfo.Count - 1].addressZip;
                    SharedUtilityFunctions.gStripeCardInfo[SharedUtilityFunctions.gStripeCardInfo.Count - 1].selected = true;
            }
        }


     
        


        void InitControls()
        {
            try {
                edt_bill_fname = FindViewById<EditText>(Resource.Id.edt_bill_fname);
                edt_bill_addr = FindViewById<EditText>(Resource.Id.edt_bill_addr);
                edt_bill_country = FindViewById<EditText>(Resource.Id.edt_bill_country);
                edt_zipcode = FindViewById<EditText>(Resource.Id.edt_zipcode);
                btnNext = FindViewById<Button>(Resource.Id.btnNext);
                llLater = FindViewById<LinearLayout>(Resource.Id.llLater);
                pnlParent = FindViewById<RelativeLayout>(Resource.Id.pnlParentBill);
                // Touching the background panel dismisses the soft keyboard (see PnlParent_Touch).
                pnlParent.Touch += PnlParent_Touch;

               

                btnNext.Click += BtnNext_Click;
                llLater.Click += LlLater_Click;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
          
        }

        void PnlParent_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                // "input_method" is the system service name for the input method manager.
                // NotAlways asks it to hide the keyboard unless it was shown explicitly.
                InputMethodManager imm = (InputMethodManager)GetSystemService("input_method");

               imm.HideSoftInputFromWindow(pnlParent.WindowToken, HideSoftInputFlags.NotAlways);
             
            }catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// "Later" leaves the renewal form and returns to ExpiredPage.
        /// </summary>
        void LlLater_Click(object sender, EventArgs e)
        {
            Intent i = new Intent(this, typeof(ExpiredPage));
            Finish();
            StartActivity(i);
        }

        void BtnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // Name, address and country are required. The zip code may be empty, and
                // whitespace-only input passes this check.
                if (String.IsNullOrEmpty(edt_bill_fname.Text)|| String.IsNullOrEmpty(edt_bill_addr.Text) || String.IsNullOrEmpty(edt_bill_country.Text))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.lblStartRenewal),
                    Resources.GetString(Resource.String.lblUnableToPayment), Resources.GetString(Resource.String.actionOk), this);
                    return;
                }


               


                // Trimmed values are stored for the following screens. City and state have no
                // inputs here, so they are set to empty strings.
                mypayments.bill_fname = edt_bill_fname.Text.Trim();
                mypayments.bill_addr = edt_bill_addr.Text.Trim();
                mypayments.bill_city = "";
                mypayments.bill_state = "";
                mypayments.bill_country = edt_bill_country.Text.Trim();
                mypayments.bill_pin = edt_zipcode.Text.Trim();

                //Goto New Card details - with existing card details
                if (SharedUtilityFunctions.gStripeCardInfo != null && SharedUtilityFunctions.gStripeCardInfo.Count > 0)
                {
                    Intent i = new Intent(this, typeof(ExpiredPage3Card));
                    Finish();
                    StartActivity(i);
                }

                else
                {
                    Intent i = new Intent(this, typeof(ExpiredPage3));
                    Finish();
                    StartActivity(i);
                }

            }catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
