using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.CyteZoShared.Service;
using App4.Services;
using App4.Utils;

namespace App4.AVLViewShared.Service
{
    /// <summary>
    /// Subscription and payment calls of the signed-in user.
    /// </summary>
    public static class AVLViewPaymentAPI
    {
        /// <summary>
        /// The invoice named by the last card payment's reply ("invoiceStatus").
        /// </summary>
        public static string invoicePath = "";

        /// <summary>
        /// The saved cards of a Stripe customer (PaymentController.getCards).
        /// </summary>
        public static Task<List<Card>> getCards(string stripeCustomerId)
        {
            return new PaymentController().getCards(stripeCustomerId);
        }

        /// <summary>
        /// Pays the renewal of the subscription at mypayments.renewIndex with a new card's token or a
        /// saved card, and the billing details; the reply's keys are "status", "chargeStatus",
        /// "renewStatus" and "invoiceStatus". Null when the call fails.
        /// </summary>
        public static async Task<Dictionary<string, object>> doPaymentProcessStripe(Stripe.Token token, Card card)
        {
            try
            {
                StripePayment payment = CyteZoPaymentAPI.getInstaPaymentObject();
                payment.stripeToken = token?.Id;
                payment.stripeCardId = card?.id;
                payment.cardHolderName = mypayments.bill_fname;
                payment.addressLine1 = mypayments.bill_addr;
                payment.city = mypayments.bill_city;
                payment.state = mypayments.bill_state;
                payment.stripeCountry = mypayments.bill_country;
                payment.discountAmount = Convert.ToInt64(SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].discount_amount);
                payment.userDet = SharedUtilityFunctions.pvtToken;
                HttpResponseMessage response = await serviceCalls.postStripeServiceData("doPaymentProcessStripe", "", JsonConvert.SerializeObject(payment));
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                string resultstr = await response.Content.ReadAsStringAsync();
                return resultstr.Trim().Equals("") ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(resultstr);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The user's subscriptions that have expired or are about to, under "subscriptions" (a JSON
        /// array), and "hasvalidsubscription". Null when the call fails.
        /// </summary>
        public static async Task<Dictionary<string, object>> getAllExpirySubscriptions()
        {
            HttpClient httpClient = null;
            try
            {
                Dictionary<string, object> resultMap = null;
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("getAllExpirySubscriptions?lang={0}", SharedUtilityFunctions.lang));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                HttpResponseMessage response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultstr = await response.Content.ReadAsStringAsync();
                    if (!resultstr.Trim().Equals(""))
                    {
                        resultstr = "{\"status\":200,\"data\":" + resultstr + "}";
                        string str = JsonConvert.SerializeObject(JObject.Parse(resultstr)["data"]);
                        resultMap = (Dictionary<string, object>)JsonConvert.DeserializeObject(str, typeof(Dictionary<string, object>));
                    }
                }
                return resultMap;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                httpClient?.Dispose();
            }
        }
    }
}
