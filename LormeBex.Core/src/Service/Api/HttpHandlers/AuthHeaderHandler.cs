/*
 * Asks for the token on each request rather than once, so a token stored after sign-in is used by
 * the next call; the handler wraps its own HttpClientHandler as the inner handler.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.HttpHandlers
{
    /// <summary>
    /// Puts the current token as bearer on each request; an empty token sends none.
    /// </summary>
    public class AuthHeaderHandler : DelegatingHandler
    {
        private readonly Func<Task<string>> _getToken;

        public AuthHeaderHandler(Func<Task<string>> getToken) : base(new HttpClientHandler())
        {
            _getToken = getToken;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Awaited per request; a failing token source fails the request with its exception.
            var token = await _getToken().ConfigureAwait(false);
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
    }
}
