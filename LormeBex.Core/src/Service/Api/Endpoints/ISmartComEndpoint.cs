/*
 * Declares Refit calls to /api/v1/system device routes that read versions, set the serial number
 * and upload firmware.
 */
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using System.IO;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints;
internal interface ISmartComEndpoint
{
    [Get("/api/v1/system/device/versions")]
    Task<SmartComVersion> GetVersion();

    [Post("/api/v1/system/device/parameters/serialNumber")]
    Task SetSerialNumber([Body] IoBoardChangeValueRequest request);

    /// <summary>
    /// The query value is fixed in the route, and the stream goes out as raw octet-stream content.
    /// </summary>
    [Post("/api/v1/system/device/firmwarePack?SHA1=606910307C6DFCD76DDBB1B1801EB4E9DBE9E870")]
    [Headers("Content-Type: application/octet-stream")]
    Task UploadFirmwareFile(Stream content);
}
