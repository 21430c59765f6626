// Test-only helper: signed in as demo, vehicle 101 picked in the vehicle list, and its odometer known as the live map leaves it.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.StandIn;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Service;
using App4.Screens;
using App4.Tests.Tracking;
using Xunit;

namespace App4.Tests.Logs
{
    public abstract class LogsTest : TrackingTest
    {
        protected LogsTest()
        {
            // The device in the culture the service's threads have, so a date it prints reads back there.
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            Start<LoginPassword>(("EXTRA_USER_NAME", "demo"));
            Do("type edt_password demo123");
            Do("click btnConfirm");
            WaitFor<ExpiredPage>();
            Start<VehicleList_new>(("EXTRA_ORIGIN", "FUEL_ADD"));
            WaitForText("Truck 1");
            Do("row 0");
            WaitFor<FuelLogAdd>();
            Assert.Equal(101, SharedUtilityFunctions.gCurrentVehicle.vehicleID);
            SharedUtilityFunctions.gOdometer = Task.Run(() => VehicleAPI.getVehicleInfoLiteNew()).Result.odometer_reading;
        }

        protected static string Screen => AndroidHost.Program.Show();

        /// <summary>Runs the app until the screen shows the text.</summary>
        protected static void WaitForText(string text) =>
            Assert.True(Host.RunUntil(() => Screen.Contains(text), TimeSpan.FromSeconds(10)), "expected " + text + " on " + Screen);
    }
}
