/*
 * Query body giving a from/to range, an interval and a map from parameter names to string arrays.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    public class ParametersRequest
    {
        [JsonPropertyName("from")]
        public string From { get; set; }

        [JsonPropertyName("to")]
        public string To { get; set; }

        [JsonPropertyName("interval")]
        public string Interval { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, so callers can add entries without a null check.
        /// </summary>
        public Dictionary<string, string[]> Parameters { get; set; } = new Dictionary<string, string[]>();
    }
}
