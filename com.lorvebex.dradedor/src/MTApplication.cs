/*
 * Android application class that sets up the shared core app and platform libraries when the
 * process starts. It acts as the core's app host by supplying a logger, the current culture and
 * the service registrations. It watches activity lifecycle events so every AppCompat activity's
 * fragment manager reports to one shared fragment observer while that activity exists.
 */
using System;
using System.Globalization;
using System.Net.Http;
using LormeBex.Core;
using LormeBex.Core.IOC;
using Acr.UserDialogs;
using Android.App;
using Android.Graphics;
using Android.Net;
using Android.Runtime;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using com.lorvebex.dradedor.Helpers;
using Com.Jakewharton.Threetenabp;
using Firebase;
using Java.Interop;
using Java.Security;
using LormeBex.Core.Logging;
using Serilog;
using Xamarin.Essentials;
using LormeBex.Core.Service;
using com.lorvebex.dradedor.Services;
using static com.lorvebex.dradedor.AndroidAppConstants;
using static LormeBex.Core.AppConstants;
using LormeBex.Core.Service.Api;

namespace com.lorvebex.dradedor {
    /// <summary>
    /// Android applies these manifest settings: app data is left out of system backup, and network
    /// trust rules are read from the named XML resource.
    /// </summary>
    [Application(AllowBackup = false, LargeHeap = true, SupportsRtl = false, HardwareAccelerated = true,
        NetworkSecurityConfig = "@xml/network_security_config")]
    public class MTApplication : Application, IAppHost {
        /// <summary>
        /// Android runtime uses this JNI handle constructor when it creates the managed wrapper for
        /// the application object.
        /// </summary>
        public MTApplication(IntPtr handle, JniHandleOwnership transer) : base(handle, transer) {
        }

        private ILogger Logger { get; set; }

        public override void OnCreate() {
            base.OnCreate();
            // Core initialization runs first; the Logger property below is read from the global
            // Serilog logger only after it.
            App.Instance.Init(this);
            Logger = Log.Logger.ForSource<MTApplication>();
            Xamarin.Essentials.Platform.Init(this);
            UserDialogs.Init(this);
            AndroidThreeTen.Init(this);
            FirebaseApp.InitializeApp(this);

            // Removing the handler before adding it keeps it attached at most once, even if
            // OnCreate runs again on this instance.
            Xamarin.Essentials.Platform.ActivityStateChanged -= ActivityStateChanged;
            Xamarin.Essentials.Platform.ActivityStateChanged += ActivityStateChanged;
        }

        private void ActivityStateChanged(object sender, ActivityStateChangedEventArgs e) {
            // Activities that are not AppCompat have no SupportFragmentManager, so they are
            // skipped.
            AppCompatActivity activity = e.Activity as AppCompatActivity;

            if (activity == null) {
                return;
            }

            Logger.Verbose("{Activity}: {State}", activity.GetType().Name, e.State);
            if (e.State == ActivityState.Created) {
                // Registers per-activity fragment lifecycle callbacks.
                activity.SupportFragmentManager.UnregisterFragmentLifecycleCallbacks(
                    FragmentLifecycleObserver.Instance);
                // Unregistering first avoids a double registration of the shared observer on the
                // same manager; recursive also covers child fragments.
                activity.SupportFragmentManager.RegisterFragmentLifecycleCallbacks(
                    FragmentLifecycleObserver.Instance,
                    /* recursive */true);
            } else if (e.State == ActivityState.Destroyed) {
                // Detaches the observer from a destroyed activity's fragment manager.
                activity.SupportFragmentManager.UnregisterFragmentLifecycleCallbacks(
                    FragmentLifecycleObserver.Instance);
            }
        }

        public ILogger CreateLogger() {
            // Only Fatal events pass the level filter of the logger built here.
            return new LoggerConfiguration()
                .MinimumLevel.Fatal()
                .CreateLogger();
        }

        public CultureInfo GetCurrentCultureInfo() {
            // Maps Android locale tags that .NET does not accept as given. For example, Java
            // locale "zh_CN_#Hans" becomes "zh-CN-#Hans" after the underscore swap, then "zh-Hans"
            // here.
            string AndroidToDotnetLanguage(string androidLanguage) {
                var netLanguage = androidLanguage;
                switch (androidLanguage) {
                    case "ms-BN":
                    case "ms-MY":
                    case "ms-SG": netLanguage = "ms"; break;
                    case "in-ID": netLanguage = "id-ID"; break; // "in-ID" -> "id-ID"
                    case "gsw-CH": netLanguage = "de-CH"; break; // "gsw-CH" -> "de-CH" (Schwitzerdutsch
                    case "zh-CN-#Hans": netLanguage = "zh-Hans"; break;
                }

                return netLanguage;
            }

            // Reduces the tag to its language code from PlatformCulture, with "gsw" mapped to
            // "de-CH".
            string AndroidToDotnetFallbackLanguage(string netLanguage) {
                var platCulture = new LormeBex.Core.Localization.PlatformCulture(netLanguage);
                var retVal = platCulture.LanguageCode;
                if (retVal == "gsw")
                    retVal = "de-CH";

                return retVal;
            }

            var androidLocale = Java.Util.Locale.Default;
            // Java locale strings use underscores, such as "ms_MY", while .NET expects hyphens;
            // "ms-MY" then maps to "ms".
            var netLanguage = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-"));
            try {
                return new CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException) {
                try {
                    var fallbackLanguage = AndroidToDotnetFallbackLanguage(netLanguage);
                    return new CultureInfo(fallbackLanguage);
                }
                catch (CultureNotFoundException) {
                    // Neither the tag nor its language is known to .NET: English is used.
                    return new CultureInfo("en");
                }
            }
        }

        public void RegisterDependencies(IDependencyContainer container) {
            // Registers the Android service implementations behind the core's service types.
            container.RegisterSingle<IMTNavigationService, NavigationService>();
            container.RegisterSingle<IParentWindowLocatorService, ParentWindowLocatorService>();
            container.RegisterSingle<B2CAuthenticationService, B2CAuthService>();
            container.RegisterSingle<IHudService, HudService>();
            container.RegisterSingle<INotificationsService, NotificationsService>();
            container.RegisterSingle<IWifiService, WifiService>();
        }
    }
}
