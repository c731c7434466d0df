/*
 * Request body that carries a new building description in the JSON "description" field.
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    internal class ChangeBuildingDescriptionRequest
    {
        [JsonPropertyName("description")]
        public string Description { get; set; }
    }
}
