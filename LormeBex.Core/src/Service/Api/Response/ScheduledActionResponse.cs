/*
 * Carries one scheduled action as the API returns it, adding device, owner, tenant and workflow
 * fields to the ones ScheduledAction maps.
 */
using System;
using System.Text.Json.Serialization;
namespace LormeBex.Core.Service.Api.Response
{
    public class ScheduledActionResponse
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }
        [JsonPropertyName("deviceId")]
        public string DeviceId { get; set; }
        [JsonPropertyName("deviceName")]
        public string DeviceName { get; set; }
        /// <summary>
        /// System.Text.Json fills this from an ISO 8601 date string by default.
        /// </summary>
        [JsonPropertyName("executionDateTime")]
        public DateTime ExecutionDateTime { get; set; }
        [JsonPropertyName("actionId")]
        public string ActionId { get; set; }
        [JsonPropertyName("actionName")]
        public string ActionName { get; set; }
        /// <summary>
        /// Declared as object, so System.Text.Json puts a JsonElement here, and callers must read
        /// its contents themselves.
        /// </summary>
        [JsonPropertyName("additionalInformation")]
        public object AdditionalInformation { get; set; }
        [JsonPropertyName("logicAppWorkflowName")]
        public string LogicAppWorkflowName { get; set; }
        [JsonPropertyName("owner")]
        public string Owner { get; set; }
        [JsonPropertyName("dataPointId")]
        public string DataPointId { get; set; }
        [JsonPropertyName("tenant")]
        public string Tenant { get; set; }
    }
}
