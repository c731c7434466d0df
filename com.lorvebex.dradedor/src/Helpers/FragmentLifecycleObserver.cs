/*
 * Writes a verbose log entry whenever a fragment is created, resumed, paused or destroyed, giving
 * the fragment's class name and the state it reached.
 */
using Android.OS;
using AndroidX.Fragment.App;
using LormeBex.Core.Logging;
using Serilog;

namespace com.lorvebex.dradedor.Helpers
{
    /// <summary>
    /// Logs the lifecycle of the fragments of every activity MTApplication registers it with, as
    /// MTApplication logs the activities themselves.
    /// </summary>
    public class FragmentLifecycleObserver : FragmentManager.FragmentLifecycleCallbacks
    {
        /// <summary>
        /// The observer holds only its logger, so this one instance can serve every fragment
        /// manager it is registered with.
        /// </summary>
        public static FragmentLifecycleObserver Instance { get; } = new FragmentLifecycleObserver();

        private readonly ILogger Logger = Log.Logger.ForSource<FragmentLifecycleObserver>();

        public override void OnFragmentCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState)
        {
            // Each override calls the base callback first and then logs. Other lifecycle steps,
            // such as started or stopped, are not logged.
            base.OnFragmentCreated(fm, f, savedInstanceState);
            // The entry's Fragment property is the runtime class name, so two instances of one
            // class log alike.
            Logger.Verbose("{Fragment}: {State}", f.GetType().Name, "Created");
        }

        public override void OnFragmentResumed(FragmentManager fm, Fragment f)
        {
            base.OnFragmentResumed(fm, f);
            Logger.Verbose("{Fragment}: {State}", f.GetType().Name, "Resumed");
        }

        public override void OnFragmentPaused(FragmentManager fm, Fragment f)
        {
            base.OnFragmentPaused(fm, f);
            Logger.Verbose("{Fragment}: {State}", f.GetType().Name, "Paused");
        }

        public override void OnFragmentDestroyed(FragmentManager fm, Fragment f)
        {
            base.OnFragmentDestroyed(fm, f);
            Logger.Verbose("{Fragment}: {State}", f.GetType().Name, "Destroyed");
        }
    }
}
