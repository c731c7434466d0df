using FluentResults;
using LormeBex.Core.Model;
using Microsoft.Identity.Client;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace LormeBex.Core.Service.Api
{
    /// <summary>
    /// Signs the user in to Azure AD B2C through MSAL and keeps the token in SecureStorage
    /// "auth_token" and the user's object id in "user_id", where the API calls and the view models
    /// read them. Platforms override RedirectUri with their own.
    /// </summary>
    public class B2CAuthenticationService
    {
        private IPublicClientApplication _publicClientApp;

        /// <summary>
        /// Set by SignOutAsync and cleared by a successful sign-in. It starts false: after a restart
        /// with a stored sign-in the landing page opens at once, and its first API call must still
        /// get a token silently from MSAL's cache.
        /// </summary>
        public bool IsSignedOut { get; private set; }

        protected virtual string RedirectUri { get => $"msal{Settings.Instance.ClientId}://auth"; }

        /// <summary>
        /// Built on first use, so that a subclass's RedirectUri is in place.
        /// </summary>
        private IPublicClientApplication PublicClientApp
        {
            get
            {
                if (_publicClientApp == null)
                {
                    _publicClientApp = PublicClientApplicationBuilder.Create(Settings.Instance.ClientId)
                        .WithB2CAuthority(Settings.Instance.AuthoritySignInSignUp)
                        .WithRedirectUri(RedirectUri)
                        .Build();
                }
                return _publicClientApp;
            }
        }

        /// <summary>
        /// Silent with the cached account first; when MSAL needs the user, the sign-in page opens
        /// over the current parent window.
        /// </summary>
        public async Task<Result<UserContext>> SignInAsync()
        {
            try
            {
                AuthenticationResult authResult;
                try
                {
                    var accounts = await PublicClientApp.GetAccountsAsync().ConfigureAwait(false);
                    authResult = await PublicClientApp.AcquireTokenSilent(Settings.Instance.Scopes, accounts.FirstOrDefault())
                        .ExecuteAsync().ConfigureAwait(false);
                }
                catch (MsalUiRequiredException)
                {
                    authResult = await PublicClientApp.AcquireTokenInteractive(Settings.Instance.Scopes)
                        .WithParentActivityOrWindow(GetParentWindow())
                        .ExecuteAsync().ConfigureAwait(false);
                }
                return await OnSignedInAsync(authResult).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return Result.Fail<UserContext>(new ExceptionalError(ex));
            }
        }

        public async Task<Result<UserContext>> SignUpAsync()
        {
            try
            {
                var authResult = await PublicClientApp.AcquireTokenInteractive(Settings.Instance.Scopes)
                    .WithB2CAuthority(Settings.Instance.AuthoritySignUp)
                    .WithParentActivityOrWindow(GetParentWindow())
                    .ExecuteAsync().ConfigureAwait(false);
                return await OnSignedInAsync(authResult).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return Result.Fail<UserContext>(new ExceptionalError(ex));
            }
        }

        /// <summary>
        /// Removes every cached account and the stored token and user id. Succeeds with no user
        /// context.
        /// </summary>
        public async Task<Result<UserContext>> SignOutAsync()
        {
            try
            {
                var accounts = await PublicClientApp.GetAccountsAsync().ConfigureAwait(false);
                foreach (var account in accounts.ToList())
                {
                    await PublicClientApp.RemoveAsync(account).ConfigureAwait(false);
                }
                SecureStorage.Remove("auth_token");
                SecureStorage.Remove("user_id");
                IsSignedOut = true;
                return Result.Ok<UserContext>(null);
            }
            catch (Exception ex)
            {
                return Result.Fail<UserContext>(new ExceptionalError(ex));
            }
        }

        private static object GetParentWindow()
        {
            return IOC.Resolver.Resolve<IParentWindowLocatorService>().GetCurrentParentWindow();
        }

        private async Task<Result<UserContext>> OnSignedInAsync(AuthenticationResult authResult)
        {
            // B2C gives no access token when only openid and offline_access are asked for; the id
            // token is then the bearer token.
            var token = string.IsNullOrEmpty(authResult.AccessToken) ? authResult.IdToken : authResult.AccessToken;
            await SecureStorage.SetAsync("auth_token", token).ConfigureAwait(false);
            await SecureStorage.SetAsync("user_id", authResult.UniqueId).ConfigureAwait(false);
            IsSignedOut = false;

            return Result.Ok(new UserContext
            {
                UserIdentifier = authResult.UniqueId,
                Name = authResult.ClaimsPrincipal?.FindFirst("name")?.Value,
                Email = authResult.ClaimsPrincipal?.FindFirst("emails")?.Value,
                AccessToken = token,
            });
        }
    }
}
