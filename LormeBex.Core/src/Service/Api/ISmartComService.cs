/*
 * Groups the version, serial number, firmware upload, configuration upload and SmartGuard
 * datapoint calls behind one interface. Each async member returns a FluentResults Result, and
 * SetLocalToken is the only synchronous member.
 */
using FluentResults;
using LormeBex.Core.Service.Api.Endpoints;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using System.IO;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api;

public interface ISmartComService
{
    void SetLocalToken(string token);
    /// <summary>
    /// Takes an int serial number, while the endpoint sends an IoBoardChangeValueRequest body.
    /// </summary>
    Task<Result> SetSerialNumber(int serialNumber);
    Task<Result> UploadConfiguration(string json);
    /// <summary>
    /// The value is typed object, so values of any type can reach the datapoint write.
    /// </summary>
    Task<Result> SetDatapoint(int id, object value);
    Task<Result<IoBoardSmartGuardResponse>> GetIoBoardSmartGuard();
    Task<Result<IoBoardDatapointResponse>> GetSmartGuardIODatapoints(int subystemTypeId, int subsystemId);
    Task<Result<IoBoardChangeValueRequest>> GetSmartGuardIODatapoint(int subystemTypeId, int subsystemId, int datapointId);
    Task<Result<IoBoardChangeValueRequest>> GetSmartGuardDatapoint(int datapointId);
    Task<Result> SetSmartGuardIODatapoint(int subystemTypeId, int subsystemId, int dataPointId, object value);
    Task<Result> UploadFirmware(Stream file);
    Task<Result<SmartComVersion>> GetVersion();
}
