// Tests of the sign-up screen, opened from the login screen's sign-up link, against the service stand-in.
using Android.StandIn;
using App4.Screens;
using Xunit;

namespace App4.Tests.Tracking
{
    public class RegisterUserTests : TrackingTest
    {
        [Fact]
        public void SignUpCreatesTheUserWhoCanThenSignIn()
        {
            Start<Login>();
            Do("click layout_sign_up");
            WaitFor<RegisterUser>();
            // The country list loads after the screen opens, so the test waits until "United
            // States" shows.
            Assert.True(Host.RunUntil(() => AndroidHost.Program.Show().Contains("United States"), System.TimeSpan.FromSeconds(5)));
            Do("type edt_reg_email new@example.com");
            Do("type edt_reg_password secret1");
            Do("type edt_reg_first_name Ann");
            Do("type edt_reg_last_name Lee");
            Do("type edt_reg_mobile 5550100");
            // Row 1 picks United States, shown with its ISD code "+1".
            Do("row 1");
            Assert.Equal("United States (+1)", Text(Resource.Id.txt_reg_isd_code));
            Do("click btn_reg_submit");
            WaitFor<LoginUserName>();
            Assert.Contains(S(Resource.String.reg_success), Host.Toasts);
            var user = Store.UserByName("new@example.com");
            Assert.Equal("5550100", (string)user["user"]["mob"]);
            // The store keeps the mobile number and the country's code "US", not its name.
            Assert.Equal("US", (string)user["user"]["countryCode"]);
            Do("type edt_username new@example.com");
            Do("click btnLogin");
            WaitFor<LoginPassword>();
            Do("type edt_password secret1");
            Do("click btnConfirm");
            // The service takes the new credentials; the app's own rule then sends a free-plan user to the web version.
            Assert.True(Host.RunUntil(() => Text(Resource.Id.txt_validatepassword) != "", System.TimeSpan.FromSeconds(5)));
            // The message proves the password was accepted by the service before the app's
            // free-plan rule applied.
            Assert.StartsWith("Please try to login with web version", Text(Resource.Id.txt_validatepassword));
        }

        [Fact]
        public void EmptyFieldIsRefusedAndBackReturnsToLogin()
        {
            Start<RegisterUser>();
            Do("type edt_reg_email new@example.com");
            Do("click btn_reg_submit");
            // Only the email is filled, so submit shows the reg_fill_all dialog and no user is
            // stored.
            Assert.Contains(S(Resource.String.reg_fill_all), WaitForDialog());
            Assert.Null(Store.UserByName("new@example.com"));
            Do("dialog OK");
            // Back from the sign-up screen lands on Login.
            Do("back");
            WaitFor<Login>();
        }
    }
}
