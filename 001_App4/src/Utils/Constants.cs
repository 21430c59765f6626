using System;

namespace App4.Utils
{
    public static class Constants
    {
        /// <summary>
        /// Base address of the tracking service, ending with "/": the setting APP4_WEBSERVICE_URL, else the
        /// loopback stand-in.
        /// </summary>
        public static string WebServiceUrl = Environment.GetEnvironmentVariable("APP4_WEBSERVICE_URL") ?? "http://127.0.0.1:5080/";
    }
}
