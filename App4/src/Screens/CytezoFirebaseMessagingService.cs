/*
 * Turns incoming Firebase data messages into system notifications. The "message" and "vid" values
 * from the payload go to SendNotification. When "vid" is empty or missing, no notification is
 * posted. Tapping the notification opens the alerts screen directly if
 * SharedUtilityFunctions.dashBoardView is set in this process. Otherwise it opens Launcher with
 * the saved user name, password and dbUrl, so Launcher receives the stored login details along
 * with the alert. Exceptions are written to the console and dropped.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Messaging;
using System.Linq;
using App4.AVLViewShared.Data;
using Android.Provider;
using Android.Support.V4.App;
using Android.Preferences;

namespace App4.Screens
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class CytezoFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {

            try
            {
                string messageBody, vehicleId;

                // TryGetValue leaves the variable null when the key is absent. A null vid skips
                // the notification, and a null message posts one with empty text.
                message.Data.TryGetValue("message", out messageBody);
                message.Data.TryGetValue("vid", out vehicleId);

                SendNotification(messageBody, vehicleId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        void SendNotification(string message, string vid)
        {
            try
            {
                if (!String.IsNullOrEmpty(vid))
                {
                    Intent intent=null;
                    // With dashBoardView set, the intent targets Alerts_new directly and carries
                    // no login details.
                    if (SharedUtilityFunctions.dashBoardView != null)
                    {
                        intent = new Intent(this, typeof(Alerts_new));
                        intent.PutExtra("vid", vid);
                        intent.PutExtra("message", message);
                        intent.PutExtra("EXTRA_ORIGIN", "PUSH");
                    }
                    else
                    {
                        var pref = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                        string strUserInfo = pref.GetString("userinfo", "");
                        string[] userArr;
                        String username = "", password = "", dbUrl = "";  

                        dbUrl = pref.GetString("dbUrl", "");
                        if (!String.IsNullOrEmpty(strUserInfo))
                        {
                            // A saved value like "user1~pass1" splits into user name "user1" and
                            // password "pass1". With fewer than two parts, both stay empty, and
                            // Launcher still gets the empty strings.
                            userArr = strUserInfo.Trim().Split('~');
                            if (userArr != null && userArr.Count() >= 2)
                            {
                                username = userArr[0];
                                password = userArr[1];
                            }
                        }

                        intent = new Intent(this, typeof(Launcher));
                        intent.PutExtra("vid", vid);
                        intent.PutExtra("message", message);
                        intent.PutExtra("EXTRA_USER_NAME", username);
                        intent.PutExtra("EXTRA_PASSWORD", password);
                        intent.PutExtra("EXTRA_DBURL", dbUrl);
                        intent.PutExtra("EXTRA_ORIGIN", "PUSH");
                    }


                    // ClearTop: if the target activity is already in the task, the activities
                    // above it are closed and it receives this intent, instead of a new copy being
                    // stacked on top.
                    intent.AddFlags(ActivityFlags.ClearTop);

                    // OneShot lets the notification's tap fire the intent only once.
                    var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

                    // From API 26 every notification needs a channel. Creating "CYTEZO01" on each
                    // message is harmless, because an existing channel with that id is kept.
                    if ((int)Build.VERSION.SdkInt >= 26)
                    {
                        NotificationChannel channel = new NotificationChannel("CYTEZO01", "cytezo01", NotificationImportance.High);
                        // Public visibility shows the full notification content on the lock
                        // screen.
                        channel.LockscreenVisibility = NotificationVisibility.Public;
                        NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
                        notificationManager.CreateNotificationChannel(channel);

                        Notification.BigTextStyle bigTextStyle = new Notification.BigTextStyle();
                        bigTextStyle.BigText(message);
                        bigTextStyle.SetBigContentTitle(Resources.GetString(Resource.String.app_name));
                        
                        var notificationBuilder = new Notification.Builder(this, channel.Id)
                            .SetSmallIcon(Resource.Drawable.ic_notification)
                            .SetContentTitle(Resources.GetString(Resource.String.app_name))
                            .SetContentText(message)
                            .SetAutoCancel(true)
                            .SetPriority((int)NotificationPriority.High)
                            .SetSound(Settings.System.DefaultNotificationUri)
                            .SetVibrate(new long[] { 1000, 1000 })
                            .SetContentIntent(pendingIntent);

                        var stackBuilder = Android.Support.V4.App.TaskStackBuilder.Create(this);
                        stackBuilder.AddNextIntent(intent);

                        // The fixed id 0 means each new alert replaces the previous one in the
                        // shade instead of adding another.
                        notificationManager.Notify(0, notificationBuilder.Build());
                    }
                    else
                    {
                        // Before API 26 there is no channel, so the builder's priority, sound and
                        // vibration settings alone decide how the alert is presented.
                        Notification.BigTextStyle bigTextStyle = new Notification.BigTextStyle();
                        bigTextStyle.BigText(message);
                        bigTextStyle.SetBigContentTitle(Resources.GetString(Resource.String.app_name));

                        // The vibrate pattern {1000, 1000} waits one second, then vibrates for one
                        // second.
                        var notificationBuilder = new Notification.Builder(this)
                            .SetSmallIcon(Resource.Drawable.ic_notification)
                            .SetContentTitle(Resources.GetString(Resource.String.app_name))
                            .SetContentText(message)
                            .SetAutoCancel(true)
                            .SetPriority((int)NotificationPriority.High)
                            .SetSound(Settings.System.DefaultNotificationUri)
                            .SetVibrate(new long[] { 1000, 1000 })
                            .SetContentIntent(pendingIntent);

                        var notificationManager = (NotificationManager)this.GetSystemService(Context.NotificationService);
                        notificationManager.Notify(0, notificationBuilder.Build());
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

    }
}
