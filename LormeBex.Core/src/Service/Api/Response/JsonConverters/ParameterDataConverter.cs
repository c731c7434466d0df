/*
 * Converts parameter data between JSON and Datapoint objects. Read parses the whole value, makes
 * one Datapoint per top-level property and one mode per timestamp, and ReadMode picks the mode
 * class from the names in that timestamp's object. Write emits the same nested shape again,
 * serializing each mode by its runtime type.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response.JsonConverters
{
    /// <summary>
    /// Reads {"sensorId-parameterId": {"timestamp": {mode values}}} into datapoints; the mode type
    /// follows from the value names: max/min/avg, heating/cooling, normal/reduced or enabled.
    /// </summary>
    public class ParameterDataConverter : JsonConverter<ParameterData>
    {
        public override ParameterData Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // ParseValue consumes the complete value from the reader, which leaves the reader
            // where the converter contract expects it.
            using var document = JsonDocument.ParseValue(ref reader);
            var data = new ParameterData();
            foreach (var datapointProperty in document.RootElement.EnumerateObject())
            {
                var datapoint = new Datapoint { Id = datapointProperty.Name };
                foreach (var valueProperty in datapointProperty.Value.EnumerateObject())
                {
                    datapoint.Values[valueProperty.Name] = ReadMode(valueProperty.Value);
                }
                data.Datapoints.Add(datapoint);
            }
            return data;
        }

        private static DatapointMode ReadMode(JsonElement element)
        {
            // Gives null when the name is missing or holds something other than a number, such as
            // a string or null.
            float? Number(string name) => element.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.Number ? value.GetSingle() : null;

            // The checks run in this order, so an object holding both enabled and heating becomes
            // a CoolingEnabledMode. GetBoolean throws unless enabled is true or false.
            if (element.TryGetProperty("enabled", out var enabled))
            {
                return new CoolingEnabledMode { Enabled = enabled.GetBoolean() };
            }
            if (element.TryGetProperty("heating", out _) || element.TryGetProperty("cooling", out _))
            {
                // A missing or non-numeric side becomes 0. For example, {"heating": 21} gives
                // Heating 21 and Cooling 0.
                return new HeatingModeValues { Heating = Number("heating") ?? 0, Cooling = Number("cooling") ?? 0 };
            }
            if (element.TryGetProperty("normal", out _) || element.TryGetProperty("reduced", out _))
            {
                return new OperatingModeValues { Normal = Number("normal") ?? 0, Reduced = Number("reduced") ?? 0 };
            }
            // Anything else, an empty object included, becomes a NumericalMode whose absent values
            // stay null.
            return new NumericalMode { Max = Number("max"), Min = Number("min"), Avg = Number("avg") };
        }

        public override void Write(Utf8JsonWriter writer, ParameterData value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            foreach (var datapoint in value.Datapoints)
            {
                writer.WriteStartObject(datapoint.Id);
                foreach (var mode in datapoint.Values)
                {
                    writer.WritePropertyName(mode.Key);
                    // Passing the runtime type writes the subclass's own properties, not only
                    // those of the declared DatapointMode.
                    JsonSerializer.Serialize(writer, mode.Value, mode.Value.GetType(), options);
                }
                writer.WriteEndObject();
            }
            writer.WriteEndObject();
        }
    }
}
