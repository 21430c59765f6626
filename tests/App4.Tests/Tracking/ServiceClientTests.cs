// Tests of the app's service client: it wraps the service's bare replies itself, and answers "E" or null when a call fails.
using System;
using System.Threading.Tasks;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Service;
using App4.AVLViewShared.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App4.Tests.Tracking
{
    public class ServiceClientTests : TrackingTest
    {
        static T Call<T>(Func<Task<T>> call) => Task.Run(call).Result;

        [Fact]
        public void RepliesAreWrappedAndFailuresAnswerE()
        {
            Assert.Equal("S", Call(() => AVLViewAPI.VerifyUserName("demo")));
            // An unknown user name answers "E".
            Assert.Equal("E", Call(() => AVLViewAPI.VerifyUserName("nobody")));
            Assert.Equal("1", Call(() => AVLViewAPI.GetVersionInfo()).keyName);
            Assert.Equal("demo@example.com", Call(() => AVLViewAPI.GetUserDetailsByUserName("", "demo")).email);
            // A wrong password answers null rather than "E".
            Assert.Null(Call(() => AVLViewAPI.GetMultiUserDetails("demo", "wrong", "ORG1")));
            // The token from a good sign-in is kept in pvtToken before the subscription call.
            SharedUtilityFunctions.pvtToken = Call(() => AVLViewAPI.GetMultiUserDetails("demo", "demo123", "ORG1")).pvtToken;
            Assert.IsType<JArray>(Call(() => AVLViewPaymentAPI.getAllExpirySubscriptions())["subscriptions"]);

            // No listener on this port, so each call fails: the string call answers "E", the
            // subscription call null.
            UseService("http://127.0.0.1:" + FreePort());
            Assert.Equal("E", Call(() => AVLViewAPI.VerifyUserName("demo")));
            Assert.Null(Call(() => AVLViewPaymentAPI.getAllExpirySubscriptions()));
        }
    }
}
