using System.Collections.Generic;
using System.Threading.Tasks;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Newtonsoft.Json;
using Refit;

namespace LormeBex.Core.Service.Api.Endpoints
{
    /// <summary>
    /// Local network settings of a board: read the known networks, then post the chosen
    /// configuration.
    /// </summary>
    public interface ISmartComfortEndpoint
    {
        [Get("/NetworkConfig/GetNetworks")]
        Task<List<SmartComfortNetworkResponse>> GetNetworks();

        [Post("/NetworkConfig/SaveNetworkConfig")]
        Task SaveNetworkConfiguration(SmartComfortNetworkRequest request);
    }
}
