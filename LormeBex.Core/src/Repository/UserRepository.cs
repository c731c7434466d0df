/*
 * Exposes user sign-in, sign-up, sign-out, push-token and account calls by forwarding each one
 * unchanged to the API service, so every result and failure comes from that service.
 */
using System.Threading.Tasks;
using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.Repository
{
    public class UserRepository : BaseRepository, IUserRepository
    {
        public UserRepository(IApiService apiService) : base(apiService)
        {
        }

        public Task<Result<UserContext>> SignInAsync()
        {
            return ApiService.SignInAsync();
        }

        public Task<Result<UserContext>> SignOutAsync()
        {
            return ApiService.SignOutAsync();
        }

        public Task<Result<UserContext>> SignUpAsync()
        {
            return ApiService.SignUpAsync();
        }

        /// <summary>
        /// Creating and updating a push token take the same token and device id and differ only in
        /// the API call.
        /// </summary>
        public Task<Result> CreatePushToken(string token, string deviceId)
        {
            return ApiService.CreatePushToken(token, deviceId);
        }

        public Task<Result> UpdatePushToken(string token, string deviceId)
        {
            return ApiService.UpdatePushToken(token, deviceId);
        }

        /// <summary>
        /// The account to delete is chosen by the userId passed in.
        /// </summary>
        public Task<Result> DeleteAccountAsync(string userId)
        {
            return ApiService.DeleteAccount(userId);
        }

        public Task<Result<User>> MeAsync()
        {
            return ApiService.MeAsync();
        }
    }
}
