// Tests of ServiceController's reply handling: the status of a posted fuel entry, lists and the bill entry read from bare replies, and "E" or empty results on failure.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.Tests.Tracking;
using Xunit;

namespace App4.Tests.Logs
{
    /// <summary>
    /// Each test points the service client at its own loopback listener and checks what
    /// ServiceController makes of each canned reply.
    /// </summary>
    public class ServiceControllerTests : TrackingTest
    {
        /// <summary>
        /// Runs the async call on a pool thread and blocks for its result; a thrown error arrives
        /// wrapped in an AggregateException.
        /// </summary>
        static T Call<T>(Func<Task<T>> call) => Task.Run(call).Result;

        /// <summary>A loopback service that answers every request with the next of the given replies.</summary>
        static HttpListener Answering(params (int status, string body)[] replies)
        {
            int port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Replies are handed out in request order, one each; once the queue is empty the
            // thread ends, so any further request gets no answer.
            var queue = new Queue<(int, string)>(replies);
            new Thread(() =>
            {
                while (queue.Count > 0)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; } // closed by the test
                    var (status, body) = queue.Dequeue();
                    // The status must be set before the body is written, as HttpListener sends
                    // headers with the first write.
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            UseService("http://127.0.0.1:" + port);
            return listener;
        }

        public ServiceControllerTests()
        {
            Start<App4.Screens.LoginUserName>(); // the app's context, which a fuel entry's JSON reads its texts from
            // The fuel calls run with vehicle 101 as the current vehicle.
            SharedUtilityFunctions.gCurrentVehicle = new VehicleListView { vehicleID = 101 };
        }

        [Fact]
        public void PostedFuelEntryAnswersTheReplyStatusBlankOrE()
        {
            var entry = new FuelEntry { plateCode = "101" };
            // Trace: a string status "S" gives "S"; no status gives ""; a status object gives "E";
            // a 500 reply gives "E" from the delete.
            using (Answering((200, "{\"status\":\"S\"}"), (200, "{\"message\":\"saved\"}"), (200, "{\"status\":{\"code\":1}}"), (500, "{\"status\":\"S\"}")))
            {
                Assert.Equal("S", Call(() => new ServiceController().UpdateFuelEntry(entry)));
                Assert.Equal("", Call(() => new ServiceController().UpdateFuelEntry(entry)));
                Assert.Equal("E", Call(() => new ServiceController().UpdateFuelEntry(entry)));
                Assert.Equal("E", Call(() => new ServiceController().deleteCompletedFuelLog(entry)));
            }
        }

        [Fact]
        public void ListsAndTheBillEntryComeFromBareRepliesAndFailuresGiveEmptyOnes()
        {
            // Trace: an entry list gives its odometer 12.5, "{}" gives null, an empty body an
            // empty list; a bare array becomes the service types; the bill reply gives "Y", "{}"
            // null, an empty body an entry with null billPath; " E \n" and the 404 both give "E".
            using (Answering((200, "{\"fuelEntries\":[{\"odometer\":12.5}]}"), (200, "{}"), (200, ""), (200, "[{\"periodicServiceId\":\"3\"}]"),
                       (200, "{\"fuelEntry\":{\"billPath\":\"Y\"}}"), (200, "{}"), (200, ""), (200, " E \n"), (404, "S")))
            {
                Assert.Equal(12.5, Call(() => new ServiceController().getCompletedFuelLog())[0].odometer);
                Assert.Null(Call(() => new ServiceController().getCompletedFuelLog()));
                Assert.Empty(Call(() => new ServiceController().getCompletedFuelLog()));
                Assert.Equal("3", Call(() => new ServiceController().getServiceTypeList())[0].periodicServiceId);
                Assert.Equal("Y", Call(() => new ServiceController().getFuelEntriesBillImage(1L)).billPath);
                Assert.Null(Call(() => new ServiceController().getFuelEntriesBillImage(1L)));
                Assert.Null(Call(() => new ServiceController().getFuelEntriesBillImage(1L)).billPath);
                Assert.Equal("E", Call(() => new ServiceController().deleteServiceReminder("3")));
                Assert.Equal("E", Call(() => new ServiceController().setRenewalReminder("11", "01/01/2027", "N", "30", "01/01/2026", "0", "N", "Y")));
            }
            // A fresh port with no listener makes the calls fail; the reminder lists then come
            // back empty.
            UseService("http://127.0.0.1:" + FreePort());
            Assert.Empty(Call(() => new ServiceController().getServiceReminder()));
            Assert.Empty(Call(() => new ServiceController().getRenewalReminder()));
        }
    }
}
