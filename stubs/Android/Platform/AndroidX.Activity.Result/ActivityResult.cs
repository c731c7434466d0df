// Stands in for androidx.activity.result: launchers that run a contract and call back with its result.
// The stand-in phone grants every permission asked for.

using AndroidX.Activity.Result.Contract;

namespace AndroidX.Activity.Result
{
    public interface IActivityResultCallback
    {
        void OnActivityResult(Java.Lang.Object result);
    }

    public class ActivityResultLauncher : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        readonly ActivityResultContract contract;
        readonly IActivityResultCallback callback;

        internal ActivityResultLauncher(Android.App.Activity activity, ActivityResultContract contract, IActivityResultCallback callback)
        {
            this.activity = activity;
            this.contract = contract;
            this.callback = callback;
        }

        public ActivityResultContract Contract => contract;

        /// <summary>Runs the contract; the callback gets the result on the next loop turn.</summary>
        public void Launch(Java.Lang.Object input)
        {
            var result = contract.Run(activity, input);
            StandIn.MainQueue.Instance.Post(() => callback.OnActivityResult(result));
        }

        public void Unregister()
        {
        }
    }
}
