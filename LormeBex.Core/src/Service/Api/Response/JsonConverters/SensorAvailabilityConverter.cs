/*
 * Converts sensor availability, a time range with an interval size and counts keyed by string,
 * between JSON and SensorAvailability.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response.JsonConverters
{
    /// <summary>
    /// A missing "availability" leaves the empty dictionary in place; an explicit null sets null.
    /// </summary>
    public class SensorAvailabilityConverter : JsonConverter<SensorAvailability>
    {
        public override SensorAvailability Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var document = JsonDocument.ParseValue(ref reader);
            var root = document.RootElement;
            var availability = new SensorAvailability();
            // Each field is optional: a missing one keeps whatever new SensorAvailability() gave
            // it. GetDateTime throws if the value is not a string in ISO 8601 form.
            if (root.TryGetProperty("from", out var from))
            {
                availability.From = from.GetDateTime();
            }
            if (root.TryGetProperty("to", out var to))
            {
                availability.To = to.GetDateTime();
            }
            if (root.TryGetProperty("intervalSize", out var intervalSize))
            {
                // GetString gives null for a JSON null and throws for a number or other
                // non-string.
                availability.IntervalSize = intervalSize.GetString();
            }
            if (root.TryGetProperty("availability", out var values))
            {
                // The raw text is deserialized without the caller's options, so their converters
                // and naming policy do not apply. A JSON null here sets the dictionary to null.
                availability.Availablity = JsonSerializer.Deserialize<Dictionary<string, int>>(values.GetRawText());
            }
            return availability;
        }

        public override void Write(Utf8JsonWriter writer, SensorAvailability value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            // DateTime values are written in ISO 8601 form, which GetDateTime in Read accepts.
            writer.WriteString("from", value.From);
            writer.WriteString("to", value.To);
            writer.WriteString("intervalSize", value.IntervalSize);
            writer.WritePropertyName("availability");
            // Also serialized without the caller's options. A null dictionary is written as JSON
            // null.
            JsonSerializer.Serialize(writer, value.Availablity);
            writer.WriteEndObject();
        }
    }
}
