// Tests of the live map screen (MapInfoLive) and immobilising, signed in, with the vehicle picked from the vehicle list as the app does.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Gms.Maps;
using Android.StandIn;
using App4.AVLViewShared.Data;
using App4.Screens;
using Xunit;

namespace App4.Tests.Maps
{
    public class LiveMapTests : Tracking.TrackingTest
    {
        /// <summary>
        /// Reads the vehicle's record from Store each time, so values set by a test are seen by the
        /// next refresh.
        /// </summary>
        JsonObject Vehicle(long id) => Store.All("vehicles").First(v => (long)v["vehicleID"] == id);

        /// <summary>Signs in and opens the live map for a vehicle of the list (row 0: Truck 1 moving; row 1: Van 2 idle; row 3: Car 4 parked).</summary>
        internal static GoogleMap OpenLiveMap(int row)
        {
            Start<LoginPassword>(("EXTRA_USER_NAME", "demo"));
            Do("type edt_password demo123");
            Do("click btnConfirm");
            // Signing in with the demo password must lead to ExpiredPage before the vehicle list
            // is opened.
            WaitFor<ExpiredPage>();
            Start<VehicleList_new>(("EXTRA_ORIGIN", "MAPVIEW"));
            // Rows are tapped only once the list has items, since a tap on an empty list would
            // have no row to open.
            Assert.True(Host.RunUntil(() => Host.Current.FindViewById<Android.Widget.ListView>(Resource.Id.lstVehicle).Count > 0, TimeSpan.FromSeconds(5)));
            Do("row " + row);
            var screen = WaitFor<MapInfoLive>();
            // The map counts as ready when one owned by this screen has a visible marker; on
            // failure the screen dump is the assert message.
            Assert.True(Host.RunUntil(() => GoogleMap.Made.Any(m => m.Owner == screen && m.Markers.Any(k => k.Visible)), TimeSpan.FromSeconds(10)), AndroidHost.Program.Show());
            // Last takes the newest map made for the screen, in case more than one was made.
            return GoogleMap.Made.Last(m => m.Owner == screen);
        }

        [Fact]
        public void LiveMapShowsTheVehicleRefreshesItAndSwitchesMapTypeAndTraffic()
        {
            var map = OpenLiveMap(0);
            var marker = map.Markers.Single();
            Assert.Equal((12.9756, 77.605), (marker.Position.Latitude, marker.Position.Longitude));
            // The speed text begins with a space, and the status title reads the moving string for
            // this vehicle.
            Assert.Equal(" 42 km/h", Text(Resource.Id.txt_curspeed));
            Assert.Equal(S(Resource.String.moving), Text(Resource.Id.title_txt_veh_status));
            Vehicle(101)["lat"] = 12.98;
            // The new latitude in Store must reach the marker through a refresh within 15 seconds.
            Assert.True(Host.RunUntil(() => map.Markers.Any(m => Math.Abs(m.Position.Latitude - 12.98) < 1e-6), TimeSpan.FromSeconds(15)));
            Do("click btn_map_info1");
            Do("dialog " + S(Resource.String.hybrid));
            Assert.Equal(GoogleMap.MapTypeHybrid, map.MapType);
            Do("click btn_map_traffic");
            Assert.True(map.TrafficEnabled);
            // Turning traffic on is also saved as "Y" under trafficEnabled in the default shared
            // preferences.
            Assert.Equal("Y", Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).GetString("trafficEnabled", ""));
        }

        [Fact]
        public void PanelShowsTripsUsageTemperaturesAndUpdatesTheOdometer()
        {
            OpenLiveMap(0);
            Assert.Equal(" 62.4 km", Text(Resource.Id.txt_distance));
            var usage = (OxyPlot.Series.PieSeries)Host.Current.FindViewById<OxyPlot.Xamarin.Android.PlotView>(Resource.Id.p_usages).Model.Series.Single();
            // The usage pie holds three slices with these values, in this order.
            Assert.Equal(new[] { 4.3, 0.45, 18.45 }, usage.Slices.Select(s => s.Value));
            Assert.Contains("row 1: Cabin | 22", AndroidHost.Program.Show());
            Do("click txt_odo_updateNow");
            // A lone decimal point is left as typed until the number follows.
            Do("type edtOdo .");
            Assert.Equal(".", Text(Resource.Id.edtOdo));
            Do("type edtOdo 50000");
            Do("click fabDone_odo");
            Assert.True(Host.RunUntil(() => (double)Vehicle(101)["odometer"] == 50000, TimeSpan.FromSeconds(5)));
            Do("click txt_odo_updateNow");
            // Typing nothing clears the field; Done then shows the empty-odometer error and leaves
            // the stored 50000.
            Do("type edtOdo");
            Do("click fabDone_odo");
            Assert.Contains(S(Resource.String.err_msg_null_odo), WaitForDialog());
            Assert.Equal(50000.0, (double)Vehicle(101)["odometer"]);
        }

        [Fact]
        public void LongPressOnAParkedVehicleSetsItsParkFence()
        {
            // Row 3 is Car 4, parked, whose record is vehicle 104.
            OpenLiveMap(3);
            Do("map press 12.9141 77.6101");
            Assert.Contains(S(Resource.String.Select_option), WaitForDialog());
            // The test expects picking the deactivate_park_fence option to set parkfence to "Y"
            // and to make the link read Deactivate.
            Do("dialog " + S(Resource.String.deactivate_park_fence));
            Assert.True(Host.RunUntil(() => (string)Vehicle(104)["parkfence"] == "Y", TimeSpan.FromSeconds(5)));
            Assert.Equal(S(Resource.String.Deactivate), Text(Resource.Id.txt_parkfence));
            // The link then sends the other request, and turns the fence off.
            Do("click txt_parkfence");
            Assert.True(Host.RunUntil(() => (string)Vehicle(104)["parkfence"] == "N", TimeSpan.FromSeconds(5)));
            Assert.Equal(S(Resource.String.enabled), Text(Resource.Id.txt_parkfence));
            Do("click txt_parkfence");
            Assert.True(Host.RunUntil(() => (string)Vehicle(104)["parkfence"] == "Y", TimeSpan.FromSeconds(5)));
            // The link goes while the car moves, and comes back when it stops.
            Vehicle(104)["speed"] = 30.0;
            Assert.True(Host.RunUntil(() => Host.Current.FindViewById(Resource.Id.txt_parkfence).Visibility == Android.Views.ViewStates.Gone, TimeSpan.FromSeconds(15)));
            Vehicle(104)["speed"] = 0.0;
            Assert.True(Host.RunUntil(() => Host.Current.FindViewById(Resource.Id.txt_parkfence).Visibility == Android.Views.ViewStates.Visible, TimeSpan.FromSeconds(15)));
        }

        [Fact]
        public void ImmobiliseAsksForThePasswordThenSendsTheCommandAndMobiliseFollows()
        {
            // Row 1 is Van 2, whose record is vehicle 102.
            OpenLiveMap(1);
            Do("click txt_immobilise");
            WaitFor<ImmobilizeConfirmNew>();
            // The terms page opens from Read more, and back returns to the confirmation to enter
            // the password.
            Do("click txtReadMore");
            WaitFor<ImmobalisationTerms>();
            Do("back");
            Do("type txtLoginPwd demo123");
            Do("click btnOk");
            WaitForDialog();
            Do("dialog " + S(Resource.String.popup_ok));
            WaitFor<MapInfoLive>();
            // After the OK, the request has gone out once the stored status is no longer empty.
            Assert.True(Host.RunUntil(() => (string)Vehicle(102)["immobalizationStatus"] != "", TimeSpan.FromSeconds(5)));
            // The vehicle carries the command out by the next read, and Mobilise is offered.
            Assert.True(Host.RunUntil(() => Text(Resource.Id.txt_immobilise) == S(Resource.String.vehicleismobilized), TimeSpan.FromSeconds(12)), AndroidHost.Program.Show());
            Do("click txt_immobilise");
            WaitFor<ImmobilizeConfirmNew>();
            Do("type txtLoginPwd demo123");
            Do("click btnOk");
            WaitForDialog();
            Do("dialog " + S(Resource.String.popup_ok));
            WaitFor<MapInfoLive>();
            // The second request is the mobilise one, stored with an "M_" prefix.
            Assert.True(Host.RunUntil(() => ((string)Vehicle(102)["immobalizationStatus"]).StartsWith("M_"), TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void AClosedLiveMapShowsNoDialogOverOtherScreens()
        {
            OpenLiveMap(0);
            Do("back");
            Start<AboutUs>();
            Do("network off");
            // RunUntil must return false, so no dialog appears over AboutUs in 11 seconds with the
            // network off, though the live map was open before.
            Assert.False(Host.RunUntil(() => Host.Dialogs.Any(), TimeSpan.FromSeconds(11)), AndroidHost.Program.Show());
        }

        [Fact]
        public void LeavingTheLiveMapEndsItsRefreshes()
        {
            OpenLiveMap(1);
            Do("back");
            WaitFor<VehicleList_new>();
            // A pass that was already waiting may still read the vehicle once; after that none does, so a
            // pending command stays pending (the vehicle carries it out by its next read).
            Host.Run(TimeSpan.FromSeconds(11));
            Vehicle(102)["immobalizationStatus"] = "I_P";
            Host.Run(TimeSpan.FromSeconds(11));
            Assert.Equal("I_P", (string)Vehicle(102)["immobalizationStatus"]);
        }

        [Fact]
        public void OdometerDigitsAreTheReadingsInACommaLocale()
        {
            // French culture uses a comma as the decimal separator, which the odometer digits must
            // not be split on.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            Vehicle(101)["odometer"] = 12345.6;
            OpenLiveMap(0);
            // 12345.6 is shown units first: txt_odo0 holds 5, each next field the next digit to
            // the left, up to 1 in txt_odo4, and 6 in the decimal field.
            Assert.Equal(("5", "4", "3", "2", "1", "6"), (Text(Resource.Id.txt_odo0), Text(Resource.Id.txt_odo1), Text(Resource.Id.txt_odo2), Text(Resource.Id.txt_odo3), Text(Resource.Id.txt_odo4), Text(Resource.Id.txt_ododec)));
        }

        [Theory]
        [InlineData("en", "You are about to raise a request")]
        [InlineData("es", "Estás a punto de enviar")]
        [InlineData("zh", "您即将提出远程停止此车辆")]
        [InlineData("fr", "Vous êtes sur le point")]
        public void ImmobiliseNoticeIsInTheUsersLanguage(string lang, string start)
        {
            // The language comes from the static lang field, and the notice for action "I" must
            // begin with the given text in that language.
            SharedUtilityFunctions.lang = lang;
            Start<ImmobilizeConfirmNew>(("EXTRA_VEH_NAME", "Truck 1"), ("EXTRA_IMM_ACTION", "I"));
            Assert.StartsWith(start, Text(Resource.Id.txtShort).Trim());
        }
    }
}
