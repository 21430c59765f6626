/*
 * Wraps the backend's vehicle-maintenance web calls (fuel entries, completed services, service and
 * renewal reminders) in async methods that return a plain result instead of throwing. The two fuel
 * entry writes post a JSON body over the shared HttpClient with the pvtToken header. Every other
 * method puts the current vehicle's ID into a query path and passes it to
 * serviceCalls.getServiceData. Structured replies are wrapped in a {"status":200,"data":...}
 * envelope, and the data part is re-serialized and deserialized into the target type. Failures
 * become "E" for string results, or an empty list or object otherwise.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using App4.AVLViewShared.Model;
using App4.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App4.AVLViewShared.Data
{
    public class ServiceController
    {
        /// <summary>
        /// One HttpClient is shared by every instance, so default request headers set on it persist
        /// across calls and across instances.
        /// </summary>
        static HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Posts the fuel entry as JSON and returns the "status" value from the reply object. It
        /// returns "E" on a non-success HTTP status or any exception, and "" when the reply object
        /// has no status member.
        /// </summary>
        public async Task<string> UpdateFuelEntry(FuelEntry fuelEntry)
        {
            try
            {
                HttpResponseMessage response = null;
                // "E" is kept as the result when the server answers with a non-success status
                // code.
                string result = "E";
                Dictionary<string, string> resultMap = null;
                string webServicePath = "addMobileFuelEntryForMobile?action=1";
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, (App4.Utils.Constants.WebServiceUrl + webServicePath));
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                string json = JsonConvert.SerializeObject(fuelEntry);
                if (!json.Equals(""))
                {
                    message.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }
                // The token is added to the content headers, so it is sent with the body that
                // PostAsync posts below; if message.Content were null, this line would throw and
                // the method would return "E".
                message.Content.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.PostAsync((App4.Utils.Constants.WebServiceUrl + webServicePath), message.Content);
                if (response.IsSuccessStatusCode)
                {
                    string jsonString = await response.Content.ReadAsStringAsync();
                    if (!jsonString.Trim().Equals(""))
                    {
                        // Example: a body of {"status":"ok"} becomes
                        // {"status":200,"data":{"status":"ok"}}, and the data part then
                        // deserializes to a map whose "status" is "ok".
                        jsonString = "{\"status\":200,\"data\":" + jsonString + "}";
                        var jsonLinq = JObject.Parse(jsonString);
                        var srlzSubObject = JsonConvert.SerializeObject(jsonLinq["data"]);
                        // Every value in the reply object must convert to a string; nested objects
                        // or arrays make deserialization throw, which ends in "E".
                        resultMap = JsonConvert.DeserializeObject(srlzSubObject, typeof(Dictionary<string, string>)) as Dictionary<string, string>;
                    }
                    // A blank body leaves resultMap null, so this lookup throws and the catch
                    // returns "E".
                    result = (resultMap.GetValueOrDefault("status") == null) ? "" : resultMap.GetValueOrDefault("status").ToString();
                }
                return result;
            }
            catch (Exception e)
            {
                // Network errors, unparsable replies and any other exception all map to the same
                // "E" that a non-success status produces.
                return "E";
            }

        }

        /// <summary>
        /// Uses the same request and reply handling as UpdateFuelEntry against the delete endpoint,
        /// with the whole entry sent as the JSON body.
        /// </summary>
        public async Task<string> deleteCompletedFuelLog(FuelEntry fuelEntry)
        {
            try
            {
                HttpResponseMessage response = null;
                string result = "E";
                Dictionary<string, string> resultMap = null;
                string webServicePath = "deleteFuelEntryForMobile";
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, (App4.Utils.Constants.WebServiceUrl + webServicePath));
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                string json = JsonConvert.SerializeObject(fuelEntry);
                if (!json.Equals(""))
                {
                    message.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }
                message.Content.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.PostAsync((App4.Utils.Constants.WebServiceUrl + webServicePath), message.Content);
                if (response.IsSuccessStatusCode)
                {
                    string jsonString = await response.Content.ReadAsStringAsync();
                    if (!jsonString.Trim().Equals(""))
                    {
                        jsonString = "{\"status\":200,\"data\":" + jsonString + "}";
                        var jsonLinq = JObject.Parse(jsonString);
                        var srlzSubObject = JsonConvert.SerializeObject(jsonLinq["data"]);
                        resultMap = JsonConvert.DeserializeObject(srlzSubObject, typeof(Dictionary<string, string>)) as Dictionary<string, string>;
                    }
                    result = (resultMap.GetValueOrDefault("status") == null) ? "" : resultMap.GetValueOrDefault("status").ToString();
                }
                return result;
            }
            catch (Exception e)
            {
                return "E";
            }
        }

        /// <summary>
        /// Records a completed refuel through a query-string call and returns the trimmed reply
        /// text, or "E" on a non-success status or exception.
        /// </summary>
        public async Task<string> setCompletedFuellLog(long rfId, string rflDate, string rflTime, string rflOdometer, string rflLiter, string rflPrice, string rflFulltank, object rflDatetime)
        {
            try
            {
                string result = "E";
                // rflDatetime is an object, so concatenation uses its ToString() and a null
                // becomes an empty value; every argument is appended exactly as given.
                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_setCompletedFuelLog_v1_new?vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&rfId=" + rfId + "&rflDate=" + rflDate + "&rflTime=" + rflTime + "&rflOdometer=" + rflOdometer + "&rflLiter=" + rflLiter + "&rflPrice=" + rflPrice + "&rflFulltank=" + rflFulltank + "&rflDatetime=" + rflDatetime, "");

                if (response.IsSuccessStatusCode)
                {
                    // Unlike the fuel entry methods, the reply text is returned without JSON
                    // parsing, so whatever the server writes becomes the result.
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception e)
            {
                return "E";
            }
        }
        /// <summary>
        /// Follows the same pattern as setCompletedFuellLog for a completed service;
        /// periodicServIds is passed through as one string, so the caller must format any list it
        /// holds.
        /// </summary>
        public async Task<string> setCompletedServices(long ServId, string servDate, string mileage, string amount, string periodicServIds, string engHr, object servDatetime)
        {
            try
            {
                string result = "E";
                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_setCompletedServices_v2_new?ServId=" + ServId + "&vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&servDate=" + servDate + "&mileage=" + mileage + "&amount=" + amount + "&periodicServIds=" + periodicServIds + "&engHr=" + engHr + "&servDatetime=" + servDatetime, "");

                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception e)
            {
                return "E";
            }
        }
        /// <summary>
        /// Returns the vehicle's completed services in the current language. An empty body gives an
        /// empty list, and a body of JSON null gives null.
        /// </summary>
        public async Task<List<VehicleServiceSchedule>> getCompletedServices()
        {
            try
            {
                List<VehicleServiceSchedule> serviceSchedules = new List<VehicleServiceSchedule>();

                // The lang value is appended unchanged, whereas getServiceReminder sends "sp" in
                // place of "es".
                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_getCompletedServices_lang_v1?vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&lang=" + SharedUtilityFunctions.lang, "");
                if (response.IsSuccessStatusCode)
                {
                    string fuellogString = await response.Content.ReadAsStringAsync();
                    // Only an exactly empty body is short-circuited here. Whitespace-only text
                    // reaches JObject.Parse, which fails on the wrapped text and falls through to
                    // the empty list from the catch.
                    if (fuellogString.Equals("")) return new List<VehicleServiceSchedule>();
                    fuellogString = "{\"status\":200,\"data\":" + fuellogString + "}";
                    var jsonLinq = JObject.Parse(fuellogString);
                    // Re-serializing the data token and deserializing it again turns the JSON
                    // array into a typed list; the envelope's status member is never read.
                    var srlzSubObject = JsonConvert.SerializeObject(jsonLinq["data"]);
                    serviceSchedules = JsonConvert.DeserializeObject(srlzSubObject, typeof(List<VehicleServiceSchedule>)) as List<VehicleServiceSchedule>;
                }
                return serviceSchedules;
            }
            catch (Exception e)
            {
                // Any exception, including a null current vehicle, yields an empty list, so
                // callers see failure and no records the same way.
                return new List<VehicleServiceSchedule>();
            }
        }

        /// <summary>
        /// Fetches all fuel entries for the current vehicle, sending its vehicle ID under the
        /// plateCode parameter. The reply must be an object whose "fuelEntries" member holds the
        /// list.
        /// </summary>
        public async Task<List<FuelEntry>> getCompletedFuelLog()
        {
            try
            {
                Dictionary<string, List<FuelEntry>> fuelLogMap = null;
                List<FuelEntry> fuelLogs = new List<FuelEntry>();

                // Get Fuel Logs..
                HttpResponseMessage response = await serviceCalls.getServiceData("getAllFuelEntriesForMobile?plateCode=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString(), "");
                if (response.IsSuccessStatusCode)
                {
                    string fuellogString = await response.Content.ReadAsStringAsync();
                    if (fuellogString.Equals("")) return new List<FuelEntry>();
                    // Whitespace-only bodies skip parsing here and return the empty list created
                    // above.
                    if (!fuellogString.Trim().Equals(""))
                    {
                        fuellogString = "{\"status\":200,\"data\":" + fuellogString + "}";
                        var jsonLinq = JObject.Parse(fuellogString);
                        var srlzSubObject = JsonConvert.SerializeObject(jsonLinq["data"]);
                        fuelLogMap = JsonConvert.DeserializeObject(srlzSubObject, typeof(Dictionary<string, List<FuelEntry>>)) as Dictionary<string, List<FuelEntry>>;
                        // If "fuelEntries" is missing, GetValueOrDefault yields null, so callers
                        // can receive null rather than an empty list.
                        fuelLogs = fuelLogMap.GetValueOrDefault("fuelEntries");
                    }
                }
                return fuelLogs;
            }
            catch (Exception e)
            {
                return new List<FuelEntry>();
            }
        }

        /// <summary>
        /// Downloads the list of service types; the request carries no vehicle or language
        /// parameters.
        /// </summary>
        public async Task<List<PeriodicService>> getServiceTypeList()
        {
            try
            {
                List<PeriodicService> periodicServices = new List<PeriodicService>();

                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_getServiceTypeList_v1?", "");
                if (response.IsSuccessStatusCode)
                {
                    string serviceReminderString = await response.Content.ReadAsStringAsync();
                    if (serviceReminderString.Equals("")) return new List<PeriodicService>();
                    serviceReminderString = "{\"status\":200,\"data\":" + serviceReminderString + "}";
                    var jsonLinq = JObject.Parse(serviceReminderString);
                    var srlzSubObject = JsonConvert.SerializeObject(jsonLinq["data"]);
                    periodicServices = JsonConvert.DeserializeObject(srlzSubObject, typeof(List<PeriodicService>)) as List<PeriodicService>;
                }
                return periodicServices;
            }
            catch (Exception e)
            {
                return new List<PeriodicService>();
            }
        }

        /// <summary>
        /// Fetches the current vehicle's scheduled service reminders, using the same parsing and
        /// fallbacks as getCompletedServices.
        /// </summary>
        public async Task<List<VehicleServiceSchedule>> getServiceReminder()
        {
            try
            {
                List<VehicleServiceSchedule> vehicleServiceSchedules = new List<VehicleServiceSchedule>();

                // Get service schedule..
                string lang = (SharedUtilityFunctions.lang == "es") ? "sp" : SharedUtilityFunctions.lang;
                // The lang value comes from the line above, which swaps "es" for "sp"; the other
                // methods here send SharedUtilityFunctions.lang unchanged.
                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_getServiceReminder_lang_v1?vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&lang=" + lang, "");
                if (response.IsSuccessStatusCode)
                {
                    string serviceReminderString = await response.Content.ReadAsStringAsync();
                    if (serviceReminderString.Equals("")) return new List<VehicleServiceSchedule>();
                    serviceReminderString = "{\"status\":200,\"data\":" + serviceReminderString + "}";
                    var jsonLinq = JObject.Parse(serviceReminderString);
                    var srlzSubObject = JsonConvert.SerializeObject(jsonLinq["data"]);
                    vehicleServiceSchedules = JsonConvert.DeserializeObject(srlzSubObject, typeof(List<VehicleServiceSchedule>)) as List<VehicleServiceSchedule>;
                }
                return vehicleServiceSchedules;
            }
            catch (Exception e)
            {
                return new List<VehicleServiceSchedule>();
            }
        }

        /// <summary>
        /// Sends only the vehicle ID and the ToString() form of servDatetime to the delete call,
        /// and returns the trimmed reply or "E".
        /// </summary>
        public async Task<string> deleteCompletedServices(object servDatetime)
        {
            try
            {
                string result = "E";

                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_deleteCompletedServices_v1_new?vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&servDatetime=" + servDatetime, "");
                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception e)
            {
                return "E";
            }
        }

        /// <summary>
        /// Renewal reminders follow the same fetch-and-parse path as the other list methods and are
        /// deserialized into VehicleRenewalType items.
        /// </summary>
        public async Task<List<VehicleRenewalType>> getRenewalReminder()
        {
            try
            {
                List<VehicleRenewalType> vehicleRenewalTypes = new List<VehicleRenewalType>();

                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_getRenewalReminder_lang_v2?vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&lang=" + SharedUtilityFunctions.lang, "");
                if (response.IsSuccessStatusCode)
                {
                    string serviceReminderString = await response.Content.ReadAsStringAsync();
                    if (serviceReminderString.Equals("")) return new List<VehicleRenewalType>();
                    serviceReminderString = "{\"status\":200,\"data\":" + serviceReminderString + "}";
                    var jsonLinq = JObject.Parse(serviceReminderString);
                    var srlzSubObject = JsonConvert.SerializeObject(jsonLinq["data"]);
                    vehicleRenewalTypes = JsonConvert.DeserializeObject(srlzSubObject, typeof(List<VehicleRenewalType>)) as List<VehicleRenewalType>;
                }
                return vehicleRenewalTypes;
            }
            catch (Exception e)
            {
                return new List<VehicleRenewalType>();
            }
        }

        /// <summary>
        /// Saves a service reminder setup for the current vehicle. All fourteen settings arrive as
        /// strings and are placed in the query in the order shown, after the vehicle ID and
        /// language.
        /// </summary>
        public async Task<string> setServiceReminder(string periodicServiceId, string timeInterval, string timeUnit, string distanceInterval, string engineHrInterval, string manuallySetNextReminder, string serviceDueMileage, string serviceDueEngineHr, string sms, string email, string reminderDays, string reminderDistance, string engineHrThreshold, string serviceDueDateStr)
        {
            try
            {
                string result = "E";
                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_setServReminder_v1?vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&lang=" + SharedUtilityFunctions.lang + "&periodicServiceId=" + periodicServiceId + "&timeInterval=" + timeInterval + "&timeUnit=" + timeUnit + "&distanceInterval=" + distanceInterval + "&engineHrInterval=" + engineHrInterval + "&manuallySetNextReminder=" + manuallySetNextReminder + "&serviceDueMileage=" + serviceDueMileage + "&serviceDueEngineHr=" + serviceDueEngineHr + "&sms=" + sms + "&email=" + email + "&reminderDays=" + reminderDays + "&reminderDistance=" + reminderDistance + "&engineHrThreshold=" + engineHrThreshold + "&serviceDueDateStr=" + serviceDueDateStr, "");

                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception e)
            {
                return "E";
            }
        }

        /// <summary>
        /// Removes the reminder for one periodic service on the current vehicle and returns the
        /// trimmed reply or "E".
        /// </summary>
        public async Task<string> deleteServiceReminder(string periodicServiceId)
        {
            try
            {
                string result = "E";
                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_deleteServReminder_v1?vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&periodicServiceId=" + periodicServiceId, "");
                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception e)
            {
                return "E";
            }
        }

        /// <summary>
        /// The query order differs from the parameter order: sms and email are appended right after
        /// nextRenewDate, before twitter.
        /// </summary>
        public async Task<string> setRenewalReminder(string periodicServiceId, string nextRenewDate, string twitter, string timeThreshold, string startRenewDate, string renewCost, string sms, string email)
        {
            try
            {
                string result = "E";
                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_setRenewalReminder_v1?vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&lang=" + SharedUtilityFunctions.lang + "&periodicServiceId=" + periodicServiceId + "&nextRenewDate=" + nextRenewDate + "&sms=" + sms + "&email=" + email + "&twitter=" + twitter + "&timeThreshold=" + timeThreshold + "&startRenewDate=" + startRenewDate + "&renewCost=" + renewCost, "");

                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception e)
            {
                return "E";
            }
        }

        /// <summary>
        /// Uses the same result handling as deleteServiceReminder, applied to renewal reminders.
        /// </summary>
        public async Task<string> deleteRenewalReminder(string periodicServiceId)
        {
            try
            {
                string result = "E";
                HttpResponseMessage response = await serviceCalls.getServiceData("mobile_deleteRenewalReminder_v1?&vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&periodicServiceId=" + periodicServiceId, "");

                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception e)
            {
                return "E";
            }
        }

        /// <summary>
        /// Fetches one fuel entry, selected by refuelTime for the current vehicle, from the reply's
        /// "fuelEntry" member. An empty or whitespace body gives a fresh FuelEntry, and a missing
        /// member gives null.
        /// </summary>
        public async Task<FuelEntry> getFuelEntriesBillImage(object refuelTime)
        {
            try
            {
                Dictionary<string, FuelEntry> fuelLogMap = null;
                FuelEntry fuelLogs = new FuelEntry();

                // Get Fuel Logs..
                HttpResponseMessage response = await serviceCalls.getServiceData("getFuelEntriesBillImagesForMobile?plateCode=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString() + "&refuelTime=" + refuelTime, "");
                if (response.IsSuccessStatusCode)
                {
                    string fuellogString = await response.Content.ReadAsStringAsync();
                    if (fuellogString.Equals("")) return new FuelEntry();
                    if (!fuellogString.Trim().Equals(""))
                    {
                        fuellogString = "{\"status\":200,\"data\":" + fuellogString + "}";
                        var jsonLinq = JObject.Parse(fuellogString);
                        var srlzSubObject = JsonConvert.SerializeObject(jsonLinq["data"]);
                        fuelLogMap = JsonConvert.DeserializeObject(srlzSubObject, typeof(Dictionary<string, FuelEntry>)) as Dictionary<string, FuelEntry>;
                        fuelLogs = fuelLogMap.GetValueOrDefault("fuelEntry");
                    }
                }
                return fuelLogs;
            }
            catch (Exception e)
            {
                // Failures return a new default FuelEntry rather than null, so a null check alone
                // does not reveal an error.
                return new FuelEntry();
            }
        }
    }
}
