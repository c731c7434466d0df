// Stands in for android.view input types: motion and key events, gravity and view configuration.
using System;
using Android.Content;

namespace Android.Views
{
    public sealed class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            RawX = x;
            RawY = y;
        }

        /// <summary>
        /// Times and meta state are dropped; Android keeps them for the event.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
            => new MotionEvent(action, x, y);

        public MotionEventActions Action { get; }

        public MotionEventActions ActionMasked => Action;

        public float RawX { get; }

        public float RawY { get; }

        /// <summary>
        /// Gives the raw screen position, as GetY does; in Android both are relative to the view
        /// receiving the event.
        /// </summary>
        public float GetX() => RawX;

        public float GetY() => RawY;

        public void Recycle()
        {
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
    }

    public sealed class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public enum Keycode
    {
        Unknown = 0,
        Back = 4,
        Enter = 66,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        Center = 17,
        Start = 8388611,
        End = 8388613,
        FillHorizontal = 7,
        FillVertical = 112,
        Fill = 119,
    }

    public sealed class ViewConfiguration : Java.Lang.Object
    {
        static readonly ViewConfiguration Instance = new ViewConfiguration();

        /// <summary>
        /// The same fixed values for any context; Android derives them from the device's density
        /// and settings.
        /// </summary>
        public static ViewConfiguration Get(Context context) => Instance;

        /// <summary>8 dp at the stand-in phone's density.</summary>
        public int ScaledTouchSlop => 21;

        public int ScaledMinimumFlingVelocity => 131;

        public static int LongPressTimeout => 400;
    }

    /// <summary>Stands in for android.view.ContextThemeWrapper: a context with its own theme over a base context.</summary>
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() : base(null)
        {
        }

        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext)
        {
            ThemeResId = themeResId;
        }

        protected ContextThemeWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public int ThemeResId { get; private set; }

        public virtual void SetTheme(int resid) => ThemeResId = resid;

        public override void StartActivity(Intent intent)
        {
            if (BaseContext != null)
            {
                BaseContext.StartActivity(intent);
                return;
            }

            base.StartActivity(intent);
        }

        public override void StartActivity(Intent intent, Android.OS.Bundle options)
        {
            if (BaseContext != null)
            {
                BaseContext.StartActivity(intent, options);
                return;
            }

            base.StartActivity(intent, options);
        }
    }
}

namespace Android.Views
{
    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }
}
