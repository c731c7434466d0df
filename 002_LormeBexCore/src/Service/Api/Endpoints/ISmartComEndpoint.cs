using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Newtonsoft.Json;
using Refit;

namespace LormeBex.Core.Service.Api.Endpoints
{
    /// <summary>
    /// Client for a controller board's local web interface. The HttpClient base address must point
    /// at the board, not the cloud.
    /// </summary>
    public interface ISmartComEndpoint
    {
        [Get("/version")]
        Task<SmartComVersion> GetVersion();

        /// <summary>
        /// Sends the serial number as an IoBoardChangeValueRequest JSON body.
        /// </summary>
        [Post("/api/iobsdevices/iotfluidos/js/panelio/vmi")]
        Task SetSerialNumber(IoBoardChangeValueRequest request);

        /// <summary>
        /// The stream is sent as the raw request body. Its position and its disposal are left to
        /// the caller.
        /// </summary>
        [Post("/api/configuration/UploadConfiguration")]
        Task UploadFirmwareFile(Stream content);
    }
}
