// Tests of the tracking app's start and sign-in, run from its screens on the device stand-in against the service stand-in.
using System.Linq;
using Android.StandIn;
using App4.AVLViewShared.Data;
using App4.Screens;
using Xunit;

namespace App4.Tests.Tracking
{
    public class StartAndSignInTests : TrackingTest
    {
        [Fact]
        public void FirstLaunchOpensLoginAndSavesTheLanguage()
        {
            Start<SplashScreen>();
            WaitFor<LoginUserName>();
            // The first launch saves "en" as the language before any choice is made.
            Assert.Equal("en", Prefs.GetString("lang", ""));
        }

        [Fact]
        public void UserNameStepChecksTheNameWithTheService()
        {
            Start<LoginUserName>();
            // With the name empty, the validation message appears without waiting on the service.
            Do("click btnLogin");
            Assert.Equal(S(Resource.String.str_loginUsernameValidation), Text(Resource.Id.txt_validateuser));
            Do("type edt_username nobody");
            Do("click btnLogin");
            // The wait result is not asserted; the next assert fails if the service's answer never
            // shows.
            Host.RunUntil(() => Text(Resource.Id.txt_validateuser) != "", System.TimeSpan.FromSeconds(5));
            Assert.Equal(S(Resource.String.str_loginUsernamePasswordInvalid), Text(Resource.Id.txt_validateuser));
            Do("type edt_username demo");
            Do("click btnLogin");
            Assert.Equal("demo", WaitFor<LoginPassword>().Intent.GetStringExtra("EXTRA_USER_NAME"));
        }

        [Fact]
        public void PasswordStepSignsInAndOpensTheExpiredPage()
        {
            Start<LoginPassword>(("EXTRA_USER_NAME", "demo"));
            Do("type edt_password wrong");
            Do("click btnConfirm");
            Host.RunUntil(() => Text(Resource.Id.txt_validatepassword) != "", System.TimeSpan.FromSeconds(5));
            Assert.Equal(S(Resource.String.str_loginPasswordInvalid), Text(Resource.Id.txt_validatepassword));
            Do("type edt_password demo123");
            Do("click btnConfirm");
            WaitFor<ExpiredPage>();
            // The login is stored as name and password joined by "~", together with the
            // organisation and a token.
            Assert.Equal("demo~demo123", Prefs.GetString("userinfo", ""));
            Assert.Equal("ORG1", Prefs.GetString("dbUrl", ""));
            Assert.NotEqual("", Prefs.GetString("pvtToken", ""));
            // Two subscriptions are loaded for demo: Pro and Lite.
            Assert.Equal(2, SharedUtilityFunctions.gSubscriptions.Count);
        }
    
        [Fact]
        public void LanguagePickerSavesTheLanguageAndRestartsTheScreen()
        {
            var first = Start<LoginUserName>();
            Do("click lay_language");
            // The language list marks the current language with "(*)".
            Assert.Contains("(*) English", WaitForDialog());
            Do("dialog Français");
            // The screen has restarted when a LoginUserName instance other than the first is
            // current.
            Assert.True(Host.RunUntil(() => Host.Current is LoginUserName && Host.Current != first, System.TimeSpan.FromSeconds(5)));
            Assert.Equal("fr", Prefs.GetString("lang", ""));
            Assert.Equal(S(Resource.String.str_french), Text(Resource.Id.txt_langCurrent));
        }

        [Fact]
        public void UserOfSeveralOrganisationsPicksOne()
        {
            Start<LoginPassword>(("EXTRA_USER_NAME", "fleet"));
            Do("type edt_password fleet123");
            Do("click btnConfirm");
            var page = WaitFor<OrganizationPage>();
            Assert.Contains("City Buses", AndroidHost.Program.Show());
            // Row 1 picks the second organisation, ORG2, which is passed to Launcher and saved.
            Do("row 1");
            Do("click btndone");
            WaitFor<ExpiredPage>();
            Assert.Contains(Host.StartedIntents, i => i.ActivityType == typeof(Launcher) && i.GetStringExtra("EXTRA_DBURL") == "ORG2");
            Assert.Equal("ORG2", Prefs.GetString("dbUrl", ""));
        }

        /// <summary>
        /// Store versions "1" and "0.5" go straight to ExpiredPage; "2" shows a dialog whose last
        /// button is "Remind me later" when keyTag2 is "N" and "Update now" when it is "Y".
        /// </summary>
        [Theory]
        [InlineData("1", "N", null)]
        [InlineData("0.5", "N", null)]
        [InlineData("2", "N", "Remind me later")]
        [InlineData("2", "Y", "Update now")]
        public void StoredLoginSignsInAndOffersANewerVersion(string storeVersion, string forced, string lastButton)
        {
            Store.Data["version"]["keyName"] = storeVersion;
            Store.Data["version"]["keyTag2"] = forced;
            Prefs.Edit().PutString("userinfo", "demo~demo123").PutString("dbUrl", "ORG1").Apply();
            Start<SplashScreen>();
            if (lastButton == null)
            {
                WaitFor<ExpiredPage>();
                return;
            }
            // The dialog text ends with its buttons in brackets, so the last one is checked here.
            Assert.EndsWith("[" + lastButton + "]", WaitForDialog());
            Do("dialog " + lastButton);
            // A forced update opens the app's store page instead of going on.
            if (forced == "N") WaitFor<ExpiredPage>();
            else Assert.Equal("market://details?id=com.app4.avl", Host.StartedIntents.Last().Data.ToString());
        }

        [Fact]
        public void StoredLoginThatIsNotNameAndPasswordIsDropped()
        {
            // A stored login without the "~" separator is cleared to an empty string and the user
            // is sent to sign in.
            Prefs.Edit().PutString("userinfo", "demo").Apply();
            Start<SplashScreen>();
            WaitFor<LoginUserName>();
            Assert.Equal("", Prefs.GetString("userinfo", null));
        }

        [Fact]
        public void LauncherWithoutALoginClearsTheStoredSubscriptions()
        {
            var subscriptions = new Android.Content.ContextWrapper().GetSharedPreferences("USER_SUB_PREFS", Android.Content.FileCreationMode.Private);
            subscriptions.Edit().PutString("SubscriptionList", "[]").Apply();
            Start<Launcher>();
            WaitFor<LoginUserName>();
            // The subscription list key is removed, not just emptied.
            Assert.Null(subscriptions.GetString("SubscriptionList", null));
        }

        [Fact]
        public void LostConnectionPageRefreshesWhenTheServiceIsBack()
        {
            SignIn("demo", "demo123", "ORG1");
            // The working service address is kept so it can be restored after the failure.
            var url = Service.Urls.First();
            // Nothing listens on a free port, so the app's calls fail and it shows the
            // lost-connection page.
            UseService("http://127.0.0.1:" + FreePort());
            Start<Launcher>(("EXTRA_CONN_LOST", "Y"));
            WaitFor<ConnectionLostPage>();
            UseService(url);
            Do("click txtRefresh");
            WaitFor<Dashboard>();
        }

        [Fact]
        public void AccountWithoutVehiclesCanOnlyLogOut()
        {
            SignIn("novehicle", "empty123", "ORG3");
            Start<Launcher>(("REMIND_LATER", "Y"));
            WaitFor<NoVehiclePage>();
            Do("click btnOK");
            WaitFor<LoginUserName>();
            Assert.Equal("", Prefs.GetString("userinfo", null));
            // The current user is cleared along with the stored login.
            Assert.Null(SharedUtilityFunctions.currentUser);
        }

        [Fact]
        public void ForgotPasswordResetsItThroughAnEmailedOtp()
        {
            Start<LoginPassword>(("EXTRA_USER_NAME", "demo"));
            Do("click forgotPasswordLink");
            WaitFor<ForgotPassword>();
            Assert.Equal("demo", Text(Resource.Id.txt_username));
            Do("click btnContinue");
            WaitFor<OTPScreen>();
            Assert.True(Host.RunUntil(() => Store.Outbox.Count > 0, System.TimeSpan.FromSeconds(5)));
            // The code is the last word of the latest mailed message; its first four characters go
            // into the four boxes.
            var otp = Store.Outbox.Last().Split(' ').Last();
            // Verify with no code typed asks for a valid OTP.
            Do("click btnVerify");
            Assert.Contains(S(Resource.String.alert_lbl_plzentervalidotp), WaitForDialog());
            Do("dialog OK");
            // A single wrong digit reaches the check and fails it.
            Do("type _otp0 9");
            Do("click btnVerify");
            Assert.Contains(S(Resource.String.alert_lbl_successfailureotp), WaitForDialog());
            Do("dialog OK");
            for (int i = 0; i < 4; i++) Do($"type _otp{i} {otp[i]}");
            Do("click btnVerify");
            WaitFor<PasswordEditScreen>();
            Do("type edtNewPwd secret99");
            Do("type edtConfirmPwd secret98");
            Do("click btnUpdatePwd");
            Assert.Contains(S(Resource.String.password_donot_match), WaitForDialog());
            Do("dialog OK");
            Do("type edtConfirmPwd secret99");
            Do("click btnUpdatePwd");
            Assert.Contains(S(Resource.String.pwd_update_success), WaitForDialog());
            Do("dialog OK");
            WaitFor<LoginUserName>();
            // The older Login screen confirms the new password took effect.
            Start<Login>();
            Do("type editTextUserLogin demo");
            Do("type editTextPasswordLogin secret99");
            Do("click btnLogin");
            WaitFor<ExpiredPage>();
        }

        [Fact]
        public void HelpPagesPageThroughAndSkipGoesToTheOrigin()
        {
            Start<HelpScreen>(("EXTRA_ORIGIN", "DASHBOARD"));
            // Skip goes to the screen named by EXTRA_ORIGIN.
            Do("click layoutSkip");
            WaitFor<Dashboard>();
            Start<HelpScreen>(("EXTRA_ORIGIN", "ALERTS"));
            // Six swipes from page 1 reach page 7 of 8; one more swipe ends on the alerts vehicle
            // list, the ALERTS origin.
            for (int i = 1; i < 7; i++) Do("swipe");
            Assert.Contains("page 7/8", AndroidHost.Program.Show());
            Do("swipe");
            WaitFor<vehiclelist_alerts>();
        }

        [Fact]
        public void OlderLoginScreenSignsIn()
        {
            Start<Login>();
            Do("type editTextUserLogin demo");
            Do("type editTextPasswordLogin nope");
            Do("click btnLogin");
            Assert.Contains(S(Resource.String.username_password_mismatch), WaitForDialog());
            Do("dialog OK");
            Do("type editTextUserLogin demo");
            Do("type editTextPasswordLogin demo123");
            Do("click btnLogin");
            WaitFor<ExpiredPage>();
            Assert.Equal("demo~demo123", Prefs.GetString("userinfo", ""));
        }

        [Fact]
        public void OfflineStartShowsTheAlertAndCloses()
        {
            // With no network the splash screen shows the internet alert.
            Host.NetworkAvailable = false;
            Start<SplashScreen>();
            Assert.Contains(S(Resource.String.strinternetalert), WaitForDialog());
            // The screen closes itself within ten seconds, leaving no current activity.
            Assert.True(Host.RunUntil(() => Host.Current == null, System.TimeSpan.FromSeconds(10)));
        }
    }
}
