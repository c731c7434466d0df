// Stands in for MSAL.NET's Android-only Microsoft.Identity.Client.AuthenticationContinuationHelper.
using Android.App;
using Android.Content;

namespace Microsoft.Identity.Client
{
    public static class AuthenticationContinuationHelper
    {
        /// <summary>
        /// Hands an activity result on to an interactive sign-in waiting for the browser or broker.
        /// The stand-in sign-in (stubs/Identity) finishes without either, so none is ever waiting:
        /// false, the result was not MSAL's.
        /// </summary>
        public static bool SetAuthenticationContinuationEventArgs(int requestCode, Result resultCode, Intent data)
        {
            return false;
        }
    }
}
