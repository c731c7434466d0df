// The stand-in phone (host and test plumbing, not part of Android): starts the app, keeps the activity
// stack and the dialogs on screen, pumps the main looper, and drives the screen (see Phone.Screen.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Essentials;

namespace StandIn
{
    public static partial class Phone
    {
        static readonly List<Activity> Stack = new List<Activity>();
        static readonly List<Dialog> OpenDialogs = new List<Dialog>();
        static readonly List<string> ToastList = new List<string>();
        static readonly List<Exception> ErrorList = new List<Exception>();
        static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

        /// <summary>How long RunUntilIdle waits for more work by default (work in flight on other threads posts back).</summary>
        public static TimeSpan DefaultQuiet { get; set; } = TimeSpan.FromMilliseconds(700);

        public static Application Application { get; private set; }

        /// <summary>The top activity (null when the app has closed).</summary>
        public static Activity CurrentActivity => Stack.LastOrDefault();

        /// <summary>The activity stack, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities => Stack.ToArray();

        /// <summary>The dialogs on screen, bottom-most first.</summary>
        public static IReadOnlyList<Dialog> Dialogs => OpenDialogs.ToArray();

        /// <summary>The popup menu on screen, if any.</summary>
        public static Android.Widget.PopupMenu Popup { get; internal set; }

        /// <summary>Every toast shown, oldest first.</summary>
        public static IReadOnlyList<string> Toasts => ToastList.ToArray();

        /// <summary>Exceptions thrown by work run on the main looper (each also written to stderr).</summary>
        public static IReadOnlyList<Exception> Errors
        {
            get
            {
                lock (ErrorList)
                {
                    return ErrorList.ToArray();
                }
            }
        }

        /// <summary>The folder holding the app's Resources/ and Assets/ (default: the program's folder).</summary>
        public static string ResourcesFolder
        {
            get => ResourceMap.BaseDirectory;
            set => ResourceMap.BaseDirectory = value;
        }

        /// <summary>The app's generated Resource class, when it is not the global "Resource" of a loaded assembly.</summary>
        public static Type ResourceClass
        {
            get => ResourceMap.ResourceType;
            set => ResourceMap.ResourceType = value;
        }

        /// <summary>
        /// On the calling thread (which becomes the main thread): installs the looper, creates the app
        /// (Application.OnCreate), starts the launcher activity and runs until idle.
        /// </summary>
        public static void Start(Application app, Type launcherActivity)
        {
            MainQueue.Instance.Install();
            Application = app;
            Application.Context = app;
            app.OnCreate();
            StartActivity(app, new Intent(app, launcherActivity).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher), null, -1);
            RunUntilIdle();
        }

        /// <summary>Runs the main looper on the calling thread until it has stayed empty for <paramref name="quiet"/>.</summary>
        public static void RunUntilIdle(TimeSpan? quiet = null)
        {
            if (MainQueue.Instance.Thread == null)
            {
                MainQueue.Instance.Install();
            }

            MainQueue.Instance.RunUntilIdle(quiet ?? DefaultQuiet, TimeSpan.FromSeconds(2));
        }

        /// <summary>The activity type marked [Activity(MainLauncher = true)] in the loaded assemblies, or null.</summary>
        public static Type FindLauncherActivity()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types)
                {
                    if (typeof(Activity).IsAssignableFrom(type) && type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                    {
                        return type;
                    }
                }
            }

            return null;
        }

        internal static void ReportError(Exception ex)
        {
            lock (ErrorList)
            {
                ErrorList.Add(ex);
            }

            // The exception is only recorded and written to stderr here, whereas an unhandled
            // exception on Android's main thread ends the app's process.
            Console.Error.WriteLine("[stand-in phone] unhandled exception on the main thread: " + ex);
        }

        // --- permissions ---

        internal static bool IsGranted(string permission)
        {
            lock (GrantedPermissions)
            {
                return permission != null && GrantedPermissions.Contains(permission);
            }
        }

        internal static void Grant(string permission)
        {
            if (permission == null)
            {
                return;
            }

            lock (GrantedPermissions)
            {
                GrantedPermissions.Add(permission);
            }
        }

        // --- toasts and dialogs ---

        internal static void ShowToast(string text)
        {
            lock (ToastList)
            {
                ToastList.Add(text);
            }
        }

        internal static void DialogShown(Dialog dialog)
        {
            OpenDialogs.Remove(dialog);
            OpenDialogs.Add(dialog);
        }

        internal static void DialogGone(Dialog dialog) => OpenDialogs.Remove(dialog);

        static Activity OwnerOf(Context context)
        {
            for (var c = context; c != null; c = (c as ContextWrapper)?.BaseContext)
            {
                if (c is Activity activity)
                {
                    return activity;
                }
            }

            return null;
        }

        // --- activities ---

        /// <summary>
        /// Starts what the intent names: an activity of the app (by type, or by an [IntentFilter] action),
        /// on the next loop turn; anything else is handed to the device (DeviceHandoff).
        /// </summary>
        internal static void StartActivity(Context from, Intent intent, Bundle options, int requestCode)
        {
            var type = intent.ComponentType ?? FindActivityForAction(intent.Action);
            if (type == null)
            {
                HandOff(intent);
                return;
            }

            intent.ComponentType = type;
            var caller = OwnerOf(from);
            MainQueue.Instance.Post(() => Launch(intent, requestCode >= 0 ? caller : null, requestCode));
        }

        static void HandOff(Intent intent)
        {
            var action = intent.Action ?? "";
            string kind;
            if (action.StartsWith("android.settings.", StringComparison.Ordinal) || action.StartsWith("android.provider.Settings", StringComparison.Ordinal))
            {
                kind = "settings";
            }
            else if (action == Intent.ActionView && intent.Data != null)
            {
                kind = intent.DataString.StartsWith("tel:", StringComparison.Ordinal) ? "phone" : intent.DataString.StartsWith("mailto:", StringComparison.Ordinal) ? "mail" : "url";
            }
            else if (action == Intent.ActionDial || action == Intent.ActionCall)
            {
                kind = "phone";
            }
            else if (action == Intent.ActionSend || action == Intent.ActionSendto)
            {
                kind = "mail";
            }
            else
            {
                kind = "intent";
            }

            var what = intent.DataString ?? action;
            if (kind == "settings" && intent.DataString != null)
            {
                what = action + " " + intent.DataString;
            }

            DeviceHandoff.Hand(kind, what);
        }

        static Type FindActivityForAction(string action)
        {
            if (string.IsNullOrEmpty(action))
            {
                return null;
            }

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == typeof(Activity).Assembly.GetName().Name)))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types.Where(t => typeof(Activity).IsAssignableFrom(t)))
                {
                    // Only the intent's action is compared with each filter; Android's intent
                    // resolution also matches the intent's categories and data against the filter.
                    if (type.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions != null && f.Actions.Contains(action)))
                    {
                        return type;
                    }
                }
            }

            return null;
        }

        static Activity Create(Type type)
        {
            var ctor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(c => c.GetParameters().All(p => p.IsOptional))
                .OrderBy(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (ctor == null)
            {
                throw new InvalidOperationException("Unable to instantiate activity " + type.FullName + ": it has no parameterless constructor");
            }

            try
            {
                return (Activity)ctor.Invoke(ctor.GetParameters().Select(p => p.DefaultValue is DBNull ? null : p.DefaultValue).ToArray());
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        static void Launch(Intent intent, Activity resultTo, int requestCode)
        {
            var type = intent.ComponentType;
            var flags = intent.Flags;
            var previous = CurrentActivity;

            if ((flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = Stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null)
                {
                    foreach (var above in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToList())
                    {
                        above.IsFinishing = true;
                        FinishNow(above);
                    }

                    if ((flags & ActivityFlags.SingleTop) != 0)
                    {
                        Redeliver(existing, intent);
                        return;
                    }

                    existing.IsFinishing = true;
                    FinishNow(existing);
                    previous = CurrentActivity;
                }
            }
            else if ((flags & ActivityFlags.SingleTop) != 0 && previous != null && previous.GetType() == type && !previous.IsFinishing)
            {
                Redeliver(previous, intent);
                return;
            }

            var activity = Create(type);
            activity.Intent = intent;
            activity.ResultTo = resultTo;
            activity.RequestCode = requestCode;

            if (previous != null && previous.Stage == ActivityStage.Resumed)
            {
                previous.PerformPause();
                Platform.Raise(previous, ActivityState.Paused);
            }

            Stack.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing)
            {
                return;
            }

            activity.PerformStart(false);
            Platform.Raise(activity, ActivityState.Started);
            activity.PerformResume();
            Platform.Raise(activity, ActivityState.Resumed);

            if (previous != null && previous.Stage == ActivityStage.Started)
            {
                previous.PerformStop();
                Platform.Raise(previous, ActivityState.Stopped);
            }
        }

        static void Redeliver(Activity activity, Intent intent)
        {
            var resumed = activity.Stage == ActivityStage.Resumed;
            if (resumed)
            {
                activity.PerformPause();
                Platform.Raise(activity, ActivityState.Paused);
            }

            activity.PerformNewIntent(intent);
            BringBack(activity);
        }

        /// <summary>Restarts and resumes an activity that is on top again.</summary>
        static void BringBack(Activity activity)
        {
            if (activity.Stage == ActivityStage.Created)
            {
                activity.PerformStart(true);
                Platform.Raise(activity, ActivityState.Started);
            }

            if (activity.Stage == ActivityStage.Started)
            {
                activity.PerformResume();
                Platform.Raise(activity, ActivityState.Resumed);
            }
        }

        internal static void ActivityBaseCreated(Activity activity)
        {
            if (activity.CreatedBaseCalled)
            {
                return;
            }

            activity.CreatedBaseCalled = true;
            activity.Stage = ActivityStage.Created;
            Platform.Raise(activity, ActivityState.Created);
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
            {
                return;
            }

            activity.IsFinishing = true;
            MainQueue.Instance.Post(() => FinishNow(activity));
        }

        static void FinishNow(Activity activity)
        {
            if (!Stack.Contains(activity) || activity.Stage == ActivityStage.Destroyed)
            {
                return;
            }

            var wasTop = CurrentActivity == activity;
            if (activity.Stage == ActivityStage.Resumed)
            {
                activity.PerformPause();
                Platform.Raise(activity, ActivityState.Paused);
            }

            Stack.Remove(activity);
            var next = wasTop ? CurrentActivity : null;
            if (activity.ResultTo != null && activity.RequestCode >= 0 && activity.ResultTo.Stage != ActivityStage.Destroyed)
            {
                activity.ResultTo.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            }

            if (next != null && !next.IsFinishing)
            {
                BringBack(next);
            }

            if (activity.Stage == ActivityStage.Started)
            {
                activity.PerformStop();
                Platform.Raise(activity, ActivityState.Stopped);
            }

            foreach (var dialog in OpenDialogs.Where(d => OwnerOf(d.Context) == activity).ToList())
            {
                OpenDialogs.Remove(dialog);
            }

            activity.PerformDestroy();
            Platform.Raise(activity, ActivityState.Destroyed);
        }
    }
}
