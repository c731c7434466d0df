/*
 * Builds the redirect URI for the inherited authentication flow as an msauth URI from the app id
 * and URL-encoded signature hash.
 */
using LormeBex.Core.Service.Api;
using System.Net;

namespace com.lorvebex.dradedor.Services
{
    public class B2CAuthService : B2CAuthenticationService
    {
        public static string SignatureHash = WebUtility.UrlEncode("YOUR_SIGNATURE_HASH");
        
        protected override string RedirectUri { get => $"msauth://{LormeBex.Core.Service.Settings.Instance.AppId}/{SignatureHash}"; }
    }
}
