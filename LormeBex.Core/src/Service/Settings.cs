/*
 * Holds the sign-in and API settings in one lazily created instance. The values depend on the
 * device platform: iOS and Android get separate App Center ids, and UWP uses a different API URL,
 * tenant, sign-in policy and client id. The authority URLs are built from the tenant and policy
 * each time they are read.
 */
using System;
using Xamarin.Essentials;

namespace LormeBex.Core.Service
{
    public sealed class Settings
    {
        private Settings()
        {
            SignInPolicy = "B2C_1A_si_EndUserPhone";
            SignUpPolicy = "B2C_1A_SignUp_EndUserPhone";
            Tenant = "exampleenduserb2c";
            // An environment variable, if set, overrides the default API URL.
            ApiUrl = Environment.GetEnvironmentVariable("LORMEBEX_API_URL") ?? "https://api.smartsolutions.example";
            ClientId = "<end-user-client-id>";
            // These assignments replace the policy values set above, so these are the ones used
            // unless the UWP branch changes sign-in.
            SignInPolicy = "B2C_1A_SI_ENDUSERPHONE";
            SignUpPolicy = "B2C_1A_SIGNUP_ENDUSERPHONE";

            const string apiStoreIos = "<ios-app-center-id>";
            const string apiStoreAndroid = "<android-app-center-id>";

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                AppCenterId = apiStoreIos;
            }
            else if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                AppCenterId = apiStoreAndroid;
            }
            else if (DeviceInfo.Platform == DevicePlatform.UWP)
            {
                ApiUrl = "https://api-management.example";
                Tenant = "exampleinstallerb2c";
                SignInPolicy = "B2C_1A_si_InstallationApp";
                AppCenterId = "<uwp-app-center-id>";
                ClientId = "<installation-app-client-id>";
            }
        }

        /// <summary>
        /// Lazy with its default mode creates the instance once, even when first accessed from
        /// several threads.
        /// </summary>
        private static readonly Lazy<Settings> lazyInstance = new Lazy<Settings>(() => new Settings());

        public static Settings Instance => lazyInstance.Value;
        public string AppId { get; } = "com.example.endUserApp";

        public string[] Scopes { get; } = { "openid", "offline_access" };

        /// <summary>
        /// Uses the tenant name twice, for the b2clogin host and the onmicrosoft.com domain, and
        /// ends with the policy name.
        /// </summary>
        public string AuthoritySignInSignUp => "https://" + Tenant + ".b2clogin.com/tfp/" + Tenant + ".onmicrosoft.com/" + SignInPolicy;

        public string AuthoritySignUp => "https://" + Tenant + ".b2clogin.com/tfp/" + Tenant + ".onmicrosoft.com/" + SignUpPolicy;

        public string Tenant { get; private set; }

        public string SignInPolicy { get; private set; }

        public string SignUpPolicy { get; private set; }

        public string ClientId { get; private set; }

        public string ApiUrl { get; private set; }

        public string AppCenterId { get; private set; }

        /// <summary>
        /// The only public setter, so any caller can turn demo mode on or off at run time.
        /// </summary>
        public bool IsDemo { get; set; }
    }
}
