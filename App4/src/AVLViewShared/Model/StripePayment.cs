/*
 * Holds the data for one card payment: customer, card and subscription ids, token, cardholder and
 * billing address, contact numbers, quantity and rate, discount, tax and totals, and fields for
 * the payment URL, source and gateway errors. All numeric members are Int64, so no fractional
 * value can be stored unless it is first scaled into whole units.
 */
using System;

namespace App4.AVLViewShared.Model
{
    public class StripePayment
    {
        #region Properties

        #region StripePaymentProperties

        public string paymentDescription { get; set; }

        public string stripeCustomerId { get; set; }

        public string cardHolderName { get; set; }

        public string subscriptionId { get; set; }

        /// <summary>
        /// A whole number, so a rate such as 12.5 percent cannot be stored as it stands.
        /// </summary>
        public Int64 discountPercent { get; set; }

        public Int64 discountAmount { get; set; }

        public string stripeCardId { get; set; }

        public string addressLine1 { get; set; }

        public string addressLine2 { get; set; }

        public string stripeToken { get; set; }

        public Int64 totalAmount { get; set; }

        public string firstName { get; set; }

        public string currency { get; set; }

        public string lastName { get; set; }

        /// <summary>
        /// Whole-number factor; nothing in this class applies it to the amounts.
        /// </summary>
        public Int64 convFactor { get; set; }

        public Int64 taxPercent { get; set; }

        public Int64 taxAmount { get; set; }

        public string country { get; set; }

        public Int64 subTotal { get; set; }

        public string email { get; set; }

        public string state { get; set; }

        public string city { get; set; }

        public Int64 amount { get; set; }

        public Int64 rate { get; set; }

        public Int64 qty { get; set; }

        /// <summary>
        /// Stored as a number, so leading zeros are dropped, for example 01234 becomes 1234, and
        /// postcodes containing letters cannot be held.
        /// </summary>
        public Int64 zip { get; set; }

        /// <summary>
        /// The dialing code is kept apart from mob, and both are numeric, so neither can hold a
        /// leading plus sign or zeros.
        /// </summary>
        public Int64 isd { get; set; }

        public Int64 mob { get; set; }

        public Int64 callBackUrl { get; set; }

        public string stripeCountry { get; set; }

        public string endDate { get; set; }

        public string countryName { get; set; }

        public string paymentUrl { get; set; }

        public string userDet { get; set; }

        public string paymentSource { get; set; }

        public string pgErrors { get; set; }

        #endregion StripePaymentProperties

        #endregion Properties
    }
}
