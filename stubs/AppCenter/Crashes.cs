// Stand-in for Microsoft.AppCenter.Crashes: a tracked error goes to the log with its exception
// and properties.
using System;
using System.Collections.Generic;
using Serilog;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Log.ForContext(typeof(Crashes)).Error(exception, "Crashes tracked error {@Properties}", properties);
        }
    }
}
