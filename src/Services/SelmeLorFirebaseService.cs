using System.Collections.Generic;
using Android.App;
using Firebase.Iid;
using Firebase.Messaging;
using SelmeLor.Dependencies;
using SelmeLor.Droid.Dependencies;
using SelmeLor.Utilities;
using NotificationManager = SelmeLor.Utilities.NotificationManager;

namespace SelmeLor.Droid.Services
{

    /// <summary>
    /// FirebaseInstanceIDService
    /// </summary>
    /// <seealso cref="FirebaseInstanceIdService"/>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class SelmeLorFirebaseInstanceIDService : FirebaseInstanceIdService
    {
        /// <summary>
        /// Called if InstanceID token is updated. This may occur if the security of
        /// the previous token had been compromised. Note that this is also called
        /// when the InstanceID token is initially generated, so this is where
        /// you retrieve the token.
        /// </summary>
        public override void OnTokenRefresh()
        {
            string refreshedToken = FirebaseInstanceId.Instance.Token;
            // Each refresh registers the new token, so the stored handle follows the current one.
            NotificationManager.Instance.RegisterHandle(refreshedToken);
        }
    }

    /// <summary>
    /// SelmeLorFirebaseMessagingService
    /// </summary>
    /// <seealso cref="Firebase.Messaging.FirebaseMessagingService" />
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class SelmeLorFirebaseMessagingService : FirebaseMessagingService
    {
        /// <summary>
        /// Process message from server
        /// </summary>
        public override void OnMessageReceived(RemoteMessage message)
        {
            // Messages with a notification payload are shown as a local notification. Data-only
            // messages go to processDataMessage, which does nothing, so they are dropped.
            var notification = message.GetNotification();
            //When the app is on foreground
            if (notification != null)
            {
                ProcessForegoundMessage(message, notification);
                return;
            }

            // Check if message contains a data payload.
            //When the app is on backgroung - http://stackoverflow.com/a/37711549
            processDataMessage(message.Data);
        }

        // Only the first matching action argument is attached. When several keys match, the
        // dictionary's enumeration order decides which one.
        private static void ProcessForegoundMessage(RemoteMessage message, RemoteMessage.Notification notification)
        {
            //Process data attribute
            KeyValuePair<string, string>? actionArgument = null;
            if (message.Data != null)
            {
                foreach (var kv in message.Data)
                {
                    if (NotificationManager.Instance.IsActionArgument(kv.Key))
                    {
                        actionArgument = kv;
                        break;
                    }
                }
            }

            // actionArgument stays null when there is no data or no key matches.
            AndroidNotificationBuilder.Instance.AddLocalNotification(notification.Body, notification.Title, actionArgument);
        }

        private void processDataMessage (IDictionary<string, string> msgData)
        {
            //No specific logic available
        }
    }
}
