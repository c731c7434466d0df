// Stands in for the Firebase SDK's app, analytics and cloud messaging (Xamarin bindings Firebase, Firebase.Analytics, Firebase.Messaging).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Gms.Tasks;
using Serilog;
using Xamarin.Essentials;

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        static readonly object Gate = new object();
        static FirebaseApp instance;

        FirebaseApp()
        {
        }

        /// <summary>Initializes the default app once; later calls return it.</summary>
        public static FirebaseApp InitializeApp(Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            lock (Gate)
            {
                return instance ?? (instance = new FirebaseApp());
            }
        }
    }
}

namespace Firebase.Analytics
{
    /// <summary>Analytics events go to the log.</summary>
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics Shared = new FirebaseAnalytics();

        FirebaseAnalytics()
        {
        }

        public static FirebaseAnalytics GetInstance(Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            return Shared;
        }

        public void LogEvent(string name, Bundle parameters)
        {
            Log.Logger.Information("Firebase Analytics event {EventName} {Parameters}", name, parameters?.ToString());
        }
    }
}

namespace Firebase.Messaging
{
    /// <summary>
    /// Cloud messaging: the registration token is made once per app data folder (kept in a file
    /// there, as a real install keeps its token) and handed out by GetToken.
    /// </summary>
    public sealed class FirebaseMessaging : Java.Lang.Object
    {
        const string TokenFile = "firebase_messaging_token";
        static readonly object Gate = new object();

        FirebaseMessaging()
        {
        }

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>A task completing (on the main thread's queue) with the token as a string object.</summary>
        public Task GetToken()
        {
            var task = new CompletableTask();
            MainThread.BeginInvokeOnMainThread(() =>
            {
                string token;
                try
                {
                    token = ReadOrMakeToken();
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    task.SetException(new Java.Lang.Exception("SERVICE_NOT_AVAILABLE: " + e.Message));
                    return;
                }

                task.SetResult(token);
            });
            return task;
        }

        static string ReadOrMakeToken()
        {
            lock (Gate)
            {
                var path = Path.Combine(FileSystem.AppDataDirectory, TokenFile);
                if (File.Exists(path))
                {
                    var stored = File.ReadAllText(path).Trim();
                    if (stored.Length > 0)
                    {
                        return stored;
                    }
                }

                var token = "standin-fcm:" + Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, token);
                return token;
            }
        }
    }

    /// <summary>Base of the app's messaging service: gets pushed messages and new tokens.</summary>
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }

    /// <summary>A pushed message: a notification part (title, body) and/or data.</summary>
    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        /// <summary>
        /// Stand-in plumbing for the phone's <c>push TITLE|BODY</c>: a message with a notification
        /// part when a title or body is given, and the data (empty when null).
        /// </summary>
        public RemoteMessage(string title, string body, IDictionary<string, string> data = null)
        {
            notification = title == null && body == null ? null : new Notification(title, body);
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }

        /// <summary>The notification part, or null for a data-only message.</summary>
        public Notification GetNotification() => notification;

        public class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }

            public string Body { get; }
        }
    }
}
