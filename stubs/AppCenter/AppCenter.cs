// Stand-in for Microsoft.AppCenter (the reporting service's SDK, not served): starting it
// writes to the log which services were asked for.
using System;
using System.Linq;
using Serilog;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Log.ForContext(typeof(AppCenter)).Information("AppCenter started with {Services}",
                (services ?? new Type[0]).Select(s => s.Name).ToArray());
        }
    }
}
