/*
 * Wraps the mobile web service's GET endpoints. Each method builds a query URL on a base address
 * from Constants, sends it through a new HttpClient, and turns the response into a model,
 * dictionary or string. Session values are read from SharedUtilityFunctions at call time: lang,
 * pvtToken, currentUser, gOSTypeId and gPushKey. Login must therefore have filled currentUser
 * before the dashboard or feedback calls run. JSON bodies are wrapped in a
 * {"status":200,"data":...} envelope, and the data token is serialized and deserialized again into
 * the target type. The catch blocks log or drop the exception, and the method then returns null or
 * a sentinel string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Data;
using App4.Utils;

namespace App4.AVLViewShared.Services
{
    /// <summary>
    /// Holds no fields, so every call depends only on its arguments and the shared values in
    /// SharedUtilityFunctions at that moment.
    /// </summary>
    public static class AVLViewAPI
    {

        /// <summary>
        /// Logs in through mobile_login_role_v1 and returns the UserModel parsed from the body. It
        /// returns null if the status code is not a success or any parsing step throws. Callers
        /// usually store the result as SharedUtilityFunctions.currentUser, which later calls here
        /// read.
        /// </summary>
        public static async Task<UserModel> GetUserDetails(string username, string password)
        {
            HttpClient httpClient = null;
            UserModel user = null;
            try
            {
                HttpResponseMessage response = null;


                // Only the password is percent-escaped, so "a&b" is sent as "a%26b" and cannot
                // split the query. A null password becomes "" through the ?? operator. The
                // username and lang go in as they are.
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_login_role_v1?username={0}&password={1}&lang={2}", username, Uri.EscapeDataString(password ?? ""), SharedUtilityFunctions.lang));

                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The token is read from shared state per request, so a value replaced after login
                // is picked up by the next call without rebuilding anything.
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultstr = await response.Content.ReadAsStringAsync();
                    System.Console.WriteLine("Service get called :" + resultstr);
                    if (resultstr != null)
                    {
                        // Wraps the raw body as the value of "data". For example, {"uid":5}
                        // becomes {"status":200,"data":{"uid":5}}. If the body is not valid JSON,
                        // JObject.Parse on the next line throws and the catch below leaves user
                        // null.
                        resultstr = "{\"status\":200,\"data\":" + resultstr + "}";
                    }
                    // Takes the "data" token back out and serializes it to a string, so the
                    // deserializer sees only the service's original payload.
                    string str = JsonConvert.SerializeObject(JObject.Parse(resultstr)["data"]);
                    // Newtonsoft by default ignores JSON properties with no matching member and
                    // leaves unmatched members at their defaults. A partial response therefore
                    // still gives a UserModel rather than an error.
                    user = (UserModel)JsonConvert.DeserializeObject(str, typeof(UserModel));
                }
            }


            catch (Exception ex)
            {
                string str = ex.Message;
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            finally
            {
                // Disposes the per-call client on both the success path and the caught-failure
                // path.
                httpClient.Dispose();
            }
            return user;
        }

        /// <summary>
        /// Loads the dashboard for the current language, service plan and country. It returns null
        /// on a non-success status or any exception.
        /// </summary>
        public static async Task<DashBoardView> GetDashBoard()
        {
            HttpClient httpClient = null;
            DashBoardView dashboardView = null;
            try
            {
                HttpResponseMessage response = null;


                // vtplanCd and countryCode come from currentUser, so this URL can only be built
                // once a login has filled that object.
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getLiteDashboard_v3?lang_code={0}&servicePlanId={1}&countryCode={2}", SharedUtilityFunctions.lang, SharedUtilityFunctions.currentUser.vtplanCd, SharedUtilityFunctions.currentUser.countryCode));

                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultstr = await response.Content.ReadAsStringAsync();
                    System.Console.WriteLine("Service get called :" + resultstr);
                    if (resultstr != null)
                    {
                        resultstr = "{\"status\":200,\"data\":" + resultstr + "}";
                    }
                    string str = JsonConvert.SerializeObject(JObject.Parse(resultstr)["data"]);
                    // Parses with the same envelope round trip as the login call, into
                    // DashBoardView.
                    dashboardView = (DashBoardView)JsonConvert.DeserializeObject(str, typeof(DashBoardView));
                }
            }


            catch (Exception ex)
            {
                string str = ex.Message;
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            finally
            {
                httpClient.Dispose();
            }
            return dashboardView;
        }

        /// <summary>
        /// Sends user feedback and returns the trimmed response body. It returns "E" if the status
        /// is not a success or an exception is caught.
        /// </summary>
        public static async Task<string> updateFeedback(string feedback)
        {
            string result = "E";

            // Blank counts as missing. An email of "   " trims to "" and is replaced with uname.
            // This changes the shared currentUser, so later readers of email and fname also see
            // uname.
            if (SharedUtilityFunctions.currentUser.email == null || SharedUtilityFunctions.currentUser.email.Trim().Equals(""))
            {
                SharedUtilityFunctions.currentUser.email = SharedUtilityFunctions.currentUser.uname;

            }
            // Same fallback for the first name, so from and fname are never sent empty while uname
            // holds a value.
            if (SharedUtilityFunctions.currentUser.fname == null || SharedUtilityFunctions.currentUser.fname.Trim().Equals(""))
            {
                SharedUtilityFunctions.currentUser.fname = SharedUtilityFunctions.currentUser.uname;
            }


            HttpClient httpClient = null;
            try
            {
                HttpResponseMessage response = null;
                // The whole URL text is built by concatenation and passed as the format string,
                // with "" as an unused argument. Only msg is escaped, and a null feedback is sent
                // as an empty message.
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_sendFeedback_v1?from=" + SharedUtilityFunctions.currentUser.email + "&fname=" + SharedUtilityFunctions.currentUser.fname + "&msg=" + Uri.EscapeDataString(feedback ?? ""), ""));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    // Trimming drops surrounding whitespace or newlines, so callers can compare
                    // the reply with plain codes.
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                // Returning inside try still runs the finally block before the value reaches the
                // caller.
                return result;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            finally
            {
                httpClient.Dispose();
            }
            // Reached only after a caught exception. result was never reassigned, so it still
            // holds "E".
            return result;
        }

        /// <summary>
        /// Fetches version information for this OS type and language under the fixed app name
        /// "AVL". KeyValuePair here is assigned null, so it is a reference type and not the generic
        /// framework struct.
        /// </summary>
        public static async Task<KeyValuePair> GetVersionInfo()
        {
            HttpClient httpClient = null;
           
            HttpResponseMessage response = null;
            try
            {
                KeyValuePair versionInfo = null;
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getVersionInfo_lang_v1?osId={0}&lang={1}&appName={2}", SharedUtilityFunctions.gOSTypeId, SharedUtilityFunctions.lang, "AVL"));
                httpClient = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    // An empty or whitespace-only body is skipped. Wrapped, it would give
                    // {"status":200,"data":}, which JObject.Parse rejects. In that case the method
                    // returns null without throwing.
                    if (!result.Trim().Equals(""))
                    {

                        result = "{\"status\":200,\"data\":" + result + "}";
                        string str = JsonConvert.SerializeObject(JObject.Parse(result)["data"]);
                        versionInfo = (KeyValuePair)JsonConvert.DeserializeObject(str, typeof(KeyValuePair));
                    }
                }

                // null here means either a failed status or an empty body. The catch below also
                // returns null, so callers cannot tell a network failure from an empty reply.
                return versionInfo;
            }
            catch (Exception ex)
            {

                return null;
            }
            finally
            {
                httpClient.Dispose();
            }
        }

        /// <summary>
        /// A second login form that takes an account organisation code. The password travels in the
        /// psToken request header, not in the query string, and the response is parsed into
        /// UserModel the same way as GetUserDetails.
        /// </summary>
        public static async Task<UserModel> GetMultiUserDetails(string username, string password, string accountOrgCode)
        {
            HttpClient httpClient = null;
            UserModel user = null;
            try
            {

                HttpResponseMessage response = null;
                // username and accountOrgCode go into the query without escaping.
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_global_login?username={0}&lang={1}&accountOrgCode={2}", username, SharedUtilityFunctions.lang,accountOrgCode));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                // Custom headers are added per request, not to DefaultRequestHeaders, so they
                // apply to this single send only.
                request.Headers.Add("psToken", password);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultstr = await response.Content.ReadAsStringAsync();
                    System.Console.WriteLine("Service get called :" + resultstr);
                    if (resultstr != null)
                    {
                        resultstr = "{\"status\":200,\"data\":" + resultstr + "}";
                    }
                    string str = JsonConvert.SerializeObject(JObject.Parse(resultstr)["data"]);
                    user = (UserModel)JsonConvert.DeserializeObject(str, typeof(UserModel));
                }
            }


            catch (Exception ex)
            {
                string str = ex.Message;
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            finally
            {
                httpClient.Dispose();
            }
            return user;
        }

        /// <summary>
        /// Returns the list of subscription countries for the current language. It returns null on
        /// an empty body, a non-success status or any exception.
        /// </summary>
        public static async Task<List<MyPlans>> getSubscriptionCountries()
        {
            HttpClient httpClient = null;
            
            HttpResponseMessage response = null;
            try
            {
                List<MyPlans> sublist = null;
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getUserSubscriptionCountries?lang={0}", SharedUtilityFunctions.lang));
                httpClient = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    if (!result.Trim().Equals(""))
                    {
                        result = "{\"status\":200,\"data\":" + result + "}";
                        string str = JsonConvert.SerializeObject(JObject.Parse(result)["data"]);
                        // The "data" token must be a JSON array for List<MyPlans>. An object
                        // payload makes deserialization throw, and the catch then returns null.
                        sublist = (List<MyPlans>)(JsonConvert.DeserializeObject(str, typeof(List<MyPlans>)));
                    }
                }

                return sublist;
            }


            catch (Exception ex)
            {

                return null;
            }
            finally
            {
                httpClient.Dispose();
            }
        }


        /// <summary>
        /// Asks the service to switch the session to countryCode and returns the trimmed reply. "E"
        /// covers both a non-success status and an exception.
        /// </summary>
        public static async Task<string> switchCountry(string countryCode)
        {
            HttpClient httpClient = null;
           
            HttpResponseMessage response = null;
            try
            {
                // countryCode is inserted without escaping.
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_switchCountry?countryCode={0}", countryCode));
                string result = "E";
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }

                return result;
            }


            catch (Exception ex)
            {

                return "E";
            }
            finally
            {
                httpClient.Dispose();
            }
        }

        /// <summary>
        /// Asks the service to drop the push key stored for this device's OS type. The key comes
        /// from gPushKey, so it must still be set when this runs. Returns the trimmed body, or "E".
        /// </summary>
        public static async Task<string> removePushNotificationKey()
        {
            HttpClient httpClient = null;

            HttpResponseMessage response = null;
            try
            {
                string result = "E";
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_removePushNotificationKey_v1?&ostype={0}&key={1}", SharedUtilityFunctions.gOSTypeId, SharedUtilityFunctions.gPushKey));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    result=await response.Content.ReadAsStringAsync();
                }

                // When the status is not a success, result is still "E", and trimming it changes
                // nothing.
                return result.Trim();
            }


            catch (Exception ex)
            {

                return "E";
            }
            finally
            {
                httpClient.Dispose();
            }
        }


        /// <summary>
        /// Checks whether a username exists and returns the trimmed reply, or "E" on failure. This
        /// request adds no pvtToken header, so it does not depend on a session token.
        /// </summary>
        public static async Task<string> VerifyUserName(String username)
        {
            HttpClient httpClient = null;
            HttpResponseMessage response = null;
            try
            {                
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_verify_username?username={0}&lang={1}", username, SharedUtilityFunctions.lang));
                var result = "E";
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();               
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }

                return result;
            }


            catch (Exception ex)
            {

                return "E";
            }
            finally
            {
                httpClient.Dispose();
            }
        }

        /// <summary>
        /// Looks up a user by name and returns the "user" object nested inside the response. The
        /// dbUrl argument does not appear in the request. The Uri is built before the try block, so
        /// a malformed address throws to the caller instead of returning null.
        /// </summary>
        public static async Task<UserModelInfo> GetUserDetailsByUserName(String dbUrl, string userName)
        {
            Uri uri = new Uri(Constants.WebServiceUrl + String.Format("getUserInfoByUserNameMobile?userName={0}", userName));
            UserModelInfo res = null;
            HttpClient httpClient = null;
            try
            {
                httpClient = new HttpClient();
                HttpResponseMessage response = null;
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultstr = await response.Content.ReadAsStringAsync();
                    System.Console.WriteLine("Service get called :" + resultstr);
                    if (resultstr != null)
                    {
                        resultstr = "{\"status\":200,\"data\":" + resultstr + "}";
                    }
                    // Indexes two levels down, into data and then user. If the payload has no
                    // "user" key, the indexer yields null, SerializeObject writes "null", and the
                    // result is null without an exception.
                    string str = JsonConvert.SerializeObject(JObject.Parse(resultstr)["data"]["user"]);
                    res = (UserModelInfo)JsonConvert.DeserializeObject(str, typeof(UserModelInfo));
                }
            }


            catch (Exception ex)
            {
                string str = ex.Message;
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            finally
            {
                httpClient.Dispose();
            }
            return res;
        }

        /// <summary>
        /// Fetches admin error data as a loose dictionary. The URL ends in a bare "?" with no
        /// parameters.
        /// </summary>
        public static async Task<Dictionary<string, object>> GetAdminErrorAsync()
        {
            HttpClient httpClient = null;
      
            HttpResponseMessage response = null;
            try
            {
                Dictionary<string, object> resultMap = null;
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("mobile_getAdminError?"));
                
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultstr = await response.Content.ReadAsStringAsync();
                    if (!resultstr.Trim().Equals(""))
                    {
                        resultstr = "{\"status\":200,\"data\":" + resultstr + "}";
                        string str = JsonConvert.SerializeObject(JObject.Parse(resultstr)["data"]);
                        // With object as the value type, Newtonsoft keeps nested JSON objects as
                        // JObject and arrays as JArray. Numbers, strings and booleans become long,
                        // double, string or bool. Callers must cast each value accordingly.
                        resultMap = (Dictionary<string, object>)JsonConvert.DeserializeObject(str, typeof(Dictionary<string, object>));
                    }
                }

                return resultMap;
            }


            catch (Exception ex)
            {

                return null;
            }
            finally
            {
                httpClient.Dispose();
            }
        }

        /// <summary>
        /// Gets a staff image record by hrCode from the base address in WebServiceUrlUser, not
        /// WebServiceUrl. It returns null on an empty body or any exception.
        /// </summary>
        public static async Task<Dictionary<string, object>> GetStaffImage(String hrCode)
        {
            HttpResponseMessage response = null;
            try
            {
                Dictionary<string, object> resultMap = null;
                string resultedurl = Constants.WebServiceUrlUser + String.Format("getStaffImage?hrCode={0}", hrCode);
                // This overload takes the URL as a string, which HttpRequestMessage turns into a
                // Uri itself.
                var request = new HttpRequestMessage(HttpMethod.Get, resultedurl);
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);

                response = await client.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultstr = await response.Content.ReadAsStringAsync();
                    if (!resultstr.Trim().Equals(""))
                    {
                        resultstr = "{\"status\":200,\"data\":" + resultstr + "}";
                        string str = JsonConvert.SerializeObject(JObject.Parse(resultstr)["data"]);
                        resultMap = (Dictionary<string, object>)JsonConvert.DeserializeObject(str, typeof(Dictionary<string, object>));
                    }
                }

                return resultMap;
            }


            catch (Exception ex)
            {

                return null;
            }
            finally
            {
                // Forces a garbage collection after every call, on both the success and the
                // failure paths.
                GC.Collect();
            }
        }

        /// <summary>
        /// Asks the service to generate a password-reset OTP and returns its details, or null. The
        /// request carries no user argument, only the pvtToken header.
        /// </summary>
        public static async Task<OTPSendDetails> GeneratePasswordOTP()
        {
            Uri uri = new Uri(Constants.WebServiceUrl + String.Format("generateOTPTokenForPwd"));
            OTPSendDetails otpdet = null;
            try
            {
                HttpClient httpClient = new HttpClient();
                HttpResponseMessage response = null;
                var request = new HttpRequestMessage(HttpMethod.Get, uri);

                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);

                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultstr = await response.Content.ReadAsStringAsync();
                    System.Console.WriteLine("Service get called :" + resultstr);
                    if (resultstr != null)
                    {
                        resultstr = "{\"status\":200,\"data\":" + resultstr + "}";
                    }
                    string str = JsonConvert.SerializeObject(JObject.Parse(resultstr)["data"]);
                    // The same envelope round trip, into OTPSendDetails.
                    otpdet = (OTPSendDetails)JsonConvert.DeserializeObject(str, typeof(OTPSendDetails));
                }
            }


            catch (Exception ex)
            {
                string str = ex.Message;
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            return otpdet;
        }

        /// <summary>
        /// Passes mail-server settings, a message, a sender id and a first name to pwdOtpsendEmail
        /// as query parameters, without escaping. It returns the raw, untrimmed body on success. It
        /// returns "" when the status is not a success and "E" when an exception is caught, so
        /// callers can tell the two apart.
        /// </summary>
        public static async Task<string> SendEmail(string serverHostName, string serverPort, string serverUserName, string serverPassword, string fromEmail, string securityProtocol, string msg, string sender_id, string firstname)
        {
            Uri uri = new Uri(Constants.WebServiceUrl + String.Format("pwdOtpsendEmail?serverHostName={0}&serverPort={1}&serverUserName={2}&serverPassword={3}&fromEmail={4}&securityProtocol={5}&msg={6}&sender_id={7}&firstname={8}", serverHostName, serverPort, serverUserName, serverPassword, fromEmail, securityProtocol, msg, sender_id, firstname));
            string res = "";
            try
            {
                HttpResponseMessage response = null;
                HttpClient httpClient = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);

                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    res = await response.Content.ReadAsStringAsync();
                    Console.WriteLine("Service get called :" + res);
                }
            }


            catch (Exception ex)
            {
                string str = ex.Message;
                res = "E";
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Sends the entered OTP and a mode to otpVerifyResetPassword and returns the raw body.
        /// dbUrl and userId are not part of the request. This call sets no Accept header. It
        /// follows the same return rule as SendEmail: "" on a non-success status, "E" on an
        /// exception.
        /// </summary>
        public static async Task<string> VerifyPassword(String dbUrl, String userId, String otpin, string mode)
        {
            Uri uri = new Uri(Constants.WebServiceUrl + String.Format("otpVerifyResetPassword?otpin={0}&mode={1}", otpin, mode));
            string res = "";
            try
            {
                HttpResponseMessage response = null;
                HttpClient httpClient = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);

                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    res = await response.Content.ReadAsStringAsync();
                    Console.WriteLine("Service get called :" + res);
                }
            }


            catch (Exception ex)
            {
                string str = ex.Message;
                res = "E";
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Sets a new password through resetPasswordMobile. newPwd is percent-escaped, and null is
        /// sent as "". The return rule is again: body, "" or "E".
        /// </summary>
        public static async Task<string> ResetPwd(String dbUrl, String userId, String newPwd)
        {
            Uri uri = new Uri(Constants.WebServiceUrl + String.Format("resetPasswordMobile?newPwd={0}", Uri.EscapeDataString(newPwd ?? "")));
            string res = "";
            // The client is created outside the try block, so only the send and the read are
            // covered by the catch.
            HttpClient httpClient = new HttpClient();
            try
            {
                HttpResponseMessage response = null;
                
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);

                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    res = await response.Content.ReadAsStringAsync();
                    Console.WriteLine("Service get called :" + res);
                }
            }


            catch (Exception ex)
            {
                string str = ex.Message;
                res = "E";
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Returns each vehicle with its alert count for the given date string, which is sent as
        /// selectedDate without escaping. It returns null on a non-success status or any caught
        /// exception.
        /// </summary>
        public static async Task<List<VehicleAlertCount>> GetAllVehiclesWithAlertCount(string dateTime)
        {
            HttpClient httpClient = null;
            List<VehicleAlertCount> vehicleAlertCount = null;
            try
            {
                HttpResponseMessage response = null;

                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("getAllVehiclesWithAlertCount?selectedDate={0}", dateTime));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultstr = await response.Content.ReadAsStringAsync();
                    System.Console.WriteLine("Service get called :" + resultstr);
                    if (resultstr != null)
                    {
                        resultstr = "{\"status\":200,\"data\":" + resultstr + "}";
                    }
                    // Reads the "vehicles" array inside data. If that key is missing, the null
                    // token becomes "null" and the list result is null.
                    string str = JsonConvert.SerializeObject(JObject.Parse(resultstr)["data"]["vehicles"]);
                    vehicleAlertCount = (List<VehicleAlertCount>)JsonConvert.DeserializeObject(str, typeof(List<VehicleAlertCount>));
                }
            }


            catch (Exception ex)
            {
                string str = ex.Message;
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            finally
            {
                httpClient.Dispose();
            }
            return vehicleAlertCount;
        }

    }
}
