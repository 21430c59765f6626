// Tests of the personnel part's map: PersonInMapScreen and the list that opens it.
using System;
using System.Linq;
using Android.Gms.Maps;
using Android.StandIn;
using App4.Screens;
using Xunit;

namespace App4.Tests.Maps
{
    /// <summary>
    /// The test signs in as LiveMapTests.OpenLiveMap does, then opens the personnel list instead of
    /// the vehicle list.
    /// </summary>
    public class PersonnelTests : Tracking.TrackingTest
    {
        [Fact]
        public void PersonMapShowsThePinAndRefreshMovesIt()
        {
            Start<LoginPassword>(("EXTRA_USER_NAME", "demo"));
            Do("type edt_password demo123");
            Do("click btnConfirm");
            WaitFor<ExpiredPage>();
            Start<PersonnelList>();
            // Rows are tapped only once both people in the store are listed.
            Assert.True(Host.RunUntil(() => Host.Current.FindViewById<Android.Widget.ListView>(Resource.Id.lvPersonnel).Count == 2, TimeSpan.FromSeconds(5)));
            Do("row 0");
            var screen = WaitFor<PersonInMapScreen>();
            // Row 0 passes the first person's id as the string "1".
            Assert.Equal("1", screen.Intent.GetStringExtra("EXTRA_PERSON_ID"));
            Assert.True(Host.RunUntil(() => GoogleMap.Made.Any(m => m.Owner == screen && m.Markers.Count == 1), TimeSpan.FromSeconds(5)));
            var pin = GoogleMap.Made.Last(m => m.Owner == screen).Markers.Single();
            Assert.Equal("12.9716,77.5946", pin.Position.ToString());
            Store.All("personnel").First()["lat"] = 12.99;
            Do("menu Refresh");
            // The same marker object must move, so Refresh updates the pin in place rather than
            // making a new one.
            Assert.True(Host.RunUntil(() => pin.Position.Latitude == 12.99, TimeSpan.FromSeconds(5)));
            Do("up");
            WaitFor<PersonnelList>();
            // A person with no position yet gets a pin once a refresh brings one.
            Store.All("personnel").First()["lat"] = 0.0;
            Start<PersonnelList>();
            Assert.True(Host.RunUntil(() => Host.Current.FindViewById<Android.Widget.ListView>(Resource.Id.lvPersonnel).Count == 2, TimeSpan.FromSeconds(5)));
            Do("row 0");
            screen = WaitFor<PersonInMapScreen>();
            // Latitude 0.0 at opening gives no pin; the new latitude must give the map exactly one
            // marker after Refresh.
            Store.All("personnel").First()["lat"] = 12.98;
            Do("menu Refresh");
            Assert.True(Host.RunUntil(() => GoogleMap.Made.Any(m => m.Owner == screen && m.Markers.Count == 1), TimeSpan.FromSeconds(5)));
        }
    }
}
