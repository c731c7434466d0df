/*
 * Declares Refit calls that fetch the current user, delete an account by user id, and create or
 * update a push token. Both token calls send a TokenRequest body to one route.
 */
using FluentResults;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints;

public interface IUserApiEndpoint
{
    [Get("/userapi/users/me")]
    Task<User> User();

    [Post("/userapi/notifications")]
    Task CreatePushToken([Body] TokenRequest body);

    [Patch("/userapi/notifications")]
    Task UpdatePushToken([Body] TokenRequest body);

    [Delete("/userapi/dradedor/users/remove/{userId}")]
    Task DeleteAccount(string userId);
}
