/*
 * Declares Refit calls that use one Wi-Fi configuration route for two tasks: GET lists the
 * networks and POST saves a request body.
 */
using LormeBex.Core.Service.Api.Request;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints;
public interface ISmartComfortEndpoint
{
    [Get("/api/v1/system/wifi/configuration")]
    Task<List<SmartComfortNetworkResponse>> GetNetworks();

    [Post("/api/v1/system/wifi/configuration")]
    Task SaveNetworkConfiguration([Body] SmartComfortNetworkRequest request);
}
