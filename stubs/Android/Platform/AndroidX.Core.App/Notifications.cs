// Stands in for androidx.core.app's notification helpers: NotificationCompat.Builder builds the
// stand-in Notification; NotificationManagerCompat reports notifications as enabled.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetSound(Android.Net.Uri sound)
            {
                notification.Sound = sound;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            /// <summary>
            /// Priority and style are dropped here, so the built notification never carries them,
            /// unlike the real builder.
            /// </summary>
            public Builder SetPriority(int priority) => this;

            public Builder SetStyle(Java.Lang.Object style) => this;

            public Notification Build() => notification.Copy();
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        static readonly NotificationManagerCompat Shared = new NotificationManagerCompat();

        public static NotificationManagerCompat From(Context context) => Shared;

        /// <summary>
        /// Always true here; the real call reports whether notifications are turned on for the app.
        /// </summary>
        public bool AreNotificationsEnabled() => true;

        public void Notify(int id, Notification notification) => ((NotificationManager)StandIn.SystemServices.Get(Context.NotificationService)).Notify(id, notification);

        public void Cancel(int id) => ((NotificationManager)StandIn.SystemServices.Get(Context.NotificationService)).Cancel(id);
    }
}
