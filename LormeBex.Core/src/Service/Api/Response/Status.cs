/*
 * Carries a status state string and an untyped message, which System.Text.Json fills as a
 * JsonElement.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
    public class Status
    {
        [JsonPropertyName("state")]
        public string State { get; set; }
        [JsonPropertyName("message")]
        public object Message { get; set; }
    }
}
