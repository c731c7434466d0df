/*
 * Builds invitation bodies that pair an email address with a permission string; callers must use
 * the factory because the constructor is private.
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    internal class InviteUsersRequest
    {
        [JsonPropertyName("email")]
        public string Email { get; set; }

        [JsonPropertyName("permissions")]
        public string Permissions { get; set; }

        private InviteUsersRequest() { }

        /// <summary>
        /// Grants both permissions as one comma-separated string, "write,read", rather than as a
        /// list.
        /// </summary>
        public static InviteUsersRequest CreateReadWriteInvitationRequest(string email)
            => new InviteUsersRequest()
            {
                Email = email,
                Permissions = "write,read"
            };
    }
}
