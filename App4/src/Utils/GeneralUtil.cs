using System;
using Android.App;
using Android.Content;
using Android.Net;

namespace App4.Utils
{
    /// <summary>
    /// Helpers the screens share: the network check and the plain alert dialogs.
    /// </summary>
    public static class GeneralUtil
    {
        /// <summary>
        /// True when the device has a connected network.
        /// </summary>
        public static bool IsNetWorkConnected(Context context)
        {
            var manager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            NetworkInfo info = manager.ActiveNetworkInfo;
            return info != null && info.IsConnected;
        }

        /// <summary>
        /// Shows a message with one button that only closes the dialog.
        /// </summary>
        public static void ShowAlertDialogOnError(string title, string message, string buttonText, Context context)
        {
            var builder = new AlertDialog.Builder(context);
            builder.SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton(buttonText, (sender, e) => { });
            builder.Create().Show();
        }

        /// <summary>
        /// Shows a message with an OK button.
        /// </summary>
        public static void ShowAlertMessage(string message, Context context)
        {
            ShowAlertDialogOnError("", message, context.Resources.GetString(Resource.String.ok), context);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, the unit of Android's Location.Time; a local or
        /// unspecified time is taken as local time.
        /// </summary>
        public static long ToEpochTime(DateTime date)
        {
            return new DateTimeOffset(date).ToUnixTimeMilliseconds();
        }
    }
}
