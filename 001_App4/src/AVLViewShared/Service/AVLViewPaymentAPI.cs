using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App4.AVLViewShared.Data;
using App4.Utils;

namespace App4.AVLViewShared.Service
{
    /// <summary>
    /// Subscription and payment calls of the signed-in user.
    /// </summary>
    public static class AVLViewPaymentAPI
    {
        /// <summary>
        /// The user's subscriptions that have expired or are about to, under "subscriptions" (a JSON
        /// array), and "hasvalidsubscription". Null when the call fails.
        /// </summary>
        public static async Task<Dictionary<string, object>> getAllExpirySubscriptions()
        {
            HttpClient httpClient = null;
            try
            {
                Dictionary<string, object> resultMap = null;
                Uri uri = new Uri(Constants.WebServiceUrl + String.Format("getAllExpirySubscriptions?lang={0}", SharedUtilityFunctions.lang));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken);
                HttpResponseMessage response = await httpClient.SendAsync(request);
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
            catch (Exception)
            {
                return null;
            }
            finally
            {
                httpClient?.Dispose();
            }
        }
    }
}
