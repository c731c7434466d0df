using System.Threading.Tasks;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Newtonsoft.Json;
using Refit;

namespace LormeBex.Core.Service.Api.Endpoints
{
    /// <summary>
    /// Calls about the signed-in user.
    /// </summary>
    public interface IUserApiEndpoint
    {
        [Get("/v1/user")]
        Task<User> User();

        /// <summary>
        /// Creating a push token uses POST, and updating an existing one uses PATCH on the same
        /// path.
        /// </summary>
        [Post("/v1/user/push/token")]
        Task CreatePushToken(TokenRequest body);

        [Patch("/v1/user/push/token")]
        Task UpdatePushToken(TokenRequest body);

        /// <summary>
        /// Deletes the account for the given user id, and the call cannot be undone from this
        /// client.
        /// </summary>
        [Delete("/v1/user/{userId}")]
        Task DeleteAccount(string userId);
    }
}
