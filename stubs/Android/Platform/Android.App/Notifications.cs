// Stands in for android.app's notifications: NotificationManager.Notify records the notification on
// the stand-in phone (DeviceHandoff kind "notification"); StandIn.Phone.TapNotification(id) sends its
// content intent.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }

        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public int SmallIcon { get; internal set; }

        public bool AutoCancel { get; internal set; }

        public Android.Net.Uri Sound { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }

        internal Notification Copy() => (Notification)MemberwiseClone();

        public override string ToString() => Title + " | " + Text;
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; set; }

        public NotificationImportance Importance { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Ignored, like EnableLights; Android records both settings on the channel.
        /// </summary>
        public void EnableVibration(bool vibration)
        {
        }

        public void EnableLights(bool lights)
        {
        }
    }

    public enum NotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly Dictionary<int, Notification> shown = new Dictionary<int, Notification>();

        internal NotificationManager()
        {
        }

        public IList<NotificationChannel> NotificationChannels
        {
            get
            {
                lock (channels)
                {
                    return channels.Values.ToList();
                }
            }
        }

        /// <summary>The notifications showing, by id.</summary>
        internal IReadOnlyDictionary<int, Notification> Shown
        {
            get
            {
                lock (shown)
                {
                    return new Dictionary<int, Notification>(shown);
                }
            }
        }

        /// <summary>
        /// Always true; Android reports whether the user has blocked the app's notifications.
        /// </summary>
        public bool AreNotificationsEnabled() => true;

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                // A second channel with an existing id is dropped unchanged; Android updates the
                // existing channel's name and description from it.
                if (!channels.ContainsKey(channel.Id))
                {
                    channels[channel.Id] = channel;
                }
            }
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (channels)
            {
                return channels.TryGetValue(channelId, out var channel) ? channel : null;
            }
        }

        public void Notify(int id, Notification notification)
        {
            lock (shown)
            {
                shown[id] = notification;
            }

            Xamarin.Essentials.DeviceHandoff.Hand("notification", id + " " + notification.Title + " | " + notification.Text);
        }

        /// <summary>
        /// The tag is dropped, so two tags with one id share an entry; Android keeps them apart.
        /// </summary>
        public void Notify(string tag, int id, Notification notification) => Notify(id, notification);

        public void Cancel(int id)
        {
            lock (shown)
            {
                shown.Remove(id);
            }
        }

        public void CancelAll()
        {
            lock (shown)
            {
                shown.Clear();
            }
        }
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Context context, Intent intent)
        {
            Context = context;
            Intent = intent;
        }

        internal Context Context { get; }

        internal Intent Intent { get; }

        /// <summary>
        /// Ignores requestCode and flags, always building a new PendingIntent; Android may reuse a
        /// matching one or, with NoCreate, return null.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, new Intent(intent));

        /// <summary>Starts the activity the intent names.</summary>
        public void Send() => (Application.Context ?? Context).StartActivity(Intent);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        NoCreate = 0x20000000,
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
        Mutable = 0x02000000,
    }
}
