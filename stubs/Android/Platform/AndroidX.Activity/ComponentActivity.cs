// Stands in for androidx.activity.ComponentActivity: activity results through launchers, and Back
// going to the navigation host before finishing the activity.
using System;
using Android.Runtime;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;

namespace AndroidX.Activity
{
    public class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity()
        {
        }

        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public OnBackPressedDispatcher OnBackPressedDispatcher { get; } = new OnBackPressedDispatcher();

        public ActivityResultLauncher RegisterForActivityResult(ActivityResultContract contract, IActivityResultCallback callback)
            => new ActivityResultLauncher(this, contract, callback);

        /// <summary>Back: the registered callbacks, else the navigation host pops, else the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (OnBackPressedDispatcher.Handle())
            {
                return;
            }

            if (this is AndroidX.Fragment.App.FragmentActivity fragmentActivity
                && fragmentActivity.SupportFragmentManager.PrimaryNavigationFragment is AndroidX.Navigation.Fragment.NavHostFragment host
                && host.NavController.PopBackStack())
            {
                return;
            }

            base.OnBackPressed();
        }
    }

    public class OnBackPressedDispatcher : Java.Lang.Object
    {
        readonly System.Collections.Generic.List<OnBackPressedCallback> callbacks = new System.Collections.Generic.List<OnBackPressedCallback>();

        public void AddCallback(OnBackPressedCallback callback) => callbacks.Add(callback);

        /// <summary>
        /// If no callback is enabled, this does nothing here; the real dispatcher of a
        /// ComponentActivity then falls back to the activity's default back, which finishes it.
        /// </summary>
        public void OnBackPressed() => Handle();

        internal bool Handle()
        {
            for (var i = callbacks.Count - 1; i >= 0; i--)
            {
                if (callbacks[i].Enabled)
                {
                    callbacks[i].HandleOnBackPressed();
                    return true;
                }
            }

            return false;
        }
    }

    public abstract class OnBackPressedCallback : Java.Lang.Object
    {
        protected OnBackPressedCallback(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; set; }

        public abstract void HandleOnBackPressed();
    }
}
