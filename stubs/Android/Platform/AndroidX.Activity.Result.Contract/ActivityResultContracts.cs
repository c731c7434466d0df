// Stands in for androidx.activity.result.contract: the permission contracts (granted at once by the
// stand-in phone).


namespace AndroidX.Activity.Result.Contract
{
    public abstract class ActivityResultContract : Java.Lang.Object
    {
        internal abstract Java.Lang.Object Run(Android.App.Activity activity, Java.Lang.Object input);
    }

    public static class ActivityResultContracts
    {
        public sealed class RequestPermission : ActivityResultContract
        {
            internal override Java.Lang.Object Run(Android.App.Activity activity, Java.Lang.Object input)
            {
                StandIn.Phone.Grant(input?.ToString());
                return new Java.Lang.Boolean(true);
            }
        }

        public sealed class RequestMultiplePermissions : ActivityResultContract
        {
            internal override Java.Lang.Object Run(Android.App.Activity activity, Java.Lang.Object input)
            {
                StandIn.Phone.Grant(input?.ToString());
                // Always a single Boolean true here, while the real contract gives a map from each
                // asked permission to whether it was granted.
                return new Java.Lang.Boolean(true);
            }
        }
    }
}
