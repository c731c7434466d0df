using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    /// <summary>
    /// Body for running an action. ExecutionDateTime is a preformatted string, and no date
    /// conversion happens here.
    /// </summary>
    public class ActionRequest
    {
        /// <summary>
        /// Unique id of instance calling action
        /// </summary>
        [JsonPropertyName("uniqueId")]
        public string UniqueId { get; set; }

        /// <summary>
        /// Id of the action
        /// </summary>
        [JsonPropertyName("actionId")]
        public string ActionId { get; set; }

        [JsonPropertyName("variables")]
        public List<VariableRequest> Variables { get; set; }

        [JsonPropertyName("executionDateTime")]
        public string ExecutionDateTime { get; set; }
    }
}
