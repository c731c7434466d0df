/*
 * Reports whether the user can receive notifications, opens the system notification settings for
 * the app, and fetches the Firebase push token as a task. GetPushTokenAsync turns Firebase's
 * completion callback into a .NET task through TokenListener. EnableNotifications makes no system
 * request and completes immediately.
 */
using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using Firebase.Messaging;
using LormeBex.Core.Service;
using com.lorvebex.dradedor;
using Xamarin.Essentials;
using Task = System.Threading.Tasks.Task;

namespace com.lorvebex.dradedor.Services
{
    public class NotificationsService : INotificationsService
    {
        /// <summary>
        /// Request code sent with the settings intent, so a result handler can recognise the return
        /// from settings.
        /// </summary>
        public static readonly int NOTIFICATION_SETTINGS_RQ = 100;

        private class TokenListener : Java.Lang.Object, IOnCompleteListener
        {
            private TokenListener() { }

            readonly System.Action<Android.Gms.Tasks.Task> onComplete;

            public TokenListener(System.Action<Android.Gms.Tasks.Task> onComplete)
            {
                this.onComplete = onComplete;
            }

            public void OnComplete(Android.Gms.Tasks.Task task)
            {
                onComplete.Invoke(task);
            }
        }

        /// <summary>
        /// From API 26, notifications count as enabled only if the app-level switch is on and no
        /// channel has importance None; with no channels yet, the app-level switch alone decides.
        /// Older versions rely on NotificationManagerCompat.
        /// </summary>
        public bool AreNotificationsEnabled()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationManager notificationManager = (NotificationManager)Platform.CurrentActivity.GetSystemService("notification");
                if (!notificationManager.AreNotificationsEnabled())
                {
                    return false;
                }

                var notificationChannelsList = notificationManager.NotificationChannels;
                if (notificationChannelsList == null || notificationChannelsList.Count == 0)
                {
                    return true;
                }

                foreach (NotificationChannel channel in notificationChannelsList)
                {
                    if (channel.Importance == NotificationImportance.None)
                        return false;
                }

                return true;
            }

            return NotificationManagerCompat.From(Platform.CurrentActivity).AreNotificationsEnabled();
        }
        
        public void OpenNotificationSettingsForApp()
        {
            var activity = Platform.CurrentActivity;
            
            Intent intent = new Intent();
            intent.SetAction("android.settings.APP_NOTIFICATION_SETTINGS");
            intent.PutExtra("app_package", activity.PackageName);
            intent.PutExtra("app_uid", activity.ApplicationInfo.Uid);
            intent.PutExtra("android.provider.extra.APP_PACKAGE", activity.PackageName);
            // Started for result with code 100, so the calling activity can check
            // AreNotificationsEnabled again when settings return; the package is sent under both
            // the older extra names and the platform extra.
            activity.StartActivityForResult(intent, NOTIFICATION_SETTINGS_RQ);
        }

        public Task EnableNotifications()
        {
            return Task.CompletedTask;
        }

        public System.Threading.Tasks.Task<string> GetPushTokenAsync()
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<string>();
            
            // On success the task gets the token string; on failure it is faulted with Firebase's
            // exception, so awaiting callers see it thrown.
            FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(new TokenListener(task =>
            {
                if (task.IsSuccessful)
                {
                    var token = task.Result.ToString();
                    tcs.SetResult(token);
                }
                else
                {
                    tcs.SetException(task.Exception);
                }
            }));

            return tcs.Task;
        }
    }
}
