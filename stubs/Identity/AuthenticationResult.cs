// Stand-in for MSAL.NET's (Microsoft.Identity.Client) AuthenticationResult, IAccount and AccountId, as the app calls them.
using System.Security.Claims;

namespace Microsoft.Identity.Client
{
    public class AuthenticationResult
    {
        internal AuthenticationResult(string accessToken, string idToken, IAccount account, string uniqueId, ClaimsPrincipal claimsPrincipal)
        {
            AccessToken = accessToken;
            IdToken = idToken;
            Account = account;
            UniqueId = uniqueId;
            ClaimsPrincipal = claimsPrincipal;
        }

        public string AccessToken { get; }

        public string IdToken { get; }

        public IAccount Account { get; }

        /// <summary>
        /// The user's object id (claim "oid").
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// The claims of the id token.
        /// </summary>
        public ClaimsPrincipal ClaimsPrincipal { get; }
    }

    public interface IAccount
    {
        string Username { get; }

        AccountId HomeAccountId { get; }
    }

    /// <summary>
    /// In B2C the object id carries the policy: "{oid}-{policy}"; the identifier adds the tenant.
    /// </summary>
    public class AccountId
    {
        public AccountId(string identifier, string objectId, string tenantId)
        {
            Identifier = identifier;
            ObjectId = objectId;
            TenantId = tenantId;
        }

        public string Identifier { get; }

        public string ObjectId { get; }

        public string TenantId { get; }
    }

    internal class Account : IAccount
    {
        public Account(string username, AccountId homeAccountId)
        {
            Username = username;
            HomeAccountId = homeAccountId;
        }

        public string Username { get; }

        public AccountId HomeAccountId { get; }
    }
}
