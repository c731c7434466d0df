// Stand-in for MSAL.NET's (Microsoft.Identity.Client) PublicClientApplicationBuilder, as the app calls it.
using System;
using System.Linq;

namespace Microsoft.Identity.Client
{
    public class PublicClientApplicationBuilder
    {
        private readonly string _clientId;
        private B2CAuthority _authority;
        private string _redirectUri;

        private PublicClientApplicationBuilder(string clientId)
        {
            _clientId = clientId;
        }

        public static PublicClientApplicationBuilder Create(string clientId)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                throw new ArgumentNullException(nameof(clientId));
            }
            return new PublicClientApplicationBuilder(clientId);
        }

        /// <summary>
        /// The authority of a B2C policy: https://{tenant}.b2clogin.com/tfp/{tenant}.onmicrosoft.com/{policy}.
        /// </summary>
        public PublicClientApplicationBuilder WithB2CAuthority(string authorityUri)
        {
            _authority = B2CAuthority.Parse(authorityUri);
            return this;
        }

        /// <summary>
        /// Where the browser hands the sign-in back to the app. The stand-in opens no browser and
        /// only keeps it.
        /// </summary>
        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri)
        {
            _redirectUri = redirectUri;
            return this;
        }

        public IPublicClientApplication Build()
        {
            if (_authority == null)
            {
                throw new MsalClientException("invalid_authority", "A B2C application needs WithB2CAuthority.");
            }
            return new PublicClientApplication(_clientId, _authority, _redirectUri);
        }
    }

    /// <summary>
    /// The parts of a B2C authority URL: its tenant (the segment before the policy) and its policy
    /// (the last segment).
    /// </summary>
    internal class B2CAuthority
    {
        public string Uri { get; private set; }

        public string Tenant { get; private set; }

        public string Policy { get; private set; }

        public static B2CAuthority Parse(string authorityUri)
        {
            if (!System.Uri.TryCreate(authorityUri, UriKind.Absolute, out var uri))
            {
                throw new MsalClientException("invalid_authority", $"Not an authority URL: {authorityUri}");
            }
            var segments = uri.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length < 2)
            {
                throw new MsalClientException("invalid_authority", $"A B2C authority ends in /tenant/policy: {authorityUri}");
            }
            return new B2CAuthority
            {
                Uri = authorityUri,
                Tenant = segments[segments.Length - 2],
                Policy = segments.Last(),
            };
        }
    }
}
