using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using System.Threading.Tasks;
using LormeBex.Core.Service;

namespace LormeBex.Core.Repository
{
    public partial class DemoDeviceRepository : BaseRepository, IDeviceRepository
    {
        public DemoDeviceRepository(IApiService apiService) : base(apiService)
        {
        }

        /// <summary>
        /// Demo write: always succeeds and stores nothing.
        /// </summary>
        public Task<Result> SetDatapointValueAsync(string deviceId, string datapointId, object datapointValue)
        {
            return Task.FromResult(Result.Ok());
        }
    }
}
