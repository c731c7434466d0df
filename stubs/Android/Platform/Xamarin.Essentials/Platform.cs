// Stands in for the Android-only part of Xamarin.Essentials: Platform (current activity, app context,
// activity state events) and ColorExtensions.
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static Activity currentActivity;

        /// <summary>The activity last created or resumed (the top one once it has gone).</summary>
        public static Activity CurrentActivity => currentActivity ?? StandIn.Phone.CurrentActivity;

        public static Context AppContext => Application.Context;

        public static event EventHandler<ActivityStateChangedEventArgs> ActivityStateChanged;

        public static void Init(Application application)
        {
            Application.Context = application;
        }

        /// <summary>
        /// This only records the activity and leaves Application.Context unchanged, while
        /// Xamarin.Essentials also initializes itself with the activity's application.
        /// </summary>
        public static void Init(Activity activity, Android.OS.Bundle bundle)
        {
            currentActivity = activity;
        }

        /// <summary>
        /// The body is empty, so the results are dropped; Xamarin.Essentials passes them on to
        /// complete pending permission requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        internal static void Raise(Activity activity, ActivityState state)
        {
            if (state == ActivityState.Created || state == ActivityState.Resumed)
            {
                currentActivity = activity;
            }
            else if (state == ActivityState.Destroyed && currentActivity == activity)
            {
                currentActivity = null;
            }

            ActivityStateChanged?.Invoke(null, new ActivityStateChangedEventArgs(activity, state));
        }
    }

    public enum ActivityState
    {
        Created,
        Resumed,
        Paused,
        Destroyed,
        SaveInstanceState,
        Started,
        Stopped,
    }

    public class ActivityStateChangedEventArgs : EventArgs
    {
        internal ActivityStateChangedEventArgs(Activity activity, ActivityState state)
        {
            Activity = activity;
            State = state;
        }

        public ActivityState State { get; }

        public Activity Activity { get; }
    }

    public static class ColorExtensions
    {
        public static System.Drawing.Color ToSystemColor(this Android.Graphics.Color color)
            => System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

        public static Android.Graphics.Color ToPlatformColor(this System.Drawing.Color color)
            => new Android.Graphics.Color(color.R, color.G, color.B, color.A);
    }
}
