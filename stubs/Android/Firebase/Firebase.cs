// Stand-in for Firebase Cloud Messaging: the host hands a message to the app's messaging service and gives the device a new push token.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) { Data = data; }
        public IDictionary<string, string> Data { get; }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
    }

    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>This device's registration token (null until one is made).</summary>
        public string Token { get; private set; }

        /// <summary>Makes a new registration token, as the Firebase server does for a new install.</summary>
        public void NewToken() => Token = Guid.NewGuid().ToString("N");
    }
}
