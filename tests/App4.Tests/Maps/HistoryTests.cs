// Tests of trip history (options, list, playback) and the usage and trip charts, opened from the live map as the app does.
using System;
using System.Linq;
using Android.Gms.Maps;
using Android.StandIn;
using App4.Screens;
using OxyPlot.Series;
using Xunit;

namespace App4.Tests.Maps
{
    /// <summary>
    /// Each test starts from the live map of row 0, as the app does, and checks the trip screens
    /// against the records in Store.
    /// </summary>
    public class HistoryTests : Tracking.TrackingTest
    {
        static TripHistoryOptions OpenHistoryOptions()
        {
            LiveMapTests.OpenLiveMap(0);
            Do("menu History");
            // The History menu item of the live map opens the options screen, which is returned
            // for the caller.
            return WaitFor<TripHistoryOptions>();
        }

        /// <summary>Picks today from 7:00 to 11:00 in the custom panel and waits for the trip list.</summary>
        static TripHistoryList OpenTodaysTrips()
        {
            OpenHistoryOptions();
            Do("click ll_custom");
            Do("click edt_history_date");
            Do("date " + DateTime.Today.ToString("yyyy-MM-dd"));
            Do("click edt_history_time_from");
            Do("time 7:00");
            Do("dialog OK");
            Do("click edt_history_time_to");
            Do("time 11:00");
            Do("dialog OK");
            Do("click txt_done");
            return WaitFor<TripHistoryList>(15);
        }

        /// <summary>
        /// Counts the items of a ListView on whichever screen is current.
        /// </summary>
        static int Rows(int listId) => Host.Current.FindViewById<Android.Widget.ListView>(listId).Count;

        [Fact]
        public void CustomDateCanBeAnyDayOfTheLastSixMonths()
        {
            OpenHistoryOptions();
            Do("click ll_custom");
            Do("click edt_history_date");
            // The picked day is the one after the date six months back, the oldest day the test
            // name covers; on the 15th it lands on the 16th, six months earlier.
            Do("date " + DateTime.Today.AddMonths(-6).AddDays(1).ToString("yyyy-MM-dd"));
        }

        [Fact]
        public void CustomRangeOpensTheTripsOfThatRange()
        {
            var list = OpenTodaysTrips();
            var d = DateTime.Today;
            // Both extras are written as day/month/year and hour:minute:second without zero
            // padding, so 7:00 on the 5th of month 3 reads "5/3/YYYY 7:0:0".
            Assert.Equal($"{d.Day}/{d.Month}/{d.Year} 7:0:0", list.Intent.GetStringExtra("EXTRA_FROM"));
            Assert.Equal($"{d.Day}/{d.Month}/{d.Year} 11:0:0", list.Intent.GetStringExtra("EXTRA_TO"));
            // The range from 7:00 to 11:00 today must hold two trips, the first running from Depot
            // to Cubbon Park.
            Assert.True(Host.RunUntil(() => Rows(Resource.Id.lv_triphistory) == 2, TimeSpan.FromSeconds(5)));
            Assert.Contains("row 0: 07:40 AM | Depot, Peenya | 08:30 AM | Cubbon Park | 26.3 km", AndroidHost.Program.Show());
        }

        [Fact]
        public void LastHourOpensTheTripOfThatHour()
        {
            // Three points are seeded 30, 20 and 10 minutes ago: ignition on and stopped, on and
            // moving at 40, then off; longitude grows with minutesAgo, so the 30-minute point sits
            // at 77.63.
            foreach (var (minutesAgo, ig, speed) in new[] { (30, "Y", 0.0), (20, "Y", 40.0), (10, "N", 0.0) })
            {
                var t = DateTime.Now.AddMinutes(-minutesAgo);
                Store.Data["points"].AsArray().Add(new System.Text.Json.Nodes.JsonObject
                {
                    ["vehicleId"] = 101, ["at"] = AvlServer.Store.Iso(t), ["lat"] = 12.97, ["lon"] = 77.6 + minutesAgo / 1000.0,
                    ["spd"] = speed, ["ang"] = 0.0, ["odo"] = 45300.0, ["ig"] = ig, ["loc"] = "Stop " + minutesAgo,
                });
            }
            OpenHistoryOptions();
            Do("click ll_one_hr");
            WaitFor<TripHistoryList>(15);
            Assert.True(Host.RunUntil(() => Rows(Resource.Id.lv_triphistory) == 1, TimeSpan.FromSeconds(5)));
            // The one trip of the last hour starts at the place of the earliest point, "Stop 30".
            Assert.Contains("| Stop 30 |", AndroidHost.Program.Show());
        }

        [Fact]
        public void PresetWithoutTripsShowsTheMessage()
        {
            OpenHistoryOptions();
            Do("click ll_yesterday");
            var yesterday = DateTime.Today.AddDays(-1);
            // The no-trips dialog names yesterday's short month in invariant culture, such as
            // "Mar", and the options screen stays current.
            Assert.Contains(yesterday.ToString("MMM", System.Globalization.CultureInfo.InvariantCulture), WaitForDialog());
            Assert.IsType<TripHistoryOptions>(Host.Current);
            // Closed from the trip list with no trips kept, the list leaves no progress dialog.
            App4.AVLViewShared.Data.SharedUtilityFunctions.tracklist = null;
            Start<TripHistoryOptions>(("EXTRA_ORIGIN", "HISTORY"));
            Do("click ll_close");
            WaitFor<TripHistoryList>();
            Assert.True(Host.RunUntil(() => !Host.Dialogs.Any(d => d is Android.App.ProgressDialog && d.IsShowing), TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void TappingATripShowsItsRouteAndPlayMovesTheVehicle()
        {
            var list = OpenTodaysTrips();
            // The newest map made for the list screen is the one whose markers and lines the test
            // reads.
            var map = GoogleMap.Made.Last(m => m.Owner == list);
            // The three markers are Start, End and the vehicle, which is read at index 2 below.
            Assert.True(Host.RunUntil(() => map.Markers.Count == 3, TimeSpan.FromSeconds(10)));
            Assert.Equal("13.028,77.52", map.Markers.Single(m => m.Title == "Start").Position.ToString());
            Assert.Equal("12.9756,77.605", map.Markers.Single(m => m.Title == "End").Position.ToString());
            Assert.Equal(6, map.Polylines.Count);
            // Tapping row 1 moves the camera to that trip, so its point near Cubbon Park is in
            // view and the route's start at 13.028 is not.
            Do("row 1");
            Assert.True(map.Projection.VisibleRegion.LatLngBounds.Contains(new Android.Gms.Maps.Model.LatLng(12.976, 77.599)));
            Assert.False(map.Projection.VisibleRegion.LatLngBounds.Contains(new Android.Gms.Maps.Model.LatLng(13.028, 77.52)));
            Do("click li_play");
            var vehicle = map.Markers[2];
            // Playback starts from the start at latitude 13.028, so any latitude below 13.0 shows
            // the vehicle marker has moved along the route.
            Assert.True(Host.RunUntil(() => vehicle.Position.Latitude < 13.0, TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void UsageChartsHoldTheServiceFiguresForEachPeriod()
        {
            LiveMapTests.OpenLiveMap(0);
            Do("click ll_usages");
            WaitFor<Usages>();
            // Pie yields null until the plot has a model, and Single expects exactly one series in
            // it.
            PieSeries Pie() => (PieSeries)Host.Current.FindViewById<OxyPlot.Xamarin.Android.PlotView>(Resource.Id.v_usages).Model?.Series.Single();
            Assert.True(Host.RunUntil(() => Pie() != null, TimeSpan.FromSeconds(5)));
            // The slice values for yesterday are kept so the month tab can be shown to replace
            // them with other figures.
            var yesterday = Pie().Slices.Select(s => s.Value).ToArray();
            Assert.Equal("4h 30m", Text(Resource.Id.txtMovingVal));
            Do("click llMonth");
            Assert.True(Host.RunUntil(() => !Pie().Slices.Select(s => s.Value).SequenceEqual(yesterday), TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void TripDetailsChartsHoldTheDailyDistanceAndFuel()
        {
            LiveMapTests.OpenLiveMap(0);
            // The distance and trip count come in as extras, and the daily column chart must come
            // to hold the passed 62.4.
            Start<TripDetails>(("EXTRA_ORIGIN", "INFOVIEW"), ("EXTRA_DISTANCE", "62.4"), ("EXTRA_TRIPS", "2"));
            double[] Columns() => ((ColumnSeries)Host.Current.FindViewById<OxyPlot.Xamarin.Android.PlotView>(Resource.Id.v_trip).Model.Series.Single()).Items.Select(c => c.Value).ToArray();
            Assert.True(Host.RunUntil(() => Columns().Contains(62.4), TimeSpan.FromSeconds(5)), AndroidHost.Program.Show());
            Do("click llFuel_txt");
            // After the fuel tab is tapped, the same plot's columns must include 7.1.
            Assert.Contains(7.1, Columns());
        }
    }
}
