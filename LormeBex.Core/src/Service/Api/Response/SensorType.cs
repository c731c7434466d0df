/*
 * Describes a sensor type as the API returns it, together with its firmware and heartbeat email
 * template collections. Nullable fields keep "not given" apart from zero or false, and the
 * non-nullable ones fall back to 0 or false.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
namespace LormeBex.Core.Service.Api.Response
{
    public class SensorType 
    {
        [JsonPropertyName("sensorId")]
        public int SensorId { get; set; }

        [JsonPropertyName("tenant")]
        public string Tenant { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("description")]
        public string Description { get; set; }

        /// <summary>
        /// An absent heartBeat stays null rather than reading as 0, and the same holds for
        /// ParentSensorTypeId below.
        /// </summary>
        [JsonPropertyName("heartBeat")]
        public int? HeartBeat { get; set; }

        [JsonPropertyName("parentSensorTypeId")]
        public int? ParentSensorTypeId { get; set; }

        [JsonPropertyName("noMaxInstances")]
        public int NoMaxInstances { get; set; }

        [JsonPropertyName("isAllowedAutoAcknowledged")]
        public bool? IsAllowedAutoAcknowledged { get; set; }

        [JsonPropertyName("algorithmId")]
        public int AlgorithmId { get; set; }

        /// <summary>
        /// Stays null, not empty, when the JSON leaves out firmwares, and LatestFirmware is mapped
        /// on its own rather than taken from this list.
        /// </summary>
        [JsonPropertyName("firmwares")]
        public List<Firmware> Firmwares { get; set; }

        [JsonPropertyName("latestFirmware")]
        public Firmware LatestFirmware { get; set; }

        [JsonPropertyName("heartBeatEmailTemplates")]
        public List<HeartBeatEmailTemplate> HeartBeatEmailTemplates { get; set; }

        /// <summary>
        /// Non-nullable, so a missing field reads as false.
        /// </summary>
        [JsonPropertyName("allowRequestResponse")]
        public bool AllowRequestResponse { get; set; }
    }
}
