using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using App4.AVLViewShared.Data;
using App4.Utils;

namespace App4.Services
{
    /// <summary>
    /// Calls to the tracking service for the controllers: the path with its query goes after the base
    /// address (the service's own when none is given; its Stripe side under "stripe/"), with the
    /// signed-in user's pvtToken.
    /// </summary>
    public static class serviceCalls
    {
        static readonly HttpClient client = new HttpClient();

        public static Task<HttpResponseMessage> getServiceData(string pathAndQuery, string baseUrl)
        {
            return Send(HttpMethod.Get, Base(baseUrl, Constants.WebServiceUrl) + pathAndQuery, null);
        }

        public static Task<HttpResponseMessage> getStripeServiceData(string pathAndQuery, string baseUrl)
        {
            return Send(HttpMethod.Get, Base(baseUrl, Constants.WebServiceUrl + "stripe/") + pathAndQuery, null);
        }

        public static Task<HttpResponseMessage> postStripeServiceData(string pathAndQuery, string baseUrl, string body)
        {
            return Send(HttpMethod.Post, Base(baseUrl, Constants.WebServiceUrl + "stripe/") + pathAndQuery, body);
        }

        static string Base(string given, string fallback) => string.IsNullOrEmpty(given) ? fallback : given;

        static Task<HttpResponseMessage> Send(HttpMethod method, string url, string body)
        {
            var request = new HttpRequestMessage(method, url);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            request.Headers.Add("pvtToken", SharedUtilityFunctions.pvtToken ?? "");
            if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            return client.SendAsync(request);
        }
    }
}
