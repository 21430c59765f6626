// Part of the stand-in for the tracking web service: TrackView personnel positions (mobile_personnel_by_id, mobile_personnel).
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace AvlServer
{
    static class Personnel
    {
        public static void Map(WebApplication app)
        {
            // The app sends no session token; dbUrl (its stored sign-in details) is not needed to find the person.
            app.On("/mobile_personnel_by_id", r => r.Store.All("personnel").Where(p => p["personId"].ToString() == r.Q("personId").Trim()).Select(Person).ToList(), auth: false);
            // Everyone the seed tracks: the list screen of the personnel part.
            app.On("/mobile_personnel", r => r.Store.All("personnel").Select(Person).ToList(), auth: false);
        }

        static object Person(System.Text.Json.Nodes.JsonObject p) => new
        {
            personId = (long)p["personId"], firstName = (string)p["firstName"], mobile = (string)p["mobile"],
            dateTimeDisplay = Store.Fmt(DateTime.Now.AddMinutes(-(double)p["seenMin"]), "dd-MMM-yyyy hh:mm tt"),
            batteryLevel = (int)p["batteryLevel"], noOfSatellite = (int)p["noOfSatellite"], locationMode = (string)p["locationMode"],
            signalSource = (string)p["signalSource"], disconnected = (string)p["disconnected"], lat = (double)p["lat"], lon = (double)p["lon"],
        };
    }
}
