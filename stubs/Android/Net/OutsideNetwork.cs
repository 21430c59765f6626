// Stand-in for the device's network beyond this machine: only loopback addresses are reached; a request to any other host goes to a closed local port and fails as an unreachable host does.
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Android.Net
{
    static class OutsideNetwork
    {
        [ModuleInitializer]
        internal static void Install() => HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9") { BypassProxyOnLocal = true };
    }
}
