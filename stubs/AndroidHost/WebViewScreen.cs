// Part of the device stand-in: shows what a web view was given (it loads nothing): the address and body of its POST.
using System.Linq;
using System.Text;
using Android.Webkit;

namespace AndroidHost
{
    public static class WebViewScreen
    {
        public static void Register() => Program.Renderers.Add(a => a.ContentView == null ? null : string.Concat(a.ContentView.Tree().OfType<WebView>()
            .Where(w => w.Url != null).Select(w => "web page (not loaded): POST " + w.Url + " " + Encoding.UTF8.GetString(w.PostData ?? new byte[0]) + "\n")));
    }
}
