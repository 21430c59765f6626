/*
 * Sends a camera command for a device as an HTTP GET and returns the trimmed response body, or "E"
 * on any failure. The URI is built by concatenating dashurl, command, a slash and imei, so dashurl
 * must already end with the separator that the command path needs.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace App4.AVLViewShared.Service
{
    public static class AVLStreamAPI
    {
        public async static Task<string> ControlCamera(String command, string imei, string dashurl)
        {
            HttpResponseMessage response = null;
            try
            {
                HttpClient client = new HttpClient();
                string result = "E";
                var uri = new Uri(dashurl + command + "/" + imei);
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                response = await client.SendAsync(request);
                // A non-success status leaves result at "E", the same value the catch returns.
                if (response.IsSuccessStatusCode)
                {
                    result = (await response.Content.ReadAsStringAsync()).Trim();
                }
                return result;
            }
            catch (Exception)
            {
                return "E";
            }
        }

       
    }
}
