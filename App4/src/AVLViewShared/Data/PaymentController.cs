/*
 * Runs a card payment for one subscription renewal against a remote payment service, reading the
 * subscription chosen by renewIndex in gSubscriptions and the user details in currentUser.
 * setStripePayment is the entry point: it attaches the card token to an existing customer or
 * creates a new customer, then calls chargeCardSubscription. chargeCardSubscription builds the
 * user and payment objects, posts them through renewSubscription and reads the returned status.
 * The shared static invoicePath carries any invoice location from the last successful charge back
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using App4.AVLViewShared.Model;
using App4.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static App4.AVLViewShared.Data.mypayments;
using static App4.AVLViewShared.Data.SharedUtilityFunctions;

namespace App4.AVLViewShared.Data
{
    public class PaymentController
    {
        /// <summary>
        /// Cleared at the start of every chargeCardSubscription call and set only when the status
        /// has the form "S~path", so it reflects the most recent charge.
        /// </summary>
        public static string invoicePath = "";
        /// <summary>
        /// Yields null when the call fails or the body is blank, and an empty list when any
        /// exception is thrown.
        /// </summary>
        public async Task<List<Card>> getCards(String customerId)
        {
            try
            {
                List<Card> customer = null;
                HttpResponseMessage response = await serviceCalls.getStripeServiceData("getCustomer?customerId=" + customerId+"&dbUrl=1","");
                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadAsStringAsync();

                    if (!data.Trim().Equals(""))
                    {
                        // The body is a bare JSON array, so it is wrapped in an object to be read
                        // as the "data" property and then serialized again for the typed
                        // deserialize.
                        data = "{\"status\":200,\"data\":" + data + "}";
                        JObject resp = JObject.Parse(data);
                        var respdata = JsonConvert.SerializeObject(resp["data"]);
                        customer = (List<Card>)JsonConvert.DeserializeObject(respdata, typeof(List<Card>));
                    }
                }
                return customer;
            } catch(Exception e)
            {
                return new List<Card>();
            }
        }

        /// <summary>
        /// Returns true when the renewal status contains an "S"; invoicePath is updated as a side
        /// effect, so read it only after this completes.
        /// </summary>
        public async static Task<bool> chargeCardSubscription(String token, String cardId)
        {
            invoicePath = "";
            Payment payObj = getPaymentObject(cardId,token);
            StripeUser userObj = getUserObject();
            String renewer = await new PaymentController().renewSubscription(payObj, userObj);
            renewer = renewer.Trim();
            
            // The test is a substring match: "S" and "S~x" both count as success, while the "E"
            // failure marker and the "null" text from a missing status do not.
            if (renewer.Contains("S"))
            {
                if (renewer.Contains("S~"))
                {
                    String[] data = renewer.Split('~');
                    // Only an exact two-part split is used: "S~inv" sets invoicePath to "inv",
                    // while "S~a~b" leaves it empty but still returns true.
                    if (data.Length == 2)
                    {
                        invoicePath = data[1].Trim();
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the renewStatus value, a string status without its JSON quotes; "E"
        /// is returned on failure, a blank body or an exception.
        /// </summary>
        private async Task<String> renewSubscription(Payment payment, StripeUser user)
        {
            try
            {
                JObject renewResult = null;
                // Stays "E" unless a non-blank success body is parsed.
                String responsemsg = "E";
                Dictionary<string, Object> pamentDetails = new Dictionary<string, Object>();
                pamentDetails.Add("user", user);
                pamentDetails.Add("payment", payment);
                string parameters = JsonConvert.SerializeObject(pamentDetails);

                HttpResponseMessage response = await serviceCalls.postStripeServiceData("renewSubscription",
                        "", parameters);

                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadAsStringAsync();

                    if (!data.Trim().Equals(""))
                    {
                        renewResult = JObject.Parse(data);
                        JToken status = renewResult["renewStatus"];
                        // A non-string renewStatus is serialized, so a missing key gives "null"
                        // and a number 1 gives "1"; neither contains "S".
                        responsemsg = (status != null && status.Type == JTokenType.String) ? (string)status : JsonConvert.SerializeObject(status);
                    }
                }
                return responsemsg.Trim();
            }
            catch (Exception e)
            {
                return "E";
            }
        }
        
        /// <summary>
        /// Builds the user from currentUser, using uname in place of an email that is null or the
        /// literal text "null", and in place of an fname that is null, "null" or empty.
        /// </summary>
        private static StripeUser getUserObject()
        {
            StripeUser user = new StripeUser();

            user.dburl = currentUser.dburl;
            user.emailId =  currentUser.email;
            if (user.emailId == null || user.emailId.Equals("null"))
            {
                user.emailId = currentUser.uname;
            }
            user.username = currentUser.uname;
            user.fname = currentUser.fname;
            if (user.fname == null || user.fname.Equals("null") || user.fname.Equals(""))
            {
                user.fname = currentUser.uname;
            }
            user.userId = currentUser.userId;
            user.cntryid = currentUser.cntryid;

            return user;
        }

        /// <summary>
        /// Copies the subscription at renewIndex together with the shared rate, rateId, convFactor
        /// and discountbyCoupon values; this throws if renewIndex is outside gSubscriptions.
        /// </summary>
        private static Payment getPaymentObject(string cardId, string token)
        {
            Payment payment = new Payment();

            payment.customerId = gSubscriptions[renewIndex].stripeId;
            payment.cardId = cardId;

            payment.stripeCardToken = token;

            // The numeric ids are converted only when they are non-null, so a missing id keeps the
            // Payment default rather than failing Convert.ToInt64.
            if(gSubscriptions[renewIndex].servicePlanId!=null)
                 payment.planId = Convert.ToInt64(gSubscriptions[renewIndex].servicePlanId);

            payment.plan = gSubscriptions[renewIndex].plan;
            payment.quantity = gSubscriptions[renewIndex].qty;

            payment.rateId = (int)rateId;
            payment.rate = rate;
            payment.currencyCode = gSubscriptions[renewIndex].currency;
            
            if(gSubscriptions[renewIndex].countryId!=null)
                payment.countryId = Convert.ToInt64(gSubscriptions[renewIndex].countryId);
            // The charged amount is the same shared rate value that is sent as rate.
            payment.amount = rate;
            payment.conversionFactor = convFactor;

            if(gSubscriptions[renewIndex].subscriptionId!=null)
                 payment.subscriptionId = Convert.ToInt64(gSubscriptions[renewIndex].subscriptionId);
            if(gSubscriptions[renewIndex].serviceId!=null)
                 payment.serviceId = Convert.ToInt64(gSubscriptions[renewIndex].serviceId);

            payment.endDate = getFormattedEndDate(gSubscriptions[renewIndex].endDt);
            payment.countryName = gSubscriptions[renewIndex].country;
            payment.current_quantity = gSubscriptions[renewIndex].qty;
            payment.trialEnd = getTrialEnd(gSubscriptions[renewIndex].endDt);
            // Concatenating with an empty string turns product_id into text, and a null value
            // becomes "".
            payment.productId = gSubscriptions[renewIndex].product_id+"";
            payment.discount = discountbyCoupon;
            payment.taxPercent = gSubscriptions[renewIndex].tax_percent;

            return payment;
        }

        /// <summary>
        /// Converts a day/month/year string to year-month-day; null or malformed input returns "".
        /// </summary>
        private static String getFormattedEndDate(string enddt)
        {
            try
            {
                DateTime endt = DateTime.ParseExact(enddt, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                return endt.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            } catch(Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the end date as Unix seconds only when it lies 1 to 7 whole days ahead, and 0
        /// otherwise or on a parse failure.
        /// </summary>
        private static long getTrialEnd(string enddt)
        {
            try
            {
                DateTime now = DateTime.Now;
                DateTime endt = DateTime.ParseExact(enddt, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                TimeSpan ts = endt - now;
                // Days truncates. The end date parses to midnight, so a midnight three days and a
                // few hours away gives 3 and produces a timestamp, while one half a day away gives
                // 0 and yields 0.
                int days = ts.Days;

                long value = 0;
                if (days > 0 && days <= 7)
                {
                    // The ticks since the Unix epoch divided by TicksPerSecond give whole seconds;
                    // no time-zone conversion is applied to the parsed date.
                    value = (endt.Ticks - (new DateTime(1970, 1, 1)).Ticks) / TimeSpan.TicksPerSecond;
                }
                return value;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns false at once for an empty token. Otherwise it takes the existing-customer path
        /// when the subscription already has a stripeId, or the new-customer path when it does not.
        /// </summary>
        public async static Task<bool> setStripePayment(String token)
        {
            if (token.Equals(""))
            {
                return false;
            }
            if (gSubscriptions[renewIndex].stripeId != null)
            {
                // For an existing customer, the token is first turned into a card on that
                // customer, and that card's id is what gets charged.
                Card cardObj = await new PaymentController().createCardForExistingCust(gSubscriptions[renewIndex].stripeId, token);
                if (cardObj != null)
                {
                    if (await chargeCardSubscription(token, cardObj.id))
                    {
                        return true;
                    } else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                var email = currentUser.email;
                if (email == null || email.Equals("null"))
                {
                    email = currentUser.uname;
                }
                var description = currentUser.fname;
                if (description == null || description.Equals("null") || description.Equals(""))
                {
                    description = currentUser.uname;
                }
                Customer customerObj =  await new PaymentController().createCustomer(token, email, description);
                if (customerObj != null)
                {
                    // Storing the new customer id on the subscription makes a later retry take the
                    // existing-customer branch.
                    gSubscriptions[renewIndex].stripeId = customerObj.id;
                    // A newly created customer is charged through its default_source, which
                    // createCustomer reads from the second field of the response.
                    if (await chargeCardSubscription(token, customerObj.default_source))
                    {
                        return true;
                    } else
                    {
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        // Clears the stored customer id so the next attempt creates a customer
                        // again.
                        gSubscriptions[renewIndex].stripeId = null;
                        await removeCustomer(customerObj.id);
                    } catch(Exception e) { }
                    return false;
                }
            }
        }

        /// <summary>
        /// The card token is posted as the request body, and the card is read from the response's
        /// "card" property; a failed call or blank body gives null, as does any exception.
        /// </summary>
        public async Task<Card> createCardForExistingCust(String customerId, string cardToken)
        {
            try
            {
                Card card = null;
                HttpResponseMessage response = await serviceCalls.postStripeServiceData("createCardForExistingCust?customerId=" + customerId,
                        "", cardToken);

                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadAsStringAsync();

                    if (!data.Trim().Equals(""))
                    {
                        JObject respondJo = JObject.Parse(data);
                        var resp = JsonConvert.SerializeObject(respondJo["card"]);

                        card = (Card)JsonConvert.DeserializeObject(resp, typeof(Card));

                    }
                }

                return card;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<Customer> createCustomer(string token, string email, string description)
        {
            try
            {
                Customer customer = null;

                // Email and description are URL-escaped, and nulls become empty strings, so they
                // fit safely in the query.
                HttpResponseMessage response = await serviceCalls.postStripeServiceData("createCustomer?email=" + Uri.EscapeDataString(email ?? "") + "&description=" + Uri.EscapeDataString(description ?? ""),
                        "", token);
                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadAsStringAsync();

                    customer = new Customer();
                    // The body is expected as "id~source". A body without "~" makes res[1] throw,
                    // and the catch then returns null.
                    String[] res = data.Split('~');
                    customer.id = res[0];
                    customer.default_source = res[1];
                }

                return customer;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the trimmed response text on success, "E" on a non-success status, and null when
        /// an exception is thrown.
        /// </summary>
        public async static Task<string> removeCustomer(String customerId)
        {
            try
            {
                string result = "E";
                HttpResponseMessage response = await serviceCalls.postStripeServiceData("deleteCustomer?customerId=" + customerId,
                        "", "");

                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }

                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
