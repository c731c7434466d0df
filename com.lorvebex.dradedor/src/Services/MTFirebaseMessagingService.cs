/*
 * Receives Firebase Cloud Messaging callbacks: new tokens go to the core app, and each incoming
 * message becomes a system notification. Title and body come from the message's notification
 * payload when it has one, otherwise from its "title" and "body" data entries, with placeholder
 * text for either when missing. Tapping the notification opens LandingActivity with the
 * "notification" extra, which makes it show the notification dashboard.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using Firebase.Messaging;

namespace com.lorvebex.dradedor.Services
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT", "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MTFirebaseMessagingService : FirebaseMessagingService
    {
        private const string TAG = "MTFirebaseMessagingService";
        // Used for the channel created in GetNotificationManager and for every notification built
        // here.
        internal static readonly string CHANNEL_ID = "mt_notification_channel";
        internal static readonly int NOTIFICATION_ID = 100;

        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            // FCM calls this on first registration and whenever the token changes; the core app
            // receives each new value.
            LormeBex.Core.App.Instance.SetPushToken(token);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            // The notification payload takes precedence; data entries are read only when there is
            // none.
            var notification = message.GetNotification();
            if (notification != null)
            {
                var body = notification.Body ?? "Body is missing";
                var title = notification.Title ?? "Title is missing";
                SendNotification(title, body);
                return;
            }

            if (!message.Data.TryGetValue("body", out var dataBody))
                dataBody = "Body is missing";
            if (!message.Data.TryGetValue("title", out var dataTitle))
                dataTitle = "Title is missing";
            SendNotification(dataTitle, dataBody);
        }

        private void SendNotification(string title, string messageBody)
        {
            // Without Google Play services, no notification is shown.
            if (!IsPlayServicesAvailable())
                return;

            var intent = new Intent(this, typeof(LandingActivity));
            // With ClearTop and the default launch mode, an existing LandingActivity is recreated,
            // so its OnCreate reads the extra again.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra("notification", true);
            // Android 12 and later require an explicit mutability flag on PendingIntents.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.Immutable);
            // On Android 8 and later the channel decides the sound; SetSound affects only older
            // versions.
            var soundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            var builder = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetContentTitle(title)
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetSound(soundUri)
                .SetContentIntent(pendingIntent);
            var notificationManager = GetNotificationManager();
            // A fresh random id per message makes each one its own notification rather than
            // replacing the previous one; NOTIFICATION_ID is not used here.
            notificationManager.Notify(Guid.NewGuid().GetHashCode(), builder.Build());
        }

        public bool IsPlayServicesAvailable()
        {
            var resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            return resultCode == ConnectionResult.Success;
        }

        private NotificationManager GetNotificationManager()
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            // Channels exist from API 26 on. Creating a channel whose id already exists does not
            // change its importance, so calling this before every notification is harmless.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channel = new NotificationChannel(CHANNEL_ID, "FCM Notifications", NotificationImportance.High)
                {
                    Description = "Firebase Cloud Messages appear in this channel"
                };
                notificationManager.CreateNotificationChannel(channel);
            }

            return notificationManager;
        }
    }
}
