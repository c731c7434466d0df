/*
 * Converts a scheduling action response to and from a flat JSON object of four strings.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response.JsonConverters
{
    /// <summary>
    /// Reads and writes only the four stored fields; UniqueId, ActionId and DateTime are taken
    /// from TaskId.
    /// </summary>
    public class SchedulingActionResponseConverter : JsonConverter<SchedulingActionResponse>
    {
        public override SchedulingActionResponse Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var document = JsonDocument.ParseValue(ref reader);
            // A field that is missing, or that is not a JSON string (a number or null, say), reads
            // as null.
            string Text(string name) => document.RootElement.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;

            return new SchedulingActionResponse
            {
                Type = Text("type"),
                TaskId = Text("taskId"),
                Status = Text("status"),
                Message = Text("message")
            };
        }

        public override void Write(Utf8JsonWriter writer, SchedulingActionResponse value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            // WriteString writes a JSON null for a null value, so every object written has all
            // four names, and reading it back gives null again.
            writer.WriteString("type", value.Type);
            writer.WriteString("taskId", value.TaskId);
            writer.WriteString("status", value.Status);
            writer.WriteString("message", value.Message);
            writer.WriteEndObject();
        }
    }
}
