using System;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;

namespace App4.CyteZoShared.Service
{
    /// <summary>
    /// The payment object sent to the payment pages for the subscription being renewed.
    /// </summary>
    public static class CyteZoPaymentAPI
    {
        /// <summary>
        /// The subscription at mypayments.renewIndex with the rate and total DisCoupon worked out and the
        /// signed-in user's name; the caller adds userDet and the discount.
        /// </summary>
        public static StripePayment getInstaPaymentObject()
        {
            Subscription sub = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex];
            User user = SharedUtilityFunctions.currentUser;
            return new StripePayment
            {
                subscriptionId = sub.subscriptionId,
                stripeCustomerId = sub.stripeId,
                paymentDescription = sub.plan,
                currency = sub.currency,
                qty = sub.qty,
                rate = Convert.ToInt64(mypayments.rate),
                convFactor = mypayments.convFactor,
                taxPercent = Convert.ToInt64(sub.tax_percent),
                totalAmount = Convert.ToInt64(mypayments.amountPayable),
                country = sub.countryId,
                countryName = sub.country,
                endDate = sub.endDt,
                firstName = user.fname,
                lastName = user.lname,
                email = user.email,
            };
        }
    }
}
