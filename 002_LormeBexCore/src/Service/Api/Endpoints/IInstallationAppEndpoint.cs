using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints
{
    /// <summary>
    /// Installation-app API. The first three calls return untyped JSON as dynamic, so member access
    /// is checked only at run time.
    /// </summary>
    public interface IInstallationAppEndpoint
    {
        [Get("/v1/installationapp/hierarchy")]
        Task<dynamic> GetSensorHierarchyAsync();

        [Get("/v1/installationapp/subsystem/{sensorId}/configurations")]
        Task<dynamic> GetSensorConfigurationsAsync(string sensorId);

        [Get("/v1/installationapp/subsystem/{sensorId}/types")]
        Task<dynamic> GetSensorTypesAsync(string sensorId);

        [Get("/v1/installationapp/configuration/{eqNumber}")]
        Task<ConfigurationsResponse> GetConfigurationsAsync(string eqNumber);

        /// <summary>
        /// The name says get, but this is a POST: the request body is exchanged for a local token
        /// used against on-site boards.
        /// </summary>
        [Post("/v1/installationapp/configuration")]
        Task<LocalTokenResponse> GetLocalTokenAsync(LocalTokenRequest body);
    }
}
