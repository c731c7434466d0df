// Stands in for android.view.Window: holds a decor view whose content is the activity's or dialog's
// view tree; the sizing, background and flags calls are accepted and kept.
using System;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        readonly DecorViewGroup decor;

        internal Window(Context context)
        {
            Context = context;
            decor = new DecorViewGroup(context, this);
        }

        public Context Context { get; }

        /// <summary>The window's root view; its one child is the content.</summary>
        public View DecorView => decor;

        internal ViewGroup ContentParent => decor;

        internal View Content => decor.ChildCount > 0 ? decor.GetChildAt(0) : null;

        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public SoftInput SoftInputMode { get; private set; }

        public Drawable BackgroundDrawable { get; private set; }

        public void SetContentView(View view)
        {
            decor.RemoveAllViews();
            if (view != null)
            {
                decor.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            }
        }

        public void SetContentView(int layoutResId)
        {
            decor.RemoveAllViews();
            LayoutInflater.FromContext(Context).Inflate(layoutResId, decor, true);
        }

        public T FindViewById<T>(int id) where T : View => decor.FindViewById<T>(id);

        /// <summary>Attaches the view tree (views see IsAttachedToWindow) or detaches it.</summary>
        internal void SetAttached(bool attached) => decor.DispatchAttached(attached);

        public void SetLayout(int width, int height)
        {
            Attributes.Width = width;
            Attributes.Height = height;
        }

        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;

        public void SetBackgroundDrawableResource(int resid) => BackgroundDrawable = Drawable.ForResource(resid);

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;

        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;

        public Android.Graphics.Color StatusBarColor { get; set; }

        public Android.Graphics.Color NavigationBarColor { get; set; }

        /// <summary>
        /// Does nothing in this stub, so Attributes.DimAmount keeps its value; Android stores the
        /// amount in the window's attributes.
        /// </summary>
        public void SetDimAmount(float amount)
        {
        }

        /// <summary>
        /// Does nothing in this stub, so Attributes.WindowAnimations keeps its value; Android
        /// stores the style there.
        /// </summary>
        public void SetWindowAnimations(int resId)
        {
        }

        /// <summary>
        /// Always true in this stub, even after SetContentView; Android throws if content has
        /// already been added.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;

        sealed class DecorViewGroup : ViewGroup
        {
            internal DecorViewGroup(Context context, Window window) : base(context)
            {
                Window = window;
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            }

            internal Window Window { get; }
        }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public GravityFlags Gravity { get; set; }

        public WindowManagerFlags Flags { get; set; }

        public float DimAmount { get; set; }

        public int WindowAnimations { get; set; }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 0x2,
        NotFocusable = 0x8,
        NotTouchModal = 0x20,
        KeepScreenOn = 0x80,
        LayoutNoLimits = 0x200,
        Fullscreen = 0x400,
        TranslucentStatus = 0x4000000,
        TranslucentNavigation = 0x8000000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustUnspecified = 0,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48,
    }

    public enum WindowFeatures
    {
        OptionsPanel = 0,
        NoTitle = 1,
        Progress = 2,
        ActionBar = 8,
        ActionBarOverlay = 9,
    }
}
