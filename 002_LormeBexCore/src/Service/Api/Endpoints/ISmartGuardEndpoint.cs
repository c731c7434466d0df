using System.Threading.Tasks;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Newtonsoft.Json;
using Refit;

namespace LormeBex.Core.Service.Api.Endpoints
{
    /// <summary>
    /// IO-board datapoints of a board, addressed either through subsystem type, subsystem and
    /// datapoint, or by datapoint id alone.
    /// </summary>
    public interface ISmartGuardEndpoint
    {
        [Get("/ioboard/api/iotfluidos/subsystems/{subsystemTypeId}/subsystemid/{subsystemId}/data")]
        Task<IoBoardDatapointResponse> GetSmartGuardIODatapoints(int subsystemTypeId, int subsystemId);

        /// <summary>
        /// The response is read as IoBoardChangeValueRequest, so the result can be edited and
        /// passed straight to the matching Put.
        /// </summary>
        [Get("/ioboard/api/iotfluidos/subsystems/{subsystemTypeId}/subsystemid/{subsystemId}/data/{datapointId}")]
        Task<IoBoardChangeValueRequest> GetSmartGuardIODatapoint(int subsystemTypeId, int subsystemId, int datapointId);

        [Get("/ioboard/api/iotfluidos/datapoints/{datapointId}")]
        Task<IoBoardChangeValueRequest> GetSmartGuardDatapoint(int datapointId);

        /// <summary>
        /// The PUT is on the same path as the single-datapoint GET, and the new value goes in the
        /// body.
        /// </summary>
        [Put("/ioboard/api/iotfluidos/subsystems/{subsystemTypeId}/subsystemid/{subsystemId}/data/{datapointId}")]
        Task ChangeSmartGuardIODatapointValue(int subsystemTypeId, int subsystemId, int datapointId, IoBoardChangeValueRequest body);

        [Put("/ioboard/api/iotfluidos/datapoints/{datapointId}")]
        Task ChangeDatapointValue(int datapointId, IoBoardChangeValueRequest body);

        [Get("/ioboard/api/configuration/config.json")]
        Task<IoBoardSmartGuardResponse> GetIoBoardSmartGuardJson();

        /// <summary>
        /// The configuration is passed as an already serialized string body.
        /// </summary>
        [Post("/ioboard/api/configuration/upload")]
        Task UploadConfiguration(string json);
    }
}
