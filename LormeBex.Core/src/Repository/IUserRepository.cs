/*
 * User account operations. Sign-in, sign-up and sign-out each yield a UserContext; push tokens are
 * created or updated per device id; and MeAsync fetches the current user's record.
 */
using System.Threading.Tasks;
using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.Repository
{
    public interface IUserRepository
    {
        Task<Result<UserContext>> SignOutAsync();
        Task<Result<UserContext>> SignInAsync();
        Task<Result<UserContext>> SignUpAsync();
        Task<Result> CreatePushToken(string token, string deviceId);
        Task<Result> UpdatePushToken(string token, string deviceId);
        Task<Result> DeleteAccountAsync(string userId);
        Task<Result<User>> MeAsync();
    }
}
