// Tests of places and fences: AddPlace and POIAdd with the category list, the point picker (POIAddMap), FenceList, and the lost-network page.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Gms.Maps;
using Android.StandIn;
using App4.Screens;
using Xunit;

namespace App4.Tests.Maps
{
    /// <summary>
    /// Places are added from the live map, as the app does, and checked in the places records of
    /// Store.
    /// </summary>
    public class PlacesTests : Tracking.TrackingTest
    {
        /// <summary>
        /// FirstOrDefault gives null while no place has the name, which the waits below rely on.
        /// </summary>
        JsonObject Place(string name) => Store.All("places").FirstOrDefault(p => (string)p["name"] == name);

        static GoogleMap MapOf(Android.App.Activity screen, int markers)
        {
            // At least the given number of markers must be on a map owned by the screen; the
            // newest such map is returned.
            Assert.True(Host.RunUntil(() => GoogleMap.Made.Any(m => m.Owner == screen && m.Markers.Count >= markers), TimeSpan.FromSeconds(5)), AndroidHost.Program.Show());
            return GoogleMap.Made.Last(m => m.Owner == screen);
        }

        /// <summary>Waits for the category list to load; the caller then taps a row.</summary>
        static void WaitForCategories()
        {
            WaitFor<POItypes>();
            // The list is ready once all four categories are loaded.
            Assert.True(Host.RunUntil(() => Host.Current.FindViewById<Android.Widget.ListView>(Resource.Id.lvPOITypeList).Count == 4, TimeSpan.FromSeconds(5)));
        }

        /// <summary>From the live map: long press, "Save as a new place", then name and category, and Done.</summary>
        static void AddPlaceFromLiveMap(string name)
        {
            // The press is at the vehicle's position, so the saved place takes these coordinates.
            Do("map press 12.9756 77.605");
            WaitForDialog();
            Do("dialog " + S(Resource.String.save_as_new_poi));
            WaitFor<AddPlace>();
            // A pending location permission request is granted so that the screen can load its
            // map.
            if (Host.PendingPermissionRequest != null) Do("allow");
            MapOf(Host.Current, 1);
            Do("type edt_poiname " + name);
            Do("click edt_poiCategory");
            WaitForCategories();
            Do("row 1");
            // Row 1 of the categories is Warehouse, saved as category 2.
            Assert.Equal("Warehouse", WaitFor<AddPlace>().FindViewById<Android.Widget.EditText>(Resource.Id.edt_poiCategory).Text);
            Do("click fabDone");
        }

        [Fact]
        public void AddPlaceSavesThePlaceAndRefusesANameInUse()
        {
            LiveMapTests.OpenLiveMap(0);
            AddPlaceFromLiveMap("Gate 2");
            WaitFor<MapInfoLive>();
            var saved = Place("Gate 2");
            Assert.Equal((12.9756, 77.605, 2.0), ((double)saved["lat"], (double)saved["lon"], (double)saved["category"]));
            AddPlaceFromLiveMap("head office");
            // Both "head office" here and "Head office" in the next test are refused as names in
            // use, and the add screen stays open.
            Assert.Contains(S(Resource.String.place_name_already_exists), WaitForDialog());
            Assert.IsType<AddPlace>(Host.Current);
            Do("dialog OK");
            // With no last fix the locator waits for the next one.
            Do("click ll_map_locator");
            Do("location 12.96 77.59 gps");
            Assert.True(Host.RunUntil(() => MapOf(Host.Current, 1).Markers.Any(m => m.Title == "My location" && m.Position.ToString() == "12.96,77.59"), TimeSpan.FromSeconds(5)), AndroidHost.Program.Show());
        }

        [Fact]
        public void PoiAddSavesThePlaceAndRefusesANameInUse()
        {
            LiveMapTests.OpenLiveMap(0);
            var screen = Start<POIAdd>(("EXTRA_ORIGIN", "INFOVIEW"), ("EXTRA_LAT", "12.95"), ("EXTRA_LON", "77.6"));
            Assert.Equal("12.95,77.6", MapOf(screen, 1).Markers[0].Position.ToString());
            Do("type edt_poiname Head office");
            // Done with no category chosen first opens the category list, and a second Done saves.
            Do("click fabDone");
            WaitForCategories();
            Do("row 0");
            WaitFor<POIAdd>();
            Do("click fabDone");
            Assert.Contains(S(Resource.String.place_name_already_exists), WaitForDialog());
            Do("dialog OK");
            Do("type edt_poiname Gate 3");
            Do("click fabDone");
            Assert.True(Host.RunUntil(() => Place("Gate 3") != null, TimeSpan.FromSeconds(5)));
            // The place is saved at the latitude passed in EXTRA_LAT.
            Assert.Equal(12.95, (double)Place("Gate 3")["lat"]);
        }

        [Fact]
        public void PlacesKeepTheirCoordinatesInACommaLocale()
        {
            LiveMapTests.OpenLiveMap(0);
            // The culture is switched after the live map opens, so only adding the place runs with
            // a comma separator.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            AddPlaceFromLiveMap("Gate 2");
            WaitFor<MapInfoLive>();
            Assert.Equal((12.9756, 77.605), ((double)Place("Gate 2")["lat"], (double)Place("Gate 2")["lon"]));
            // The extras are written with commas here, and must still be saved as 12.95 and 77.6.
            Start<POIAdd>(("EXTRA_ORIGIN", "INFOVIEW"), ("EXTRA_LAT", "12,95"), ("EXTRA_LON", "77,6"));
            Do("type edt_poiname Gate 3");
            Do("click fabDone");
            WaitForCategories();
            Do("row 0");
            WaitFor<POIAdd>();
            Do("click fabDone");
            Assert.True(Host.RunUntil(() => Place("Gate 3") != null, TimeSpan.FromSeconds(5)));
            Assert.Equal((12.95, 77.6), ((double)Place("Gate 3")["lat"], (double)Place("Gate 3")["lon"]));
        }

        [Fact]
        public void PointPickerReturnsTheDraggedPointAndRadiusAndItsAddressSearchFails()
        {
            LiveMapTests.OpenLiveMap(0);
            Do("map press 12.9756 77.605");
            WaitForDialog();
            Do("dialog " + S(Resource.String.save_as_new_poi));
            WaitFor<AddPlace>();
            if (Host.PendingPermissionRequest != null) Do("allow");
            MapOf(Host.Current, 1);
            Do("click edt_poiname_addr");
            var map = MapOf(WaitFor<POIAddMap>(), 3);
            Do("type searchTxt MG Road");
            // The address search gives this toast rather than a result, yet the typed text is
            // still handed back below.
            Assert.Contains("Unable to process at this moment!!!", Host.Toasts);
            // Dragging marker 0 moves the circle's center with it.
            Do("map drag 0 12.97 77.6");
            Assert.Equal("12.97,77.6", map.Circles.Single().Center.ToString());
            // Marker 2 sets the radius: 0.0007 degrees of latitude from the center is roughly 78
            // m, expected as 77.9 to one decimal.
            Do("map drag 2 12.9707 77.6");
            Assert.Equal(77.9, map.Circles.Single().Radius, 1);
            // The test expects the radius to still read 77.9 after this second, farther drag.
            Do("map drag 2 12.9718 77.6");
            Assert.Equal(77.9, map.Circles.Single().Radius, 1);
            Do("click fab_done");
            var back = WaitFor<AddPlace>();
            Assert.Equal("12.97,77.6", MapOf(back, 1).Markers.Single(m => m.Title == "My location").Position.ToString());
            Assert.Equal(77.9, MapOf(back, 1).Circles.Single().Radius, 1);
            // The picker hands back its point, radius and search text to the add screen.
            Assert.Equal("MG Road", back.FindViewById<Android.Widget.EditText>(Resource.Id.edt_poiname_addr).Text);
        }

        [Fact]
        public void PickedPointReachesPoiAddAndAddPlaceWhicheverWayThePickerIsLeft()
        {
            LiveMapTests.OpenLiveMap(0);
            // The picker is left by its done button from POIAdd, and by the Done menu item and by
            // back from AddPlace.
            foreach (var (screen, leave) in new[] { (typeof(POIAdd), "click fab_done"), (typeof(AddPlace), "menu Done"), (typeof(AddPlace), "back") })
            {
                var from = Host.Start(screen, new Android.Content.Intent().PutExtra("EXTRA_ORIGIN", "INFOVIEW").PutExtra("EXTRA_LAT", "12.95").PutExtra("EXTRA_LON", "77.6"));
                if (Host.PendingPermissionRequest != null) Do("allow");
                MapOf(from, 1);
                Do("click edt_poiname_addr");
                MapOf(WaitFor<POIAddMap>(), 3);
                Do("type searchTxt MG Road");
                Do("map drag 0 12.97 77.6");
                Do(leave);
                // Each way must return to the screen the picker was opened from.
                Assert.True(Host.RunUntil(() => Host.Current == from, TimeSpan.FromSeconds(5)), AndroidHost.Program.Show());
                Assert.Equal("12.97,77.6", MapOf(from, 1).Markers.Single(m => m.Title == "My location").Position.ToString());
                // No radius drag is made here, so AddPlace must show a 30 m circle.
                if (from is AddPlace) Assert.Equal(30, MapOf(from, 1).Circles.Single().Radius);
            }
        }

        [Fact]
        public void FenceListOpensFromTheLiveMapAndTurnsAFenceOn()
        {
            LiveMapTests.OpenLiveMap(0);
            Do("click txt_geofence_viewDet");
            WaitFor<FenceList>();
            Assert.True(Host.RunUntil(() => Host.Current.FindViewById<Android.Widget.ListView>(Resource.Id.lvFenceList).Count == 2, TimeSpan.FromSeconds(5)));
            // The vehicle's fence ids are read before the tap, so the change can be compared with
            // wasOn.
            var fences = Store.All("vehicles").First(v => (long)v["vehicleID"] == 101)["fences"].AsArray();
            bool wasOn = fences.Any(f => (long)f == 1);
            Do("row 0");
            // Tapping row 0 toggles fence 1 for the vehicle, whichever state it started in.
            Assert.True(Host.RunUntil(() => fences.Any(f => (long)f == 1) != wasOn, TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void LiveMapWithoutNetworkOpensTheLostConnectionPage()
        {
            LiveMapTests.OpenLiveMap(0);
            Do("network off");
            // With the network off, the live map must move to the lost-connection page.
            WaitFor<ConnectionLostPage>(10);
        }
    }
}
