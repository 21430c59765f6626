// Stand-in for Android.Widget.Toast: shown texts are recorded.
using Android.Content;
using Android.StandIn;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// Context and duration are ignored, though Android uses both.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Host.Toasts.Add(text);
    }
}
