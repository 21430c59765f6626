// Part of the stand-in for the tracking web service: fuel log, service log, service types, service and renewal reminders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;

namespace AvlServer
{
    static class Logs
    {
        const string Png = "data:image/png;base64,";

        public static void Map(WebApplication app)
        {
            app.On("/getAllFuelEntriesForMobile", r => r.Vehicle("plateCode") is JsonObject v
                ? new { fuelEntries = r.Of("fuelEntries", v).OrderByDescending(f => Store.At(f)).Select(f => Fuel(r, v, f, false)).ToList() } : null);
            app.On("/getFuelEntriesBillImagesForMobile", r =>
            {
                var v = r.Vehicle("plateCode");
                var f = v == null ? null : FuelByKey(r, v, r.Q("refuelTime"));
                return f == null ? null : new { fuelEntry = Fuel(r, v, f, true) };
            });
            app.On("/addMobileFuelEntryForMobile", r =>
            {
                var e = JsonNode.Parse(r.Body);
                var v = r.Vehicles.FirstOrDefault(x => x["vehicleID"].ToString() == (string)e["plateCode"]);
                var at = Store.Date((string)e["displayrefuelDate"])?.Date + Time((string)e["displayrefuelTime"]);
                return new { status = v != null && at != null && SaveFuel(r, v, e["refuelTime"]?.ToString(), at.Value, (double)e["odometer"], (double)e["fuelinLitre"],
                    (double)e["fuelCostPerLitre"], (double)e["amount"], (string)e["isFull"], new[] { "billPath", "billPath1", "billPath2" }.Select(k => (string)e[k]).ToArray()) ? "S" : "E" };
            }, method: "POST");
            app.On("/deleteFuelEntryForMobile", r =>
            {
                var e = JsonNode.Parse(r.Body);
                var v = r.Vehicles.FirstOrDefault(x => x["vehicleID"].ToString() == (string)e["plateCode"]);
                var f = v == null ? null : FuelByKey(r, v, e["refuelTime"]?.ToString());
                return new { status = f != null && r.Store.Data["fuelEntries"].AsArray().Remove(f) ? "S" : "E" };
            }, method: "POST");
            app.On("/mobile_setCompletedFuelLog_v1_new", r =>
            {
                var v = r.Vehicle("vehicleId");
                var at = Store.Date(r.Q("rflDate"))?.Date + Time(r.Q("rflTime"));
                return v != null && at != null && SaveFuel(r, v, r.Q("rflDatetime"), at.Value, r.D("rflOdometer"), r.D("rflLiter"), r.D("rflPrice"), r.D("rflLiter") * r.D("rflPrice"), r.Q("rflFulltank"), new string[0]) ? "S" : "E";
            });

            app.On("/mobile_getCompletedServices_lang_v1", r => r.Vehicle("vehicleId") is JsonObject v
                ? r.Of("services", v).OrderBy(s => Store.At(s)).Select(s => Service(r, v, s)).ToList() : null);
            app.On("/mobile_setCompletedServices_v2_new", SaveService);
            app.On("/mobile_deleteCompletedServices_v1_new", r =>
            {
                var v = r.Vehicle("vehicleId");
                var s = v == null ? null : r.Of("services", v).FirstOrDefault(x => Store.Same(Store.At(x), r.Q("servDatetime")));
                return s != null && r.Store.Data["services"].AsArray().Remove(s) ? "S" : "E";
            });
            app.On("/mobile_getServiceTypeList_v1", r => r.Store.All("serviceTypes").Select(t => new
            {
                periodicServiceId = (string)t["periodicServiceId"], periodicServiceDesc = (string)t["periodicServiceDesc"], serviceDescription = (string)t["periodicServiceDesc"],
                timeInterval = (long)t["timeInterval"], timeUnit = (string)t["timeUnit"], distanceInterval = (long)t["distanceInterval"], engineHrInterval = (long)t["engineHrInterval"],
                time_based_frequency = YN((long)t["timeInterval"] > 0), timeBasedFrequency = YN((long)t["timeInterval"] > 0),
                mileage_based_frequency = YN((long)t["distanceInterval"] > 0), mileageBasedFrequency = YN((long)t["distanceInterval"] > 0),
                engineHr_based_frequency = YN((long)t["engineHrInterval"] > 0), noofEntries = 0, noofReminders = 0,
            }).ToList());

            app.On("/mobile_getServiceReminder_lang_v1", r => r.Vehicle("vehicleId") is JsonObject v
                ? r.Of("reminders", v).OrderBy(m => m["due"] == null ? DateTime.MaxValue : Store.At(m, "due")).Select(m => Reminder(r, v, m)).ToList() : null);
            app.On("/mobile_setServReminder_v1", SaveReminder);
            app.On("/mobile_deleteServReminder_v1", r => Delete(r, "reminders"));
            app.On("/mobile_getRenewalReminder_lang_v2", r => r.Vehicle("vehicleId") is JsonObject v
                ? r.Store.All("renewalTypes").Select(t => Renewal(v, t, r.Of("renewals", v).FirstOrDefault(n => (string)n["serviceId"] == (string)t["id"]))).ToList() : null);
            app.On("/mobile_setRenewalReminder_v1", SaveRenewal);
            app.On("/mobile_deleteRenewalReminder_v1", r => Delete(r, "renewals"));
        }

        static string YN(bool b) => b ? "Y" : "N";

        /// <summary>The time of day the client typed ("hh:mm tt") or read back from the list ("HH:mm:ss").</summary>
        static TimeSpan? Time(string s) =>
            DateTime.TryParseExact(s?.Trim(), new[] { "hh:mm tt", "h:mm tt", "HH:mm:ss", "H:mm", "HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var t)
                ? t.TimeOfDay : null;

        /// <summary>refuelTime, the key the client echoes back: the entry's time in Unix milliseconds.</summary>
        static long Key(JsonObject f) => new DateTimeOffset(Store.At(f)).ToUnixTimeMilliseconds();

        static JsonObject FuelByKey(Req r, JsonObject v, string key) => r.Of("fuelEntries", v).FirstOrDefault(f => Key(f).ToString() == key?.Trim());

        static bool SaveFuel(Req r, JsonObject v, string key, DateTime at, double odometer, double litres, double price, double amount, string full, string[] bills)
        {
            if (odometer <= 0 || litres <= 0 || price <= 0) return false;
            var f = FuelByKey(r, v, key);
            if (f == null) r.Store.Data["fuelEntries"].AsArray().Add(f = new JsonObject { ["id"] = r.Store.NextId("fuelEntries"), ["vehicleId"] = (long)v["vehicleID"] });
            f["at"] = Store.Iso(at);
            f["odometer"] = odometer;
            f["litres"] = litres;
            f["price"] = price;
            f["amount"] = amount;
            f["full"] = full == "Y" ? "Y" : "N";
            f["bills"] = new JsonArray(bills.Where(b => !string.IsNullOrEmpty(b) && b != "NA").Select(b => (JsonNode)b).ToArray());
            return true;
        }

        static object Fuel(Req r, JsonObject v, JsonObject f, bool images)
        {
            var bills = f["bills"].AsArray().Select(b => (string)b).ToList();
            string Bill(int i) => i >= bills.Count ? (images ? "" : "N") : images ? (bills[i].StartsWith("data:") ? bills[i] : Png + bills[i]) : "Y";
            var at = Store.At(f);
            return new
            {
                plateCode = v["vehicleID"].ToString(), isFull = (string)f["full"], isReset = "N", accountUser = (string)r.User["user"]["uname"], country = (string)r.User["user"]["countryCode"],
                costType = "FUEL", reasonCode = "", amount = (double)f["amount"], currency = Currency(r), description = "",
                hrCodeDriver = (string)v["driverHrCode"], serviceTypeCategoryCode = "FUEL", serviceTypeCode = "", billPath = Bill(0), billPath1 = Bill(1), billPath2 = Bill(2),
                odometer = (double)f["odometer"], engineHours = 0.0, fuelinLitre = (double)f["litres"], fuelCostPerLitre = (double)f["price"], refuelTime = Key(f), occurTime = Key(f),
                displayrefuelTime = Store.Fmt(at, "hh:mm tt"), displayrefuelDate = Store.Fmt(at, "dd/MM/yyyy HH:mm:ss"), vehicleModelName = (string)v["model"],
                vehcileName = (string)v["vehicleName"], vehicleMakeName = (string)v["make"], yearMake = v["year"].ToString(),
            };
        }

        static string Currency(Req r) => (string)r.Store.All("countries").FirstOrDefault(c => (string)c["countryCodeAlpha2"] == (string)r.User["user"]["countryCode"])?["currencyCode"];

        static string Names(Req r, string ids) => string.Join(", ", ids.Split(',').Select(id =>
            (string)r.Store.All("serviceTypes").FirstOrDefault(t => (string)t["periodicServiceId"] == id.Trim())?["periodicServiceDesc"]).Where(n => n != null));

        static object Service(Req r, JsonObject v, JsonObject s)
        {
            var at = Store.At(s);
            return new
            {
                id = (long)s["id"], vehicleId = (long)v["vehicleID"], vehicleCode = (string)v["plateNumber"], completedServiceId = s["id"].ToString(),
                periodicServiceIds = (string)s["serviceIds"], periodicServiceId = (string)s["serviceIds"], periodicServiceDesc = Names(r, (string)s["serviceIds"]),
                lastServiceDate = Store.Iso(at), lastServiceDateStr = Store.Fmt(at, "dd-MMM-yyyy"), last_service_date_text = Store.Fmt(at, "dd-MMM-yyyy"), servDatetime = Store.Iso(at),
                odometerValue = s["odometer"].ToString(), odometerValueDouble = (double)s["odometer"], amount = (long)(double)s["amount"], amountSpent = s["amount"].ToString(),
                amountSpentDouble = (double)s["amount"], engineHrValue = s["engHr"].ToString(), engineHrValueDouble = (double)s["engHr"],
            };
        }

        /// <summary>Adds a completed service (servDatetime 0) or changes the one at that servDatetime, as
        /// the app's edit and delete name it; the reminders of its service types then count from it.</summary>
        static object SaveService(Req r)
        {
            var v = r.Vehicle("vehicleId");
            var date = Store.Date(r.Q("servDate"));
            string ids = string.Join(",", r.Q("periodicServIds").Split(',').Select(x => x.Trim()).Where(x => x != ""));
            if (v == null || date == null || Names(r, ids) == "" || r.D("mileage") < 0) return "E";
            var s = r.Of("services", v).FirstOrDefault(x => Store.Same(Store.At(x), r.Q("servDatetime")));
            if (s == null) r.Store.Data["services"].AsArray().Add(s = new JsonObject { ["id"] = r.Store.NextId("services"), ["vehicleId"] = (long)v["vehicleID"] });
            s["at"] = Store.Iso(date.Value.Date + DateTime.Now.TimeOfDay);
            s["serviceIds"] = ids;
            s["odometer"] = r.D("mileage");
            s["amount"] = r.D("amount");
            s["engHr"] = r.D("engHr");
            foreach (var m in r.Of("reminders", v).Where(m => ids.Split(',').Contains((string)m["serviceId"])))
            {
                if (Next(date.Value, m) is DateTime due) m["due"] = Store.Iso(due);
                if (Store.Num((string)m["distanceInterval"]) > 0) m["dueMileage"] = r.D("mileage") + Store.Num((string)m["distanceInterval"]);
                if (Store.Num((string)m["engineHrInterval"]) > 0) m["dueEngineHr"] = r.D("engHr") + Store.Num((string)m["engineHrInterval"]);
            }
            return "S";
        }

        static DateTime? Next(DateTime from, JsonNode m)
        {
            int n = (int)Store.Num((string)m["timeInterval"]);
            if (n <= 0) return null;
            return (string)m["timeUnit"] switch { "Y" => from.AddYears(n), "M" => from.AddMonths(n), _ => from.AddDays(n) };
        }

        static object Reminder(Req r, JsonObject v, JsonObject m)
        {
            var type = r.Store.All("serviceTypes").First(t => (string)t["periodicServiceId"] == (string)m["serviceId"]);
            DateTime? due = m["due"] == null ? null : Store.At(m, "due");
            double odo = (double)v["odometer"], dueKm = (double)m["dueMileage"], dueHr = (double)m["dueEngineHr"], engHr = (double)v["engineHr"];
            bool dateOver = due < DateTime.Today, kmOver = dueKm > 0 && odo >= dueKm, hrOver = dueHr > 0 && engHr >= dueHr;
            bool soon = due <= DateTime.Today.AddDays((double)m["reminderDays"]) || dueKm > 0 && dueKm - odo <= (double)m["reminderDistance"];
            var last = r.Of("services", v).Where(s => ((string)s["serviceIds"]).Split(',').Contains((string)m["serviceId"])).OrderBy(s => Store.At(s)).LastOrDefault();
            string unit = (string)m["timeUnit"] switch { "Y" => "years", "M" => "months", _ => "days" };
            return new
            {
                id = (long)m["id"], vehicleId = (long)v["vehicleID"], vehicleCode = (string)v["plateNumber"], periodicServiceId = (string)m["serviceId"],
                periodicServiceDesc = (string)type["periodicServiceDesc"], serviceDueDate = due == null ? null : Store.Iso(due.Value),
                serviceDueDateStr = due == null ? null : Store.Fmt(due.Value, "dd-MMM-yyyy"), serviceDueMileage = dueKm > 0 ? dueKm.ToString(CultureInfo.InvariantCulture) : null,
                serviceDueMileageDouble = dueKm, serviceDueEngineHr = dueHr > 0 ? dueHr.ToString(CultureInfo.InvariantCulture) : null, serviceDueEngineHrDouble = dueHr,
                timeInterval = (string)m["timeInterval"], timeUnit = (string)m["timeUnit"], distanceInterval = (string)m["distanceInterval"], distanceUnit = "km",
                engineHrInterval = (string)m["engineHrInterval"], reminderDays = (int)(double)m["reminderDays"], currentReminderDays = due == null ? 0 : (int)(due.Value - DateTime.Today).TotalDays,
                reminderDistance = (int)(double)m["reminderDistance"], reminderDistanceDouble = (double)m["reminderDistance"], engineHr_threshold = (long)(double)m["engineHrThreshold"],
                timeBasedFrequency = YN(due != null), distanceBasedFrequency = YN(dueKm > 0), engineHrBasedFrequency = YN(dueHr > 0),
                date_overdue = YN(dateOver), mileage_overdue = YN(kmOver), engineHrOverdue = YN(hrOver),
                next_service_time_text = due == null ? null : (dateOver ? "Overdue since " : "Due on ") + Store.Fmt(due.Value, "dd-MMM-yyyy"),
                next_service_distance_text = dueKm > 0 ? (kmOver ? "Overdue by " + (odo - dueKm) + " km" : "Due in " + (dueKm - odo) + " km") : null,
                next_service_engineHr_text = dueHr > 0 ? (hrOver ? "Overdue by " + (engHr - dueHr) + " h" : "Due in " + (dueHr - engHr) + " h") : null,
                service_interval_text = string.Join(" / ", new[] { (string)m["timeInterval"] != "0" ? "Every " + m["timeInterval"] + " " + unit : null,
                    (string)m["distanceInterval"] != "0" ? "every " + m["distanceInterval"] + " km" : null }.Where(x => x != null)),
                dueStatus = dateOver || kmOver || hrOver ? "R" : soon ? "A" : "N", alertEnabled = "Y", alertMode = (string)m["email"] == "Y" ? "E" : "S",
                odometerValue = odo.ToString(CultureInfo.InvariantCulture), odometerValueDouble = odo, currentOdometer = (long)odo, currentEngineHr = engHr,
                lastServiceDate = last == null ? null : Store.Iso(Store.At(last)), lastServiceDateStr = last == null ? null : Store.Fmt(Store.At(last), "dd-MMM-yyyy"),
                last_service_date_text = last == null ? "" : "Last service " + Store.Fmt(Store.At(last), "dd-MMM-yyyy"),
                manuallySetNextReminder = (string)m["manuallySetNextReminder"], sms = (string)m["sms"], email = (string)m["email"],
            };
        }

        static object SaveReminder(Req r)
        {
            var v = r.Vehicle("vehicleId");
            string sid = r.Q("periodicServiceId").Trim();
            if (v == null || !r.Store.All("serviceTypes").Any(t => (string)t["periodicServiceId"] == sid)) return "E";
            var m = r.Of("reminders", v).FirstOrDefault(x => (string)x["serviceId"] == sid);
            if (m == null) r.Store.Data["reminders"].AsArray().Add(m = new JsonObject { ["id"] = r.Store.NextId("reminders"), ["vehicleId"] = (long)v["vehicleID"], ["serviceId"] = sid });
            foreach (var k in new[] { "timeInterval", "timeUnit", "distanceInterval", "engineHrInterval", "manuallySetNextReminder", "sms", "email" }) m[k] = r.Q(k).Trim();
            foreach (var k in new[] { "timeInterval", "distanceInterval", "engineHrInterval" }) m[k] = Store.Num((string)m[k]).ToString(CultureInfo.InvariantCulture);
            m["reminderDays"] = r.D("reminderDays");
            m["reminderDistance"] = r.D("reminderDistance");
            m["engineHrThreshold"] = r.D("engineHrThreshold");
            var due = Store.Date(r.Q("serviceDueDateStr")) ?? Next(DateTime.Today, m);
            m["due"] = due == null ? null : Store.Iso(due.Value);
            m["dueMileage"] = r.D("serviceDueMileage") > 0 ? r.D("serviceDueMileage") : Store.Num((string)m["distanceInterval"]) > 0 ? (double)v["odometer"] + Store.Num((string)m["distanceInterval"]) : 0;
            m["dueEngineHr"] = Store.Num((string)m["engineHrInterval"]) <= 0 ? 0 : r.D("serviceDueEngineHr") > 0 ? r.D("serviceDueEngineHr") : (double)v["engineHr"] + Store.Num((string)m["engineHrInterval"]);
            return "S";
        }

        static object Renewal(JsonObject v, JsonObject t, JsonObject n)
        {
            if (n == null) return new { vehicle_id = 0L, periodic_service_id = (string)t["id"], periodic_service_desc = (string)t["desc"] };
            DateTime next = Store.At(n, "next"), start = Store.At(n, "start");
            int days = (int)(next - DateTime.Today).TotalDays;
            return new
            {
                vehicle_id = (long)v["vehicleID"], periodic_service_id = (string)t["id"], periodic_service_desc = (string)t["desc"],
                service_due_date = Store.Iso(next), service_due_date_str = Store.Fmt(next, "dd/MM/yyyy"), next_renewal_date = Store.Fmt(next, "dd/MM/yyyy"),
                start_renewal_date = Store.Iso(start), start_renewal_date_str = Store.Fmt(start, "dd/MM/yyyy"), time_threshold = (long)(double)n["threshold"],
                sms = (string)n["sms"], email = (string)n["email"], twitter = "N", renewa_cost = (double)n["cost"],
                service_due_date_text = "Renew by " + Store.Fmt(next, "dd-MMM-yyyy"), next_service_time_text = days < 0 ? -days + " days overdue" : "in " + days + " days",
                service_dueSoon_text = days >= 0 && days <= (double)n["threshold"] ? "Due soon" : "", due_status = days < 0 ? "R" : days <= (double)n["threshold"] ? "A" : "N",
            };
        }

        /// <summary>Sets a vehicle's renewal of one type; a valid-until date before the valid-from date is refused.</summary>
        static object SaveRenewal(Req r)
        {
            var v = r.Vehicle("vehicleId");
            string sid = r.Q("periodicServiceId").Trim();
            DateTime? next = Store.Date(r.Q("nextRenewDate")), start = Store.Date(r.Q("startRenewDate"));
            if (v == null || next == null || start == null || next < start || !r.Store.All("renewalTypes").Any(t => (string)t["id"] == sid)) return "E";
            var n = r.Of("renewals", v).FirstOrDefault(x => (string)x["serviceId"] == sid);
            if (n == null) r.Store.Data["renewals"].AsArray().Add(n = new JsonObject { ["vehicleId"] = (long)v["vehicleID"], ["serviceId"] = sid });
            n["next"] = Store.Iso(next.Value);
            n["start"] = Store.Iso(start.Value);
            n["threshold"] = r.D("timeThreshold");
            n["cost"] = r.D("renewCost");
            n["sms"] = r.Q("sms") == "Y" ? "Y" : "N";
            n["email"] = r.Q("email") == "Y" ? "Y" : "N";
            return "S";
        }

        static object Delete(Req r, string table)
        {
            var v = r.Vehicle("vehicleId");
            var m = v == null ? null : r.Of(table, v).FirstOrDefault(x => (string)x["serviceId"] == r.Q("periodicServiceId").Trim());
            return m != null && r.Store.Data[table].AsArray().Remove(m) ? "S" : "E";
        }
    }
}
