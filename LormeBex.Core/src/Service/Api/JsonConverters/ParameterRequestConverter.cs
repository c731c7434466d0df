/*
 * Converts ParametersRequest to and from JSON by hand: Read parses the object into a document and
 * picks out each known property, and Write emits fixed lower-case names and hands the parameters
 * map to the serializer without the caller's options.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using LormeBex.Core.Service.Api.Request;

namespace LormeBex.Core.Service.Api.JsonConverters
{
    /// <summary>
    /// Writes {"from", "to", "interval", "parameters": {"uniqueId": ["id", ...]}}, the sensor ids
    /// kept as given whatever the naming policy.
    /// </summary>
    public class ParameterRequestConverter : JsonConverter<ParametersRequest>
    {
        public override ParametersRequest Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var document = JsonDocument.ParseValue(ref reader);
            var root = document.RootElement;
            // A missing property leaves its field null; a present value that is not a string makes
            // GetString throw.
            var request = new ParametersRequest
            {
                From = root.TryGetProperty("from", out var from) ? from.GetString() : null,
                To = root.TryGetProperty("to", out var to) ? to.GetString() : null,
                Interval = root.TryGetProperty("interval", out var interval) ? interval.GetString() : null
            };
            if (root.TryGetProperty("parameters", out var parameters))
            {
                // Deserialized without the caller's options, so the sensor ids are read exactly as
                // written.
                request.Parameters = JsonSerializer.Deserialize<Dictionary<string, string[]>>(parameters.GetRawText());
            }
            return request;
        }

        public override void Write(Utf8JsonWriter writer, ParametersRequest value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString("from", value.From);
            writer.WriteString("to", value.To);
            writer.WriteString("interval", value.Interval);
            writer.WritePropertyName("parameters");
            // Passing no options keeps the dictionary keys as given; a null Parameters writes
            // null.
            JsonSerializer.Serialize(writer, value.Parameters);
            writer.WriteEndObject();
        }
    }
}
