/*
 * Wraps a single untyped value under the JSON key "value".
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    public class IoBoardChangeValueRequest
    {
        [JsonPropertyName("value")]
        public object Value { get; set; }
    }
}
