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
            Assert.Equal("en", Prefs.GetString("lang", ""));
        }

        [Fact]
        public void UserNameStepChecksTheNameWithTheService()
        {
            Start<LoginUserName>();
            Do("click btnLogin");
            Assert.Equal(S(Resource.String.str_loginUsernameValidation), Text(Resource.Id.txt_validateuser));
            Do("type edt_username nobody");
            Do("click btnLogin");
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
            Assert.Equal("demo~demo123", Prefs.GetString("userinfo", ""));
            Assert.Equal("ORG1", Prefs.GetString("dbUrl", ""));
            Assert.NotEqual("", Prefs.GetString("pvtToken", ""));
            Assert.Equal(2, SharedUtilityFunctions.gSubscriptions.Count);
        }
    }
}
