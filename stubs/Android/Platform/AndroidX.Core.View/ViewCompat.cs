// Stands in for androidx.core.view's insets helpers: no system bars take room on the stand-in phone.
using Android.Views;
using AndroidX.Core.Graphics;

namespace AndroidX.Core.View
{
    public interface IOnApplyWindowInsetsListener
    {
        WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets);
    }

    public sealed class WindowInsetsCompat : Java.Lang.Object
    {
        public static readonly WindowInsetsCompat Consumed = new WindowInsetsCompat(null);

        internal WindowInsetsCompat(WindowInsets insets)
        {
            Platform = insets ?? new WindowInsets();
        }

        internal WindowInsets Platform { get; }

        public static WindowInsetsCompat ToWindowInsetsCompat(WindowInsets insets) => new WindowInsetsCompat(insets);

        public WindowInsets ToWindowInsets() => Platform;

        /// <summary>
        /// Every edge is zero for any type mask. AndroidX reports the window's real insets.
        /// </summary>
        public Insets GetInsets(int typeMask) => Insets.None;

        public Insets GetInsetsIgnoringVisibility(int typeMask) => Insets.None;

        /// <summary>
        /// This is true for any mask. AndroidX reports whether those bars are actually shown.
        /// </summary>
        public bool IsVisible(int typeMask) => true;

        public int SystemWindowInsetTop => 0;

        public int SystemWindowInsetBottom => 0;

        public static class Type
        {
            public static int StatusBars() => 1;

            public static int NavigationBars() => 2;

            public static int Ime() => 8;

            public static int SystemBars() => 7;

            public static int DisplayCutout() => 128;
        }
    }

    public static class ViewCompat
    {
        public static void SetOnApplyWindowInsetsListener(Android.Views.View v, IOnApplyWindowInsetsListener listener)
        {
            v.SetOnApplyWindowInsetsListener(listener == null ? null : new PlatformListener(listener));
        }

        public static void RequestApplyInsets(Android.Views.View view) => view.RequestApplyInsets();

        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;

        /// <summary>
        /// This gives an empty insets object rather than the view's real one. AndroidX can return
        /// null for a detached view.
        /// </summary>
        public static WindowInsetsCompat GetRootWindowInsets(Android.Views.View view) => new WindowInsetsCompat(null);

        sealed class PlatformListener : Java.Lang.Object, Android.Views.View.IOnApplyWindowInsetsListener
        {
            readonly IOnApplyWindowInsetsListener listener;

            internal PlatformListener(IOnApplyWindowInsetsListener listener)
            {
                this.listener = listener;
            }

            public WindowInsets OnApplyWindowInsets(Android.Views.View v, WindowInsets insets)
                => listener.OnApplyWindowInsets(v, new WindowInsetsCompat(insets))?.ToWindowInsets() ?? insets;
        }
    }

    public static class WindowCompat
    {
        /// <summary>
        /// This does nothing. AndroidX switches the window to edge-to-edge layout.
        /// </summary>
        public static void SetDecorFitsSystemWindows(Window window, bool decorFitsSystemWindows)
        {
        }

        public static WindowInsetsControllerCompat GetInsetsController(Window window, Android.Views.View view) => new WindowInsetsControllerCompat();
    }

    public sealed class WindowInsetsControllerCompat : Java.Lang.Object
    {
        public bool AppearanceLightStatusBars { get; set; }

        public void Hide(int types)
        {
        }

        public void Show(int types)
        {
        }
    }
}
