/*
 * Declares Refit calls that read and write datapoints under /api/v1/1001/1, and that fetch and
 * upload JSON files. A datapoint is addressed either by subsystem type, subsystem and datapoint
 * id, or by its datapoint id alone. A single-datapoint read deserialises into the same request
 * type that the writes send as their body.
 */
using FluentResults;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints;
internal interface ISmartGuardEndpoint
{
    [Get("/api/v1/1001/1/{subsystemTypeId}/{subsystemId}/datapoints")]
    Task<IoBoardDatapointResponse> GetSmartGuardIODatapoints(int subsystemTypeId, int subsystemId);

    /// <summary>
    /// Unlike the plural read above, this returns IoBoardChangeValueRequest and not
    /// IoBoardDatapointResponse.
    /// </summary>
    [Get("/api/v1/1001/1/{subsystemTypeId}/{subsystemId}/datapoints/{datapointId}")]
    Task<IoBoardChangeValueRequest> GetSmartGuardIODatapoint(int subsystemTypeId, int subsystemId, int datapointId);

    [Get("/api/v1/1001/1/datapoints/{datapointId}")]
    Task<IoBoardChangeValueRequest> GetSmartGuardDatapoint(int datapointId);

    [Post("/api/v1/1001/1/{subsystemTypeId}/{subsystemId}/datapoints/{datapointId}")]
    Task ChangeSmartGuardIODatapointValue(int subsystemTypeId, int subsystemId, int datapointId, [Body] IoBoardChangeValueRequest body);

    [Post("/api/v1/1001/1/datapoints/{datapointId}")]
    Task ChangeDatapointValue(int datapointId, [Body] IoBoardChangeValueRequest body);

    [Get("/api/v1/files/SmartGuardIoBoard.json")]
    Task<IoBoardSmartGuardResponse> GetIoBoardSmartGuardJson();

    [Post("/api/v1/files/SmartGuard.json")]
    Task UploadConfiguration([Body] string json);
}
