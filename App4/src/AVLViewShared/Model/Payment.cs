/*
 * Groups the fields of one subscription payment: customer, plan and rate ids, card references,
 * amount, discount and tax percentages, currency and country names, and status strings. The class
 * has no methods or logic. It is internal, so only code in the same assembly can use it.
 */
namespace App4.AVLViewShared.Model
{
    class Payment
    {
        public string customerId { get; set; }
        public long subscriptionId { get; set; }
        public long serviceId { get; set; }
        public long planId { get; set; }
        public string stripePlanId { get; set; }
        public string plan { get; set; }
        public string endDate { get; set; }
        public double rate { get; set; }
        public string cardId { get; set; }
        public string stripetxnId { get; set; }
        public string status { get; set; }
        /// <summary>
        /// conversionFactor is a long here, while PeriodicRate keeps its conversionfactor as an
        /// int.
        /// </summary>
        public long conversionFactor { get; set; }
        public int rateId { get; set; }
        public string eventId { get; set; }
        public long trialEnd { get; set; }
        public double discount { get; set; }
        public double taxPercent { get; set; }
        public string productId { get; set; }
        public string coupon { get; set; }
        public long countryId { get; set; }
        public double amount { get; set; }
        /// <summary>
        /// A separate string from cardId; setting one does not change the other.
        /// </summary>
        public string stripeCardToken { get; set; }
        public string currencyCode { get; set; }
        public string countryName { get; set; }
        public string productName { get; set; }
        public string productDesc { get; set; }
        public string taxTypeDesc { get; set; }
        public string validSubscription { get; set; }
        public string subscriptionExpired { get; set; }
        /// <summary>
        /// A long kept apart from the int quantity field; nothing here keeps the two in step.
        /// </summary>
        public long current_quantity { get; set; }
        public string card { get; set; }
        public string personCount { get; set; }
        public string personIds { get; set; }
        public int quantity { get; set; }

    }
}
