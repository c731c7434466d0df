/*
 * Maps one sensor instance as the API returns it, with its sensor type id and its connectivity and
 * exception states.
 */
using System.Text.Json.Serialization;
namespace LormeBex.Core.Service.Api.Response
{
    public class SensorInstance
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("sensorTypeId")]
        public int SensorTypeId { get; set; }

        [JsonPropertyName("uniqueId")]
        public string UniqueId { get; set; }

        [JsonPropertyName("connectivityStatus")]
        public ConnectionStatus ConnectivityStatus { get; set; }

        [JsonPropertyName("exceptionStatus")]
        public ErrorStatus ExceptionStatus { get; set; }

        /// <summary>
        /// Nullable, so a missing or null buildingId stays null instead of becoming zero.
        /// </summary>
        [JsonPropertyName("buildingId")]
        public long? BuildingId { get; set; }
    }
}
