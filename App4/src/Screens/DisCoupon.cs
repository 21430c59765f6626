/*
 * Shows the price breakdown for renewing the subscription at mypayments.renewIndex in
 * SharedUtilityFunctions.gSubscriptions, and lets the user apply or remove a percentage coupon,
 * change the billing period and go on to payment. OnCreate binds the views through InitControls
 * and then calls fillRenewalController, which runs fillRates(0) to work out item total, subtotal,
 * tax and payable amount. btnApply_Click, llClose_Click and OnActivityResult each recompute those
 * figures after the coupon or period changes. Results are kept in the cls fields and also written
 * to static mypayments fields (selRate, rate, payableTotal, amountPayable, discountbyCoupon),
 * where the payment screens opened from btnPlaceOrder_Click can read them.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.Screens;
using App4.Utils;

namespace App4.Screens
{
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DisCoupon : AppCompatActivity
    {
        EditText edtCouponCode;
        Button btnApply;
        LinearLayout pnlDiscountApplied;
        TextView txtCouponCode;
        /// <summary>
        /// Formatted tax text filled by getTax and shown in txtTax; reset to empty before each
        /// call.
        /// </summary>
        string clstaxAmountString = "";
        LinearLayout llClose;
        TextView txtItemTotal;
        LinearLayout pnlDisCount;
        TextView txtCouponDiscount;
        TextView txtSubTotal;
        LinearLayout pnlTax;
        TextView txtTax;
        TextView txtTotalPayable;
        Button btnPlaceOrder;
        string clsItemTotalString = "";
        string clsPayableAmtString = "";
        TextView txtItemTotal_lbl;
        TextView txt_dis_apply;
        /// <summary>
        /// Period string returned by RateList in OnActivityResult; stored here but not read again
        /// in this class.
        /// </summary>
        string period;
        /// <summary>
        /// Undiscounted item total from getItemTotal; the base for the coupon amount, subtotal and
        /// tax.
        /// </summary>
        double clsitemTotal;
        double clstaxRate;
        double clstaxAmount;
        double clsPayableAmt;
        /// <summary>
        /// Coupon discount as a percentage, parsed from the server reply; reset to 0 when the
        /// coupon is removed.
        /// </summary>
        double clscouponDiscount;
        double clsSubTotal;
        /// <summary>
        /// Absolute coupon amount; fillRates(int) subtracts it from the item total, so it must be
        /// zeroed before recomputing without a coupon.
        /// </summary>
        double clsDiscountAmount;
        TextView txtTaxRate;
        /// <summary>
        /// Non-cancelable spinner shown only while the coupon request is pending.
        /// </summary>
        Android.App.ProgressDialog mProgressDialog;
        LinearLayout pnlDiscountCoupon;
        LinearLayout pnlDiscountApply;
        /// <summary>
        /// Copied from txtCouponCode when Apply is pressed; the request itself sends
        /// edtCouponCode's text.
        /// </summary>
        string couponCode = "";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // Every FindViewById in InitControls depends on this layout being set first.
                SetContentView(Resource.Layout.activity_dis_coupon);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar_upi_exit);
                toolbar.SetNavigationIcon(Resource.Drawable.back);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                // The back arrow first closes the coupon entry panel if it is open, and otherwise
                // leaves for ExpiredPage.
                toolbar.NavigationClick += Toolbar_NavigationClick;
                // Views must be bound before the renewal branch below writes to them.
                InitControls();
                // Setup runs only when renewIndex is not -1, because each later lookup indexes
                // gSubscriptions with it.
                if (mypayments.renewIndex != -1)
                {
                    // Starts the plan's selRate at the subscription's undiscounted display
                    // quantity; the coupon paths later overwrite it.
                    mypayments.selRate = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].displayQty;
                    string language = Resources.GetString(Resource.String.descriptionAnnualTxt) + " ";
                    // Chooses one quantity label when qty is greater than 1 and the other when it
                    // is 1 or less, e.g. qty 3 uses QUANTITY_LANG.
                    string quantityLanguage = (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].qty > 1) ? Resources.GetString(Resource.String.QUANTITY_LANG) : Resources.GetString(Resource.String.QUANTITY_LANG1);
                    string quantityPluran = "(" + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].qty.ToString() + " " + quantityLanguage + ")";
                    string txtY = GetFormattedText(language, quantityPluran);
                    // From API 24 the one-argument Html.FromHtml is deprecated, so the overload
                    // with ModeLegacy is used there.
                    if ((int)Build.VERSION.SdkInt >= 24)
                    {
                        txtItemTotal_lbl.TextFormatted = Html.FromHtml(txtY, FromHtmlOptions.ModeLegacy);
                    }
                    else
                    {
                        txtItemTotal_lbl.TextFormatted = Html.FromHtml(txtY);
                    }

                    // Fills the totals only after the label is set, so a failure in the totals
                    // still leaves the label in place.
                    fillRenewalController();
                }

            }
            catch (Exception ex)
            {
                // Any setup failure is only logged, so the screen stays open with whatever was
                // filled so far.
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Wraps the two strings in separate font tags, so Html.FromHtml shows the first part and
        /// the bracketed second part in two colors.
        /// </summary>
        string GetFormattedText(string str1, string str2)
        {
            string htmlText = "";
            try
            {
                htmlText = "<font color=#60606e>" + str1 + "</font><font color=#9da3af>" + str2 + "</font>";
            }
            catch (Exception)
            {
            }

            return htmlText;
        }

        void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // Invisible hides the coupon entry panel but keeps its space in the layout; the apply
            // link panel is shown again in its place.
            if(pnlDiscountCoupon.Visibility == ViewStates.Visible)
            {
                pnlDiscountCoupon.Visibility = ViewStates.Invisible;
                pnlDiscountApply.Visibility = ViewStates.Visible;
            }
            else
            {
                // Finish only marks this activity for closing, so starting the next one afterwards
                // still works from this context.
                Intent intent = new Intent(this, typeof(ExpiredPage));
                Finish();
                StartActivity(intent);
            }
           
        }

        /// <summary>
        /// Binds every view field and wires the handlers; it must run before any handler or total
        /// calculation touches these fields.
        /// </summary>
        void InitControls()
        {
            try
            {
                edtCouponCode = FindViewById<EditText>(Resource.Id.edt_coupon_code);
                btnApply = FindViewById<Button>(Resource.Id.btnApply);
                pnlDiscountApplied = FindViewById<LinearLayout>(Resource.Id.pnl_coupon_notaavailable);
                txtCouponCode = FindViewById<TextView>(Resource.Id.txt_coupon_code);
                llClose = FindViewById<LinearLayout>(Resource.Id.ll_close);
                txtItemTotal = FindViewById<TextView>(Resource.Id.txt_itemtotal);
                pnlDisCount = FindViewById<LinearLayout>(Resource.Id.pnl_discount);
                txtCouponDiscount = FindViewById<TextView>(Resource.Id.txt_item_discount);
                txtSubTotal = FindViewById<TextView>(Resource.Id.txt_sub_total);
                pnlTax = FindViewById<LinearLayout>(Resource.Id.pnl_Tax);
                txtTax = FindViewById<TextView>(Resource.Id.txt_Tax);
                txtTaxRate = FindViewById<TextView>(Resource.Id.textView_Tax);
                txtTotalPayable = FindViewById<TextView>(Resource.Id.txt_total_amount);
                btnPlaceOrder = FindViewById<Button>(Resource.Id.btn_pay_now);
                pnlDiscountCoupon = FindViewById<LinearLayout>(Resource.Id.pnl_discount_coupon);
                txt_dis_apply = FindViewById<TextView>(Resource.Id.txt_dis_apply);
                txtItemTotal_lbl = FindViewById<TextView>(Resource.Id.txt_itemtotal_lbl);
                pnlDiscountApply = FindViewById<LinearLayout>(Resource.Id.pnl_discount_apply);

                llClose.Click += llClose_Click;
                btnApply.Click += btnApply_Click;
                btnPlaceOrder.Click += btnPlaceOrder_Click;
                txt_dis_apply.Click += Txt_Dis_Apply_Click;
                FindViewById<TextView>(Resource.Id.txt_change_period).Click += Txt_Change_Period_Click;
                // Starting state: no coupon is shown as applied, and the discount and tax rows
                // stay hidden until a calculation makes them visible.
                pnlDiscountApplied.Visibility = ViewStates.Invisible;
                pnlDisCount.Visibility = ViewStates.Gone;
                pnlTax.Visibility = ViewStates.Gone;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Swaps the apply link for the coupon entry panel; the toolbar back arrow or a failed
        /// apply reverses this.
        /// </summary>
        private void Txt_Dis_Apply_Click(object sender, EventArgs e)
        {
            pnlDiscountCoupon.Visibility = ViewStates.Visible;
            pnlDiscountApply.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Opens RateList with the subscription's rates; the chosen one comes back with request code 2.
        /// </summary>
        async void Txt_Change_Period_Click(object sender, EventArgs e)
        {
            // If the rate fetch throws, the exception is logged and RateList is not opened.
            try
            {
                // Rates for the current subscription id are stored in the shared
                // gObjectPaymentRates before RateList starts.
                SharedUtilityFunctions.gObjectPaymentRates = await new RenewalController().getRateDetails(Convert.ToInt64(SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].subscriptionId));
                // Request code 2 is the value OnActivityResult checks to recompute the totals.
                StartActivityForResult(new Intent(this, typeof(RateList)), 2);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void btnPlaceOrder_Click(object sender, EventArgs e)
        {
            try
            {
                // Country "IN" opens InstaMojoPage without finishing this screen, so Back returns
                // here; any other country finishes this screen and opens ExpiredPage2.
                if (mypayments.selectedCountry == "IN")
                {
                    StartInstaMojoPayment();
                }
                else
                {
                    Intent intent = new Intent(this, typeof(ExpiredPage2));
                    Finish();
                    StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void StartInstaMojoPayment()
        {
            try
            {
                // Relies on the mypayments amounts that the last fillRates or coupon calculation
                // stored.
                Intent intent = new Intent(this, typeof(InstaMojoPage));
                StartActivity(intent);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Async void handler: it continues on the UI thread after the await, so the views below
        /// can be updated directly.
        /// </summary>
        async void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                couponCode = txtCouponCode.Text;
                mProgressDialog = new Android.App.ProgressDialog(this);
                mProgressDialog.SetMessage(this.Resources.GetString(Resource.String.loading));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                // Blocks taps while the coupon request is pending; it is dismissed as soon as the
                // reply arrives, before the reply is parsed.
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                // Hides the entry panel during the request; every failure branch shows the apply
                // link panel again.
                pnlDiscountCoupon.Visibility = ViewStates.Gone;
                string clspcoupondiscount = await new RenewalController().getCouponDiscount(edtCouponCode.Text);
                mProgressDialog.Dismiss();
                // A reply without "~" counts as an invalid coupon. A success reply has the form
                // "S~percent", e.g. "S~10".
                if (clspcoupondiscount.Contains("~"))
                {
                    string[] stringArray = clspcoupondiscount.Split('~');
                    if (stringArray != null)
                    {
                        if (stringArray[0] == "S")
                        {
                            // The part after "~" is read as a percentage with the current culture.
                            // An empty or non-numeric part throws, and the catch only logs it,
                            // leaving the previous totals in place.
                            clscouponDiscount = Convert.ToDouble(stringArray[1]);
                            mypayments.discountbyCoupon = clscouponDiscount;

                            pnlDiscountCoupon.Visibility = ViewStates.Gone;
                            pnlDiscountApplied.Visibility = ViewStates.Visible;
                            txtCouponCode.Text = edtCouponCode.Text + " " + Resources.GetString(Resource.String.APPLIED_TXT);
                            pnlDisCount.Visibility = ViewStates.Visible;
                            // Example: item total 500 with coupon 10 gives 500 * 10 / 100 = 50
                            // off, so the subtotal is 450.
                            double clscouponAmount = clsitemTotal * clscouponDiscount / 100;
                            // The amount is also written onto the shared subscription record,
                            // beyond this screen's own fields.
                            SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].discount_amount = clscouponAmount;
                            // "N2" gives two decimals with the current culture's group separators,
                            // e.g. 1234.5 shows as 1,234.50.
                            txtCouponDiscount.Text = clscouponAmount.ToString("N2") + " " + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].currency;
                            clsDiscountAmount = clscouponAmount;
                            clsSubTotal = clsitemTotal - clsDiscountAmount;
                            txtSubTotal.Text = clsSubTotal.ToString("N2") + " " + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].currency;
                            if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].tax_percent > 0)
                            {
                                string language = "Tax ";
                                // Subscriptions with countryId "SA" label the tax line "VAT"; all
                                // others use "Tax".
                                if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].countryId == "SA")
                                {
                                    language = "VAT ";
                                }
                                string str1 = language;
                                string str2 = "(" + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].tax_percent.ToString() + "%)";
                                string txtX = GetFormattedText(str1, str2);
                                if ((int)Build.VERSION.SdkInt >= 24)
                                {
                                    txtTaxRate.TextFormatted = Html.FromHtml(txtX, FromHtmlOptions.ModeLegacy);
                                }
                                else
                                {
                                    txtTaxRate.TextFormatted = Html.FromHtml(txtX);
                                }

                                clstaxAmountString = "";
                                // On this path tax is worked out on the discounted subtotal, e.g.
                                // on 450 in the example above.
                                SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].getTax(clsSubTotal, out clstaxAmount, out clstaxAmountString);
                                txtTax.Text = clstaxAmountString;

                                // Payable is the subtotal plus tax; this number and its text are
                                // both stored in mypayments for payment.
                                clsPayableAmt = clsSubTotal + clstaxAmount;
                                txtTotalPayable.Text = clsPayableAmt.ToString("N2") + " " + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].currency;
                                //get new value for plan
                                mypayments.selRate = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].getDisplayQtyDiscount(clsPayableAmt);
                                mypayments.payableTotal = txtTotalPayable.Text;
                                mypayments.amountPayable = clsPayableAmt;
                            }
                            else
                            {
                                // With no tax, the payable amount equals the discounted subtotal.
                                clsPayableAmt = clsSubTotal;
                                txtTotalPayable.Text = clsPayableAmt.ToString("N2") + " " + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].currency;
                                //get new value for plan
                                mypayments.selRate = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].getDisplayQtyDiscount(clsPayableAmt);

                                mypayments.payableTotal = txtTotalPayable.Text;
                                mypayments.amountPayable = clsPayableAmt;
                            }
                            // Clears the input after success; the applied code is still shown in
                            // txtCouponCode.
                            edtCouponCode.Text = "";
                        }
                        else
                        {
                            // A reply whose first part is not "S" is treated as an invalid coupon.
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.invalid_coupon), Resources.GetString(Resource.String.ok), this);
                            pnlDiscountApply.Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.failed), Resources.GetString(Resource.String.ok), this);
                        pnlDiscountApply.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.invalid_coupon), Resources.GetString(Resource.String.ok), this);
                    pnlDiscountApply.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Removes the applied coupon and recomputes the totals as if no coupon had been entered.
        /// </summary>
        void llClose_Click(object sender, EventArgs e)
        {
            try
            {
                pnlDiscountApplied.Visibility = ViewStates.Invisible;
                pnlDiscountApply.Visibility = ViewStates.Visible;
                pnlDisCount.Visibility = ViewStates.Gone;
                // The discount fields must be zeroed before fillRenewalController, because
                // fillRates(int) subtracts clsDiscountAmount from the item total.
                mypayments.discountbyCoupon = 0;
                clsDiscountAmount = 0;
                clscouponDiscount = 0;
                // The async method has no await, so it runs to the end synchronously before the
                // next line.
                fillRenewalController();
                if (SharedUtilityFunctions.gSubscriptions != null && SharedUtilityFunctions.gSubscriptions.Count != 0)
                {
                    //get new value for plan
                    mypayments.selRate = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].displayQty;
                }
                txtCouponCode.Text = "";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Acts only on the RateList result (request code 2) confirmed with Ok; a null data
                // intent throws and is only logged.
                if (requestCode == 2 && resultCode == Result.Ok)
                {
                    period = data.GetStringExtra("EXTRA_PERIOD");
                    // The parameterless overload recomputes the totals from mypayments.rate.
                    fillRates();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Does nothing when gSubscriptions is null; otherwise it does the full recalculation.
        /// </summary>
        async void fillRenewalController()
        {
            try
            {
                if (SharedUtilityFunctions.gSubscriptions != null)
                {
                    fillRates(0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Copies the selected subscription's rate fields into mypayments, then fills item total,
        /// subtotal, tax and payable. Every later step reads mypayments.renewIndex.
        /// </summary>
        void fillRates(int index)
        {
            try
            {
                if (SharedUtilityFunctions.gSubscriptions != null && SharedUtilityFunctions.gSubscriptions.Count != 0)
                {
                    // rate is parsed into a long here; a non-numeric rate throws, and the catch
                    // leaves all totals unchanged.
                    mypayments.rateId = Convert.ToInt64(SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].rate);
                    mypayments.rate = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].rate;
                    mypayments.convFactor = Convert.ToInt32(SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].convFactor);
                    clsitemTotal = 0;
                    clsItemTotalString = "";
                    // getItemTotal returns both the numeric total and the text that is shown.
                    SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].getItemTotal(mypayments.rate, out clsitemTotal, out clsItemTotalString);
                    txtItemTotal.Text = clsItemTotalString;
                    //Sub Total amount
                    clsSubTotal = clsitemTotal - clsDiscountAmount;
                    txtSubTotal.Text = clsSubTotal.ToString("N2") + " " + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].currency;

                    if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].tax_percent > 0)
                    {
                        // The tax row is shown only when the subscription has a tax percentage
                        // above zero.
                        pnlTax.Visibility = ViewStates.Visible;
                        string language = "Tax ";
                        if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].countryId == "SA")
                        {
                            language = "VAT ";
                        }
                        string str1 = language;
                        string str2 = "(" + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].tax_percent.ToString() + "%)";
                        string txtX = GetFormattedText(str1, str2);
                        if ((int)Build.VERSION.SdkInt >= 24)
                        {
                            txtTaxRate.TextFormatted = Html.FromHtml(txtX, FromHtmlOptions.ModeLegacy);
                        }
                        else
                        {
                            txtTaxRate.TextFormatted = Html.FromHtml(txtX);
                        }

                        clstaxAmountString = "";
                        // Here tax is worked out on the undiscounted item total, not on the
                        // subtotal.
                        SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].getTax(clsitemTotal, out clstaxAmount, out clstaxAmountString);
                        txtTax.Text = clstaxAmountString;

                        // Example: item total 1000 and tax amount 180 give a payable of 1180,
                        // shown as "1,180.00" followed by the currency.
                        clsPayableAmt = clsitemTotal + clstaxAmount;
                        txtTotalPayable.Text = (clsitemTotal + clstaxAmount).ToString("N2") + " " + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].currency;
                        mypayments.payableTotal = txtTotalPayable.Text;
                        mypayments.amountPayable = clsitemTotal + clstaxAmount;
                    }
                    else
                    {
                        // The tax row is hidden, so the payable amount is just the item total.
                        pnlTax.Visibility = ViewStates.Gone;
                        clsPayableAmt = clsitemTotal;
                        txtTotalPayable.Text = clsitemTotal.ToString("N2") + " " + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].currency;
                        mypayments.payableTotal = txtTotalPayable.Text;
                        mypayments.amountPayable = clsitemTotal;
                    }
                }
                else
                {
                    // Returning here skips the final amountPayable write, so mypayments keeps its
                    // earlier value.
                    return;
                }
                // Writes the same value each branch already stored, so amountPayable always
                // matches clsPayableAmt on this path.
                mypayments.amountPayable = clsPayableAmt;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Recomputes the totals after a period change from mypayments.rate. Unlike fillRates(int),
        /// it leaves rateId, convFactor, the subtotal row and the tax row's visibility as they
        /// were. Exceptions are ignored silently.
        /// </summary>
        public void fillRates()
        {
            try
            {
                if (SharedUtilityFunctions.gSubscriptions != null && SharedUtilityFunctions.gSubscriptions.Count != 0)
                {
                    clsitemTotal = 0;
                    clsItemTotalString = "";
                    // The item total is rebuilt from whatever mypayments.rate holds when RateList
                    // returns.
                    SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].getItemTotal(mypayments.rate, out clsitemTotal, out clsItemTotalString);
                    txtItemTotal.Text = clsItemTotalString;
                    if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].tax_percent > 0)
                    {

                        string language = "Tax ";
                        if (SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].countryId == "SA")
                        {
                            language = "VAT ";
                        }
                        string str1 = language;
                        string str2 = "(" + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].tax_percent.ToString() + "%)";
                        string txtX = GetFormattedText(str1, str2);
                        if ((int)Build.VERSION.SdkInt >= 24)
                        {
                            txtTaxRate.TextFormatted = Html.FromHtml(txtX, FromHtmlOptions.ModeLegacy);
                        }
                        else
                        {
                            txtTaxRate.TextFormatted = Html.FromHtml(txtX);
                        }

                        clstaxAmountString = "";
                        SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].getTax(clsitemTotal, out clstaxAmount, out clstaxAmountString);
                        txtTax.Text = clstaxAmountString;

                        // Payable here is the item total plus tax, without subtracting
                        // clsDiscountAmount.
                        clsPayableAmt = clsitemTotal + clstaxAmount;
                        txtTotalPayable.Text = (clsitemTotal + clstaxAmount).ToString("N2") + " " + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].currency;
                        mypayments.payableTotal = txtTotalPayable.Text;
                        mypayments.amountPayable = clsitemTotal + clstaxAmount;
                    }
                    else
                    {
                        // Without tax, the payable amount and its text come straight from the item
                        // total.
                        clsPayableAmt = clsitemTotal;
                        txtTotalPayable.Text = clsitemTotal.ToString("N2") + " " + SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].currency;
                        mypayments.payableTotal = txtTotalPayable.Text;
                        mypayments.amountPayable = clsitemTotal;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override void OnBackPressed()
        {
            // The base call finishes this activity; ExpiredPage is then started. Unlike the
            // toolbar arrow, this happens even when the coupon panel is open.
            base.OnBackPressed();
            Intent intent = new Intent(this, typeof(ExpiredPage));
            Finish();
            StartActivity(intent);
        }
    }
}
