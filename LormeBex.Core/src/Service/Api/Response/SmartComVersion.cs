/*
 * Holds hardware, firmware and parameter version strings, mapped from JSON by System.Text.Json
 * property names.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
    public class SmartComVersion
    {
        [JsonPropertyName("hardware")]
        public string Hardware { get; set; }
        [JsonPropertyName("firmware")]
        public string Firmware { get; set; }
        [JsonPropertyName("parameters")]
        public string Parameters { get; set; }

        
    }
}
