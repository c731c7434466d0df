/*
 * Demo user repository whose sign-out and push-token calls do no work and complete at once with
 * success. Sign-out succeeds with a null user context, so callers reading its value must handle
 * null.
 */
using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using System.Net.Http;
using System.Threading.Tasks;
using LormeBex.Core.Service;

namespace LormeBex.Core.Repository
{
    public partial class DemoUserRepository : BaseRepository, IUserRepository
    {
        public DemoUserRepository(IApiService apiService) : base(apiService)
        {
        }

        public Task<Result<UserContext>> SignOutAsync()
        {
            return Task.FromResult(Result.Ok<UserContext>(null));
        }

        /// <summary>
        /// The token and device id are ignored here and in the update call.
        /// </summary>
        public Task<Result> CreatePushToken(string token, string deviceId)
        {
            return Task.FromResult(Result.Ok());
        }

        public Task<Result> UpdatePushToken(string token, string deviceId)
        {
            return Task.FromResult(Result.Ok());
        }
    }
}
