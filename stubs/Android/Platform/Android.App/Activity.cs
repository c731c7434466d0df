// Stands in for android.app.Activity: a screen with a window holding its content views; the stand-in
// phone (StandIn.Phone) keeps the activity stack and drives the lifecycle.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public class Activity : ContextThemeWrapper
    {
        LayoutInflater inflater;
        Window window;
        MenuInflater menuInflater;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Intent Intent { get; set; }

        public virtual LayoutInflater LayoutInflater => inflater ?? (inflater = new LayoutInflater(this, this));

        public Window Window => window ?? (window = new Window(this));

        public virtual MenuInflater MenuInflater => menuInflater ?? (menuInflater = new MenuInflater(this));

        public Application Application => Application.Context as Application;

        public override Context ApplicationContext => Application.Context ?? this;

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed => Stage == ActivityStage.Destroyed;

        /// <summary>
        /// Always null in this stub; Android returns the view in the window that has focus.
        /// </summary>
        public View CurrentFocus => null;

        public string Title { get; set; }

        public Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.Shared;

        internal ActivityStage Stage { get; set; }

        internal Result ResultCode { get; private set; } = Result.Canceled;

        internal Intent ResultData { get; private set; }

        /// <summary>Set by StartActivityForResult: who gets the result, and its request code.</summary>
        internal Activity ResultTo { get; set; }

        internal int RequestCode { get; set; } = -1;

        internal bool CreatedBaseCalled { get; set; }

        // --- lifecycle ---

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            StandIn.Phone.ActivityBaseCreated(this);
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        // Called by the stand-in phone, in the order Android uses.
        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            // Unlike Android, which throws SuperNotCalledException when an override skips
            // base.OnCreate, the stub carries on and does the base work itself.
            if (!CreatedBaseCalled)
            {
                StandIn.Phone.ActivityBaseCreated(this);
            }

            OnPostCreate(savedInstanceState);
            DispatchFragmentsCreated();
        }

        internal void PerformStart(bool restart)
        {
            if (restart)
            {
                OnRestart();
            }

            Window.SetAttached(true);
            OnStart();
            Stage = ActivityStage.Started;
            DispatchFragmentsStart();
        }

        internal void PerformResume()
        {
            OnResume();
            Stage = ActivityStage.Resumed;
            OnPostResume();
            DispatchFragmentsResume();
        }

        internal void PerformPause()
        {
            DispatchFragmentsPause();
            OnPause();
            Stage = ActivityStage.Started;
        }

        internal void PerformStop()
        {
            DispatchFragmentsStop();
            OnStop();
            Stage = ActivityStage.Created;
        }

        internal void PerformDestroy()
        {
            DispatchFragmentsDestroy();
            OnDestroy();
            Window.SetAttached(false);
            Stage = ActivityStage.Destroyed;
        }

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        internal virtual void DispatchFragmentsCreated()
        {
        }

        internal virtual void DispatchFragmentsStart()
        {
        }

        internal virtual void DispatchFragmentsResume()
        {
        }

        internal virtual void DispatchFragmentsPause()
        {
        }

        internal virtual void DispatchFragmentsStop()
        {
        }

        internal virtual void DispatchFragmentsDestroy()
        {
        }

        // --- content ---

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);

        public virtual void SetContentView(View view) => Window.SetContentView(view);

        public T FindViewById<T>(int id) where T : View => Window.FindViewById<T>(id);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        /// <summary>
        /// Always true and changes nothing here; Android returns whether the feature is supported
        /// and throws once content has been set.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        /// <summary>
        /// Ignores the resource here, so Title stays as it was; Android sets the activity's title
        /// from the string.
        /// </summary>
        public void SetTitle(int titleId)
        {
        }

        // --- navigation between activities ---

        public void Finish() => StandIn.Phone.Finish(this);

        /// <summary>
        /// Only this activity finishes here, as with Finish; Android also finishes the activities
        /// below it in the task that share its affinity.
        /// </summary>
        public void FinishAffinity() => StandIn.Phone.Finish(this);

        public void SetResult([GeneratedEnum] Result resultCode)
        {
            ResultCode = resultCode;
            ResultData = null;
        }

        public void SetResult([GeneratedEnum] Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => StandIn.Phone.StartActivity(this, intent, null, requestCode);

        public override void StartActivity(Intent intent) => StandIn.Phone.StartActivity(this, intent, null, -1);

        public override void StartActivity(Intent intent, Bundle options) => StandIn.Phone.StartActivity(this, intent, options, -1);

        /// <summary>The stand-in grants every permission asked for, then reports the result.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            StandIn.MainQueue.Instance.Post(() =>
            {
                var results = new Permission[permissions.Length];
                foreach (var permission in permissions)
                {
                    StandIn.Phone.Grant(permission);
                }

                OnRequestPermissionsResult(requestCode, permissions, results);
            });
        }

        public void RunOnUiThread(Action action)
        {
            if (StandIn.MainQueue.Instance.IsCurrentThread)
            {
                action();
            }
            else
            {
                StandIn.MainQueue.Instance.Post(action);
            }
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        /// <summary>
        /// Only the type name here; Java's default gives the class name followed by an @ and a
        /// hash.
        /// </summary>
        public override string ToString() => GetType().Name;
    }

    internal enum ActivityStage
    {
        None,
        Created,
        Started,
        Resumed,
        Destroyed,
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }
}
