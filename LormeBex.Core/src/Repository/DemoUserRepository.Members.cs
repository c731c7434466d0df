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
    /// <summary>
    /// The rest of the demo user repository: there is no account in demo mode.
    /// </summary>
    public partial class DemoUserRepository
    {
        /// <summary>
        /// Demo sign-in and sign-up succeed like sign-out, with a null user context.
        /// </summary>
        public Task<Result<UserContext>> SignInAsync()
        {
            return Task.FromResult(Result.Ok<UserContext>(null));
        }

        public Task<Result<UserContext>> SignUpAsync()
        {
            return Task.FromResult(Result.Ok<UserContext>(null));
        }

        public Task<Result> DeleteAccountAsync(string userId)
        {
            return Task.FromResult(Result.Ok());
        }

        public Task<Result<User>> MeAsync()
        {
            return Task.FromResult(Result.Ok(new User { Id = "demo", DisplayName = "Demo" }));
        }
    }
}
