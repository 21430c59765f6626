using System;

namespace App4.Utils
{
    /// <summary>
    /// Addresses of the tracking web service. Each is read from a setting (an environment variable) and
    /// falls back to the service on this machine; both end with "/" because paths are appended to them.
    /// </summary>
    public static class Constants
    {
        public static string WebServiceUrl => Setting("APP4_WEBSERVICE_URL", "http://127.0.0.1:5080/");

        public static string WebServiceUrlUser => Setting("APP4_WEBSERVICE_URL_USER", "http://127.0.0.1:5080/user/");

        /// <summary>The InstaMojo payment page the app posts a renewal to (the service's own stand-in page).</summary>
        public static string instaMojoUrl => WebServiceUrl + "instamojo";

        static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : (value.EndsWith("/") ? value : value + "/");
        }
    }
}
