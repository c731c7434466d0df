// Stands in for androidx.fragment.app.FragmentActivity: an activity with a fragment manager that
// follows the activity's lifecycle.
using System;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        FragmentManager fragmentManager;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentManager SupportFragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager(this, null));

        /// <summary>
        /// This finishes at once. AndroidX first plays the shared-element exit transition where the
        /// platform supports it.
        /// </summary>
        public virtual void SupportFinishAfterTransition() => Finish();

        public virtual void OnAttachFragment(Fragment fragment)
        {
        }

        internal override void DispatchFragmentsCreated() => SupportFragmentManager.SetHostState(FragmentManager.ViewCreated);

        internal override void DispatchFragmentsStart() => SupportFragmentManager.SetHostState(FragmentManager.Started);

        internal override void DispatchFragmentsResume() => SupportFragmentManager.SetHostState(FragmentManager.Resumed);

        internal override void DispatchFragmentsPause() => SupportFragmentManager.SetHostState(FragmentManager.Started);

        internal override void DispatchFragmentsStop() => SupportFragmentManager.SetHostState(FragmentManager.ViewCreated);

        internal override void DispatchFragmentsDestroy() => SupportFragmentManager.SetHostState(FragmentManager.Initializing);
    }
}
