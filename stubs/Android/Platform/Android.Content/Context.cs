// Stands in for android.content.Context (and ContextWrapper): resources, colors, system services and
// starting activities, all served by the in-memory stand-in phone.
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string WifiService = "wifi";
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string WindowService = "window";
        public const string ClipboardService = "clipboard";
        public const string VibratorService = "vibrator";

        public Context()
        {
        }

        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual Resources Resources => Resources.Shared;

        public virtual Resources.Theme Theme => Resources.Theme.Shared;

        public virtual string PackageName => StandIn.Manifest.PackageName;

        public virtual ApplicationInfo ApplicationInfo => ApplicationInfo.Shared;

        public virtual Context ApplicationContext => Android.App.Application.Context ?? this;

        public virtual int GetColor(int id) => StandIn.ResourceMap.GetColor(id);

        public virtual Drawable GetDrawable(int id) => Drawable.ForResource(id);

        /// <summary>
        /// As in Resources.GetString here, this gives the resource's name rather than its text.
        /// </summary>
        public virtual string GetString(int id) => StandIn.ResourceMap.GetName(id) ?? "";

        public virtual Java.Lang.Object GetSystemService(string name) => StandIn.SystemServices.Get(name);

        public virtual void StartActivity(Intent intent) => StandIn.Phone.StartActivity(this, intent, null, -1);

        public virtual void StartActivity(Intent intent, Bundle options) => StandIn.Phone.StartActivity(this, intent, options, -1);

        public virtual Permission CheckSelfPermission(string permission) => StandIn.Phone.IsGranted(permission) ? Permission.Granted : Permission.Denied;
    }

    /// <summary>Stands in for android.content.ContextWrapper: a context that hands on to a base context.</summary>
    public class ContextWrapper : Context
    {
        /// <summary>
        /// Nothing is handed on to the base context: the wrapper answers from the same shared state
        /// as Context, whereas Android's ContextWrapper forwards each call to its base.
        /// </summary>
        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        protected ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Context BaseContext { get; private set; }

        protected void AttachBaseContext(Context baseContext) => BaseContext = baseContext;
    }
}
