/*
 * Wraps the vehicle-tracking web service and a reverse-geocoding service in static async calls,
 * one HTTP GET per method, for use by the app's screens. Each backend call builds its URL from
 * Constants.WebServiceUrl plus an endpoint name and query string. Most of the query values come
 * from the shared state in SharedUtilityFunctions: the selected vehicle, the language, the current
 * user or the vehicle details. That state must be filled in before a call, and every backend
 * request also carries SharedUtilityFunctions.pvtToken in a header. JSON replies go through a
 * wrap-and-extract step before typed deserialization, and plain-text replies are returned trimmed.
 * No method lets an exception escape: failures become null, an empty list, "E" or a fixed message,
 * depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App4.AVLViewShared.Service
{
    /// <summary>
    /// Stateless holder for the calls. Each method creates its own HttpClient, so no connection or
    /// header state is shared between calls, and calls can run concurrently as long as the
    /// SharedUtilityFunctions values stay put.
    /// </summary>
    public static class VehicleAPI
    {
        /// <summary>
        /// Fetches the summary record for SharedUtilityFunctions.gCurrentVehicle in
        /// SharedUtilityFunctions.lang. Returns null on a non-success status, on an empty or
        /// whitespace-only body, on a JSON "null" body, or on any exception. That includes a null
        /// gCurrentVehicle, which throws inside the try.
        /// </summary>
        public async static Task<VehicleLite> getVehicleInfoLiteNew()
        {
            HttpClient httpClient = null;
            VehicleLite vehicleLite = null;
            try
            {
                HttpResponseMessage response = null;
                // String.Format fills {0} with the vehicle id and {1} with the language. For
                // vehicle 42 and lang "en" the URL ends in
                // "mobile_getVehicleInfoLite_v3?vehicleId=42&lang=en".
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getVehicleInfoLite_v3?vehicleId={0}&lang={1}", SharedUtilityFunctions.gCurrentVehicle.vehicleID, SharedUtilityFunctions.lang));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                // The Accept header is set on this client's defaults. The client is created for
                // this call alone, so the header does not leak to other requests.
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                // The server is sent the session token as a custom "pvtToken" request header, not
                // as a query parameter.
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // Without this check an empty body would reach the wrapping step as
                    // "{"status":200,"data":}", which is invalid JSON and would end in the catch
                    // instead of returning null.
                    if (!content.Trim().Equals(""))
                    {
                        // Wrapping the body inside an object makes the outer JSON always an
                        // object, so the JObject cast works whether the server sends an object, an
                        // array or a scalar. For example, {"id":1} becomes
                        // {"status":200,"data":{"id":1}}.
                        content = "{\"status\":200,\"data\":" + content + "}";
                        // Indexing "data" recovers exactly the value the server sent. The status
                        // field is never read.
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        // The extracted token is turned back into text so that it can go through
                        // the typed DeserializeObject overload. For the example above, v is
                        // {"id":1} again.
                        var v = JsonConvert.SerializeObject(values);
                        // Json.NET maps the JSON properties onto VehicleLite by name. A body of
                        // JSON null yields null here.
                        vehicleLite = (VehicleLite)JsonConvert.DeserializeObject(v, typeof(VehicleLite));
                    }
                }
                // Still null if the status was not a success or the body was blank.
                return vehicleLite;
            }
            catch (Exception e)
            {
                // Any failure, from a network error to malformed JSON, is reported to the caller
                // only as null.
                return null;
            }
            finally
            {
                // The null-conditional is needed because the client is only assigned after the URI
                // is built, and that step can throw first.
                httpClient?.Dispose();
            }
        }

        /// <summary>
        /// Sends a new odometer reading for the selected vehicle. Returns the server's reply text
        /// trimmed of whitespace, or "E" when the status is not a success or anything throws.
        /// </summary>
        public async static Task<string> updateOdometer(string odometer)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {

                // The odometer string is inserted into the query as given. The caller must supply
                // it already formatted the way the server expects.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_updateOdometerAnyway_v1?vehicleId={0}&odometerVal={1}", SharedUtilityFunctions.gCurrentVehicle.vehicleID, odometer));
                // "E" is the shared failure marker of the text-returning methods in this class. It
                // stays in place unless a success response replaces it.
                string result = "E";
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    // Trim removes surrounding whitespace and newlines, so callers can compare the
                    // reply with a literal. A body of " OK\n" is returned as "OK".
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception e)
            {
                // Exceptions map to the same "E" as a failed status, so the caller cannot tell a
                // network error from a server rejection.
                return "E";
            }
            finally
            {
                httpClient?.Dispose();
            }
        }

        /// <summary>
        /// Fetches the current location record of the selected vehicle as a VehicleLocator. It uses
        /// the same wrap-and-extract parsing as getVehicleInfoLiteNew and has the same null results
        /// on failure.
        /// </summary>
        public async static Task<VehicleLocator> getVehicleLoc()
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;

            try
            {
                VehicleLocator vehicleLocator = null; 
                // The query order here is lang first, then vehicleId. The server reads parameters
                // by name, so the order only affects how the URL looks.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getVehicleLoc_lang_v1?lang={0}&vehicleId={1}", SharedUtilityFunctions.lang, SharedUtilityFunctions.gCurrentVehicle.vehicleID));
                httpClient = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        // The same wrapper trick, so an object or array reply both pass the
                        // JObject cast.
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        vehicleLocator = (VehicleLocator)JsonConvert.DeserializeObject(v, typeof(VehicleLocator));
                    }
                }
                // Null when the request failed, the body was blank or the JSON was null.
                return vehicleLocator;
            }
            catch (Exception e)
            {
                // A null vehicle or token, a network failure or a parse failure all end up here as
                // null.
                return null;
            }
            finally
            {
                httpClient?.Dispose();
            }
        }

        /// <summary>
        /// Asks the server for the moving status of the selected vehicle and returns the raw
        /// trimmed reply. It returns "E" on a non-success status or an exception, and callers
        /// interpret the text themselves.
        /// </summary>
        public async static Task<string> CheckStatusOfVehicle()
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {

                // The empty-string concatenation turns the vehicle id into a string before
                // formatting. The value is sent under the name plateCode, even though it is the
                // vehicle id.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("getVehMovingStatus?plateCode={0}", ""+SharedUtilityFunctions.gCurrentVehicle.vehicleID));
                string result = "E";
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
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
            finally
            {
                httpClient?.Dispose();
            }
        }

        /// <summary>
        /// Reverse-geocodes a latitude and longitude through the Google Geocoding API and returns
        /// the first result's formatted address. It returns "Location name not available" when
        /// there is no parsed response, when results is empty (the index throws and the catch
        /// supplies the text) or on any other failure.
        /// </summary>
        public async static Task<String> getGoogleLocationNameOld(string lat, string lon)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            GoogleGeoCodeResponse googleGeoCodeResponse = null;
            try
            {
                httpClient = new HttpClient();
                string key = "YOUR_GOOGLE_MAPS_API_KEY";
                // The coordinates are joined as given with a comma. For lat "25.2" and lon "55.3"
                // the latlng value is "25.2,55.3".
                string latlon = lat + "," + lon;
                // String.Format renders the bool false as "False", so the query carries
                // sensor=False here, unlike the lowercase literal in GetGoogleLocationNameOld.
                var uri = new Uri(string.Format("https://maps.googleapis.com/maps/api/geocode/json?key={0}&sensor={1}&language={2}&latlng={3}", key, false, SharedUtilityFunctions.lang, latlon));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                // The package-name and signing-certificate headers identify the calling Android
                // app to the geocoding service. No pvtToken is sent, because this request goes to
                // Google and not to the backend.
                request.Headers.Add("X-Android-Package", Android.App.Application.Context.PackageName);
                request.Headers.Add("X-Android-Cert", "YOUR_SIGNING_CERT_SHA1");
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        // Google's reply is already a JSON object, but it is put through the same
                        // wrapper and extraction as the backend replies before being mapped onto
                        // GoogleGeoCodeResponse.
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        googleGeoCodeResponse = (GoogleGeoCodeResponse)JsonConvert.DeserializeObject(v, typeof(GoogleGeoCodeResponse));
                    }
                }
                if (googleGeoCodeResponse != null)
                {
                    // Only the first, most specific result is used. An empty results list throws
                    // here and is turned into the fallback text by the catch.
                    return googleGeoCodeResponse.results[0].formatted_address;
                }
                return "Location name not available";
            }
            catch (Exception e)
            {
                return "Location name not available";
            }
            finally
            {
                // Here the client is created before anything else in the try, so it is already
                // assigned when the finally block runs.
                httpClient.Dispose();
            }
        }


        /// <summary>
        /// Fetches trip data for the selected vehicle as a list of lists of KeyValuePair items.
        /// Each inner list is one group of key/value entries from the server's nested JSON array.
        /// Returns null on failure or a blank body.
        /// </summary>
        public async static Task<List<List<KeyValuePair>>> getVehicleTrips()
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                httpClient = new HttpClient();
                List<List<KeyValuePair>> usages = null;
                // The language and vehicle id come from shared state. A missing gCurrentVehicle
                // throws inside the try and yields null.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getVehicleInfoLite2_trip_v2?lang={0}&vehicleId={1}", SharedUtilityFunctions.lang, SharedUtilityFunctions.gCurrentVehicle.vehicleID));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        // The target type must match the reply's shape: a JSON array of arrays of
                        // objects. A flat array of objects fails to bind and ends in the catch.
                        usages = (List<List<KeyValuePair>>)JsonConvert.DeserializeObject(v, typeof(List<List<KeyValuePair>>));
                    }
                }
                // Unlike the list methods further down, this one does not swap a null result for
                // an empty list, so callers must check for null.
                return usages;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                // The client was assigned before the URI was built, so it is non-null whenever
                // this runs.
                httpClient.Dispose();
            }
        }
        /// <summary>
        /// Fetches usage entries for the selected vehicle over the given period, with the integer
        /// sent unchanged as the "period" query value. Returns a flat list of KeyValuePair, or null
        /// on a failed request, a blank body or an exception.
        /// </summary>
        public async static Task<List<KeyValuePair>> getVehicleUsage(int period)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                httpClient = new HttpClient();
                List<KeyValuePair> usages = null;
                // The int is formatted with the current culture, but integers carry no decimal
                // separator, so 7 is sent as period=7 in every locale.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getVehicleInfoLite2_usage_v2?period={0}&lang={1}&vehicleId={2}", period, SharedUtilityFunctions.lang, SharedUtilityFunctions.gCurrentVehicle.vehicleID));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        usages = (List<KeyValuePair>)JsonConvert.DeserializeObject(v, typeof(List<KeyValuePair>));
                    }
                }
                // Null is a possible result here, as in getVehicleTrips.
                return usages;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                httpClient.Dispose();
            }
        }

        /// <summary>
        /// Fetches the temperature readings of the selected vehicle. Unlike the methods above, it
        /// never returns null: every failure path gives an empty list.
        /// </summary>
        public async static Task<List<KeyValuePair>> getTemperatureList()
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;

            try
            {
                // Starts as an empty list, so a non-success status or a blank body returns an
                // empty list and not null.
                List<KeyValuePair> tempList = new List<KeyValuePair>();
                httpClient = new HttpClient();
                // This endpoint takes the language under the name lang_code, not lang.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getTemperature_v1?lang_code={0}&vehicleId={1}", SharedUtilityFunctions.lang, SharedUtilityFunctions.gCurrentVehicle.vehicleID));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        tempList = (List<KeyValuePair>)JsonConvert.DeserializeObject(v, typeof(List<KeyValuePair>));
                    }
                }
                // A body of JSON null passes the blank check, is wrapped as
                // {"status":200,"data":null}, and deserializes to null. This check turns that case
                // into an empty list.
                if (tempList == null)
                {
                    tempList = new List<KeyValuePair>();
                }
                return tempList;
            }
            catch (Exception e)
            {
                // Exceptions also produce a fresh empty list, so callers can iterate the result
                // without a null check.
                return new List<KeyValuePair>();
            }
            finally
            {
                httpClient.Dispose();
            }
        }

        /// <summary>
        /// Fetches alert counts for the given vehicle id. Besides the language, the query carries
        /// the country and service-plan codes of SharedUtilityFunctions.currentUser. Always yields
        /// a list: empty on any failure, including a null currentUser, which throws inside the try.
        /// </summary>
        public async static Task<List<KeyValuePair>> getAlertsCount(Int64 vehId)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                httpClient = new HttpClient();
                List<KeyValuePair> alertsCount = new List<KeyValuePair>();
                // Four values are formatted in order: language, the vehId argument (not
                // gCurrentVehicle), the user's vtcntryCd and the user's vtplanCd.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getLiteAlertCount_v1_new?lang_code={0}&vehicleId={1}&countryId={2}&servicePlanId={3}", SharedUtilityFunctions.lang, vehId, SharedUtilityFunctions.currentUser.vtcntryCd, SharedUtilityFunctions.currentUser.vtplanCd));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        alertsCount = (List<KeyValuePair>)JsonConvert.DeserializeObject(v, typeof(List<KeyValuePair>));
                    }
                }
                // Covers a JSON null reply, as in getTemperatureList.
                if (alertsCount == null)
                {
                    alertsCount = new List<KeyValuePair>();
                }
                return alertsCount;
            }
            catch (Exception e)
            {
                // The catch returns an empty list, matching the non-null contract of the success
                // path.
                return new List<KeyValuePair>();
            }
        }


        /// <summary>
        /// Fetches alert details for one vehicle, a date-time string and an alert type code, along
        /// with the user's country and plan codes. Returns the entries as a flat KeyValuePair list
        /// that is empty on any failure.
        /// </summary>
        public async static Task<List<KeyValuePair>> getAlertDetails(Int64 vehId, string dateTime, string alertTypeId)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                httpClient = new HttpClient();
                List<KeyValuePair> alerts = new List<KeyValuePair>();
                // dateTime and alertTypeId go into the query as given, so the caller must format
                // them in the form the server parses.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getLiteAlertDetails_v1_new?dateTime={0}&alertTypecode={1}&&lang_code={2}&vehicleId={3}&countryId={4}&servicePlanId={5}", dateTime, alertTypeId, SharedUtilityFunctions.lang, vehId, SharedUtilityFunctions.currentUser.vtcntryCd, SharedUtilityFunctions.currentUser.vtplanCd));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        alerts = (List<KeyValuePair>)JsonConvert.DeserializeObject(v, typeof(List<KeyValuePair>));
                    }
                }
                // Empty list for a JSON null reply.
                if (alerts == null)
                {
                    alerts = new List<KeyValuePair>();
                }
                return alerts;
            }
            catch (Exception e)
            {
                // Failures, including a missing currentUser, return an empty list.
                return new List<KeyValuePair>();
            }
        }

        /// <summary>
        /// Fetches the geofence entries of the selected vehicle as KeyValuePair items. Returns an
        /// empty list, not null, on a blank or null reply and on every exception.
        /// </summary>
        public async static Task<List<KeyValuePair>> getFenceList()
        {

            HttpResponseMessage response = null;
            try
            {
                // The client is a local inside the try, and no finally block is present, so
                // nothing in this method calls Dispose on it.
                HttpClient httpClient = new HttpClient();
                List<KeyValuePair> fenceList = new List<KeyValuePair>();
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getFenceList_v1?lang_code={0}&vehicleId={1}", SharedUtilityFunctions.lang, SharedUtilityFunctions.gCurrentVehicle.vehicleID));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        fenceList = (List<KeyValuePair>)JsonConvert.DeserializeObject(v, typeof(List<KeyValuePair>));
                    }
                }
                // A JSON null reply becomes an empty list here.
                if (fenceList == null)
                {
                    fenceList = new List<KeyValuePair>();
                }
                return fenceList;
            }
            catch (Exception e)
            {
                return new List<KeyValuePair>();
            }
        }

        /// <summary>
        /// Turns a spot fence (identified by wayId) on or off for the selected vehicle. Returns the
        /// server's trimmed reply text, or "E" when the status is not a success or an exception
        /// occurs.
        /// </summary>
        public async static Task<string> setSpotFenceEnable(string status, string wayId)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                httpClient = new HttpClient();
                // status and wayId are both inserted as strings, so the caller chooses their exact
                // text form.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_setSpotFenceEnable_v1?vehicleId={0}&wayId={1}&status={2}", SharedUtilityFunctions.gCurrentVehicle.vehicleID, wayId, status));
                string result = "E";
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    // The trimmed body is handed back unparsed. Callers compare it against the
                    // values the server uses for success.
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception e)
            {
                return "E";
            }
            finally
            {
                httpClient.Dispose();
            }
        }

        /// <summary>
        /// Fetches the list of waypoint (POI) categories. It is the only backend list call here
        /// that sends no vehicle or language, just the token header. Returns an empty list on any
        /// failure.
        /// </summary>
        public async static Task<List<KeyValuePair>> getPOITypes()
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                httpClient = new HttpClient();
                List<KeyValuePair> poiList = new List<KeyValuePair>();
                // The format string has no placeholders, so the URL is the endpoint name followed
                // by a bare "?".
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getWayPointType_v1?"));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        poiList = (List<KeyValuePair>)JsonConvert.DeserializeObject(v, typeof(List<KeyValuePair>));
                    }
                }
                // A JSON null reply becomes an empty list.
                if (poiList == null)
                {
                    poiList = new List<KeyValuePair>();
                }
                return poiList;
            }
            catch (Exception e)
            {
                return new List<KeyValuePair>();
            }
            finally
            {
                httpClient.Dispose();
            }
        }

        /// <summary>
        /// Saves a point as a named POI with a category and a radius, sent to the server as
        /// "buffer". Returns the server's trimmed reply, or "E" on a non-success status or an
        /// exception.
        /// </summary>
        public async static Task<string> saveAsPOI(string way_name, string lat, string lng, string category, double radius)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                httpClient = new HttpClient();
                string result = "E";
                // The radius is formatted with the invariant culture so that the decimal separator
                // is always a dot. For example, 12.5 goes out as buffer=12.5 even on a device
                // whose locale would write "12,5". The other arguments are inserted as given.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_saveAsPOI_v1_modified?way_name={0}&lat={1}&lng={2}&category={3}&buffer={4}", way_name, lat, lng, category, radius.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    // The reply is trimmed and returned as is. Any meaning, such as a new id or a
                    // status word, is left to the caller.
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
        /// Also reverse-geocodes a coordinate pair and returns the first formatted address, but
        /// differs from getGoogleLocationNameOld. It sends no Android package or certificate
        /// headers, it writes sensor=false in lowercase, and it returns null, not the fallback
        /// text, when an exception occurs.
        /// </summary>
        public async static Task<String> GetGoogleLocationNameOld(string lat, string lon)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                httpClient = new HttpClient();
                GoogleGeoCodeResponse googleGeoCodeResponse = null;
                string key = "YOUR_GOOGLE_MAPS_API_KEY";
                // The URL is built as a plain string and given to the HttpRequestMessage
                // constructor that takes a string. That constructor parses the string into a Uri
                // itself.
                string uri = "https://maps.googleapis.com/maps/api/geocode/json?key=" + key + "&sensor=false&language=" + SharedUtilityFunctions.lang + "&latlng=" + lat + "," + lon;
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        googleGeoCodeResponse = (GoogleGeoCodeResponse)JsonConvert.DeserializeObject(v, typeof(GoogleGeoCodeResponse));
                    }
                }
                // A parsed response whose results list is empty throws on the index below, so the
                // result is null from the catch, not the fallback text.
                if (googleGeoCodeResponse != null)
                {
                    return googleGeoCodeResponse.results[0].formatted_address;
                }
                return "Location name not available";
            }
            catch (Exception e)
            {
                // Callers must handle both this null and the "Location name not available" text as
                // "no address".
                return null;
            }
        }


        /// <summary>
        /// Fetches the position history of the selected vehicle between two caller-supplied time
        /// strings as a list of VehicleLocator points. The callno argument is passed to the server
        /// as the callno query value. Returns null on a failed request, a blank or null body, or
        /// any exception.
        /// </summary>
        public async static Task<List<VehicleLocator>> GetVehicleHistroy(string from, string to, int callno)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;

            try
            {
                List<VehicleLocator> vehicleLocators = null;
                // The URL is built by concatenation. The from and to strings go in verbatim, and
                // callno is converted with its default ToString.
                var uri = new Uri(Constants.WebServiceUrl + "mobile_getVehicleHistory_v1?" +
                            "lang=" + SharedUtilityFunctions.lang +
                            "&vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID +
                            "&from=" + from +
                            "&to=" + to +
                            "&callno=" + callno);
                httpClient = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        // Each element of the returned JSON array becomes one VehicleLocator, in
                        // the order the server sent them.
                        vehicleLocators = (List<VehicleLocator>)JsonConvert.DeserializeObject(v, typeof(List<VehicleLocator>));
                    }
                }
                // Null is returned when the status was not a success or the body was blank.
                return vehicleLocators;

            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                httpClient?.Dispose();
            }
        }

        /// <summary>
        /// Fetches the details of one waypoint by id in the current language. Returns null when the
        /// request fails, the body is blank or null, or anything throws.
        /// </summary>
        public async static Task<WayPoint> GetWayPointDetails(long wayid)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                WayPoint wayPoint = null;
                // The vehicle is not part of this query, only the language and the waypoint id.
                var uri = new Uri(Constants.WebServiceUrl + "mobile_getWayPointDetails_v1?" +
                            "&lang=" + SharedUtilityFunctions.lang +
                            "&wayid=" + wayid);
                httpClient = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        // The reply must be a single JSON object to map onto WayPoint.
                        wayPoint = (WayPoint)JsonConvert.DeserializeObject(v, typeof(WayPoint));
                    }
                }
                return wayPoint;

            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                httpClient.Dispose();
            }
        }

        /// <summary>
        /// Enables or disables the park fence of the selected vehicle, with isEnable sent as given.
        /// Returns the trimmed reply text, or "E" on a non-success status or an exception.
        /// </summary>
        public async static Task<string> SetParkFenceEnable(string isEnable)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                httpClient = new HttpClient();
                string result = "E";
                // The vehicle id and flag are joined into the query by concatenation. A null
                // isEnable adds nothing after "isEnable=".
                var uri = new Uri(Constants.WebServiceUrl + "mobile_setParkFence_v1?" +
                            "vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID +
                            "&isEnable=" + isEnable);
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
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
        /// Asks a second status endpoint for the selected vehicle's moving state and returns the
        /// reply as a string-keyed map. Returns null when the request fails, the body is blank or
        /// null, or anything throws.
        /// </summary>
        public async static Task<Dictionary<string, object>> CheckStatusOfVehicleNew()
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                Dictionary<string, object> resultMap = null;
                // The vehicle id is converted with ToString and sent under the name plateCode, as
                // in CheckStatusOfVehicle.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_imobilize_getVehMovingStatus?plateCode={0}", SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString()));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        // Json.NET fills a Dictionary<string, object> with .NET primitives (long,
                        // double, string, bool) for scalar values and JObject or JArray for nested
                        // ones. Callers must convert the values before using them.
                        resultMap = (Dictionary<string, object>)JsonConvert.DeserializeObject(v, typeof(Dictionary<string, object>));
                    }
                }
                return resultMap;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                httpClient?.Dispose();
            }
        }

        /// <summary>
        /// Sends an immobilise command for the selected vehicle and returns the reply map, or null
        /// on failure. It needs both gCurrentVehicle and gVehicleDetails, because the device IMEI
        /// and model code go into the query.
        /// </summary>
        public async static Task<Dictionary<string, object>> ImmobiliseVehicle()
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                Dictionary<string, object> resultMap = null;
                // The three values are formatted in order: vehicle id as plateCode, then
                // gVehicleDetails.imei and deviceModelCode. If gVehicleDetails is null, the
                // property access throws and the method returns null.
                var uri = new Uri(Constants.WebServiceUrl + 
                                    String.Format("mobile_immobilize_vehilcle?plateCode={0}&imei={1}&model={2}", 
                                                    SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString(),
                                                    SharedUtilityFunctions.gVehicleDetails.imei,
                                                    SharedUtilityFunctions.gVehicleDetails.deviceModelCode));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        // The reply is read as a loose map, as in CheckStatusOfVehicleNew, so the
                        // caller looks up whatever keys the server returned.
                        resultMap = (Dictionary<string, object>)JsonConvert.DeserializeObject(v, typeof(Dictionary<string, object>));
                    }
                }
                return resultMap;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                httpClient?.Dispose();
            }
        }

        /// <summary>
        /// The counterpart of ImmobiliseVehicle: it sends the same plateCode, IMEI and model values
        /// to the mobilise endpoint and returns the reply map, or null on failure.
        /// </summary>
        public async static Task<Dictionary<string, object>> MobiliseVehicle()
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {
                Dictionary<string, object> resultMap = null;
                var uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_mobilize_vehilcle?plateCode={0}&imei={1}&model={2}", 
                                                                            SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString(),
                                                                            SharedUtilityFunctions.gVehicleDetails.imei,
                                                                            SharedUtilityFunctions.gVehicleDetails.deviceModelCode));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        // The map holds Json.NET values that the caller has to inspect. A JSON
                        // null body gives null.
                        resultMap = (Dictionary<string, object>)JsonConvert.DeserializeObject(v, typeof(Dictionary<string, object>));
                    }
                }
                return resultMap;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                httpClient?.Dispose();
            }
        }

        /// <summary>
        /// Fetches the selected vehicle's track history between two caller-formatted time strings
        /// in the current language, as a list of TrackListMob entries. Returns null on a failed
        /// request, a blank or null body, or any exception.
        /// </summary>
        public async static Task<List<TrackListMob>> getVehicleTripHistory(string from, string to)
        {
            HttpClient httpClient = null;
            List<TrackListMob> trackList = null;
            try
            {
                HttpResponseMessage response = null;
                // Four values are formatted in order: vehicle id, from, to, then language. A null
                // gCurrentVehicle throws here and leads to a null result.
                var uri = new Uri(Constants.WebServiceUrl + string.Format("mobile_getVehicleTrackHistory?vehicleId={0}&from={1}&to={2}&lang={3}", 
                                                                            SharedUtilityFunctions.gCurrentVehicle.vehicleID, from, to,SharedUtilityFunctions.lang));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"];
                        var v = JsonConvert.SerializeObject(values);
                        // The reply must be a JSON array whose elements map onto TrackListMob by
                        // property name.
                        trackList = (List<TrackListMob>)JsonConvert.DeserializeObject(v, typeof(List<TrackListMob>));
                    }
                }
                return trackList;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                httpClient?.Dispose();
            }
        }
        /// <summary>
        /// Fetches all configured alerts for a plate code and date. Unlike the other calls, it
        /// reads the list from an "alerts" property nested inside the reply object. Always returns
        /// a list, empty on any failure.
        /// </summary>
        public async static Task<List<Alert>> getAllSetAlerts(string vehId, string dateTime)
        {

            HttpResponseMessage response = null;
            try
            {
                HttpClient httpClient = new HttpClient();
                List<Alert> alertsCount = new List<Alert>();
                // vehId is a string here and is sent as plateCode along with the caller's date
                // string. No shared vehicle or user state is read apart from the token.
                var uri = new Uri(Constants.WebServiceUrl + String.Format("getAllSetAlerts?plateCode={0}&selectedDate={1}", vehId, dateTime));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!content.Trim().Equals(""))
                    {
                        content = "{\"status\":200,\"data\":" + content + "}";
                        // The reply is expected to be an object such as {"alerts":[...]}. After
                        // wrapping, the path data.alerts picks out the array. If the property is
                        // missing, the token is null, it serializes to "null", and the list below
                        // comes out null.
                        var values = ((JObject)JsonConvert.DeserializeObject(content))["data"]["alerts"];
                        var v = JsonConvert.SerializeObject(values);
                        alertsCount = (List<Alert>)JsonConvert.DeserializeObject(v, typeof(List<Alert>));
                    }
                }
                // Turns that missing-or-null alerts case into an empty list.
                if (alertsCount == null)
                {
                    alertsCount = new List<Alert>();
                }
                return alertsCount;
            }
            catch (Exception e)
            {
                // An array or other non-object reply makes the "alerts" lookup throw, and that
                // case also ends here as an empty list.
                return new List<Alert>();
            }
        }

    }
}
