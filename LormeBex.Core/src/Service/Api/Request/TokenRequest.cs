/*
 * Token body that sends a token, a device identifier under "deviceIdentifier", and an operation
 * chosen from TokenRequestType.
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    public class TokenRequest
    {
        [JsonPropertyName("token")]
        public string Token { get; set; }

        /// <summary>
        /// The JSON key "deviceIdentifier" differs from the C# name DeviceId.
        /// </summary>
        [JsonPropertyName("deviceIdentifier")]
        public string DeviceId { get; set; }

        [JsonPropertyName("operation")]
        public TokenRequestType Operation { get; set; }
    }
}
