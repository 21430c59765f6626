/*
 * Shows the saved Stripe cards for the subscription at mypayments.renewIndex, lets the user mark
 * one, asks for confirmation, then charges it and moves on to ExpiredPage4 on success or to a
 * failure dialog that returns to Launcher. All state is shared through the static mypayments and
 * SharedUtilityFunctions members, and the chosen card is carried by the selected flag on the
 * entries of gStripeCardInfo, which the list adapter wraps directly. OnCreate must run
 * InitControls before filling the views, and the Pay tap reads the flags again before Accept_Click
 * sends the charge.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Service;
using App4.ModelAdapter;
using App4.Utils;

namespace App4.Screens
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ExpiredPage3Card : AppCompatActivity
    {
        /// <summary>
        /// These views are looked up in InitControls; OnCreate only fills them after that call, so
        /// the lookup has to come first.
        /// </summary>
        TextView txtSelPlan, txtSelRate, txt_addnewCard;
        ListView lvCardDetails;
        Button btnNext;
        LinearLayout llLater;
        /// <summary>
        /// Replaced with a new instance on every item tap rather than updated in place.
        /// </summary>
        CardDetailsAdapter adapter;
        LinearLayout llNewCard;
        /// <summary>
        /// Guards against a second charge once the user has confirmed the payment.
        /// </summary>
        bool paymentStarted = false;



        /// <summary>
        /// Any exception during setup is only logged, so the page can be left showing with empty
        /// plan, rate or list.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.expired_page3_card);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar_exp1);
                toolbar.SetNavigationIcon(Resource.Drawable.back);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.NavigationClick += Toolbar_NavigationClick;
                // Must come before the renewIndex block, which writes to txtSelPlan, txtSelRate,
                // btnNext and llLater.
                InitControls();

                
                   
                    // With renewIndex -1 the plan, rate and pay text stay as the layout defines
                    // them, and fillCards is not called, so the list stays empty.
                    if (mypayments.renewIndex!=-1)
                    {
                        txtSelPlan.Text = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].plan;
                        txtSelRate.Text = mypayments.selRate;
                        // The amount is appended after a space, so a payableTotal of "25.00" shows
                        // as the lblPay text followed by " 25.00".
                        btnNext.Text = this.Resources.GetString(Resource.String.lblPay)+" "+mypayments.payableTotal;
                       llLater.Visibility = ViewStates.Visible;
                        fillCards();
                    }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Back reopens the billing form as a new activity. When it opens with renewIndex set and
        /// cards already loaded, its fillDefaultPaymentDetails flags the last card as selected
        /// again without clearing the other flags.
        /// </summary>
        void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {

            Intent i = new Intent(this, typeof(ExpiredPage2));
            Finish();
            StartActivity(i);
        }

        void fillCards()
        {
            try
            {
                

                // With no saved cards this page is skipped and new-card entry opens instead.
                if (SharedUtilityFunctions.gStripeCardInfo == null || SharedUtilityFunctions.gStripeCardInfo.Count == 0)
                {
                    Intent i = new Intent(this, typeof(ExpiredPage3));
                    Finish();
                    StartActivity(i);
                }
                
                else
                {
                    // The adapter wraps the shared list itself, so selection flags changed on
                    // gStripeCardInfo appear once the adapter is rebuilt.
                    adapter = new CardDetailsAdapter(this, SharedUtilityFunctions.gStripeCardInfo);
                    lvCardDetails.Adapter = adapter;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Returns HTML source, not styled text. For example "ABCDEF" becomes the bold blue "ABC"
        /// font block followed by the black "DEF" font block.
        /// </summary>
        String GetFormattedText()
        {
            string sFnp = this.Resources.GetString(Resource.String.terms_text);

            try
            {
                // Styles the first three characters of terms_text differently; a string shorter
                // than three characters throws, and the plain text is then returned.
                sFnp="<font color=#007aff size=16><b>"+ sFnp.Substring(0, 3) + "</b></font><font color=#000000 size=14>" + sFnp.Substring(3, (sFnp.Length - 3)) + "</font>";
            }
            catch (Exception e) { }
            return sFnp;

        }

        void InitControls()
        {
            try
            {
                txtSelPlan = FindViewById<TextView>(Resource.Id.txtSelPlan);
                txtSelRate = FindViewById<TextView>(Resource.Id.txtSelRate);

                lvCardDetails = FindViewById<ListView>(Resource.Id.lvCardDetails);
                btnNext = FindViewById<Button>(Resource.Id.btnNext);
                llLater = FindViewById<LinearLayout>(Resource.Id.llLater);
                llNewCard = FindViewById<LinearLayout>(Resource.Id.llNewCard);
                txt_addnewCard = FindViewById<TextView>(Resource.Id.txt_addnewCard);

                // With no divider, the rows run together, and the selected card is shown only
                // through what the adapter draws for the selected flag.
                lvCardDetails.Divider = null;

                btnNext.Click += BtnNext_Click;
                llLater.Click += LlLater_Click;
                llNewCard.Click += LlNewCard_Click;

                lvCardDetails.ItemClick += LvCardDetails_ItemClick;
                lvCardDetails.Selector = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Leaves the saved-card list for the new-card entry page and finishes this one.
        /// </summary>
        void LlNewCard_Click(object sender, EventArgs e)
        {
            Intent i = new Intent(this, typeof(ExpiredPage3));
            // EXTRA_ORIGIN "CARD" marks that the new-card page was opened from the saved-card
            // list.
            i.PutExtra("EXTRA_ORIGIN","CARD");
            Finish();
            StartActivity(i);
        }

        void LvCardDetails_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // e.Position also indexes gStripeCardInfo below, which matches because the adapter
                // is built over that same list in the same order.
                Card card = e.Parent.GetItemAtPosition(e.Position).Cast<Card>();
                if (card != null)
                {
                    // Only one card may be selected, so all flags are cleared before the tapped
                    // position is marked.
                    for (int i = 0; i < SharedUtilityFunctions.gStripeCardInfo.Count; i++)
                    {
                        SharedUtilityFunctions.gStripeCardInfo[i].selected = false;
                    }

                    SharedUtilityFunctions.gStripeCardInfo[e.Position].selected = true;
                    // The card and its id are stored in mypayments at once. BtnNext_Click still
                    // recomputes them from the flags before confirming.
                    mypayments.gStripeSelectedCard = card;
                    mypayments.gStripeCardSource = card.id;


                    if (SharedUtilityFunctions.gStripeCardInfo != null && SharedUtilityFunctions.gStripeCardInfo.Count > 0)
                    {
                        // The adapter is rebuilt so the list redraws the new selection state.
                        adapter = new CardDetailsAdapter(this, SharedUtilityFunctions.gStripeCardInfo);
                        lvCardDetails.Adapter = adapter;

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Leaves the renewal flow for ExpiredPage without charging anything.
        /// </summary>
        void LlLater_Click(object sender, EventArgs e)
        {
            Intent i = new Intent(this, typeof(ExpiredPage));
            Finish();
            StartActivity(i);
        }

        /// <summary>
        /// Ignored once a charge has been confirmed. Otherwise it resolves the flagged card and
        /// opens the two-button confirmation dialog.
        /// </summary>
        void BtnNext_Click(object sender, EventArgs e)
        {
            try
            {
                if (paymentStarted)
                    return;
                

                // Get preferred card here....
                if (SharedUtilityFunctions.gStripeCardInfo != null && SharedUtilityFunctions.gStripeCardInfo.Count > 0)
                {
                    // With no break, the last selected card wins; normally there is just one.
                    for (int i = 0; i < SharedUtilityFunctions.gStripeCardInfo.Count; i++)
                    {
                        if (SharedUtilityFunctions.gStripeCardInfo[i].selected == true)
                        {
                            int selIndex = i;

                            // Overrides any card stored earlier. If no entry is flagged,
                            // gStripeCardSource keeps whatever value mypayments already held.
                            mypayments.gStripeSelectedCard = SharedUtilityFunctions.gStripeCardInfo[selIndex];
                            mypayments.gStripeCardSource = SharedUtilityFunctions.gStripeCardInfo[selIndex].id;
                        }


                    }



                }

                // The confirm dialog appears only once a card source is set; otherwise the tap
                // does nothing.
                if (!string.IsNullOrEmpty(mypayments.gStripeCardSource))
                { 
                    
                    BuildAlertDialog(this.Resources.GetString(Resource.String.lblStartRenewal), this.Resources.GetString(Resource.String.lblAccept_RenewProcess), this.Resources.GetString(Resource.String.actionYes), this.Resources.GetString(Resource.String.actionNo));
                   
                }
            
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Two-button form: Yes starts the charge through Accept_Click, and No only closes the
        /// dialog. The three-argument overload below is the failure form, which leaves the page.
        /// </summary>
        void BuildAlertDialog(string title, string msg, string accept, string cancel)
        {
            Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);

            builder.SetTitle(title).SetMessage(msg).SetPositiveButton(accept, (c, ev) =>
            {
                // The builder is disposed in the handler because it is not needed after the dialog
                // has been shown.
                builder.Dispose();
               
                Accept_Click();

            }).SetNegativeButton(cancel, (c, ev) =>
            {
                builder.Dispose();
            });


            Android.Support.V7.App.AlertDialog ad = builder.Create();
            ad.Show();
        }

        /// <summary>
        /// async void: callers do not wait for it, and errors after the await land only in its own
        /// catch block.
        /// </summary>
        async void Accept_Click()
        {
            try
            {

                // Set before the await so repeated taps are ignored while the charge is running.
                // It is never reset on failure; the failure dialog leaves the page instead.
                paymentStarted = true;
                // Hiding Later and showing the wait text signals that the charge is running and
                // removes the way out of the page.
                llLater.Visibility = ViewStates.Invisible;
                btnNext.Text = this.Resources.GetString(Resource.String.lblWait);

                // Takes the first flagged card, whereas the loop in BtnNext_Click keeps the last
                // one. With a single flag, both pick the same card.
                for (int i = 0; i < SharedUtilityFunctions.gStripeCardInfo.Count; i++)
                {
                    if (SharedUtilityFunctions.gStripeCardInfo[i].selected)
                    {
                        mypayments.gStripeSelectedCard = SharedUtilityFunctions.gStripeCardInfo[i];
                        break;
                    }
                }


                if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId != null)
                {
                    // The literal string "null" is also read as no Stripe customer id.
                    if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId == "null")
                    {
                        SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId = null;
                    }
                }

                // Without a customer id no charge is attempted and the page stays in its waiting
                // state.
                if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].stripeId != null)
                { 
                    // The first argument is null and the card is passed as the second. The await
                    // resumes on the UI thread, so the view and activity calls after it stay on
                    // that thread.
                    Dictionary<string, object> dicResult = await AVLViewPaymentAPI.doPaymentProcessStripe(null, mypayments.gStripeSelectedCard);


                    if (dicResult != null)
                    {
                        // Missing keys become empty strings so the comparisons below cannot throw.
                        string sStatus = dicResult.GetValueOrDefault("status") == null ? "" : dicResult.GetValueOrDefault("status").ToString();

                        string sChargeStatus = dicResult.GetValueOrDefault("chargeStatus") == null ? "" : dicResult.GetValueOrDefault("chargeStatus").ToString();
                        string sRenewStatus = (dicResult.GetValueOrDefault("renewStatus") == null) ? "" : dicResult.GetValueOrDefault("renewStatus").ToString();
                        string sInvoiceStatus = (dicResult.GetValueOrDefault("invoiceStatus") == null) ? "" : dicResult.GetValueOrDefault("invoiceStatus").ToString();
                        // Always true, because of the empty-string fallback above; the invoice
                        // path is overwritten even when it is empty.
                        if (sInvoiceStatus != null)
                        {
                            // Both static invoicePath fields receive the same value.
                            PaymentController.invoicePath = sInvoiceStatus.ToString();
                            AVLViewPaymentAPI.invoicePath = sInvoiceStatus.ToString();
                        }


                        // Payment Success
                        if (sStatus == "S" || sStatus == "E4")
                        {
                            if (sChargeStatus == "succeeded" && sRenewStatus == "S")
                            {
                                Intent i = new Intent(this, typeof(ExpiredPage4));
                                Finish();
                                StartActivity(i);
                                // Returning here skips the failure dialog below.
                                return;
                            }
                        }

                        // The three-argument overload is used, so OK on this dialog sends the user
                        // to Launcher rather than retrying.
                        BuildAlertDialog(this.Resources.GetString(Resource.String.lblCloseAlert), this.Resources.GetString(Resource.String.msgPaymentFailed), this.Resources.GetString(Resource.String.actionOk));
                    }

                    else
                    {
                        // A null result from the payment call takes the same failure path as a
                        // rejected charge.
                        BuildAlertDialog(this.Resources.GetString(Resource.String.lblCloseAlert), this.Resources.GetString(Resource.String.msgPaymentFailed), this.Resources.GetString(Resource.String.actionOk));

                    }
                }

            }
            catch (Exception ex)
            {
                // After an exception, paymentStarted stays true and the button keeps the wait
                // text, so further Pay taps are ignored.
                Console.WriteLine(ex.Message);

            }
        }


        /// <summary>
        /// Single-button form: confirming always goes back to the login screen.
        /// </summary>
        void BuildAlertDialog(string title, string msg, string accept)
        {
            Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);

            builder.SetTitle(title).SetMessage(msg).SetPositiveButton(accept, (c, ev) =>
            {
                builder.Dispose();
                LoadLauncher();

            });


            Android.Support.V7.App.AlertDialog ad = builder.Create();
            ad.Show();
        }

        /// <summary>
        /// Resets the subscription-check flag and restarts Launcher with the stored login details,
        /// finishing this page.
        /// </summary>
        void LoadLauncher()
        {
            try
            {
                ISharedPreferences pref = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                ISharedPreferencesEditor editor = pref.Edit();
                // userinfo is stored as user~password; entries with fewer than two parts give
                // empty credentials.
                string sUser_PWD = pref.GetString("userinfo", "");
                // Marks the subscription check as not passed, so the next login runs the check
                // again.
                editor.PutString("sub_check_success", "N");
                editor.Apply();


                string sUserName = "", sPassword = "", sDBURL = "";
                string[] arrUserInfo;

                sUserName = "";
                sPassword = "";
                // A missing dbUrl entry is passed on as an empty string.
                sDBURL = pref.GetString("dbUrl", "");
                if (!string.IsNullOrEmpty(sUser_PWD))
                {
                    // Split on '~' after trimming: "user1~pw1" gives user1 and pw1, and "a~b~c"
                    // uses only a and b.
                    arrUserInfo = sUser_PWD.Trim().Split('~');
                    if (arrUserInfo != null)
                    {
                        if (arrUserInfo.Length >= 2)
                        {
                            sUserName = arrUserInfo[0];
                            sPassword = arrUserInfo[1];
                        }
                    }
                }




                // Credentials and database URL are passed to Launcher so it can log in again
                // without the user retyping them.
                Intent i = new Intent(this, typeof(Launcher));
                i.PutExtra("EXTRA_USER_NAME", sUserName);
                i.PutExtra("EXTRA_PASSWORD", sPassword);
                i.PutExtra("EXTRA_DBURL", sDBURL);
                Finish();
                StartActivity(i);
            }
            catch (Exception exp)
            {

            }
        }
    }
}
