/*
 * Request body carrying a new friendly name for a building.
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    internal class RenameBuildingRequest
    {
        [JsonPropertyName("friendlyName")]
        public string FriendlyName { get; set; }
    }
}
