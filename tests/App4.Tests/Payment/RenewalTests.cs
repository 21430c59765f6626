// Tests of the tracking app's subscription renewal and payment screens, run on the device stand-in against the service stand-in.
using System;
using System.Linq;
using System.Text;
using Android.StandIn;
using Android.Webkit;
using App4.AVLViewShared.Data;
using App4.Screens;
using App4.Tests.Tracking;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App4.Tests.Payment
{
    public class RenewalTests : TrackingTest
    {
        /// <summary>Signs in as demo and renews a subscription: row 0 is "Pro" in India, row 1 "Lite" in the US.</summary>
        void Renew(int row)
        {
            SignInDemo();
            Row(Resource.Id.listViewExpired, row);
            Click(Resource.Id.btnSubRenew);
            WaitFor<DisCoupon>();
        }

        /// <summary>Signs in as demo through the password screen, ending on the expired-subscription page.</summary>
        static void SignInDemo()
        {
            Start<LoginPassword>(("EXTRA_USER_NAME", "demo"));
            Type(Resource.Id.edt_password, "demo123");
            Click(Resource.Id.btnConfirm);
            WaitFor<ExpiredPage>();
        }

        /// <summary>Renews the US subscription up to the card screens, with the billing details filled in.</summary>
        void ToCards(bool savedCards)
        {
            // With the saved cards cleared, the billing step leads to the new-card screen
            // ExpiredPage3; with them kept, it leads to ExpiredPage3Card, as
            // BillingDetailsAreRequiredThenCardsFollow shows.
            if (!savedCards) Store.Data["cards"].AsArray().Clear();
            Renew(1);
            Click(Resource.Id.btn_pay_now);
            WaitFor<ExpiredPage2>();
            // Waits until no dialog is showing before typing into the billing fields; the billing
            // test checks the prefilled name only after the same wait.
            Until(() => !Host.Dialogs.Any());
            Type(Resource.Id.edt_bill_fname, "Demo User");
            Type(Resource.Id.edt_bill_addr, "1 Main St");
            Type(Resource.Id.edt_bill_country, "US");
            Click(Resource.Id.btnNext);
        }

        /// <summary>Clicks, types and taps rows straight on the views (the host's verbs let half a second pass each).</summary>
        static void Click(int id)
        {
            // PerformClick returns false when no click listener is attached, so the assert catches
            // a click that did nothing; RunPending then runs the work the click queued.
            Assert.True(Host.Current.FindViewById(id).PerformClick());
            Host.RunPending();
        }

        /// <summary>
        /// Sets the text directly and runs nothing afterwards, so a following Click is what makes
        /// the screen act on it.
        /// </summary>
        static void Type(int id, string text) => ((Android.Widget.TextView)Host.Current.FindViewById(id)).Text = text;

        /// <summary>
        /// Taps the row through the list's item-click path, then runs the queued work so the next
        /// screen or state is in place before the caller goes on.
        /// </summary>
        static void Row(int list, int row)
        {
            ((Android.Widget.ListView)Host.Current.FindViewById(list)).PerformItemClick(row);
            Host.RunPending();
        }

        /// <summary>
        /// Gives the condition five seconds; on failure the message carries the current screen dump
        /// so the test output shows where the app stopped.
        /// </summary>
        static void Until(Func<bool> condition) =>
            Assert.True(Host.RunUntil(condition, TimeSpan.FromSeconds(5)), "showing " + AndroidHost.Program.Show());

        /// <summary>A service that answers every card payment with this reply; the app is pointed at it.</summary>
        static WebApplication PaymentReply(object reply)
        {
            // A new local web service per call, so each test can give a reply of its own without
            // touching the shared service.
            var service = WebApplication.CreateSlimBuilder().Build();
            // Listens on loopback at a port FreePort returns.
            service.Urls.Add("http://127.0.0.1:" + FreePort());
            // Every POST to the payment path gets the same JSON reply, whatever body the app
            // sends.
            service.MapPost("/stripe/doPaymentProcessStripe", () => Results.Json(reply));
            // Blocks the test until the service is listening, so the app's first payment call
            // cannot arrive before it is up.
            System.Threading.Tasks.Task.Run(() => service.StartAsync()).Wait();
            // Points the app at the new service; the caller disposes the returned service with
            // using, which ends it after the test.
            UseService(service.Urls.First());
            return service;
        }

        /// <summary>
        /// The store's recorded payments as JSON; "[]" means no payment reached the store.
        /// </summary>
        string Payments => Store.Data["payments"].ToJsonString();

        [Fact]
        public void ExpiredPageListsSubscriptionsTheirVehiclesAndLogsOut()
        {
            SignInDemo();
            Row(Resource.Id.listViewExpired, 0);
            // Both subscriptions show in the expired list with their plan name and expiry text.
            var screen = AndroidHost.Program.Show();
            Assert.Contains("Pro | Expired on", screen);
            Assert.Contains("Lite | Expired on", screen);
            Click(Resource.Id.TextView_view_vehicles_sub);
            WaitFor<VehicleList_Subscription>();
            Until(() => AndroidHost.Program.Show().Contains("Car 3"));
            Assert.Equal("1001", Text(Resource.Id.txt_sub_code));
            var rows = AndroidHost.Program.Show();
            // Each vehicle state label is followed by a space in the rows, so each state is shown
            // with text after it.
            foreach (var state in new[] { Resource.String.moving, Resource.String.engine_idle, Resource.String.device_disconnected })
                Assert.Contains(S(state) + " ", rows);
            // The moving vehicle's label is not followed by " -".
            Assert.DoesNotContain(S(Resource.String.moving) + " -", rows);
            Assert.Contains(S(Resource.String.last_seen), rows);
            Click(Resource.Id.btn_close);
            WaitFor<ExpiredPage>();
            Click(Resource.Id.txt_logout);
            WaitFor<LoginUserName>();
            // Logging out leaves the stored login as an empty string.
            Assert.Equal("", Prefs.GetString("userinfo", ""));
            // With no subscription to list, the progress dialog does not stay.
            SharedUtilityFunctions.gSubscriptions = new System.Collections.Generic.List<App4.AVLViewShared.Model.Subscription>();
            Start<VehicleList_Subscription>();
            Until(() => !Host.Dialogs.Any(d => d is Android.App.ProgressDialog && d.IsShowing));
        }

        [Fact]
        public void RenewTotalsTheRatesAndAKnownCouponLowersThem()
        {
            Renew(0);
            // Pro in India: 1,500.00 item total plus 270.00 tax (18%) gives 1,770.00.
            Assert.Equal("1,500.00 INR", Text(Resource.Id.txt_itemtotal));
            Assert.Equal("1,770.00 INR", Text(Resource.Id.txt_total_amount));
            Click(Resource.Id.txt_dis_apply);
            Type(Resource.Id.edt_coupon_code, "NOPE");
            Click(Resource.Id.btnApply);
            // An unknown coupon shows the invalid-coupon dialog, which must be dismissed before
            // trying again.
            Assert.Contains(S(Resource.String.invalid_coupon), WaitForDialog());
            Do("dialog OK");
            Click(Resource.Id.txt_dis_apply);
            Type(Resource.Id.edt_coupon_code, "WELCOME10");
            Click(Resource.Id.btnApply);
            // WELCOME10 takes 10% off: 1,500 − 150 = 1,350, taxed at 18% gives 243, so 1,350 + 243
            // = 1,593.00 INR; the item total itself stays 1,500.00.
            Until(() => Text(Resource.Id.txt_total_amount) == "1,593.00 INR");
            Assert.Equal("1,500.00 INR", Text(Resource.Id.txt_itemtotal));
            Assert.Equal("150.00 INR", Text(Resource.Id.txt_item_discount));
            Assert.Equal("243.00 INR", Text(Resource.Id.txt_Tax));
        }

        [Fact]
        public void RemovingACouponRestoresTheUntaxedTotal()
        {
            Renew(1);
            // The US plan has no tax panel, so its total is the item price alone.
            Assert.Equal(Android.Views.ViewStates.Gone, Host.Current.FindViewById(Resource.Id.pnl_Tax).Visibility);
            Click(Resource.Id.txt_dis_apply);
            Type(Resource.Id.edt_coupon_code, "WELCOME10");
            Click(Resource.Id.btnApply);
            // 10% off 9.00 USD gives 8.10; closing the coupon puts back 9.00.
            Until(() => Text(Resource.Id.txt_total_amount) == "8.10 USD");
            Click(Resource.Id.ll_close);
            Assert.Equal("9.00 USD", Text(Resource.Id.txt_total_amount));
        }

        [Fact]
        public void RateListReturnsTheChosenRate()
        {
            Renew(0);
            Click(Resource.Id.txt_change_period);
            WaitFor<RateList>();
            Row(Resource.Id.lvRateList, 1);
            WaitFor<DisCoupon>();
            // The second rate is 15,000.00; with 18% tax (2,700) the total is 17,700.00.
            Assert.Equal("15,000.00 INR", Text(Resource.Id.txt_itemtotal));
            Assert.Equal("17,700.00 INR", Text(Resource.Id.txt_total_amount));
        }

        [Fact]
        public void PayingInIndiaPostsThePaymentToInstaMojo()
        {
            Renew(0);
            Click(Resource.Id.btn_pay_now);
            // Paying in INR opens a web page rather than the card screens; the test takes the
            // single WebView on that screen.
            var web = WaitFor<InstaMojoPage>().ContentView.Tree().OfType<WebView>().Single();
            Assert.EndsWith("/instamojo", web.Url);
            var posted = JObject.Parse(Encoding.UTF8.GetString(web.PostData));
            Assert.Equal("1001", (string)posted["subscriptionId"]);
            // The posted total is 1,770, the whole-number amount shown on the coupon screen.
            Assert.Equal(1770, (long)posted["totalAmount"]);
            Assert.Equal(SharedUtilityFunctions.pvtToken, (string)posted["userDet"]);
            // Nothing is recorded in the store, since this payment goes through the web page.
            Assert.Equal("[]", Payments);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BillingDetailsAreRequiredThenCardsFollow(bool savedCards)
        {
            if (!savedCards) Store.Data["cards"].AsArray().Clear();
            Renew(1);
            Click(Resource.Id.btn_pay_now);
            WaitFor<ExpiredPage2>();
            Until(() => !Host.Dialogs.Any());
            // With saved cards the billing name comes prefilled; without them it starts empty.
            Assert.Equal(savedCards ? "Demo User" : "", Text(Resource.Id.edt_bill_fname));
            // Clearing the name makes Next show the unable-to-pay dialog instead of moving on.
            Type(Resource.Id.edt_bill_fname, "");
            Click(Resource.Id.btnNext);
            Assert.Contains(S(Resource.String.lblUnableToPayment), WaitForDialog());
            Do("dialog OK");
            Type(Resource.Id.edt_bill_fname, "Demo User");
            Type(Resource.Id.edt_bill_addr, "1 Main St");
            Type(Resource.Id.edt_bill_country, "US");
            Click(Resource.Id.btnNext);
            if (!savedCards)
            {
                WaitFor<ExpiredPage3>();
                return;
            }
            WaitFor<ExpiredPage3Card>();
            Assert.Contains("**** **** **** 4242", AndroidHost.Program.Show());
        }

        [Fact]
        public void NewCardIsDeclinedAndTheSubscriptionStaysExpired()
        {
            ToCards(savedCards: false);
            WaitFor<ExpiredPage3>();
            Type(Resource.Id.edt_bill_cardname, "Demo User");
            Type(Resource.Id.edt_bill_cardno, "4242424242424242");
            Type(Resource.Id.edt_bill_month, "12");
            Type(Resource.Id.edt_bill_year, "2030");
            Type(Resource.Id.edt_bill_ccv, "123");
            Click(Resource.Id.btnNext);
            Assert.Contains(S(Resource.String.UnkError), WaitForDialog());
            Do("dialog OK");
            WaitFor<ExpiredPage>();
            // The declined charge is stored against 1002, the US subscription chosen by Renew(1).
            Assert.Contains("\"subscriptionId\":\"1002\",\"status\":\"declined\"", Payments);
            // Both subscriptions still count as expired ("Y") after the decline.
            Assert.Equal(2, SharedUtilityFunctions.gSubscriptions.Count(s => s.expStatus == "Y"));
        }

        [Fact]
        public void SavedCardIsDeclined()
        {
            ToCards(savedCards: true);
            WaitFor<ExpiredPage3Card>();
            Click(Resource.Id.btnNext);
            // A saved card asks for confirmation before charging; only "Yes" sends the payment.
            Assert.Contains(S(Resource.String.lblAccept_RenewProcess), WaitForDialog());
            Do("dialog Yes");
            Assert.Contains(S(Resource.String.msgPaymentFailed), WaitForDialog());
            Assert.Contains("\"subscriptionId\":\"1002\",\"status\":\"declined\"", Payments);
        }

        /// <summary>
        /// Each row breaks one field: month 13 is out of range, "ab" is not a number, the year is
        /// empty, the CVC is empty.
        /// </summary>
        [Theory]
        [InlineData("13", "2030", "123")]
        [InlineData("ab", "2030", "123")]
        [InlineData("12", "", "123")]
        [InlineData("12", "2030", "")]
        public void CardDetailsAreCheckedBeforeAnyPayment(string month, string year, string cvc)
        {
            ToCards(savedCards: false);
            WaitFor<ExpiredPage3>();
            Type(Resource.Id.edt_bill_cardname, "Demo User");
            Type(Resource.Id.edt_bill_cardno, "4242424242424242");
            Type(Resource.Id.edt_bill_month, month);
            Type(Resource.Id.edt_bill_year, year);
            Type(Resource.Id.edt_bill_ccv, cvc);
            Click(Resource.Id.btnNext);
            Assert.Contains(S(Resource.String.errPayment2), WaitForDialog());
            // The check happens in the app: no payment reaches the store.
            Assert.Equal("[]", Payments);
        }

        [Fact]
        public void PaymentTheServiceAcceptsOpensExpiredPage4AndRenews()
        {
            // Makes the store accept the charge; without it the saved card is declined as in
            // SavedCardIsDeclined.
            Store.AcceptPayments();
            ToCards(savedCards: true);
            WaitFor<ExpiredPage3Card>();
            Click(Resource.Id.btnNext);
            Do("dialog Yes");
            WaitFor<ExpiredPage4>();
            Assert.Equal("invoice_1002.pdf", Text(Resource.Id.txtInvoice));
            // Index 1 in the user's stored subscriptions is marked paid after the charge.
            Assert.True((bool)Store.UserByName("demo")["subscriptions"][1]["paid"]);
            Click(Resource.Id.btnContinue);
            WaitFor<ExpiredPage>();
            // Once renewed, only 1001 is left in the expired list.
            Assert.Equal("1001", Assert.Single(SharedUtilityFunctions.gSubscriptions).subscriptionId);
        }

        /// <summary>
        /// status may be "S" or "E4"; the charge must be "succeeded" and renewStatus "S"; any other
        /// value in the rows fails the payment.
        /// </summary>
        [Theory]
        [InlineData("S", "succeeded", "S", true)]
        [InlineData("E4", "succeeded", "S", true)]
        [InlineData("S", "failed", "S", false)]
        [InlineData("S", "succeeded", "E", false)]
        [InlineData("E", "succeeded", "S", false)]
        public void OnlyASucceededChargeAndRenewalCountAsPaid(string status, string charge, string renew, bool paid)
        {
            ToCards(savedCards: true);
            WaitFor<ExpiredPage3Card>();
            // The reply service is started after reaching the card screen and before Next, so the
            // payment request goes to it.
            using var reply = PaymentReply(new { status, chargeStatus = charge, renewStatus = renew, invoiceStatus = "" });
            Click(Resource.Id.btnNext);
            Do("dialog Yes");
            if (paid) WaitFor<ExpiredPage4>();
            else Assert.Contains(S(Resource.String.msgPaymentFailed), WaitForDialog());
        }
    }
}
