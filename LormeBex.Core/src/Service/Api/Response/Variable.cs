/*
 * Describes a named variable with its type and a numeric range held as doubles; a missing min or
 * max reads as 0, not as an open bound.
 */
using Newtonsoft.Json;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
    public class Variable
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }
        [JsonPropertyName("varName")]
        public string VarName { get; set; }
        [JsonPropertyName("type")]
        public string Type { get; set; }
        [JsonPropertyName("min")]
        public double Min { get; set; }
        [JsonPropertyName("max")]
        public double Max { get; set; }
    }
}
