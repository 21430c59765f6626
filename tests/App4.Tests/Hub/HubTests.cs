// Tests of the tracking app's vehicle hub, alerts, plans, country, feedback and push screens, run from the screens on the device stand-in against the service stand-in.
using System;
using System.Linq;
using Android.App;
using Android.StandIn;
using App4.AVLViewShared.Data;
using App4.Screens;
using App4.Tests.Tracking;
using Xunit;

namespace App4.Tests.Hub
{
    /// <summary>
    /// Signs in and drives the vehicle hub, alert, plan, country, feedback and push screens,
    /// checking the text dump of the current screen and what the service store holds.
    /// </summary>
    public class HubTests : TrackingTest
    {
        /// <summary>The app's context comes with its first activity; AboutUs is the plainest.</summary>
        public HubTests() => Start<AboutUs>();

        /// <summary>
        /// The current screen as text, with list rows written as "row N: field | field"; most
        /// checks match against it.
        /// </summary>
        static string Screen => AndroidHost.Program.Show();

        /// <summary>
        /// A date N days back in the picker's format, so Day(1) is yesterday.
        /// </summary>
        static string Day(int daysAgo) => DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd");

        /// <summary>Signs in and opens the vehicle hub with its alert counts loaded.</summary>
        static vehiclelist_alerts OpenHub(string user = "demo", string password = "demo123", string org = "ORG1")
        {
            SignIn(user, password, org);
            Start<vehiclelist_alerts>();
            // Waits up to five seconds for the first row of alert counts, showing the screen text
            // if it never comes.
            Assert.True(Host.RunUntil(() => Screen.Contains("row 0:"), TimeSpan.FromSeconds(5)), Screen);
            return (vehiclelist_alerts)Host.Current;
        }

        [Fact]
        public void HubListsAlertCountsPerDayFiltersAndOpensAVehiclesAlerts()
        {
            OpenHub();
            // Each hub row is name | plate | that day's alert count.
            Assert.Contains("row 0: Truck 1 | KA01AB1234 | 4", Screen);
            Assert.Contains("row 2: Car 3 | KA03EF9012 | 0", Screen);
            // "VAN" matches "Van 2", so the search ignores case.
            Do("search VAN");
            Assert.Contains("row 0: Van 2", Screen);
            Assert.DoesNotContain("row 1:", Screen);
            // An empty search shows every row again.
            Do("search");
            Do("click datePicker");
            Do("date " + Day(1));
            // Choosing yesterday reloads the counts, and Car 3 then has one alert.
            Assert.True(Host.RunUntil(() => Screen.Contains("row 1: Car 3 | KA03EF9012 | 1"), TimeSpan.FromSeconds(5)), Screen);
            Do("row 0");
            WaitFor<Alerts_new>();
            // Opening a row records the vehicle's id in a shared static field.
            Assert.Equal("101", SharedUtilityFunctions.alertCurrentVehicleId);
        }

        [Fact]
        public void DrawerOpensTheAccountScreensAndLogsOut()
        {
            var hub = OpenHub();
            foreach (var (item, screen) in new[] { ("Feedback", typeof(FeedBack)), ("Help", typeof(HelpScreen)), ("About", typeof(AboutUs)) })
            {
                Do("menu " + item);
                Assert.True(Host.RunUntil(() => Host.Current?.GetType() == screen, TimeSpan.FromSeconds(5)), item + ": " + Screen);
                // Each drawer item replaces the hub, so it is started again before the next item.
                Start<vehiclelist_alerts>();
            }
            Do("menu Language");
            Do("dialog Français");
            WaitFor<Dashboard>();
            // Choosing French stores "fr" under the lang preference and opens the dashboard.
            Assert.Equal("fr", Prefs.GetString("lang", ""));
            Start<vehiclelist_alerts>();
            Do("menu Logout");
            WaitFor<LoginUserName>();
            // Logging out empties the stored user info.
            Assert.Equal("", Prefs.GetString("userinfo", ""));
        }

        [Fact]
        public void DrawerShowsSwitchingOnlyWhenThereIsMoreThanOneAccountOrCountry()
        {
            OpenHub();
            // With one account and one country, the drawer offers neither switch.
            Assert.DoesNotContain("[Switch account]", Screen);
            Assert.DoesNotContain("[Switch country]", Screen);
            // The dashboard loads demo's subscription countries (India and the US).
            Start<Launcher>(("REMIND_LATER", "Y"));
            WaitFor<Dashboard>();
            Assert.True(Host.RunUntil(() => Screen.Contains("row 0:"), TimeSpan.FromSeconds(5)), Screen);
            Start<vehiclelist_alerts>();
            Do("menu Switch country");
            WaitFor<CountrySwitcher>();
            // Signs in as a second user, whose login leads to the organization page.
            Start<LoginPassword>(("EXTRA_USER_NAME", "fleet"));
            Do("type edt_password fleet123");
            Do("click btnConfirm");
            WaitFor<OrganizationPage>();
            Start<vehiclelist_alerts>();
            Do("menu Switch account");
            // The account switch is checked by the intent it starts rather than the screen it
            // shows.
            Assert.Equal(typeof(OrganizationPage), Host.StartedIntents.Last().ActivityType);
        }

        [Fact]
        public void DrawerChecksThePrivilegeOfEachScreen()
        {
            OpenHub();
            Assert.Contains("[Alerts]", Screen);
            // Taking the Alerts privilege out of the global list and restarting the hub removes
            // its drawer item.
            SharedUtilityFunctions.gAssignedPrivileges.RemoveAll(p => p.keyId == SharedUtilityFunctions.MenuTypes.mAlerts);
            Start<vehiclelist_alerts>();
            Assert.Contains("[Vehicle info]", Screen);
            Assert.DoesNotContain("[Alerts]", Screen);
        }

        [Fact]
        public void AlertsOfAVehicleFilterReloadByDayAndOpenTheirDetails()
        {
            OpenHub();
            Do("row 0");
            WaitFor<Alerts_new>();
            Assert.True(Host.RunUntil(() => Screen.Contains("row 0: Ignition on | 2"), TimeSpan.FromSeconds(5)), Screen);
            Do("search braking");
            // The search narrows the vehicle's alerts to the one type that matches.
            Assert.Contains("row 0: Harsh braking | 1", Screen);
            Assert.DoesNotContain("row 1:", Screen);
            Do("click ivDate");
            Do("date " + Day(1));
            // Yesterday's alerts for the vehicle differ from today's.
            Assert.True(Host.RunUntil(() => Screen.Contains("row 0: Over speed | 1"), TimeSpan.FromSeconds(5)), Screen);
            Do("row 0");
            WaitFor<AlertDetails_New>();
            Assert.True(Host.RunUntil(() => Screen.Contains("row 0: Over speed |"), TimeSpan.FromSeconds(5)), Screen);
        }

        [Fact]
        public void AlertDetailsStartedDirectlyShowsTheOccurrencesAndItsDrawer()
        {
            SignIn("demo", "demo123", "ORG1");
            // The vehicle, alert name and key are given as extras without going through the hub.
            Start<AlertDetails>(("EXTRA_VEH_ID", "101"), ("EXTRA_ALERT_NAME", "Over speed"), ("EXTRA_KEY_ID", "1"));
            Assert.True(Host.RunUntil(() => Screen.Contains("row 0: Over speed |"), TimeSpan.FromSeconds(5)), Screen);
            Do("menu Feedback");
            WaitFor<FeedBack>();
        }

        [Fact]
        public void CountrySwitcherSwitchesTheCountryAndRerunsLauncher()
        {
            SignIn("demo", "demo123", "ORG1");
            // The dashboard keeps the countries, and a pick left by going back is gone when the switcher opens again.
            Start<Launcher>(("REMIND_LATER", "Y"));
            WaitFor<Dashboard>();
            // Waits until the dashboard has filled the shared country list the switcher reads.
            Assert.True(Host.RunUntil(() => SharedUtilityFunctions.gsubCountryList != null, TimeSpan.FromSeconds(5)));
            Start<vehiclelist_alerts>();
            Assert.True(Host.RunUntil(() => Screen.Contains("row 0:"), TimeSpan.FromSeconds(5)), Screen);
            Do("menu Switch country");
            WaitFor<CountrySwitcher>();
            Assert.True(Host.RunUntil(() => Screen.Contains("row 1: United States"), TimeSpan.FromSeconds(5)), Screen);
            Do("row 1");
            // Going back leaves the pick without confirming it.
            Do("back");
            WaitFor<Dashboard>();
            Start<vehiclelist_alerts>();
            Do("menu Switch country");
            WaitFor<CountrySwitcher>();
            Assert.True(Host.RunUntil(() => Screen.Contains("row 1: United States"), TimeSpan.FromSeconds(5)), Screen);
            // On reopening, exactly one country is marked selected.
            Assert.Single(SharedUtilityFunctions.gsubCountryList, c => c.selected);
            Do("row 1");
            Do("click btndone");
            Assert.True(Host.RunUntil(() => Host.StartedIntents.Any(i => i.ActivityType == typeof(Launcher)), TimeSpan.FromSeconds(5)));
            // Confirming the switch stores the country code on the user in the service store.
            Assert.Equal("US", (string)Store.UserByName("demo")["user"]["countryCode"]);
        }

        [Fact]
        public void MyPlansRecordsTheChosenPlanAndRerunsLauncher()
        {
            SignIn("demo", "demo123", "ORG1");
            Start<MyPlans>();
            Assert.True(Host.RunUntil(() => Screen.Contains("row 1: Lite"), TimeSpan.FromSeconds(5)), Screen);
            Do("row 1");
            Do("menu Done");
            Assert.True(Host.RunUntil(() => Host.StartedIntents.Any(i => i.ActivityType == typeof(Launcher)), TimeSpan.FromSeconds(5)));
            // Picking the Lite row stores plan code 2 on the user.
            Assert.Equal(2, (int)Store.UserByName("demo")["user"]["vtplanCd"]);
        }

        [Fact]
        public void FeedbackIsSentAndEmptyFeedbackIsRefused()
        {
            SignIn("demo", "demo123", "ORG1");
            Start<FeedBack>(("EXTRA_ORIGIN", "ALERTS"));
            Do("click btnSubmit");
            // Submitting with no text shows the empty-feedback message.
            Assert.Contains(S(Resource.String.feedback_empty), WaitForDialog());
            Do("dialog OK");
            Do("type txtFeedback Clear maps");
            Do("click btnSubmit");
            Assert.Contains(S(Resource.String.feedback_thanks), WaitForDialog());
            // The sent text is the last feedback entry in the store.
            Assert.Equal("Clear maps", (string)Store.Data["feedback"].AsArray().Last()["msg"]);
        }

        [Fact]
        public void PushOpensTheVehiclesAlertAndANewTokenIsStored()
        {
            Do("token");
            // The new token is saved under the fcmkey preference.
            Assert.Equal(Firebase.Iid.FirebaseInstanceId.Instance.Token, Prefs.GetString("fcmkey", ""));
            // Stored credentials alone, without a sign-in, make the notification open the expired
            // page.
            Prefs.Edit().PutString("userinfo", "demo~demo123").PutString("dbUrl", "ORG1").Apply();
            Do("push vid=101-1 message=Over speed");
            Do("notification 0");
            WaitFor<ExpiredPage>();
            SignIn("demo", "demo123", "ORG1");
            Start<Dashboard>();
            Assert.True(Host.RunUntil(() => SharedUtilityFunctions.dashBoardView != null, TimeSpan.FromSeconds(5)));
            Do("push vid=101-1 message=Over speed");
            Do("notification 0");
            var details = WaitFor<AlertDetails_New>();
            // The part of "101-1" before the dash is passed on as the vehicle id.
            Assert.Equal("101", details.Intent.GetStringExtra("EXTRA_VEH_ID"));
            // A vehicle id without a dash is the alert's key alone.
            Do("push vid=1 message=Over speed");
            Do("notification 0");
            // Waits for a new details screen, not the one already open.
            Assert.True(Host.RunUntil(() => Host.Current is AlertDetails_New d && d != details, TimeSpan.FromSeconds(5)), Screen);
            Assert.Equal("1", Host.Current.Intent.GetStringExtra("EXTRA_KEY_ID"));
        }

        [Fact]
        public void MissingScreensOpenFromTheirCallers()
        {
            OpenHub();
            Do("menu About");
            WaitFor<AboutUs>();
            Do("back");
            WaitFor<vehiclelist_alerts>();
            Do("menu Vehicle info");
            WaitFor<VehicleList_new>();
            // Row 1 of the vehicle list is Van 2, whose plate is then shown in its info screen.
            Assert.True(Host.RunUntil(() => Screen.Contains("row 1:"), TimeSpan.FromSeconds(5)), Screen);
            Do("row 1");
            WaitFor<Vehicle_Info_Init>();
            Assert.True(Host.RunUntil(() => Screen.Contains("KA02CD5678"), TimeSpan.FromSeconds(5)), Screen);
            Start<vehiclelist_alerts>();
            Do("click Close");
            WaitFor<Dashboard>();
            // The dashboard counts four vehicles before its rows are checked.
            Assert.True(Host.RunUntil(() => Screen.Contains("Vehicles: 4"), TimeSpan.FromSeconds(5)), Screen);
            // Each row shows its own vehicle's state.
            foreach (var row in new[] { "row 0: [imglist_moving] | Truck 1 | KA01AB1234 | Moving  | 1h 30m ( |  Ignition on", "row 1: [imglist_idle] | Van 2 | KA02CD5678 | Idle ",
                "row 2: [imglist_connected] | Car 3 | KA03EF9012 | Disconnected ", "row 3: [imglist_stopped] | Car 4 | KA04GH3456 | Stopped  | 0h 0m ( |  Ignition off" })
                Assert.Contains(row, Screen);
        }
    }
}
