/*
 * Holds the app's process-wide session state as static fields and wraps the backend calls that
 * read and update it. No controller here assigns currentUser, so the methods that read its userId
 * and dburl need it set first. Those methods also read lang, gCurrentVehicle, gPushKey and
 * pvtToken to build their query strings or headers. Most controllers call
 * serviceCalls.getServiceData, wrap the response body as the data member of a small JSON object,
 * and then deserialize that member into the target type. Failures mostly come back as a sentinel
 * such as "E", null or an empty list rather than an exception. Clear, ClearPrefs and
 * mypayments.clear reset the in-memory and stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using App4.AVLViewShared.Model;
using App4.Utils;
using App4.Services;
using Android.Gms.Maps.Model;
using Android.App;
using Android.Views;

namespace App4.AVLViewShared.Data
{
    
    
    /// <summary>
    /// Every member except setTokenValue is static, so a caller needs an instance only for that one
    /// method.
    /// </summary>
    public class SharedUtilityFunctions
    {

        /// <summary>
        /// Appended as given as the lang or lang_code query parameter in several service calls
        /// below; Clear does not reset it.
        /// </summary>
        public static string lang = "en"; //language from mobile
        /// <summary>
        /// Controller methods read userId and dburl from here; while it is null those calls fail
        /// inside their try and return their failure value, and manuallyEncryptUserIdAdhoc throws.
        /// </summary>
        public static User currentUser = null;
        public static string current_view = "";
        public static DashBoardView dashBoardView = null;
        /// <summary>
        /// Searched by hasPrivilege; while it is null every privilege check returns false.
        /// </summary>
        public static List<KeyValuePair> gAssignedPrivileges = null;
        public static List<Subscription> gSubscriptions = null;
        public static int gVehicle_id = 0;
        public static int gVTCount = 0;
        public static System.Collections.Generic.List<Card> gStripeCardInfo = null;
        public static string gStripeCustId = null;
        public static System.Collections.Generic.List<PeriodicRate> gObjectPaymentRates = null;
        /// <summary>
        /// Clear restores this same "INR" starting value.
        /// </summary>
        public static string gCurrency = "INR";
        /// <summary>
        /// gPushKey and gOSTypeId are written by setTokenValue and sent by
        /// updatePushNotificationKey; Clear leaves both untouched.
        /// </summary>
        public static string gPushKey = "";
        public static int gOSTypeId = 1;
        /// <summary>
        /// updateOdometer reads vehicleID from this, so it must be set before an odometer update.
        /// </summary>
        public static VehicleListView gCurrentVehicle = null;
        public static VehicleAlertCount aCurrentVehicle = null;
        public static string alertCurrentVehicleId = "";
        public static string alertCurrentVehicleName = "";
        public static double gOdometer = 0;
        /// <summary>
        /// Holds one of the MenuTypes values and starts at mNone.
        /// </summary>
        public static int selectedMenu = MenuTypes.mNone;
        public static PushMessage pushMessage = null;
        public static VehicleLocator gVehicleLocator = null;
        public static VehicleLite gVehicleDetails = null;
        public static string currentActivity = "";
        /// <summary>
        /// Sent as the pvtToken request header by RenewalController's direct HTTP calls; Clear
        /// empties it and ClearPrefs removes the preference of the same name.
        /// </summary>
        public static string pvtToken = "";
        public static Boolean forcedRefresh = false;
        public static List<Organization> gOrgList = null;
        public static string pname = "";
        public static string menu_origin = "";
        /// <summary>
        /// DateTime.Now is evaluated once, when the class is first initialized, so this field and
        /// the Hist_ fields hold that moment until something reassigns them, not the current time.
        /// </summary>
        public static DateTime alertSelectedDate = DateTime.Now;
        public static List<MyPlans> gsubCountryList;
        public static string gCurrentVehicleIMEI = "";
        public static string immobilizer_time = "";
        public static string veh_filtertype = "All";
        public static Boolean dashboardloaded = false;
        public static int dashloadcount = 0;
        public static int infoloadcount = 0;
        public static string vehicleType = "";
        public static Boolean inPipMode = false;
        public static string Hist_opt = "";
        public static Boolean Hist_opt_close = false;
        public static DateTime Hist_dt = DateTime.Now;
        /// <summary>
        /// Hist_frm and Hist_to start as the same time of day, giving an empty range until one of
        /// them is changed.
        /// </summary>
        public static TimeSpan Hist_frm = DateTime.Now.TimeOfDay;
        public static TimeSpan Hist_to = DateTime.Now.TimeOfDay;
        public static string frmtme_disp = "";
        public static string totme_disp = "";
        public static List<TrackListMob> tracklist = null;
        public static Marker vehicleMarker;
        public static int billcount = 0;

        /// <summary>
        /// Menu identifiers compared against selectedMenu; the fields are static and not readonly,
        /// so any code can reassign them.
        /// </summary>
        public struct MenuTypes
        {
            // Not Selected
            public static int mNone = 0; 
            public static int mVehicleInfo = 353;
            public static int sInfo = 357;
            public static int sInfoOdoUpdate = 358;
            public static int sInfoTripeDetails = 359;
            public static int sInfoUsage = 360;
            public static int sInfoImmobize = 361;
            public static int sInfoTemp = 371;
            public static int mMapview = 354;
            public static int sMapLive = 362;
            public static int sMapHistory = 363;
            public static int sMapGeoFence = 364;
            public static int mServiceMaintanance = 355;
            public static int sServiceReminder = 367;
            public static int sRenewalReminder = 368;
            public static int sServiceLog = 369;
            public static int sFuelLog = 370;
            public static int mAlerts = 356;
        }

        /// <summary>
        /// Resets the user, vehicle, subscription, payment and privilege fields to their declared
        /// starting values. Fields such as lang, gPushKey, gOSTypeId, selectedMenu and the Hist_
        /// values keep their current contents. Stored preferences are left alone (ClearPrefs
        /// removes those), and so is mypayments.
        /// </summary>
        public static void Clear()
        {
            currentUser = null;
            gVTCount = 0;
            gVehicle_id = 0;
            current_view = "";
            gCurrency = "INR";
            gOdometer = 0;
            dashBoardView = null;
            gCurrentVehicle = null;
            gVehicleLocator = null;
            gSubscriptions = null;
            gObjectPaymentRates = null;
            gStripeCustId = null;
            gStripeCardInfo = null;
            gAssignedPrivileges = null;

            gVehicleDetails = null;
            gOrgList = null;
            gsubCountryList = null;
            pname = ""; 
            pvtToken = "";
            menu_origin = "";
            dashboardloaded = false;
            dashloadcount = 0;
            vehicleType = "";

            aCurrentVehicle = null;
            alertCurrentVehicleId = "";
            alertCurrentVehicleName = "";
        }

        /// <summary>
        /// Writes shared static fields from an instance method; the values take effect on the next
        /// updatePushNotificationKey call.
        /// </summary>
        public void setTokenValue(string _token,int _osTypeId)
        {
            gPushKey = _token;
            gOSTypeId = _osTypeId;
        }

        /// <summary>
        /// Returns true when any assigned privilege matches the id. With no match it returns false,
        /// first showing an error dialog when showAlert is set. A null privilege list returns false
        /// without any dialog.
        /// </summary>
        public static bool hasPrivilege(int previlageId, Android.Content.Context cntx = null, bool showAlert = false)
        {
            if(gAssignedPrivileges != null)
            {
                // Keys are compared as text by substring, not by equality, so a request for 36 is
                // satisfied by a key of 361 as well as by 36.
                List<KeyValuePair> priviledges = gAssignedPrivileges.Where(x => x.keyId.ToString().Contains(previlageId.ToString())).ToList();

                if (priviledges != null)
                {
                    if(priviledges.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        // When showAlert is true, cntx must be non-null because its Resources
                        // supply the title, message and button strings.
                        if (showAlert)
                        {
                            GeneralUtil.ShowAlertDialogOnError(cntx.Resources.GetString(Resource.String.app_name),
                                 cntx.Resources.GetString(Resource.String.permission_key), cntx.Resources.GetString(Resource.String.ok), cntx);
                        }
                        return false;
                    }
                    
                }
                else
                {
                    if (showAlert)
                    {
                        GeneralUtil.ShowAlertDialogOnError(cntx.Resources.GetString(Resource.String.app_name),
                         cntx.Resources.GetString(Resource.String.permission_key), cntx.Resources.GetString(Resource.String.ok), cntx);
                    }
                    return false;
                }
            }
            else
            {
                // No dialog is shown on this path, even when showAlert is true.
                return false;
            }
        }

        /// <summary>
        /// Returns the Base64 form of the UTF-8 bytes of userId's text; a userId of 12 gives
        /// "MTI=". currentUser must be set, or the first line throws.
        /// </summary>
        public static string manuallyEncryptUserIdAdhoc()
        {
           
            string uId = currentUser.userId.ToString();
            
            
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(uId));
        }

        /// <summary>
        /// Removes the login, token and related keys from the default preferences, the organization
        /// details, and the subscription list. Apply updates the in-memory preferences at once and
        /// writes to disk in the background. Any exception is swallowed, so a failure part way
        /// leaves the remaining keys in place with no signal to the caller.
        /// </summary>
        public static void ClearPrefs()
        {
            try
            {
                Android.Content.ISharedPreferencesEditor prefsEditor = global::Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context).Edit();
                prefsEditor.Remove("userinfo");
                prefsEditor.Remove("dbUrl");
                prefsEditor.Remove("pvtToken");
                prefsEditor.Remove("updateCheckdate");
                prefsEditor.Remove("sub_check_success");
                prefsEditor.Remove("trafficEnabled");
                prefsEditor.Remove("adminErrorCheck");
                prefsEditor.Apply();

                // USER_ORG_PREFS and USER_SUB_PREFS are separate preference files, so each needs
                // its own editor and its own Apply.
                Android.Content.ISharedPreferencesEditor prefsEditorOrg = global::Android.App.Application.Context.GetSharedPreferences("USER_ORG_PREFS", Android.Content.FileCreationMode.Private).Edit();
                prefsEditorOrg.Remove("orgDetails");
                prefsEditorOrg.Apply();

                Android.Content.ISharedPreferencesEditor prefsEditorSub = global::Android.App.Application.Context.GetSharedPreferences("USER_SUB_PREFS", Android.Content.FileCreationMode.Private).Edit();
                prefsEditorSub.Remove("SubscriptionList");
                prefsEditorSub.Apply();
            }
            catch (Exception)
            {}
        }
    }

    /// <summary>
    /// Static state for the payment flow, shared by whichever screens use it; renewIndex selects
    /// the renewal mode described in the comments beside it.
    /// </summary>
    class mypayments
    {
        public static string allExpired = "Y";
        public static int renewIndex = -1; //-1 : Renew ALL ( Step #1 ) - Next Step ( #2,#2A )
        //  0 : RENEW Individual - 1
        //  1 : RENEW Individual - 4 , 5 , 6
        //  2 : RENEW Individual - Add Org , Increase VTS
        public static long rateId = 0;
        public static double rate = 0.0;
        public static int convFactor = 0;
        public static string gStripeCustId = null;
        public static object StripeCustInfo = null;
        public static string gStripeCardSource = null;
        public static Card gStripeSelectedCard = null;
        public static string gStripeTxnId = null;

        /// <summary>
        /// The bill_ fields, selectedCountry, the coupon discount and the amount fields are not
        /// reset by clear.
        /// </summary>
        public static string bill_fname="";
        public static string bill_addr="";
        public static string bill_city="";
        public static string bill_state="";
        public static string bill_country="";
        public static string bill_pin="";
        public static string selectedCountry = "";
        public static double discountbyCoupon = 0.0;
        public static string selRate = "";
        public static string payableTotal = "";
        public static double NetAmount = 0.0;
        public static double amountPayable = 0.0;

        /// <summary>
        /// Resets the Stripe identifiers, the selected card, the rate selection and convFactor, and
        /// sets allExpired back to "Y". renewIndex and the billing and amount fields keep their
        /// values.
        /// </summary>
        public static void clear()
        {
            gStripeCustId = null;
            gStripeCardSource = null;
            StripeCustInfo = null;
            gStripeTxnId = null;
            allExpired = "Y";
            gStripeSelectedCard = null;
            StripeCustInfo = null;
            rateId = 0; rate = 0.0;
            convFactor = 0;
        }
    }


    /// <summary>
    /// Holds no state of its own; each method builds its request from SharedUtilityFunctions fields
    /// and its arguments.
    /// </summary>
    public class UserController
    {
        /// <summary>
        /// Returns the deserialized Currency, or null when the status is not success, the body is
        /// blank, or any step throws.
        /// </summary>
        public async Task<Currency> getUserCurrency()
        {
            try
            {
                Currency currency = null;

                System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_getusercurrency_v1?", "");
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                    if (!jsonMessage.Trim().Equals(""))
                    {
                        // Wrapping the raw body as the value of data gives JObject.Parse an object
                        // root even when the body is an array or a bare value. The data token is
                        // then serialized back to text and deserialized into the target type. A
                        // body that is not valid JSON makes Parse throw, which lands in the catch.
                        jsonMessage = "{\"status\":200,\"data\":" + jsonMessage + "}";
                        Newtonsoft.Json.Linq.JObject resultObject = Newtonsoft.Json.Linq.JObject.Parse(jsonMessage);
                        var currencyObj = Newtonsoft.Json.JsonConvert.SerializeObject(resultObject["data"]);
                        currency = (Currency)Newtonsoft.Json.JsonConvert.DeserializeObject(currencyObj, typeof(Currency));
                    }
                }

                return currency;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the trimmed response body, or "E" on a non-success status. This method has no
        /// try, so network and read exceptions reach the caller.
        /// </summary>
        public async Task<string> updatePushNotificationKey()
        {
            string result = "E";

            System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_updatePushNotificationKey_v1?&ostype=" + SharedUtilityFunctions.gOSTypeId + "&key=" + SharedUtilityFunctions.gPushKey, "");
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                result = await httpResponseMessage.Content.ReadAsStringAsync();
            }

            return result.Trim();
        }

        /// <summary>
        /// Sends the fixed dbUrl=1 and does not need currentUser. Any failure returns an empty
        /// CountryList rather than null.
        /// </summary>
        public async Task<CountryList> getCountryList()
        {
            try
            {
                CountryList countries = new CountryList();

                System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_getcountrylist_v1?dbUrl=1", "");
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                    if (!jsonMessage.Trim().Equals(""))
                    {
                        jsonMessage = "{\"status\":200,\"data\":" + jsonMessage + "}";
                        Newtonsoft.Json.Linq.JObject resultObject = Newtonsoft.Json.Linq.JObject.Parse(jsonMessage);
                        var returnObject = Newtonsoft.Json.JsonConvert.SerializeObject(resultObject["data"]);
                        countries = (CountryList)Newtonsoft.Json.JsonConvert.DeserializeObject(returnObject, typeof(CountryList));
                    }
                }

                return countries;
            }
            catch (Exception)
            {
                return new CountryList();
            }
        }

        /// <summary>
        /// The escaped userName is sent three times, as userName, email and token. The address,
        /// city, state and zipCode fields are sent empty, with indianstateid=0. Null arguments are
        /// escaped as empty strings.
        /// </summary>
        public async Task<string> signupforfree(string userName, string passWord, string firstName, string mobileNumber,string lastName,
            string countryId, string isdCode)
        {
            string result = "E";
            try
            {

                string encUserName = Uri.EscapeDataString(userName ?? "");
                var httpResponseMessage = await serviceCalls.getServiceData("mobile_signupforfree_v1?userName=" + encUserName + "&passWord=" + Uri.EscapeDataString(passWord ?? "") + "&firstName=" 
                    + Uri.EscapeDataString(firstName ?? "") + "&email=" + encUserName + "&mobileNumber=" + Uri.EscapeDataString(mobileNumber ?? "") + "&lastName=" + Uri.EscapeDataString(lastName ?? "") + "&address=&city=&state=" +
                    "&indianstateid=0&zipCode=&countryId="+Uri.EscapeDataString(countryId ?? "")+"&token="+encUserName+"&lang="+ SharedUtilityFunctions.lang+"&isdCode="+Uri.EscapeDataString(isdCode ?? ""), "");
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    result = await httpResponseMessage.Content.ReadAsStringAsync();
                }
                // On success this is the trimmed body; a non-success status yields "E", and the
                // catch returns the same "E".
                return result.Trim();
            }
            catch (Exception)
            {
                return result;
            }

        }

        /// <summary>
        /// Escapes both credentials into the login query. Returns the parsed UserModel, or null on
        /// a non-success status, a blank body or any exception; it does not store the result in
        /// currentUser.
        /// </summary>
        public async Task<UserModel> getUserDetails(string email, string password)
        {
             
            try
            {
                UserModel userModel = null;

                System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_login_role_v1?username=" + Uri.EscapeDataString(email ?? "") + "&password=" + Uri.EscapeDataString(password ?? "") + "&lang=" + SharedUtilityFunctions.lang, "");
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                    if (!jsonMessage.Trim().Equals(""))
                    {                      
                        jsonMessage = "{\"status\":200,\"data\":" + jsonMessage + "}";
                        Newtonsoft.Json.Linq.JObject resultObject = Newtonsoft.Json.Linq.JObject.Parse(jsonMessage);
                        var userObject = Newtonsoft.Json.JsonConvert.SerializeObject(resultObject["data"]);
                        userModel = (UserModel)Newtonsoft.Json.JsonConvert.DeserializeObject(userObject, typeof(UserModel));
                    }
                }

                return userModel;
            }
            catch (Exception)
            {
                return null;
            }

        
        }

        /// <summary>
        /// Reads currentUser, so calling it before login throws inside the try and returns an empty
        /// list. The result is returned only and is not stored in gsubCountryList.
        /// </summary>
        public async Task<List<MyPlans>> getMyPlans()
        {
           
            try
            {
                List<MyPlans> myplans = new List<MyPlans>();

                System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_getUserPlans_v2?userid=" + SharedUtilityFunctions.currentUser.userId + "&lang=" + SharedUtilityFunctions.lang + "&dbUrl=" + SharedUtilityFunctions.currentUser.dburl, "");
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                    if (!jsonMessage.Trim().Equals(""))
                    {                      
                        jsonMessage = "{\"status\":200,\"data\":" + jsonMessage + "}";
                        Newtonsoft.Json.Linq.JObject resultObject = Newtonsoft.Json.Linq.JObject.Parse(jsonMessage);
                        var userObject = Newtonsoft.Json.JsonConvert.SerializeObject(resultObject["data"]);
                        myplans = (List<MyPlans>)Newtonsoft.Json.JsonConvert.DeserializeObject(userObject, typeof(List<MyPlans>));
                    }
                }

                return myplans;
            }
            catch (Exception)
            {
                return new List<MyPlans>();
            }
        }

        /// <summary>
        /// Returns the trimmed server reply on success. It returns "E" on a non-success status or
        /// on any exception, including a null currentUser.
        /// </summary>
        public async Task<string> setMyPlan(long countryId , long servicePlanId)
        {
            try
            {
                string result = "E";

                System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_setPlan?userId=" + SharedUtilityFunctions.currentUser.userId +"&countryId="+ countryId + "&servicePlanId=" + servicePlanId + "&dbUrl=" + SharedUtilityFunctions.currentUser.dburl, "");
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    result = await httpResponseMessage.Content.ReadAsStringAsync();
                }

                return result.Trim();
            }
            catch (Exception)
            {
                return "E";
            }
        }
       

    }
    public class VehicleController
    {
        /// <summary>
        /// Needs both currentUser and gCurrentVehicle to be set; if either is null, the exception
        /// is caught and "E" comes back. odometerVal goes into the query as given.
        /// </summary>
        public async Task<string> updateOdometer(string odometerVal)
        {
           
            try
            {
                string result = "E";

                System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_updateOdometerAnyway_v1?dbUrl=" + SharedUtilityFunctions.currentUser.dburl + "&vehicleId=" + SharedUtilityFunctions.gCurrentVehicle.vehicleID + "&odometerVal=" + odometerVal, "");
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    result = await httpResponseMessage.Content.ReadAsStringAsync();
                }
                return result.Trim();
            }
            catch (Exception)
            {
                return "E";
            }

        }

        /// <summary>
        /// Sends the user's vtcntryCd and vtplanCd as the countryId and servicePlanId parameters,
        /// together with the vehicle id passed in. Any failure yields an empty list.
        /// </summary>
        public async Task<List<KeyValuePair>> getAlertsCount(long vehId)
        {

            try
            {

                List<KeyValuePair> alertsCount = new List<KeyValuePair>();

                System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_getLiteAlertCount_v1?dbUrl=" + SharedUtilityFunctions.currentUser.dburl + "&lang_code=" + SharedUtilityFunctions.lang + "&userId=" + SharedUtilityFunctions.currentUser.userId + "&vehicleId=" + vehId + "&countryId=" + SharedUtilityFunctions.currentUser.vtcntryCd + "&servicePlanId=" + SharedUtilityFunctions.currentUser.vtplanCd, "");

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                    if (!jsonMessage.Trim().Equals(""))
                    {
                        jsonMessage = "{\"status\":200,\"data\":" + jsonMessage + "}";
                        Newtonsoft.Json.Linq.JObject resultObject = Newtonsoft.Json.Linq.JObject.Parse(jsonMessage);
                        var dataObject = Newtonsoft.Json.JsonConvert.SerializeObject(resultObject["data"]);
                        alertsCount = (List<KeyValuePair>)Newtonsoft.Json.JsonConvert.DeserializeObject(dataObject, typeof(List<KeyValuePair>));
                    }
                }
                // A body of JSON null survives the wrap-and-deserialize round trip as null; this
                // turns it into an empty list, so callers never receive null.
                if (alertsCount == null)
                    alertsCount = new List<KeyValuePair>();

                return alertsCount;

            }
            catch (Exception)
            {
                return new List<KeyValuePair>();
            }
        }


        /// <summary>
        /// dateTime goes into the query exactly as the caller formatted it. alertTypeId chooses
        /// which alerts the server returns for the vehicle.
        /// </summary>
        public async Task<List<KeyValuePair>> getAlertDetails(long vehId, string dateTime, long alertTypeId)
        {
            try
            {

                List<KeyValuePair> alerts = new List<KeyValuePair>();

                System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_getLiteAlertDetails_v1?dateTime=" + dateTime + "&alertTypeId=" + alertTypeId + "&dbUrl=" + SharedUtilityFunctions.currentUser.dburl + "&lang_code=" + SharedUtilityFunctions.lang + "&userId=" + SharedUtilityFunctions.currentUser.userId + "&vehicleId=" + vehId + "&countryId=" + SharedUtilityFunctions.currentUser.vtcntryCd + "&servicePlanId=" + SharedUtilityFunctions.currentUser.vtplanCd, "");

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                    if (!jsonMessage.Trim().Equals(""))
                    {
                        jsonMessage = "{\"status\":200,\"data\":" + jsonMessage + "}";
                        Newtonsoft.Json.Linq.JObject resultObject = Newtonsoft.Json.Linq.JObject.Parse(jsonMessage);
                        var dataObject = Newtonsoft.Json.JsonConvert.SerializeObject(resultObject["data"]);
                        alerts = (List<KeyValuePair>)Newtonsoft.Json.JsonConvert.DeserializeObject(dataObject, typeof(List<KeyValuePair>));
                    }
                }
                // Same null guard as in getAlertsCount, for a body of JSON null.
                if (alerts == null)
                    alerts = new List<KeyValuePair>();

                return alerts;

            }
            catch (Exception)
            {
                return new List<KeyValuePair>();
            }
        }
    }
    public class RenewalController
    {
        /// <summary>
        /// Has three outcomes. A non-success status returns null. A body that is exactly empty
        /// returns an empty list. Any exception returns an empty list, including the parse failure
        /// caused by a body of only whitespace, which is not trimmed. The result is not stored in
        /// gObjectPaymentRates here.
        /// </summary>
        public async Task<List<PeriodicRate>> getRateDetails(long subid)
        {
            try
            {
                List<PeriodicRate> myObjectPRates = null; 

                System.Net.Http.HttpResponseMessage httpResponseMessage = await serviceCalls.getServiceData("mobile_getRateDetails_v1?subid=" + subid+"&dbUrl="+SharedUtilityFunctions.currentUser.dburl, "");
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonProdMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                    if (jsonProdMessage.Equals(""))
                        return new List<PeriodicRate>();

                    jsonProdMessage = "{\"status\":200,\"data\":" + jsonProdMessage + "}";
                    Newtonsoft.Json.Linq.JObject resultprodObject = Newtonsoft.Json.Linq.JObject.Parse(jsonProdMessage);
                    var returnObject = Newtonsoft.Json.JsonConvert.SerializeObject(resultprodObject["data"]);
                    myObjectPRates = (List<PeriodicRate>)Newtonsoft.Json.JsonConvert.DeserializeObject(returnObject, typeof(List<PeriodicRate>));
                    
                }

                return myObjectPRates;
            }
            catch (Exception)
            {
                return new List<PeriodicRate>();
            }
        }

        /// <summary>
        /// Calls the user service directly with its own HttpClient and the pvtToken header, rather
        /// than going through serviceCalls. It returns the text of the result property, or "E" on a
        /// non-success status, a blank body or any exception.
        /// </summary>
        public async Task<string> getCouponDiscount(string couponCode)
        {
            string responsemsg = "E";
            try
            {
                var httpClient = new System.Net.Http.HttpClient();

                System.Net.Http.HttpResponseMessage httpResponseMessage = null;
                Newtonsoft.Json.Linq.JObject resultObject = null;

                // Uses Constants.WebServiceUrlUser as the base, not the WebServiceUrl used by
                // getSubscriptionVehicleList.
                var uri = new System.Uri(Constants.WebServiceUrlUser + "getCouponDetailsByCodeForMobile?couponCode=" + Uri.EscapeDataString(couponCode ?? ""));

                var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, uri);
                // The Accept header goes on the client defaults, but the client is created fresh
                // for this call, so it affects only this request.
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);

                httpResponseMessage = await httpClient.SendAsync(request);

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                    if (!jsonMessage.Trim().Equals(""))
                    {
                        // The body is parsed directly, without the data wrapper, so it must be a
                        // JSON object.
                        resultObject = Newtonsoft.Json.Linq.JObject.Parse(jsonMessage);
                        responsemsg = Newtonsoft.Json.JsonConvert.SerializeObject(resultObject["result"]);
                    }
                }
                // Serializing a string token adds quotes, which this strips: {"result":"10"} gives
                // "\"10\"" and then 10. A missing result property serializes to null.
                return responsemsg.Trim().Replace("\"", "");

            }
            catch (Exception)
            {
                return "E";
            }
        }

        /// <summary>
        /// Returns the top-level fields of the response as a dictionary, or null on a non-success
        /// status, a blank body or any exception. The finally block disposes the client on every
        /// path that reaches it.
        /// </summary>
        public async Task<Dictionary<string, object>> getSubscriptionVehicleList(string subscriptionId)
        {
            System.Net.Http.HttpClient httpClient = null;
            System.Net.Http.HttpResponseMessage httpResponseMessage = null;
            try
            {
                Dictionary<string, object> sublist = null;
                var uri = new System.Uri(Constants.WebServiceUrl + string.Format("getVehicleListBySubscriptionIdForMobile?subscriptionCode={0}", Uri.EscapeDataString(subscriptionId ?? "")));

                httpClient = new System.Net.Http.HttpClient();
                var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, uri);
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);

                httpResponseMessage = await httpClient.SendAsync(request);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                    if (!jsonMessage.Trim().Equals(""))
                    {
                        jsonMessage = "{\"status\":200,\"data\":" + jsonMessage + "}";
                        Newtonsoft.Json.Linq.JObject resultObject = Newtonsoft.Json.Linq.JObject.Parse(jsonMessage);
                        var escapedNotificationDataJsonFromServer = Newtonsoft.Json.JsonConvert.SerializeObject(resultObject["data"]);
                        // With object as the value type, nested objects and arrays stay as
                        // Json.NET token objects rather than typed values, so callers must convert
                        // them.
                        sublist = (Dictionary<string,object>)Newtonsoft.Json.JsonConvert.DeserializeObject(escapedNotificationDataJsonFromServer, typeof(Dictionary<string, object>));
                    }
                }

                return sublist;

            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                httpClient.Dispose();
            }
        }
    }
}
