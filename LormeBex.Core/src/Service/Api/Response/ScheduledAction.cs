/*
 * Maps one scheduled action from JSON and ties it to a data point through its id string.
 */
using System;
using System.Text.Json.Serialization;
namespace LormeBex.Core.Service.Api.Response
{
    public class ScheduledAction
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("executionDateTime")]
        public DateTime ExecutionDateTime { get; set; }

        [JsonPropertyName("actionName")]
        public string ActionName { get; set; }

        [JsonPropertyName("dataPointId")]
        public string DataPointId { get; set; }

        /// <summary>
        /// Only the exact id "103", the same id LatestDatapointList exposes as LegacyOperatingMode,
        /// gives true, and null or any other id gives false.
        /// </summary>
        public bool IsLegacyOperatingMode => DataPointId == "103";
    }
}
