// Stand-in plumbing for Context.GetSystemService: one instance of each service the app asks for.
using System.Collections.Generic;

namespace StandIn
{
    internal static class SystemServices
    {
        static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

        internal static Java.Lang.Object Get(string name)
        {
            lock (Services)
            {
                if (Services.TryGetValue(name ?? "", out var service))
                {
                    return service;
                }

                service = Make(name);
                if (service != null)
                {
                    Services[name] = service;
                }

                return service;
            }
        }

        static Java.Lang.Object Make(string name)
        {
            switch (name)
            {
                case Android.Content.Context.WifiService:
                    return new Android.Net.Wifi.WifiManager();
                case Android.Content.Context.ConnectivityService:
                    return new Android.Net.ConnectivityManager();
                case Android.Content.Context.NotificationService:
                    return new Android.App.NotificationManager();
                case Android.Content.Context.InputMethodService:
                    return Android.Views.InputMethods.InputMethodManager.FromContext(null);
                case Android.Content.Context.LayoutInflaterService:
                    return Android.Views.LayoutInflater.FromContext(Android.App.Application.Context);
                // Android serves many more system services, such as Context.AudioService, but here
                // every name not listed gives null.
                default:
                    return null;
            }
        }
    }
}
