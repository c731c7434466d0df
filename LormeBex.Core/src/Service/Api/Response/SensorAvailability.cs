/*
 * Maps an availability report for a time span, and keeps the interval size as raw text.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
namespace LormeBex.Core.Service.Api.Response
{
    public class SensorAvailability
    {
        [JsonPropertyName("from")]
        public DateTime From { get; set; }

        [JsonPropertyName("to")]
        public DateTime To { get; set; }

        [JsonPropertyName("intervalSize")]
        public string IntervalSize { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, so it is non-null when the field is missing, but a JSON
        /// null still sets it to null.
        /// </summary>
        [JsonPropertyName("availability")]
        public Dictionary<string, int> Availablity { get; set; } = new Dictionary<string, int>();
    }
}
