// Part of the stand-in for the tracking web service: dashboard, vehicles, positions, trips, alerts and places.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;

namespace AvlServer
{
    static class Vehicles
    {
        public static void Map(WebApplication app)
        {
            app.On("/mobile_getLiteDashboard_v3", Dashboard);
            app.On("/mobile_getVehicleInfoLite_v3", r => Info(r, r.Vehicle("vehicleId")));
            app.On("/mobile_getVehicleLoc_lang_v1", r => Locator(r, r.Vehicle("vehicleId")));
            app.On("/getVehMovingStatus", r => r.Vehicle("plateCode") is JsonObject v ? (Status(v) == "M" ? "M" : "S") : null);
            app.On("/mobile_updateOdometerAnyway_v1", r =>
            {
                var v = r.Vehicle("vehicleId");
                if (v == null || !double.TryParse(r.Q("odometerVal").Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double odo) || odo < 0) return "E";
                v["odometer"] = odo;
                v["odoUpdated"] = Store.Fmt(DateTime.Now, "dd-MMM-yyyy hh:mm tt");
                return "S";
            });
            app.On("/mobile_getVehicleInfoLite2_trip_v2", r => r.Vehicle("vehicleId") is JsonObject v
                ? new[] { Week(r, v, "km"), Week(r, v, "fuel") } : null);
            app.On("/mobile_getVehicleInfoLite2_usage_v2", r =>
            {
                var v = r.Vehicle("vehicleId");
                if (v == null) return null;
                var t = DateTime.Today;
                var (from, to) = r.Q("period") switch { "1" => (t.AddDays(-1), t.AddDays(-1)), "2" => (t.AddDays(-6), t), _ => (t.AddDays(1 - t.Day), t) };
                var days = r.Of("days", v).Where(d => Store.At(d).Date >= from && Store.At(d).Date <= to).ToList();
                return new[] { "moving", "idle", "stop" }.Select((k, i) => Kv(i + 1, char.ToUpper(k[0]) + k[1..], HoursMinutes(days.Sum(d => (double)d[k]))));
            });
            app.On("/mobile_getTemperature_v1", r => r.Vehicle("vehicleId")?["sensors"].AsArray().Select((s, i) => Kv(i + 1, (string)s["name"], (double)s["value"])));
            app.On("/mobile_getLiteAlertCount_v1_new", AlertCount);
            app.On("/mobile_getLiteAlertCount_v1", AlertCount);
            app.On("/mobile_getLiteAlertDetails_v1_new", r => AlertDetails(r, r.Q("alertTypecode")));
            app.On("/mobile_getLiteAlertDetails_v1", r => AlertDetails(r, r.Q("alertTypeId")));
            app.On("/getAllSetAlerts", r =>
            {
                var v = r.Vehicle("plateCode");
                if (v == null) return null;
                var day = Store.Date(r.Q("selectedDate"))?.Date ?? DateTime.Today;
                var list = AlertsOn(r, v, day).ToList();
                return new { alerts = r.Store.All("alertTypes").Select(t => new { alertTypeCode = t["code"].ToString(), alertTypeName = (string)t["name"], alertCount = list.Count(a => a["type"].ToString() == t["code"].ToString()) }) };
            });
            app.On("/getAllVehiclesWithAlertCount", r =>
            {
                var day = Store.Date(r.Q("selectedDate"))?.Date ?? DateTime.Today;
                return new { vehicles = r.Vehicles.Select(v => new { plateCode = v["vehicleID"].ToString(), plate = (string)v["plateNumber"], vehicleName = (string)v["vehicleName"], alertCount = AlertsOn(r, v, day).Count() }) };
            });
            app.On("/mobile_getVehicleTrackHistory", r =>
            {
                var v = r.Vehicle("vehicleId");
                var (from, to) = (Store.Date(r.Q("from")), Store.Date(r.Q("to")));
                if (v == null || from == null || to == null) return null;
                return Trips(r, v, from.Value, to.Value).Select(t => TrackList(r, v, t));
            });
            app.On("/mobile_getVehicleHistory_v1", r =>
            {
                var v = r.Vehicle("vehicleId");
                var (from, to) = (Store.Date(r.Q("from")), Store.Date(r.Q("to")));
                if (v == null || from == null || to == null) return null;
                return Points(r, v, from.Value, to.Value).Select((p, i) => new
                {
                    vehicleId = (long)v["vehicleID"], speed = (double)p["spd"], angle = (double)p["ang"], datetime = Store.Fmt(Store.At(p), "yyyy-MM-dd HH:mm:ss"),
                    longitude = (double)p["lon"], latitude = (double)p["lat"], locationname = (string)p["loc"], odometervalue = (double)p["odo"], driver = (string)v["driver"],
                    datetimedisp = Store.Fmt(Store.At(p), "dd-MMM-yyyy hh:mm tt"), disConnected = "N", igOn = (string)p["ig"], index = i,
                    status = (string)p["ig"] == "N" ? "R" : (double)p["spd"] > 5 ? "M" : "S", parkfence = (string)v["parkfence"],
                });
            });

            app.On("/mobile_setParkFence_v1", r => Set(r.Vehicle("vehicleId"), "parkfence", r.Q("isEnable") == "Y" ? "Y" : "N"));
            app.On("/mobile_imobilize_getVehMovingStatus", r => r.Vehicle("plateCode") is JsonObject v ? new { status = Status(v) == "M" ? "M" : "I" } : null);
            app.On("/mobile_immobilize_vehilcle", r => Immobilise(r, "I_P"));
            app.On("/mobile_mobilize_vehilcle", r => Immobilise(r, "M_P"));

            app.On("/mobile_getWayPointType_v1", r => r.Store.Data["poiTypes"].DeepClone());
            app.On("/mobile_saveAsPOI_v1_modified", r =>
            {
                string name = r.Q("way_name").Trim();
                if (name == "" || r.Q("lat") == "" || r.Q("lng") == "") return "E";
                if (Places(r).Any(p => string.Equals((string)p["name"], name, StringComparison.OrdinalIgnoreCase))) return "way_point_exists";
                r.Store.Data["places"].AsArray().Add(new JsonObject
                {
                    ["id"] = r.Store.NextId("places"), ["org"] = r.S.Org, ["name"] = name, ["lat"] = r.D("lat"), ["lon"] = r.D("lng"),
                    ["category"] = r.D("category"), ["buffer"] = r.D("buffer"),
                });
                return "S";
            });
            app.On("/mobile_getFenceList_v1", r => r.Vehicle("vehicleId") is JsonObject v
                ? Places(r).Select(p => Kv((long)p["id"], (string)p["name"], (double)p["buffer"], Fenced(v, p) ? "Y" : "N")) : null);
            app.On("/mobile_setSpotFenceEnable_v1", r =>
            {
                var v = r.Vehicle("vehicleId");
                var p = Places(r).FirstOrDefault(x => x["id"].ToString() == r.Q("wayId"));
                if (v == null || p == null) return "E";
                var fences = v["fences"].AsArray();
                foreach (var f in fences.Where(f => (long)f == (long)p["id"]).ToList()) fences.Remove(f);
                if (r.Q("status") == "Y") fences.Add((long)p["id"]);
                return "S";
            });
            app.On("/mobile_getWayPointDetails_v1", r => Places(r).FirstOrDefault(x => x["id"].ToString() == r.Q("wayid")) is JsonObject p ? new
            {
                slno = 1, wayPointId = (long)p["id"], wayPointName = (string)p["name"], wayPointBuffer = (int)(double)p["buffer"], wayPointLat = (float)(double)p["lat"],
                wayPointLng = (float)(double)p["lon"], wayPointCategory = (long)(double)p["category"], zoneType = "C", noGoZone = "N", speed = 0,
            } : null);
        }

        static object Dashboard(Req r)
        {
            var vs = r.Vehicles.ToList();
            JsonArray Group(Func<JsonObject, bool> pick, Func<JsonObject, double> value) =>
                new JsonArray(vs.Where(pick).Select(v => Kv((long)v["vehicleID"], (string)v["vehicleName"], value(v), (string)v["plateNumber"], Status(v))).ToArray());
            int Alerts(JsonObject v) => AlertsOn(r, v, DateTime.Today).Count();
            return new JsonObject
            {
                ["o_no_of_vehicles"] = vs.Count,
                ["o_moving_vehicles"] = vs.Count(v => Status(v) == "M"),
                ["o_stopped_vehicles"] = vs.Count(v => Status(v) == "R"),
                ["o_idling"] = vs.Count(v => Status(v) == "S"),
                ["o_disconnected_devices"] = vs.Count(v => Status(v) == "I"),
                ["o_alerts"] = vs.Sum(Alerts),
                ["o_loss"] = 0,
                ["o_no_of_veh_cur"] = Group(v => true, v => (double)v["speed"]),
                ["o_moving_veh_cur"] = Group(v => Status(v) == "M", v => (double)v["speed"]),
                ["o_stopped_veh_cur"] = Group(v => Status(v) == "R", v => 0),
                ["o_idling_veh_cur"] = Group(v => Status(v) == "S", v => 0),
                ["o_disconnected_dev_cur"] = Group(v => Status(v) == "I", v => 0),
                ["o_alerts_cur"] = Group(v => Alerts(v) > 0, v => Alerts(v)),
                ["o_report"] = new JsonArray(vs.Select(v =>
                {
                    var d = Today(r, v);
                    return (JsonNode)Node(new
                    {
                        vehicleID = (long)v["vehicleID"], vehicleName = (string)v["vehicleName"], vehicleDisplayName = (string)v["vehicleName"], plateNumber = (string)v["plateNumber"],
                        driverName = (string)v["driver"], vehicleType = (string)v["vehicleType"], vehicleType_en = (string)v["vehicleType"], groupName = (string)v["groupName"],
                        make = (string)v["make"], model = (string)v["model"], lastUpdate = Seen(v), code = Status(v), seatBelt = (string)v["seatBelt"], acOn = (string)v["acOn"],
                        doorOpen = (string)v["doorOpen"], ignitionOn = (string)v["ig"] == "Y" ? "ignition-icon" : "ignition-icon-red", cameraOn = (string)v["cameraOn"],
                        disconnected = Status(v) switch { "I" => "grey", "S" => "blue", "M" => "green", _ => "red" },
                        speed = (long)(double)v["speed"], satellites = (long)v["satellites"], odometer_reading = (double)v["odometer"], engineHr = (long)v["engineHr"], gsm = (long)v["gsm"],
                        imeiNumber = (string)v["imei"], scount = (long)Alerts(v), distance_covered = D(d, "km"), igDur = Dur(D(d, "moving") + D(d, "idle")), movDur = Dur(D(d, "moving")),
                        stopDur = Dur(D(d, "stop")), longitude = (double)v["lon"], latitude = (double)v["lat"], hoursPlied = Dur(D(d, "moving")), angle = (double)v["angle"],
                        parkfence = (string)v["parkfence"],
                    });
                }).ToArray()),
            };
        }

        static object Info(Req r, JsonObject v)
        {
            if (v == null) return null;
            // The vehicle's device carries out a pending immobilise or mobilise (I_P, M_P) by the next read.
            if (((string)v["immobalizationStatus"]).EndsWith("_P")) v["immobalizationStatus"] = ((string)v["immobalizationStatus"])[0] + "_S";
            var d = Today(r, v);
            var trip = Trips(r, v, DateTime.Today, DateTime.Now).LastOrDefault();
            var alerts = AlertsOn(r, v, DateTime.Today).ToList();
            string status = Status(v);
            return new
            {
                objusage = new[] { Kv(1, "Moving", HoursMinutes(D(d, "moving"))), Kv(2, "Idle", HoursMinutes(D(d, "idle"))), Kv(3, "Stop", HoursMinutes(D(d, "stop"))) },
                objdst = Week(r, v, "km"), objfuel = Week(r, v, "fuel"),
                vehicle_id = (long)v["vehicleID"], vehicleName = (string)v["vehicleName"], yearOfManufacture = (long)v["year"], make = (string)v["make"], model = (string)v["model"],
                vType = (string)v["vehicleType"], plateNumber = (string)v["plateNumber"], plate = (string)v["plateNumber"], vinNum = (string)v["vin"], color = (string)v["color"],
                odometer_reading = (double)v["odometer"], fuel_reading = (double)v["fuel"], vActive = "Y", vLocation = (string)v["location"], driver = (string)v["driver"],
                group = (string)v["groupName"], seat = (string)v["seatBelt"], cam = (string)v["cameraOn"], ac = (string)v["acOn"], temp = (string)v["temp"], door = (string)v["doorOpen"],
                ig = (string)v["disconnected"] == "Y" ? "N" : "Y", speed = (int)(double)v["speed"], speed_d = (double)v["speed"], status, statusValue = status,
                lastUpdate = Seen(v), lastUpdateStr = Seen(v), cnt = (long)alerts.Count, fuelConfig = (string)v["fuelSensor"], fuelSensorEnabled = (string)v["fuelSensor"],
                imei = (string)v["imei"], deviceId = (string)v["imei"], deviceModelCode = (string)v["deviceModelCode"], mobile = (string)v["mobile"],
                igDur = Dur(D(d, "moving") + D(d, "idle")), movDur = Dur(D(d, "moving")), immobalizationStatus = (string)v["immobalizationStatus"],
                immobilized = (string)v["immobalizationStatus"] == "I_S" ? "Y" : "N", immobilizable = (string)v["immobilizeSupported"],
                device_immobilise_supported = (string)v["immobilizeSupported"], immobWS = "", immobWSPath = "",
                lastRemoteImmobilizeTimeDisplay = (string)v["immobilizeTime"] ?? "", parkalert = (string)v["parkfence"], engineHr = (long)v["engineHr"],
                distance_covered = D(d, "km"), fuel_consumed = D(d, "fuel"), trips = (double)Trips(r, v, DateTime.Today, DateTime.Now).Count,
                dash_cam_enabled = (string)v["dashCam"] == "Y" ? "Y" : "N",
                dash_cam_url = (string)v["dashCam"] == "Y" ? $"{r.Http.Request.Scheme}://{r.Http.Request.Host}/dashcam/" : "", driverHrCode = (string)v["driverHrCode"], driverIdent = (string)v["driverIdent"], driverIdType = (string)v["driverIdType"],
                tripStartLoc = trip == null ? "" : (string)trip[0]["loc"], tripStartTime = trip == null ? "" : Store.Fmt(Store.At(trip[0]), "hh:mm tt"),
                tripDur = trip == null ? "" : Dur((Store.At(trip[^1]) - Store.At(trip[0])).TotalHours), ignStartLoc = trip == null ? "" : (string)trip[0]["loc"],
                odoUpdated = (string)v["odoUpdated"], avgSpeed = trip == null ? 0 : Math.Round(trip.Average(p => (double)p["spd"]), 1),
                violation = alerts.Count(a => (int)a["type"] == 1), tankCap = (double)v["tankCap"],
                yesterDayAlertCount = (long)AlertsOn(r, v, DateTime.Today.AddDays(-1)).Count(),
                poiZoneCount = (long)Places(r).Count(), fencedPoiZoneCount = (long)Places(r).Count(p => Fenced(v, p)),
            };
        }

        static object Locator(Req r, JsonObject v)
        {
            if (v == null) return null;
            var d = Today(r, v);
            return new
            {
                vehicleId = (long)v["vehicleID"], speed = (double)v["speed"], angle = (double)v["angle"], datetime = Store.Fmt(Seen0(v), "yyyy-MM-dd HH:mm:ss"),
                longitude = (double)v["lon"], latitude = (double)v["lat"], locationname = (string)v["location"], odometervalue = (double)v["odometer"], driver = (string)v["driver"],
                datetimedisp = Seen(v), disConnected = (string)v["disconnected"], igDur = Dur(D(d, "moving") + D(d, "idle")), movDur = Dur(D(d, "moving")),
                parkfence = (string)v["parkfence"], igOn = (string)v["ig"], enginehrs = (long)v["engineHr"], fuellitre = (double)v["fuel"],
                fuellevel = Math.Round(100 * (double)v["fuel"] / (double)v["tankCap"], 1), index = 0, status = Status(v),
            };
        }

        static object Immobilise(Req r, string state)
        {
            var v = r.Vehicle("plateCode");
            if (v == null || (string)v["immobilizeSupported"] != "Y" || (string)v["imei"] != r.Q("imei")) return null;
            v["immobalizationStatus"] = state;
            v["immobilizeTime"] = Store.Fmt(DateTime.Now, "dd-MMM-yyyy hh:mm tt");
            return new { status = "S" };
        }

        static object AlertCount(Req r) => r.Vehicle("vehicleId") is JsonObject v
            ? r.Store.All("alertTypes").Select(t => Kv((int)t["code"], (string)t["name"], AlertsOn(r, v, DateTime.Today).Count(a => (int)a["type"] == (int)t["code"]))) : null;

        static object AlertDetails(Req r, string type)
        {
            var v = r.Vehicle("vehicleId");
            if (v == null) return null;
            var day = Store.Date(r.Q("dateTime"))?.Date ?? DateTime.Today;
            return AlertsOn(r, v, day).Where(a => a["type"].ToString() == type.Trim()).OrderBy(a => Store.At(a)).Select(a => Kv((int)a["type"],
                (string)r.Store.All("alertTypes").First(t => (int)t["code"] == (int)a["type"])["name"], (double)a["speed"], Store.Fmt(Store.At(a), "hh:mm tt"), (string)a["loc"]));
        }

        static IEnumerable<JsonObject> AlertsOn(Req r, JsonObject v, DateTime day) => r.Of("alerts", v).Where(a => Store.At(a).Date == day);

        static JsonObject Today(Req r, JsonObject v) => r.Of("days", v).FirstOrDefault(d => Store.At(d).Date == DateTime.Today);

        static double D(JsonObject day, string key) => day == null ? 0 : (double)day[key];

        /// <summary>One KeyValuePair per day of the last week, oldest first.</summary>
        static JsonNode[] Week(Req r, JsonObject v, string key) => Enumerable.Range(0, 7).Select(i => DateTime.Today.AddDays(i - 6)).Select(day =>
            Kv(day.Day, Store.Fmt(day, "ddd"), D(r.Of("days", v).FirstOrDefault(d => Store.At(d).Date == day), key))).ToArray();

        static IEnumerable<JsonObject> Points(Req r, JsonObject v, DateTime from, DateTime to) =>
            r.Of("points", v).Where(p => Store.At(p) >= from && Store.At(p) <= to).OrderBy(p => Store.At(p));

        /// <summary>Trips: runs of points with the ignition on, each closed by the first point with it off.</summary>
        static List<List<JsonObject>> Trips(Req r, JsonObject v, DateTime from, DateTime to)
        {
            var trips = new List<List<JsonObject>>();
            List<JsonObject> cur = null;
            foreach (var p in Points(r, v, from, to))
            {
                if ((string)p["ig"] == "Y")
                {
                    if (cur == null) trips.Add(cur = new List<JsonObject>());
                    cur.Add(p);
                }
                else if (cur != null) { cur.Add(p); cur = null; }
            }
            return trips;
        }

        static object TrackList(Req r, JsonObject v, List<JsonObject> t)
        {
            DateTime a = Store.At(t[0]), b = Store.At(t[^1]);
            double km = Math.Round((double)t[^1]["odo"] - (double)t[0]["odo"], 1);
            var idle = new List<(DateTime, DateTime)>();
            for (int i = 1; i < t.Count - 1; i++)
                if ((double)t[i]["spd"] == 0) idle.Add((Store.At(t[i]), Store.At(t[i + 1])));
            bool AtPlace(JsonObject p) => Places(r).Any(x => Meters((double)x["lat"], (double)x["lon"], (double)p["lat"], (double)p["lon"]) <= (double)x["buffer"]);
            return new
            {
                pCode = v["vehicleID"].ToString(), frmLoc = (string)t[0]["loc"], toLoc = (string)t[^1]["loc"], frmTm = Store.Fmt(a, "hh:mm tt"), toTm = Store.Fmt(b, "hh:mm tt"),
                day = Store.Fmt(a, "dd-MMM-yyyy"), sta = (string)t[^1]["ig"] == "N" ? "C" : "R", frmQTm = Store.Fmt(a, "dd/MM/yyyy HH:mm:ss"), toQTm = Store.Fmt(b, "dd/MM/yyyy HH:mm:ss"),
                isPoiF = AtPlace(t[0]) ? "Y" : "N", isPoiT = AtPlace(t[^1]) ? "Y" : "N", dist = km, dur = (b - a).TotalMilliseconds, durFor = Dur((b - a).TotalHours),
                maxSp = t.Max(p => (double)p["spd"]), distMtr = (long)(km * 1000), idlDurFor = Dur(idle.Sum(x => (x.Item2 - x.Item1).TotalHours)), stripColor = "#3F51B5",
                idleLst = idle.Select(x => new { frmTm = Store.Fmt(x.Item1, "hh:mm tt"), toTm = Store.Fmt(x.Item2, "hh:mm tt"), dur = (x.Item2 - x.Item1).TotalMilliseconds }),
                vLocator = t.Select((p, i) => new
                {
                    drv = (string)v["driver"], dtDis = Store.Fmt(Store.At(p), "dd-MMM-yyyy hh:mm tt"), ang = (double)p["ang"], lon = (double)p["lon"], lat = (double)p["lat"],
                    odo = (double)p["odo"], spd = (double)p["spd"], loc = (string)p["loc"], index = i, igOnOff = (string)p["ig"] == "Y" ? "1" : "0",
                    movOnOff = (double)p["spd"] > 0 ? "1" : "0", rfIbCap = (string)v["driverIdType"], rfIbVal = (string)v["driverIdent"],
                    status = (string)p["ig"] == "N" ? "R" : (double)p["spd"] > 5 ? "M" : "S",
                }),
            };
        }

        static IEnumerable<JsonObject> Places(Req r) => r.Store.All("places").Where(p => (string)p["org"] == r.S.Org);

        static bool Fenced(JsonObject v, JsonObject p) => v["fences"].AsArray().Any(f => (long)f == (long)p["id"]);

        static double Meters(double lat1, double lon1, double lat2, double lon2)
        {
            double k = Math.PI / 180, x = (lon2 - lon1) * k * Math.Cos((lat1 + lat2) / 2 * k), y = (lat2 - lat1) * k;
            return Math.Sqrt(x * x + y * y) * 6371000;
        }

        /// <summary>"M" moving, "S" idle (ignition on), "R" parked, "I" inactive (device disconnected).</summary>
        internal static string Status(JsonObject v) =>
            (string)v["disconnected"] == "Y" ? "I" : (double)v["speed"] > 5 ? "M" : (string)v["ig"] == "Y" ? "S" : "R";

        static DateTime Seen0(JsonObject v) => DateTime.Now.AddMinutes(-(double)v["seenMin"]);
        internal static string Seen(JsonObject v) => Store.Fmt(Seen0(v), "dd-MMM-yyyy hh:mm tt");

        static string Dur(double hours) => $"{(int)Math.Round(hours * 60) / 60}h {(int)Math.Round(hours * 60) % 60}m";

        /// <summary>Hours as h.mm, the form the usage chart splits at the point.</summary>
        static double HoursMinutes(double hours) => (int)Math.Round(hours * 60) / 60 + (int)Math.Round(hours * 60) % 60 / 100.0;

        static object Set(JsonObject v, string key, string value)
        {
            if (v == null) return "E";
            v[key] = value;
            return "S";
        }

        public static JsonNode Kv(long id, string name, double value, string tag1 = null, string tag2 = null) => new JsonObject
        { ["keyId"] = id, ["keyName"] = name, ["keyValue"] = value, ["keyValue2"] = 0, ["keyTag1"] = tag1, ["keyTag2"] = tag2 };

        static JsonNode Node(object o) => System.Text.Json.JsonSerializer.SerializeToNode(o);
    }
}
