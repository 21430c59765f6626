// Stand-in for Android.Webkit's WebView: no browser here; it records the POST it is given and loads nothing.
using Android.Content;

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient Client { get; private set; }
        /// <summary>The address of the last POST and the body it carried.</summary>
        public string Url { get; private set; }
        public byte[] PostData { get; private set; }

        public void SetWebViewClient(WebViewClient client) => Client = client;

        public void PostUrl(string url, byte[] postData)
        {
            Url = url;
            PostData = postData;
        }

        public static void SetWebContentsDebuggingEnabled(bool enabled) { }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) { }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public void Cancel() { }
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object
    {
    }
}
