// Stands in for Google Play services' availability check (Xamarin binding Android.Gms.Common: GoogleApiAvailability, ConnectionResult).
using System;
using Android.Content;

namespace Android.Gms.Common
{
    public sealed class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;

        ConnectionResult()
        {
        }
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        GoogleApiAvailability()
        {
        }

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>The stand-in phone has Play services (its Firebase stand-in), so Success.</summary>
        public int IsGooglePlayServicesAvailable(Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            return ConnectionResult.Success;
        }
    }
}
