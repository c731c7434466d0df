using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
    /// <summary>
    /// A node of a building's site tree: the building, its floors and their rooms. A room keeps
    /// its room type in Description.
    /// </summary>
    public class BuildingSite
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; }

        [JsonPropertyName("description")]
        public string Description { get; set; }

        [JsonPropertyName("isFloor")]
        public bool IsFloor { get; set; }

        [JsonPropertyName("isRoom")]
        public bool IsRoom { get; set; }

        [JsonPropertyName("children")]
        public List<BuildingSite> Children { get; set; }
    }
}
