// Stand-in for Microsoft.AppCenter.Analytics: a tracked event goes to the log with its
// properties.
using System.Collections.Generic;
using Serilog;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Log.ForContext(typeof(Analytics)).Information("Analytics event {EventName} {@Properties}", name, properties);
        }
    }
}
