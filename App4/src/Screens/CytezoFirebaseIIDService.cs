/*
 * When Firebase reports a new instance-ID token, it is saved under the "fcmkey" preference and
 * copied into SharedUtilityFunctions.gPushKey.
 */
using Android.App;
using Android.Content;
using Firebase.Iid;
using App4.AVLViewShared.Data;
using Android.Preferences;

namespace App4.Screens
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class CytezoFirebaseIIDService : FirebaseInstanceIdService
    {
        string token;
        string appId;
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;

            StoreRegistrationTokenInPrefs(refreshedToken);
        }

        void StoreRegistrationTokenInPrefs(string fcmtoken)
        {
            var pref = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
            var editor = pref.Edit();
            editor.PutString("fcmkey", fcmtoken);
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background. The static copy below is for code that reads gPushKey directly.
            editor.Apply();
            SharedUtilityFunctions.gPushKey = fcmtoken;
        }
    }
}
