// Stands in for ThreeTenABP's com.jakewharton.threetenabp.AndroidThreeTen (Xamarin binding Com.Jakewharton.Threetenabp): loads the time-zone rules.
using System;

namespace Com.Jakewharton.Threetenabp
{
    public static class AndroidThreeTen
    {
        /// <summary>The stand-in's dates use .NET's time-zone data, which needs no loading; Init only checks its argument.</summary>
        public static void Init(Android.App.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
        }
    }
}
