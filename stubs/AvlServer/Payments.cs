// Part of the stand-in for the tracking web service: subscriptions, rates, coupons, cards and payments (always declined).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;

namespace AvlServer
{
    static class Payments
    {
        public static void Map(WebApplication app)
        {
            app.On("/getAllExpirySubscriptions", r => new JsonObject
            {
                ["subscriptions"] = new JsonArray(Subscriptions(r.Store, r.User).Where(s => (string)s["expStatus"] == "Y").ToArray<JsonNode>()),
                ["hasvalidsubscription"] = Subscriptions(r.Store, r.User).Any(s => (string)s["expStatus"] == "N") ? "Y" : "N",
            });
            app.On("/mobile_getRateDetails_v1", r =>
            {
                var s = Sub(r, r.Q("subid"));
                return s == null ? null : new JsonArray(r.Store.All("rates")
                    .Where(x => (string)x["servicePlanId"] == (string)s["servicePlanId"] && (string)x["countryId"] == (string)s["countryId"])
                    .Select(x => (JsonNode)new JsonObject { ["id"] = (int)x["id"], ["period"] = (string)x["period"], ["rate"] = (double)x["rate"], ["conversionfactor"] = (int)x["conversionfactor"] })
                    .ToArray());
            });
            app.On("/user/getCouponDetailsByCodeForMobile", r =>
            {
                var c = r.Store.All("coupons").FirstOrDefault(x => string.Equals((string)x["code"], r.Q("couponCode").Trim(), StringComparison.OrdinalIgnoreCase));
                return new { result = c != null && Store.At(c, "end") >= DateTime.Today ? "S~" + c["discount"] : "E" };
            });
            app.On("/getVehicleListBySubscriptionIdForMobile", r =>
            {
                var s = Subscriptions(r.Store, r.User).FirstOrDefault(x => (string)x["subscriptionId"] == r.Q("subscriptionCode"));
                if (s == null) return null;
                return new
                {
                    vehicles = r.Store.All("vehicles").Where(v => (string)v["subscriptionId"] == (string)s["subscriptionId"]).Select(v => new
                    {
                        vehicle_id = (long)v["vehicleID"], vehicleName = (string)v["vehicleName"], plate = (string)v["plateNumber"], plateNumber = (string)v["plateNumber"],
                        imei = (string)v["imei"], statusValue = (string)s["expStatus"] == "Y" ? "Expired" : "Active", lastUpdateStr = Vehicles.Seen(v),
                        // This list's codes: "M" moving, "I" idle, "S" stopped, "R" disconnected.
                        status = Vehicles.Status(v) switch { "S" => "I", "R" => "S", "I" => "R", _ => "M" },
                    }),
                };
            });

            // Stripe side (no base URL in the client code): served under /stripe/.
            app.On("/stripe/getCustomer", r => new JsonArray(Cards(r, r.Q("customerId")).Select(c =>
            {
                var o = (JsonObject)c.DeepClone();
                o["selected"] = false;
                return (JsonNode)o;
            }).ToArray()));
            app.On("/stripe/renewSubscription", r =>
            {
                var p = JsonNode.Parse(r.Body)?["payment"];
                Declined(r, p?["subscriptionId"]?.ToString());
                return new { renewStatus = "E" };
            }, method: "POST");
            app.On("/stripe/doPaymentProcessStripe", r =>
            {
                var id = (string)JsonNode.Parse(r.Body == "" ? "{}" : r.Body)["subscriptionId"];
                if (r.Store.PaymentsAccepted && Sub(r, id) != null)
                {
                    r.Store.MarkPaid(id);
                    return new { status = "S", chargeStatus = "succeeded", renewStatus = "S", invoiceStatus = "invoice_" + id + ".pdf" };
                }
                Declined(r, id);
                return new { status = "E", chargeStatus = "failed", renewStatus = "E", invoiceStatus = "" };
            }, method: "POST");
            // The InstaMojo page the app's WebView posts a StripePayment to (userDet = pvtToken).
            app.On("/instamojo", r =>
            {
                var p = JsonNode.Parse(r.Body == "" ? "{}" : r.Body);
                var s = r.Store.SessionOf((string)p["userDet"]);
                if (s == null) return null;
                Declined(new Req(r.Http, r.Store, s, r.Body), (string)p["subscriptionId"]);
                return Microsoft.AspNetCore.Http.Results.Content("<html><body><p>Payment not completed.</p></body></html>", "text/html");
            }, auth: false, method: "POST");
            app.On("/stripe/createCardForExistingCust", r => new { card = (object)null, error = "card_declined" }, method: "POST");
            app.On("/stripe/createCustomer", r => "E", method: "POST");
            app.On("/stripe/deleteCustomer", r =>
            {
                var cards = r.Store.Data["cards"].AsArray();
                foreach (var c in Cards(r, r.Q("customerId")).ToList()) cards.Remove(c);
                foreach (var s in r.User["subscriptions"].AsArray().Where(s => (string)s["stripeId"] == r.Q("customerId"))) s["stripeId"] = null;
                return "S";
            }, method: "POST");
        }

        /// <summary>The Subscription models of a user, countryId as the country's two-letter code the
        /// screens compare. The stand-in takes no payment, so every subscription is expired unless a test
        /// marked it paid (Store.MarkPaid).</summary>
        public static List<JsonObject> Subscriptions(Store store, JsonObject user) => user["subscriptions"].AsArray().Select(x =>
        {
            var s = (JsonObject)x.DeepClone();
            s["countryId"] = (string)store.All("countries").FirstOrDefault(c => c["countryId"].ToString() == (string)s["countryId"])?["countryCodeAlpha2"];
            bool paid = (bool?)s["paid"] == true;
            s["endDt"] = Store.Fmt(Store.At(s, "end"), "yyyy-MM-dd HH:mm:ss");
            s["expStatus"] = paid ? "N" : "Y";
            s["selected"] = false;
            s.Remove("end");
            s.Remove("paid");
            return s;
        }).ToList();

        static JsonNode Sub(Req r, string id) => r.User["subscriptions"].AsArray().FirstOrDefault(s => (string)s["subscriptionId"] == id?.Trim());

        /// <summary>Cards of a Stripe customer that belongs to the signed-in user.</summary>
        static IEnumerable<JsonNode> Cards(Req r, string customerId) =>
            r.User["subscriptions"].AsArray().Any(s => (string)s["stripeId"] == customerId && customerId != "")
                ? r.Store.Data["cards"].AsArray().Where(c => (string)c["customer"] == customerId) : Enumerable.Empty<JsonNode>();

        static void Declined(Req r, string subscriptionId) => r.Store.Data["payments"].AsArray().Add(new JsonObject
        {
            ["user"] = (string)r.User["user"]["uname"], ["subscriptionId"] = subscriptionId, ["status"] = "declined", ["at"] = Store.Iso(DateTime.Now),
        });
    }
}
