/*
 * Action metadata returned by the API, with a flag for a legacy operating-mode action.
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
    public class ActionResponse
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("dataPointId")]
        public int DataPointId { get; set; }


        /// <summary>
        /// Either test sets the flag. For example, DataPointId 103 becomes "103" and gives true
        /// whatever the name is.
        /// </summary>
        public bool IsSetLegacyOperatingMode => Name == "Operating Mode" || DataPointId.ToString() == "103";
    }
}
