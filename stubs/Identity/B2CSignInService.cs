// Stand-in for the Azure AD B2C sign-in service behind MSAL.NET and for MSAL's token cache on the phone.
// An interactive sign-in (any policy) signs in the one stand-in account at once, with no page shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Text.Json;

namespace Microsoft.Identity.Client
{
    /// <summary>
    /// Issues unsigned JWTs ({"alg":"none"}) for the stand-in account and keeps the sign-ins per
    /// client in memory and in msal_token_cache.json in the app data folder, so that a later
    /// process start with a stored sign-in is still signed in.
    /// </summary>
    internal static class B2CSignInService
    {
        // The account the Server stand-in's seed knows as well.
        private const string ObjectId = "7d3e5c1a-2b4f-4e8a-9c61-0f2d8b9a4e11";
        private const string Name = "Anna Meier";
        private const string Email = "anna.meier@example.com";

        private static readonly TimeSpan Lifetime = TimeSpan.FromHours(1);

        /// <summary>
        /// A silent request renews a token that has less than this left, as MSAL does.
        /// </summary>
        private static readonly TimeSpan RenewBefore = TimeSpan.FromMinutes(5);

        private static readonly object Gate = new object();

        /// <summary>
        /// The sign-ins of each cache file read in this process, by the file's path.
        /// </summary>
        private static readonly Dictionary<string, List<StoredSignIn>> SignInsByFile = new Dictionary<string, List<StoredSignIn>>();

        private class StoredSignIn
        {
            public string ClientId { get; set; }

            public string Authority { get; set; }

            public string Token { get; set; }
        }

        public static IEnumerable<IAccount> GetAccounts(string clientId)
        {
            lock (Gate)
            {
                return SignIns().Where(s => s.ClientId == clientId).Select(s => AccountOf(B2CAuthority.Parse(s.Authority))).ToList();
            }
        }

        public static AuthenticationResult AcquireSilent(string clientId, IAccount account)
        {
            if (account == null)
            {
                throw new MsalUiRequiredException("user_null", "No account was given for a silent sign-in.");
            }
            lock (Gate)
            {
                var signIn = Find(clientId, account)
                    ?? throw new MsalUiRequiredException("no_tokens_found", $"{account.Username} is not signed in.");
                var expires = DateTimeOffset.FromUnixTimeSeconds(long.Parse(Claims(signIn.Token).FindFirst("exp").Value));
                if (expires - DateTimeOffset.UtcNow < RenewBefore)
                {
                    // A stored sign-in is renewed here however old it is, while MSAL renews only
                    // with a refresh token that has not expired and otherwise throws
                    // MsalUiRequiredException.
                    signIn.Token = IssueToken(clientId, B2CAuthority.Parse(signIn.Authority));
                    Save();
                }
                return ResultOf(signIn);
            }
        }

        public static AuthenticationResult SignIn(string clientId, B2CAuthority authority)
        {
            lock (Gate)
            {
                var account = AccountOf(authority);
                var signIn = Find(clientId, account);
                if (signIn == null)
                {
                    signIn = new StoredSignIn { ClientId = clientId, Authority = authority.Uri };
                    SignIns().Add(signIn);
                }
                signIn.Token = IssueToken(clientId, authority);
                Save();
                return ResultOf(signIn);
            }
        }

        public static void Remove(string clientId, IAccount account)
        {
            lock (Gate)
            {
                var signIn = Find(clientId, account);
                if (signIn != null)
                {
                    SignIns().Remove(signIn);
                    Save();
                }
            }
        }

        private static StoredSignIn Find(string clientId, IAccount account)
        {
            return SignIns().FirstOrDefault(s => s.ClientId == clientId
                && AccountOf(B2CAuthority.Parse(s.Authority)).HomeAccountId.Identifier == account?.HomeAccountId?.Identifier);
        }

        private static IAccount AccountOf(B2CAuthority authority)
        {
            var objectId = $"{ObjectId}-{authority.Policy.ToLowerInvariant()}";
            return new Account(Email, new AccountId($"{objectId}.{authority.Tenant}", objectId, authority.Tenant));
        }

        private static AuthenticationResult ResultOf(StoredSignIn signIn)
        {
            var claims = Claims(signIn.Token);
            // The one issued token is returned as both access token and id token, while B2C issues
            // a separate access token for the requested scopes.
            return new AuthenticationResult(signIn.Token, signIn.Token, AccountOf(B2CAuthority.Parse(signIn.Authority)),
                claims.FindFirst("oid")?.Value, claims);
        }

        private static string IssueToken(string clientId, B2CAuthority authority)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var payload = new Dictionary<string, object>
            {
                ["iss"] = $"https://{new Uri(authority.Uri).Host}/{authority.Tenant}/v2.0/",
                ["aud"] = clientId,
                ["sub"] = ObjectId,
                ["oid"] = ObjectId,
                ["name"] = Name,
                ["emails"] = new[] { Email },
                ["email"] = Email,
                ["tfp"] = authority.Policy,
                ["iat"] = now,
                ["nbf"] = now,
                ["exp"] = now + (long)Lifetime.TotalSeconds,
            };
            return Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"none\",\"typ\":\"JWT\"}")) + "."
                + Base64Url(JsonSerializer.SerializeToUtf8Bytes(payload)) + ".";
        }

        /// <summary>
        /// The payload's claims; each element of an array claim is a claim of its own.
        /// </summary>
        private static ClaimsPrincipal Claims(string token)
        {
            var payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var claims = new List<Claim>();
            using (var json = JsonDocument.Parse(Convert.FromBase64String(payload)))
            {
                foreach (var property in json.RootElement.EnumerateObject())
                {
                    var values = property.Value.ValueKind == JsonValueKind.Array
                        ? property.Value.EnumerateArray().ToList()
                        : new List<JsonElement> { property.Value };
                    claims.AddRange(values.Select(v => new Claim(property.Name,
                        v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText())));
                }
            }
            return new ClaimsPrincipal(new ClaimsIdentity(claims, "B2C"));
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static string CacheFile()
        {
            return Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "msal_token_cache.json");
        }

        private static List<StoredSignIn> SignIns()
        {
            var path = CacheFile();
            if (!SignInsByFile.TryGetValue(path, out var signIns))
            {
                signIns = File.Exists(path)
                    ? JsonSerializer.Deserialize<List<StoredSignIn>>(File.ReadAllText(path))
                    : new List<StoredSignIn>();
                SignInsByFile[path] = signIns;
            }
            return signIns;
        }

        private static void Save()
        {
            var path = CacheFile();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(SignIns()));
        }
    }
}
