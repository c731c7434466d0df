/*
 * Maps a list of sensor exception records plus a separate total count from the API.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
namespace LormeBex.Core.Service.Api.Response
{
    public class SensorException
    {
        [JsonPropertyName("data")]
        public List<ExceptionData> Data { get; set; }

        [JsonPropertyName("total")]
        public int Total { get; set; }
    }
}
