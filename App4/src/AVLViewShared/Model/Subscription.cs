/*
 * Represents a plan line with quantity, unit rate, currency, tax and discount fields, and builds
 * the strings shown for expiry, quantity, tax and amounts. Five read-only properties forward to
 * private helpers. Public methods take a rate or total from the caller to produce item totals, tax
 * and label text. Amounts are qty times rate, and tax is added only when tax_percent is above
 * zero. All text except the amounts uses Android string resources, so an application context must
 * exist.
 */
using System;
using System.Globalization;

namespace App4.AVLViewShared.Model
{
    public class Subscription
    {
        public bool selected { get; set; }
        public string plan { get; set; }
        public string servicePlanId { get; set; }
        public string countryId { get; set; }
        public string serviceId { get; set; }
        public string country { get; set; }
        public string endDt { get; set; }
        public int qty { get; set; }
        public double rate { get; set; }
        public string currency { get; set; }
        public string stripeId { get; set; }
        public string subscriptionId { get; set; }
        public double convFactor { get; set; }
        public string expStatus { get; set; }
        public string prefered_plan { get; set; }
        public string product_id { get; set; }
        public string client_pref_payment_plan_id { get; set; }
        public double discount_percent { get; set; }
        public double discount_amount { get; set; }
        public double tax_percent { get; set; }
        public double parent_user_id { get; set; }



        public string displayDt
        {
            get
            {
                return getDisplayDate();
            }
        }

        public string displayQty
        {
            get
            {
                return getDisplayQty();
            }
        }

        public string taxText
        {
            get
            {
                return getTaxText();
            }
        }

        public string displayQtyInvoice
        {
            get
            {
                return getDisplayQtyInvoice();
            }
        }

        public string displayAmt
        {
            get
            {
                return getDisplayAmt();
            }
        }

        private string getDisplayDate()
        {
            var dtExp = this.endDt;
            // A null endDt is kept and concatenates as empty. Otherwise it must match "yyyy-MM-dd
            // HH:mm:ss" exactly, or ParseExact throws, and nothing here catches that. A match is
            // rewritten as day, three-letter month and four-digit year in the invariant culture.
            if (this.endDt != null)
            {
                var dt1 = DateTime.ParseExact(this.endDt, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                dtExp = dt1.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
            }

            // expStatus must be non-null because Equals is called on it; only the exact "Y" picks
            // expired_on, and every other value picks expiry_on.
            if (this.expStatus.Equals("Y"))
            {
                return Android.App.Application.Context.GetString(Resource.String.expired_on) + " " + dtExp;
            }
            else
            {
                return Android.App.Application.Context.GetString(Resource.String.expiry_on) + " " + dtExp;
            }
        }

        private string getDisplayQty()
        {
            var total = this.qty * this.rate;
            try
            {
                double tx = 0;
                if (this.tax_percent > 0)
                {
                    tx = total * tax_percent / 100;
                    total = total + tx;
                }

            }
            catch (Exception ex)
            {

            }
            // Shows only the count and a vehicle word, with no space between them. qty 0 or 1 uses
            // the Vehicle resource, and qty 2 or more uses Vehicles, so qty 3 gives "(3" plus
            // Vehicles plus ")".
            return "(" + this.qty.ToString() + (this.qty>1? Android.App.Application.Context.GetString(Resource.String.Vehicles) : Android.App.Application.Context.GetString(Resource.String.Vehicle)) + ")";
        }

        /// <summary>
        /// Takes the payable total from the caller instead of computing it. qty 3, rate 10,
        /// currency "USD" and totalPayable 27 give "(3 " plus Vehicles plus " X 10 USD) 27 USD".
        /// </summary>
        public string getDisplayQtyDiscount(double totalPayable)
        {
            return "(" + this.qty.ToString() + " "+ Android.App.Application.Context.GetString(Resource.String.Vehicles)+" X " + this.rate.ToString() + " " + this.currency + ") " + totalPayable.ToString() + " " + this.currency;
        }

        /// <summary>
        /// Tax is _total times tax_percent over 100, and 0 when tax_percent is zero or negative.
        /// _total 200 at 5 percent gives taxo 10 and taxString "10.00 USD", formatted with N2 in
        /// the current culture.
        /// </summary>
        public void getTax(double _total, out double taxo, out string taxString)
        {
            double tx = 0;
            taxo = 0;
            try
            {
                if (this.tax_percent > 0)
                {
                    tx = _total * tax_percent / 100;
                    taxo = tx;
                }
                else
                {
                    taxo = 0;
                }

            }
            catch (Exception ex)
            {

            }
            taxString = tx.ToString("N2") + " " + this.currency;
        }

        private string getTaxText()
        {
            // Returns the Tax resource only for a positive tax_percent, so a caller can hide the
            // label when the result is empty.
            if (this.tax_percent > 0)
            {
                return Android.App.Application.Context.GetString(Resource.String.Tax);
            }
            else
            {
                return "";
            }
        }


        private string getDisplayQtyInvoice()
        {
            var total = this.qty * this.rate;
            double tx = 0;
            double grossRate = this.rate;
            try
            {
                if (this.tax_percent > 0)
                {
                    tx = total * tax_percent / 100;
                    total = total + tx;
                }
                // tx is reassigned here to the per-unit tax, so after this point it no longer
                // holds the line-total tax.
                if (this.tax_percent > 0)
                {
                    tx = this.rate * tax_percent / 100;
                    grossRate = grossRate + tx;
                }
            }
            catch (Exception ex)
            {

            }
            // The unit price shown is the rate grossed up by tax. Rate 10 at 5 percent gives 10.5,
            // so qty 3 reads "3 " plus Vehicles plus " X 10.5 USD".
            return this.qty.ToString() + " " + Android.App.Application.Context.GetString(Resource.String.Vehicles) + " X " + grossRate.ToString() + " " + this.currency ;
        }

        /// <summary>
        /// Public overload that takes the rate from the caller and adds no tax. qty 2 and _rate 15
        /// with "EUR" give "(2 " plus Vehicles plus " X 15 EUR) 30 EUR".
        /// </summary>
        public string getDisplayQty(double _rate)
        {

            var total = this.qty * _rate;
            return "(" + this.qty.ToString() + " " + Android.App.Application.Context.GetString(Resource.String.Vehicles)+" X " + _rate.ToString() + " " + this.currency + ") " + total.ToString() + " " + this.currency;

        }

        /// <summary>
        /// Returns the pre-tax line total both as a number and as N2 text with currency, so qty 4
        /// and _rate 2.5 give 10 and "10.00 EUR".
        /// </summary>
        public void getItemTotal(double _rate, out double itemTotal, out string itemTotalString)
        {

            var total = this.qty * _rate;
            itemTotal = total;
            Java.Text.DecimalFormat df = new Java.Text.DecimalFormat("0.##");
            itemTotalString = total.ToString("N2") + " " + this.currency;

        }

        /// <summary>
        /// Returns the same product as getItemTotal, with no formatting or tax.
        /// </summary>
        public double getTotal(double _rate)
        {

            var total = this.qty * _rate;
            return total;
        }

        /// <summary>
        /// Returns qty times rate plus tax on that product. qty 3, rate 10 and tax_percent 5 give
        /// 31.5 followed by the currency, in default double formatting.
        /// </summary>
        private string getDisplayAmt()
        {
            var total = this.qty * this.rate;
            double tx = 0;
            double grossRate = this.rate;
            try
            {
                if (this.tax_percent > 0)
                {
                    tx = total * tax_percent / 100;
                    total = total + tx;
                }
                if (this.tax_percent > 0)
                {
                    tx = this.rate * tax_percent / 100;
                    grossRate = grossRate + tx;
                }
            }
            catch (Exception ex)
            {

            }
            return total.ToString() + " " + this.currency;
        }
    }
}
