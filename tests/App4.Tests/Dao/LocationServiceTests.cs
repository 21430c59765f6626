/*
 * Checks that location fixes reach the GPS table through the app's data access class. One path is
 * a broadcast to LocationReceiverConventional; the other is the host's "location" command, which
 * is run once per provider. It also checks that the wakeful thread releases its wake lock when it
 * quits. The device's cell and operator are static and shared across tests, as is ANDROID_CELL, so
 * each test resets them in finally, leaving later tests with no SIM.
 */
using System;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Telephony;
using Android.Telephony.Gsm;
using App4.Dao;
using App4.Services;
using App4.Utils;
using Xunit;

namespace App4.Tests.Dao
{
    public class LocationServiceTests
    {
        [Fact]
        public void LocationReceiverStoresTheFixItIsGivenThroughGpsLocationDao()
        {
            // The operator "404045" is stored split, as MCC "404" and MNC "45", as the row check
            // below expects.
            TelephonyManager.DeviceCell = new GsmCellLocation { Cid = 17, Lac = 4 };
            TelephonyManager.DeviceNetworkOperator = "404045";
            // No earlier fix (another test's, within the three-minute smoothing window) stands as the reference.
            GPSConstants.LastActualGPSLocation = null;
            try
            {
                var context = new ContextWrapper();
                long now = GeneralUtil.ToEpochTime(DateTime.Now);
                var fix = new Location(LocationManager.GpsProvider) { Latitude = 12.97, Longitude = 77.59, Time = now, Accuracy = 5 };
                context.SendBroadcast(new Intent(context, typeof(LocationReceiverConventional)).PutExtra(LocationPoller.EXTRA_LOCATION, fix));

                var stored = new GPSLocationDao().GetRecentLocation(DBUtil.GetInstance().DB);
                // Latitude and longitude are stored as strings, so the expected values use
                // double.ToString() in the current culture. The time is the fix's own time, and
                // the GPS provider is stored as "G".
                Assert.Equal((12.97.ToString(), 77.59.ToString(), now, "G"), (stored.Lattitude, stored.Longitude, stored.Time, stored.Source));
                var row = new GPSLocationDao().GetLocationForUpdate(DBUtil.GetInstance().DB, "N").Find(l => l.Id == stored.Id);
                Assert.Equal(("17", "4", "404", "45"), (row.Cid, row.Lac, row.Mcc, row.Mnc));
                // The receiver keeps the same Location object it was given, not a copy.
                Assert.Same(fix, GPSConstants.LastGPSLocation);
            }
            finally
            {
                TelephonyManager.DeviceCell = null;
                TelephonyManager.DeviceNetworkOperator = "";
            }
        }

        [Fact]
        public void FixesTheHostDeliversAreStoredWithTheirTimeAndSource()
        {
            System.Environment.SetEnvironmentVariable("ANDROID_CELL", "17,4,404045");
            try
            {
                // Register adds the host's commands, "location" among them, which Execute then
                // runs.
                AndroidHost.Program.Register();
                // Each provider name maps to its stored source letter: gps gives "G" and network
                // gives "N".
                foreach (var (provider, source) in new[] { ("gps", "G"), ("network", "N") })
                {
                    long before = GeneralUtil.ToEpochTime(DateTime.Now);
                    Assert.Null(AndroidHost.Program.Execute("location 12.9716 77.5946 " + provider));
                    var stored = new GPSLocationDao().GetRecentLocation(DBUtil.GetInstance().DB);
                    Assert.Equal(source, stored.Source);
                    // The host stamps each fix with the current time, so the stored time falls
                    // within a minute after before.
                    Assert.InRange(stored.Time, before, before + 60000);
                }
                // A device without a SIM has no cell: the fix still keeps its time and source.
                System.Environment.SetEnvironmentVariable("ANDROID_CELL", null);
                TelephonyManager.DeviceCell = null;
                TelephonyManager.DeviceNetworkOperator = "";
                Assert.Null(AndroidHost.Program.Execute("location 12.9716 77.5946 gps"));
                Assert.Equal("G", new GPSLocationDao().GetRecentLocation(DBUtil.GetInstance().DB).Source);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("ANDROID_CELL", null);
                TelephonyManager.DeviceCell = null;
                TelephonyManager.DeviceNetworkOperator = "";
            }
        }

        [Fact]
        public void WakefulThreadRunsItsLooperAndReleasesItsWakeLock()
        {
            var wakeLock = new PowerManager().NewWakeLock(WakeLockFlags.Partial, "test");
            wakeLock.Acquire();
            // The thread class is looked up by name in the app's assembly and built with the wake
            // lock and a thread name.
            var type = typeof(LocationReceiverConventional).Assembly.GetType("App4Services.WakefulThreadConventional");
            var thread = (HandlerThread)Activator.CreateInstance(type, wakeLock, "wakeful");

            thread.Start();
            Assert.True(wakeLock.IsHeld);
            thread.Quit();
            // Join waits for the thread to end after Quit, and only then is the lock expected to
            // be released.
            thread.Join();
            Assert.False(wakeLock.IsHeld);
        }
    }
}
