// Stand-in for MSAL.NET's (Microsoft.Identity.Client) IPublicClientApplication and its builders, as the app calls them.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public interface IPublicClientApplication
    {
        /// <summary>
        /// The accounts signed in to this client, from the token cache.
        /// </summary>
        Task<IEnumerable<IAccount>> GetAccountsAsync();

        /// <summary>
        /// A token for a signed-in account without any prompt; MsalUiRequiredException when the
        /// account is null or no longer signed in.
        /// </summary>
        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);

        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);

        /// <summary>
        /// Signs the account out of this client: its tokens leave the cache.
        /// </summary>
        Task RemoveAsync(IAccount account);
    }

    internal class PublicClientApplication : IPublicClientApplication
    {
        internal PublicClientApplication(string clientId, B2CAuthority authority, string redirectUri)
        {
            ClientId = clientId;
            Authority = authority;
            RedirectUri = redirectUri;
        }

        internal string ClientId { get; }

        internal B2CAuthority Authority { get; }

        internal string RedirectUri { get; }

        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            return Task.FromResult(B2CSignInService.GetAccounts(ClientId));
        }

        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account)
        {
            return new AcquireTokenSilentParameterBuilder(this, account);
        }

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder(this);
        }

        public Task RemoveAsync(IAccount account)
        {
            B2CSignInService.Remove(ClientId, account);
            return Task.CompletedTask;
        }
    }

    public class AcquireTokenSilentParameterBuilder
    {
        private readonly PublicClientApplication _application;
        private readonly IAccount _account;

        internal AcquireTokenSilentParameterBuilder(PublicClientApplication application, IAccount account)
        {
            _application = application;
            _account = account;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            return Task.FromResult(B2CSignInService.AcquireSilent(_application.ClientId, _account));
        }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        private readonly PublicClientApplication _application;
        private B2CAuthority _authority;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication application)
        {
            _application = application;
            _authority = application.Authority;
        }

        /// <summary>
        /// Another policy of the same tenant for this request, e.g. the sign-up policy.
        /// </summary>
        public AcquireTokenInteractiveParameterBuilder WithB2CAuthority(string authorityUri)
        {
            _authority = B2CAuthority.Parse(authorityUri);
            return this;
        }

        /// <summary>
        /// The activity (or window) the sign-in page opens over. The stand-in shows no page.
        /// </summary>
        public AcquireTokenInteractiveParameterBuilder WithParentActivityOrWindow(object parent)
        {
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            return Task.FromResult(B2CSignInService.SignIn(_application.ClientId, _authority));
        }
    }
}
