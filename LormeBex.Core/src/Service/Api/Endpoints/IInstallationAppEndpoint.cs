/*
 * Declares the Refit calls used during installation. The hierarchy, configuration and type lookups
 * return plain object, which leaves the caller to interpret the deserialised JSON. The eqNumber
 * configurations and the local token request have typed responses.
 */
using FluentResults;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints;

public interface IInstallationAppEndpoint
{
    /// <summary>
    /// Type 1001 is fixed in the route, so no argument selects the type.
    /// </summary>
    [Get("/api/dradedor/sensor-types/1001/hierarchy")]
    Task<object> GetSensorHierarchyAsync();

    [Get("/api/dradedor/sensor-types/{sensorId}/configurations")]
    Task<object> GetSensorConfigurationsAsync(string sensorId);

    [Get("/api/dradedor/sensor-types/{sensorId}")]
    Task<object> GetSensorTypesAsync(string sensorId);

    [Get("/api/dradedor/sensor-instances/{eqNumber}/configurations")]
    Task<ConfigurationsResponse> GetConfigurationsAsync(string eqNumber);

    [Post("/api/dradedor/local-token")]
    Task<LocalTokenResponse> GetLocalTokenAsync([Body] LocalTokenRequest body);
}
