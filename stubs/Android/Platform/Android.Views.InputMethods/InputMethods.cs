// Stands in for android.view.inputmethod: the keyboard (there is none on the stand-in phone).
using System;
using Android.Content;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ImeAction
    {
        ImeNull = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7,
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        static readonly InputMethodManager Shared = new InputMethodManager();

        public static InputMethodManager FromContext(Context context) => Shared;

        public bool IsActive => false;

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;

        public bool ShowSoftInput(View view, ShowFlags flags) => false;

        /// <summary>
        /// Does nothing; Android shows the keyboard if hidden and hides it if shown.
        /// </summary>
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
        }
    }
}
